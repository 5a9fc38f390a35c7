/*
 * Runs a loading overlay that fades in, switches scenes and fades out while a progress icon spins,
 * all driven by a state machine in Update. Load(Type) or Load(string) destroys every existing
 * overlay, instantiates a new one from a Resources prefab and sets LoadingType or Scene; the
 * object then survives scene loads. On the first Update it fills the info panel for its type and
 * fades in over one real-time second. It then resolves the target scene from WizardManager's
 * profile or from Scene, loads EmptyScene and starts an async load of the target. OnLevelWasLoaded
 * for any level other than EmptyScene starts a one-second fade-out, after which the object
 * destroys itself and runs MemoryManager.DoCleanup. A shared startTime times both fades, and a
 * static ban flag set in Load stops Update from doing anything.
 */
using UnityEngine;
using System;
using LorleMex;

public class LoadingGui : MonoBehaviour
{
    /// <summary>
    /// Set by Load right after Instantiate; Awake has already run inside Instantiate with the
    /// default None, so only code from the first Update on sees the real value.
    /// </summary>
    [NonSerialized]
    public Type LoadingType = LoadingGui.Type.None;
    /// <summary>
    /// Target scene name: set by Load(string) for Type.None, or filled in FadeIn from the profile
    /// for GameLoading and GarageLoading; a non-empty value is what sends FadeIn on to LoadEmpty
    /// instead of Loading.
    /// </summary>
    [NonSerialized]
    public string Scene;
    /// <summary>
    /// Current step of the Update state machine; it starts at None so the first Update performs the
    /// one-time setup.
    /// </summary>
    State state = State.None;

    /// <summary>
    /// Spinning icon; Update sets its z rotation from real time every frame until the overlay
    /// reaches Finished.
    /// </summary>
    public Transform progressImage;

    // Fade Ins
    UITextureDynamic[]      textures;
    /// <summary>
    /// Together with textures and sprites, collected from all children in Awake; setFadeTo writes
    /// one alpha value into every element of the three arrays.
    /// </summary>
    UILabelDynamic[]        labels;
    UISpritDynamic[]        sprites;

    // Information
    public UILabel TipLabel;
    public UILabel logicLabel;
    public UILabel logicDescriptionLabel;
    public UILabel hoodName;
    public UILabel garageName;
    public UILabel timeLabel;
    public UITextureDynamic image;
    public GameObject goal;

    public UILabel star1_goal_textLabel;
    public UILabel star2_goal_textLabel;
    public UILabel star3_goal_textLabel;

    /// <summary>
    /// Static, so it is shared by every overlay: each Load overload refreshes it from whether
    /// PlayerPrefs has a "banned" key, and while it is true Update returns at once, leaving the
    /// overlay at the zero alpha Awake gave it.
    /// </summary>
    static bool isBanned;

    /// <summary>
    /// Number of overlays that have run Start and not yet been destroyed; Start increments it and
    /// OnDestroy decrements it.
    /// </summary>
    public static int InstanceCount = 0;

    /// <summary>
    /// One tip is shown per overlay, in order; Awake picks the entry from the tipIndex saved in
    /// PlayerPrefs and wraps to the first tip past the end.
    /// </summary>
    string[] tips = {
        "Car Performance Index(CPI) value of each car tells you the performance of the car.",
        "WITH CREW button will let you play with the AI drivers as your team members.",
        "Scorpions can drive the car backwards as well.",
        "NOS does not auto generate itself.",
        "The number on the driver's suit tells their skill level.",
        "Scorpions have yellow driver suits.",
        "Login to Facebook to get FREE gold.",
        "SOLO button will let you play alone without any team members.",
        "You can block enemy's path to collect the cones.",
        "Daily events are the best way to earn money and trying out highend cars.",
        "You can request NOS from your friends.",
        "Try upgrading your cars for better handling and speed.",
        "Wolfpacks have blue driver suits.",
        "Use boost to get a headstart.",
        "Play smart. Only go for cones that are achievable.",
        "In Elimination, the car farthest from the cone is eliminated, if drivers have same number of cones.",
        "Maneuvers will pay you more money.",
        "You can analyse your race by clicking on replay button in the result page.",
        "Car with same CPI value, but from higher tier, is faster than the one from lower tier .",
        "Train your drivers to increase their performance in the game.",
        "Use NOS if you think opponent is speeding up.",
        "Collecting cones from different sides will pay you more money.",
        "You can ask your friends for FREE fuel.",
        "Mystery events are rare events that pays you good.",
        "You earn badges for collecting cars.",
        "You can adjust the height/width/stiffness of your car.",
        "You can watch ad videos to get FREE fuel.",
        "In Elimination, if your team are the only left cars, then you get 3 stars automatically.",
        "Hunters have red driver suits.",
        "Keep collecting all the NOS for the hard BOSS events.",
        "Keep an eye on the Calender Events for latest happening events.",
        "CREW button will let only the AI drivers play for you.",
        "You can chat with your friends by clicking on the green button on the left.",
        "Choosing the right team can make all the difference in the game.",
        "Snipers have grey driver suits.",
        "You can buy the same car more than once.",
        "You can use gold to get more NOS.",
        "You can change the color of the smoke in your car.",
        "Venoms have green driver suits.",
        "Hold brake and acceleration to initiate on spot burnout.",
    };

