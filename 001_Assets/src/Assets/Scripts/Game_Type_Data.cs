/*
 * Serializable record giving a game logic type its name, display name and icon string.
 */
using UnityEngine;

[System.Serializable]
public class GameLogicTypeData
{
	public string name;
	public string readableName;
	public string icon;
}
