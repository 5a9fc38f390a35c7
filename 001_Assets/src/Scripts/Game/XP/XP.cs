/*
 * Stores a public XP total, private per-difficulty cone XP values and a label reference.
 */
using UnityEngine;

public class XP : MonoBehaviour
{
	public int xp;

	private int xpFromEasyCones;
	private int xpFromMediumCones;
	private int xpFromHardCones;

	/// <summary>
	/// Cone weights default to 10, 5 and 3 for easy, medium and hard; inspector values override
	/// these defaults.
	/// </summary>
	public int easyConesWeight = 10;
	public int mediumConesWeight = 5;
	public int hardConesWeight = 3;	

	UILabel nGuiLabel;
	
	void Start ()
	{
        Debug.LogError("fix XP script");
	}

	public void CalculateXP()
	{
        Debug.LogError("fix this");
	}

	public void UpdateXP()
	{
		Debug.LogError("fix this");
	}

}