    /// <summary>
    /// Update the fade in value for all textures, labels and sprites
    /// </summary>
    /// <param name="alpha"></param>
    void setFadeTo(float alpha)
    {
        // Textures
        for (int i = 0; i < textures.Length; i++)
        {
            UITextureDynamic texture = textures[i];
            // Only the alpha channel is replaced, so each element keeps its own RGB and all three
            // groups fade together without being recolored.
            Color c = texture.TextureColor;
            c.a = alpha;
            texture.TextureColor = c;
        }
        // Labels
        for (int i = 0; i < labels.Length; i++)
        {
            UILabelDynamic label = labels[i];
            Color c = label.color;
            c.a = alpha;
            label.color = c;
        }
        // Sprites
        for (int i = 0; i < sprites.Length; i++)
        {
            UISpritDynamic sprite = sprites[i];
            Color c = sprite.color;
            c.a = alpha;
            sprite.color = c;
        }
    }

    /// <summary>
    /// Runs inside Instantiate, before Load assigns LoadingType or Scene, so only setup that does
    /// not depend on the type happens here.
    /// </summary>
    void Awake()
    {
        textures = gameObject.GetComponentsInChildren<UITextureDynamic>();
        for (int i = 0; i < textures.Length; i++)
        {
            UITextureDynamic texture = textures[i];
            texture.Awake(); // to fix image
        }

        labels = gameObject.GetComponentsInChildren<UILabelDynamic>();
        sprites = gameObject.GetComponentsInChildren<UISpritDynamic>();
        // The overlay starts fully transparent so the FadeIn step can raise alpha from zero.
        setFadeTo(0);

        // The index persists in PlayerPrefs, so each new overlay shows the next tip; with 40 tips
        // a stored 39 shows the last one and stores 40, which the next Awake wraps back to 0.
        int tipIndex = PlayerPrefs.GetInt("tipIndex", 0);
        if (tipIndex >= tips.Length)
        {
            tipIndex = 0;
        }
        TipLabel.GetComponent<UILabelDynamic>().TextKey = "_t[ff0000]TIPS: [ffffff]t_" + tips[tipIndex];

        PlayerPrefs.SetInt("tipIndex", tipIndex + 1);
        // Keeps the overlay alive through the EmptyScene load and the target scene load it
        // triggers; the overlay removes itself in the Finished step.
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        InstanceCount++;
    }

    void OnDestroy()
    {
        InstanceCount--;
    }

