/*
 * Shows a leaderboard filtered by time, arena, level and mode, each kept as a string list that its
 * onXChanged handler replaces wholesale. Each change restarts DoRequest, which clears the shown
 * rows, waits two frames, stops the component's other coroutines and starts Request. A mode change
 * first switches between the levels and times objects at the end of the frame; isChangeModeLabels
 * makes time and level changes that arrive meanwhile be ignored. AddRecord lays out one row as
 * labels under six column anchors, each row one cellHeight lower; Compare orders records by
 * descending score.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Newtonsoft.Json;

public class telvabex_leaderBoard : MonoBehaviour
{
    WWW www;

    List<string> selectedTime;
    List<string> selectedArena;
    List<string> selectedLevel;
    List<string> selectedMode;

    public UnityEngine.GameObject loading = null;
    public UnityEngine.GameObject levels = null;
    public UnityEngine.GameObject times = null;

    /// <summary>
    /// World-space gap between rows; row n sits (n - 1) × cellHeight below the column anchors.
    /// </summary>
    public float cellHeight;

    /// <summary>
    /// Anchors for the rank, name, score, mode, arena and level-or-time columns; AddRecord needs
    /// all six.
    /// </summary>
    public Transform[] colomns;

    bool isChangeModeLabels;

    /// <summary>
    /// Number of rows shown, used as the next row's rank; ClearRecords sets it back to zero.
    /// </summary>
    int recordsCount;

    // Use this for initialization
    void Start()
    {
        loading.SetActive(false);
    }

    void OnEnable()
    {
        // Lists are created lazily; the handlers repeat the check in case they run before
        // OnEnable.
        if (selectedTime == null)
            selectedTime = new List<string>();
        if (selectedArena == null)
            selectedArena = new List<string>();
        if (selectedLevel == null)
            selectedLevel = new List<string>();
        if (selectedMode == null)
            selectedMode = new List<string>();
    }

    void onTimeChanged(string[] times)
    {
        // Ignored while changeModeLabels is switching objects; arena changes have no such guard.
        if (isChangeModeLabels)
            return;

        Debug.Log("onTimeChanged to " + times);

        if (selectedTime == null)
            selectedTime = new List<string>();

        selectedTime.Clear();
        foreach (string time in times)
            selectedTime.Add(time);

        StartCoroutine("DoRequest");
    }

    void onArenaChanged(string[] arenas)
    {
        Debug.Log("onArenaChanged to " + arenas);

        if (selectedArena == null)
            selectedArena = new List<string>();

        selectedArena.Clear();
        foreach (string arena in arenas)
            selectedArena.Add(arena);

        StartCoroutine("DoRequest");
    }

    void onLevelChanged(string[] levels)
    {
        if (isChangeModeLabels)
            return;

        Debug.Log("onLevelChanged to " + levels);

        if (selectedLevel == null)
            selectedLevel = new List<string>();

        selectedLevel.Clear();
        foreach (string level in levels)
            selectedLevel.Add(level);

        StartCoroutine("DoRequest");
    }

    IEnumerator changeModeLabels()
    {
        isChangeModeLabels = true;

        yield return new WaitForEndOfFrame();

        // selectedMode must hold at least one entry; the match ignores case, and a mode other than
        // path or time leaves both objects as they are.
        if (selectedMode[0].ToLower() == "path")
        {
            levels.SetActive(true);
            times.SetActive(false);
        }
        if (selectedMode[0].ToLower() == "time")
        {
            levels.SetActive(false);
            times.SetActive(true);
        }

        isChangeModeLabels = false;

        // The flag is cleared before requesting, so later time and level changes count again.
        StartCoroutine("DoRequest");
    }

	void onModeChanged(string[] modes)
	{
        Debug.Log("onModeChanged to " + modes);

        if (selectedMode == null)
            selectedMode = new List<string>();

        selectedMode.Clear();
        foreach (string mode in modes)
            selectedMode.Add(mode);

        StartCoroutine("changeModeLabels");
	}

	IEnumerator DoRequest()
	{
        ClearRecords();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        // Stops any earlier DoRequest or changeModeLabels still waiting, so only the latest change
        // goes on to Request.
        StopAllCoroutines();
		StartCoroutine("Request");
	}

    IEnumerator Request()
    {
        yield break;
    }

    void ClearRecords()
    {
        Transform playerViewTransform = transform.Find("Camera/Anchor/Panel/window/playersView/Anchor/players");

        foreach (Transform child in playerViewTransform)
        {
            // Destroy takes effect at the end of the frame, so old rows are still present until
            // DoRequest's waits pass.
            GameObject.Destroy(child.gameObject);
        }

        recordsCount = 0;
    }

    void AddRecord(Transform parent, ScoreRecord sr)
    {
        GameObject go = (GameObject)Resources.Load("leaderBoardLabel");
        recordsCount++;
        Vector3 pos = colomns[0].position;
        Vector3 scale = go.transform.localScale;

        // Example: with cellHeight 30 the third record is placed 60 below each column anchor.
        pos.y -= (recordsCount - 1) * cellHeight;
        GameObject GO1 = (GameObject)Instantiate(go, pos, Quaternion.identity);
        GO1.GetComponent<UILabel>().text = recordsCount.ToString();
		// Parenting keeps the world transform and changes local scale to fit, so the prefab's
		// scale is set back on the next line.
		GO1.transform.parent = parent;
        GO1.transform.localScale = scale;

        pos = colomns[1].position;
        pos.y -= (recordsCount - 1) * cellHeight;
        GameObject GO2 = (GameObject)Instantiate(go, pos, Quaternion.identity);
        GO2.GetComponent<UILabel>().text = sr.name;
		GO2.transform.parent = parent;
        GO2.transform.localScale = scale;

        pos = colomns[2].position;
        pos.y -= (recordsCount - 1) * cellHeight;
		GameObject GO3 =(GameObject) Instantiate(go, pos, Quaternion.identity);
		GO3.GetComponent<UILabel>().text = sr.score.ToString();
		GO3.transform.parent = parent;
        GO3.transform.localScale = scale;

        pos = colomns[3].position;
        pos.y -= (recordsCount - 1) * cellHeight;
		GameObject GO4 = (GameObject)Instantiate(go, pos, Quaternion.identity);
        GO4.GetComponent<UILabel>().text = sr.mode;
		GO4.transform.parent = parent;
        GO4.transform.localScale = scale;

        pos = colomns[4].position;
        pos.y -= (recordsCount - 1) * cellHeight;
        GameObject GO5 =(GameObject) Instantiate(go, pos, Quaternion.identity);
        GO5.GetComponent<UILabel>().text = sr.arena;
		GO5.transform.parent = parent;
        GO5.transform.localScale = scale;

        pos = colomns[5].position;
        pos.y -= (recordsCount - 1) * cellHeight;

        // Matched exactly, so only lowercase path or time adds the sixth label; any other mode
        // leaves that column empty.
        if (selectedMode[0] == "path")
        {
            GameObject GO61 = (GameObject)Instantiate(go, pos, Quaternion.identity);
            GO61.GetComponent<UILabel>().text = sr.level;
			GO61.transform.parent = parent;
            GO61.transform.localScale = scale;
        }

        if (selectedMode[0] == "time")
        {
            GameObject GO62 = (GameObject)Instantiate(go, pos, Quaternion.identity);
            GO62.GetComponent<UILabel>().text = sr.time;
			GO62.transform.parent = parent;
            GO62.transform.localScale = scale;
        }
    }

    public class ScoreRecord
    {
        public string name;
        public float score;
        public string mode;
        public string arena;
        public string level;
        public string time;
    }

    public class ScoreReplay
    {
        public bool succeed;
        public ScoreRecord[] scores;
    }

    /// <summary>
    /// Arguments are swapped for descending order: x 10 and y 20 return 1, so x sorts after y.
    /// </summary>
    public static int Compare(ScoreRecord x, ScoreRecord y)
    {
        int result = y.score.CompareTo(x.score);
        return result;
    }
}
