/*
 * Writes errors, exceptions and warnings from the InGameLog on the same object to a text log file.
 * The first error in a session uploads the existing file to the crash server, then overwrites it
 * with a fresh header. A separate dictionary of ErrorDescription entries, keyed by stack trace, is
 * loaded from the PlayerPrefs key crash_list 0.1 s after Start. It is saved back on destroy, with
 * at most maxLog entries. testType raises a test error at a chosen stage.
 */
using UnityEngine;
using System.IO;
using System;
using System.Collections;
using System.Collections.Generic;

public class CrashReport : MonoBehaviour 
{
	public enum TestType 
	{
		None,
		OnWake,
		OnStart,
		AfterInit,
		OnUpdate,
		InsideCaptureLog,
		InsideSendingToServer,
	}
	
	public TestType testType;
	
	/// <summary>
	/// Uses the profile's DeveloperLog once WizardManager has a current profile, and
	/// Config.IsDebugMode before that.
	/// </summary>
	public bool IsLogEnabled {
		get {
			if (WizardManager.HasCurrent)
				return WizardManager.Current.Profile.DeveloperLog;
			
			return Config.IsDebugMode;
		}
	}
	
	
	public int maxLog = 100;
	public string logFilePath = string.Empty;
	public bool logInEditor = false;
	
	
	
	/// the inited log file
	public bool logFileInited = false;
	public static readonly string LOG_FILE_NAME = "crash_log.log";
	
	
	/// <summary>
	/// Field separator for ErrorDescription records.
	/// </summary>
	private static string sperator = "-seperator-";
	class ErrorDescription
	{
		public string loadedScene;
		
		public LogType type;
		public string time;
		public string condition;
		public string stacktrace;
		public int count;

		public bool sendedToServer;
		public bool tryingToSendToServer;		
		public int totalErrorCount;
		
		
		public ErrorDescription() {
			this.time = string.Empty;
			this.loadedScene = string.Empty;
			this.condition = string.Empty;
			this.stacktrace = string.Empty;
			this.count = 0;	
			this.sendedToServer = false;		
			this.tryingToSendToServer = false;	
			this.totalErrorCount = 0;
		}
		
		public ErrorDescription(LogType type, string loadedScene, string condition, string stacktrace) 
		{
			this.type = type;
			this.time = System.DateTime.Now.ToString();
			this.loadedScene = loadedScene;
			this.condition = condition;
			this.stacktrace = stacktrace;	
			this.count = 0;
			this.sendedToServer = false;
			this.tryingToSendToServer= false;
		}
		
		/// <summary>
		/// Writes seven fields in order: type, the time of formatting, scene, condition, stack
		/// trace, count and sent flag.
		/// </summary>
		public string ToString() {
			return this.type.ToString() + CrashReport.sperator + System.DateTime.Now.ToString() + CrashReport.sperator +  this.loadedScene + CrashReport.sperator + this.condition + CrashReport.sperator + this.stacktrace + CrashReport.sperator + this.count.ToString() + CrashReport.sperator + this.sendedToServer.ToString();
		}
		
		/// <summary>
		/// Needs exactly seven parts, so a condition or stack trace that contains the separator
		/// text makes the record rejected. Parse failures in the type, count or flag fields throw.
		/// </summary>
		public bool FromString(string data) {
			if (data == null || data == string.Empty)
				return false;
				
			string[] arr = data.Split(new string[]{sperator},StringSplitOptions.None);
			if (arr.Length != 7)
				return false;
			
			this.type = (LogType)System.Enum.Parse(typeof(LogType), (string)arr[0]);
			this.time = (string)arr[1];
			this.loadedScene = (string)arr[2];
			this.condition = (string)arr[3];
			this.stacktrace = (string)arr[4];
			this.count = int.Parse(arr[5]);
			this.sendedToServer = bool.Parse(arr[6]);
			
			return true;
		}
	}
	
	Dictionary<string, ErrorDescription> addedErrors;
	
	
    void Awake()
	{		
		InGameLog log = GetComponent<InGameLog>();
		if (log)
			log.OnLog += CaptureLog;
		
		// These three test types all fire here in Awake.
		if (testType == TestType.OnWake
			|| testType == TestType.InsideCaptureLog
			|| testType == TestType.InsideSendingToServer)
			Debug.LogError("test crash report test type is " + testType.ToString());
	}
	
	
	void DoInit()
	{
		if (addedErrors == null)
		{	
			addedErrors = LoadFromPrefToMemory();
		}
		
		if (testType == TestType.AfterInit)
			Debug.LogError("test crash report test type is " + testType.ToString());
	}
	
    void Start()
    {
        // Keeps this object alive across scene loads.
        DontDestroyOnLoad(this);
        

		Invoke("DoInit",0.1f);
        
        if (testType == TestType.OnStart)
			Debug.LogError("test crash report test type is " + testType.ToString());
    }
	
	void WriteLogToFile(string condition, string stacktrace, LogType type)
	{
		// Each entry records the current managed heap size and the UTC time.
		LogToFile("--------- " + type + " ---------" + "\nMemory = " + System.GC.GetTotalMemory(false) + "\nTime = " + System.DateTime.UtcNow.ToLongTimeString() + "\nCondition = " + condition + "\nStacktrace = " + stacktrace);
	}
	