    /// <summary>
    /// Real-time start of the current fade. It is set when FadeIn begins, when the async load
    /// starts and in OnLevelWasLoaded, and both FadeIn and FadeOut read it.
    /// </summary>
    float startTime;
    float elapsed;
    /// <summary>
    /// The steps run in the order None, FadeIn, LoadEmpty, Load, Loading, FadeOut, Finished. FadeIn
    /// jumps straight to Loading when no scene name is resolved, and Load jumps to FadeOut when the
    /// async load throws.
    /// </summary>
    private enum State
    {
        None,
        FadeIn,
        LoadEmpty,
        Load,
        Loading, // unloadless , Virutal state !!
        FadeOut,
        Finished
    }
    /// <summary>
    /// Advances at most one state per frame and then spins the progress icon; the return after
    /// switching to LoadEmpty and the Finished branch skip the spin.
    /// </summary>
    void Update()
    {
        if (isBanned)
        {
            return;
        }

        // One-time setup: fillInfo runs here rather than in Awake because LoadingType is known
        // only after Instantiate has returned to Load.
        if (state == State.None)
        {
            state = State.FadeIn;
            startTime = Time.realtimeSinceStartup;

            fillInfo();
            
        }
        else if (state == State.FadeIn)
        {
            // Real time is used, so the fade speed does not depend on Time.timeScale; half a
            // second in, alpha is 0.5.
            elapsed = Time.realtimeSinceStartup - startTime;
            if (elapsed > 1.0f)
            {
                // After one second, the scene name is resolved for the types that take it from the
                // profile; a failure is logged and leaves Scene as it was.
                if (LoadingType == Type.GameLoading)
                {
                    if (!WizardManager.HasCurrent)
                    {
                        Debug.LogError("WizardManager.Current is null");
                    }
                    else if (WizardManager.Current.Profile.LocalCurrentGame == null)
                    {
                        Debug.LogError("GameLoading : Current Game is null");
                    }
                    else
                    {
                        Scene = WizardManager.Current.Profile.LocalCurrentGame.Scene;
                    }
                }
                else if(LoadingType == Type.GarageLoading)
                {
                    if (!WizardManager.HasCurrent)
                    {
                        Debug.LogError("GarageLoading : Current Game is null");
                    }
                    else
                    {
                        string StrScene = WizardManager.Current.Profile.GarageScene;
                        // The garage scene name gets an "_IPhone" suffix when the nearest aspect
                        // ratio is 16:9 or 3:2, and is used unchanged otherwise.
                        float aspect = UILayout.GetNearestAspect(((float)Screen.width / (float)Screen.height));
                        // hack for iPhones
                        if (aspect == (16.0f / 9.0f) || aspect == 1.5f)
                        {
                            StrScene += "_IPhone";
                        }
                        Scene = StrScene;
                    }
                }


                // A scene name moves on to LoadEmpty, and the return skips this frame's fade and
                // spin. With no name, as for Splash, Tutorial or WaitForever unless a caller set
                // Scene, the overlay goes to Loading and stays there until a level load fires
                // OnLevelWasLoaded.
                if (!string.IsNullOrEmpty(Scene))
                {
                    state = State.LoadEmpty;
                    return;
                }
                else
                {
                    state = State.Loading;
                }
            }
            setFadeTo(elapsed);
        }
        else if (state == State.LoadEmpty)
        {
            // Loads the intermediate EmptyScene and requests garbage collection and unloading of
            // unused assets before the target load starts in the Load step; OnLevelWasLoaded
            // ignores this level, so the fade-out does not start yet.
            if (LoadingType != Type.Splash)
            {
                Application.LoadLevel("EmptyScene");
                GC.Collect();
                Resources.UnloadUnusedAssets();
                state = State.Load;
            }
        }
        else if (state == State.Load)
        {
            // The overlay is held fully opaque while the target scene loads.
            setFadeTo(1.0f);
            string StrScene = String.Empty;
            // For garage and game loads the name is read again from the profile rather than from
            // Scene, so the current profile values decide the scene; Type.None uses Scene as
            // given.
            if (LoadingType == Type.GarageLoading)
            {
                StrScene = WizardManager.Current.Profile.GarageScene;
                float aspect = UILayout.GetNearestAspect(((float)Screen.width / (float)Screen.height));
                // hack for iPhones
                if (aspect == (16.0f / 9.0f) || aspect == 1.5f)
                {
                    StrScene += "_IPhone";
                }
            }
            else if (LoadingType == Type.GameLoading)
            {
                LorleMex.ProfileV0 Profile = WizardManager.Current.Profile;
                if (Profile.LocalCurrentGame == null)
                {
                    Debug.LogError("Property is null");
                    return;
                }
                StrScene = Profile.LocalCurrentGame.Scene;
            }
            else if (LoadingType == LoadingGui.Type.None)
            {
                StrScene = Scene;
            }

            // An empty name ends in Loading without any load; the error is logged except for
            // Type.None with a null Scene.
            if (string.IsNullOrEmpty(StrScene))
            {
                if (LoadingType == LoadingGui.Type.None && Scene == null)
                {
                    // seams we have messed stuff
                }
                else
                {
                    Debug.LogError("Scene is null , loading type is " + LoadingType);
                }
                state = State.Loading;
            }
            else
            {
                // Load in game
                startTime = Time.realtimeSinceStartup;
                // startTime was just reset, so if LoadLevelAsync throws, the FadeOut entered in
                // the catch is timed from now; on success OnLevelWasLoaded resets it again.
                try
                {
                    Application.LoadLevelAsync(StrScene);

                    // Loading does nothing per frame except spin the icon; only OnLevelWasLoaded
                    // moves the overlay on when the new level arrives.
                    state = State.Loading;
                }
                catch (Exception ex)
                {
                    GuiManager._ShowMessage(ex.Message, 3.0f, Color.red);
                    state = State.FadeOut;
                }
            }
        }
        else if (state == State.Loading)
        {
        }
        else if (state == State.FadeOut)
        {
            // The fade-out mirrors the fade-in: 0.25 s after the level arrives alpha is 0.75, and
            // once one second has passed the next frame runs Finished.
            elapsed = Time.realtimeSinceStartup - startTime;
            if (elapsed > 1.0f)
            {
                state = State.Finished;
            }
            setFadeTo(1.0f - elapsed);
        }
        else if (state == State.Finished)
        {
            FBUtil.cashedImages.Clear();
            // destroy this object
            DestroyImmediate(gameObject, true);
            MemoryManager.DoCleanup();

            // Returning here keeps the spin code below from touching progressImage, which was
            // destroyed along with this object.
            return;
        }

        // Rotate the loading icon
        Vector3 rotation = progressImage.localEulerAngles;
        // The angle comes from absolute real time rather than being accumulated per frame, which
        // gives one full turn per second; at 2.25 s z is -810, the same orientation as -90.
        rotation.z = -Time.realtimeSinceStartup * 360;
        progressImage.localEulerAngles = rotation;
    }

