/*
 * Runs the online menu: Start finds child buttons by name and wires each one's OnClicked to a
 * handler. Game-mode buttons call findMatchClicked, which goes through a login warning, fuel,
 * money and shield check before findMatch swaps any multiplayerGui for a fresh find-match screen.
 * _logic holds the chosen mode while the login message is open, so onIgnore can retry it. OnEnable
 * and a throttled Update keep feeLabel in step with the profile's find-match fee.
 */
using UnityEngine;

public class OnlineGui : MonoBehaviour
{
	enum State
	{
		None,
		Hidden,
		IsShowing,
		Visible,
		IsHiding,
	}

    private Action playOnlineButton;
    private Action hideButton;
    private GameObject gui;
    private UIPanel panel;
	private UILabel onlineState;
    /// <summary>
    /// Shows the find-match fee as a whole number; set in OnEnable and again whenever Update sees
    /// the last unlocked hood change.
    /// </summary>
    public UILabel feeLabel;
    top_menu_gui top;
	bool listenerInitialized = false;
    bool ApplicationIsQuiting = false;
    LorleMex.GameLogic _logic;
	State state = State.Visible;
	float checkStateElapsed = 3;
    /// <summary>
    /// Seconds since Update last ran its check; the play-online and hide handlers also reset it to
    /// zero, which delays that check.
    /// </summary>
    float elapsed = 0;
    /// <summary>
    /// Cached copy of the profile value, so Update can tell when the fee must be recomputed.
    /// </summary>
    int lastUnlockedHood = 0;

    // Use this for initialization
    void Start()
    {
        // Buttons are found by child name under this object, so renaming a child in the prefab
        // breaks its wiring.
        playOnlineButton = utiles.findChildByName<Action>(this.gameObject, "playOnlineButton");
        playOnlineButton.OnClicked += this.onPlayOnlineButtonClicked;

        hideButton = utiles.findChildByName<Action>(this.gameObject, "hideButton");
        hideButton.OnClicked += this.onHideClicked;

        gui = utiles.findChildByName<Transform>(this.gameObject, "Gui").gameObject;
		onlineState = utiles.findChildByName<UILabel>(this.gameObject, "onlineState");

        Action button1 = utiles.findChildByName<Action>(this.gameObject, "Button1");
        button1.OnClicked += this.onButton1Clicked;

        Action button2 = utiles.findChildByName<Action>(this.gameObject, "Button2");
        button2.OnClicked += this.onButton2Clicked;

        Action button5 = utiles.findChildByName<Action>(this.gameObject, "Button7");
        button5.OnClicked += this.onButton5Clicked;

		Action button6 = utiles.findChildByName<Action>(this.gameObject, "Button6");
		button6.OnClicked += this.onButton6Clicked;

		// Walks up from this object, itself included, and keeps the first UIPanel found; the loop
		// ends at the root or on the first hit.
		for (Transform t = transform; t != null && panel == null; t = t.parent) panel = t.GetComponent<UIPanel>();

        top = GameObject.FindObjectOfType(typeof(top_menu_gui)) as top_menu_gui;
    }

    void OnEnable()
    {
        // Read on every enable so the label is current even if the fee changed while disabled; the
        // (int) cast drops any fraction, e.g. 12.9 shows as 12.
        lastUnlockedHood = WizardManager.Current.Profile.LastUnlockedHood;
		feeLabel.text = ((int)WizardManager.Current.Profile.GetFindMatchFeeV0()).ToString();

		UILabelDynamic trophyLabel = utiles.findChildByName<UILabelDynamic>(this.transform, "trophy_label");
		// Skipped when there is no trophy_label child; the "0" format shows no decimals.
		if (trophyLabel) trophyLabel.TextKey = WizardManager.Current.Profile.Trophy.ToString("0");
    }

    #region EventListeners
    void OnDestroy()
    {
        if (listenerInitialized && !ApplicationIsQuiting)
        {
        }
    }

    void OnApplicationQuit()
    {
        ApplicationIsQuiting = true;
    }
    #endregion

    #region buttons
    void onPlayOnlineButtonClicked(Action self, System.Object data)
    {
		elapsed = 0;
        state = State.IsShowing;
        playOnlineButton.gameObject.SetActive(false);
    }

    void onHideClicked(Action self, System.Object data)
    {
		elapsed = 0;
		state = State.IsHiding;
    }

    void onButton1Clicked(Action self, System.Object data)
    {
        findMatchClicked(LorleMex.GameLogic.FirstXCones);
    }

    void onButton2Clicked(Action self, System.Object data)
    {
        findMatchClicked(LorleMex.GameLogic.TimeBased);
    }

    void onButton3Clicked(Action self, System.Object data)
    {
        findMatchClicked(LorleMex.GameLogic.DragRace);
    }

    void onButton4Clicked(Action self, System.Object data)
    {
        findMatchClicked(LorleMex.GameLogic.GuardedCones);
    }

    void onButton5Clicked(Action self, System.Object data)
    {
        findMatchClicked(LorleMex.GameLogic.Elimination);
    }

