/*
 * Serializable asset holding an array of achievement row components.
 */
using UnityEngine;

using System;

[Serializable]
public class AchievementInfoData : ScriptableObject
{
	public AchievementInfo[] achievementList;
}
