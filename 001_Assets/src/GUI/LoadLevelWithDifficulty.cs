/*
 * Stores a level name and a difficulty; Start logs an error and disables the component.
 */
using UnityEngine;

public class LoadLevelWithDifficulty : MonoBehaviour
{
	public string levelToLoad;
	public string difficulty;
	
	
	void Start ()
	{
		Debug.LogError("prepare to delete. should i keep this " );
		this.enabled = false;
	}
	
	
	public void loadLevelWithDifficulty(string diff)
	{
	}

}