    /// <summary>
    /// Shows the game-info widgets for GameLoading; garageName stays hidden even though fillInfo
    /// writes its text.
    /// </summary>
    private void enableInfoGui()
    {
        logicLabel.gameObject.SetActive(true);
        logicDescriptionLabel.gameObject.SetActive(true);
        hoodName.gameObject.SetActive(true);
        garageName.gameObject.SetActive(false);
        timeLabel.gameObject.SetActive(true);
        image.gameObject.SetActive(true);
        goal.SetActive(true);
    }
    /// <summary>
    /// Hides the game-info widgets but leaves the banner image as it is, so each caller sets the
    /// image's visibility or file itself.
    /// </summary>
    private void disableInfoGui()
    {
        logicLabel.gameObject.SetActive(false);
        logicDescriptionLabel.gameObject.SetActive(false);
        hoodName.gameObject.SetActive(false);
        garageName.gameObject.SetActive(false);
        timeLabel.gameObject.SetActive(false);
        goal.SetActive(false);
    }
    /// <summary>
    /// Fills the info panel once, on the first Update, according to LoadingType. Only the
    /// GameLoading branch reads the profile, and it returns early with a logged error if the
    /// profile or the current game is null.
    /// </summary>
    private void fillInfo()
    {
        if (LoadingType == Type.GarageLoading)
        {
            disableInfoGui();
            logicLabel.text = string.Empty;
            logicDescriptionLabel.text = string.Empty;
            hoodName.text = string.Empty;
            garageName.text = string.Empty;
            timeLabel.text = string.Empty;
            // Random.Range with int bounds excludes the maximum, so this picks loading_banner0,
            // loading_banner1 or loading_banner2.
            image.File = "loading_screen/loading_banner" + UnityEngine.Random.Range(0, 3).ToString();
        }
        else if (LoadingType == Type.WaitForever)
        {
            disableInfoGui();
            logicLabel.text = string.Empty;
            logicDescriptionLabel.text = string.Empty;
            hoodName.text = string.Empty;
            garageName.text = string.Empty;
            timeLabel.text = string.Empty;

            image.File = "loading_screen/loading_banner" + UnityEngine.Random.Range(0, 3).ToString();
        }
        else if (LoadingType == Type.GameLoading)
        {
            enableInfoGui();

            LorleMex.ProfileV0 Profile = WizardManager.Current.Profile;
            if (Profile == null)
            {
                Debug.LogError("Profile is null");
                return;
            }

            if (Profile.LocalCurrentGame == null)
            {
                Debug.LogError("Property is null");
                return;
            }
            logicLabel.text = Profile.LocalCurrentGame.Logic.Name();
            logicDescriptionLabel.text = LorleMex.GamePropertyExtendor.GetLogicDescription(Profile.LocalCurrentGame);
            hoodName.text = Profile.GetReadableSceneName(Profile.LocalCurrentGame.Scene);
            garageName.text = Profile.LocalCurrentGame.Profiles.Count > 0 ? Profile.LocalCurrentGame.Profiles[0].NickName + "'s Garage" : string.Empty;
            timeLabel.text = "Time_s " + Profile.LocalCurrentGame.Time + " s_ sec";

            image.File = LorleMex.GamePropertyExtendor.GetHoodBanner(Profile.LocalCurrentGame);

            star1_goal_textLabel.text = LorleMex.GamePropertyExtendor.GetGoalText(Profile.LocalCurrentGame, 1);
            star2_goal_textLabel.text = LorleMex.GamePropertyExtendor.GetGoalText(Profile.LocalCurrentGame, 2);
            star3_goal_textLabel.text = LorleMex.GamePropertyExtendor.GetGoalText(Profile.LocalCurrentGame, 3);
        }
        else if (LoadingType == Type.Splash)
        {
            disableInfoGui();
            logicLabel.text = "Splash";
            logicDescriptionLabel.text = string.Empty;
            hoodName.text = string.Empty;
            garageName.text = string.Empty;
            timeLabel.text = string.Empty;
            image.gameObject.SetActive(false);
        }
        else if (LoadingType == Type.Tutorial)
        {
            disableInfoGui();
            logicLabel.text = "Tutorial";
            logicDescriptionLabel.text = string.Empty;
            hoodName.text = string.Empty;
            garageName.text = string.Empty;
            timeLabel.text = string.Empty;
        }
        else if (LoadingType == Type.None)
        {
            disableInfoGui();
            logicLabel.text = string.Empty;
            logicDescriptionLabel.text = string.Empty;
            hoodName.text = string.Empty;
            garageName.text = string.Empty;
            timeLabel.text = string.Empty;
            image.gameObject.SetActive(true);
            // Type.None uses the banner file without a numeric suffix.
            image.File = "loading_screen/loading_banner";
        }
    }

