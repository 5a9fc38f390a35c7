/*
 * Keeps one shared Wizard profile alive across scenes and keeps it in step with the profile
 * server. The Current getter loads the profile lazily from a local database file, or creates it.
 * If loading throws before a profile exists, it deletes the file and builds a fresh one, then
 * starts the Hartbeat coroutine on a persistent WizardManager component. Hartbeat pings the server
 * and starts DoSync, which posts the pending diff, downloads any market files named in the reply
 * and applies the server diff. Once per second, Update refills fuel from elapsed time and finishes
 * driver training and car deliveries whose time has passed. DoSync, uploadFindMatchResult and
 * revenge all treat current.LastDiffRevisionLock as a lock: they wait or bail while it is not -1,
 * and set it back to -1 when they finish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Wizard = LorleMex.Wizard;
using Diff = LorleMex.Wizard.Diff;
// alias removed (conflicts with global Action)
using LorleMex;
using PelriVio;
using PlayerData = PelriVio.PlayerData;
using CarData = PelriVio.CarData;
using System.Diagnostics;
using System.IO;
using LitJson;
using EasyWeb;
// alias removed (conflicts with global Debug wrapper)

public class WizardManager : MonoBehaviour
{
	#region TutorialVariable
	/// <summary>
	/// Each tutorial value comes from the loaded profile's AdConfigValues, or from a fixed fallback
	/// when no profile is loaded. These getters read the private field rather than Current, so
	/// reading them never triggers profile loading. That matters in OnApplicationQuit, which reads
	/// them after ApplicationIsQuiting is set.
	/// </summary>
	public int TutorialMoney
	{
		get
		{
			return (current != null) ? current.Profile.AdConfigValues.TutorialMoney : 66000;
		}
	}
	
	public int TutorialGems
	{
		get
		{
			return (current != null) ? current.Profile.AdConfigValues.TutorialGems : 40;
		}
	}

	public int TutorialCarPrice 
	{
		get
		{
			return (current != null) ? current.Profile.AdConfigValues.TutorialCarPrice : 24000;
		}
	}

	public int TutorialDriverPrice
	{
		get
		{
			return (current != null) ? current.Profile.AdConfigValues.TutorialDriverPrice : 16000;
		}
	}

	public int TutorialCarUpgradeMoneyPrice 
	{
		get
		{
			return (current != null) ? current.Profile.AdConfigValues.TutorialCarUpgradeMoneyPrice : 1200;
		}
	}

	public int TutorialCarUpgradeGoldPrice
	{
		get
		{
			return (current != null) ? current.Profile.AdConfigValues.TutorialCarUpgradeGoldPrice : 8;
		}
	}

	/// <summary>
	/// OnApplicationQuit writes all eight tutorial values to PlayerPrefs under keys that start with
	/// the profile name.
	/// </summary>
	public int TutorialCarGold
	{
		get
		{
			return (current != null) ? current.Profile.AdConfigValues.TutorialCarGold : 5; 
		}
	}

	public int TutorialDriverGold
	{
		get
		{
			return (current != null) ? current.Profile.AdConfigValues.TutorialDriverGold : 1; 
		}
	}
	#endregion

	/// <summary>
	/// The one profile shared by every instance and by the static helpers. It stays null until the
	/// Current getter or Update loads it, and OnApplicationQuit sets it back to null after Release.
	/// </summary>
	private static Wizard current;
    /// <summary>
    /// Set true on the first access to the Current getter and never cleared here.
    /// </summary>
    public static bool isFbInit;
    /// <summary>
    /// Set true once a sync reply has passed the null, error and ban checks in DoSync.
    /// </summary>
    public static bool isSynced;
    public static bool isRegistering;
    /// <summary>
    /// Guards Hartbeat so the push token is submitted at most once per run.
    /// </summary>
    public static bool isDeviceTokenSent;
    public static String DeviceToken;
    public static String CurrentPlayerID;
    /// <summary>
    /// Becomes true the first time Current runs while a TelvabexSimulator instance exists. Before
    /// it is set, that access drops any profile already loaded so that the simulator profile file
    /// is loaded instead.
    /// </summary>
    public static bool SimulatorWizard;
    /// <summary>
    /// Tells the Current getter whether the simulator garages have already been set up for the
    /// loaded profile.
    /// </summary>
    public static bool InilializedSim;
    InGameLog glog;
	/// <summary>
	/// Component used to run coroutines for the static entry points. The Current getter sets it
	/// when it creates the profile, and Instance finds it lazily if it is missing.
	/// </summary>
	static WizardManager _instance;
	
    /// <summary>
    /// Scene objects found by name in Hartbeat. They are searched for again whenever they are null,
    /// so the lookup repeats after a scene change destroys them.
    /// </summary>
    private GameObject camera_;
    private GameObject connected_;
    private GameObject disconnected_;
    /// <summary>
    /// Makes the login-scene routing in Hartbeat run once. The Current getter resets it each time
    /// it creates a profile.
    /// </summary>
    private bool loginSceneOnce_ = false;
    /// <summary>
    /// Session id taken from heartbeat and sync replies and sent back with every heartbeat.
    /// </summary>
    public String SessionID = String.Empty;
    /// <summary>
    /// Set when a heartbeat reply asks for close; Hartbeat ends on its next pass.
    /// </summary>
    private bool closing_ = false;
    /// <summary>
    /// Profile revision last passed to Flash, so that Flash runs only when the revision changes.
    /// </summary>
    private int lastFlashedAction_ = 0;
    /// <summary>
    /// Allows one quick sync, three seconds after a change, while the local revision differs from
    /// the server's. It is cleared when that sync starts and set again once the revisions match.
    /// </summary>
    private bool burstSync_ = true;
    /// <summary>
    /// Set first thing in OnApplicationQuit so that the Current getter refuses to reload a profile
    /// during shutdown.
    /// </summary>
    public static bool ApplicationIsQuiting = false;

    /// <summary>
    /// Polled every frame by the dialog coroutines and set by the dialog button handlers or by a
    /// sync that clears a ban.
    /// </summary>
    bool didPressOk = false;
    /// <summary>
    /// True while the profile-mismatch dialog is up, which stops Update from opening it again.
    /// OnLevelWasLoaded clears it, so the prompt can return in the next scene.
    /// </summary>
    bool replacePromt = false;
    /// <summary>
    /// Player id offered in the mismatch dialog. DoChangeProfile passes it to ZeroDB and
    /// OnContinueCurrent copies it to ignoreProfile.
    /// </summary>
    string promtedProfile;
    string ignoreProfile;
    /// <summary>
    /// Tutorial colliders that Update disabled while the dialog was shown. OnContinueCurrent turns
    /// them back on.
    /// </summary>
    List<Collider> enableOnIgnore = new List<Collider>();

    /// <summary>
    /// True from the start of uploadFindMatchResult until its request returns.
    /// </summary>
    public bool uploadingFindMatch;
    GameObject uploadingFindMatchProgress;
    /// <summary>
    /// Set in Awake; Update formats the time elapsed since then into the developer label.
    /// </summary>
    DateTime StartTime;

    public static bool HasCurrent
    {
        get
        {
            return current != null;
        }
    }
	
	/// <summary>
	/// Returns the shared profile, creating the manager component and loading the profile on first
	/// use. It returns null while the application is quitting or outside play mode.
	/// </summary>
	public static Wizard Current 
    {
        get {    
            if(!isFbInit)
            {
                isFbInit = true;
            }
           
            // The profile has already been released in OnApplicationQuit at this point, so
            // returning null here avoids building a new one during shutdown.
            if(ApplicationIsQuiting)
            {
                Debug.LogWarning("you trying to access profile when application is quiting please stop using profile in application quit");
                return null;
            }
            

            if(!Application.isPlaying) {
                Debug.LogError("Don't use profile if game is not playing");
                return null;

            }
            String custom_profile_name = null;
            // The simulator profile file name includes the running process count; a count of 2
            // gives "simulator_profile2.db". When SimulatorWizard was still false, current is
            // cleared first so that this file is the one loaded.
            if(TelvabexSimulator.Instance)
            {
            	if(!SimulatorWizard)
            		current = null;
                

				custom_profile_name = "simulator_profile"+TelvabexSimulator.GetRunningProcessCount()+".db";
                SimulatorWizard = true;
                // False when the profile was just cleared above, so the garage set-up at the end
                // of the getter runs after the reload.
                InilializedSim = current != null;
            }
                
            
            if (current == null) 
            {
                
                // The markets folder is created before the profile loads, because
                // Wizard.MarketRootPath is set to it here.
                Wizard.MarketRootPath = Path.Combine(Application.persistentDataPath,"markets");
                Directory.CreateDirectory(Wizard.MarketRootPath);
                WizardManager wiz = null;
                try 
                {
                    Debug.Log("Create Wizard for: "+Config.PlayerID);
                    // Reuses a WizardManager already in the scene, or adds one to a new GameObject
                    // named "WizardManager".
                    wiz = FindObjectOfType(typeof(WizardManager)) as WizardManager;
                    if(wiz==null)
                    {
                        GameObject go = new GameObject();
                        go.name = "WizardManager";
                        wiz = go.AddComponent<WizardManager>();
                    }
                    // Reset so that Hartbeat routes away from the login scene again for this
                    // profile.
                    wiz.loginSceneOnce_ = false;
                    _instance = wiz;
                    if(custom_profile_name == null)
                        custom_profile_name = Application.persistentDataPath + "/my_profile.db";
                    
                    current = Wizard.LoadIfExistOrCreate(custom_profile_name, true, Config.PlayerID);
                    Debug.Log("Current profile:" + current.Profile.Name);
                    try
                    {
                        // A failed local load is only logged; the loaded profile is still used.
                        current.Profile.LoadFromLocal();
                    }catch(Exception e)
                    {
                        Debug.LogWarning(e.Message);
                    }
                    // Hartbeat runs on the component, so it stops if that GameObject is destroyed.
                    wiz.StartCoroutine(wiz.Hartbeat());
                    current.Profile.InitializeBundles();

                }catch(Exception e)
                {
                    // Recovery runs only if the failure happened before current was assigned. It
                    // deletes the profile file and creates a new Wizard. If a later step threw,
                    // the profile already assigned is kept as is.
                    Debug.LogException(e);
                    if(current == null) {
                        try {
                            if(File.Exists(custom_profile_name)) {
                                File.Delete(custom_profile_name);
                            }
                            current = new Wizard(Config.PlayerID, custom_profile_name, true);
                            try
                            {
                                current.Profile.LoadFromLocal();
                            }
                            catch(Exception e1)
                            {
                                Debug.LogWarning(e1.Message);
                            }
                            // On the login scene, recovery syncs first and then opens the profile
                            // menu when there is no nickname, or the garage otherwise. Both
                            // callbacks are the same, so the target scene does not depend on
                            // whether the sync succeeded.
                            if(Application.loadedLevelName == "LoginScene") 
                            {
                                if(String.IsNullOrEmpty(current.Profile.NickName)) {
                                    wiz.StartCoroutine(wiz.DoSync(wiz.GoProfileMenu(), wiz.GoProfileMenu()));
                                } else {
                                    wiz.StartCoroutine(wiz.DoSync(wiz.GoGarageScene(), wiz.GoGarageScene()));
                                }
                            }
                            current.Profile.InitializeBundles();
                        } catch(Exception ex) {
                            Debug.LogException(ex);
                        }
                    }
                }

            }

            // Runs once per simulator profile load, after current exists, because
            // InitializeGarages needs the profile.
            if(!InilializedSim && SimulatorWizard)
            {
                TelvabexSimulator.Instance.InitializeGarages();
                InilializedSim = true;
            }

            return current;
        }
        // Assignments to Current are ignored; only the getter and Update change the field.
        set {
            
        }
    }
    



	/// <summary>
	/// Destroys this object at once when another WizardManager already exists, so that only one
	/// stays. Passing true allows the destroy even when the object is an asset.
	/// </summary>
	void Awake()
	{
		StartTime=DateTime.Now;
        WizardManager[] wizs = FindObjectsOfType(typeof(WizardManager)) as WizardManager[];
        if(wizs.Length>1) {
            Debug.LogWarning("create new WizardManager but there is already one Current Scene is " + Application.loadedLevelName);
            DestroyImmediate(gameObject,true);
            return;
        }
	}
    
    /// <summary>
    /// Runs as an endless loop on the manager. Each pass waits one frame, or one second while a
    /// level scene is loaded. A pass handles login routing, the connection indicators, the
    /// 15-second server ping, one push-token submission, automatic syncs, throttled Flash calls and
    /// the ban dialog.
    /// </summary>
    IEnumerator Hartbeat() 
    {
        DateTime lastSync = DateTime.UtcNow;
        DateTime lastFlash = DateTime.UtcNow;
        DateTime lastHardbeat = DateTime.UtcNow;
        while(true) {

            // Waits one frame at a time until a profile exists; Hartbeat can start before recovery
            // has assigned one.
            if(current == null) {
                yield return 0;
                continue;
            }


            // Level scenes get no network traffic from this loop; it only checks again after a
            // second.
            if(current.Profile.SceneIsLevel(Application.loadedLevelName)) {
                yield return new WaitForSeconds(1);
                continue;
            }


            
            if(camera_ == null) {
                camera_ = GameObject.Find("Main Camera");
            }
            // Fires once after reaching the login scene. It syncs, then opens the profile menu for
            // a player with no nickname, or the garage otherwise.
            if(!loginSceneOnce_ && Application.loadedLevelName == "LoginScene") {
                loginSceneOnce_ = true;
                Debug.Log(".LoginScene");
                if(String.IsNullOrEmpty(current.Profile.NickName)) {
                    StartCoroutine(DoSync(GoProfileMenu(), GoProfileMenu()));
                } else {
                    StartCoroutine(DoSync(GoGarageScene(), GoGarageScene()));
                }
            }
            
            // Both indicators start hidden when first found and stay hidden until a heartbeat or a
            // reachability check decides which one to show.
            if(connected_ == null) {
                connected_ = GameObject.Find("Connected");
                if(connected_ != null) {
                    connected_.gameObject.SetActive(false);

                }
            }
            if(disconnected_ == null) {
                disconnected_ = GameObject.Find("Disconnected");
                if(disconnected_) {
                    disconnected_.gameObject.SetActive(false);
                }
            }
            // With no network at all, Disconnected is shown at once without waiting for a
            // heartbeat to fail.
            if(Application.internetReachability == NetworkReachability.NotReachable) {
                if(connected_ != null) {
                    connected_.gameObject.SetActive(false);
                }
                if(disconnected_ != null) {
                    disconnected_.gameObject.SetActive(true);
                }
            }

            if(closing_) {
                yield break;
            }
            
            // A heartbeat is sent on the first pass more than 15 seconds after the last one, and
            // only while no sync is running. With the last heartbeat at t=0, the next goes out on
            // the first frame after t=15.
            double delay = DateTime.UtcNow.Subtract(lastHardbeat).TotalSeconds;
            if(delay > 15 && !Current.Profile.IsSyncing) {
                lastHardbeat = DateTime.UtcNow;
                if(Application.internetReachability != NetworkReachability.NotReachable) 
                {
                    // Starts as a default object, so a failed request or an unparsable reply
                    // leaves reply.close false and the loop goes on.
                    Wizard.HartbeatReply reply = new Wizard.HartbeatReply();
                    var www = new EasyWeb.HTTP(Config.ProfileServerUrl + "/Api/Hartbeat");

                    www.AddFormData("name", Current.Profile.Name);
                    www.AddFormData("sid", SessionID);
                    // The timestamp is formatted with the current culture's DateTime.ToString.
                    www.AddFormData("time", lastHardbeat.ToString());
                    www.OnFail += delegate(EasyWeb.HTTP sender) 
                    {
                        Debug.Log("Hardbeat fail: " + sender.Error);
                     
                        if(connected_ != null) {
                            connected_.gameObject.SetActive(false);
                        }
                        if(disconnected_ != null) {
                            disconnected_.gameObject.SetActive(true);
                        }
                    };
                    www.Timeout=5000;
                    www.OnSuccess += delegate(EasyWeb.HTTP sender) 
                    {
                        Debug.Log("Hartbeat reply: " + sender.Text);
                        try {
                            // A parsed reply updates SessionID and shows Connected. A parse
                            // failure is only logged and leaves the indicators as they were.
                            reply = JsonMapper.ToObject<Wizard.HartbeatReply>(sender.Text);

                            SessionID = reply.sid;
                            if(connected_ != null) {
                                connected_.gameObject.SetActive(true);
                            }
                            if(disconnected_ != null) {
                                disconnected_.gameObject.SetActive(false);
                            }

                        } catch(Exception e) {
                            Debug.Log("Hardbeat fail: " + e.Message + e.StackTrace);
                        }
                    };
                        // Waits for the request, then handles a close request by showing the
                        // dialog and quitting. closing_ ends the loop even if that dialog returns.
                        yield return StartCoroutine(www);
                        if(reply.close) {
                            closing_ = true;
                            yield return StartCoroutine(OnMultiConnectionExit());
                        }
                }
            }
				

		// The push token is read again on each pass until it exists; it is then submitted once and
		// isDeviceTokenSent stops any resubmission.
		if (!isDeviceTokenSent && current != null && current.Profile != null && PushNotificationsAndroid.getPushToken() != null)

			{
				isDeviceTokenSent = true;
				StartCoroutine(DoRemoteRegistrationSucceeded(PushNotificationsAndroid.getPushToken()));
			}

            // Matching revisions mean the last change has reached the server, so the next change
            // may use the quick three-second sync again.
            if(current.Profile.LastRevision == current.Profile.ServerRevision) {
                burstSync_ = true;
            }

            delay = DateTime.UtcNow.Subtract(lastSync).TotalSeconds;
            try {
                if(!current.Profile.SceneIsLevel(Application.loadedLevelName)) 
                {
                    // A sync starts when a change is pending, the quick sync is allowed and more
                    // than 3 s have passed, or when more than 120 s have passed. While the
                    // "banned" key exists, every pass tries a sync, and a good reply removes the
                    // key. lastSync is reset even when a sync is already running, so the timer
                    // restarts either way.
                    if((current.Profile.LastRevision != current.Profile.ServerRevision && burstSync_ && delay > 3) || delay > 120 || PlayerPrefs.HasKey("banned")) {
                        lastSync = DateTime.UtcNow;
                        if(!current.Profile.IsSyncing) {
                            burstSync_ = false;
                            Debug.Log("DoSync");
                            StartCoroutine(DoSync(null, null));
                        }
                    }
                }


                // Flash runs at most once every three seconds, and only when LastRevision differs
                // from the revision last flashed.
                delay = DateTime.UtcNow.Subtract(lastFlash).TotalSeconds;
                if(current.Profile.LastRevision != lastFlashedAction_ && delay > 3) {
                    lastFlashedAction_ = current.Profile.LastRevision;
                    lastFlash = DateTime.UtcNow;
                    current.Flash();
                }
            } catch(Exception e) {
                // Exceptions from sync checks or Flash are logged so that the loop keeps running.
                Debug.LogException(e);
            }
            if(PlayerPrefs.HasKey("banned"))
            {
                // Pauses the loop until the ban dialog is dismissed, either by its Quit button or
                // by a sync that clears the ban.
                yield return StartCoroutine(OnShowBanned());
            }
            yield return 0;
            
			
        }


    }
    
	void OnLevelWasLoaded() 
	{
        replacePromt = false;
	}

	/// <summary>
	/// The first manager, started while no profile is loaded, survives scene loads and turns on
	/// in-game log capture. If a profile already exists and more than one manager is present, this
	/// one destroys itself.
	/// </summary>
	void Start() 
	{
        if(current == null) {
		    DontDestroyOnLoad(gameObject);
		    Debug.Log("WizardManager:Start");
            Wizard.MarketRootPath = Path.Combine(Application.persistentDataPath,"markets");
            Directory.CreateDirectory(Wizard.MarketRootPath);
            InGameLog log = FindObjectOfType(typeof(InGameLog)) as InGameLog;
            if(log)
                log.CaptureLog();
            Debug.Log(" GCManager2.isRegistered == " + GCManager2.isRegistered);
        } else {
            WizardManager[] wizs = FindObjectsOfType(typeof(WizardManager)) as WizardManager[];
            if(wizs.Length>1) {
                Debug.LogWarning("another wizard manager is creaeted");
                DestroyImmediate(gameObject,true);
            }
        }

    }

    /// <summary>
    /// Sets the quitting flag first, then stores the tutorial values under the profile name, saves
    /// the profile locally (failures are only logged) and releases it. The Tutorial getters still
    /// work here because they read the field, not Current.
    /// </summary>
    void OnApplicationQuit() {
        
        ApplicationIsQuiting = true;
        if(current != null) {
            
            PlayerPrefs.SetInt(current.Profile.Name+"_TutorialMoney",TutorialMoney);
            PlayerPrefs.SetInt(current.Profile.Name+"_TutorialGems",TutorialGems);
            PlayerPrefs.SetInt(current.Profile.Name+"_TutorialCarPrice",TutorialCarPrice);
            PlayerPrefs.SetInt(current.Profile.Name+"_TutorialDriverPrice",TutorialDriverPrice);
            PlayerPrefs.SetInt(current.Profile.Name+"_TutorialCarUpgradeMoneyPrice",TutorialCarUpgradeMoneyPrice);
            PlayerPrefs.SetInt(current.Profile.Name+"_TutorialCarUpgradeGoldPrice",TutorialCarUpgradeGoldPrice);
            PlayerPrefs.SetInt(current.Profile.Name+"_TutorialCarGold",TutorialCarGold);
            PlayerPrefs.SetInt(current.Profile.Name+"_TutorialDriverGold",TutorialDriverGold);

            try{
                current.Profile.SaveToLocal();
            }catch(Exception e)
            {
                Debug.LogWarning(e.Message);
            }
            current.Release();
            current = null;
        }
    }
    /// <summary>
    /// Logs a NewSession event with the stored LaunchType, then chooses the garage scene. When the
    /// nearest aspect ratio is exactly 16:9 (1.7777778) or 3:2, the scene name gets "_IPhone"
    /// added. When the tutorial is on and CompletedTutorial is 0 or 1, the tutorial is reset and
    /// its first scene is loaded instead.
    /// </summary>
    IEnumerator GoGarageScene() {

        string LaunchType = PlayerPrefs.GetString("LaunchType", "default");
        Debug.Log("Sam LaunchType : " + LaunchType);
        Current.Log("NewSession", LaunchType);

		string scene = Current.Profile.GarageScene;
        float aspect = UILayout.GetNearestAspect((float)Screen.width / (float)Screen.height);
        if(aspect == 1.7777778f || aspect == 1.5f) {
            scene += "_IPhone";
        }
		string garageScene = scene;
        if(Manager.Instance.showTutorial)
        {
            if((Current.Profile.CompletedTutorial == 0) || (Current.Profile.CompletedTutorial == 1))
            {
                Current.ChangeTutorial(0,0,0);
                garageScene = Current.Profile.TutorialScenes[0].Scene;
            }    
        }
        // Hides the splash progress bar, if there is one, before the loading screen takes over.
        SplashGui splash = (SplashGui)FindObjectOfType(typeof(SplashGui));
        if(splash != null && splash.progressImage != null && splash.progressImage.parent != null) {
            splash.progressImage.parent.gameObject.SetActive(false);
        }

        LoadingGui.Load(garageScene);
        yield break;
    }
    
    IEnumerator GoProfileMenu() {
        LoadingGui.Load("profile_menu");
        yield break;
    }
    
    /// <summary>
    /// Button handler for the ban dialog. It releases the waiting coroutine and quits the
    /// application.
    /// </summary>
    void Quit(Action self, object data) {
        didPressOk = true;
        Application.Quit();
    }

	/// <summary>
	/// Sends the push token with the profile name to the server's SubmitToken endpoint. A failure
	/// is only logged as a warning and is not retried, because Hartbeat has already set
	/// isDeviceTokenSent.
	/// </summary>
	public IEnumerator DoRemoteRegistrationSucceeded (string deviceToken)
	{
		Debug.Log ("DoRemoteRegistrationSucceeded: deviceToken '" + deviceToken + "'");

		Debug.Log ("DoRemoteRegistrationSucceeded: Profile '" + Current.Profile.Name + "'");
		String url = Config.ProfileServerUrl + "/Api/SubmitToken";
		WWWForm form = new WWWForm ();
		form.AddField ("name", Current.Profile.Name);
		form.AddField ("deviceToken", deviceToken);
		form.AddField ("platform", "pushwoosh");
		WWW www = new WWW (url, form);
		yield return www;
		if (www.error != null) {
						Debug.LogWarning (www.error, this);
		} else {
						Debug.Log (www.text);
        }
		Debug.Log ("Profile '" + Current.Profile.Name + "' remoteRegistrationSucceeded with deviceToken: " + deviceToken);



	}

    /// <summary>
    /// Static way to start a sync. Without _instance it searches the scene and syncs only when
    /// exactly one WizardManager exists; with none or several it does nothing but log.
    /// </summary>
    public static void DoSync() {
        if(_instance == null) {
            WizardManager[] wizs = FindObjectsOfType(typeof(WizardManager)) as WizardManager[];
            Debug.LogWarning("instanse is null why ? number of wizard exists is " + wizs.Length);
            if(wizs.Length == 1) {
                wizs[0].Sync();
            }
        }else {
            _instance.Sync();
        }
    }

    public void Sync() {
        StartCoroutine(DoSync(null, null));
    }

    /// <summary>
    /// Button handler shared by the close and reload dialogs; it only releases the coroutine
    /// waiting on didPressOk.
    /// </summary>
    void reloadOK(Action self, object data) {
        didPressOk = true;
    }

    /// <summary>
    /// Shown when the server reports that the profile is in use on another device. Waits at the end
    /// of each frame until OK is pressed, then quits.
    /// </summary>
    IEnumerator OnMultiConnectionExit() {
        didPressOk = false;

        GuiManager.ShowOKMessage2(
            "close",
            "You run the game from different device, this game has to be close.",
			"ok",
			new Action.OnClickedHandler(reloadOK),
								"Generic/dialogues/pr_manager",
								"OKmessageButton",
								true,
				null);

        while(!didPressOk) {
            yield return new WaitForEndOfFrame();
        }

        Application.Quit();
    }
    /// <summary>
    /// Shows the ban reason stored under the "banned" PlayerPrefs key and waits until didPressOk is
    /// set. The Quit button sets it, and so does a later sync that clears the ban.
    /// </summary>
    IEnumerator OnShowBanned() {
        didPressOk = false;

        GuiManager.ShowOKMessage2(
			"BANNED!",
            PlayerPrefs.GetString("banned"),
			"Quit",
			new Action.OnClickedHandler(Quit),
			"Generic/dialogues/pr_manager",
			"OKmessageButton",
			true,
				null);

        while(!didPressOk) {
            yield return new WaitForEndOfFrame();
        }
    }
    IEnumerator OnPrepareReload() {
        didPressOk = false;

        GuiManager.ShowOKMessage2(
            "reload",
            "profile updated, reloading game",
			"ok",
			new Action.OnClickedHandler(reloadOK),
			"Generic/dialogues/pr_manager",
			"OKmessageButton",
			true,
				null);

        while(!didPressOk) {
            yield return new WaitForEndOfFrame();
        }

    }
    /// <summary>
    /// Replaces any TutorialManager with a new one from Resources, parented to this persistent
    /// object so it survives scene loads. Its close button follows IsLogEnabled, then the garage
    /// scene loads.
    /// </summary>
    IEnumerator OnReloadComplete() {
        var go = GameObject.Find("TutorialManager" );
        if(go != null) {
            DestroyImmediate(go);
        }

        GameObject prefab = (GameObject)Resources.Load("TutorialManager" , typeof(GameObject));
        go = (GameObject)Instantiate(prefab);
        if(go != null) {
            go.name = "TutorialManager";
            go.transform.parent = transform;
            go.GetComponent<TutorialManager>().ranFromLoginScene = true;
            if(!IsLogEnabled) {
                if(go != null) {
                    go.GetComponent<TutorialManager>().HideCloseButton();
                }
            } else {
                if(go != null) {
                    go.GetComponent<TutorialManager>().ShowCloseButton();
                }
            }
		}


        yield return StartCoroutine(GoGarageScene());
    }

    /// <summary>
    /// Collects the distinct market ids from the V0_SetMarket actions in the diff. It downloads
    /// each one's .sql file in turn, writes it to Manager.Instance.marketPath, and only then
    /// applies the diff.
    /// </summary>
    public IEnumerator MarketWatcher(Diff diff) {
        List<int> marketIds = new List<int>();
        foreach(var action in diff.actions) {
            if(action.type == "V0_SetMarket") {
                var data = JsonMapper.ToObject<V0_SetMarket.DataV1>(action.data);
                // Ids that repeat are downloaded once; actions naming markets 3, 5 and 3 lead to
                // downloads for 3 and 5 only.
                if(marketIds.Contains(data.MarketID)) {
                    continue;
                }
                marketIds.Add(data.MarketID);
            }
        }

        foreach(int marketId in marketIds) {
            // The file path is plain string concatenation, so market 7 is written to marketPath
            // followed by "7.sql".
            string marketPath = Manager.Instance.marketPath + marketId + ".sql";
            HTTP www = new HTTP(Config.ProfileServerUrl + "/Marketplace/" + marketId + ".sql");

            www.OnSuccess += delegate(HTTP sender) {
                Debug.Log("File.WriteAllBytes path is " + marketPath + " Time is " + (int)Time.realtimeSinceStartup);
                File.WriteAllBytes(marketPath, sender.Body);
                Debug.Log("finish File.WriteAllBytes at" + (int)Time.realtimeSinceStartup);
            };
            // A failed download is only logged; the loop moves on to the next market and the diff
            // is still applied.
            www.OnFail += delegate(HTTP sender) {
                Debug.Log("Market download fail marketId="+marketId+" with Error: "+sender.Error+" or Exception: "+((sender.Exception!=null)?sender.Exception.Message:String.Empty));

            };
            yield return StartCoroutine(www);
        }

        if(diff != null) {
            Current.ApplyDiff(diff);
        }
    }

	



    
    /// <summary>
    /// Posts the profile name, the market filter and the pending local diff to the Sync endpoint.
    /// It records ban state, fetches the market files the reply names, applies the server diff and
    /// releases the diff lock. Last it runs onSuccess or onFail. If the lock is held it returns at
    /// once and neither callback runs.
    /// </summary>
    public IEnumerator DoSync(IEnumerator onSuccess, IEnumerator onFail) {
        Stopwatch watch = new Stopwatch();

        watch.Start();
        bool syncSuccess = true;
        bool close = false;


        String url = Config.ProfileServerUrl + "/Api/Sync";
        WWWForm form = new WWWForm();
        form.AddField("name", current.Profile.Name);
        {

            string filterStrList = current.MarketPlace.GetMarketFilter();
            // The filter field is sent only when GetMarketFilter returns a non-empty string.
            if(filterStrList != "") {
                form.AddField("MarketCols", filterStrList);
            }
        }

        // Any value other than -1 means another request is using the pending diff, so this sync
        // stops rather than send it twice.
        if(current.LastDiffRevisionLock != -1) {
            Debug.LogError("this should never happen you trying to sync while another sync is happning lastdiff lock is "+current.LastDiffRevisionLock);
            yield break;
        }

        string lastDiff = current.LastDiff();

        form.AddField("diff", lastDiff);
        Wizard.SyncReply reply = null;
        List<int> marketIds = new List<int>();
        HTTP req = new HTTP(url,HTTPMethod.POST,form);

        // Parses the reply. A JSON object with a "banned_until" key throws on purpose, which jumps
        // to the catch. There the text is read as a BannedReply and its reason is stored under
        // "banned". reply stays null in that case, so the check below marks the sync as failed.
        req.OnSuccess += delegate (HTTP snd)
        {
            Debug.Log("Sync reply:" + snd.Text);

            try {
                JsonData jsonReply = JsonMapper.ToObject(snd.Text);
                if(jsonReply.IsObject) {
                    try {
                        // LitJson's indexer throws KeyNotFoundException when the key is missing,
                        // so an ordinary reply passes through this empty catch.
                        if(jsonReply["banned_until"] != null) {
                            throw new Exception("ban");
                        }
                    } catch(KeyNotFoundException) {

                    }
                    reply = JsonMapper.ToObject<Wizard.SyncReply>(snd.Text);
                }
                
            } catch(Exception e) {
                Debug.LogException(e);
                try {
                    Wizard.BannedReply bannedReply = JsonMapper.ToObject<Wizard.BannedReply>(snd.Text);
                    PlayerPrefs.SetString("banned", bannedReply.reason);
                } catch(Exception) {
                    // Text that is neither a SyncReply nor a BannedReply fails the sync and hides
                    // any "find match" loading indicator.
                    syncSuccess = false;
                    Debug.LogWarning(e.Message + "request result is : " + snd.Text);
                    Manager.Instance.HideLoading("find match");
                    return;
                }
            }

            if(reply == null) {
                Debug.LogError("replay is null");
                syncSuccess = false;
                return;
            }

            if(reply.error != null) {
                Debug.LogWarning("Sync reply error: " + reply.error);
                syncSuccess = false;
                return;
            }
            // A valid reply lifts any local ban: the key is removed, the ban dialog's wait is
            // released and its message is closed.
            if(PlayerPrefs.HasKey("banned")) {
                PlayerPrefs.DeleteKey("banned");
                didPressOk = true;
                StopCoroutine(OnShowBanned());
                GuiManager.DestroyShowOkMessage();
            }
            SessionID = reply.sid;
            isSynced = true;
            // A close reply skips collecting markets and applying the diff; only the session id
            // and the synced flag are updated.
            close = reply.close;

            if(reply.close) {
                
                return;
            }

            // Only market ids are collected inside the callback; the downloads run afterwards in
            // the coroutine so that each one can be waited on with yield.
            foreach(var action in reply.diff.actions) 
            {
                if(action.type == "V0_SetMarket") 
                {
                    Debug.Log("V0_SetMarket : Time is " + (int)Time.realtimeSinceStartup);
                    var data = JsonMapper.ToObject<V0_SetMarket.DataV1>(action.data);
                    
                	if(marketIds.Contains(data.MarketID)){
        				continue;
                    }
                    marketIds.Add(data.MarketID) ;
                }
            }
        };

        req.OnSuccess += delegate(HTTP sender) {

        };
        // Transport failures only mark the sync as failed; SessionID and the ban state are left
        // alone.
        req.OnFail += delegate(HTTP sender) {
            Debug.Log("Sync request fail: " + sender.Error);
            syncSuccess = false;
        };
        yield return StartCoroutine(req);
        #region Market Update
        // Markets download one after another, and any failed download marks the whole sync as
        // failed.
        if(_instance!=null){
                foreach(int marketId in marketIds) 
                {
                    string marketPath = Manager.Instance.marketPath + marketId + ".sql";
                    HTTP www = new HTTP(Config.ProfileServerUrl + "/Marketplace/" + marketId + ".sql");
                    www.OnSuccess += delegate(HTTP sender) {
                        Debug.Log("File.WriteAllBytes path is " + marketPath + " Time is " + (int)Time.realtimeSinceStartup);
                        File.WriteAllBytes(marketPath, sender.Body);
                        Debug.Log("finish File.WriteAllBytes at" + (int)Time.realtimeSinceStartup);
                    };
                    www.OnFail += delegate(HTTP sender) {
                        Debug.Log("Market download fail marketId="+marketId+" with Error: "+sender.Error+" or Exception: "+((sender.Exception!=null)?sender.Exception.Message:String.Empty));
                        syncSuccess = false;
                    };
                    yield return StartCoroutine(www);
                }
            if (close)
            {
                StopCoroutine("DoSync");
            }
        }
        #endregion
        // The server diff is applied only for a reply that parsed, has no error and no close. The
        // lock is then released whatever the result.
        if(reply != null && reply.error == null && !close) current.ApplyDiff(reply.diff, true);
        current.LastDiffRevisionLock = -1;

        watch.Stop();

        // The callbacks start only after the diff is applied, so a scene loaded by onSuccess sees
        // the synced profile.
        if(syncSuccess) {
            if(onSuccess != null) {
                yield return StartCoroutine(onSuccess);
            }
        } else {
            if(onFail != null) {
                yield return StartCoroutine(onFail);
            }
        }
    }

    /// <summary>
    /// Handler for the "Change" button. It destroys the dialog's root object, shows an endless
    /// loading screen and starts the switch.
    /// </summary>
    void OnChangeProfile(Action self, object data) {
        Destroy(self.transform.root.gameObject);

        LoadingGui.Load(LoadingGui.Type.WaitForever);
        StartCoroutine(DoChangeProfile());


    }

    /// <summary>
    /// Removes the TutorialManager, loads the empty loading scene, resets the database to the
    /// prompted player id with ZeroDB and syncs, so the server supplies that profile's data. It
    /// then builds a fresh TutorialManager and opens the garage, in the same way as
    /// OnReloadComplete.
    /// </summary>
    IEnumerator DoChangeProfile() {
        GameObject go = GameObject.Find("TutorialManager" );
        if(go != null) {
            DestroyImmediate(go);
        }
        Application.LoadLevel("EmptyLoadingScene");
        current.ZeroDB(promtedProfile);
        yield return StartCoroutine(DoSync(null, null));

        GameObject prefab = (GameObject)Resources.Load("TutorialManager" , typeof(GameObject));
        go = (GameObject)Instantiate(prefab);
        if(go != null) {
            go.name = "TutorialManager";
            go.transform.parent = transform;
            go.GetComponent<TutorialManager>().ranFromLoginScene = true;
            if(!IsLogEnabled) {
                if(go != null) {
                    go.GetComponent<TutorialManager>().HideCloseButton();
                }
            } else {
                if(go != null) {
                    go.GetComponent<TutorialManager>().ShowCloseButton();
                }
            }
        }

        yield return StartCoroutine(GoGarageScene());
    }

    /// <summary>
    /// Handler for "Ignore". It remembers the prompted id so that Update stops asking about it,
    /// closes the dialog and re-enables the tutorial colliders it had disabled.
    /// </summary>
    void OnContinueCurrent(Action self, object data) {
        ignoreProfile = promtedProfile;
        Destroy(self.transform.root.gameObject);
        GuiManager.DestroyMessage();
        for(int i = 0; i < enableOnIgnore.Count; i++) {
            enableOnIgnore[i].enabled = true;
        }
        enableOnIgnore.Clear();
    }

    /// <summary>
    /// Follows the profile's DeveloperLog flag once a profile is loaded, and Config.IsDebugMode
    /// before that.
    /// </summary>
    public static bool IsLogEnabled {
        get 
        {
            if(current != null) 
            {
                return current.Profile.DeveloperLog;
            }
            return Config.IsDebugMode;
        }
    }
    /// <summary>
    /// Falls back to a scene search when _instance is unset, and logs an error if none is found.
    /// </summary>
    public static WizardManager Instance
    {
        get 
        {
            if(_instance == null) 
            {
                
                _instance = FindObjectOfType(typeof(WizardManager)) as WizardManager;


            }
            if (_instance!=null)
            {
                return _instance;
            }
            Debug.LogError("Instance of WM is null !!! This should never happen!!");
            return null;
        }
    }
    
    /// <summary>
    /// Switched by the developer panel's lock buttons; nothing in this class reads it.
    /// </summary>
    public static bool enableLockEvents = true;
    /// <summary>
    /// Adds up frame time so that the second half of Update runs about once per second.
    /// </summary>
    float elapsed;
    /// <summary>
    /// Each frame it loads the profile when needed, stops while a diff request holds the lock, and
    /// checks for a player-id mismatch. About once per second it then updates the log and time
    /// label, handles the debug boost key and runs fuel, training and delivery completion.
    /// </summary>
    public void Update() 
    {
        // Uses the Current getter to load the profile lazily anywhere except the splash scene.
        if(current == null && Application.loadedLevelName != "SplashScene") {
            current = Current;
        }
        if(current == null) {
            return;
        }
        // Nothing below runs while a diff request is in flight, so the profile is not changed
        // under it.
        if(Current.LastDiffRevisionLock != -1) {
            return;
        }
        // Prompts when Config.PlayerID is not the InstanceID, is not the ignored id, and does not
        // match the loaded profile's name.
        if(Config.PlayerID != Config.InstanceID && Config.PlayerID != ignoreProfile && current.Profile.Name != Config.PlayerID) {
            if(replacePromt) {
                return;
            }
            if(Application.loadedLevelName == "SplashScene" || Application.loadedLevelName == "LoginScene") {
                return;
            }
            // Disables every enabled collider under an active TutorialManager so that the tutorial
            // cannot be clicked through the dialog. They are kept in enableOnIgnore to restore
            // later.
            GameObject tutorialManager = GameObject.Find("TutorialManager");
            if(tutorialManager && tutorialManager.activeInHierarchy) {
                enableOnIgnore.Clear();
                Collider[] colliders = tutorialManager.GetComponentsInChildren<Collider>();
                for(int i = 0; i < colliders.Length; i++) {
                    if(colliders[i].enabled) {
                        enableOnIgnore.Add(colliders[i]);
                        colliders[i].enabled = false;
                    }
                }
            }
            replacePromt = true;
            promtedProfile = Config.PlayerID;
            GameObject oldMessage = GameObject.Find("messageTowButtons");
            if(oldMessage) {
                Destroy(oldMessage);
            }
            string message = "Game Centre profile does not match with device profile. Switch to game centre profile?";
            GuiManager.ShowMessageTwoButtons2("Change Profile", message, "Change", "Ignore", new Action.OnClickedHandler(OnChangeProfile), new Action.OnClickedHandler(OnContinueCurrent), "Generic/dialogues/pr_manager");
        }

        // With frames 0.4 s apart, elapsed reaches 1.2 on the third frame; the rest of Update runs
        // and elapsed resets to 0, dropping the extra 0.2 s.
        elapsed += Time.deltaTime;

        bool doRet = true;
        if(elapsed > 1) {
            elapsed = 0;
            doRet = false;
        }
        if(doRet) {
            return;
        }

        // The in-game log component is looked up once, and its enabled flag then follows
        // IsLogEnabled every second.
        if(glog == null) {
            glog = FindObjectOfType(typeof(InGameLog)) as InGameLog;
        }
        if(glog != null) {
            glog.enabled = IsLogEnabled;
        }

        
        
        TimeSpan elapsedTime = DateTime.Now - StartTime;
        if(elapsedTime.Hours > 0) {
            time = String.Format("{0}H {1}M {2}S", elapsedTime.Hours, elapsedTime.Minutes, elapsedTime.Seconds);
        } else {
            time = String.Format("{0}M {1}S", elapsedTime.Minutes, elapsedTime.Seconds);
        }
        // Debug control in the AirportDragAllCars scene. Pressing M boosts every car of every
        // player by nosVal times its PrimaryNos, plus nosBoost when BoostNos is set. Releasing M
        // cancels with the base amount, and only after a press was seen.
        if(Application.loadedLevelName == "AirportDragAllCars") {
            if(Input.GetKeyDown(KeyCode.M)) {
                isKeyDown = true;
                foreach(var player in GameSessionManager.Current.Players) {
                    foreach(var playerCarData in player.CarsData) {
                        var boostPower = TunningValues.nosVal * playerCarData.car.PrimaryNos;

                        if(playerCarData.car.BoostNos) {
                            boostPower += TunningValues.nosBoost;

                        }
                        GameSessionManager.Current.Boost(player.Index, playerCarData.Index, boostPower);

                    }
                }
            } else if(Input.GetKeyUp(KeyCode.M)) {
                if(isKeyDown) {
                    isKeyDown = false;
                    foreach(var player in GameSessionManager.Current.Players) {
                        foreach(var playerCarData in player.CarsData) {
                            var boostPower = TunningValues.nosVal * playerCarData.car.PrimaryNos;

                            GameSessionManager.Current.CancelBoost(player.Index, playerCarData.Index, boostPower);
                        }
                    }

                }
            }
        }

		// Profile upkeep is skipped on the login scene and the profile menu.
		if(Application.loadedLevelName != "LoginScene" && Application.loadedLevelName != "profile_menu"){

            if ( HasCurrent ){

                #region  Recover Some things at same time
                ProfileV0 p31ProfileV0 = current.Profile;
                
                // Works out whole fuel units earned since LastHealFuelDate. With FuelHealTime 20
                // and 65 minutes gone, 3 units are earned. A FuelHealTime of 0 or less is set to
                // 20 first, so the division never divides by zero.
                DateTime dateNow = System.DateTime.UtcNow;   // =======   Fuel Control   ======= //
                TimeSpan dateTime = dateNow.Subtract(p31ProfileV0.LastHealFuelDate);
                if(p31ProfileV0.FuelHealTime <= 0)
                {
                    Debug.LogError("Lee : fuel heal time is 0 so m assigning it to 20min");p31ProfileV0.FuelHealTime=20;
                }
                int minutePassed = (int)(dateTime.TotalMinutes / p31ProfileV0.FuelHealTime);
                // A negative count means the clock now reads earlier than the last heal date. The
                // heal date is reset to now with no fuel added, and a cheating warning is shown.
                if(minutePassed  < 0)
                {
                    current.HealFuel(0, System.DateTime.UtcNow, 0, "Heal Fuel Amount  : ");
                     GuiManager.ShowOKMessage2(
            "Time",
            "Your time is changed, please stop changing time, it will be considered as cheating",
			"OK:)",
			null,
			"Generic/dialogues/pr_manager",
			"OKmessageButton",
			false,
				null);
                }
                // At 8 fuel of 10 with 3 units earned, minuteConvert is 3 - max(3 - 2, 0) = 2, the
                // smaller of units earned and fuel missing. A full tank still calls HealFuel with
                // 0 and the current time, so time spent full is not stored up. A count of 0 does
                // nothing and lets time keep adding up.
                if(minutePassed > 0)
                {

                    if(p31ProfileV0.Fuel < p31ProfileV0.MaxFuel )
                    {
                        int minuteConvert = minutePassed - Mathf.Max(minutePassed - (int)(p31ProfileV0.MaxFuel - p31ProfileV0.Fuel), 0);
                        current.HealFuel(minuteConvert, System.DateTime.UtcNow, 0, "Heal Fuel Amount  : ");
                    } else {
                       current.HealFuel(0, System.DateTime.UtcNow, 0, "Heal Fuel Amount  : ");
                    }
                } // =======   End Fuel Control   ======= //
                  

                // A driver whose training has started and whose StartUpgradeLevelDate is already
                // past gets its pending training notification cancelled and its level raised.
                for(int i = 0; i < p31ProfileV0.Garage.Drivers.Count; i++)   // =======   Check driver training   ======= //
                {
                    var driver4 = p31ProfileV0.Garage.Drivers[i];
                    if(driver4.wasUpgradeStarted) {
                        if(driver4.StartUpgradeLevelDate < DateTime.UtcNow) {
                            NotificationManager.CancelNotification(NotificationManager.NotificationType.DriverTraining, new NotificationManager.NotificationPayload() {
                                Key = driver4.key,
                                Index = i
                            });
                            current.UpgradeDriverLevel(i, 0);
                        }
                    }
                } // =======   End driver training  ======= //

                // For each part list, the last entry is the one being delivered. When it is not
                // yet the primary part, is not delivered and its DeliverAt has passed, the car
                // switches to it. Example: with 3 engines, PrimaryEngine 1 and engine 2 due,
                // ChangeCarEngine(i, 2, now) runs.
                for(int i = 0; i < p31ProfileV0.Garage.Cars.Count; i++)   // =======   Check upgrades finish   ======= //
                {
                    var car2 = p31ProfileV0.Garage.Cars[i];
                    if(car2.TransmissionItems != null && car2.TransmissionItems.Count > 0) {
                        if(car2.PrimaryTransmission != car2.TransmissionItems.Count - 1) {
                            if(!car2.TransmissionItems[car2.TransmissionItems.Count - 1].IsDelivered) {
                                if(car2.TransmissionItems[car2.TransmissionItems.Count - 1].DeliverAt < DateTime.UtcNow) {
                                    current.ChangeCarTransmission(i, car2.TransmissionItems.Count - 1, DateTime.UtcNow);
                                }
                            }
                        }

                    }
                    if(car2.EngineItems != null && car2.EngineItems.Count > 0) {
                        if(car2.PrimaryEngine != car2.EngineItems.Count - 1) {
                            if(!car2.EngineItems[car2.EngineItems.Count - 1].IsDelivered) {
                                if(car2.EngineItems[car2.EngineItems.Count - 1].DeliverAt < DateTime.UtcNow) {
                                    current.ChangeCarEngine(i, car2.EngineItems.Count - 1, DateTime.UtcNow);
                                }
                            }
                        }

                    }
                    if(car2.ExhaustItems != null && car2.ExhaustItems.Count > 0) {
                        if(car2.PrimaryExhaust != car2.ExhaustItems.Count - 1) {
                            if(!car2.ExhaustItems[car2.ExhaustItems.Count - 1].IsDelivered) {
                                if(car2.ExhaustItems[car2.ExhaustItems.Count - 1].DeliverAt < DateTime.UtcNow) {
                                    current.ChangeCarExhaust(i, car2.ExhaustItems.Count - 1, DateTime.UtcNow);
                                }
                            }
                        }

                    }
                    if(car2.NosItems != null && car2.NosItems.Count > 0) {
                        if(car2.PrimaryNos != car2.NosItems.Count - 1) {
                            if(!car2.NosItems[car2.NosItems.Count - 1].IsDelivered) {
                                if(car2.NosItems[car2.NosItems.Count - 1].DeliverAt < DateTime.UtcNow) {
                                    current.ChangeCarNos(i, car2.NosItems.Count - 1, DateTime.UtcNow);
                                }
                            }
                        }

                    }
                    if(car2.WheelItems != null && car2.WheelItems.Count > 0) {
                        if(car2.PrimaryWheel != car2.WheelItems.Count - 1) {
                            if(!car2.WheelItems[car2.WheelItems.Count - 1].IsDelivered) {
                                if(car2.WheelItems[car2.WheelItems.Count - 1].DeliverAt < DateTime.UtcNow) {
                                    current.ChangeCarWheel(i, car2.WheelItems.Count - 1, DateTime.UtcNow);
                                }
                            }
                        }

                    }
                    if(car2.BrakeItems != null && car2.BrakeItems.Count > 0) {
                        if(car2.PrimaryBrake != car2.BrakeItems.Count - 1) {
                            if(!car2.BrakeItems[car2.BrakeItems.Count - 1].IsDelivered) {
                                if(car2.BrakeItems[car2.BrakeItems.Count - 1].DeliverAt < DateTime.UtcNow) {
                                    current.ChangeCarBrake(i, car2.BrakeItems.Count - 1, DateTime.UtcNow);
                                }
                            }
                        }

                    }
                    
                    // Body colors, neon, smoke and tire colors follow the same last-entry rule,
                    // but their change calls take no completion time.
                    if(car2.BodyColors != null && car2.BodyColors.Count > 0) {
                        if(car2.PrimaryColor != car2.BodyColors.Count - 1) {
                            if(!car2.BodyColors[car2.BodyColors.Count - 1].IsDelivered) {
                                if(car2.BodyColors[car2.BodyColors.Count - 1].DeliverAt < DateTime.UtcNow) {
                                    current.ChangeCarColor(i, car2.BodyColors.Count - 1);
                                }
                            }
                        }

                    }
                    if(car2.NeonColorItems != null && car2.NeonColorItems.Count > 0) {
                        if(car2.PrimaryNeonColor != car2.NeonColorItems.Count - 1) {
                            if(!car2.NeonColorItems[car2.NeonColorItems.Count - 1].IsDelivered) {
                                if(car2.NeonColorItems[car2.NeonColorItems.Count - 1].DeliverAt < DateTime.UtcNow) {
                                    current.ChangeCarNeonColor(i, car2.NeonColorItems.Count - 1);
                                }
                            }
                        }

                    }
                    if(car2.SmokeItems != null && car2.SmokeItems.Count > 0) {
                        if(car2.PrimarySmoke != car2.SmokeItems.Count - 1) {
                            if(!car2.SmokeItems[car2.SmokeItems.Count - 1].IsDelivered) {
                                if(car2.SmokeItems[car2.SmokeItems.Count - 1].DeliverAt < DateTime.UtcNow) {
                                    current.ChangeCarSmoke(i, car2.SmokeItems.Count - 1);
                                }
                            }
                        }

                    }
                    if(car2.TireColors != null && car2.TireColors.Count > 0) {
                        if(car2.PrimaryTireColor != car2.TireColors.Count - 1) {
                            if(!car2.TireColors[car2.TireColors.Count - 1].IsDelivered) {
                                if(car2.TireColors[car2.TireColors.Count - 1].DeliverAt < DateTime.UtcNow) {
                                    current.ChangeCarTireColor(i, car2.TireColors.Count - 1);
                                }
                            }
                        }

                    }
                    // Tuning is a single item rather than a list; it finishes once its DeliverAt
                    // has passed.
                    if(car2.Tuning != null && !car2.Tuning.IsDelivered) {
                        if(car2.Tuning.DeliverAt < DateTime.UtcNow) {
                            current.FinishTuning(i, DateTime.UtcNow);
                        }
                    }
                } // =======   End upgrades finish  ======= //
                #endregion


            }
        }
    }

    /// <summary>
    /// Adds an offline battle log for the match if the profile has none. It then waits for the diff
    /// lock and posts the session snapshot, the pending diff and the replay bytes to MatchResult,
    /// applies the returned diff and releases the lock. Finally it may tell game friends about the
    /// result.
    /// </summary>
    IEnumerator uploadFindMatchResult(FindMatchUploadData data) {
        var sessionSnap = data.sessionSnap;
        uploadingFindMatch = true;
        Debug.Log("Start uploading");


        var matchId = data.replay.Property.ToLastVersion().MatchId;

        var profile = Current.Profile;

        var battle = profile.OfflineBattleLogs.Find(x => x.MatchId == matchId);


        if(battle == null) {

            // The log's OfflineReplay is a GameSession deserialized from the replay's bytes, not
            // the replay object itself.
            byte[] bytes = data.replay.SerializeToBytes();
            var stream = new MemoryStream(bytes);

            battle = new BattleLog();
            battle.MatchId = matchId;
            battle.Revenged = false;
            battle.Session = sessionSnap;
            battle.Time = sessionSnap.Date;
            battle.Title = String.Empty;
            battle.OfflineReplay = TelvabexSerializer.deserialize<GameSession>(stream);
            profile.OfflineBattleLogs.Add(battle);

            stream.Close();
        }


        // Checks the lock once a second so that this upload never sends the pending diff while a
        // sync is sending it.
        while(Current.LastDiffRevisionLock != -1) {
            yield return new WaitForSeconds(1);
        }

        // The profile is cleared from the snapshot before it is turned into JSON, so it is left
        // out of the "session" field.
        sessionSnap.profile = null;

        WWWForm form = new WWWForm();

        form.AddField("name", Current.Profile.Name);
        form.AddField("match_id", matchId);
        form.AddField("session", JsonMapper.ToJson(sessionSnap));
        
        string lastDiff = Current.LastDiff();

        form.AddField("diff", lastDiff);
        byte[] sessionBytes = data.replay.SerializeToBytes();
        Debug.Log("replay size is " + sessionBytes.Length/1024 + " kb");
        form.AddBinaryData("file", sessionBytes, "replay.sqlite", "application/x-sqlite3");


        WWW www = new WWW(Config.ProfileServerUrl + "/Api/MatchResult", form);
        yield return www;

        uploadingFindMatch = false;
        Debug.Log("Uploading finished");
        if(www.error == null) {
            try {
                // Once the request succeeds, the locally stored upload data is deleted before the
                // reply is parsed, so a parse failure does not lead to a second upload.
                if(data.LocalExists()) {
                    data.DeleteLocal();
                }
                var findMatchReply = JsonMapper.ToObject<Wizard.FightResultReply>(www.text);
                if(findMatchReply.error != null) {
                    GuiManager.ShowOKMessage2(
                                    "Failed to upload",
                                    "there is error from server can not upload this game result",
                                    "OK",
                                    null,
                                    "Generic/dialogues/pr_manager",
                                    "OKmessageButton",
                                    false,
                                        null);
                    
                    Debug.LogError("fightFinished error : " + findMatchReply.error);
                    Debug.LogError("lastDiff is " + lastDiff);
                    Current.LastDiffRevisionLock = -1;
                    yield break;
                }
                Current.ApplyDiff(findMatchReply.diff, true);
                
                
			} catch(Exception e) {
                Debug.LogException(e);
                Debug.LogWarning(e.Message + "Request result is : " + www.text);
            }
        } else {
            Debug.LogError("upload result failed : " + www.error);
            Current.LastDiffRevisionLock = -1;
            // On a transport failure the lock is released and, after a two-second wait, the
            // coroutine removes the progress popup and stops without notifying friends.
            yield return new WaitForSeconds(2);

        }
        if(uploadingFindMatchProgress != null) {
            Destroy(uploadingFindMatchProgress);
            uploadingFindMatchProgress = null;
        }
        Current.LastDiffRevisionLock = -1;
        if(!String.IsNullOrEmpty(www.error)) {
            yield break;
        }
        if(profile.FacebookMe != null && !String.IsNullOrEmpty(profile.FacebookMe.FBId)) {
            var me = sessionSnap.GetPlayer(profile.Name);
            var enemy = sessionSnap.GetPlayerNot(profile.Name);
            string enemyName = enemy.Profile.NickName;
            string resultText = string.Empty;
            if(me.WinPercentage > .5f) {
                resultText = " and I won";
            } else {
                resultText = " and I lost";
            }
            string debug = string.Empty;
            for(int i = 0; i < profile.FacebookGamePlayers.Count; i++) {
                debug += profile.FacebookGamePlayers[i].FBId + " ";
            }
            string debug2 = string.Empty;
            for(int i = 0; i < profile.FacebookFriends.Count; i++) {
                debug2 += profile.FacebookFriends[i].FBId + " ";
            }
            Debug.Log("Send friend log id is " + profile.FacebookMe.FBId+" friends are = "+debug2+" game friends are = "+debug);
            WizardExtender.RequestFriends(current, profile.FacebookMe.FBId, ProfileUtility.GetIds(profile.FacebookGamePlayers).ToArray(), 8, JsonMapper.ToJson(new Wizard.NotifyFriendPayload() {
                Key = matchId.ToString(),
                    Text = "I attacked " + enemyName + resultText
                    }));
        }
    }

    /// <summary>
    /// Button handler that shows a "PopupMessage" progress popup and starts the upload. data must
    /// be a FindMatchUploadData, or the cast throws.
    /// </summary>
    void onUploadClicked(LorleMex.Wizard.Diff.Action self, System.Object data) {
        var PopupMessage = (GameObject)Resources.Load("PopupMessage", typeof(GameObject));
        uploadingFindMatchProgress = (GameObject)Instantiate(PopupMessage);
        var progress = uploadingFindMatchProgress.GetComponent<ProgressGui>();
        progress.message.TextKey = "Uploading ...";
        UploadFindMatchResult((FindMatchUploadData)data);
    }

    public void UploadFindMatchResult(FindMatchUploadData data) {

        StartCoroutine(uploadFindMatchResult(data));

    }
    
    /// <summary>
    /// Shared by every instance: a call made while an upload is running returns at once without
    /// uploading.
    /// </summary>
    static bool uploading = false;
    public IEnumerator UploadReplay(GameSession session) {
        if(uploading) {
            yield break;
        }
        uploading = true;
        Debug.Log("Uploading Replay ...");
        Manager.ShowLoading();
        WWWForm form = new WWWForm();
        form.AddField("profile_name", current.Profile.Name);
        // The description is the device name, a dash and the session's UserData.
        form.AddField("description", SystemInfo.deviceName+"-"+session.UserData);
        
        
        var bytes = session.SerializeToBytes();
        Debug.Log("replay size is " + bytes.Length/1024 + " kb");
        form.AddBinaryData("data_file", bytes, "replay.sqlite", "application/x-sqlite3");

        WWW www = new WWW(Config.ProfileServerUrl + "/Api/PostReplay", form);
        yield return www;
        Manager.HideLoading();
        if(www.error == null) {
            Debug.Log("Uploading Succeed.");
        } else {
            Debug.LogError("upload replay failed : " + www.error);
        }
        uploading = false;
    }

    /// <summary>
    /// Static entry point for the start-match request. It logs and returns when there is no profile
    /// or no instance to run the coroutine on.
    /// </summary>
    public static void StartMatch(string userId, int matchId, int[] playingCars, int[] playingDrivers, GamePropertyV0 game) {
        if(current == null) {
            Debug.LogError("Wizard is null");
            return;
        }
        if(_instance == null) {
            Debug.LogError("instance is null");
            return;
        }
        _instance.StartCoroutine(_instance.startMatchRequest(userId, matchId, playingCars, playingDrivers, game));
    }

    /// <summary>
    /// Asks the server to start the match behind a progress popup. On an error it shows the
    /// message; otherwise it stores the chosen cars, drivers and game as the current game and opens
    /// the game loading screen.
    /// </summary>
    public IEnumerator startMatchRequest(string userId, int matchId, int[] playingCars, int[] playingDrivers, GamePropertyV0 game) {
        WWWForm form = new WWWForm();
        form.AddField("name", userId);
        form.AddField("match_id", matchId);
        var PopupMessage = (GameObject)Resources.Load("PopupMessage", typeof(GameObject));
        var inst = (GameObject)Instantiate(PopupMessage);
        var progress = inst.GetComponent<ProgressGui>();
        progress.message.TextKey = "Start Attack ...";
        WWW www = new WWW(Config.ProfileServerUrl + "/Api/StartMatch", form);
        yield return www;
        DestroyImmediate(inst);
        if(!String.IsNullOrEmpty(www.error)) {
            GuiManager.ShowOKMessage2(
                                    "Opps!",
                                    www.error,
                                    "OK",
                                    null,
                                    "Generic/dialogues/pr_manager",
                                    "OKmessageButton",
                                    false,
                                        null);
            Debug.LogError(www.error);
        } else {
            Current.SetCurrentGame(playingCars, playingDrivers, game, true, System.DateTime.UtcNow);
            LoadingGui.Load(LoadingGui.Type.GameLoading);
        }
    }

    /// <summary>
    /// Requests a revenge match behind a progress popup, sending the pending diff once the lock is
    /// free, and checks the request once a second. Any diff in the reply is applied, even when the
    /// reply also carries an error. On success, onDone gets null as sender and, as data, a game
    /// built from the original session with the returned opponent, the new match id and the revenge
    /// fields set.
    /// </summary>
    public IEnumerator revenge(BattleLog revengeLog, Action.OnClickedHandler onDone) {
        var PopupMessage = (GameObject)Resources.Load("PopupMessage", typeof(GameObject));
        var inst = (GameObject)Instantiate(PopupMessage);
        var progress = inst.GetComponent<ProgressGui>();
        progress.message.TextKey = "Request Revenge ...";

        while(Current.LastDiffRevisionLock != -1) {
            yield return new WaitForSeconds(1);
        }

        WWWForm form = new WWWForm();
        form.AddField("name", Current.Profile.Name);
        form.AddField("match_id", revengeLog.MatchId);
        form.AddField("diff", Current.LastDiff());
        WWW www = new WWW(Config.ProfileServerUrl + "/Api/Revenge", form);
        while(!www.isDone) {
            yield return new WaitForSeconds(1);
        }
        DestroyImmediate(inst);
        // Each failure path sets the lock back to -1 before returning, so later syncs are not
        // blocked.
        if(www.error != null) {
            GuiManager._ShowMessage(www.error, 5, Color.red);
            Debug.LogError(www.error);
            Current.LastDiffRevisionLock = -1;
            yield break;
        }

        Wizard.FindMatchReply findMatchReply = null;
        try {
            findMatchReply = JsonMapper.ToObject<Wizard.FindMatchReply>(www.text);
        } catch(Exception e) {
            string err = e.Message + " request result is : " + www.text;
            Debug.LogError(err);
            GuiManager._ShowMessage(err, 3, Color.red);
            if(inst != null) DestroyImmediate(inst, true);
            Current.LastDiffRevisionLock = -1;
            yield break;
        }

        if(findMatchReply != null) {
            if(findMatchReply.diff != null) {
                Current.ApplyDiff(findMatchReply.diff, true);
            }
            if(findMatchReply.error != null) {
                Debug.LogError("findMatchReply error : " + findMatchReply.error);
                GuiManager._ShowMessage(findMatchReply.error, 4, Color.red);
            } else {
                GamePropertyV0 game = revengeLog.Session.Property.ToGamePropertyV0();
                game.Profiles = (Profiles)new List<SnapshotV0>();
                game.Profiles.Add(findMatchReply.oponent);
                game.MatchId = findMatchReply.match;
                game.IsRevenge = true;
                game.RevengeOfMatch = revengeLog.MatchId;
                onDone(null, game);
            }
        }
        Current.LastDiffRevisionLock = -1;
    }

    #region Replay Stuff
    public class ReplayGame {
        public GamePropertyV0 property;
        public string savePath;
        public string description = string.Empty;
        public int id;
    }

    /// <summary>
    /// Downloads the stored replay of a match and deserializes it into a GameSession. It sets the
    /// profile as the viewer and loads the replay's scene. A null result is still stored in
    /// ReplaySession before the error message is shown.
    /// </summary>
    public IEnumerator replay(int match_id) {
        var PopupMessage = (GameObject)Resources.Load("PopupMessage", typeof(GameObject));
        var inst = (GameObject)Instantiate(PopupMessage);
        var progress = inst.GetComponent<ProgressGui>();
        progress.message.TextKey = "Download Replay ...";

        WWWForm form = new WWWForm();

        form.AddField("name", Current.Profile.Name);
        form.AddField("match_id", match_id);
        WWW www = new WWW(Config.ProfileServerUrl + "/Api/GetMatchResult", form);
        yield return www;
        DestroyImmediate(inst);
        if(www.error == null) {
            GameSession replaySession = null;
            using(var stream = new MemoryStream(www.bytes)) {
                replaySession = TelvabexSerializer.deserialize<GameSession>(stream);
            }
            Current.Profile.ReplaySession = replaySession;
            if(replaySession == null) {
                GuiManager._ShowMessage("Replay Error", 4, Color.red);
                yield break;
            }
            replaySession.Viewer = Current.Profile.Name;
            LoadingGui.Load(replaySession.Property.ToLastVersion().Scene);
        } else {
            GuiManager.ShowOKMessage2(                                             
                                    "Failed",                                     
                                    "Failed to get replay from server",
                                    "OK",
                                    null,
                                    "Generic/dialogues/pr_manager",
                                    "OKmessageButton",
                                    false,
                                        null);

            Debug.LogError(www.error);
        }
    }
    #endregion




    /// <summary>
    /// Records that the debug boost key was pressed, so that releasing it cancels only boosts that
    /// were started.
    /// </summary>
    bool isKeyDown;

    /// <summary>
    /// Contents of the developer panel's event text field; "Load" opens the event named "Event "
    /// followed by this text.
    /// </summary>
    string eventNumber = string.Empty;

    /// <summary>
    /// Elapsed-time label computed in Update, such as "1H 5M 3S", or "5M 3S" for under an hour.
    /// </summary>
    string time = string.Empty;
    bool showReplayGui = false;

    float totalReplaySize = 0;

    /// <summary>
    /// Both branches are empty, so the argument has no effect.
    /// </summary>
    void showSpinner(bool visible = false) {
        if(visible) {
        } else {
        }
    }

    Vector2 replayScrollerPos;
    float lastSwitchTime = 0;
    /// <summary>
    /// Draws the developer panel only when the profile has DeveloperLog on and the build is not
    /// FinalRelease. Ctrl+D or the top button switches Manager.Release, with presses under 0.2 s
    /// apart ignored. While Release is set, only that button is drawn.
    /// </summary>
    public void OnGUIRender() 
    {
        if(current == null || current.Profile == null || !current.Profile.DeveloperLog ||Manager.FinalRelease) {
            return;
        }
        
        if(Event.current.control && Event.current.keyCode == KeyCode.D && Time.time - lastSwitchTime > 0.2f) {
            lastSwitchTime = Time.time;
            Manager.Release = !Manager.Release;
            // The TutorialManager close button follows the profile's DeveloperLog flag after every
            // Release switch.
            var go = GameObject.Find("TutorialManager" );
            if(!current.Profile.DeveloperLog) {
                if(go != null) {
                    go.GetComponent<TutorialManager>().HideCloseButton();
                }
            } else {
                if(go != null) {
                    go.GetComponent<TutorialManager>().ShowCloseButton();
                }
            }
        }
        
        GUILayout.Space(100);


        string toggleMenuText = Manager.Release ? "unRelease" : "Release";

        if(GUILayout.Button(toggleMenuText, GUILayout.Height(50))) {
            Manager.Release = !Manager.Release;
            var go = GameObject.Find("TutorialManager" );
            if(!current.Profile.DeveloperLog) {
                if(go != null) {
                    go.GetComponent<TutorialManager>().HideCloseButton();
                }
            } else {
                if(go != null) {
                    go.GetComponent<TutorialManager>().ShowCloseButton();
                }
            }
        }

        if(Manager.Release)
            return;

        var profile = current.Profile;

        GUILayout.BeginArea(new Rect(300, 0, 600, 700));

        GUILayout.BeginHorizontal();
        GUILayout.Label(time, GUILayout.Height(50));
        
        if(GUILayout.Button("Edit Profiles", GUILayout.Height(50))) {
            Application.OpenURL("http://admin.example/Profile/Index");
                
        }

        if(GUILayout.Button("Sync", GUILayout.Height(50))) {
            StartCoroutine(DoSync(null, null));
        }
       
        if(enableLockEvents) {
            if(GUILayout.Button("disable Lock", GUILayout.Height(50))) {
                enableLockEvents = false;
            }
        } else if(GUILayout.Button("enable Lock", GUILayout.Height(50))) {
            enableLockEvents = true;
        }
        GUILayout.EndHorizontal();
        
        GUILayout.BeginHorizontal();
        if(GUILayout.Button("opp roll", GUILayout.Height(50))) 
        {
            var go = FindObjectOfType(typeof(RelayGUIInput)) as RelayGUIInput;
            if(go) {
                go.oppositeRoll = !go.oppositeRoll;
            }
        }
        GUILayout.EndHorizontal();
        
        GUILayout.BeginHorizontal();
        // Gathers every market car, police car and boss car and sorts them by level. For items
        // above level 0 it first adds each Price to money and each Gold to gems, so every purchase
        // can be paid for. It then buys each car and delivers the newest garage car at once. Cars
        // priced 1000 and 2500 with gold 0 and 5 add 3500 money and 5 gems.
        if(GUILayout.Button("Buy All Cars", GUILayout.Height(50))) {
            var list = profile.MarketPlace.GetAllItemsByCategory(LorleMex.ProfileV0.Market.Category.Car);
            serverUtiles.AddRange(list, profile.MarketPlace.GetAllPoliceCars());
            serverUtiles.AddRange(list, profile.MarketPlace.GetAllBossCars());
            list.Sort((LorleMex.ProfileV0.Market.Item x, LorleMex.ProfileV0.Market.Item y) =>
            {
                return x.Level.CompareTo(y.Level);
            });
            double gold = 0;
            double gems = 0;
            
            for(int i = 0; i < list.Count; i++) {
                var item = list[i];
                if(item.Level == 0) {
                    continue;
                }
                gold += item.Gold;
                gems += item.Price; // this is not a bug
            }
            current.SetMoney(profile.Money + gems);
            current.SetGems(profile.Gems + (int)gold);
            for(int i = 0; i < list.Count; i++) {
                var item = list[i];
                if(item.Level == 0) {
                    continue;
                }
                current.BuyItem(item, true);
                // The car just bought is taken to be the last one in the garage, at index Count -
                // 1.
                WizardExtender.Delivery(current, V0_Delivery.ItemType.Car, profile.Garage.Cars.Count - 1, 0, System.DateTime.UtcNow);
            }
        }
        
        eventNumber = GUILayout.TextField(eventNumber, GUILayout.Height(50));
        if(GUILayout.Button("Load", GUILayout.Height(50))) {
            // Typing 12 in the field looks up "Event 12" in profile.Events; a missing key shows a
            // red message for three seconds.
            string eventName = "Event " + eventNumber;
            if(profile.Events.ContainsKey(eventName)) {
                var gameData = profile.Events[eventName].ToLastVersion();
                current.SetCurrentGame(null, null, gameData.Hood, gameData.Garage, gameData.Game, true, System.DateTime.UtcNow);
                LoadingGui.Load(LoadingGui.Type.GameLoading);
            } else {
                GuiManager._ShowMessage(eventName + " not found", 3, Color.red);
            }
        }
        // Works out the next game from the running session's hood, garage and game, or from 0, 0,
        // 0 when no session is running, then loads it.
        if(GUILayout.Button("Load Next", GUILayout.Height(50))) {
            if(GameSessionManager.Current != null) {
                int hood = GameSessionManager.Current.Property.Hood;
                int garage = GameSessionManager.Current.Property.Garage;
                int game = GameSessionManager.Current.Property.Game;
                profile.CalculateNextGameToPlay(hood, garage, game);
            } else {
                profile.CalculateNextGameToPlay(0, 0, 0);
            }
            int area = profile.NextAreaToPlay;
            int garage2 = profile.NextGarageToPlay;
            int game2 = profile.NextGameToPlay;
            current.SetCurrentGame(null, null, area, garage2, game2, true, System.DateTime.UtcNow);
            LoadingGui.Load(LoadingGui.Type.GameLoading);
        }
        if(GUILayout.Button("Show Lose Message", GUILayout.Height(50))) {
            if(GameSessionManager.Current != null) {
                var session = GameSessionManager.Current;
                var mePd = session.GetPlayerData(profile.Name);
                var enemyPd = session.GetPlayerDataNot(profile.Name);
                // These labels are drawn only in the GUI pass where the button reports a click.
                GUILayout.Label("my cpi = " + mePd.GetTotalCPI().ToString("0.0") + "\n my full upgrade = " + mePd.GetFullUpgradedCPI(profile));
                GUILayout.Label("enemy cpi = " + enemyPd.GetTotalCPI().ToString("0.0"));
                profile.ShowLoseMessage(GameSessionManager.Current);
            }
        }
        GUILayout.EndHorizontal();
        GUILayout.BeginHorizontal();

        // Converts the managed heap size from bytes to megabytes by dividing by 1024 twice.
        float usedMemoryMb = System.GC.GetTotalMemory(false) / 1024.0f / 1024;
        GUILayout.Label("used memory : " + String.Format("{0:0.0}", usedMemoryMb) + " mb");
        GUILayout.Label("profile : " + Current.Profile.Name);

        if(glog && glog.IsLogEnabled && !glog.show) {
            if(GUILayout.Button("Show Log", GUILayout.Height(50))) {
                glog.show = true;
                glog.disableBackgroundGUI();
            }
        } else {
            GUILayout.Label("Enable Developer Log At Settings>Help.");
        }
        if(GUILayout.Button("NotifyAfter 1m", GUILayout.Height(50))) {
			// Schedules a Refill notification for two minutes from now, in local time.
			NotificationManager.ScheduleNotification(NotificationManager.NotificationType.Refill, null, DateTime.Now.AddMinutes(2));
		}

        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        GUILayout.EndHorizontal();

        GUILayout.EndArea();
    }

    /// <summary>
    /// Runs the memory cleanup only when the application is being paused, not when it resumes.
    /// </summary>
    void OnApplicationPause(bool pauseStatus) {
        if(pauseStatus) {
            MemoryManager.DoCleanup();
        }



    }

}
