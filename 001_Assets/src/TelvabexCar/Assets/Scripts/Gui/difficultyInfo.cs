/*
 * Holds Inspector-set pairs of keys and values for difficulty, lap count, AI opponents, time, XP,
 * money and stars, such as lapKey LapNumber with lapValue 1. It also holds the labels that display
 * laps, opponents, money, XP and stars.
 */
using UnityEngine;

public class difficultyInfo : MonoBehaviour {
	public string diffValue;
	
	public string diffkey="difficulty";
	
	public string lapKey = "LapNumber";
	public int lapValue = 1;
	public UILabelDynamic lapsLabel;
	
	public string oppKey = "gameAIPlayers";
	public int oppValue = 0;
	public UILabelDynamic oppLabel;
	
	public string timeKey = "time";
	public int timeValue = 30;
	
	public bool clearPrefsOnStart=true;

	public string xpKey = "quickXP";
	public int xpValue = 10;
	public UILabelDynamic moneyLabel;
	public UILabelDynamic xpLabel;
	
	public string moneyKey = "quickMoney";
	public int moneyValue = 100;
	public UILabelDynamic starLabel;
	
	public string starKey = "quickStar";
	public int starValue = 15;
	// Use this for initialization
	void Start () {
		Debug.LogError("fix this");
	}
	

	void Activate () {
		Debug.LogError("fix this");
	}
}
