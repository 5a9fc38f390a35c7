/*
 * Drives one entry of a driver list. It reads the driver at currentIndex from the profile's
 * garage, shows its level slots and icon, and sets up the buttons, progress bar and info panel
 * that belong to a shared DriverManager. Initialize and Activate start a refreshDriver pass. Each
 * action method returns at once unless the entry is activated; otherwise it calls the manager's
 * wizard and refreshes on success. Upgrade stores the next-level market item in marketItem, and
 * Update reads that field once per second to draw the remaining training time. Market items are
 * looked up by the key category + "_" + level.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using LorleMex;
using Item = LorleMex.ProfileV0.Market.Item;
using Category = LorleMex.ProfileV0.Market.Category;

public class DriverItemInfo : MonoBehaviour {
    [HideInInspector]
    public List<Item> CurrentItems = null;
    [HideInInspector]
    public string CurrentCategory = Category.Driver;
    [HideInInspector]
    public DriverItemV0 currentDriver = null;
    [HideInInspector]
    public Item marketItem = null;

    /// <summary>
    /// Index into Profile.Garage.Drivers. Most refreshes and actions re-read the driver through it
    /// instead of relying on the cached currentDriver.
    /// </summary>
    public int currentIndex;

    public UILabelDynamic nameLabel;
    public UILabelDynamic descLabel;
    public UITextureDynamic bg;
    public UITextureDynamic lockIcon;
    public UITextureDynamic priceIcon;
    public UITextureDynamic focusIcon;
    public UILabelDynamic priceLabel;
    public UILabelDynamic xpLabel;
    /// <summary>
    /// Level indicators, one per level. Each needs "icon" and "icon_d" children, and updateSlots
    /// warns when a category's max level exceeds their count.
    /// </summary>
    public GameObject[] slots;
    /// <summary>
    /// Gates every action method and the per-second Update. It is also passed to refreshDriver as
    /// showNextLevel, so refreshing an inactive entry keeps the upgrade, deliver and assign buttons
    /// hidden.
    /// </summary>
    public bool isActivated = false;
    CarV0 theCar;
    public DriverManager driverManager = null;
    /// <summary>
    /// Seconds added up since Update last redrew the progress; reset once it passes one.
    /// </summary>
    float elapsed = 0f;

    /// <summary>
    /// These lookups replace any inspector-assigned references with children found by these exact
    /// names.
    /// </summary>
    void Awake() {
        nameLabel = utiles.findChildByName<UILabelDynamic>(transform, "nameLabel");
        descLabel = utiles.findChildByName<UILabelDynamic>(transform, "descLabel");
        priceLabel = utiles.findChildByName<UILabelDynamic>(transform, "priceLabel");
        xpLabel = utiles.findChildByName<UILabelDynamic>(transform, "xpLabel");
        bg = utiles.findChildByName<UITextureDynamic>(transform, "bg");
        lockIcon = utiles.findChildByName<UITextureDynamic>(transform, "lockIcon");
        priceIcon = utiles.findChildByName<UITextureDynamic>(transform, "priceIcon");
        focusIcon = utiles.findChildByName<UITextureDynamic>(transform, "focusIcon");
    }

    void Start() {

        CurrentCategory = Category.Driver;
        // Initialize reads driverManager.wiz directly, so the manager must be found here or
        // assigned before Initialize runs; refreshDriver repeats this lookup as a fallback.
        if (driverManager == null) {
            driverManager = (DriverManager)FindObjectOfType(typeof(DriverManager));
        }

    }


    public void Activate() {
        // Only the first call after a DeActivate enables "bg_d" and refreshes; repeated calls do
        // nothing.
        if (!isActivated) {

            isActivated = true;
            utiles.enableChildrenByName(transform, true, "bg_d");
            refreshDriver(isActivated);
        }
    }
    /// <summary>
    /// Hides "bg_d" only; the shared buttons keep whatever state the last refresh gave them.
    /// </summary>
    public void DeActivate() {
        isActivated = false;
        utiles.enableChildrenByName(transform, false, "bg_d");
    }

    void OnDisable() {
    }

    public void Initialize(Item d, int index) {
        // Update uses this item's WaitingTime until Upgrade or onUpgrade replaces it with the
        // next-level item.
        marketItem = d;
        currentIndex = index;
        currentDriver = driverManager.wiz.Profile.Garage.Drivers[currentIndex];
        refreshDriver(isActivated);
    }

    /// <summary>
    /// Shows one slot per level the category allows, with the first currentDriver.level slots
    /// switched to the filled "icon" and the rest to "icon_d".
    /// </summary>
    void updateSlots() {
        currentDriver = driverManager.wiz.Profile.Garage.Drivers[currentIndex];
        int maxLevel = driverManager.wiz.Profile.MarketPlace.GetDriverMaxLevel(currentDriver.category);

        if (slots != null && slots.Length > 0) {
            // The parent's x scale is about 5 / maxLevel (3 levels gives 1.66, 4 gives 1.255); any
            // other max level leaves the scale unchanged.
            if (maxLevel == 1) {
                slots[0].transform.parent.transform.localScale = new Vector3(5, slots[0].transform.parent.transform.localScale.y, slots[0].transform.parent.transform.localScale.z);
            }
            else if (maxLevel == 2) {
                slots[0].transform.parent.transform.localScale = new Vector3(2.5f, slots[0].transform.parent.transform.localScale.y, slots[0].transform.parent.transform.localScale.z);
            }
            else if (maxLevel == 3) {
                slots[0].transform.parent.transform.localScale = new Vector3(1.66f, slots[0].transform.parent.transform.localScale.y, slots[0].transform.parent.transform.localScale.z);
            }
			else if (maxLevel == 4){
				slots[0].transform.parent.transform.localScale = new Vector3(1.255f, slots[0].transform.parent.transform.localScale.y, slots[0].transform.parent.transform.localScale.z);
			}
			else if (maxLevel == 5){
				slots[0].transform.parent.transform.localScale = new Vector3(1f, slots[0].transform.parent.transform.localScale.y, slots[0].transform.parent.transform.localScale.z);
			}
        }

        // Every slot is hidden first, so only the slots switched on below stay visible.
        foreach (GameObject s in slots) {
            s.SetActive(false);
        }
        // When maxLevel exceeds the slot count no slot is shown, yet the filled-icon loop below
        // still runs if the level itself fits.
        if (maxLevel <= slots.Length) {
            for (int i = 0; i < maxLevel; i++) {
                slots[i].SetActive(true);
                slots[i].transform.FindChild("icon").gameObject.SetActive(false);
                slots[i].transform.FindChild("icon_d").gameObject.SetActive(true);


            }
        }
        else {
            Debug.LogWarning("more driver levels than slots, max level 5 allowed");
        }
        if (currentDriver.level <= slots.Length) {
            for (int i = 0; i < currentDriver.level; i++) {
                slots[i].transform.FindChild("icon").gameObject.SetActive(true);
                slots[i].transform.FindChild("icon_d").gameObject.SetActive(false);
            }
        }
    }

    public void DeliverDriverNow() {
        if (!isActivated)
            return;
        var item = V0_Delivery.ItemType.Driver;
        currentDriver = driverManager.wiz.Profile.Garage.Drivers[currentIndex];
        TimeSpan left = currentDriver.DeliverAt.Subtract(DateTime.UtcNow);
        // Whole minutes left minus one, divided by Config.GoldForDeliveryInMin, floored, plus one.
        // With a divisor of 10, 20 minutes cost 2 and 21 minutes cost 3, so each started block
        // costs one.
        int priceForLeft = (int)Mathf.Floor(((int)left.TotalMinutes - 1) / Config.GoldForDeliveryInMin) + 1;
        if (WizardExtender.Delivery(WizardManager.Current, item, currentIndex, priceForLeft, DateTime.UtcNow))
            refreshDriver(isActivated);

    }

    /// <summary>
    /// Picks one of three states (not yet delivered, upgrade running, idle) and sets the manager's
    /// buttons to match. Because those buttons belong to DriverManager, the entry refreshed last
    /// decides what they show. Every caller in this class passes isActivated as showNextLevel.
    /// </summary>
    void refreshDriver(bool showNextLevel) {
        if (driverManager == null) {
            driverManager = (DriverManager)FindObjectOfType(typeof(DriverManager));
        }
        ProfileV0 profile = driverManager.wiz.Profile;
        currentDriver = driverManager.wiz.Profile.Garage.Drivers[currentIndex];

        // A null entry hides the whole info panel and stops before any slot or button is touched.
        if (currentDriver == null) {
            driverManager.DisableAllInfo();
            return;
        }

        updateSlots();
		
		// The category key appears in infoLabel only for the activated entry.
		if(isActivated){
			driverManager.infoLabel.TextKey = currentDriver.category;
			driverManager.descLabel.TextKey = string.Empty ;
		}
		else{
			driverManager.infoLabel.TextKey = string.Empty;
			driverManager.descLabel.TextKey = string.Empty;
		}

        // Set driver icon
        UITextureDynamic icon = utiles.findChildByName<UITextureDynamic>(gameObject, "Icon");
        if (icon != null) {
            icon.File = currentDriver.GetIcon();
        }

        // For an undelivered driver, every action button is hidden and only the deliver-now button
        // is shown with its price. The early return also skips the assign buttons and the
        // achievement check.
        if (currentDriver.DeliverAt > DateTime.UtcNow) {
            // Show hide delivery buttons
            Debug.Log("driver is not yet delivered");
            driverManager.deliverButton.SetActive(false);
            driverManager.upgradeButton.SetActive(false);
            driverManager.downgradeButton.SetActive(false);
            driverManager.assignButton.SetActive(false);
            driverManager.unassignButton.SetActive(false);

            driverManager.DisableAllInfo();

            // DeliverNow button
            TimeSpan left = currentDriver.DeliverAt.Subtract(DateTime.UtcNow);
            // Same formula as DeliverDriverNow, so the tag shows the amount that call would pass.
            int priceForLeft = (int)Mathf.Floor(((int)left.TotalMinutes - 1) / Config.GoldForDeliveryInMin) + 1;

            var priceTag = utiles.findChildByName<UILabelDynamic>(driverManager.deliverDriverButton.transform, "priceLabel");
            priceTag.TextKey = priceForLeft.ToString();
            driverManager.deliverDriverButton.SetActive(true);
            return;

        }
        else if (currentDriver.wasUpgradeStarted) {
            // Show hide delivery buttons
            if (driverManager.deliverDriverButton != null)
                driverManager.deliverDriverButton.SetActive(false);
            if (driverManager.downgradeButton != null)
                driverManager.downgradeButton.SetActive(false);
            if (driverManager.upgradeButton != null)
                driverManager.upgradeButton.SetActive(false);
            // While training runs, the deliver button finishes it at once and shows the next
            // level's GoldForDelivery as its price.
            if (driverManager.deliverButton != null) {
                driverManager.deliverButton.SetActive(showNextLevel);
                Item marketItem = driverManager.wiz.Profile.MarketPlace.GetItem(currentDriver.category + "_" + (currentDriver.level + 1));

                // Set deliver button price
                var marketPriceLabel = utiles.findChildByName<UILabelDynamic>(driverManager.deliverButton, "priceLabel");
                marketPriceLabel.TextKey = marketItem.GoldForDelivery.ToString();
            }

            // StartUpgradeLevelDate holds the finish time set in Upgrade, so the bar is visible
            // only while training is still running.
            if (currentDriver.StartUpgradeLevelDate > DateTime.UtcNow) {

                if (driverManager != null)
                    driverManager.progressBar.transform.parent.gameObject.SetActive(showNextLevel);
            }
            else {
                if (driverManager != null)
                    driverManager.progressBar.transform.parent.gameObject.SetActive(false);
            }
            // While training, the info shows the current level's market data with no next level.
            if (driverManager != null && showNextLevel) {
                Item marketThis = driverManager.wiz.Profile.MarketPlace.GetItem(currentDriver.category + "_" + (currentDriver.level));
                driverManager.ShowInfo((DriverItemV0)marketThis.Data, null);
            }

        }
        else {

            if (driverManager.deliverDriverButton != null)
                driverManager.deliverDriverButton.SetActive(false);
            if (driverManager.deliverButton != null) {
                driverManager.deliverButton.SetActive(false);
            }
            // Show hide delivery buttons
            if (currentDriver.level > 1) {
                // The downgrade button stays hidden at every level; above level 1 its price label
                // is still set to "0".
                if (driverManager.downgradeButton != null) {
                    driverManager.downgradeButton.SetActive(false);
                    var priceDowngradeTag = utiles.findChildByName<UILabelDynamic>(driverManager.downgradeButton, "priceLabel");
                    priceDowngradeTag.TextKey = "0";
                }
            }
            else {
                if (driverManager.downgradeButton != null)
                    driverManager.downgradeButton.SetActive(false);
            }
            // Level 5 is treated as the top. Below it, the upgrade button shows the Price of the
            // "<category>_<level+1>" market item.
            if (currentDriver.level < 5) {
                if (driverManager.upgradeButton != null) {
                    driverManager.upgradeButton.SetActive(true && showNextLevel);
                    Item marketItem = driverManager.wiz.Profile.MarketPlace.GetItem(currentDriver.category + "_" + (currentDriver.level + 1));

                    if (marketItem != null) {
                        // Set upgrade cost price
                        var priceUpgradeTag = utiles.findChildByName<UILabelDynamic>(driverManager.upgradeButton, "priceLabel");
                        priceUpgradeTag.TextKey = marketItem.Price.ToString();
                    }
                    else
                        Debug.LogError("driver not found in market : " + currentDriver.category + "_" + currentDriver.level);
                }
            }
            else {
                if (driverManager.upgradeButton != null)
                    driverManager.upgradeButton.SetActive(false);
            }
            if (driverManager != null) {
                driverManager.progressBar.transform.parent.gameObject.SetActive(false);
            }
            if (driverManager != null && showNextLevel) {
                Item marketThis = driverManager.wiz.Profile.MarketPlace.GetItem(currentDriver.category + "_" + currentDriver.level);

                // Above level 5 the info shows the current level alone. A missing next-level item
                // logs an error and leaves the info untouched.
                int next = (int)currentDriver.level + 1;
                if (next <= 5) {
                    Item marketNext = driverManager.wiz.Profile.MarketPlace.GetItem(currentDriver.category + "_" + (next));
                    if (marketNext == null) {
                        Debug.LogError("Can not find driver " + currentDriver.category + "_" + (next) + " in market ");
                    }
                    else
                        driverManager.ShowInfo((DriverItemV0)marketThis.Data, (DriverItemV0)marketNext.Data);

                }
                else
                    driverManager.ShowInfo((DriverItemV0)marketThis.Data, null);

            }

        }

        int primaryCar = profile.Garage.PrimaryCar;
        // A PrimaryCar of -1 is logged and ends the refresh before the assign buttons and the
        // achievement check.
        if (primaryCar == -1) {
            Debug.LogError("primaryCar == -1");
            return;
        }
        CarV0 car = profile.Garage.Cars[primaryCar];
        // Unassign appears when the primary car already uses this driver and assign appears
        // otherwise; neither shows unless showNextLevel is set.
        if (car.DriverIndex == currentIndex) {
            if (driverManager.assignButton != null)
                driverManager.assignButton.SetActive(false);
            if (driverManager.unassignButton != null)
                driverManager.unassignButton.SetActive(true && showNextLevel);
        }
        else {
            if (driverManager.assignButton != null)
                driverManager.assignButton.SetActive(true && showNextLevel);
            if (driverManager.unassignButton != null)
                driverManager.unassignButton.SetActive(false);
        }

		if(driverManager !=null){
			driverManager.checkForAchievements();
		}
    }

	public  void Assign() {
        if (!isActivated)
            return;
        // Assignment always targets the profile's primary car.
        if (driverManager.wiz.AssignDriverToCar(currentIndex, driverManager.wiz.Profile.Garage.PrimaryCar)) {
            refreshDriver(isActivated);

        }
    }

	public  void Unassign() {
        if (!isActivated)
            return;
        // Passing -1 as the driver index detaches whichever driver the primary car holds.
        if (driverManager.wiz.AssignDriverToCar(-1, driverManager.wiz.Profile.Garage.PrimaryCar)) {
            refreshDriver(isActivated);
        }
    }

	public  void Downgrade() {
        if (!isActivated)
            return;
        if (driverManager.wiz.DegradeDriverLevel(currentIndex, 0)) {
            refreshDriver(isActivated);
        }
    }

	public  void Upgrade() {
        if (!isActivated)
            return;
        currentDriver = driverManager.wiz.Profile.Garage.Drivers[currentIndex];
        // A driver below its reachedLevel regains a level at once, with 0 passed as the cost;
        // otherwise a timed, paid training starts.
        if (currentDriver.level < currentDriver.reachedLevel) {// instant level up
            if (driverManager.wiz.UpgradeDriverLevel(currentIndex, 0)) {
                refreshDriver(isActivated);
            }
        }
        else {
            // Kept in the field so Update can scale the progress bar by this item's WaitingTime.
            marketItem = driverManager.wiz.Profile.MarketPlace.GetItem(currentDriver.category + "_" + (currentDriver.level + 1));
            if (marketItem == null) {
                Debug.LogError("driver not found in market : " + currentDriver.category + "_" + (currentDriver.level + 1));
                return;
            }
            double time = 0;
            if (marketItem != null)
                time = marketItem.WaitingTime;
            // The finish time is now plus WaitingTime minutes. On success, the dialog offers
            // waiting (onWaitUpgrade) or paying GoldForDelivery to finish now (onUpgrade).
            if (driverManager.wiz.StartUpgradeDriverLevel(currentIndex, (int)marketItem.Price, DateTime.UtcNow.AddMinutes(time))) {

                string messageWaitPart1 = "Training will finish in ";
                // The dialog's duration drops any fractional minutes of WaitingTime.
                TimeSpan ts = new TimeSpan(0, (int)marketItem.WaitingTime, 0);
                GuiManager.ShowDeliveryMessage(gameObject, "Train", messageWaitPart1, marketItem.GoldForDelivery.ToString(), "Agent", "Generic/dialogues/dialouge_03", "I'll Wait", "Train Now", onWaitUpgrade, onUpgrade, ts);

            }
            else {
                // A false result from StartUpgradeDriverLevel is reported as a lack of money.
                GuiManager.ShowMessageTwoButtons(@"Generic/dialogues/pr_manager", gameObject, "No Money!", "You don't have enough money.\nWould you like to buy some?", "Cancel", "Shop", "", "Shop", "");
                return;
            }

        }

    }

    /// <summary>
    /// Schedules the training notification for the finish time stored in StartUpgradeLevelDate,
    /// then refreshes so the running progress bar appears.
    /// </summary>
    void onWaitUpgrade(Action self, object data) {
        GuiManager.HideDeliveryMessage(false);
        NotificationManager.ScheduleNotification(NotificationManager.NotificationType.DriverTraining,
            new NotificationManager.NotificationPayload() { Key = driverManager.wiz.Profile.Garage.Drivers[currentIndex].key, Index = currentIndex },
            driverManager.wiz.Profile.Garage.Drivers[currentIndex].StartUpgradeLevelDate);
        refreshDriver(isActivated);
    }

    /// <summary>
    /// Pays the next level's GoldForDelivery to finish training at once, using the cached
    /// currentDriver's level for the lookup. On success the pending training notification is
    /// cancelled.
    /// </summary>
    void onUpgrade(Action self, object data) {
        GuiManager.HideDeliveryMessage(false);
        marketItem = driverManager.wiz.Profile.MarketPlace.GetItem(currentDriver.category + "_" + (currentDriver.level + 1));
        if (driverManager.wiz.UpgradeDriverLevel(currentIndex, marketItem.GoldForDelivery)) {
            // shoutdown notification if user waited and pay for it
            NotificationManager.CancelNotification(NotificationManager.NotificationType.DriverTraining,
                new NotificationManager.NotificationPayload() { Key = driverManager.wiz.Profile.Garage.Drivers[currentIndex].key, Index = currentIndex });
            refreshDriver(isActivated);
        }
        else {
            GuiManager.ShowMessageTwoButtons(@"Generic/dialogues/pr_manager", gameObject, "No Gold!", "You don't have enough gold.\nWould you like to buy some?", "Cancel", "Shop", "", "Shop", "");
            return;
        }

    }

    void Shop() {
        GuiManager.HideDeliveryMessage(false);
        TelvabexGUI.MainGui.shopButton.OnClick();
    }

	/// <summary>
	/// The deliver button shown during training runs the same path as the dialog's "Train Now"
	/// choice.
	/// </summary>
	public  void Deliver() {
        if (!isActivated)
            return;
        onUpgrade(null, null);
    }

    void onDriverLevelChanged(object data) {
    }

    // Update is called once per frame
    void Update() {
        if (!isActivated)
            return;
        if (currentDriver == null)
            return;

        // Throttles the redraw to about once a second; the frames in between only add their
        // deltaTime and return.
        elapsed += Time.deltaTime;
        bool skipUpdate = true;
        if (elapsed > 1) {
            elapsed = 0;
            skipUpdate = false;
        }

        if (skipUpdate)
            return;

        currentDriver = driverManager.wiz.Profile.Garage.Drivers[currentIndex];


        // Only running trainings are drawn. The text omits zero parts and whole days, so 1 h 0 min
        // 30 s left gives "1h 30s left".
        if (currentDriver.wasUpgradeStarted && currentDriver.StartUpgradeLevelDate > DateTime.UtcNow && driverManager != null) {
            TimeSpan left = currentDriver.StartUpgradeLevelDate.Subtract(DateTime.UtcNow);
            string progressText = string.Empty;
            if (left.Hours > 0)
                progressText += left.Hours + "h ";
            if (left.Minutes > 0)
                progressText += left.Minutes + "m ";
            if (left.Seconds > 0)
                progressText += left.Seconds + "s ";
            progressText += "left";

            driverManager.progressTimeLabel.TextKey = progressText;
            // Progress is the elapsed share of marketItem.WaitingTime: 15 minutes left of 60 gives
            // 1 - 15/60 = 0.75.
            driverManager.progressBar.sliderValue = (1f - (float)(left.TotalMinutes / marketItem.WaitingTime));
        }
    }

}
