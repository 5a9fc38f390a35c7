/*
 * Draws a debug overlay outside release builds: the current session's game time and speed, the
 * action counts and, during a replay, a pause and resume button.
 */
using UnityEngine;
using PelriVio;

public class GameSessionManagerGUI : MonoBehaviour
{
	void OnGUI()
	{
		if(Manager.Release)
			return;

		GameSession gs = GameSessionManager.Current;

		if(gs == null)
			return;

		GUILayout.BeginArea(new Rect(400, 200, 300, 200));

		GUILayout.Label("game time : " + gs.GameTime.ToString("0.0") + " x" + gs.GameTimeSpeed.ToString("0.0"));
		GUILayout.Label("actions : " + GameSessionManager.CurrentAction + " / " + gs.GameActionsCount);

		if(gs.IsReplay)
		{
			if(GUILayout.Button(gs.replayPaused ? "Resume Replay" : "Pause Replay"))
			{
				gs.replayPaused = !gs.replayPaused;
			}
		}

		GUILayout.EndArea();
	}
}