    void onButton6Clicked(Action self, System.Object data)
	{
        CreatePrefabCommand.Do(new string[] { "multiplayerGui" }, AddToPoolProperty.AddType.ReplaceLast, "MainMenuView");
    }

    /// <summary>
    /// Callback of the login message: removes the dialog, turns the warning off for good through
    /// PlayerPrefs, then retries with the mode saved in _logic.
    /// </summary>
    void onIgnore(Action self, System.Object data)
    {
        GameObject.Destroy(self.transform.root.gameObject);
        PlayerPrefs.SetInt("ShowFindMatchLoginWarning", 0);
        findMatchClicked(_logic);
    }

    void onCancel(Action self, System.Object data)
    {
        GameObject.Destroy(self.transform.root.gameObject);
    }

    /// <summary>
    /// Checks run in a fixed order and the first failing one shows its dialog and stops. Example:
    /// with fuel 0 the fuel dialog appears even if money is also short, and findMatch runs only
    /// when every check passes.
    /// </summary>
    void findMatchClicked(LorleMex.GameLogic logic)
    {
        int showLoginWarning = PlayerPrefs.GetInt("ShowFindMatchLoginWarning", 1);
        // The profile counts as not logged in while its name still equals Config.InstanceID.
        bool isLoggedIn = WizardManager.Current.Profile.Name != Config.InstanceID;
        if (showLoginWarning == 1 && isLoggedIn == false)
        {
            GCManager2.ShowLogin();
            // Saved so onIgnore can retry the same mode once the message is dismissed.
            _logic = logic;
            GuiManager.ShowOKMessage2("Login", "Signing in to Game Centre will help secure your progress and in-app purchases.", "OK", onIgnore);
        }
        else
        {
            LorleMex.ProfileV0 profile = WizardManager.Current.Profile;
            if (profile.Fuel <= 0)
            {
                GuiManager.ShowMessageTwoButtons2("No fuel", "You don't have enough fuel to play", "Cancel", "Add Fuel", close, onAddFuelClicked);
            }
            else if (profile.Money < profile.GetFindMatchFeeV0())
            {
                GuiManager.ShowOKMessage2("Not enough money", "You dont have enough money to pay for find match fee", "OK", null);
            }
            else
            {
				// While the shield is active the player must confirm, because attacking drops it;
				// OK continues through findMatchFromMessage.
				if (System.DateTime.UtcNow < WizardManager.Current.Profile.ShieldExpireAt)
                {
                    GuiManager.ShowMessageTwoButtons2("Warning",
                        "If you attack, you lose your shield. Are you sure you want to attack ?", "Later", "OK", close, findMatchFromMessage);
                }
                else
                {
                    findMatch(null, null);
                }
            }
        }
    }

    void close(Action self, System.Object data)
    {
        // Destroys the whole dialog hierarchy this button sits in at once, not at the end of the
        // frame.
        DestroyImmediate(self.transform.root.gameObject, true);
    }

    void onAddFuelClicked(Action self, System.Object data)
    {
        DestroyImmediate(self.transform.root.gameObject, true);
        top.OnAddFuelClicked(null, null);
    }

    void findMatchFromMessage(Action self, System.Object data)
    {
        DestroyImmediate(self.transform.root.gameObject, true);
        findMatch(null, null);
    }

    /// <summary>
    /// Both prefab variants are renamed findMatchGui, so code that looks the screen up by name
    /// finds either one.
    /// </summary>
    void findMatch(Action self, System.Object data)
	{
        GameObject multiplayerGui = GameObject.Find("multiplayerGui");
        if (multiplayerGui != null)
			DestroyImmediate(multiplayerGui, true);

        string prefabName = "findMatchGui";
        if (UILayout.IsIphoneAspect())
            prefabName = "findMatchGui_iphone";

        GameObject gui1 = (GameObject)Resources.Load(prefabName);
        GameObject findMatchGui1 = (GameObject)Instantiate(gui1);
        findMatchGui1.name = "findMatchGui";

		findMatchGui fmg = findMatchGui1.GetComponent<findMatchGui>();
    }
    #endregion

    // Update is called once per frame
    void Update()
    {
        // Runs the check about once a second: each frame adds its delta time, and only the frame
        // that pushes the total past 1 runs the rest and resets it.
        elapsed += Time.deltaTime;
        if (elapsed > 1)
        {
            elapsed = 0;
        }
        else
        {
            return;
        }

        if (lastUnlockedHood != WizardManager.Current.Profile.GetLastUnlockedHood())
        {
            lastUnlockedHood = WizardManager.Current.Profile.GetLastUnlockedHood();
            feeLabel.text = ((int)WizardManager.Current.Profile.GetFindMatchFeeV0()).ToString();
        }
    }

    public void Show()
    {
		// Also enables the UIPanel on this object, not just the GameObject.
		gameObject.SetActive(true);
		gameObject.GetComponent<UIPanel>().enabled = true;
    }

    public void Hide()
    {
		gameObject.SetActive(false);
    }
}