	void CaptureLog(string condition, string stacktrace, LogType type)
    {
		if (type == LogType.Exception || type == LogType.Error){
			
			// In the editor errors are ignored unless logInEditor is set, while warnings are still
			// written.
			if (!logInEditor && Application.isEditor)
			{
				return ;
			}
			
			EnsureLogFileExists();
			WriteLogToFile(condition, stacktrace, type);
		}
		else if (type == LogType.Warning)
		{
			WriteLogToFile(condition, stacktrace, type);
		}
    }
	
	
	Dictionary<string, ErrorDescription> LoadFromPrefToMemory()
	{
		Dictionary<string, ErrorDescription> res = new Dictionary<string, ErrorDescription>();
		
		string sz_json = PlayerPrefs.GetString("crash_list",string.Empty);
		
		if(sz_json == string.Empty)return res;
		
		string[] items = sz_json.Split(new string[]{"-crash-"}, System.StringSplitOptions.None);
		
		// Only the first maxLog records are read. Records with the same stack trace merge into the
		// first one: three such records give one entry whose stored count is raised by 2.
		for(int i = 0; i < Math.Min(items.Length,maxLog); i++)
		{
			ErrorDescription err = new ErrorDescription();
			
			if(!err.FromString(items[i]))
			{
				continue;
			}
			
			
			if(res.ContainsKey(err.stacktrace))
			{
				res[err.stacktrace].count++;
				continue;
			}
			
			res[err.stacktrace] = err;
		}
		
		return res;
	}

	/// <summary>
	/// Joins up to maxLog entries with "-crash-". An empty dictionary stores an empty string, which
	/// the load step treats as no records.
	/// </summary>
	void SaveFromMemoryToPref(Dictionary<string, ErrorDescription> errors)
	{
		int n = 0;
		
		string text = string.Empty;
		
		foreach (string key in errors.Keys) 
		{
			if(text == string.Empty)
			{
				text = errors[key].ToString();	
			}
			else
			{
				text = text + "-crash-" + errors[key].ToString();
			}
			
			n++;
			if(n>= maxLog)break;
		}
		
		PlayerPrefs.SetString("crash_list",text);
		PlayerPrefs.Save();
	}
	
	void Update()
    {
	    if (testType == TestType.OnUpdate)
			Debug.LogError("test crash report test type is " + testType.ToString());
	}
	
    void OnApplicationQuit()
    {           
        EndLogFile();
    }
 
    void OnDestroy()
    {
		InGameLog log = GetComponent<InGameLog>();
		if (log)
			log.OnLog -= CaptureLog;

		// addedErrors is null if DoInit never ran, and then nothing is saved.
		if (addedErrors != null)
		{
			lock (addedErrors)
			{ 
				SaveFromMemoryToPref(addedErrors);
			}
		}
    }
	
	IEnumerator SendCrashLogFileToServerResponse(WWW www)
    {
		Debug.Log("Post CrashLog to " + www.url);
        yield return www;
        
        // A null error means the post succeeded.
        if (www.error == null)
        {
			Debug.Log("BeginLogFile Post to server successful! Data = " + www.text);
        }
        else
        {
            Debug.Log("BeginLogFile Post to server fail! Error = " + www.error + " --- Text = " + www.text);
        }
    }
	
	/// <summary>
	/// A missing or unreadable file is logged and nothing is sent. Otherwise the device name and
	/// the Base64 file contents are posted, and the upload finishes in a coroutine.
	/// </summary>
	public void SendCrashLogFileToServer()
	{	
		byte[]data = null;
		
		try{
		data = File.ReadAllBytes(logFilePath);
		}catch(Exception e)
		{
			Debug.LogException(e);
		}
		
		if(data != null)
		{
			WWWForm form = new WWWForm();
			form.AddField("name",SystemInfo.deviceName.ToString());
			form.AddField("data", Convert.ToBase64String(data));
			
			WWW www = new WWW (Config.CrashServerFileUrl, form);
			StartCoroutine (SendCrashLogFileToServerResponse (www));
		}
		
	}
	
	
	
	public void EnsureLogFileExists()
	{	
		if (logFileInited)
			return;
		
		logFilePath = GetLogFilePath();
		
		// send crash file if exists
		SendCrashLogFileToServer();
		
		try
		{

			StreamWriter sw = new StreamWriter(logFilePath);
			
			sw.WriteLine("BeginLogFile...");
			
			sw.Close();
		}
		catch (System.Exception ex)
		{
			// logFileInited stays false, so the next error retries the upload and the file
			// creation.
			Debug.LogException(ex);
			return ;
		}

		logFileInited = true;
		Debug.Log("BeginLogFile Start log successful!");
	}

	public void LogToFile(string str)
	{

		// Before the file is set up, writing depends on IsLogEnabled; once it is set up, every
		// line is appended.
		if (!logFileInited && !IsLogEnabled)
		{
			return ;
		}
		
		try
		{		
			StreamWriter sw; 
			
			 
	        sw  = File.AppendText(logFilePath);
			
			
			sw.WriteLine(str);

			sw.Close();

		}
		catch(System.Exception e)
		{
			Debug.LogWarning(e.Message,this.gameObject);
			
		}
		
	}
	
	public void EndLogFile()
	{
		LogToFile("EndlogFile.");
	}
	
	/// <summary>
	/// Drops the last five characters of dataPath, then its last path segment, then appends
	/// /Documents; ".../App.app/Data" becomes ".../Documents".
	/// </summary>
	public static string GetiPhoneDocumentsPath()
	{
		// your game is: "/var/mobile/Applications/xxxxxxxxxxxxxxxxxxx/myGame.app"
		// your save path is something like: "/var/mobile/Applications/xxxxxxxxxxxxxxxxxxx/Documents"
		string path = Application.dataPath.Substring(0, Application.dataPath.Length - 5);
	
		path = path.Substring(0, path.LastIndexOf('/'));
	
		return path + "/Documents";
	}
		
	public static string GetLogFilePath()
	{
		// A bare file name, so reads and writes resolve against the current working directory.
		return LOG_FILE_NAME;
		
	}
}
