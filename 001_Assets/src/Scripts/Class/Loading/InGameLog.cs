/*
 * Collects Unity's log messages once CaptureLog registers HandleLog, merging repeats of the same
 * type, message and stack trace into one entry that counts them and records the last time, managed
 * memory in MB and frame rate. At most maxLog entries are kept, oldest dropped first. When show is
 * set and logging is enabled, OnGUI draws the newest twenty over the screen; disableBackgroundGUI
 * switches off enabled UICameras so they stay off until Close turns them back on.
 */
using UnityEngine;
using System.Collections.Generic;
using ProtoBuf;

public class InGameLog : MonoBehaviour
{
	public enum _LogType
	{
		Error = 0,
		Assert = 1,
		Warning = 2,
		Log = 3,
		Exception = 4,
	}

	[ProtoContract]
	public class Log
	{
		[ProtoMember(1)]
		public int count;
		[ProtoMember(2)]
		public _LogType logType;
		[ProtoMember(3)]
		public string condition;
		[ProtoMember(4)]
		public string stacktrace;
		[ProtoMember(5)]
		public float time;
		[ProtoMember(6)]
		public float lastTime;
		[ProtoMember(7)]
		public byte loadedScene;
		[ProtoMember(8)]
		public float memory;
		[ProtoMember(9)]
		public float fps;
	}

	public delegate void OnLogHandler(string condition, string stacktrace, LogType type);
	public event OnLogHandler OnLog;

	public int maxLog = 100;
	public bool show = false;

	public bool IsLogEnabled
	{
		get { return WizardManager.IsLogEnabled; }
	}

	List<Log> logs = new List<Log>();
	List<string> scenes = new List<string>();
	List<UICamera> disabledCameras = new List<UICamera>();
	float fps = 0;

	public void CaptureLog()
	{
		Application.RegisterLogCallback(HandleLog);
	}

	void HandleLog(string condition, string stacktrace, LogType type)
	{
		// The cast matches because _LogType lists Unity's LogType values in the same order and
		// numbers.
		_LogType logType = (_LogType)type;
		Log log = logs.Find(l => l.logType == logType && l.condition == condition && l.stacktrace == stacktrace);
		if (log == null)
		{
			// Each entry stores its scene as a byte index into scenes, which gains a name only the
			// first time that scene logs.
			int sceneIndex = scenes.IndexOf(Application.loadedLevelName);
			if (sceneIndex < 0)
			{
				scenes.Add(Application.loadedLevelName);
				sceneIndex = scenes.Count - 1;
			}

			log = new Log();
			log.logType = logType;
			log.condition = condition;
			log.stacktrace = stacktrace;
			log.time = Time.realtimeSinceStartup;
			log.loadedScene = (byte)sceneIndex;
			logs.Add(log);

			// With maxLog 100, adding the 101st entry removes entry 0.
			if (logs.Count > maxLog)
				logs.RemoveAt(0);
		}

		// A new entry starts at count 0, so its first message makes it 1.
		log.count++;
		log.lastTime = Time.realtimeSinceStartup;
		log.memory = System.GC.GetTotalMemory(false) / 1024.0f / 1024.0f;
		log.fps = fps;

		if (OnLog != null)
			OnLog(condition, stacktrace, type);
	}

	public void disableBackgroundGUI()
	{
		UICamera[] cameras = FindObjectsOfType(typeof(UICamera)) as UICamera[];
		foreach (UICamera cam in cameras)
		{
			if (cam.enabled)
			{
				cam.enabled = false;
				disabledCameras.Add(cam);
			}
		}
	}

	void enableBackgroundGUI()
	{
		foreach (UICamera cam in disabledCameras)
		{
			if (cam != null)
				cam.enabled = true;
		}
		disabledCameras.Clear();
	}

	void Update()
	{
		// Taken from the last frame alone: a deltaTime of 0.02 s gives 50.
		if (Time.deltaTime > 0)
			fps = 1.0f / Time.deltaTime;
	}

	void OnGUI()
	{
		if (!show || !IsLogEnabled)
			return;

		GUILayout.BeginArea(new Rect(0, 0, Screen.width, Screen.height));

		GUILayout.BeginHorizontal();
		if (GUILayout.Button("Close", GUILayout.Height(50)))
		{
			show = false;
			enableBackgroundGUI();
		}
		if (GUILayout.Button("Clear", GUILayout.Height(50)))
		{
			logs.Clear();
		}
		GUILayout.EndHorizontal();

		GUILayout.BeginVertical();
		// With 35 entries this shows entries 15 to 34.
		for (int i = Mathf.Max(0, logs.Count - 20); i < logs.Count; i++)
		{
			Log log = logs[i];
			GUILayout.Label("[" + log.logType + " x" + log.count + " " + scenes[log.loadedScene] + " " + log.lastTime.ToString("0.0") + "s] " + log.condition);
			if (log.logType == _LogType.Error || log.logType == _LogType.Exception || log.logType == _LogType.Assert)
				GUILayout.Label(log.stacktrace);
		}
		GUILayout.EndVertical();

		GUILayout.EndArea();
	}
}
