/*
 * Runs the in-race HUD. Awake and Start subscribe to profile and button events, choose which
 * controls show for the game mode and replay state, and label the race logic. showNOS later
 * reveals the nitro and boost buttons. Nitro left for the main player is profile nitro plus bought
 * packs times the per-pack count minus used nitro, and onNitroChanged shows it on labels and boost
 * icons. A nitro buy with too few gems pauses the session and opens an in-app purchase dialog, and
 * cancelling or a purchase result unpauses it. Update hides award popups after two seconds and
 * shows the drift timer.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using LorleMex; using GameLogic = LorleMex.GameLogic;
using PelriVio;

public class InGameGui : MonoBehaviour
{
    public UITextureDynamic awardsImage;
    public UILabel awardsXP;
    public UILabel achivmentCompleted;
    public UILabel continousAward;
    private AudioClip AchivementsClip;
    public result_gui resultGui;
    public pr_gui prGui;
    public PauseMenu pauseMenu;
    /// <summary>
    /// Pause button, hidden in tutorial and find-match sessions; otherwise its click opens the
    /// pause menu.
    /// </summary>
    public Action pauseButton;
    public Action exitBattleButton;
    public GameObject leftHudControl;
    public GameObject rightHudControl;
    public Action handBrakeButton;
    /// <summary>
    /// Nitro buy buttons, hidden in Awake and shown by showNOS; each click buys one nitro pack.
    /// </summary>
    public Action[] nitroButton;
    public Action specialFuelButton;
    public Camera guiCamera;
    public Transform myCameraTopLeft;
    public Transform myCameraBottomRight;
    public Transform oppCameraTopLeft;
    public Transform oppCameraBottomRight;

    /// <summary>
    /// Boost buttons fire onBoost on press; onNitroChanged turns off their colliders when no nitro
    /// is left.
    /// </summary>
    public Action[] boostButton;


    public GarageBoard scoreBoards;
    public GarageBoard multiplayerScoreBoards;
    public int Noscheck;
    Booster db;

    public Action replayButton;
    public Action closeReplayButton;

    public DriftMadness driftMadness;
    public GameObject rankObject;

    public UILabel timeLabel;
    public UILabel alarmLabel;

    

    public GameObject killerCone;
    public Transform topLeft;
    public Transform buttomRight;


    public UILabel[] friends_labels;
    public UILabel[] enemy_labels;
    public GameObject exitbattleMessage;
    /// <summary>
    /// Set in Awake once the profile handlers are added; OnDestroy removes handlers only when this
    /// is true.
    /// </summary>
    private bool listenerInitialized = false;


    #region Monobehavior
    /// <summary>
    /// Set by OnApplicationQuit so OnDestroy skips removing handlers while the application shuts
    /// down.
    /// </summary>
    private bool ApplicationIsQuiting = false;
	void Awake()
	{
        // Award popups stay hidden until a reward event or ShowEffect turns them on, and Update
        // hides them again.
        awardsImage.enabled = false;
        awardsXP.enabled = false;
        achivmentCompleted.enabled = false;
        WizardManager.Current.Profile.OnAchievmentCompleted += onAchievmentDone;
        WizardManager.Current.Profile.OnInGameRewardCompleted += onInGameRewardDone;
        listenerInitialized = true;

        // Sound played by the award popups.
        AchivementsClip = (AudioClip)Resources.Load("Achivements", typeof(AudioClip));

        GamePropertyV0 property =GameSessionManager.Current.Property.ToLastVersion();
        // The pause button is removed for tutorial and find-match modes, and also when
        // CompletedTutorial equals 8.
        if (property.Mode == GameMode.Tutorial || WizardManager.Current.Profile.CompletedTutorial == 8d|| property.Mode == GameMode.FindMatch)
		{
            pauseButton.gameObject.SetActive(false);
		}
		else 	
		{
            pauseButton.OnClicked += onPauseClicked;
		}

        // The exit-battle button is wired only in find-match and hidden in every other mode; a
        // missing reference is logged in both cases.
        if (property.Mode == GameMode.FindMatch)
        {
            if (exitBattleButton == null)
            {
                Debug.LogError("exitBattleButton is null");
            }
            else
            {
                exitBattleButton.OnClicked += onExitBattleClicked;
            }
        }
        else
        {
            if (exitBattleButton == null)
            {
                Debug.LogError("exitBattleButton is null");
            }
            else
            {
                exitBattleButton.gameObject.SetActive(false);
            }
        }

        // Replays hide both HUD control groups because the player does not drive.
        if (GameSessionManager.Current.IsReplay)
        {
            this.leftHudControl.SetActive(false);
            this.rightHudControl.SetActive(false);
        }
        handBrakeButton.OnPressed += onPressHandbrake;
        handBrakeButton.OnReleased += onReleaseHandbrake;


        // The Unity object test is false for a missing or destroyed button, so fuel wiring is
        // optional. The label is filled at once, before any change event.
        if (specialFuelButton)
        {
            specialFuelButton.OnClicked += onSpecialFuelBuy;
            onSpecialFuelChanged();
        }

        // Nitro and boost buttons start hidden and appear only when showNOS is called.
        if (nitroButton != null && nitroButton.Length > 0)
        {
            for (int i = 0; i < nitroButton.Length; i++)
            {
                nitroButton[i].gameObject.SetActive(false);
            }
        }
        if (boostButton != null && boostButton.Length > 0)
        {
            for (int i = 0; i < boostButton.Length; i++)
            {
                boostButton[i].gameObject.SetActive(false);
            }
        }
		
        
        WizardManager.Current.Profile.OnSpecialFuelChanged += onSpecialFuelChanged;
        WizardManager.Current.Profile.OnNitroChanged += onNitroChanged;

        continousAward.enabled = false;

        // The alarm's animation-end handler is empty, so the alarm label stays visible until a
        // later updateTime hides it.
        alarmLabel.GetComponent<Action>().OnAnimationEnded += onAlarmAnimEnded;
        alarmLabel.mFixArabic = false;
        timeLabel.mFixArabic = false;
    }


    /// <summary>
    /// Ignored before the game starts or while the car's Booster is already boosting. Nitro left
    /// follows the same rule as onNitroChanged: profile nitro 2, one bought pack of 3 and 4 used
    /// gives 1, so the boost fires. Zero or less returns without boosting. After the boost,
    /// stopBoost is started to cancel it three seconds later.
    /// </summary>
    void onBoost(Action self, object data)
    {
        GameSession session = GameSessionManager.Current;
        if (!session.GameStarted)
            return;
        PlayerData player = session.MainPlayer;
        Booster b = player.MainCar.Obj.GetComponent<Booster>();
        if (b.doBoost)
            return;
        ProfileV0 profile = WizardManager.Current.Profile;
        double nitro = 0;
        if (session.MainPlayer == null)
            nitro = WizardManager.Current.Profile.Nitro;
        else
            nitro = profile.Nitro + player.BoughtNitro * profile.NitroCountEveryBuy -
                     session.MainPlayer.UsedNitro;

        if (nitro <= 0)
        {
            return;
        }
        // The strength is nosVal times the car's PrimaryNos, plus nosBoost when the car has
        // BoostNos. For example, with nosVal 10 and PrimaryNos 2 it is 20 before any extra.
        float boostVal = TunningValues.nosVal * player.MainCar.car.PrimaryNos;
        if (player.MainCar.car.BoostNos)
            boostVal += TunningValues.nosBoost;
        session.Boost(player.Index, player.MainCar.Index, boostVal);
        StopCoroutine("stopBoost");
        StartCoroutine(stopBoost());
    }

    /// <summary>
    /// Waits three seconds, then ends the boost through onCancelBoost with null arguments.
    /// </summary>
    System.Collections.IEnumerator stopBoost()
    {
        yield return new WaitForSeconds(3f);
        onCancelBoost(null, null);
    }

    /// <summary>
    /// Works out the strength again with the same rule as onBoost and passes it to CancelBoost for
    /// the main player's current car.
    /// </summary>
    void onCancelBoost(Action self, object data)
    {
        PlayerData mainplayer = GameSessionManager.Current.MainPlayer;

        float boostVal = TunningValues.nosVal * mainplayer.MainCar.car.PrimaryNos;
        if (mainplayer.MainCar.car.BoostNos)
            boostVal += TunningValues.nosBoost;
        GameSessionManager.Current.CancelBoost(mainplayer.Index, mainplayer.MainCar.Index, boostVal);
    }

    /// <summary>
    /// Runs when the OK dialog is dismissed, and unpauses the session.
    /// </summary>
    void onGoldMessage(Action self, object data)
    {
        GameSession session = GameSessionManager.Current;
        session.Paused = false;
    }

    /// <summary>
    /// Special fuel costs 1 gem and buys 5 units, stamped with the current UTC time. With too few
    /// gems an OK dialog is shown and nothing is bought.
    /// </summary>
    void onSpecialFuelBuy(Action self, object data)
    {
        int price = 1;
        if (WizardManager.Current.Profile.Gems < price)
        {
            GuiManager.ShowOKMessage2("No gold", "You dont have enough gold", "OK",
                    onGoldMessage, "Generic/dialogues/pr_manager", "OKmessageButton");

            return;
        }
        WizardManager.Current.BuySpecialFuel(5, System.DateTime.UtcNow, price);
    }

    /// <summary>
    /// Affordability uses the gems not yet spent this session. With 10 gems, 4 spent and a price of
    /// 8, only 6 remain, so the session pauses and a purchase offer appears. Otherwise the player's
    /// BoughtNitro is increased by one and the labels are refreshed.
    /// </summary>
    void onNitroBuy(Action self, object data)
    {
        GameSession session = GameSessionManager.Current;
        ProfileV0 profile = WizardManager.Current.Profile;
        if (profile.Gems - session.GetGemsUsedInGame() < profile.NitroPrice)
        {
            session.Paused = true;
            string productId = "DRGold_50";
            // The offer shows the product's value and store price text only when the store knows
            // the product; otherwise an error dialog is shown, which unpauses the session on OK.
            if (GoogleInAppManager.GetProductByID(productId) != null)
            {
                int value = GoogleInAppManager.GetValueOfInApp(productId);
                string pricestring = GoogleInAppManager.GetProductByID(productId).price;
                GuiManager.ShowIngameMessageTwoButtons("Not Enough Gold",
                    "You need more Gold. Buy " + value.ToString() +
                    " Gold for " + pricestring + "?",
                    "Cancel", "Buy", cancel, InAppBuy);
            }
            else
            {
                GuiManager.ShowOKMessage2("No Product", "You may have problem in you app Acount", "OK",
                    onGoldMessage, "Generic/dialogues/pr_manager", "OKmessageButton");
            }
            return;
        }
        session.MainPlayer.BoughtNitro++;
        onNitroChanged();
    }

    void onResume(Action self, object data)
    {
        GameSession session = GameSessionManager.Current;
        session.Paused = false;
    }

    /// <summary>
    /// Cancel on the purchase offer unpauses the session and destroys the whole dialog hierarchy
    /// from its root.
    /// </summary>
    void cancel(Action self, object data)
    {
        GameSession session = GameSessionManager.Current;
        session.Paused = false;
        DestroyImmediate(self.transform.root.gameObject, true);
    }

    /// <summary>
    /// Reuses a GoogleInAppManager in the scene or creates one. Purchase result handlers are added
    /// before the purchase starts. The offer dialog is then removed and a processing message shown,
    /// and the session stays paused until a result event arrives.
    /// </summary>
    void InAppBuy(Action self, object data)
    {
        string productId = "DRGold_50";
        GoogleInAppManager manager = FindObjectOfType(typeof(GoogleInAppManager)) as GoogleInAppManager;
        if (manager == null)
        {
            GameObject g = new GameObject("InAppManager");
            manager = g.AddComponent<GoogleInAppManager>() as GoogleInAppManager;
        }
        GoogleIABManager.purchaseSucceededEvent += purchaseSuccessful;
        GoogleIABManager.purchaseFailedEvent += purchaseFailed;
        manager.IH_purchaseProduct(productId, false);
        GuiManager.DestroyMessage();

        DestroyImmediate(self.transform.root.gameObject, true);
        GuiManager.ShowMessage(gameObject, "Processing ...");

    }

    /// <summary>
    /// Both result handlers remove the pair of subscriptions, so each purchase result is handled
    /// once. They also unpause the session and remove the processing message.
    /// </summary>
    private void purchaseSuccessful(GooglePurchase transaction)
    {
        GoogleIABManager.purchaseSucceededEvent -= purchaseSuccessful;
        GoogleIABManager.purchaseFailedEvent -= purchaseFailed;
        GameSession session = GameSessionManager.Current;
        session.Paused = false;
        GuiManager.DestroyMessage();
    }

    private void purchaseFailed(string error, int response)
    {
        GoogleIABManager.purchaseSucceededEvent -= purchaseSuccessful;
        GoogleIABManager.purchaseFailedEvent -= purchaseFailed;
        GameSession session = GameSessionManager.Current;
        session.Paused = false;
        GuiManager.DestroyMessage();
    }


    /// <summary>
    /// Writes the profile's special fuel count, such as "x5", into the button's child label named
    /// "label".
    /// </summary>
    void onSpecialFuelChanged()
    {
        utiles.findChildByName<UILabel>(specialFuelButton, "label").text = "x" + WizardManager.Current.Profile.SpecialFuel;
    }

    /// <summary>
    /// Hides every nitro and boost button; either array may be null or empty.
    /// </summary>
    public void hideNOS()
    {
        if (nitroButton != null && nitroButton.Length > 0)
        {
            for (int i = 0; i < nitroButton.Length; i++)
            {
                nitroButton[i].gameObject.SetActive(false);
            }
        }
        if (boostButton != null && boostButton.Length > 0)
        {
            for (int i = 0; i < boostButton.Length; i++)
            {
                boostButton[i].gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Shows all nitro and boost buttons. Buy and boost handlers are added only outside replays,
    /// and the nitro count is refreshed at the end.
    /// </summary>
    public void showNOS()
    {
        GameSession session = GameSessionManager.Current;
        GamePropertyV0 property = session.Property;
        if (nitroButton != null && nitroButton.Length > 0)
        {
            for (int i = 0; i < nitroButton.Length; i++)
            {
                nitroButton[i].gameObject.SetActive(true);
                if (!session.IsReplay)
                    nitroButton[i].OnClicked += onNitroBuy;
            }
        }
        if (boostButton != null && boostButton.Length > 0)
        {
            for (int i = 0; i < boostButton.Length; i++)
            {
                boostButton[i].gameObject.SetActive(true);
                if (!session.IsReplay)
                    boostButton[i].OnPressed += onBoost;
            }
        }
        onNitroChanged();
    }
    /// <summary>
    /// Without a main player the count is 0. Otherwise the formula is cast to int and clamped at 0,
    /// so profile nitro 1, no packs and 3 used shows "x0". Any exception is logged and not thrown
    /// on.
    /// </summary>
    void onNitroChanged()
    {
        try
        {
        GameSession session = GameSessionManager.Current;
        ProfileV0 profile = WizardManager.Current.Profile;
        int nitro = 0;
       
        if (session.MainPlayer != null)
            nitro = (int)(profile.Nitro + session.MainPlayer.BoughtNitro * profile.NitroCountEveryBuy -
                     session.MainPlayer.UsedNitro);
        if (nitro < 0)
            nitro = 0;
        for (int i = 0; i < nitroButton.Length; i++)
        {
            utiles.findChildByName<UILabel>(nitroButton[i], "label").text = "x" + nitro;
        }

        // With no nitro, boost colliders are turned off and both icons show the empty texture.
        // With nitro left, colliders are turned on with normal and pressed textures. Either icon
        // child may be absent.
        if (nitro <= 0)
        {
            if (boostButton != null && boostButton.Length > 0)
            {
                for (int i = 0; i < boostButton.Length; i++)
                {
                    boostButton[i].collider.enabled = false;
                    UITextureDynamic texInticon = utiles.findChildByName<UITextureDynamic>(boostButton[i], "icon");
                    if (texInticon != null)
                    {
                        texInticon.File = "InGame_gui/Drag_mode/nitro_empty";
                    }
                    UITextureDynamic texInticon_d = utiles.findChildByName<UITextureDynamic>(boostButton[i], "icon_d");
                    if (texInticon_d != null)
                    {
                        texInticon_d.File = "InGame_gui/Drag_mode/nitro_empty";
                    }
                }
            }
        }
        else
        {
            if (boostButton != null && boostButton.Length > 0)
            {
                for (int i = 0; i < boostButton.Length; i++)
                {
                    boostButton[i].collider.enabled = true;
                    UITextureDynamic texInticon = utiles.findChildByName<UITextureDynamic>(boostButton[i], "icon");
                    if (texInticon != null)
                    {
                        texInticon.File = "InGame_gui/Drag_mode/nitro";
                    }
                    UITextureDynamic texInticon_d = utiles.findChildByName<UITextureDynamic>(boostButton[i], "icon_d");
                    if (texInticon_d != null)
                    {
                        texInticon_d.File = "InGame_gui/Drag_mode/nitro_press";
                    }
                }
            }
        }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }
    /// <summary>
    /// Handbrake press and release are passed to the session's relay input as true and false.
    /// </summary>
    void onPressHandbrake(Action self, object data)
    {
         GameSessionManager.Current.rlInput.doHandbrake(true);
    }
    void onReleaseHandbrake(Action self, object data)
    {
         GameSessionManager.Current.rlInput.doHandbrake(false);
    }
    /// <summary>
    /// Asks for confirmation with Resume and Exit buttons and keeps the dialog object in
    /// exitbattleMessage; both close paths set it back to null.
    /// </summary>
    void onExitBattleClicked(Action self, object data)
    {
        string message =  "Are you sure you want to exit battle?";
      
        messageTowButtons confirm = GuiManager.ShowMessageTwoButtons2("Exit Battle", message, "Resume", "Exit", close, onExitBattleConfirmed, "Generic/dialogues/pr_manager");
		exitbattleMessage=confirm.gameObject;
    }

    /// <summary>
    /// Exit quits through the pause menu's OnQuit, then destroys the dialog root.
    /// </summary>
    void onExitBattleConfirmed(Action self, object data)
    {
        pauseMenu.OnQuit(self, data);
        DestroyImmediate(self.transform.root.gameObject, true);
        exitbattleMessage=null;
    }

    void close(Action self, object data)
    {
        DestroyImmediate(self.transform.root.gameObject, true);
		exitbattleMessage=null;
        
    }

      /// <summary>
      /// Finds the GUIManager and the RelayGUIInput in the scene for each click, toggles the pause
      /// menu, pauses the game and activates pauseMenu.
      /// </summary>
      void onPauseClicked(Action self, object data)
    {
        GUIManager gui = FindObjectOfType(typeof(GUIManager)) as GUIManager;
        gui.ShowHidePauseMenu();

        RelayGUIInput input = FindObjectOfType(typeof(RelayGUIInput)) as RelayGUIInput;
        input.PauseGame();
        pauseMenu.gameObject.SetActive(true);
    }

    /// <summary>
    /// Rewards with no XP and no money are ignored, as are the four drifting keys. The XP line
    /// appears only for XP of at least 1. Restarting the animations and resetting the elapsed time
    /// lets Update hide the popup two seconds after the latest reward.
    /// </summary>
    void onInGameRewardDone(object data)
    {
        Achievement achivement = (Achievement)data;
        if (achivement.XP <= 0 && achivement.Money <= 0)
            return;

        if (achivement.Key == "Drifting" || achivement.Key == "DriftingAchievement1" ||
            achivement.Key == "DriftingAchievement2" || achivement.Key == "DriftingAchievement3")
        {
            return;
        }
        showAward = true;
        if (achivement != null && achivement.XP >= 1 && awardsXP != null)
        {
            awardsXP.enabled=true;
            awardsXP.text = "\n\n+" + ((int)achivement.XP) + " XP";
            awardsXP.animation.Stop();
            awardsXP.animation.Play();
        }
        awardsImage.enabled = true;
        awardsImage.animation.Stop();
        awardsImage.animation.Play();
        showAwardElapsed = 0;
        awardsImage.File = achivement.image;
        // The award sound is skipped for the barrel, balloon and woodenboard collision rewards.
        if (achivement.Key != "Collide Barrel" && achivement.Key != "Collide Balloon" &&
            achivement.Key != "Collide Woodenboard")
            Manager.PlayOneShotSound(AchivementsClip);
       
    }

    /// <summary>
    /// Only filters out the drifting keys; no popup is shown for completed achievements.
    /// </summary>
    void onAchievmentDone(object data)
    {
        Achievement achivement = (Achievement)data;
        if (achivement.Key == "Drifting" || achivement.Key == "DriftingAchievement1" ||
            achivement.Key == "DriftingAchievement2" || achivement.Key == "DriftingAchievement3")
        {
            return;
        }
    }
    #endregion
    #region MonoBehavior


    /// <summary>
    /// The logic label shows the logic's name. For time-based, fear-factor, drag-race, elimination
    /// and cone-time logic the cone count is added, giving text such as "name 10".
    /// </summary>
    void Start()
    {
        Action cameraButton = utiles.findChildByName<Action>(gameObject, "Camera Button");
        cameraButton.OnClicked += onCameraClicked;

        GamePropertyV0 property =GameSessionManager.Current.Property.ToLastVersion();
        UILabel logicLabel = utiles.findChildByName<UILabel>(gameObject, "logicLabel");
        logicLabel.text = property.Logic.Name();
        if (property.Logic == GameLogic.TimeBased)
        {
            logicLabel.text = logicLabel.text + " " + property.ConeNumber;
        }
        else if (property.Logic == GameLogic.FearFactor)
        {
            logicLabel.text = logicLabel.text + " " + property.ConeNumber;
        
        }
        else if (property.Logic == GameLogic.DragRace)
        {
            logicLabel.text = logicLabel.text + " " + property.ConeNumber;

        }
        else if (property.Logic == GameLogic.Elimination)
        {
            logicLabel.text = logicLabel.text + " " + property.ConeNumber;
        }
        else if (property.Logic == GameLogic.ConeTime)
        {
            logicLabel.text = logicLabel.text + " " + property.ConeNumber;

        }


        // The logic icon is resized to keep its texture's aspect ratio.
        UITextureDynamic logicIcon = utiles.findChildByName<UITextureDynamic>(gameObject, "logicIcon");
        logicIcon.File = property.GetLogicIcon();
        logicIcon.ChangeWidthToAspectRatio();
        // Replays hide the nitro, boost and special-fuel buttons again at Start.
        if (GameSessionManager.Current.IsReplay)
        {
            if (nitroButton != null && nitroButton.Length > 0)
            {
                for (int i = 0; i < nitroButton.Length; i++)
                {
                    nitroButton[i].gameObject.SetActive(false);
                }
            }
            if (boostButton != null && boostButton.Length > 0)
            {
                for (int i = 0; i < boostButton.Length; i++)
                {
                    boostButton[i].gameObject.SetActive(false);
                }
            }
            if (specialFuelButton)
            {
                specialFuelButton.gameObject.SetActive(false);
            }
        }

        // The timer label is wired two seconds later, so the main player has time to be created.
        Invoke("initUpdateTime", 2f);
        
        // If the session has no main camera, it falls back to the camera on the scene object named
        // "MainCamera".
        if (GameSessionManager.Current.mainCamera == null)
        {
            GameObject mainCamera = GameObject.Find("MainCamera");
            if (mainCamera != null)
            {
                GameSessionManager.Current.mainCamera = mainCamera.camera;
            }
        }
    }

    /// <summary>
    /// Removes the handlers added in Awake, showNOS and initUpdateTime, but only once Awake has run
    /// and the application is not quitting. The time handler is removed only from the main player.
    /// </summary>
    void OnDestroy()
    {
        if (listenerInitialized && !ApplicationIsQuiting)
        {
            GameSession session = GameSessionManager.Current;
            if (session.MainPlayer != null)
                session.MainPlayer.OnPlayerTimeChanged -= updateTime;
            WizardManager.Current.Profile.OnAchievmentCompleted -= onAchievmentDone;
            WizardManager.Current.Profile.OnInGameRewardCompleted -= onInGameRewardDone;
            WizardManager.Current.Profile.OnSpecialFuelChanged -= onSpecialFuelChanged;
            WizardManager.Current.Profile.OnNitroChanged -= onNitroChanged;
            GameSessionManager.Current.OnGameStart -= onNitroChanged;
            if (nitroButton != null && nitroButton.Length > 0)
            {
                for (int i = 0; i < nitroButton.Length; i++)
                {
                    nitroButton[i].OnClicked -= onNitroBuy;
                }
            }
            if (boostButton != null && boostButton.Length > 0)
            {
                for (int i = 0; i < boostButton.Length; i++)
                {
                    boostButton[i].OnPressed -= onBoost;
                }
            }
        }
    }

    void OnApplicationQuit()
    {
        ApplicationIsQuiting = true;
    }

    /// <summary>
    /// Retries every two seconds until the session has a main player. In a replay whose main player
    /// is not the attacker, the timer follows the attacker's time; otherwise it follows the main
    /// player's.
    /// </summary>
    void initUpdateTime()
    {
        GameSession session = GameSessionManager.Current;
        if (session.MainPlayer == null)
        {
            Invoke("initUpdateTime", 2f);
            return;
        }
        if (session.inGameGui == null)
        {
            Debug.LogError("session.inGameGui is null");
            return;
        }
        if (session.IsReplay && session.MainPlayer.Profile.Name != session.Attacker)
        {
            PlayerData playerData = session.GetPlayerData(session.Attacker);
            playerData.OnPlayerTimeChanged += updateTime;
        }
        else
        {
            session.MainPlayer.OnPlayerTimeChanged += updateTime;
        }
        GamePropertyV0 property =GameSessionManager.Current.Property.ToLastVersion();
        // The first text is set for elimination and time-based logic only; first-X-cones keeps its
        // label until the first time update.
        if (property.Logic == GameLogic.FirstXCones)
        {
        }
        else if (property.Logic == GameLogic.Elimination)
        {

            session.inGameGui.timeLabel.text = "Collect_s " + property.ConeNumber + " s_Cones";
        }
        else if (property.Logic == GameLogic.TimeBased)
        {
            session.inGameGui.timeLabel.text = "Collect_s " + property.ConeNumber + " s_in_s " + property.Time + " s_Sec ";

        }
        // Adds an empty child under topLeft, placed at buttomRight's world position and named
        // "bottomRightPoint".
        GameObject blroot = new GameObject();
        blroot.transform.parent = topLeft;
        blroot.transform.position = buttomRight.transform.position;
        blroot.name = "bottomRightPoint";
    }

    void onAlarmAnimEnded(Action self, object data)
    {
    }

    /// <summary>
    /// Runs on each time change of the watched player and rewrites the label according to the
    /// logic.
    /// </summary>
    void updateTime(object data)
    {
        GameSession session = GameSessionManager.Current;
        GamePropertyV0 property =GameSessionManager.Current.Property.ToLastVersion();
        PlayerData pData = (PlayerData)data;
        if (property.Logic == GameLogic.Elimination)
        {
            session.inGameGui.timeLabel.text = "Elimination After_s " + pData.Time + " s_Sec"; ;
        }
        else if (property.Logic == GameLogic.TimeBased)
        {
            session.inGameGui.timeLabel.text = "Remaining_s " + pData.Time + " s_Sec"; ;
        }
        else if (property.Logic == GameLogic.FirstXCones)
        {
            session.inGameGui.timeLabel.text = "Time_s : " + pData.Time + " s_Sec"; ;
        }
       
        
        // For elimination and time-based logic, a time strictly between 0 and 10 shows the alarm
        // with the whole seconds (7.6 shows "7") and restarts its animation and sound on every
        // update. For other logic the alarm is hidden if visible.
        if(property.Logic == GameLogic.Elimination || property.Logic == GameLogic.TimeBased)
        {
            if (pData.Time < 10 && pData.Time > 0)
            {
                if (!alarmLabel.gameObject.activeSelf)
                    alarmLabel.gameObject.SetActive(true);
                alarmLabel.text = ((int)pData.Time).ToString();
                alarmLabel.animation.Stop();
                alarmLabel.animation.Play();
                
                alarmLabel.audio.Stop();
                alarmLabel.audio.Play();
            }
        }
        else if (alarmLabel.gameObject.activeSelf == true)
            alarmLabel.gameObject.SetActive(false); 
    }

    void onCameraClicked(Action self, object data)
    {
    }

    /// <summary>
    /// Moves to the next car and wraps around: with 3 cars, index 2 goes to 0. The AI button label
    /// then says "enable ai" when the new car's AI does not apply input.
    /// </summary>
    void onSwitchCarClicked(Action self, object data)
    {
		PelriVio.GameSession session=GameSessionManager.Current;
		if(!session.GameStarted || session.GameFinished)
		{
			GuiManager._ShowMessage("Game is not running",3f,Color.red);
			return;
		}
		int carIndex=session.MainPlayer.CurrentCarIndex+1;
        if (carIndex >= session.MainPlayer.CarsData.Count)
            carIndex = 0;
		session.SwitchToCar(session.GetIndexOf(session.MainPlayer.Profile.Name), carIndex, false);
        bool isOn = !session.MainPlayer.CarsData[session.MainPlayer.CurrentCarIndex].ai.applyInput;
        Action b = utiles.findChildByName<Action>(gameObject, "enableAiButton");
        if (isOn)
            b.GetComponentInChildren<UILabel>().text = "enable ai";
        else
            b.GetComponentInChildren<UILabel>().text = "disable ai";
    }
	
	/// <summary>
	/// isOn is true when the current car's AI is not applying input. The label is set from it, then
	/// the same car is switched to again, with the car's current applyInput value as the last
	/// argument.
	/// </summary>
	void onEnableAiClicked(Action self, object data)
	{
		PelriVio.GameSession session=GameSessionManager.Current;
		if(!session.GameStarted || session.GameFinished)
		{
			GuiManager._ShowMessage("Game is not running",3f,Color.red);
			return;
		}
        bool isOn = !session.MainPlayer.CarsData[session.MainPlayer.CurrentCarIndex].ai.applyInput;
        Action b = utiles.findChildByName<Action>(gameObject, "enableAiButton");
        if (isOn)
            b.GetComponentInChildren<UILabel>().text = "disable ai";
        else
            b.GetComponentInChildren<UILabel>().text = "enable ai";
		session.SwitchToCar(session.GetIndexOf(session.MainPlayer.Profile.Name),session.MainPlayer.CurrentCarIndex,!isOn);
	}

    #endregion


    #region Update
    /// <summary>
    /// Award and achievement popup timers; each popup hides once its elapsed time passes two
    /// seconds.
    /// </summary>
    bool showAward = false;
    float showAwardElapsed;
    bool showAchievment = false;
    float showAchievmentElapsed;
    // Update is called once per frame
    void Update()
    {
        if (showAward)
        {
            showAwardElapsed += Time.deltaTime;
            if (showAwardElapsed > 2)
            {
                showAward = false;
                showAwardElapsed = 0;
                awardsImage.enabled = false;
                awardsXP.enabled = false;
            }
        }
        if (showAchievment)
        {
            showAchievmentElapsed += Time.deltaTime;
            if (showAchievmentElapsed > 2)
            {
                showAchievment = false;
                showAchievmentElapsed = 0;
                achivmentCompleted.enabled = false;
            }
        }

        // The drift counter shows only from 0.5 seconds of drifting, with two decimals, so 1.234
        // shows "1.23".
        if (driftMadness.driftingTime < 0.5f)
        {
            continousAward.enabled = false;
        }
        else
        {
            if (!continousAward.enabled)
            {
                continousAward.enabled = true;
            }
            continousAward.text = "Drifting_s\n" + string.Format("{0:0.00}", driftMadness.driftingTime) + "s_";
        }
    }
    /// <summary>
    /// Shows an award image without XP, restarts its animation and timer, and always plays the
    /// award sound.
    /// </summary>
    public void ShowEffect(string image)
    {
        showAward = true;
        awardsImage.enabled = true;
        awardsImage.File = image;
        awardsImage.animation.Stop();
        awardsImage.animation.Play();
        showAwardElapsed = 0;
        Manager.PlayOneShotSound(AchivementsClip);
    }
   
    void onIntroCameraDone()
    {
    }

    
    #endregion
}
