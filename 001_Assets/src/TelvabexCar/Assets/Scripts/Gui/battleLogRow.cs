/*
 * Holds the widgets of one battle log row for both sides (garage photo, flag, name, driver icons
 * and car objects), plus the result labels and the replay and revenge buttons.
 */
using UnityEngine;

public class battleLogRow : MonoBehaviour {
	public 	UITextureDynamic // MyProfile
							myGaragePhoto,
							myFlag;
	public  UILabel 		myGarageName;
	public 	UITextureDynamic[] 		myDrivers;
	public  GameObject[]	myCars;
	
	public 	UITextureDynamic // EnemyProfile
							enemyGaragePhoto,
							enemyFlag;
	public  UILabel 		enemyGarageName;
	public 	UITextureDynamic[] 		enemyDrivers;
	public  GameObject[]	enemyCars;
	
	public  UILabel			resultLabel,
							logicLabel,
							dateLabel,
							sessionTimeLabel,
							trophyLabel,
							cashLabel;
	
							
	public 	Action	viewReplayButton,
					revengeButton;
	/// <summary>
	/// The log this row shows, set when battleLogsGui builds the row.
	/// </summary>
	public LorleMex.BattleLog log;
	// Use this for initialization
	void Start () {
	}

}
