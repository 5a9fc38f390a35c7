/*
 * Drives the main-menu top bar. It fills labels and sliders for level, money, gems, trophies,
 * fuel, car and player from WizardManager.Current.Profile, and its button handlers open market
 * tabs, the PDA, Facebook, deal and fuel dialogs. Start wires the button handlers and profile
 * events, fills everything once, restores or creates the timed car deal from PlayerPrefs keyed by
 * profile name, fetches inbox notifications and tops up a new player's starting resources.
 * OnDestroy removes the same profile subscriptions, so any profile handler added in Start needs a
 * matching removal there. Update runs about once a second to refresh the deal countdown and shield
 * timer, and the PDA badge combines unclaimed achievements, unseen defence battles and server
 * inbox notifications.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LorleMex;
using static LorleMex.Wizard;
using UnityEngine;

public class top_menu_gui : MonoBehaviour
{
    public GameObject mainMenuButtons;
    public GameObject marketButtons;
    public Action FeaturedButton;
    public Action CarButton;
    public Action GarageButton;
    public Action DriverButton;
    public Action BundleButton;
    public Action AddDriverButton;
    public Action DealBarButton;
    public Action ShowChatButton;
    /// <summary>
    /// Stays DateTime.MinValue when no end date is saved. That makes the age check in Start exceed
    /// three days, and Update then skips the deal countdown.
    /// </summary>
    private DateTime dealEndTime;
    public UILabel dealTimer;
    public GameObject dealCarImage;

    public MarketTabManager m;

    public UITextureDynamic flagPhoto;
    public UILabel level;
    public UISlider supXP;
    public UILabel money;
    public UILabel trophy;
    public UILabel gems;
    public UISlider fuel;
    public UILabel numOfWins;
    public UILabel numOfLosses;

    public UILabel carCountLabel;

    public UITextureDynamic photo;
    private UITextureDynamic leagueImage;
    private UISlider leagueProgress;

    public UILabel carnameLabel;
    public UILabel carCPILabel;
    public UILabel carTirLabel;

    private UILabelDynamic ShieldTimeLabel;

    private Action addFriend;

    private Transform shield;

    private Transform infoButton;

    public string FriendSelectorTitle = "Add Friends";
    public string FriendSelectorMessage = "Derp";
    public string FriendSelectorFilters = "[\"all\",\"app_users\",\"app_non_users\"]";
    public string FriendSelectorData = "{}";
    public string FriendSelectorExcludeIds = string.Empty;
    public string FriendSelectorMax = string.Empty;

    /// <summary>
    /// Percent threshold for showing the bundle bar after a deal ends. DealExpired compares it with
    /// Random.Range(0, 100), which yields 0 to 99. At 100 the bar is always shown, and at 0 only a
    /// roll of 0 shows it.
    /// </summary>
    private int BundleBarProbability = 100;

    private ParticleSystem fuelEmmiter;
    public AudioClip fuelConsuptionSound;

    public Action AddFuelButton;

    public Action AddShieldButton;

    public Action pdaButton;
    public PdaGUI pdaGui;

    public Action showCarsListButton;
    public Action showTeamsListButton;

    public UISlider FBProgress;
    public UISlider MarketProgress;

    /// <summary>
    /// Sums the market counts of cars, unique drivers, bundles, garage decorations and garages. The
    /// sum is cached in a static field, so it is computed once per run and shared by every
    /// instance. While the sum is zero, it is recomputed on each access.
    /// </summary>
    private float TotalItemsCount
    {
        get
        {
            if (totalItemsCount == 0)
            {
                ProfileV0 profile = WizardManager.Current.Profile;
                ProfileV0.Market market = WizardManager.Current.Profile.MarketPlace;
                int cars = profile.MarketPlace.GetItemsCountByCategory(ProfileV0.Market.Category.Car);
                int drivers = market.GetAllUniqueDrivers().Count;
                int bundles = profile.MarketPlace.GetItemsCountByCategory(ProfileV0.Market.Category.Bundle);
                int hoods = profile.MarketPlace.GetItemsCountByCategory(ProfileV0.Market.Category.GarageDecoration);
                int garages = profile.MarketPlace.GetItemsCountByCategory(ProfileV0.Market.Category.Garage);
                totalItemsCount = (cars + drivers + bundles + hoods + garages);
            }
            return totalItemsCount;
        }
    }
    private static float totalItemsCount = 0;

    /// <summary>
    /// Sets the market slider to the share of catalogue items the player owns. For example, 30
    /// unique items out of 120 gives 0.25.
    /// </summary>
    public void CalculateMarketProgress()
    {
        ProfileV0 profile = WizardManager.Current.Profile;
        float totalItems = TotalItemsCount;
        MarketProgress.sliderValue = (profile.UniqueItemsCount / totalItems);
    }

    /// <summary>
    /// Parameterless adapter for OnBattleLogsCountChanged. It passes a boxed 0 because
    /// updatePDANotifications returns early on null data.
    /// </summary>
    private void updatePDANotifications2()
    {
        updatePDANotifications(0);
    }
    /// <summary>
    /// Recomputes the PDA badge from unclaimed achievements, the revenge count and new defence
    /// battles. When data is a boxed int, that amount is added as well; any other non-null object
    /// adds nothing.
    /// </summary>
    public void updatePDANotifications(object data)
    {
        if (pdaButton == null || data == null)
        {
            return;
        }

        ProfileV0 profile = WizardManager.Current.Profile;

        int defenceCount = profile.GetDefenceBattleCount();
        int defenceMax = profile.BattleLogsNotificationsCount;
        // Defence battles not yet acknowledged; onOK and onViewReplay set the stored count to the
        // current one, bringing this back to zero. For example, 5 battles with 3 acknowledged
        // gives 2. A negative value lowers the badge total.
        int defenceResult = (defenceCount - defenceMax);

        int count = checkAchievementNotification() + checkRevengeNotification() + defenceResult;

        if (data.GetType() == typeof(int))
        {
            count += (int)data;
        }

        // A total of zero or less hides the badge and its label and resets the label text to 0.
        if (count <= 0)
        {
            utiles.enableChildrenByName(pdaButton.gameObject.transform, false, "notification");
            utiles.enableChildrenByName(pdaButton.gameObject.transform, false, "notificationLabel");
            utiles.findChildByName<UILabel>(pdaButton.gameObject, "notificationLabel").text = "0";
        }
        else
        {
            utiles.enableChildrenByName(pdaButton.gameObject.transform, true, "notification");
            utiles.enableChildrenByName(pdaButton.gameObject.transform, true, "notificationLabel");
            utiles.findChildByName<UILabel>(pdaButton.gameObject, "notificationLabel").text = count.ToString();

            // Toast notification if defence count changes
            if (defenceResult > 0)
            {
                // The attack dialog opens only when no object named messageTowButtons exists, so
                // repeated calls while one is up do not stack dialogs. Its OK and View callbacks
                // below both clear the unseen count.
                GameObject messageTwoButtons = GameObject.Find("messageTowButtons");
                if (messageTwoButtons == null)
                {
                    GuiManager.ShowMessageTwoButtons2("Attacked!!", "You have been attacked. Go to Inbox to view battle logs", "OK", "View", onOK, onViewReplay, "Generic/dialogues/pr_manager");
                }
            }
        }
    }

    /// <summary>
    /// OK on the attack dialog: destroys the whole dialog hierarchy at once, then marks all current
    /// defence battles as seen.
    /// </summary>
    void onOK(Action self, object data)
    {
        DestroyImmediate(self.transform.root.gameObject);
        var profile = WizardManager.Current.Profile;
        profile.BattleLogsNotificationsCount = profile.GetDefenceBattleCount();
    }

    /// <summary>
    /// View on the attack dialog: starts a replay of the latest defence log on WizardManager's
    /// coroutine runner. A missing log or a MatchId of -1 only logs an error, and the battles are
    /// marked seen either way.
    /// </summary>
    void onViewReplay(Action self, object data)
    {
        ProfileV0 profile = WizardManager.Current.Profile;

        var attack = profile.GetLastDefenceLog();
        if (attack == null || attack.MatchId == -1)
        {
            Debug.LogError("last defence log is null");
        }
        else
        {
            WizardManager.Instance.StartCoroutine(WizardManager.Instance.replay(attack.MatchId));
        }

        profile.BattleLogsNotificationsCount = profile.GetDefenceBattleCount();
    }

    /// <summary>
    /// Counts achievements whose Count reached CountToDo but are not yet claimed. For example,
    /// three finished achievements with one claimed give 2.
    /// </summary>
    public int checkAchievementNotification()
    {
        int count = 0;
        for (int i = 0; i < WizardManager.Current.Profile.Achievements.Count; i++)
        {
            LorleMex.Achievement achievement = WizardManager.Current.Profile.Achievements[i];
            if (achievement.Count >= achievement.CountToDo)
            {
                if (!achievement.Claimed)
                {
                    count++;
                }
            }
        }
        return count;
    }

    int checkRevengeNotification()
    {
        return 0;
    }

    /// <summary>
    /// Button handlers are attached first, and each button and child lookup is used without a null
    /// check. infoButton, shield and addFriend are searched for only when not already assigned.
    /// </summary>
    void Start()
    {
        FeaturedButton.OnClicked += OnFeaturedButtonClicked;
        CarButton.OnClicked += OnCarButtonClicked;
        GarageButton.OnClicked += OnGarageButtonClicked;
        DriverButton.OnClicked += OnDriverButtonClicked;
        BundleButton.OnClicked += OnBundleButtonClicked;
        AddFuelButton.OnClicked += OnAddFuelClicked;
        AddShieldButton.OnClicked += onAddShieldClicked;
        pdaButton.OnClicked += onPdaClicked;
        AddDriverButton.OnClicked += onAddDriverClicked;
        DealBarButton.OnClicked += onDealBarClicked;
        ShowChatButton.OnClicked += onShowChatClicked;

        // The deal bar and bundle bar start hidden; the deal logic below turns one of them back
        // on.
        DealBarButton.gameObject.SetActive(false);
        utiles.findChildByName<BundleBar>(gameObject, "bundleBar").gameObject.SetActive(false);

        fuelEmmiter = utiles.findChildByName<ParticleSystem>(gameObject, "fuelEmmiter");

        leagueImage = utiles.findChildByName<UITextureDynamic>(gameObject, "leagueImage");
        leagueProgress = utiles.findChildByName<UISlider>(gameObject, "leagueProgress");

        if (infoButton == null)
        {
            infoButton = utiles.findChildByName<Transform>(gameObject, "infoButton");
        }

        if (shield == null)
        {
            shield = utiles.findChildByName<Transform>(gameObject, "shield");
        }

        ShieldTimeLabel = utiles.findChildByName<UILabelDynamic>(this, "ShieldTimeLeft");

        if (addFriend == null)
        {
            addFriend = utiles.findChildByName<Action>(gameObject, "addFriend");
        }
        addFriend.OnClicked += HandleAddFriendOnClicked;

        UpdateFacebookInviteNotification();

        OnGarageDecore();
        OnGarageUpgrade();

        CalculateMarketProgress();

        var profile = WizardManager.Current.Profile;

        // Fills every display once, then again after each diff applied by WizardManager.Current.
        // The individual profile events below refresh single fields.
        fillAll();
        WizardManager.Current.OnApplyDiff += fillAll;

        profile.OnMoneyChanged += fillMoney;
        profile.OnXPChanged += fillLevel;
        profile.OnTrophyChanged += fillTrophy;
        profile.OnGemsChanged += fillGems;
        profile.OnFuelChanged += fillFuel;
        profile.OnDriverCountChanged += fillDriverCount;
        profile.OnCarCountChanged += fillCarCount;

        profile.OnGarageDecorationChanged += OnGarageDecore;
        profile.OnGarageDecorationLevelChanged += OnGarageDecore;
        profile.OnGarageUpgrade += OnGarageUpgrade;


        profile.OnNameChanged += fillName;
        profile.OnAvatarChanged += fillAvatar;
        profile.OnFacebookImageChanged += onFbImageChanged;
        profile.OnCountryChanged += fillCountry;

        profile.OnBuyHood += OnBuyHoodCallBack;

        profile.OnPrimaryCarChanged += fillCar;

        profile.OnCarEngineChanged += upgradeChanged;
        profile.OnCarExhaustChanged += upgradeChanged;
        profile.OnCarBrakeChanged += upgradeChanged;
        profile.OnCarNosChanged += upgradeChanged;
        profile.OnCarWheelChanged += upgradeChanged;
        profile.OnCarTransmissionChanged += upgradeChanged;

        profile.OnAchievmentCompleted += updatePDANotifications;

        profile.OnBattleLogsCountChanged += updatePDANotifications2;

        // Deal state is stored per profile name: the end date as text, the deal's market key, and
        // a purchased flag that defaults to 0.
        string dealEndDate = PlayerPrefs.GetString(WizardManager.Current.Profile.Name + "_DealEndDate", string.Empty);
        string dealCarString = PlayerPrefs.GetString(WizardManager.Current.Profile.Name + "_DealCar", string.Empty);
        int dealPurshased = PlayerPrefs.GetInt(WizardManager.Current.Profile.Name + "_dealPurshased");

        if (!string.IsNullOrEmpty(dealEndDate))
        {
            dealEndTime = Convert.ToDateTime(dealEndDate);
        }

        // A new 72-hour deal is created only when the previous one ended more than three days ago
        // and today is day 1-5, 15-20 or 29-31 of the month. For example, a deal that ended on the
        // 10th gives a new deal on the 15th. With no saved date, the difference from MinValue is
        // far above three days.
        TimeSpan t = DateTime.Now - dealEndTime;

        if (t.TotalDays > 3 && ((DateTime.Now.Day >= 1 && DateTime.Now.Day <= 5) || (DateTime.Now.Day >= 29 && DateTime.Now.Day <= 31) || (DateTime.Now.Day >= 15 && DateTime.Now.Day <= 20)))
        {
            dealEndTime = DateTime.Now.AddHours(72);
            dealCarString = DealGui.CreateDeal(dealEndTime);

            dealEndDate = dealEndTime.ToString();
            Debug.Log("new deal is created");
        }

        // No deal key means no deal to show, so the expiry path runs and may show the bundle bar
        // instead.
        if (string.IsNullOrEmpty(dealCarString))
        {
            DealExpired();
        }
        else
        {
            // The CreateCopy result gets its body colours replaced with one entry holding the
            // car's default colour key. It is then rendered onto the carmesh child of
            // dealCarImage, and the deal key is stored on the profile.
            LorleMex.ProfileV0.Market.Item dealCar = WizardManager.Current.Profile.MarketPlace.GetItem(dealCarString);
            dealCar = dealCar.CreateCopy();
            WizardManager.Current.Profile.CurrentMarketDealKey = dealCarString;
            LorleMex.CarV0 dealCarV0 = dealCar.Data as LorleMex.CarV0;
            dealCarV0.BodyColors = new List<LorleMex.ColorItem>();
            dealCarV0.BodyColors.Add(new ColorItem { Key = dealCarV0.DefaultColorKey });
            dealCarV0.SetCarImageTo(utiles.findChildByName<Renderer>(dealCarImage, "carmesh"));
            DealBarButton.gameObject.SetActive(true);
        }

        // A purchased deal is expired even if it was just shown. This hides the bar and clears the
        // stored key and flag.
        if (dealPurshased == 1)
        {
            DealExpired();
        }

        StartCoroutine(LoadInboxNotificationCountServer());

        // A boxed 0 computes the badge with no extra inbox amount before the server reply arrives.
        updatePDANotifications(0);


        // Starter top-up once the tutorial counter reaches 3, applied when the garage lacks a car
        // or a driver. Money and gems are raised to WizardManager's tutorial amounts and nitro to
        // 100. For example, money 300 with TutorialMoney 1000 adds 700. The summed differences go
        // through a single IncreaseTutorial call.
        if (profile.CompletedTutorial >= 3)
        {
            double money = 0;
            int gems = 0;
            double nitro = 0;

            if (profile.Garage.Cars.Count == 0 || profile.Garage.Drivers.Count == 0)
            {
                if (profile.Money < WizardManager.Instance.TutorialMoney)
                {
                    money += (WizardManager.Instance.TutorialMoney - profile.Money);
                }
            }

            if (profile.Garage.Cars.Count == 0 || profile.Garage.Drivers.Count == 0)
            {
                if (profile.Gems < WizardManager.Instance.TutorialGems)
                {
                    gems += (WizardManager.Instance.TutorialGems - profile.Gems);
                }
            }

            if (profile.Garage.Cars.Count == 0 || profile.Garage.Drivers.Count == 0)
            {
                if (profile.Nitro < 100)
                {
                    nitro += 100 - profile.Nitro;
                }
            }


            if (money > 0 || gems > 0 || nitro > 0)
            {
                WizardManager.Current.IncreaseTutorial(0, money, gems, nitro);
            }

            // When no car or no driver is owned, a fixed market car or driver is bought with
            // BuyItem(item, false). A delivery is then created at the current UTC time with that
            // item's GoldForDelivery.
            if (profile.Garage.Cars.Count == 0)
            {
                ProfileV0.Market.Item giftCar = profile.MarketPlace.GetItem("FJCruiser");
                WizardManager.Current.BuyItem(giftCar, false);
                WizardManager.Current.Delivery(V0_Delivery.ItemType.Car, 0, giftCar.GoldForDelivery, DateTime.UtcNow);
            }

            if (profile.Garage.Drivers.Count == 0)
            {
                ProfileV0.Market.Item giftDriver = profile.MarketPlace.GetItem("Sniper_1");
                WizardManager.Current.BuyItem(giftDriver, false);
                WizardManager.Current.Delivery(V0_Delivery.ItemType.Driver, 0, giftDriver.GoldForDelivery, DateTime.UtcNow);
            }

        }

    }

    /// <summary>
    /// Ends the current deal: hides the deal bar, clears the stored deal key and purchased flag and
    /// the profile's CurrentMarketDealKey, then rolls whether to show the bundle bar. The saved end
    /// date is left as is, so the three-day check in Start still measures from it.
    /// </summary>
    public void DealExpired()
    {
        DealBarButton.gameObject.SetActive(false);
        PlayerPrefs.SetString(WizardManager.Current.Profile.Name + "_DealCar", string.Empty);
        PlayerPrefs.SetInt(WizardManager.Current.Profile.Name + "_dealPurshased", 0);
        WizardManager.Current.Profile.CurrentMarketDealKey = string.Empty;

        int modulus = UnityEngine.Random.Range(0, 100);
        if (modulus <= BundleBarProbability)
        {
            utiles.findChildByName<BundleBar>(gameObject, "bundleBar").gameObject.SetActive(true);
        }
        else
        {
            utiles.findChildByName<BundleBar>(gameObject, "bundleBar").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Purchase callback for a hood. data must be a boxed int index, which is unlocked in the main
    /// GUI before the locked-hood panel is hidden.
    /// </summary>
    private void OnBuyHoodCallBack(object data)
    {
        Debug.Log("InApp Call Back topMenu : " + data.ToString());
        int itemIndex = (int)data;
        TelvabexGUI.MainGui.UnlockHood(itemIndex);
        TelvabexGUI.MainGui.lockedHoodGui.SetActive(false);
    }

    /// <summary>
    /// Fetches notifications from the profile server and counts those whose ID is above the last ID
    /// saved for this profile. The running count is pushed into the badge after each new one.
    /// Because the threshold rises to the highest ID seen so far, an out-of-order ID counts only if
    /// it exceeds all earlier ones. For example, saved 10 with IDs 12, 11, 13 gives a count of 2.
    /// </summary>
    public IEnumerator LoadInboxNotificationCountServer()
    {
        int lastNotificationID = PlayerPrefs.GetInt(WizardManager.Current.Profile.Name + "_LastInboxNotificationID", 0);
        int NotificationCount = 0;

        var www = new WWW(Config.ProfileServerUrl + "/Api/GetNotifications");
        yield return www;

        // Transport errors and reply-level errors are handled separately. A non-numeric ID or bad
        // JSON throws inside the try, which logs the message with the raw reply and ends the
        // coroutine.
        if (www.error == null)
        {
            try
            {
                NotificationsReply reply = LitJson.JsonMapper.ToObject<NotificationsReply>(www.text);
                if (reply.error == null)
                {
                    foreach (NotificationReply notifReply in reply.notifications)
                    {
                        if (int.Parse(notifReply.ID) > lastNotificationID)
                        {
                            NotificationCount++;
                            updatePDANotifications(NotificationCount);
                        }
                        lastNotificationID = Mathf.Max(lastNotificationID, int.Parse(notifReply.ID));
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message + "request result is : " + www.text);
                yield break;
            }

        }
        else
        {
            Debug.LogError(www.error);
        }
    }

    /// <summary>
    /// Closes the garage drivers and mechanic panels if they are showing. The same close step opens
    /// most click handlers below.
    /// </summary>
    public void onShowTeamsListClicked(Action self, object data)
    {
        TelvabexGuiObj agl = TelvabexGUI.MainGui;
        if (agl)
        {
            if (agl.GarageDrivers.gameObject.activeSelf)
            {
                agl.GarageDrivers.HideAll();
            }
            if (agl.MechanicGui.gameObject.activeSelf)
            {
                agl.MechanicGui.HideAll();
            }
        }
    }

    /// <summary>
    /// Sets the Facebook slider to the share of friends who are game players, e.g. 4 of 20 friends
    /// gives 0.2. With no friends it is set to 0 instead of dividing.
    /// </summary>
    public void UpdateFacebookInviteNotification()
    {
        if (addFriend == null)
        {
            return;
        }

        if (WizardManager.Current.Profile.FacebookFriends.Count > 0)
        {
            float inviteFriendValue = (float)WizardManager.Current.Profile.FacebookGamePlayers.Count / (float)WizardManager.Current.Profile.FacebookFriends.Count;
            FBProgress.sliderValue = inviteFriendValue;
        }
        else
        {
            FBProgress.sliderValue = 0;
        }
    }

    private void onAddDriverClicked(Action self, object data)
    {
        TelvabexGUI.MainGui.onMarketClicked(null, "drivers");
    }

    /// <summary>
    /// Closes the garage panels, instantiates the DealGui resource under the same name and hides
    /// the deal bar. Start is the only code shown that turns the bar back on.
    /// </summary>
    private void onDealBarClicked(Action self, object data)
    {
        TelvabexGuiObj agl = TelvabexGUI.MainGui;
        if (agl)
        {
            if (agl.GarageDrivers.gameObject.activeSelf)
            {
                agl.GarageDrivers.HideAll();
            }
            if (agl.MechanicGui.gameObject.activeSelf)
            {
                agl.MechanicGui.HideAll();
            }
        }
        GameObject DealGui = (GameObject)Resources.Load("DealGui", typeof(GameObject));
        GameObject dealGUi = (GameObject)Instantiate(DealGui);
        dealGUi.name = "DealGui";

        DealBarButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Forwards to ChatGui's slider click handler with null arguments; a ChatGui must exist in the
    /// scene.
    /// </summary>
    private void onShowChatClicked(Action self, object data)
    {
        Debug.Log("onShowChatClicked");
        ChatGui chat = FindObjectOfType<ChatGui>();
        chat.HandleSliderOnClicked(null, null);
    }

    void OnShowNotificationsClicked(Action self, object data)
    {
    }

    /// <summary>
    /// Clears the garage panels and destroys any AppointmentSystem in the scene. cameraRotate, when
    /// set, disables other views for pdaGui, and then pdaGui is shown.
    /// </summary>
    public void onPdaClicked(Action self, object data)
    {
        TelvabexGuiObj agl = TelvabexGUI.MainGui;
        if (agl)
        {
            if (agl.GarageDrivers.gameObject.activeSelf)
            {
                agl.GarageDrivers.HideAll();
            }
            if (agl.MechanicGui.isShowing)
            {
                agl.MechanicGui.HideAll();
            }
        }

        AppointmentSystem asys = FindObjectOfType(typeof(AppointmentSystem)) as AppointmentSystem;
        if (asys != null)
        {
            Destroy(asys.gameObject);
        }


        if (TelvabexGUI.MainGui.cameraRotate != null)
        {
            TelvabexGUI.MainGui.cameraRotate.DisableAll(pdaGui);
        }
        pdaGui.Show();
    }

    /// <summary>
    /// Opens the Facebook window on the named tab. HandleAddFriendOnClicked casts data to string,
    /// so only null or a string may be passed.
    /// </summary>
    public void ShowFBGui(string defaultTab)
    {
        HandleAddFriendOnClicked(null, defaultTab);
    }

    private void HandleAddFriendOnClicked(Action self, object data)
    {
        TelvabexGuiObj agl = TelvabexGUI.MainGui;
        if (agl)
        {
            if (agl.GarageDrivers.gameObject.activeSelf)
            {
                agl.GarageDrivers.HideAll();
            }
            if (agl.MechanicGui.gameObject.activeSelf)
            {
                agl.MechanicGui.HideAll();
            }
        }

        // Scenes whose name contains _IPhone load the FBGUI_IPhone prefab instead. The instance is
        // renamed to the prefab name, dropping the (Clone) suffix Unity adds.
        string FBGuiPrefab = "FBGUI";
        if (Application.loadedLevelName.Contains("_IPhone"))
        {
            FBGuiPrefab = "FBGUI_IPhone";
        }
        GameObject FBGui = Resources.Load(FBGuiPrefab) as GameObject;
        GameObject fb = Instantiate(FBGui) as GameObject;
        fb.name = FBGuiPrefab;

        var gui = fb.GetComponent<FBGUI>();

        // Null or empty selects the invite tab; an unknown name leaves DefaultTab as set on the
        // prefab.
        string defaulttab = (string)data;
        if (string.IsNullOrEmpty(defaulttab))
        {
            gui.DefaultTab = gui.InviteButton;
        }
        else
        {
            if (defaulttab.Equals("InviteButton"))
            {
                gui.DefaultTab = gui.InviteButton;
            }
            else if (defaulttab.Equals("ChallengeButton"))
            {
                gui.DefaultTab = gui.ChallengeButton;
            }
            else if (defaulttab.Equals("GiftButton"))
            {
                gui.DefaultTab = gui.GiftButton;
            }
            else if (defaulttab.Equals("FriendsLogButton"))
            {
                gui.DefaultTab = gui.FriendsLogButton;
            }
            else if (defaulttab.Equals("RecieveGiftButton"))
            {
                gui.DefaultTab = gui.RecieveGiftButton;
            }
        }

        if (TelvabexGUI.MainGui.cameraRotate != null)
        {
            TelvabexGUI.MainGui.cameraRotate.DisableAll(gui);
        }
    }

    /// <summary>
    /// Logs the login state and user id, then calls WizardManager.DoSync.
    /// </summary>
    private void AuthCallback(FBResult result)
    {
        Debug.Log("FB.IsLoggedIn = " + FB.IsLoggedIn);
        Debug.Log("FB.UserId = " + FB.UserId);

        WizardManager.DoSync();
    }

    #region AddFuel

    /// <summary>
    /// Wait choice: reschedules the refill notification for when the tank will be full, then closes
    /// the dialog. Time left is one heal period minus the time since the last heal, plus one period
    /// per further missing unit. FuelHealTime is in minutes, since it is multiplied by 60 and
    /// compared with seconds. For example, FuelHealTime 10, fuel 2 of 5 and 240 s since the last
    /// heal give 600 − 240 + 2 × 600 = 1560 s.
    /// </summary>
    private void WaitFuel(Action self, object data)
    {
        ProfileV0 profile = WizardManager.Current.Profile;

        TimeSpan ts = DateTime.UtcNow.Subtract(profile.LastHealFuelDate);

        var x = profile.MaxFuel - profile.Fuel;

        int numberOfPenalities = (int)x;
        double value = profile.FuelHealTime * 60d - ts.TotalSeconds + (numberOfPenalities - 1) * profile.FuelHealTime * 60d;

        var remain = new TimeSpan(0, 0, (int)value);

        NotificationManager.CancelNotification(NotificationManager.NotificationType.Refill, null);
        NotificationManager.ScheduleNotification(NotificationManager.NotificationType.Refill, null, DateTime.Now.AddHours(remain.TotalHours));

        Destroy(self.transform.root.gameObject);
    }
    /// <summary>
    /// Fill-now choice costs one gem per missing fuel unit, e.g. fuel 2 of 5 costs 3. With enough
    /// gems, fuel is healed and the pending refill notification cancelled. Otherwise a Cancel/Shop
    /// dialog is shown with this gameObject and the name Shop, matching the Shop method below. The
    /// fuel dialog closes in both cases.
    /// </summary>
    private void DeliverFuelNow(Action self, object data)
    {
        int totalHours = (int)(WizardManager.Current.Profile.MaxFuel - WizardManager.Current.Profile.Fuel);

        if (WizardManager.Current.Profile.Gems >= totalHours)
        {
            WizardManager.Current.HealFuel(totalHours, DateTime.UtcNow, totalHours, "Heal Fuel Amount  : ");
            Destroy(self.transform.root.gameObject);
            NotificationManager.CancelNotification(NotificationManager.NotificationType.Refill, null);
        }
        else
        {
            GuiManager.ShowMessageTwoButtons(
                "Generic/dialogues/pr_manager", gameObject,
                "Not Enough Gold",
                "You don't have enough gold to deliver this upgrade.\nWould you like to buy some?",
                "Cancel", "Shop", string.Empty,
                "Shop", string.Empty);
            Destroy(self.transform.root.gameObject);
        }
    }

    void Shop()
    {
        TelvabexGUI.MainGui.shopButton.OnClick();
    }

    /// <summary>
    /// Watch choice: requests a fuel reward video from AdManager and closes the dialog without
    /// waiting for a result.
    /// </summary>
    private void WatchVideo(Action self, object data)
    {
        AdManager.ShowVideoAd(V0_WatchVideoReward.VideoRewardType.Fuel);

        Destroy(self.transform.root.gameObject);
    }

    /// <summary>
    /// Closes open garage panels through their own exit and close buttons. It then either reports a
    /// full tank or opens the three-choice refill dialog with the time left and the gem cost.
    /// </summary>
    public void OnAddFuelClicked(Action self, object data)
    {
        TelvabexGuiObj agl = TelvabexGUI.MainGui;
        if (agl)
        {
            if (agl.GarageDrivers.gameObject.activeSelf)
            {
                agl.GarageDrivers.exitButton.OnClick();
            }
            if (agl.MechanicGui.gameObject.activeSelf)
            {
                agl.MechanicGui.closeButton.OnClick();
            }
        }

        ProfileV0 profile = WizardManager.Current.Profile;

        if (profile.Fuel >= profile.MaxFuel)
        {
            GuiManager.ShowOKMessage(gameObject, "fuel is full", "Generic/dialogues/pr_manager", "your fuel is full", "ok", "", "", "");
            OnFuelChange(1.0f);
        }
        else
        {
            TimeSpan ts = DateTime.UtcNow.Subtract(profile.LastHealFuelDate);

            // Same time-left formula as WaitFuel. The gem cost truncates missing fuel, so 2.5
            // missing units cost 2.
            var x = profile.MaxFuel - profile.Fuel;

            int numberOfPenalities = (int)x;
            double value = profile.FuelHealTime * 60d - ts.TotalSeconds + (numberOfPenalities - 1) * profile.FuelHealTime * 60d;

            var remain = new TimeSpan(0, 0, (int)value);

            GuiManager.ShowDeliveryVideoMessage(
                gameObject,
                "Fuel", "Mechanic", "Generic/dialogues/dialouge_03",
                "Your tank will refill in:", remain, "Wait", WaitFuel,
                "Or, pay gold to deliver now:", numberOfPenalities.ToString(), "Fill Now", DeliverFuelNow,
                "Or, watch video to refill tank for free:", "1", "Watch", WatchVideo);
        }
    }

    #endregion

    #region Shield

    /// <summary>
    /// Also reached by name, since the string showShieldMenu is passed to the confirm dialog in
    /// onAddShieldClicked.
    /// </summary>
    private void showShieldMenu()
    {
        TelvabexGUI.MainGui.onMarketClicked(null, "shield");
    }

    private void onAddShieldClicked(Action self, object data)
    {
        TelvabexGuiObj agl = TelvabexGUI.MainGui;
        if (agl)
        {
            if (agl.GarageDrivers.gameObject.activeSelf)
            {
                agl.GarageDrivers.HideAll();
            }
            if (agl.MechanicGui.gameObject.activeSelf)
            {
                agl.MechanicGui.HideAll();
            }
        }

        ProfileV0 profile = WizardManager.Current.Profile;

        // An expired shield goes straight to the shield market; an active one asks for
        // confirmation first.
        if (profile.ShieldExpireAt < DateTime.UtcNow)
        {
            showShieldMenu();
        }
        else
        {
            GuiManager.ShowMessageTwoButtons(
                "Generic/dialogues/pr_manager", gameObject,
                "shield",
                "You already have shield. Are you sure you want to add one more?",
                "yes", "no",
                "showShieldMenu", string.Empty, string.Empty);
        }
    }

    #endregion

    /// <summary>
    /// Skips cleanup while the application is quitting. Otherwise it removes every profile
    /// subscription added in Start, so the destroyed component is no longer called.
    /// </summary>
    void OnDestroy()
    {
        if (WizardManager.ApplicationIsQuiting)
        {
            return;
        }
        WizardManager.Current.OnApplyDiff -= fillAll;

        ProfileV0 profile = WizardManager.Current.Profile;

        profile.OnMoneyChanged -= fillMoney;
        profile.OnXPChanged -= fillLevel;
        profile.OnTrophyChanged -= fillTrophy;
        profile.OnGemsChanged -= fillGems;
        profile.OnFuelChanged -= fillFuel;
        profile.OnDriverCountChanged -= fillDriverCount;
        profile.OnCarCountChanged -= fillCarCount;

        profile.OnGarageDecorationChanged -= OnGarageDecore;
        profile.OnGarageDecorationLevelChanged -= OnGarageDecore;
        profile.OnGarageUpgrade -= OnGarageUpgrade;


        profile.OnNameChanged -= fillName;
        profile.OnAvatarChanged -= fillAvatar;
        profile.OnFacebookImageChanged -= onFbImageChanged;
        profile.OnCountryChanged -= fillCountry;

        profile.OnBuyHood -= OnBuyHoodCallBack;

        profile.OnPrimaryCarChanged -= fillCar;

        profile.OnAchievmentCompleted -= updatePDANotifications;

        profile.OnBattleLogsCountChanged -= updatePDANotifications2;

        profile.OnCarEngineChanged -= upgradeChanged;
        profile.OnCarExhaustChanged -= upgradeChanged;
        profile.OnCarBrakeChanged -= upgradeChanged;
        profile.OnCarNosChanged -= upgradeChanged;
        profile.OnCarWheelChanged -= upgradeChanged;
        profile.OnCarTransmissionChanged -= upgradeChanged;
    }

    /// <summary>
    /// Starts above the one-second threshold so the first Update refreshes the timers at once.
    /// After that the body runs once more than a second has built up, and the counter then resets
    /// to zero.
    /// </summary>
    float elapsed = 2.0f;
    void Update()
    {
        elapsed += Time.deltaTime;
        if (elapsed > 1) elapsed = 0;
        else return;

        if (dealEndTime >= DateTime.Now)
        {
            TimeSpan t = dealEndTime.Subtract(DateTime.Now);

            // Uses total hours, so the countdown reads e.g. 50:5:3 for 50 h 5 min 3 s; the fields
            // are not zero-padded.
            dealTimer.text = (int)t.TotalHours + ":" + t.Minutes + ":" + t.Seconds;

            // At one second or less the deal is ended here, hiding the bar and clearing its stored
            // state.
            if (t.TotalSeconds <= 1)
            {
                DealExpired();
            }
        }

        DateTime now = DateTime.UtcNow;
        // With no active shield, the label gets the text key No shield with FixArabic on, and the
        // rest of Update is skipped.
        if (now > WizardManager.Current.Profile.ShieldExpireAt)
        {
            if (ShieldTimeLabel != null)
            {
                ShieldTimeLabel.FixArabic = true;
                ShieldTimeLabel.TextKey = "No shield";
            }
            return;
        }

        TimeSpan timeSpan = WizardManager.Current.Profile.ShieldExpireAt.Subtract(DateTime.UtcNow);

        if (ShieldTimeLabel != null)
        {
            ShieldTimeLabel.FixArabic = false;
            // The shield countdown shows the two largest units. For example, 1 day 3 hours 20
            // minutes shows 1D 3H 20M and 2 h 5 min shows 2H 5M; under an hour it shows minutes
            // and seconds.
            if (timeSpan.Days > 0)
            {
                ShieldTimeLabel.TextKey = timeSpan.Days + "D " + timeSpan.Hours + "H " + timeSpan.Minutes + "M ";
            }
            else if (timeSpan.Hours > 0)
            {
                ShieldTimeLabel.TextKey = timeSpan.Hours + "H " + timeSpan.Minutes + "M ";
            }
            else
            {
                ShieldTimeLabel.TextKey = timeSpan.Minutes + "M " + timeSpan.Seconds + "S";
            }
        }
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
    }

    /// <summary>
    /// Each market tab handler finds the scene's MarketTabManager when m is unset, hides all tabs
    /// and shows its own panel. The garage, driver and bundle tabs also tell their panel to load
    /// its items.
    /// </summary>
    public void OnFeaturedButtonClicked(Action self, object data)
    {
        if(m==null){m = (MarketTabManager)FindObjectOfType(typeof(MarketTabManager));}
        m.DisableAllTabs();
        m.FeaturedPanel.gameObject.SetActive(true);
    }

    public void OnCarButtonClicked(Action self, object data)
    {
        if(m==null){m = (MarketTabManager)FindObjectOfType(typeof(MarketTabManager));}
        m.DisableAllTabs();
        m.CarPanel.gameObject.SetActive(true);
    }
    public void OnGarageButtonClicked(Action self, object data)
    {
        if(m==null){m = (MarketTabManager)FindObjectOfType(typeof(MarketTabManager));}
        m.DisableAllTabs();
        m.GaragePanel.gameObject.SetActive(true);
        m.GaragePanel.GetComponent<MarketGarageManager>().ShowGarageItems();
    }

    public void OnDriverButtonClicked(Action self, object data)
    {
        if(m==null){m = (MarketTabManager)FindObjectOfType(typeof(MarketTabManager));}
        m.DisableAllTabs();
        m.DriverPanel.gameObject.SetActive(true);
        m.DriverPanel.GetComponent<MarketDriverManager>().ShowDrivers();
    }

    public void OnBundleButtonClicked(Action self, object data)
    {
        if (m == null)
        {
            // The bundle tab instead takes the manager from the Market object of the
            // TelvabexGuiObj on this object's root.
            m = base.transform.root.GetComponent<TelvabexGuiObj>().Market.GetComponent<MarketTabManager>();
        }

        m.DisableAllTabs();
        m.BundlePanel.gameObject.SetActive(true);
        m.BundlePanel.GetComponent<MarketBundleManager>().Load();
    }

    /// <summary>
    /// Writes the new gem amount with group separators and punches the label's scale for half a
    /// second. It records the value so fillGems can skip unchanged updates.
    /// </summary>
    private IEnumerator AnimateGems(int newGems)
    {
        gems.text = newGems.ToString("N0");
        iTween.PunchScale(gems.gameObject, new Vector3(0.008f, 0.008f, 1), 0.5f);
        oldGems = newGems;
        yield break;
    }

    IEnumerator AnimateMoney(double newMoney)
    {
        money.text = newMoney.ToString("N0");
        iTween.PunchScale(money.gameObject, new Vector3(0.008f, 0.008f, 1), 0.5f);
        oldMoney = newMoney;
        yield break;
    }

    /// <summary>
    /// Last amount written by the animation path. Starting at -1, the first active fill animates
    /// unless the amount is -1.
    /// </summary>
    double oldMoney = -1;
    int oldGems = -1;
    /// <summary>
    /// An inactive object cannot start coroutines, so the label is set directly and oldMoney stays
    /// unchanged. Otherwise a changed amount restarts AnimateMoney, started by name so the
    /// name-based StopCoroutine can end a previous run.
    /// </summary>
    void fillMoney()
    {

        if (!gameObject.activeSelf)
        {
            money.text = WizardManager.Current.Profile.Money.ToString("N0");
            return;
        }
        if (oldMoney != WizardManager.Current.Profile.Money)
        {
            StopCoroutine("AnimateMoney");
            StartCoroutine("AnimateMoney", WizardManager.Current.Profile.Money);
        }

    }

    /// <summary>
    /// Splits total XP into level, points within the level and points needed, and fills the slider
    /// with their ratio, e.g. 150 of 400 gives 0.375.
    /// </summary>
    void fillLevel()
    {
        int Level;
        int CurPoints;
        int Next;

        LorleMex.GameRules.Calc_Level_SupXP(WizardManager.Current.Profile.XP,
            out Level, out CurPoints, out Next);

        level.text = Level.ToString();
        supXP.sliderValue = (float)CurPoints / (float)Next;
    }

    /// <summary>
    /// League progress is the position between the league's Min and Max trophies, e.g. 500 in a
    /// 400–800 league gives 0.25. When no league is found, the slider uses trophies divided by 400.
    /// </summary>
    void fillTrophy()
    {
        ProfileV0 profile = WizardManager.Current.Profile;
        trophy.text = ((int)(profile.Trophy)).ToString();

        GameRules.Leauge league = GameRules.GetLeagueByID(profile.League);

        if (league != null)
        {
            leagueImage.File = league.IconBorder;

            float trophiesInCurrentLeague = (float)(profile.Trophy - league.Min);
            float trophyCountInMyLeague = league.Max - league.Min;
            float value = trophiesInCurrentLeague / trophyCountInMyLeague;
            leagueProgress.sliderValue = value;
        }
        else
        {
            leagueProgress.sliderValue = ((float)profile.Trophy / 400.0f);
        }
    }

    void fillGems()
    {
        if (!gameObject.activeSelf)
        {
            gems.text = WizardManager.Current.Profile.Gems.ToString("N0");
            return;
        }
        // Same inactive and changed-value handling as fillMoney, using oldGems and AnimateGems.
        if (oldGems != WizardManager.Current.Profile.Gems)
        {
            StopCoroutine("AnimateGems");
            StartCoroutine("AnimateGems", WizardManager.Current.Profile.Gems);
        }
    }

    public void OnFuelChange(float sliderValue)
    {
        if (AddFuelButton == null)
        {
            return;
        }

        var AddFuelButtonUITexture = AddFuelButton.gameObject.GetComponent<UITexture>();

        if (AddFuelButtonUITexture == null)
        {
            return;
        }
    }

    /// <summary>
    /// The fuel slider is current over maximum fuel, e.g. 3 of 5 gives 0.6.
    /// </summary>
    void fillFuel()
    {
        fuel.sliderValue = (float)((float)WizardManager.Current.Profile.Fuel / (float)WizardManager.Current.Profile.MaxFuel);
    }

    /// <summary>
    /// Writes the nickname into the label of playerNameButton, if present, and shrinks the label as
    /// its printed text widens. The printed width is clamped to 5–12, and the scale is (0.4,
    /// 1/1.875, 1) × 6 / width. A width of 12 or more gives about (0.2, 0.27, 0.5), and 5 or less
    /// gives (0.48, 0.64, 1.2).
    /// </summary>
    void fillName()
    {
        var nameButton = GameObject.Find("playerNameButton");

        if (nameButton != null)
        {
            UILabel label = utiles.findChildByName<UILabel>(nameButton, "label");
            string name = WizardManager.Current.Profile.NickName;
            int slice = name.Length - 1;

            label.text = name;

            Vector2 labelSize = label.font.CalculatePrintedSize(label.text, true, UIFont.SymbolStyle.Colored);
            float minWidth = 25 / 5f;
            float maxWidth = 60 / 5f;
            float w = Mathf.Clamp(labelSize.x, minWidth, maxWidth);
            Vector3 scalar = new Vector3(0.4f, (1 / 1.875f), 1) * 6 / w;

            label.transform.localScale = scalar;

        }
    }

    /// <summary>
    /// Switches the photo source to facebook, then fires the avatar event with FirstTimeExecution
    /// set to true only for that call.
    /// </summary>
    void onFbImageChanged()
    {
        WizardManager.Current.SetPhotoPath("facebook");
        WizardManager.Current.Profile.FirstTimeExecution = true;
        WizardManager.Current.Profile.OnAvatarChangedFire();
        WizardManager.Current.Profile.FirstTimeExecution = false;
    }

    void fillAvatar()
    {
        WizardManager.Current.Profile.SetPhotoTo(photo);
    }

    void fillCountry()
    {
        // Builds the flag resource path as Flags/flag_ followed by the profile's country code.
        flagPhoto.File = "Flags/flag_" + WizardManager.Current.Profile.CountryCode;
    }

    void fillDriverCount()
    {
        UILabel driverCountLabel = utiles.findChildByName<UILabel>(gameObject, "driverCountLabel");
        driverCountLabel.text = WizardManager.Current.Profile.Garage.Drivers.Count.ToString();
    }

    void fillCarCount()
    {
    }

    public void updateCarInfoInGarage()
    {
        fillCar();
    }

    void upgradeChanged(object data)
    {
        fillCar();
    }

    /// <summary>
    /// Shows the primary car's position as index + 1 over the car count, e.g. index 0 with 3 cars
    /// gives 1/3. For a valid index, it shows the name, a markup suffix when the car is in
    /// RentedCars, the hood number as RequireHood + 1, and total CPI padded to two digits (7 shows
    /// as 07). Otherwise the car labels show a dash.
    /// </summary>
    void fillCar()
    {
        ProfileV0 profile = WizardManager.Current.Profile;
        int carIndex = profile.Garage.PrimaryCar;

        if (carCountLabel != null)
        {
            carCountLabel.text = (carIndex + 1).ToString() + "/" + WizardManager.Current.Profile.Garage.Cars.Count.ToString();
        }
        else
        {
            Debug.LogError("carCountLabel is null ");
        }

        if (carIndex > -1 && carIndex < profile.Garage.Cars.Count)
        {
            LorleMex.CarV0 c = profile.Garage.Cars[carIndex];
            int realHoodIndex = c.RequireHood + 1;

            if (carnameLabel != null)
            {
                carnameLabel.text = c.ReadableName;
                if (profile.Garage.RentedCars.Contains(c))
                {
                    carnameLabel.text = c.ReadableName + " _s\ns_ _t rented t_";
                }
            }
            else
            {
                Debug.LogError("carnameLabel is null");
            }

            carCPILabel.text = "T_s" + realHoodIndex.ToString() + " / s_CPI_s: " + c.GetTotalCPI().ToString("00") + "s_";
        }
        else
        {
            carnameLabel.text = "-";
            carCPILabel.text = "-";
            if (carTirLabel != null)
            {
                carTirLabel.text = "-";
            }
        }
    }

    void fillTeamCount()
    {
        UILabel teamCountLabel = utiles.findChildByName<UILabel>(gameObject, "teamCountLabel");
        teamCountLabel.text = "remove\nteam";
    }

    /// <summary>
    /// Refreshes every field in one pass. It runs in Start and after each applied diff.
    /// </summary>
    void fillAll()
    {

        fillLevel();
        fillMoney();
        fillTrophy();
        fillGems();
        fillFuel();
        fillDriverCount();
        fillCarCount();
        fillTeamCount();
        fillAvatar();
        fillName();
        fillCountry();
        fillCar();

        numOfWins.text = WizardManager.Current.Profile.NumOfWins.ToString();
        numOfLosses.text = WizardManager.Current.Profile.NumOfLosses.ToString();
    }

    void OnGarageDecore()
    {
        HideAllDecoreItems();
    }
    /// <summary>
    /// Hides all children of Upgrades, then shows those named in the comma-separated Prefab list of
    /// the second-to-last garage item. For example, with 3 garage items the list at index 1 is
    /// used. With fewer than 2 items, nothing is shown.
    /// </summary>
    void OnGarageUpgrade()
    {
        HideAllUpgradeItems();

        var upgradesRoot = GameObject.Find("Upgrades");
        List<LorleMex.GarageItem> upgradeArray = WizardManager.Current.Profile.Garage.GarageItems;

        if (upgradeArray.Count == 0)
        {
            return;
        }

        if (upgradeArray.Count - 2 >= 0)
        {
            var items = upgradeArray[upgradeArray.Count - 2].Prefab.Split(',');
            foreach (var item in items)
            {
                var go = utiles.findChildByName(upgradesRoot, item);
                if (go != null)
                {
                    go.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Hides every child of the Decoratives scene object; a missing object is ignored without a
    /// log.
    /// </summary>
    void HideAllDecoreItems()
    {
        GameObject Decoratives = GameObject.Find("Decoratives");
        if (Decoratives == null)
        {
            return;
        }

        foreach (Transform child in Decoratives.transform)
        {
            child.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Needs a scene object named Upgrades; without it an error is logged and nothing is hidden.
    /// </summary>
    void HideAllUpgradeItems()
    {
        GameObject upgrades = GameObject.Find("Upgrades");
        if (upgrades == null)
        {
            Debug.LogError("upgrades is null");
            return;
        }

        foreach (Transform child in upgrades.transform)
        {
            child.gameObject.SetActive(false);
        }
    }

    public void HideLowerPart()
    {
    }

    /// <summary>
    /// Turns on the lowPart child found under this object.
    /// </summary>
    public void ShowLowerPart()
    {
        if (gameObject == null)
        {
            return;
        }
        Transform lowPart = utiles.findChildByName<Transform>(gameObject, "lowPart");
        lowPart.gameObject.SetActive(true);
    }

    public void ShowMainMenuButtons()
    {
        mainMenuButtons.SetActive(true);
    }

    public void HideMainMenuButtons()
    {
        mainMenuButtons.SetActive(false);
    }

    public void ShowMarketButtons()
    {
        marketButtons.SetActive(true);
    }

    public void HideMarketButtons()
    {
        marketButtons.SetActive(false);
    }

    /// <summary>
    /// Plays the fuel particle system found in Start together with a one-shot sound. Calling it
    /// before Start leaves fuelEmmiter unassigned.
    /// </summary>
    public void PlayFuelDrop()
    {
        fuelEmmiter.Play();
        Manager.PlayOneShotSound(fuelConsuptionSound);
    }
}