    /// <summary>
    /// All LoadingGui objects are destroyed first because each one survives scene loads and would
    /// otherwise keep running its own sequence. The new object is named after the prefab and the
    /// type, for example "loadingGui(GameLoading)".
    /// </summary>
    public static void Load(Type loadingType)
    {
        Debug.Log("Load " + loadingType);
        isBanned = PlayerPrefs.HasKey("banned");

        LoadingGui[] loadings = FindObjectsOfType(typeof(LoadingGui)) as LoadingGui[];
        for (int i = 0; i < loadings.Length; i++)
        {
            DestroyImmediate(loadings[i].gameObject);
        }

        string resName = "loadingGui";
        if (UILayout.IsIphoneAspect()) resName = "loadingGui_iphone";

        GameObject prefab = (GameObject)Resources.Load(resName, typeof(GameObject));

        GameObject loading = (GameObject)Instantiate(prefab);
        loading.GetComponent<LoadingGui>().LoadingType = loadingType;
        loading.name = resName +  "(" + loadingType + ")";
    }

    /// <summary>
    /// Replaces overlays the same way as Load(Type), but the new one runs as Type.None with the
    /// given scene, which the Load step reads from Scene. A null or empty scene sends the overlay
    /// to Loading without loading anything.
    /// </summary>
    public static void Load(string scene)
    {
        Debug.Log("Load " + scene);
        isBanned = PlayerPrefs.HasKey("banned");

        LoadingGui[] loadings = FindObjectsOfType(typeof(LoadingGui)) as LoadingGui[];
        for (int i = 0; i < loadings.Length; i++)
        {
            DestroyImmediate(loadings[i].gameObject, true);
        }
        string resName = "loadingGui";
        if (UILayout.IsIphoneAspect()) resName = "loadingGui_iphone";

        GameObject prefab = (GameObject)Resources.Load(resName, typeof(GameObject));

        GameObject loading = (GameObject)Instantiate(prefab);
        loading.GetComponent<LoadingGui>().LoadingType = LoadingGui.Type.None;
        loading.GetComponent<LoadingGui>().Scene = scene;
        loading.name = resName + "(" + scene + ")";

    }
    /// <summary>
    /// Unity calls this after each level load. EmptyScene is skipped, so only the next level starts
    /// the fade-out, timed from this moment, and that includes a level loaded by other code.
    /// </summary>
    private void OnLevelWasLoaded()
    {
        if (Application.loadedLevelName != "EmptyScene")
        {
            state = State.FadeOut;
            startTime = Time.realtimeSinceStartup;
        }
    }

    void Destroy()
    {
        Debug.Log("Destroy loading of scene " + Scene);
    }

    /// <summary>
    /// Chooses what fillInfo shows and where the scene name comes from: the profile for GameLoading
    /// and GarageLoading, the Scene field for None, and nowhere for the other types.
    /// </summary>
    public enum Type
    {
        None,
        Splash,
        GameLoading,
        GarageLoading,
        Tutorial,
		WaitForever,
    }
}
