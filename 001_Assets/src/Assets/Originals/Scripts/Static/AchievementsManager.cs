/*
 * Lazily created singleton over the achievement list asset. The first read of Instance loads the
 * list into the static achievementList and refreshes it, and the queries refresh again before
 * counting or searching.
 */
using UnityEngine;

public class AchievementsManager {
	private static AchievementsManager instance;
	private AchievementsManager() {
		// The achievementList asset must be in Resources, and the static achievementList stays
		// null until Instance is first read.
		AchievementInfoData data = (AchievementInfoData)Resources.Load("achievementList", typeof(AchievementInfoData));
		achievementList = data.achievementList;
		
		updateDataFromPrefs ();
	}

	public static AchievementsManager Instance {
		get {
			if (instance == null)
				instance = new AchievementsManager ();
			return instance;
		}
	}

    
	public static AchievementInfo[] achievementList;
	void updateDataFromPrefs() {
        Debug.LogError("fix this");
	}

	public int AchievementCompletedCount() {
		updateDataFromPrefs ();

		int cnt = 0;
		foreach (AchievementInfo s in achievementList) {
			if (s.isCompleted)
				cnt++;
		}
		return cnt;
	}

	public int AchievementCompleted(string aKey) {
        Debug.LogError("fix this");
        return -1;
	}
	public AchievementInfo GetSocialAchievement(string aKey) {
		updateDataFromPrefs ();
		foreach (AchievementInfo s in achievementList) {
			// Keys match without regard to case; the first match wins, and null means no entry
			// matched.
			if (s.key.ToLower () == aKey.ToLower ()) {
				return s;
			}
		}
		return null;
	}
    public AchievementInfo SocialAchievementCompleted(string aKey)
    {
        Debug.LogError("fix this");
        return null;
    }
}
