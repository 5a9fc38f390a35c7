/*
 * Provides a single public method that only writes a log line.
 */
using UnityEngine;

public class MoreGames : MonoBehaviour
{
    public void ShowMoreGames()
    {
        Debug.Log("Show More Games..");
    }
}
