/*
 * Exposes level score and lock state through static methods keyed by a level path string. The
 * private constructor makes the static Instance field the only instance.
 */
using UnityEngine;

public class PlayerProgress
{
    public static PlayerProgress Instance = new PlayerProgress();
    private PlayerProgress()
    {

    }

    public static void SetScoreForLevel(string levelPath, float score)
    {
        Debug.LogError("fix this");
    }

    public static float GetScoreForLevel(string levelPath)
    {
        Debug.LogError("fix this");
        return 0f;
    }

    public static void UnlockLevel(string levelPath)
    {
        Debug.LogError("fix this");
    }

    public static void LockLevel(string levelPath)
    {
        Debug.LogError("fix this");
    }

    public static bool IsUnlocked(string levelPath)
    {
        Debug.LogError("fix this");
        return false;
    }
}
