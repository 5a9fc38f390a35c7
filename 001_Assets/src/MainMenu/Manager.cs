/*
 * Keeps one persistent menu manager across scene loads and tracks how the menus' commands flow. On
 * Start every Manager except one is destroyed. The survivor marks itself DontDestroyOnLoad, sets
 * the static release flags from its inspector setting, and looks up the loading visuals. Commands
 * are pushed onto a stack as they run. DoPopLastCommand pops the newest, logs it to history and
 * undoes it, or with an empty stack loads the first scene or asks to quit. The class also maps
 * each scene to the command that loaded it and offers static one-shot sound helpers that spawn
 * short-lived audio objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

public class Manager : MonoBehaviour
{
    public enum ReleaseType
    {
        Debug = 0,
        TestRelease = 1,
        FinalRelease = 2
    }

    public bool showTutorial = false;
    private class LoadingCommand
    {
        public string loadingText = string.Empty;
        public bool localize = true;
        public bool freezUser = false;
        public bool ableToCancel = false;
    }
    
    [SerializeField]
    private ReleaseType releaseType;
    /// <summary>
    /// Static, so other classes can read them without an instance. Both stay false until the
    /// surviving Manager's Start sets them: Release is true only for TestRelease and FinalRelease
    /// only for FinalRelease, so Debug leaves both false.
    /// </summary>
    public static bool FinalRelease = false, Release = false;
    /// <summary>
    /// Marks the single Manager that survives the de-duplication in Start.
    /// </summary>
    bool dontDestroy;
    [HideInInspector]
    public GameObject loading;
    GameObject loadingProgress;
    UILabelDynamic loadingLabel;
    bool pushLoadedToStack;
    Stack<Command> menu_stack;
    List<Command> history;
    /// <summary>
    /// Maps a level name to the command that loaded it. SetCommandLoaded fills it.
    /// </summary>
    Dictionary<string, Command> whichCommandLoadedScene;

    public string debugLoadedLevel;
    // the folder downloaded markets are written to: the one the Wizard reads its markets from
    public string marketPath { get { return LorleMex.Wizard.MarketRootPath + System.IO.Path.DirectorySeparatorChar; } }
    public int GetStackCommandsCount()
    {
        if (menu_stack == null)
            return 0;
        else
            return menu_stack.Count;
    }
    public List<Command> menu_stack_debug;

    static Manager instance;
    /// <summary>
    /// Finds a Manager in the scene when none is cached. Awake also sets the cache and OnDestroy
    /// clears it, so this returns null when no Manager exists.
    /// </summary>
    static public Manager Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType(typeof(Manager)) as Manager;

            return instance;
        
        }
    }

    [SerializeField]
    List<CommandsPool> commandsPools;
    /// <summary>
    /// A linear search by name that returns the first match, or null.
    /// </summary>
    public CommandsPool GetPool(string poolName)
    {
        for (int i = 0; i < commandsPools.Count; i++)
        {
            if (commandsPools[i].name == poolName)
                return commandsPools[i];
        }
        return null;
    }

    /// <summary>
    /// Clears only the first pool with that name; a name that is not found does nothing.
    /// </summary>
    public void ClearPool(string poolName,bool undo = false)
    {
        for (int i = 0; i < commandsPools.Count; i++)
        {
            if (commandsPools[i].name == poolName)
            {
                commandsPools[i].Clear(undo);
                break;
            }
        }
    }

    void Awake()
    {
 
        instance = this;
 
        Command.Empty.isEmpty = true;
        menu_stack = new Stack<Command>();
        menu_stack_debug = new List<Command>();
        history = new List<Command>();
        whichCommandLoadedScene = new Dictionary<string, Command>();
        levelToLoad = string.Empty;

        // Stops the screen from dimming while the game runs.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    public string firstScene = "main_menu";

	void Start ()
    {
        Manager[] mgrs = (FindObjectsOfType(typeof(Manager)) as Manager[]);

        // A lone Manager keeps itself. When a new scene brings a second Manager, the one carried
        // over already has dontDestroy set, so the newcomer is destroyed and returns below. Two
        // Managers starting together with neither marked are both destroyed.
        if (mgrs.Length == 1)
        {
            mgrs[0].dontDestroy = true;
        }
        foreach (Manager mgr in mgrs)
        {
            if(!mgr.dontDestroy)
                DestroyImmediate(mgr.gameObject, true);
        }
        
        if (dontDestroy == false)
            return;

        DontDestroyOnLoad(this);

        Release = (releaseType==ReleaseType.TestRelease);
        FinalRelease = (releaseType==ReleaseType.FinalRelease);
        if (FinalRelease)
        {
            Debug.Enable = false;
        }
 
        if(FinalRelease)
            DestroyImmediate(gameObject.GetComponent<InGameLog>(), true);

        if (showTutorial == false)
            DestroyImmediate(GameObject.Find("TutorialManager"), true);
        
        Transform tr = transform.FindChild("Loading");
        if (tr)
            loading = tr.gameObject;

        HideLoading(string.Empty);

        loadingProgress = GameObject.Find("loadingProgress");

        GameObject go = GameObject.Find("loadingLabel");
        if (go)
        {
            loadingLabel = go.GetComponent<UILabelDynamic>();
        }

        // Adds an AudioSource if one is missing, so that this Play call and the later PlayOneShot
        // calls have a source.
        if (audio == null)
            gameObject.AddComponent<AudioSource>();
        audio.Play();

        StartCoroutine("checkListeners");
        System.DateTime now = System.DateTime.UtcNow;
        if (!WizardManager.HasCurrent)
        {
            Debug.LogWarning("WizardManager.Current is null", this);
        }
        else
        {
            // Records the launch time, in UTC and as text, on the current profile.
            WizardManager.Current.Profile.LastPlayed = now.ToString();
        }

        Application.targetFrameRate = 60;

    }
	
    void OnEnable()
    {
    }
    void OnDisable()
    {

    }


    public void ShowLoading(string loadingText,bool localize = true,bool freezUser = false,bool ableToCancel = false)
    {

    }
    public void HideLoading(string loadingStr)
    {
    }

    static public void ShowLoading()
    {
    }
    static public void HideLoading()
    {
    }

    /// <summary>
    /// A command without a manager is given this one before it is pushed, so its later callbacks
    /// can reach the manager.
    /// </summary>
    public void AddCommandToStack(Command sender)
    {
        if (sender.manager == null)
            sender.manager = this;
        menu_stack.Push(sender);
    }
    public bool HasCommand()
    {
        return (menu_stack != null && menu_stack.Count > 0);
    }
    public Command PopLastCommand()
    {
        // Returns null instead of throwing when the stack is empty.
        if (menu_stack.Count == 0)
            return null;

        Command cmd = menu_stack.Pop();
        return cmd;
    }
    public void AddCommandToHistory(Command sender)
    {
        history.Add(sender);
    }

    void Update()
    {
        // Spins the progress indicator only while the camera three levels above it is enabled, at
        // 500 degrees per second. At 60 fps that is about 8.3 degrees per frame.
        if (loadingProgress && loadingProgress.transform.parent.parent.parent.camera.enabled==true)
        {
            Vector3 angle = loadingProgress.transform.localEulerAngles;
            angle.z -= Time.deltaTime * 500;
            loadingProgress.transform.localEulerAngles = angle;
        }
    }

    IEnumerator checkListeners()
    {
        yield break;
    }

    public void OnLevelWasLoaded()
    {
        debugLoadedLevel = Application.loadedLevelName;
        Debug.Log("manager OnLevelWasLoaded started " + Application.loadedLevelName);

        // Re-finds any loading visual whose reference has become null, as happens when the object
        // it pointed to was destroyed with a scene.
        if (loading == null)
        {
            Transform tr = transform.FindChild("Loading");
            if (tr)
                loading = tr.gameObject;
        }

        if (loadingProgress == null)
            loadingProgress = GameObject.Find("loadingProgress");

        if (loadingLabel == null)
        {
            GameObject go = GameObject.Find("loadingLabel");
            if (go)
            {
                loadingLabel = go.GetComponent<UILabelDynamic>();
            }
        }
        StartCoroutine("checkListeners");
    }
    public void DoingCommand(Command c)
    {
        // Plays the command's do clip, if it has one, through this manager's AudioSource.
        if (c.doAudio)
            audio.PlayOneShot(c.doAudio);
    }


    public void UnDoingCommand(Command c)
    {
        if (c.undoAudio)
            audio.PlayOneShot(c.undoAudio);
    }

    public void SetCommandLoaded(string scene,Command c)
    {
        whichCommandLoadedScene[scene] = c;
    }

    public Command GetCommandLoaded(string scene)
    {
        if (whichCommandLoadedScene.ContainsKey(scene))
            return whichCommandLoadedScene[scene];
        
        // Returns Command.Empty rather than null for an unknown scene. Awake flags Command.Empty
        // with isEmpty, so callers can test for it.
        return Command.Empty;
    }

    public void ApplyLosedStateAfterLoading()
    {
    }

    public void DoPopLastCommand()
    {
        // With nothing to undo, the first scene asks to quit and any other scene goes back to the
        // first scene. Otherwise the newest command is recorded in history before UnDo runs.
        if (GetStackCommandsCount() == 0)
        {
            if (Application.loadedLevelName == firstScene)
            {
                AskForQuit();
            }
            else
                Application.LoadLevel(firstScene);

            return;
        }
        Command cmd = PopLastCommand() as Command;
        AddCommandToHistory(cmd);
        cmd.UnDo();

    }

    public string levelToLoad = string.Empty;
   


    public void AskForQuit()
    {
        // No quit dialog is shown on iPhone. Elsewhere the dialog gets this object along with
        // OnQuitYes and OnQuitNo as the message names for its two buttons.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
            return;

        GuiManager.ShowMessageTwoButtons("Generic/dialogues/pr_manager", gameObject, "Application Quit", string.Empty, "Yes", "No", "OnQuitYes", "OnQuitNo");
    }

    void OnQuitYes()
    {
        Application.Quit();
    }

    void OnQuitNo()
    {
    }

    void OnApplicationQuit()
    {
        // Resets the global time scale to normal speed on quit.
        Time.timeScale = 1;
    }

    void OnDestroy()
    {
        instance = null;
    }

    /// <summary>
    /// Loads the clip by Resources path and plays it on a temporary object that is destroyed after
    /// the clip's length. This overload does not check the SFX volume.
    /// </summary>
    static public void PlayOneShotSound(string file)
    {
        AudioClip snd = Resources.Load(file, typeof(AudioClip)) as AudioClip;
        if (snd == null)
        {
            Debug.LogError("Can not load sound " + file);
            return;
        }

        GameObject go = new GameObject();
        go.name = "sound_"+file;
        go.AddComponent<AudioSource>();
        go.audio.PlayOneShot(snd);
        Destroy(go, snd.length);
    }

    static System.Collections.IEnumerator destroy(GameObject obj, float delay)
    {
        yield return new WaitForSeconds(delay);
        Destroy(obj);
    }
    static public void PlayOneShotSound(AudioClip clip)
    {
        try
        {
            if (clip == null)
            {
                Debug.LogError("clip is null ");
                return;
            }


            // Skips the sound entirely when the profile's SFX volume is 0.1 or lower, for example
            // 0.05.
            if (WizardManager.HasCurrent && WizardManager.Current.Profile.SFXVolume <= 0.1f)
                return;


            GameObject go = new GameObject();
            go.name = "sound_" + clip.name;
            go.AddComponent<AudioSource>();
            go.audio.PlayOneShot(clip);
            // In Unity a lower number means a higher priority (0 is highest, 256 lowest), so this
            // sound is less likely to be culled.
            go.audio.priority = 10;

            ControlAudioVolume cav = go.AddComponent<ControlAudioVolume>();
            cav.audioType = ControlAudioVolume.AudioType.SFX;
            Destroy(go, clip.length);
        }
        catch (System.Exception e)
        {
            // Any failure is logged here and not passed on to the caller.
            Debug.LogException(e);
        }
    }

    /// <summary>
    /// Runs routin as a nested coroutine and calls done after it ends; a null done is skipped.
    /// </summary>
    public void StartCoroutine(IEnumerator routin, System.Action done)
    {
        StartCoroutine(_StartCoroutine(routin, done));
    }
    IEnumerator _StartCoroutine(IEnumerator routin, System.Action done)
    {
        yield return StartCoroutine(routin);
        if (done != null)
            done();
    }
}
