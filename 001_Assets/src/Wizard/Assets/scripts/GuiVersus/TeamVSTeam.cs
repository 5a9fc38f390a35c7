/*
 * Runs the pre-race screen that sets the player's team of cars and drivers against an opponent's
 * team, then starts the race. Create loads a layout prefab for the screen's aspect ratio. Start
 * resolves the game, takes the opponent from the game's career AI when none was given, builds the
 * player's lineup through RecalculateMyPlayingCars, fills the HUD and subscribes to profile
 * events, which OnDestroy removes again. guiPlayingCars and guiPlayingDrivers are parallel
 * per-slot lists shared by every handler. The play-type buttons and the MyCars picker rewrite
 * these lists, and onRace checks them against tier and market rules before handing them to
 * WizardManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LorleMex;
using UnityEngine;
using TelvabexGUI_NS;

public class TeamVSTeam : MonoBehaviour
{
    public UITextureDynamic myPhoto;
    public UITextureDynamic enemyPhoto;

    public UILabelDynamic myNameLabel;
    public UILabelDynamic enemyNameLabel;

    /// <summary>
    /// One layout each for a one-, two- and three-car team; fillAiInfo activates only the one
    /// matching the opponent's car count.
    /// </summary>
    public team_gui enemyTeam1;
    public team_gui enemyTeam2;
    public team_gui enemyTeam3;

    /// <summary>
    /// The player's counterparts of the enemy layouts, chosen by fillMyTeam from the size of
    /// guiPlayingCars.
    /// </summary>
    public team_gui myTeam1;
    public team_gui myTeam2;
    public team_gui myTeam3;

    /// <summary>
    /// Action is the GUI's clickable component here: it raises OnClicked with itself and its Data
    /// payload, and exposes IsActive for the toggle buttons.
    /// </summary>
    public Action closeButton;
    public Action raceButton;
    public Action playSolo;
    public Action switchToAI;
    public Action meAndAIButton;
    public Action fb_help_Nos;
    /// <summary>
    /// Found by type in Start; onRace asks it to play the fuel drop when it exists.
    /// </summary>
    top_menu_gui topMenu;
    public AudioClip yesSound;
    public Action vsAnimation;
    public Action nitroButton;
    public Action specialFuelButton;
    public UITextureDynamic vsTexture;
    /// <summary>
    /// Opponent snapshot; when still null at Start and the game has a career AI, Start fills it
    /// from game.Profiles[0].
    /// </summary>
    private SnapshotV0 _enemy = null;

    public bool LockChangingTeam = false;

    public UISlider fuel;
    public UILabel level;
    public UISlider supXP;

    public UILabel money;
    public UILabel trophy;
    public UILabel gems;
    public ParticleSystem fuelEmmiter;

    /// <summary>
    /// Indices into profile.Areas[guiHood].Garages[guiGarage].Games[guiGame], used by getGame when
    /// overrideGame is null; guiHood also serves as the player's tier in the car checks and the
    /// MyCars picker.
    /// </summary>
    public int guiHood;
    public int guiGarage;
    public int guiGame;
    public float pageOffset = 0.02f;

    /// <summary>
    /// When set, getGame returns this game and onRace takes the overrideGame path of
    /// SetCurrentGame, or no SetCurrentGame at all for FindMatch.
    /// </summary>
    public GamePropertyV0 overrideGame;

    /// <summary>
    /// Kept equal to profile.playType; every handler that changes one assigns both in the same
    /// statement.
    /// </summary>
    private ProfileV0.PlayType guiPlayType;

    /// <summary>
    /// Garage car indices, one per team slot; guiPlayingDrivers holds the driver index for the same
    /// slot, where -1 means the player drives that car.
    /// </summary>
    private List<int> guiPlayingCars = new List<int>();
    private List<int> guiPlayingDrivers = new List<int>();

    public UILabel teamMessage;
    public UILabel changeSelectionMessage;

    public UILabel enemyName;

    /// <summary>
    /// Raised by onClose with null arguments after the screen hierarchy has already been destroyed.
    /// </summary>
    public Action.OnClickedHandler OnCloseClicked;



    /// <summary>
    /// Start reads this value, so it must be set before Start runs; assigning it later does not
    /// refresh the enemy panel or the lineup.
    /// </summary>
    public SnapshotV0 Enemy
    {
        set
        {
            this._enemy = value;
        }
        get
        {
            return this._enemy;
        }
    }

    GamePropertyV0 getGame()
    {
        if (overrideGame != null)
            return overrideGame;

        var profile = WizardManager.Current.Profile;
        return profile.Areas[guiHood].Garages[guiGarage].Games[guiGame];
    }

    /// <summary>
    /// Chooses the "TeamVSTeam_iphone" prefab when the nearest aspect is 16:9 or 3:2, and
    /// "TeamVSTeam" otherwise. The component is returned before its Start runs, so the caller can
    /// still set Enemy, overrideGame or the game indices.
    /// </summary>
    public static TeamVSTeam Create()
    {
        float aspect = UILayout.GetNearestAspect((float)Screen.width / (float)Screen.height);
        float aspect16_9 = (float)16.0f / (float)9.0f;
        float aspect3_2 = (float)1.5f;
        float aspect4_3 = (float)4.0f / (float)3.0f;

        string prefab_name = "TeamVSTeam";
        if (aspect == aspect16_9 || aspect == aspect3_2)
        {
            prefab_name = "TeamVSTeam_iphone";
        }

        GameObject go = Resources.Load(prefab_name, typeof(GameObject)) as GameObject;
        var _go = Instantiate(go) as GameObject;
        _go.name = "TeamVSTeam";
        var pg = _go.GetComponentInChildren<TeamVSTeam>();
        return pg;
    }

    /// <summary>
    /// While positive, Update lowers this by one each second and shows it in destroyTimerLabel; at
    /// zero the whole screen is destroyed.
    /// </summary>
    public int destroyTimer;
    public UILabel destroyTimerLabel;

    void Start()
    {
        if (closeButton != null)
        {
            closeButton.Data = this;
            closeButton.OnClicked += onClose;
        }

        ProfileV0 profile = WizardManager.Current.Profile;

        GamePropertyV0 game = getGame();
        // Without a game, Start returns here, so only the close button gets wired and no profile
        // events are subscribed; the later unsubscribing in OnDestroy is then a harmless no-op.
        if (game == null)
        {
            Debug.LogError("no game selected");
            return;
        }

        if (raceButton != null)
        {
            raceButton.OnClicked += onRace;
        }

        // Unity's implicit bool check, false for an unassigned or destroyed component, so the
        // price label refresh only runs when the button exists.
        if (specialFuelButton)
        {
            specialFuelButton.OnClicked += onSpecialFuelBuy;
            onSpecialFuelChanged();
        }

        if (nitroButton)
        {
            nitroButton.OnClicked += onNitroBuy;
            onNitroChanged();
        }
        
        // The opponent must be known before the lineup is computed, because
        // RecalculateMyPlayingCars sizes the team from _enemy.PlayingCars.
        if (_enemy == null && game.CareerAI != null)
        {
            game.SetupCareerAI();
            _enemy = game.Profiles[0];
        }

        guiPlayType = profile.playType;
        // showMessage is false, so any shortfall is written to changeSelectionMessage instead of
        // opening a dialog, and the retry is scheduled through OnNotEnoughCrew.
        RecalculateMyPlayingCars(false);

        // The notice shows when the computed lineup leaves out the garage's primary car.
        if (guiPlayingCars != null && !guiPlayingCars.Contains(profile.Garage.PrimaryCar))
        {
            teamMessage.enabled = true;
            teamMessage.text = "Valid car with max CPI\nis selected for the event";
        }else
        {
            teamMessage.enabled = false;
        }


        // The lineup is already drawn by fillMyTeam inside the recalculation; fillAll adds the HUD
        // values, the avatar and the enemy panel.
        fillAll();

        // Every subscription here has a matching removal in OnDestroy; adding one without the
        // other leaves the profile calling a destroyed component.
        profile.OnFuelChanged += fillFuel;
        profile.OnMoneyChanged += fillMoney;
        profile.OnGemsChanged += fillGems;
        profile.OnXPChanged += fillLevel;
        profile.OnTrophyChanged += fillTrophy;

        profile.OnDriverLevelChanged += onDriverLevelChanged;

        profile.OnSpecialFuelChanged += this.onSpecialFuelChanged;
        profile.OnNitroChanged += this.onNitroChanged;

        if (vsAnimation)
        {
            vsAnimation.gameObject.SetActive(false);
        }

        topMenu = FindObjectOfType(typeof(top_menu_gui)) as top_menu_gui;
        if (topMenu)
        {
        }

        ChatGui chatGui = FindObjectOfType(typeof(ChatGui)) as ChatGui;
        if (chatGui)
        {
            chatGui.HideChat();
        }

        vsTexture.enabled = true;
        playSolo.OnClicked += onPlaySoloClicked;
        switchToAI.OnClicked += onSwitchToAIClicked;
        meAndAIButton.OnClicked += onMeAndAIClicked;

        fb_help_Nos.OnClicked += onFBHelpNos;

        // Each slot's car image carries its slot index as Data so onCarClicked knows which
        // position to replace. All three layouts reuse indices 0..n-1 because only one is active
        // at a time.
        for (int i = 0; i < this.myTeam1.slots.Length; i++)
        {
            Action action = this.myTeam1.slots[i].carImage.GetComponent<Action>();
            action.Data = i;
            action.OnClicked += this.onCarClicked;
        }

        for (int i = 0; i < this.myTeam2.slots.Length; i++)
        {
            Action action = this.myTeam2.slots[i].carImage.GetComponent<Action>();
            action.Data = i;
            action.OnClicked += this.onCarClicked;
        }

        for (int i = 0; i < this.myTeam3.slots.Length; i++)
        {
            Action action = this.myTeam3.slots[i].carImage.GetComponent<Action>();
            action.Data = i;
            action.OnClicked += this.onCarClicked;
        }
    }

    void fillFuel()
    {
        // Fuel as a fraction of the maximum, e.g. Fuel 30 and MaxFuel 40 give 0.75.
        fuel.sliderValue = (float)(WizardManager.Current.Profile.Fuel) / (float)(WizardManager.Current.Profile.MaxFuel);
    }

    void fillGems()
    {
        var profile = WizardManager.Current.Profile;
        // "N0" prints a whole number with culture group separators, e.g. 12345 as "12,345" in an
        // English culture.
        gems.text = profile.Gems.ToString("N0");
    }

    void fillTrophy()
    {
        var profile = WizardManager.Current.Profile;
        trophy.text = ((int)profile.Trophy).ToString("N0");
    }

    void fillLevel()
    {
        int level;
        int supXP;
        int supXPMax;
        // Splits total XP into a level and progress within it; the slider shows supXP / supXPMax,
        // e.g. 150 / 600 = 0.25.
        GameRules.Calc_Level_SupXP(WizardManager.Current.Profile.XP, out level, out supXP, out supXPMax);
        this.level.text = level.ToString();
        this.supXP.sliderValue = (float)supXP / (float)supXPMax;
    }

    void fillMoney()
    {
        var profile = WizardManager.Current.Profile;
        this.money.text = ((int)profile.Money).ToString("N0");
    }

    void fillAvatar()
    {
        WizardManager.Current.Profile.SetPhotoTo(myPhoto);
        this.myNameLabel.TextKey = WizardManager.Current.Profile.NickName;
    }

    void fillAll()
    {
        fillFuel();
        fillMoney();
        fillTrophy();
        fillGems();
        fillLevel();
        fillAvatar();
        fillAiInfo();
    }

    /// <summary>
    /// Removes each handler Start added to the profile; nothing is removed while WizardManager
    /// reports the application is quitting.
    /// </summary>
    void OnDestroy()
    {
        if (WizardManager.ApplicationIsQuiting) return;

        var profile = WizardManager.Current.Profile;
        profile.OnFuelChanged -= fillFuel;
        profile.OnMoneyChanged -= fillMoney;
        profile.OnGemsChanged -= fillGems;
        profile.OnXPChanged -= fillLevel;
        profile.OnTrophyChanged -= fillTrophy;

        profile.OnDriverLevelChanged -= onDriverLevelChanged;

        profile.OnSpecialFuelChanged -= this.onSpecialFuelChanged;
        profile.OnNitroChanged -= this.onNitroChanged;
    }

    /// <summary>
    /// Costs a fixed 5 gems for one unit. When short, the message's callback onGoldMessage has an
    /// empty body. On success the label refresh arrives through profile.OnSpecialFuelChanged.
    /// </summary>
    void onSpecialFuelBuy(Action self, object data)
    {
        var price = 5;
        if (WizardManager.Current.Profile.Gems < price)
        {
            GuiManager.ShowOKMessage(gameObject, "no gold", "you dont have enough gold", "ok", "onGoldMessage", string.Empty, string.Empty);
            return;
        }

        WizardManager.Current.BuySpecialFuel(1, DateTime.UtcNow, price);
    }


    /// <summary>
    /// Named by the "Buy" button of the dialog in onNitroBuy; it only closes the open message.
    /// </summary>
    void InAppBuy()
    {
        GuiManager.DestroyMessage();
    }

    /// <summary>
    /// When gems are short, the dialog text is built from the in-app product's gem amount and store
    /// price, with the price shown as "0" when the product lookup returns null. Otherwise one nitro
    /// is bought at profile.NitroPrice.
    /// </summary>
    void onNitroBuy(Action self, object data)
    {
        var profile = WizardManager.Current.Profile;
        if (profile.Gems < profile.NitroPrice)
        {
            string prod_id = "DRGold_50";
            int gemsToBuy = GoogleInAppManager.GetValueOfInApp(prod_id);
            string price_str = "0";
            GoogleSkuInfo prod = GoogleInAppManager.GetProductByID(prod_id);
            if (prod != null)
                price_str = prod.price;

            GuiManager.ShowMessageTwoButtons("Generic/dialogues/pr_manager",gameObject, "Not Enough Gold", "You need more Gold. Buy _s" + gemsToBuy.ToString() + "s_ Gold for _s" + price_str + "?s_",
                                                                        "Cancel", "Buy", string.Empty, "InAppBuy", string.Empty);
            return;
        }

        WizardManager.Current.BuyNitro(1, DateTime.UtcNow, profile.NitroPrice);
    }

    void onGoldMessage()
    {
    }

    void onSpecialFuelChanged()
    {
        utiles.findChildByName<UILabel>(specialFuelButton, "label").text = "x" + WizardManager.Current.Profile.SpecialFuel.ToString();
    }

    void onNitroChanged()
    {
        // Negative stock is clamped to 0, so the label never shows a negative count and the
        // disabled image is used at zero or below.
        double cur_nitro = WizardManager.Current.Profile.Nitro;
        if (cur_nitro < 0)
            cur_nitro = 0;

        utiles.findChildByName<UILabel>(nitroButton, "label").text = "x" + cur_nitro.ToString();
        if (cur_nitro <= 0)
        {
            utiles.findChildByName<UITextureDynamic>(this.nitroButton, "image").File = "team_creation/nitro_boost_disable";
        }
        else
        {
            utiles.findChildByName<UITextureDynamic>(this.nitroButton, "image").File = "team_creation/nitro_boost";
        }
    }

    void onDriverLevelChanged(object data)
    {
    }

    /// <summary>
    /// Restores the chat that Start hid, clears the current appointment and destroys the entire
    /// root hierarchy immediately. Only after that is OnCloseClicked invoked.
    /// </summary>
    public void onClose(Action self, object data)
    {
        ChatGui chatGui = FindObjectOfType(typeof(ChatGui)) as ChatGui;
        if (chatGui)
        {
            chatGui.ShowChat();
        }

        WizardManager.Current.Profile.CurrentAppointment = null;
        UnityEngine.Object.DestroyImmediate(gameObject.transform.root.gameObject, true);

        if (OnCloseClicked != null)
            OnCloseClicked(null, null);
    }

    /// <summary>
    /// True when any lineup car's Key equals the restriction key. Entries index Cars directly, so
    /// they must be real garage indices here.
    /// </summary>
    public bool IPlayWithCar(string category)
    {
        ProfileV0 profile = WizardManager.Current.Profile;

        for (int i = 0; i < guiPlayingCars.Count; i++)
        {
            CarV0 car = profile.Garage.Cars[guiPlayingCars[i]];
            if (car.Key == category)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Player-driven slots (-1) are skipped. A driver matches by substring of its category plus a
    /// minimum level, e.g. category "street_pro" at level 3 satisfies ("street", 2).
    /// </summary>
    public bool IPlayWithDriver(string category, int level)
    {
        ProfileV0 profile = WizardManager.Current.Profile;

        for (int i = 0; i < guiPlayingDrivers.Count; i++)
        {
            int index = guiPlayingDrivers[i];
            if (index == -1)
                continue;

            DriverItemV0 driver = profile.Garage.Drivers[index];
            if (driver.category.Contains(category) && driver.level >= level)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Checks run in this order and each failure shows a message and returns: resolve the game,
    /// fall back to the primary car, tier check in career, then car and driver restrictions. The
    /// last two apply only while WizardManager.enableLockEvents is set.
    /// </summary>
    void onRace(Action self, object data)
    {
        ProfileV0 profile = WizardManager.Current.Profile;
        GamePropertyV0 game = getGame();
        if (game == null)
        {
            Debug.LogError("no game selected");
            return;
        }

        int[] guiCars = null;
        int[] guiDrivers = null;

        // ToArray copies the lists, so later edits on this screen do not change the arrays handed
        // to WizardManager.
        if (guiPlayingCars != null && guiPlayingCars.Count > 0)
            guiCars = guiPlayingCars.ToArray();

        if (guiPlayingDrivers != null && guiPlayingDrivers.Count > 0)
            guiDrivers = guiPlayingDrivers.ToArray();

        // An empty lineup becomes the primary car alone, with guiDrivers possibly left null.
        if (guiCars == null || guiCars.Length == 0)
        {
            if (profile.Garage.PrimaryCar != -1)
            {
                guiCars = new int[1];
                guiCars[0] = profile.Garage.PrimaryCar;
            }
            else
            {
                GuiManager.ShowOKMessage(gameObject, "invalid team", "please check your car and drivers", "ok", string.Empty, string.Empty, string.Empty);
                return;
            }
        }

        int playHood = guiHood;
        // In career a car whose RequireHood exceeds the current tier is refused, e.g. guiHood 1
        // rejects a car with RequireHood 2, shown to the player as tier 3.
        if (game.Mode == GameMode.Career)
        {
            for (int i = 0; i < guiCars.Length; i++)
            {
                if (profile.Garage.Cars[guiCars[i]].RequireHood > playHood)
                {
                    GuiManager.ShowOKMessage(gameObject, "invalid car", "car " + profile.Garage.Cars[guiCars[i]].ReadableName + " is not valid for this tier \n please change this car", "ok", string.Empty, string.Empty, string.Empty);
                    return;
                }
            }
        }

        ProfileV0.Market.Item carRestriction = game.GetCarRestriction();
        if (carRestriction != null && WizardManager.enableLockEvents)
        {
            if (!IPlayWithCar(carRestriction.Key))
            {
                GuiManager.ShowOKMessage(gameObject, "restricted car", "you should play with _t " + carRestriction.Name + " t_ car click over car to change crew", "ok", string.Empty, string.Empty, string.Empty);
                return;
            }
        }

        ProfileV0.Market.Item driverRestriction = game.GetDriverRestriction();
        if (driverRestriction != null && WizardManager.enableLockEvents)
        {
            DriverItemV0 driver = (DriverItemV0)driverRestriction.Data;
            if (!IPlayWithDriver(driver.category, driverRestriction.Level))
            {
                GuiManager.ShowOKMessage(gameObject, "restricted driver", "you should play with _t " + driverRestriction.Name + " t_ of level _s " + driverRestriction.Level + " s_ driver, please select car with this driver", "ok", string.Empty, string.Empty, string.Empty);
                return;
            }
        }

        // An override game in FindMatch mode skips SetCurrentGame and the loading coroutine; the
        // match is started by WizardManager.StartMatch further down instead.
        if (overrideGame != null)
        {
            if (overrideGame.Mode != GameMode.FindMatch)
            {
                WizardManager.Current.SetCurrentGame(guiCars, guiDrivers, overrideGame, true, DateTime.UtcNow);
                StartCoroutine(this.onRace2(self, data));
            }
        }
        else
        {
            // Normal flow. 
            WizardManager.Current.SetCurrentGame(guiCars, guiDrivers, guiHood, guiGarage, guiGame, true, DateTime.UtcNow);
            StartCoroutine(this.onRace2(self, data));
        }

        if (topMenu)
        {
            topMenu.PlayFuelDrop();
        }

        fuelEmmiter.Play();
        // Previews the fuel left after the race, e.g. Fuel 30, consumption 5 and MaxFuel 40 give
        // 25 / 40 = 0.625; fillFuel overwrites it when the profile reports a fuel change.
        float fuelAfterConsume = (float)(profile.Fuel - game.FuelConsumption) / (float)profile.MaxFuel;
        fuel.sliderValue = fuelAfterConsume;

        // Disables the clicked button's collider so the race cannot be started a second time from
        // this screen.
        self.collider.enabled = false;

        if (game.Mode == GameMode.FindMatch)
        {
            WizardManager.StartMatch(profile.Name, game.MatchId, guiCars, guiDrivers, overrideGame);
        }

        // Any exception from stopping the recording is swallowed so it cannot interrupt the race
        // start.
        try
        {
            FBUploadImage.StopRecording();
        }
        catch { }
    }

    /// <summary>
    /// Each play-type button sets the type and recomputes with showMessage true, so once the
    /// tutorial is done a shortfall opens a dialog instead of updating the label.
    /// </summary>
    void onPlaySoloClicked(Action self, object data)
    {
        ProfileV0 profile = WizardManager.Current.Profile;
        this.guiPlayType = profile.playType = ProfileV0.PlayType.Solo;
        RecalculateMyPlayingCars(true);
    }

    void onSwitchToAIClicked(Action self, object data)
    {
        ProfileV0 profile = WizardManager.Current.Profile;
        this.guiPlayType = profile.playType = ProfileV0.PlayType.Crew;
        RecalculateMyPlayingCars(true);
    }

    void onMeAndAIClicked(Action self, object data)
    {
        ProfileV0 profile = WizardManager.Current.Profile;
        this.guiPlayType = profile.playType = ProfileV0.PlayType.WithCrew;
        RecalculateMyPlayingCars(true);
    }

    /// <summary>
    /// Waits 2 seconds of scaled game time before switching to the game loading screen.
    /// </summary>
    IEnumerator onRace2(Action self, object data)
    {
        float time = 2.0f;

        yield return new WaitForSeconds(time);
        LoadingGui.Load(LoadingGui.Type.GameLoading);
    }

    void unselectCurrentPage()
    {
    }

    void selectCurrentPage()
    {
    }

    /// <summary>
    /// Hides all three enemy layouts first, so an opponent without cars leaves the panel empty. The
    /// photo atlas depends on the game mode, and counts above three log an error.
    /// </summary>
    void fillAiInfo()
    {
        GamePropertyV0 game = getGame();
        if (game == null)
        {
            Debug.LogError("no game selected");
            return;
        }

        team_gui tgui = null;

        enemyTeam1.gameObject.SetActive(false);
        enemyTeam2.gameObject.SetActive(false);
        enemyTeam3.gameObject.SetActive(false);

        if (_enemy == null || _enemy.PlayingCars == null || _enemy.PlayingCars.Length == 0)
            return;

        if (enemyName)
            enemyName.text = _enemy.NickName;

        if (game.Mode == GameMode.Career)
        {
            this.enemyPhoto.atlasName = "telvabex_atlas";
        }
        else if (game.Mode == GameMode.FindMatch)
        {

            this.enemyPhoto.atlasName = "telvabex_atlas1";
        }

        _enemy.SetPhotoTo(this.enemyPhoto);
        this.enemyNameLabel.TextKey = _enemy.NickName;

        if (_enemy.PlayingCars.Length == 1)
        {
            tgui = this.enemyTeam1;
        }
        else if (_enemy.PlayingCars.Length == 2)
        {
            tgui = this.enemyTeam2;
        }
        else if (_enemy.PlayingCars.Length == 3)
        {
            tgui = this.enemyTeam3;
        }

        if (tgui == null)
        {
            Debug.LogError("Enemy Team is 0 or more than 3");
            return;
        }

        tgui.gameObject.SetActive(true);

        for (int i = 0; i < _enemy.PlayingCars.Length; ++i)
        {
            int carIndex = _enemy.PlayingCars[i];

            if (i >= tgui.slots.Length)
                break;

            team_slot slot = tgui.slots[i];

            // Enemy cars and drivers go through ToLastVersion before use; the tier label is
            // RequireHood + 1, so hood 0 shows "1".
            CarV0 playingCar = _enemy.Cars[carIndex].ToLastVersion();

            playingCar.SetCarImageTo(slot.carImage.renderer);
            slot.carCategory.text = playingCar.ReadableName;
            slot.cpiLabel.text = playingCar.GetTotalCPI().ToString("0");
            slot.tierLabel.text = (playingCar.RequireHood + 1).ToString();

            // Slots past the opponent's driver array keep only the car data. A -1 driver index is
            // logged and that slot's driver fields are left untouched.
            if (i >= _enemy.Drivers.Length)
                continue;

            int driverIndex = _enemy.PlayingDrivers[i];
            if (driverIndex == -1)
            {
                Debug.LogError("driverIndex is -1");
                continue;
            }

            DriverItemV0 driver = _enemy.Drivers[driverIndex].ToLastVersion();

            slot.driverCategory.text = driver.category;

            slot.driverImage.File = driver.GetIcon();
        }
    }

    /// <summary>
    /// Sizes the team to the opponent's car count, or 1 with no opponent, and returns true only
    /// when the lineup was accepted and drawn. On false the play type may have been lowered to Solo
    /// and a recalculation scheduled, e.g. an opponent with 3 cars while WithCrew finds only 2 cars
    /// switches to Solo, returns false and retries as Solo.
    /// </summary>
    public bool RecalculateMyPlayingCars(bool showMessage)
    {
        ProfileV0 profile = WizardManager.Current.Profile;

        int maxAiCarCount = 1;

        if (_enemy == null || _enemy.PlayingCars == null || _enemy.PlayingCars.Length == 0)
        {
            maxAiCarCount = 1;
        }
        else
        {
            maxAiCarCount = _enemy.PlayingCars.Length;
        }

        List<int> ExcludeCars;
        List<int> ExcludeDrivers;
        List<int> MarketRestriction;

        ExcludeCars = new List<int>();
        ExcludeDrivers = new List<int>();
        MarketRestriction = new List<int>();

        GamePropertyV0 game = getGame();

        // Market restriction keys split into cars, which are added to ExcludeCars, and drivers,
        // whose garage indices go to CalculatePlayingDrivers. ExcludeDrivers stays empty.
        if (game.MarketRestriction != null && game.MarketRestriction.Count > 0)
        {
            for (int mi = 0; mi < game.MarketRestriction.Count; mi++)
            {
                if (!profile.IsDriver(game.MarketRestriction[mi]))
                {

                    CarV0 car = profile.GetCarByKey(game.MarketRestriction[mi]);
                    int carIndex = profile.Garage.GetCarIndex(car);
                    if (car != null)
                    {
                        ExcludeCars.Add(carIndex);
                    }
                }
                else
                {
                    DriverItemV0 driverItem = profile.GetDriverByKey2(game.MarketRestriction[mi]);

                    if (driverItem != null)
                    {
                        int driverItemIndex = profile.Garage.GetIndexOfDriver2(driverItem);
                        MarketRestriction.Add(driverItemIndex);
                    }
                    else
                    {

                    }
                }
            }
        }

        guiPlayingCars = profile.CalculatePlayingCars(guiPlayType, ExcludeCars, ExcludeDrivers, guiHood);
        guiPlayingDrivers = profile.CalculatePlayingDrivers(guiPlayType, MarketRestriction, guiPlayingCars);

        // Cars beyond the driver count are dropped, e.g. 3 cars with 2 drivers removes the third
        // car.
        if (guiPlayingDrivers.Count < guiPlayingCars.Count)
        {
            guiPlayingCars.RemoveRange(guiPlayingDrivers.Count, guiPlayingCars.Count - guiPlayingDrivers.Count);
        }


        // Messages go to the on-screen label when showMessage is false or the tutorial is
        // unfinished, and to a dialog otherwise; the same test repeats for each shortfall below.
        bool bHasCompletedTutorial = (profile.CompletedTutorial >= profile.TotalTutorial);
        if (!showMessage || !bHasCompletedTutorial)
        {
            changeSelectionMessage.enabled = true;
        }
        else
        {
            changeSelectionMessage.enabled = false; ;
        }


        // With too few cars, Crew continues unchanged and WithCrew falls back to Solo. Any other
        // type fails only when there are no cars at all, and that dialog's OK closes the whole
        // screen.
        if (maxAiCarCount > guiPlayingCars.Count)
        {
            if (guiPlayType == ProfileV0.PlayType.Crew)
            {
            }
            else if (guiPlayType == ProfileV0.PlayType.WithCrew)
            {
                guiPlayType = profile.playType = ProfileV0.PlayType.Solo;

                string message1 = "You dont have enought valid cars to play [00ff00]WITH CREW";
                if (!showMessage || !bHasCompletedTutorial)
                {
                    changeSelectionMessage.text = message1;
                    OnNotEnoughCrew(null, showMessage);
                }
                else
                {
                    GuiManager.ShowOKMessage2("Not Enough Cars", message1, "OK", OnNotEnoughCrew, "Generic/dialogues/dialouge_03", "OKmessageButton", false, showMessage);
                }

                return false;
            }
            else
            {
                if (guiPlayingCars.Count == 0)
                {
                    string message2 = "You dont have any valid cars to play";

                    if (!showMessage || !bHasCompletedTutorial)
                    {
                        changeSelectionMessage.text = message2;
                        OnNotEnoughCrew(null, showMessage);
                    }
                    else
                    {
                        GuiManager.ShowOKMessage2("Not Enough Cars", message2, "OK", this.onClose, "Generic/dialogues/dialouge_03", "OKmessageButton", false, showMessage);
                    }

                    return false;
                }
            }
        }


        bool ok = true;
        // With too few drivers, Crew that still has some drivers clears ok and carries on with the
        // smaller team. Crew with none switches to Solo, shows the message and returns false, and
        // WithCrew always switches to Solo.
        if (maxAiCarCount > guiPlayingDrivers.Count)
        {
            if (guiPlayType == ProfileV0.PlayType.Crew)
            {
                if (guiPlayingDrivers.Count > 0)
                {
                    ok = false;
                }
                else
                {
                    guiPlayType = profile.playType = ProfileV0.PlayType.Solo;
                }

                if (ok)
                {
                    string message3 = "You dont have enought drivers to play [00ff00]CREW";

                    if (!showMessage || !bHasCompletedTutorial)
                    {
                        changeSelectionMessage.text = message3;
                        OnNotEnoughCrew(null, showMessage);
                    }
                    else
                    {
                        GuiManager.ShowOKMessage2("Not Enough Drivers", message3, "OK", OnNotEnoughCrew, "Generic/dialogues/dialouge_03", "OKmessageButton", false, showMessage);
                    }
                }

                if (ok)
                {
                    return false;
                }
            }
            else if (guiPlayType == ProfileV0.PlayType.WithCrew)
            {
                guiPlayType = profile.playType = ProfileV0.PlayType.Solo;
                string message4 = "You dont have any ai driver to play [00ff00]WITH CREW";
                if (!showMessage || !bHasCompletedTutorial)
                {
                    changeSelectionMessage.text = message4;
                    OnNotEnoughCrew(null, showMessage);
                }
                else
                {
                    GuiManager.ShowOKMessage2("Not Enough Drivers", message4, "OK", OnNotEnoughCrew, "Generic/dialogues/dialouge_03", "OKmessageButton", false, showMessage);
                }
                return false;
            }
        }

        // A one-car event whose first slot is the player cannot be WithCrew, so the type becomes
        // Solo.
        if (maxAiCarCount == 1 && guiPlayingDrivers != null && guiPlayingDrivers.Count > 0 && guiPlayingDrivers[0] == -1 && guiPlayType == ProfileV0.PlayType.WithCrew)
        {
            guiPlayType = profile.playType = ProfileV0.PlayType.Solo;
            string message5 = "You can not play [00ff00]WITH CREW. [ff0000]Only one player can play here";

            if (!showMessage || !bHasCompletedTutorial)
            {
                changeSelectionMessage.text = message5;
                OnNotEnoughCrew(null, showMessage);
            }
            else
            {
                GuiManager.ShowOKMessage2("Team Limit", message5, "OK", OnNotEnoughCrew, "Generic/dialogues/dialouge_03", "OKmessageButton", false, showMessage);
            }
            return false;
        }

        // Trims both lists from the end to the opponent's size, e.g. 3 cars against 1 keeps only
        // the first.
        while (guiPlayingCars.Count > maxAiCarCount)
        {
            guiPlayingCars.RemoveAt(guiPlayingCars.Count - 1);
        }

        while (guiPlayingDrivers.Count > maxAiCarCount)
        {
            guiPlayingDrivers.RemoveAt(guiPlayingDrivers.Count - 1);
        }

        fillMyTeam();
        return true;
    }

    /// <summary>
    /// data must be a bool; the direct calls above pass showMessage.
    /// </summary>
    void OnNotEnoughCrew(Action self, object data)
    {
        bool showMessage = (bool)data;
        StartCoroutine(_RecalculateMyPlayingCars(showMessage));
    }

    /// <summary>
    /// Defers the recalculation to the end of the frame instead of recursing inside the current
    /// call. The retry uses whatever play type is set by then.
    /// </summary>
    private IEnumerator _RecalculateMyPlayingCars(bool showMessage)
    {
        yield return new WaitForEndOfFrame();
        RecalculateMyPlayingCars(showMessage);
    }
    /// <summary>
    /// Lights the button for the current play type and activates the layout for 1, 2 or 3 cars. A
    /// -1 car shows an empty slot, and a missing or -1 driver shows the player's own driver item
    /// labelled "You".
    /// </summary>
    public void fillMyTeam()
    {
        ProfileV0 profile = WizardManager.Current.Profile;

        playSolo.IsActive = guiPlayType == ProfileV0.PlayType.Solo;
        switchToAI.IsActive = guiPlayType == ProfileV0.PlayType.Crew;
        meAndAIButton.IsActive = guiPlayType == ProfileV0.PlayType.WithCrew;


        team_gui tgui = null;

        this.myTeam1.gameObject.SetActive(false);
        this.myTeam2.gameObject.SetActive(false);
        this.myTeam3.gameObject.SetActive(false);
 
        this.fillAvatar();

        if (guiPlayingCars == null || guiPlayingCars.Count == 0)
        {
            return;
        }

        if (guiPlayingCars.Count == 1)
        {
            tgui = this.myTeam1;
        }
        else if (guiPlayingCars.Count == 2)
        {
            tgui = this.myTeam2;
        }

        if (guiPlayingCars.Count == 3)
        {
            tgui = this.myTeam3;
        }

        tgui.gameObject.SetActive(true);

        for (int i = 0; i < guiPlayingCars.Count; ++i)
        {
            team_slot slot = tgui.slots[i];
            int carIndex = guiPlayingCars[i];

            if (carIndex == -1)
            {
                slot.carCategory.enabled = false;
                slot.carImage.SetActive(false);
                slot.driverImage.File = "team_creation/driver_blank";
                slot.cpiLabel.text = "0";
                slot.tierLabel.text = string.Empty;
                continue;
            }

            CarV0 car = profile.Garage.Cars[carIndex];

            slot.carCategory.text = car.ReadableName;

            car.SetCarImageTo(slot.carImage.renderer);

            slot.cpiLabel.text = car.GetTotalCPI().ToString("0");
            slot.tierLabel.text = (car.RequireHood + 1).ToString();

            int driverIndex = -1;
            if (guiPlayingDrivers.Count > i)
            {
                driverIndex = guiPlayingDrivers[i];
            }

            if (driverIndex == -1)
            {
                slot.driverCategory.text = "You";
                slot.driverImage.enabled = true;
                slot.driverImage.File = profile.GetMeDriverItem().GetIcon();
            }
            else
            {
                DriverItemV0 driver = profile.Garage.Drivers[driverIndex];

                slot.driverCategory.text = driver.category;
                slot.driverImage.enabled = true;
                slot.driverImage.File = driver.GetIcon();
            }
        }
    }

    void onDriverDraged(Action self, object data, Vector2 drag)
    {

    }

    private float elapsed = 0f;
    /// <summary>
    /// Accumulates frame time and acts once per full second. Resetting elapsed to 0 drops the
    /// overshoot, e.g. frames summing to 1.03 s lose 0.03 s. At zero the screen root and any open
    /// "MyCars" picker are destroyed.
    /// </summary>
    void Update()
    {
        if (destroyTimer > 0)
        {
            elapsed += Time.deltaTime;
            if (elapsed >= 1f)
            {
                elapsed = 0f;
                destroyTimer--;
                if (!destroyTimerLabel.gameObject.activeSelf)
                {
                    destroyTimerLabel.gameObject.SetActive(true);
                }
                destroyTimerLabel.text = destroyTimer.ToString();

                if (destroyTimer <= 0)
                {
                    Destroy(this.gameObject.transform.root.gameObject);
                    var o = GameObject.Find("MyCars");
                    if (o)
                    {
                        Destroy(o);
                    }
                }
            }
            else
            {
            }
        }
    }

    /// <summary>
    /// data is a Vector2 whose x holds the chosen garage car index, and the picker's insertToSlot
    /// names the slot to replace.
    /// </summary>
    void onCarSelected(Action self, object data)
    {
        ProfileV0 profile = WizardManager.Current.Profile;

        Vector2 augmentedData = (Vector2)data;
        int index = (int)augmentedData.x;

        CarV0 car = profile.Garage.Cars[index];

        MyCars myCars = self.transform.root.GetComponent<MyCars>();

        if (guiPlayingCars != null)
        {
            if (myCars.insertToSlot < guiPlayingCars.Count)
            {
                guiPlayingCars[myCars.insertToSlot] = index;
                // In Solo and WithCrew the player drives the first car, so slot 0 gets driver -1.
                // Every other case keeps the car's own driver if it is not already in the lineup,
                // or else the first result of GetBestDrivers.
                if (myCars.insertToSlot == 0)
                {
                    if (guiPlayType == ProfileV0.PlayType.Solo || guiPlayType == ProfileV0.PlayType.WithCrew)
                    {
                        guiPlayingDrivers[myCars.insertToSlot] = -1;
                    }
                    else
                    {
                        if (car.DriverIndex != -1 && !guiPlayingDrivers.Contains(car.DriverIndex))
                        {
                            guiPlayingDrivers[myCars.insertToSlot] = car.DriverIndex;
                        }
                        else
                        {
                            // The slot is set to -1 before GetBestDrivers is called, so its old
                            // driver is no longer in the list passed in. With no result, the slot
                            // is removed from both lists and the team shrinks by one.
                            guiPlayingDrivers[myCars.insertToSlot] = -1;
                            List<int> driverIndexes = profile.GetBestDrivers(guiPlayingDrivers);
                            if (driverIndexes.Count > 0)
                            {
                                guiPlayingDrivers[myCars.insertToSlot] = driverIndexes[0];
                            }
                            else
                            {
                                guiPlayingCars.RemoveAt(myCars.insertToSlot);
                                guiPlayingDrivers.RemoveAt(myCars.insertToSlot);
                            }
                        }
                    }
                }
                else
                {
                    if (car.DriverIndex != -1 && !guiPlayingDrivers.Contains(car.DriverIndex))
                    {
                        guiPlayingDrivers[myCars.insertToSlot] = car.DriverIndex;
                    }
                    else
                    {
                        guiPlayingDrivers[myCars.insertToSlot] = -1;
                        List<int> driverIndexes = profile.GetBestDrivers(guiPlayingDrivers);
                        if (driverIndexes.Count > 0)
                        {
                            guiPlayingDrivers[myCars.insertToSlot] = driverIndexes[0];
                        }
                        else
                        {
                            guiPlayingCars.RemoveAt(myCars.insertToSlot);
                            guiPlayingDrivers.RemoveAt(myCars.insertToSlot);
                        }
                    }
                }
            }

        }

        // Redraws the team, then destroys the picker's whole hierarchy immediately.
        fillMyTeam();

        UnityEngine.Object.DestroyImmediate(self.transform.root.gameObject, true);
    }

    /// <summary>
    /// data is the slot index stored in Start. The picker gets the live guiPlayingCars list by
    /// reference as ExcludeCars, plus the tier in guiHood, and reports back through onCarSelected.
    /// </summary>
    void onCarClicked(Action self, object data)
    {
        int index = (int)data;

        GameObject go = (GameObject)Resources.Load("MyCars", typeof(GameObject));
        GameObject myGo = (GameObject)Instantiate(go);
        myGo.name = "MyCars";
        MyCars myCars = myGo.GetComponent<MyCars>();
        myCars.insertToSlot = index;

        myCars.OnCarSelected += this.onCarSelected;

        myCars.ExcludeCars = guiPlayingCars;

        myCars.ShowCarWithEmptyDriver = true;
        myCars.guiHood = guiHood;
    }

    /// <summary>
    /// Needs an internet connection. Without a Facebook login it asks first, and the dialog's
    /// buttons call CancelLogin or LoginNow by name.
    /// </summary>
    void onFBHelpNos(Action self, object data)
    {
        if (!TelvabexGUI.MainGui.CheckInternetConnection())
        {
            GuiManager.ShowOKMessage(gameObject, "No Internet", "Generic/dialogues/pr_manager", "Please connect to internet and try again", "Ok", string.Empty, string.Empty, string.Empty);
            return;
        }

        if (!FB.IsLoggedIn)
        {
            GuiManager.ShowMessageTwoButtons("Generic/dialogues/pr_manager", gameObject, "Login", "Login with your facebook account and earn extra rewards!", "Not now", "Sure!", "CancelLogin", "LoginNow", string.Empty);
        }
        else
        {
            FBNosHelp();
        }
    }

    /// <summary>
    /// Subscribes before starting the login so the status change is caught; the "Loading..."
    /// message is removed in OnFBLogInChanged.
    /// </summary>
    void LoginNow()
    {
        WizardManager.Current.Profile.OnFacebookLogInStatusChanged += OnFBLogInChanged;
        FacebookManager.Instance.LogIn();
        GuiManager.ShowMessage(this.gameObject, "Loading...");
    }

    void CancelLogin()
    {
        GuiManager.DestroyMessage();
    }

    /// <summary>
    /// Unsubscribes itself on the first status change, so each LoginNow gets one response.
    /// </summary>
    public void OnFBLogInChanged()
    {
        Debug.Log("FB nos help - Login call back recieved....");

        GuiManager.DestroyMessage();
        WizardManager.Current.Profile.OnFacebookLogInStatusChanged -= OnFBLogInChanged;
        if (FB.IsLoggedIn)
        {
            FBNosHelp();
        }
        else
        {
            Debug.Log(" TeamVsTeam Nos Help : Login Failed! ");
        }
    }

    List<string> selectedIds;
    /// <summary>
    /// With more than 50 friends, 50 are drawn at random and each pick is removed so none repeats;
    /// otherwise all are used. selectedIds stays in a field because the callback needs it.
    /// </summary>
    void FBNosHelp()
    {
        Debug.Log("FB nos help starting....");

        if (WizardManager.Current.Profile.FacebookFriends == null)
        {
            Debug.LogError("Facebook friends are null !!!");
            return;
        }

        selectedIds = new List<string>();
        List<string> fbIds = new List<string>();
        fbIds.AddRange(ProfileUtility.GetIds(WizardManager.Current.Profile.FacebookFriends));

        Debug.Log("FB ids " + fbIds.Count);

        if (fbIds.Count > 50)
        {
            for (int i = 0; i < 50; i++)
            {
                int randomIndex = UnityEngine.Random.Range(0, fbIds.Count - 1);
                string id = fbIds[randomIndex];
                selectedIds.Add(id);
                fbIds.RemoveAt(randomIndex);
            }
        }
        else
        {
            selectedIds.AddRange(fbIds);
        }
        FB.AppRequest("Need some NOS. Help me!", selectedIds.ToArray(), null, null, 100, string.Empty, "Request NOS", FBNosHelpCallBack);
    }

    /// <summary>
    /// The request counts as sent when the lowercased response text contains neither "error_code"
    /// nor the cancelled marker. Only then is the confirmation shown and the request recorded
    /// through WizardExtender.
    /// </summary>
    public void FBNosHelpCallBack(FBResult response)
    {
        if (!response.Text.ToLower().Contains("error_code") && !response.Text.ToLower().Contains("{\"cancelled\":true}"))
        {
            GuiManager.ShowOKMessage(gameObject, "Sent", "Generic/dialogues/pr_manager", "Your request has been sent!", "Ok", string.Empty, string.Empty, string.Empty);

            WizardExtender.RequestFriends(WizardManager.Current, FB.UserId, selectedIds.ToArray(), 6, "Need your help! Give it a Nos");
        }
    }
}
