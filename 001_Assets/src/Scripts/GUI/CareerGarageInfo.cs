/*
 * Drives the garage detail screen of the career mode. Activating the object shows one garage's
 * games as a scrollable list of GameInfo slots, with a row of page markers, the boss's stats and
 * the player's resources. OnEnable subscribes to profile events, resolves the garage from guiHood
 * and guiGarage, and fills everything through fillAll. Selecting a slot updates guiGame, the
 * opponent preview and the page marker. The race button checks locks and fuel, then starts the
 * game in the way its mode needs. Restriction buttons close this screen and reopen the garage GUI
 * on the car market, the driver market or the driver screen, using one-shot OnShowGarageDone
 * handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using PelriVio;
using LorleMex; using GameLogic = LorleMex.GameLogic;
using UnityEngine;
// alias removed

public class CareerGarageInfo : MonoBehaviour {
    /// <summary>
    /// Template for the page markers; it stays inactive and BuildPages clones it once per game.
    /// </summary>
    public GameObject dummyPage;
    /// <summary>
    /// Horizontal spacing between cloned page markers, in the template's local units.
    /// </summary>
    public float pageOffset = 0.015f;
    public UILabel infoLabel;
    /// <summary>
    /// Resolved again in every OnEnable from guiHood and guiGarage, so a value set in the inspector
    /// is replaced.
    /// </summary>
    public GarageOpponentV0 garage;

    public top_menu_gui topMenu;
    public UITextureDynamic selectedImage;
    /// <summary>
    /// Stamp moved over the lock icon of the boss game once that game can't be played a second
    /// time.
    /// </summary>
    public UITextureDynamic bossStamp;
    /// <summary>
    /// Fixed pool of game slots. Up to 20 are used, or 3 for a daily-event garage, so the array
    /// must hold at least that many.
    /// </summary>
    public GameInfo[] games;
    public UITextureDynamic photo;
    public UILabel garageName;
    public UILabel garageName2;
    public UILabel winsLabel;
    public UILabel losesLabel;
    public UILabel moneyLabel;
    public UILabel levelLabel;
    public UILabel trophyLabel;
    public UILabel goldLabel;
    public UITextureDynamic league;
    public UILabel league_Label;
    public UILabel totalStars;
    /// <summary>
    /// show amount of total stars that is for hood, this hood stars are completed from total garages
    /// </summary>
    public UILabel hoodStarsLabel;
    public Action fuelButton;
    public UISlider fuel;
    public UILabel level;
    public UISlider supXP;
    public UILabel money;
    public UILabel trophy;
    public UILabel gems;
    public UITextureDynamic myPhoto;
    public UITextureDynamic[] drivers;
    public GameObject[] cars;
    /// <summary>
    /// Race button found by name in Start; onClickPractice hides it while the game loads.
    /// </summary>
    private GameObject careerRace;
    private Action currentTab;
    /// <summary>
    /// Page markers built lazily by BuildPages and destroyed in OnDisable, so each activation
    /// builds them afresh for the current garage.
    /// </summary>
    private List<GameObject> pages = new List<GameObject>();
    /// <summary>
    /// Index of the page marker drawn as selected, or -1 when none is. selecttPage uses it to
    /// unhighlight the previous marker.
    /// </summary>
    private int oldSelected = -1;
    public Animation gameInfoAnimation;
    /// <summary>
    /// Hood, garage and game indices into profile.Areas. They must be set before the object is
    /// activated, because OnEnable reads them at once.
    /// </summary>
    public int guiHood;
    public int guiGarage;
    public int guiGame;
    /// <summary>
    /// True only once all 20 slots have click handlers, so a daily-event setup of 3 slots is wired
    /// again on the next activation.
    /// </summary>
    private bool callbackInitialized = false;
    /// <summary>
    /// Resting position of the shared drag camera, captured once and restored on every later
    /// activation so the list starts unscrolled.
    /// </summary>
    private Vector3 originalCameraPos = Vector3.zero;
    /// <summary>
    /// Car chosen from a restriction button, kept until the car market has opened so it can be
    /// preselected there.
    /// </summary>
    private ProfileV0.Market.Item carItem;
    /// <summary>
    /// In Unity, OnEnable runs before the first Start, so the camera position and callbacks are
    /// usually already set here and the guards skip them.
    /// </summary>
    void Start() {
        Stopwatch sw = new Stopwatch();
        sw.Start();
        dummyPage.SetActive(false);
        careerRace = utiles.findChildByName<Transform>(gameObject, "careerRace").gameObject;
        var action = careerRace.GetComponent<Action>();
        action.Data = this;
        action.OnClicked += onRaceClick;

        var close = utiles.findChildByName<Action>(gameObject, "close");
        close.Data = this;
        close.OnClicked += onClose;

        // The fuel button is routed straight to the top menu's add-fuel handler.
        fuelButton.OnClicked += topMenu.OnAddFuelClicked;

        if (originalCameraPos == Vector3.zero) {
            originalCameraPos = games[0].GetComponent<UIDragCamera>().draggableCamera.transform.localPosition;
        }
        if (!callbackInitialized) {
            initializeCallBack();
        }

        sw.Stop();
        Debug.Log("CareerGarageInfo:Start " + sw.ElapsedTicks);
    }

    private void initializeCallBack() {
        // Wires the same slot count that createGamesList fills: 20 normally, or 3 when the garage
        // is a daily event.
        int gamesLength = 20;
        if (garage.Type == GameMode.DailyEvent)
            gamesLength = 3;

        for (int i = 0; i < gamesLength; i++) {
            GameObject gameInfo = games[i].gameObject;

            var action = gameInfo.GetComponent<Action>();
            action.Data = i;
            // Removing before adding keeps each handler attached once, even when this runs again
            // on a later activation.
            action.OnClicked -= onClickGame;
            action.OnSelect -= onSelectGame;
            action.OnUnselected -= onUnSelectGame;
            action.OnClicked += onClickGame;
            action.OnSelect += onSelectGame;
            action.OnUnselected += onUnSelectGame;
        }

        // For a daily event the flag stays false, so slots beyond the third are wired only when a
        // normal garage is shown later.
        callbackInitialized = gamesLength == 20;
    }
	private void OnEnable() {
        Stopwatch sw = new Stopwatch();
        sw.Start();

        // Profile events keep the header and the restriction buttons current while the screen is
        // open; OnDisable removes these same handlers.
        ProfileV0 profile = WizardManager.Current.Profile;
        profile.OnBuyCar += refreshGui;
        profile.OnBuyDriver += refreshGui;
        profile.OnFuelChanged += fillFuel;
        profile.OnGemsChanged += fillGems;
        profile.OnMoneyChanged += fillMoney;
        profile.OnTrophyChanged += fillTrophy;
        
        // The area and online GUIs are hidden while this screen is open; OnDisable shows them
        // again.
        if(TelvabexGUI.MainGui.areaGui)
            TelvabexGUI.MainGui.areaGui.SetActive(false);

        if (TelvabexGUI.MainGui.onlineGui)
            TelvabexGUI.MainGui.onlineGui.SetActive(false);

        // The garage comes from the indices set by the caller, so a missing garage stops here
        // before anything is filled or subscribed.
        garage = profile.Areas[guiHood].Garages[guiGarage];
        if (garage == null)
        {
            Debug.LogError("current game is null");
            return; 
        }
        if (!callbackInitialized)
            initializeCallBack();

        // Reset so that no page marker from a previous activation is unhighlighted by index.
        this.oldSelected = -1;

        Manager.ShowLoading();
        // Any exception during filling is logged, so HideLoading still runs and the loading
        // overlay doesn't stay on screen.
        try {
            fillAll();
        }
        catch (Exception ex) {
            Debug.LogException(ex);
        }
        Manager.HideLoading();

        // The intro animation restarts from the beginning on each activation, and fixAlphaProblem
        // then refreshes the widgets once it ends.
        if (gameInfoAnimation != null) {
            gameInfoAnimation.Stop();
            gameInfoAnimation.Play();
            StartCoroutine(fixAlphaProblem());
        }

        // The first activation records the camera position; later ones move the camera back to it.
        if (originalCameraPos == Vector3.zero) {
            originalCameraPos = games[0].GetComponent<UIDragCamera>().draggableCamera.transform.localPosition;
        }
        else {
            games[0].GetComponent<UIDragCamera>().draggableCamera.transform.localPosition = originalCameraPos;
        }


        // An audio cue plays at the profile's SFX volume each time the screen opens.
        audio.volume = profile.SFXVolume;
        audio.Play();
        sw.Stop();
        Debug.Log("CareerGarageInfo:Start " + sw.ElapsedTicks);
	}

    /// <summary>
    /// Checks every 0.2 seconds until the intro animation stops, then marks each sprite and label
    /// under this object as changed so NGUI redraws them with their final state.
    /// </summary>
    private IEnumerator fixAlphaProblem() {
        while (gameInfoAnimation.isPlaying) {
            yield return new WaitForSeconds(0.2f);
        }

        UISprite[] sprites = utiles.getAllComponents<UISprite>(transform);
        for (int i = 0; i < sprites.Length; i++)
            sprites[i].MarkAsChanged();

        UILabel[] labels = utiles.getAllComponents<UILabel>(transform);
        for (int i = 0; i < labels.Length; i++)
            labels[i].MarkAsChanged();

    }

	/// <summary>
	/// The profile isn't touched while the application is quitting, so the unsubscribe is skipped
	/// then.
	/// </summary>
	private void OnDisable() {
        if (!WizardManager.ApplicationIsQuiting) {
            ProfileV0 profile = WizardManager.Current.Profile;
            profile.OnBuyCar -= refreshGui;
            profile.OnBuyDriver -= refreshGui;
            profile.OnFuelChanged -= fillFuel;
            profile.OnGemsChanged -= fillGems;
            profile.OnMoneyChanged -= fillMoney;
            profile.OnTrophyChanged -= fillTrophy;
        }

        // Page markers are destroyed so BuildPages runs again next time, for whatever garage is
        // shown then.
        foreach (GameObject page in pages) {
            DestroyImmediate(page);
        }

        pages.Clear();
        TelvabexGuiObj g = TelvabexGUI.MainGui;
        if (g == null)
            return;

        if (g) {
            g.areaGui.SetActive(true);
        }

        if (g.onlineGui) {
            g.onlineGui.SetActive(true);
        }

        // Clears a loading overlay shown under the "find match" key, if the manager still exists.
        if (Manager.Instance) {
            Manager.Instance.HideLoading("find match");
        }
    }

    public void Show() {
        if (gameObject.activeSelf)
            return;

        gameObject.SetActive(true);
    }

    public void Hide() {
        if (!gameObject.activeSelf)
            return;

        gameObject.SetActive(false);
    }

    private void fillFuel() {
        // Fill ratio of the fuel bar; for example 3 of 10 fuel gives 0.3.
        fuel.sliderValue = (float)WizardManager.Current.Profile.Fuel / (float)WizardManager.Current.Profile.MaxFuel;
    }

    private void fillGems() {
        ProfileV0 profile = WizardManager.Current.Profile;
        gems.text = profile.Gems.ToString("N0");
    }

    private void fillTrophy() {
        ProfileV0 profile = WizardManager.Current.Profile;
        trophy.text = ((Int32)profile.Trophy).ToString("N0");
    }

    private void fillLevel() {
        int levelNumber;
        int suppliedXP;
        int supliedXPToNextLevel;
        // Splits total XP into a level number and the progress within that level; the slider shows
        // the progress as a fraction of the XP the level needs.
        GameRules.Calc_Level_SupXP(WizardManager.Current.Profile.XP, out levelNumber, out suppliedXP, out supliedXPToNextLevel);

        level.text = levelNumber.ToString();
        supXP.sliderValue = (float)suppliedXP / (float)supliedXPToNextLevel;
    }

    private void fillMoney() {
        ProfileV0 profile = WizardManager.Current.Profile;
        money.text = ((Int32)profile.Money).ToString("N0");
    }

    private void fillAvatar() {
        WizardManager.Current.Profile.SetPhotoTo(myPhoto);
    }

    /// <summary>
    /// Header values come first, then the game slots, garage info and the preview of the selected
    /// game. The slots must exist before fillSelectedGameInfo and onClickGame use them.
    /// </summary>
    private void fillAll() {
        this.fillFuel();
        this.fillMoney();
        this.fillTrophy();
        this.fillGems();
        this.fillLevel();
        this.fillAvatar();
        this.createGamesList();
        this.fillGarageInfo();
        this.fillSelectedGameInfo();

        // The selection is checked against the garage's CurrentGame. For a daily event,
        // fillGameInfo picks its own game instead.
        if (garage.Games[garage.CurrentGame].Mode != GameMode.DailyEvent) {
            this.onClickGame(null, this.guiGame);
        }
    }

    private void fillGarageInfo() {
        // Photo path is based on the first game's hood index plus one; hood 0 gives career_hood1.
        photo.File = "garage/photos/career_hood" + (garage.Games[0].Hood + 1);

        garageName.text = garage.Name;
        garageName2.text = garage.Boss.NickName;
        winsLabel.text = garage.Boss.NumOfWins.ToString();
        losesLabel.text = garage.Boss.NumOfLoses.ToString();
        moneyLabel.text = garage.Boss.Money.ToString();
        levelLabel.text = garage.Boss.GetLevel().ToString();
        trophyLabel.text = garage.Boss.Trophy.ToString();

        goldLabel.text = ((Int32)garage.Boss.Gems).ToString();

        league.File = GameRules.GetLeagueByID(garage.Boss.League).Icon;
        league_Label.text = GameRules.GetLeagueByID(garage.Boss.League).Name;
        // Stars earned over stars available in this garage, shown as "earned / total".
        totalStars.text = garage.GetStars().ToString() + " / " + garage.GetTotalStars();

        ProfileV0 profile = WizardManager.Current.Profile;
        int hoodIndex = this.guiHood;
        if (hoodStarsLabel != null) {
            // Same ratio over the whole hood, shown only when the optional label is assigned.
            hoodStarsLabel.text = profile.Areas[hoodIndex].GetStars() + " / " + profile.Areas[hoodIndex].GetTotalStars();
        }
    }

    void onBuyCarClicked(Action self, object data) {
        // The item comes from the button's Data, which fillRestriction set to the car restriction.
        carItem = (ProfileV0.Market.Item)data;

        onClose(null, null);
        // One-shot handler: once the garage GUI reports it has been shown, it opens the car market
        // and then detaches itself.
        TelvabexGUI.MainGui.OnShowGarageDone += onShowGarageDoneShowCarsMarket;
        TelvabexGUI.MainGui.ShowGarageFromArea(null, null);

    }

    void onAlreadyHaveCarClicked(Action self, object data) {
        var msg = GuiManager.ShowMessageTwoButtons2("You Have It.", "You already have this car. Do you want to buy one more?",
                                          "OK", "No",
                                          onBuyCarOk,
                                          onCancel,
                                          "Generic/dialogues/pr_manager");
        // The OK button carries the item so that onBuyCarOk receives it as data.
        msg.button1.Data = data;
    }

    void onBuyDriverOk(Action self, object data) {
        // self is a dialog button, and its root is the whole dialog.
        DestroyImmediate(self.transform.root.gameObject);
        onClose(null, null);
        
        TelvabexGUI.MainGui.OnShowGarageDone += onShowGarageDoneShowDriverMarket;
        TelvabexGUI.MainGui.ShowGarageFromArea(null, null);
    }

    void onBuyCarOk(Action self,object data) {
        carItem = (ProfileV0.Market.Item)data;
        onClose(null, null);
        TelvabexGUI.MainGui.OnShowGarageDone += onShowGarageDoneShowCarsMarket;
        TelvabexGUI.MainGui.ShowGarageFromArea(null, null);

        // The dialog is destroyed only after the item has been read and the garage switch has
        // begun.
        DestroyImmediate(self.transform.root.gameObject);
    }

    void onCancel(Action self, object data) {
        DestroyImmediate(self.transform.root.gameObject);
    }

    void onBuyDriverClicked(Action self, object data) {
        onClose(null, null);
        TelvabexGUI.MainGui.OnShowGarageDone += onShowGarageDoneShowDriverMarket;
        TelvabexGUI.MainGui.ShowGarageFromArea(null, null);
    }

    void onAlreadyHaveDriverClicked(Action self, object data) {
        ProfileV0 profile = WizardManager.Current.Profile;
        ProfileV0.Market.Item item = (ProfileV0.Market.Item)data;
        DriverItemV0 driver = (DriverItemV0)item.Data;
        // Checks for the driver at the required category and level. If the player has one, buying
        // another is offered; if not, the player is sent to upgrade.
        if (profile.IHaveDriver(driver.category, (int)driver.level)) {
            GuiManager.ShowMessageTwoButtons2("You Have It.", "You already have _t" + driver.category + "t_ of level _s" + driver.level + "s_. Do you want to buy one more?",
                                              "OK", "No",
                                              onBuyDriverOk,
                                               onCancel,
                                              "Generic/dialogues/pr_manager");
        } else {
            GuiManager.ShowMessageTwoButtons2("Upgrade", "Please upgrade _t" + (driver.category).ToLower() + "t_ to level _s" + driver.level + "s_", "OK", "Cancel", onGoToUpgrade,
                                              onUpgradeCancel, "Generic/dialogues/pr_manager");
        }
    }

    private void onGoToUpgrade(Action self, object data) {
        DestroyImmediate(self.transform.root.gameObject);
        onClose(null, null);
        // One-shot handler that opens the driver screen once the garage GUI is shown.
        TelvabexGUI.MainGui.OnShowGarageDone += onShowGarageDone;
        TelvabexGUI.MainGui.ShowGarageFromArea(null, null);
    }

    private void onShowGarageDone(object self, object data) {
        TelvabexGUI.MainGui.OnShowGarageDone -= onShowGarageDone;
        TelvabexGUI.MainGui.onDriverClicked(null, null);
    }

    private void onShowGarageDoneShowDriverMarket(object self, object data) {
        TelvabexGUI.MainGui.OnShowGarageDone -= onShowGarageDoneShowDriverMarket;
        TelvabexGUI.MainGui.onMarketClicked(null, "drivers");
    }

    private void onShowGarageDoneShowCarsMarket(object self,object data) {
        TelvabexGUI.MainGui.OnShowGarageDone -= onShowGarageDoneShowCarsMarket;

        TelvabexGUI.MainGui.onMarketClicked(null, "Car");

        // The market tab manager is looked up in the scene after the market opens, and the stored
        // car is preselected on its car panel.
        var Tabobject = FindObjectOfType(typeof(MarketTabManager)) as MarketTabManager;
        if (Tabobject != null) {
            MarketCarManager cartabManager = Tabobject.CarPanel.GetComponent<MarketCarManager>();
            cartabManager.SelectedCar(carItem.Key);
        }
    }

    void onUpgradeCancel(Action self, object data) {
        DestroyImmediate(self.transform.root.gameObject);
    }

    /// <summary>
    /// Waits to the end of the frame, then sets the lock, star, car and driver requirement widgets
    /// for one slot. refreshGui reruns it after a purchase.
    /// </summary>
    IEnumerator fillRestriction(int index) {
        yield return new WaitForEndOfFrame();

        GameInfo game = games[index];
        ProfileV0 profile = WizardManager.Current.Profile;

        // The slot index can exceed the garage's game count when refreshGui runs on a slot that is
        // still active.
        if (index >= garage.Games.Count) {
            Debug.LogError("error in filling game " + index + " of " + garage.Boss.NickName);
            yield break;
        }

        GamePropertyV0 g = garage.Games[index];


        if (g.Mode == GameMode.DailyEvent) {
            // Progress restrictions of a daily-event game are cleared on this game object itself
            // before anything reads them.
            g.ProgressRestrictions.Clear();
        }

        if (game.carRestriction) {
            (game.carRestriction.gameObject).SetActive(false);
        }

        if (game.driverRestriction) {
            (game.driverRestriction.gameObject).SetActive(false);
        }

        game.StarRestriction.SetActive(false);

        // A garage-star requirement takes precedence; -1 means there is none, and then the
        // hood-star requirement is used.
        int requiredStars = g.GetGarageStarsRestriction();
        if (requiredStars == -1)
            requiredStars = g.GetHoodStarsRestriction();

        int garageStars = garage.GetStars();
        bool requirmentIsVisible = false;


        
        // Either requirement is compared with this garage's star count; for example, a requirement
        // of 9 against 6 earned stars shows the star panel.
        if (requiredStars > garageStars) {
            game.StarRestriction.SetActive(true);

            // The label names hood stars whenever the game has a positive hood requirement, even
            // if a garage requirement was the one chosen.
            if (g.GetHoodStarsRestriction() > 0)
                game.StarRestrictionLabel.text = requiredStars.ToString() + " Hood Stars";
            else
                game.StarRestrictionLabel.text = requiredStars.ToString() + " Garage Stars";

            requirmentIsVisible = true;
        }

        ProfileV0.Market.Item carRestriction = g.GetCarRestriction();
        if (carRestriction != null) {
            if (game.CarBuyButton) {
                game.CarBuyButton.Data = carRestriction;
                // Both possible handlers are removed first, so a refresh leaves exactly one
                // attached, chosen by whether the car is owned.
                game.CarBuyButton.OnClicked -= onBuyCarClicked;
                game.CarBuyButton.OnClicked -= onAlreadyHaveCarClicked;
            }
            if (!profile.IHaveCar(carRestriction.Key)) {
                if (game.CarBuyButton) {
                    game.CarBuyButton.OnClicked += onBuyCarClicked;
                }
            }
            else {
                if (game.CarBuyButton) {
                    game.CarBuyButton.OnClicked += onAlreadyHaveCarClicked;
                }
                
            }

            game.carRestriction.SetActive(true);

            game.carRestrictionImage.File = "Cars/Icons/" + carRestriction.Key;
            game.carRestrictionImage.ChangeWidthToAspectRatio();
            game.carRestrictionName.text = carRestriction.Name;

            requirmentIsVisible = true;
        }

        ProfileV0.Market.Item driverRestriction = g.GetDriverRestriction();
        if (driverRestriction != null) {
            DriverItemV0 driver = (DriverItemV0)driverRestriction.Data;

            if (game.DriverBuyButton) {
                game.DriverBuyButton.Data = driverRestriction;
                game.DriverBuyButton.OnClicked -= onBuyDriverClicked;
                game.DriverBuyButton.OnClicked -= onAlreadyHaveDriverClicked;
            }

            // Ownership here counts any driver of the category at any level;
            // onAlreadyHaveDriverClicked then checks the level.
            if (!profile.IHaveDriver(driver.category)) {
                if (game.DriverBuyButton) {
                    game.DriverBuyButton.OnClicked += onBuyDriverClicked;
                }
            }
            else {
                if (game.DriverBuyButton) {
                    game.DriverBuyButton.OnClicked += onAlreadyHaveDriverClicked;
                }
                
            }

            game.driverRestriction.SetActive(true);

            game.driverRestrictionImage.File = driver.GetIcon();
            game.driverRestrictionName.text = driverRestriction.Name;

            requirmentIsVisible = true;
        }

        // When there is no star, car or driver requirement, the generic tier line appears instead;
        // hood 1 gives "Up To Tier 2 Cars".
        if (!requirmentIsVisible) {
            if (game.requirmentLabel) {
                game.requirmentLabel.gameObject.SetActive(true);
                game.requirmentLabel.text = "Up To Tier " + (g.Hood + 1) + " Cars";
            }
        }
        else {
            if (game.requirmentLabel) {
                game.requirmentLabel.gameObject.SetActive(false);
            }
        }

        string reason = string.Empty;
        bool locked = g.IsRestricted(out reason);
        if (locked) {
            // The restriction reason text decides the stamp: the boss-replay message shows the won
            // stamp over the slot, and any other reason shows the locked icon.
            if (reason == "You can not play the Boss game twice.") {
                game.locked.File = "won_stamp";
                game.locked.gameObject.SetActive(false);
                if (bossStamp != null) {
                    bossStamp.gameObject.SetActive(true);
                    bossStamp.transform.position = game.locked.transform.position;
                }
            }
            else {
                if (bossStamp != null && bossStamp.gameObject.activeInHierarchy)
                    bossStamp.gameObject.SetActive(false);

                game.locked.File = "event_locked";
                game.locked.gameObject.SetActive(true);
            }
        }
        else{
            game.locked.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Fills the static details of one slot from its game: fuel cost, logic name, goals, preview,
    /// performance trophies, rewards and challenge counts. It then starts the restriction
    /// coroutine.
    /// </summary>
    private void fillGameInfo(int index) {
        ProfileV0 profile = WizardManager.Current.Profile;

        GamePropertyV0 g = garage.Games[index];

        if (games == null || games.Length == 0 || games.Length <= index) {
            Debug.LogError("!! " + g == null);
        }

        //initialize UI

        GameInfo game = games[index];
        string reason = string.Empty;

        //fuel consumption
        if (game.fuelConsumptionLabel) {
            game.fuelConsumptionLabel.text = ((int)g.FuelConsumption).ToString();
        }

        //mode
        game.logicLabel.text = g.Logic.Name();

        // goals
        game.star1_goal_label.text = GamePropertyExtendor.GetGoalText(g, 1);
        game.star2_goal_label.text = GamePropertyExtendor.GetGoalText(g, 2);
        game.star3_goal_label.text = GamePropertyExtendor.GetGoalText(g, 3);

        //other
        game.background.File = "CareerGarage/preview/" + g.Scene;
        game.sceneName.text = profile.GetReadableSceneName(g.Scene);
        game.difficulty.text = "fix this";

        if (g.Mode != GameMode.DailyEvent) {
            //end points
            if (index == garage.Games.Count - 1) {
                game.bossImage.gameObject.SetActive(true);
            }
            else {
                game.bossImage.gameObject.SetActive(false);
            }
        }

        //performance
        if (g.Performance < 40) {
            utiles.findChildByName<UITextureDynamic>(game.Star1, "star1").File = "end_game/silver_trophy";
            utiles.findChildByName<UITextureDynamic>(game.Star2, "star1").File = "end_game/silver_trophy";
            utiles.findChildByName<UITextureDynamic>(game.Star3, "star1").File = "end_game/silver_trophy";
        }
        else if (g.Performance < 70) {
            utiles.findChildByName<UITextureDynamic>(game.Star1, "star1").File = "end_game/gold_trophy";
            utiles.findChildByName<UITextureDynamic>(game.Star2, "star1").File = "end_game/silver_trophy";
            utiles.findChildByName<UITextureDynamic>(game.Star3, "star1").File = "end_game/silver_trophy";
        }
        else if (g.Performance < 100) {
            utiles.findChildByName<UITextureDynamic>(game.Star1, "star1").File = "end_game/gold_trophy";
            utiles.findChildByName<UITextureDynamic>(game.Star2, "star1").File = "end_game/gold_trophy";
            utiles.findChildByName<UITextureDynamic>(game.Star3, "star1").File = "end_game/silver_trophy";
        }
        else {
            utiles.findChildByName<UITextureDynamic>(game.Star1, "star1").File = "end_game/gold_trophy";
            utiles.findChildByName<UITextureDynamic>(game.Star2, "star1").File = "end_game/gold_trophy";
            utiles.findChildByName<UITextureDynamic>(game.Star3, "star1").File = "end_game/gold_trophy";
        }

        //rewards
        game.rewards_xpLabel.text = g.RewardXP.ToString();
        game.rewards_xpIcon.enabled = true;
        int rewardCash = g.RewardCash;

        // After the game has been played, the cash reward shown is a quarter, using integer
        // division; 1000 becomes 250 and 1003 also becomes 250.
        if (g.GetPlayedCount() > 0) {
            rewardCash /= 4;
        }

        game.rewards_moneyLabel.text = rewardCash.ToString();
        game.rewards_moneyIcon.enabled = true;

        game.rewards_goldLabel.text = g.RewardGold.ToString();
        game.rewards_goldIcon.enabled = true;

        game.rewards_trophyLabel.text = g.RewardTrophies.ToString();
        game.rewards_trophyIcon.enabled = true;

        //challenge
        if (g.Logic == GameLogic.ConeTime) {
            if (g.ConeTime > 0) {
                game.challenges_timeLabel.text = g.ConeTime.ToString();
                game.challenges_timeIcon.enabled = true;
            }
            else {
                game.challenges_timeLabel.text = string.Empty;
                game.challenges_timeIcon.enabled = false;
            }
        }
        else {
            if (g.Time > 0) {
                game.challenges_timeLabel.text = g.Time.ToString();
                game.challenges_timeIcon.enabled = true;
            }
            else {
                game.challenges_timeLabel.text = string.Empty;
                game.challenges_timeIcon.enabled = false;
            }
        }

        if (g.ConeNumber > 0) {
            game.challenges_coneLabel.text = g.ConeNumber.ToString();
            game.challenges_coneIcon.enabled = true;
        }
        else {
            game.challenges_coneLabel.text = string.Empty;
            game.challenges_coneIcon.enabled = false;
        }

        // Both the team and car labels show the number of career AI opponents.
        if (g.CareerAI != null) {
            game.challenges_teamLabel.text = g.CareerAI.Count.ToString();
            game.challenges_carLabel.text = g.CareerAI.Count.ToString();
        }
        else {
            game.challenges_teamLabel.text = string.Empty;
            game.challenges_carLabel.text = string.Empty;
        }

        //restrictions
        StartCoroutine(fillRestriction(index));
        if (g.Mode == GameMode.DailyEvent) {
            game.sceneName.text = " DailyEvent\n\n" + (g.Game + 1);
            var tr = utiles.findChildByName<Transform>(game, "goals").gameObject;
            tr.SetActive(false);
            // A playable daily-event game selects its own game number, so the daily event doesn't
            // wait for the selection in fillAll.
            if (!g.IsRestricted(out reason)) {
                onClickGame(null, g.Game);
            }
        }
    }

    /// <summary>
    /// Shows the opponents of the game at guiGame in up to three preview slots, limited by the
    /// lengths of cars and drivers. It then replays the goal bar with that game's goal text.
    /// </summary>
    private void fillSelectedGameInfo() {
        ProfileV0 profile = WizardManager.Current.Profile;

        GamePropertyV0 currentGame = profile.Areas[this.guiHood].Garages[this.guiGarage].Games[this.guiGame];
        // Career AI is set up first, because CareerAI and Profiles[0] are read from it below.
        currentGame.SetupCareerAI();

        for(int i = 0; i < 3 && i < cars.Length && i < drivers.Length; i++) {
            var car = cars[i];
            var driver = drivers[i];
            // Slots beyond the opponent count are hidden; for example, 2 opponents hide the third
            // car and driver.
            if (currentGame.CareerAI == null || i >= currentGame.CareerAI.Count) {
                car.gameObject.SetActive(false);
                driver.gameObject.SetActive(false);
            }
            else {
                CarV0 car0 = currentGame.Profiles[0].Cars[i].ToLastVersion();
                // Car and driver previews are hidden for ConeTime and Bonus logics.
                if (currentGame.Logic != GameLogic.ConeTime && currentGame.Logic != GameLogic.Bonus) {
                    car.gameObject.SetActive(true);
                    
                    car0.SetCarImageTo(car.renderer);
                }
                else {
                    car.gameObject.SetActive(false);
                }

                if (currentGame.Logic != GameLogic.ConeTime && currentGame.Logic != GameLogic.Bonus) {
                    int driverIndex = car0.DriverIndex;
                    // On an out-of-range driver index the rest of this slot is skipped, so the
                    // driver image keeps its previous state.
                    if (driverIndex >= currentGame.Profiles[0].Drivers.Length) {
                        Debug.LogError("driver index out of range");
                        continue;
                    }

                    // Index -1 means the car has no driver.
                    if (driverIndex == -1) {
                        driver.gameObject.SetActive(false);
                    }
                    else {
                        DriverItemV0 driver0 = currentGame.Profiles[0].Drivers[driverIndex].ToLastVersion();
                        driver.gameObject.SetActive(true);
                        driver.File = driver0.GetIcon();
                    }
                }
                else {
                    driver.gameObject.SetActive(false);
                }
            }
        }

        GameObject goalBar = utiles.findChildByName<Transform>(gameObject, "goal").gameObject;
        UILabel goalBarLabel = utiles.findChildByName<UILabel>(goalBar, "goalLabel");
        goalBarLabel.text = GamePropertyExtendor.GetGoalText(currentGame);
        goalBar.animation.Stop();
        goalBar.animation.Play("Goal");
    }

    /// <summary>
    /// Handles car and driver purchases. It rechecks restrictions only on active slots, so buy
    /// buttons and locks reflect the new ownership.
    /// </summary>
    private void refreshGui(object data) {
        for(int i = 0; i < games.Length; i++) {
            if (!games[i].gameObject.activeSelf)
                continue;

            StartCoroutine(fillRestriction(i));
        }
    }

    private void createGamesList() {
        if (garage == null)
        {
            Debug.LogError("current game is null");
            return;
        }
        
        int gamesLength = 20;
        if (garage.Type == GameMode.DailyEvent)
            gamesLength = 3;

        for (int i = 0; i < gamesLength; i++) {
            GameObject gameInfo = games[i].gameObject;

            // Slots beyond the garage's game count are deactivated; the rest are activated and
            // filled.
            if (i >= garage.Games.Count) {
                if (gameInfo.activeSelf) {
                    gameInfo.SetActive(false);
                }
            }
            else {
                if (!gameInfo.activeSelf) {
                    gameInfo.SetActive(true);
                }

                fillGameInfo(i);
            }
        }

        UIGridSelected grid = utiles.findChildByName<UIGridSelected>(gameObject, "gamesCamera");
        // The grid is reloaded without auto-selecting the nearest item; the selection comes from
        // onClickGame.
        grid.selectNearestOnStart = false;
        grid.Reload();

    }

    /// <summary>
    /// data is the slot index that initializeCallBack, OnPageClick or the select methods pass. The
    /// grid is forced onto that slot and the page marker follows.
    /// </summary>
    private void onClickGame(Action self, object data) {
        int gameNumber = (int)data;
        UIGridSelected grid = utiles.findChildByName<UIGridSelected>(gameObject, "gamesCamera");

        grid.ForceSelected(games[gameNumber].gameObject);

        selecttPage(gameNumber);
    }

    private void onSelectGame(Action self, object data) {
        if (games == null) {
            return;
        }

        int gameNumber = (int)data;
        GameInfo currentInfo = games[gameNumber];

        // Selecting a slot changes guiGame, which is the game onRaceClick starts.
        guiGame = gameNumber;
        fillSelectedGameInfo();

        selecttPage(guiGame);

        StartCoroutine(moveSelectionImage(currentInfo));
    }

    /// <summary>
    /// Waits until the end of the frame, so the slot's center has its final position before the
    /// highlight moves onto it.
    /// </summary>
    IEnumerator moveSelectionImage(GameInfo game) {
        yield return new WaitForEndOfFrame();
        selectedImage.transform.position = game.center.position;
    }

    private void onUnSelectGame(Action self, object data) {

    }

    /// <summary>
    /// Shows the unselected texture of one page marker; it builds the markers first if none exist
    /// yet.
    /// </summary>
    private void unselectPage(int index) {
        if (pages.Count == 0) {
            BuildPages();
            if (pages.Count == 0) {
                Debug.LogError("pages is empty");
                return;
            }
        }

        GameObject page = pages[index];
        UITextureDynamic selected = utiles.findChildByName<UITextureDynamic>(page, "page");
        UITextureDynamic enable = utiles.findChildByName<UITextureDynamic>(page, "page_d");

        selected.enabled = false;
        enable.enabled = true;
    }

    /// <summary>
    /// Highlights one marker and unhighlights the one in oldSelected, so at most one marker is
    /// highlighted through this path. It builds the markers first if none exist.
    /// </summary>
    private void selecttPage(int index) {
        if (pages.Count == 0) {
            BuildPages();
            if (pages.Count == 0) {
                Debug.LogError("pages is empty");
                return;
            }
        }

        if (oldSelected != -1) {
            unselectPage(oldSelected);
        }

        GameObject page = pages[index];
        UITextureDynamic selected = utiles.findChildByName<UITextureDynamic>(page, "page");
        UITextureDynamic enable = utiles.findChildByName<UITextureDynamic>(page, "page_d");

        selected.enabled = true;
        enable.enabled = false;

        oldSelected = index;
    }

    private void SelectNextGame() {
        // Steps from the garage's CurrentGame, not from guiGame, and wraps; with 5 games, 4 goes
        // to 0.
        int number = garage.CurrentGame + 1;

        if (number >= garage.Games.Count) {
            number = 0;
        }

        onClickGame(null, number);
    }

    private void SelectPrevGame() {
        int number = garage.CurrentGame - 1;

        if (number < 0) {
            // Wraps backward: 0 goes to the last game.
            number = garage.Games.Count - 1;
        }

        onClickGame(null, number);
    }

    /// <summary>
    /// Clones the template once per game, centered on the template's x. With an x of 0, an offset
    /// of 0.015 and 4 games, the markers sit at -0.03, -0.015, 0 and 0.015.
    /// </summary>
    public void BuildPages() {
        if (garage == null)
        {
            Debug.LogError("garage is null");
            return;
        }

        foreach (GameObject page in pages) {
            DestroyImmediate(page);
        }

        pages.Clear();

        int hoodNumber = garage.Games[0].Hood;
        int garageNumber = garage.Games[0].Garage;
        int gamesNumber = garage.Games.Count;
        float startPos = dummyPage.transform.localPosition.x - (pageOffset * gamesNumber * 0.5f);
        for (int i = 0; i < gamesNumber; i++) {
            GameObject newPage = (GameObject)Instantiate(dummyPage);
            newPage.transform.parent = dummyPage.transform.parent;
            newPage.SetActive(true);

            Vector3 oldPos = dummyPage.transform.localPosition;
            oldPos.x = startPos;
            newPage.transform.localPosition = oldPos;
            newPage.transform.localScale = dummyPage.transform.localScale;
            startPos += pageOffset;

            pages.Add(newPage);

            var action = newPage.GetComponent<Action>();
            action.Data = i;
            action.OnClicked += OnPageClick;

            UITextureDynamic selected = utiles.findChildByName<UITextureDynamic>(newPage, "page");
            UITextureDynamic enable = utiles.findChildByName<UITextureDynamic>(newPage, "page_d");

            // Lock state is read from the profile using the hood and garage stored on the first
            // game, rather than from guiHood and guiGarage.
            GamePropertyV0 currentGame = WizardManager.Current.Profile.Areas[hoodNumber].Garages[garageNumber].Games[i];
            string notUsed = string.Empty;

            if (currentGame.IsRestricted(out notUsed)) {
                selected.File = "SmallLockIcon";
                enable.File = "SmallLockIcon_d";
            }

            // The marker of the garage's CurrentGame starts highlighted and is recorded in
            // oldSelected.
            if (garage.CurrentGame == i) {
                selected.enabled = true;
                enable.enabled = false;
                oldSelected = i;
            }
            else {
                selected.enabled = false;
                enable.enabled = true;
            }
        }
    }

    private void OnPageClick(Action self, object data) {
        int index = (int)data;
        // A click on the marker that is already highlighted does nothing.
        if (index == oldSelected)
            return;

        onClickGame(null, index);
    }

    public void onClose(Action self, object data) {
        Hide();
    }

    void Wait(Action self, object data) {
        Destroy(self.transform.root.gameObject);
    }

    void DeliverNow(Action self, object data) {
        ProfileV0 profile = WizardManager.Current.Profile;
        // Gold cost equals the missing fuel; with 10 max and 3 fuel it is 7. The player must hold
        // strictly more gold than that, so 8 or more.
        int percent = (int)(profile.MaxFuel - profile.Fuel);
        if (profile.Gems > percent) {
            WizardManager.Current.HealFuel(percent, DateTime.UtcNow, percent, "Heal Fuel Amount  : ");

            Destroy(self.transform.root.gameObject);
        } else {
            GuiManager.ShowMessageTwoButtons2("Not Enough Gold", "You don't have enough gold to deliver this upgrade.\nWould you like to buy some?",
                                              "Cancel", "Shop",
                                              this.cancel, this.shop,
                                              "Generic/dialogues/pr_manager");
            // The fuel dialog is closed in either case; when gold is short, the shop prompt
            // replaces it.
            Destroy(self.transform.root.gameObject);
        }
    }

    void cancel(Action self, object data) {
        DestroyImmediate(self.transform.root.gameObject);
    }

    void shop(Action self, object data) {
        DestroyImmediate(self.transform.root.gameObject);
        TelvabexGUI.MainGui.OnShopButton(null, null);
    }

    void WatchVideo(Action self, object data) {
        // Requests a fuel-reward video ad and closes the dialog without waiting for the ad to
        // finish.
        AdManager.ShowVideoAd(LorleMex.V0_WatchVideoReward.VideoRewardType.Fuel);
        Destroy(self.transform.root.gameObject);
    }

    /// <summary>
    /// Starts the selected game at guiGame. Locks are checked first, and only when lock events are
    /// enabled, then fuel, then the mode decides the launch path.
    /// </summary>
    public void onRaceClick(Action self, object data) {
        ProfileV0 profile = WizardManager.Current.Profile;
        GamePropertyV0 gameProperty = profile.Areas[this.guiHood].Garages[this.guiGarage].Games[this.guiGame];

        string notUsed = string.Empty;

        if(WizardManager.enableLockEvents && gameProperty.IsRestricted(out notUsed)){
            // The reason text picks the dialog title: "Finished" for the boss-replay message,
            // "Locked" for any other reason.
            if(notUsed == "You can not play the Boss game twice.") {
                GuiManager.ShowOKMessage(gameObject, "Finished", "Generic/dialogues/pr_manager", notUsed, "ok", string.Empty, string.Empty, string.Empty);
            }
            else {
                GuiManager.ShowOKMessage(gameObject, "Locked", "Generic/dialogues/pr_manager", notUsed, "ok", string.Empty, string.Empty, string.Empty);
            }
            return;
        }

        if (profile.Fuel < gameProperty.FuelConsumption) {

            TimeSpan offset = DateTime.UtcNow.Subtract(profile.LastHealFuelDate);
            int percent = (int)(profile.MaxFuel - profile.Fuel);
            // Time until the tank is full: what is left of the current refill unit plus one full
            // unit for each further missing unit. FuelHealTime times 60 is used as seconds per
            // unit. For example, a value of 5, 3 missing and 120 seconds elapsed give 300 - 120 +
            // 600 = 780 seconds.
            TimeSpan fuelTime = new TimeSpan(0, 0, (int)((profile.FuelHealTime * 60) - offset.TotalSeconds + (((percent - 1) * profile.FuelHealTime * 60))));

            GuiManager.ShowDeliveryVideoMessage2("Not Enough Fuel", "Mechanic", "Generic/dialogues/dialouge_03", "Your tank will refill in:", fuelTime, "Wait", Wait,
                                                 "Or, pay gold to deliver now:", percent.ToString(), "Fill Now", DeliverNow,
                                                 "Or, watch video to refill tank for free:", "1", "Watch", WatchVideo);

            return;
        }

        // Practice and Mystery load directly, and Career and Sponsor go through TeamVSTeam. Daily
        // events run on a generated copy, and other modes do nothing here.
        if (gameProperty.Mode == GameMode.Practice || gameProperty.Mode == GameMode.Mystery) {
            onClickPractice(gameProperty);
        }
        else if (gameProperty.Mode == GameMode.Career) {
            onClickCareer(gameProperty);
        }
        else if (gameProperty.Mode == GameMode.Sponsor) {
            onClickSponser(gameProperty);
        }
        else if (gameProperty.Mode == GameMode.DailyEvent) {
            onClickDailyEvent(gameProperty);
        }
    }

    /// <summary>
    /// Waits two seconds after launch, then loads the game scene.
    /// </summary>
    IEnumerator load(){
        yield return new WaitForSeconds(2f);

        LoadingGui.Load(LoadingGui.Type.GameLoading);
    }

    private void onClickPractice(GamePropertyV0 gameProperty) {
        // Registers the game by hood, garage and game index, plays the fuel-drop effect and hides
        // the race button so it can't be pressed again during the wait.
        WizardManager.Current.SetCurrentGame(null, null, this.guiHood, this.guiGarage, this.guiGame, true, DateTime.UtcNow);
        topMenu.PlayFuelDrop();

        careerRace.SetActive(false);
        StartCoroutine(load());
    }

    private void onClickSponser(GamePropertyV0 gameProperty) {
        // The team screen is created and given the same indices; it takes over from here.
        TeamVSTeam teamVSteam = TeamVSTeam.Create();
        teamVSteam.guiHood = this.guiHood;
        teamVSteam.guiGarage = this.guiGarage;
        teamVSteam.guiGame = this.guiGame;
    }

    private void onClickCareer(GamePropertyV0 gameProperty) {
        ProfileV0 profile = WizardManager.Current.Profile;

        // With lock events enabled, a career game whose first market restriction is not a driver
        // the player has requires that car to have been delivered; otherwise a message is shown
        // and nothing starts.
        if (WizardManager.enableLockEvents && gameProperty.MarketRestriction.Count > 0 && !profile.IsDriver(gameProperty.MarketRestriction[0])) {
            if (!profile.IHaveDeliveredCar(gameProperty.MarketRestriction[0])) {
                ProfileV0.Market.Item item = profile.MarketPlace.GetItem(gameProperty.MarketRestriction[0]);

                GuiManager.ShowOKMessage2("Oops!",
                                          "You dont have delivered car of _t" + item.Name + "t_",
                                          "OK", null, "Generic/dialogues/pr_manager", "OKmessageButton");
                return;
            }
        }

        TeamVSTeam teamVSteam = TeamVSTeam.Create();
        teamVSteam.guiHood = this.guiHood;
        teamVSteam.guiGarage = this.guiGarage;
        teamVSteam.guiGame = this.guiGame;
    }

    private void onClickDailyEvent(GamePropertyV0 gameProperty) {
        // The daily event runs on a property generated from a copy, so the garage's own game
        // property isn't handed to the game.
        var g = DailyEventLogic.CreateGameProperty(gameProperty.CreateCopy());

        WizardManager.Current.SetCurrentGame(null, null, g, true, DateTime.UtcNow);
        topMenu.PlayFuelDrop();

        StartCoroutine(load());

        var emmiter = utiles.findChildByName<ParticleSystem>(gameObject, "fuelEmmiter");
        emmiter.Play();
        var profile = WizardManager.Current.Profile;
        // The fuel bar is set to the level after this game's cost; for example, 6 fuel, a cost of
        // 2 and a maximum of 10 give 0.4.
        float value = (float)(profile.Fuel - g.FuelConsumption) / (float)profile.MaxFuel;
        fuel.sliderValue = value;
    }

    private void OnDestroy() {

    }
}
