/*
 * Drives the garage panel for buying, delivering and equipping wheel upgrades on the profile's
 * primary car, reading that car and the wheel catalogue through upgradeManager on almost every
 * call. Upgrade and UpgradeMax buy catalogue items, and the car's last WheelItems entry is treated
 * as the one awaiting delivery. Update counts that entry down each frame, and DeliverNow spends
 * gems to finish it at once; both then equip it through performUpgrade, which refreshes the
 * manager's buttons via loadNextUpgrade. loadNextUpgrade does nothing until initialize has filled
 * CurrentItems, so initialize must run before Activate for the panel to show prices. isActivated
 * gates the upgrade, deliver, downgrade and per-frame paths.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LorleMex;
using static LorleMex.ProfileV0.Market;


/**
 * @brief This class handles the Leveling and Buying of wheel Items
 */
public class WheelItemInfo : MonoBehaviour
{
    #region machinery
    /// <summary>
    /// Kept only as a reference passed in through SetPerformanceBoard; hidden from the Inspector,
    /// so it is set from code.
    /// </summary>
    [HideInInspector]
    public PerformanceBoard performanceBoard;
    public void SetPerformanceBoard(PerformanceBoard pb)
    {
        performanceBoard = pb;
    }
    #endregion

    /// <summary>
    /// Wheel catalogue for the current car, taken by reference from
    /// upgradeManager.WheelCurrentItems. The code treats index i here, index i in the car's
    /// WheelItems and a PrimaryWheel value of i as the same upgrade level.
    /// </summary>
    [HideInInspector]
    public List<Item> CurrentItems;

    /// <summary>
    /// Starts as the Wheel category and is reset to it in OnEnable; initialize replaces it only
    /// when given a non-empty string.
    /// </summary>
    [HideInInspector]
    public string CurrentCategory = LorleMex.ProfileV0.Market.Category.Wheel;
    [HideInInspector]
    public Item currentItem;
    [HideInInspector]
    public Item lastItemBought;

    /// <summary>
    /// Level whose slot is highlighted: seeded from PrimaryWheel in initialize, moved only after a
    /// successful equip in performUpgrade, and stepped by TryNext and TryPrev. Every slot at or
    /// below this index shows its icon.
    /// </summary>
    [HideInInspector]
    public int currentIndex = 0;

    public UILabelDynamic nameLabel;
    public UILabelDynamic priceLabel;

    public UITextureDynamic bg;
    public UITextureDynamic bg_d;

    /// <summary>
    /// One GameObject per upgrade level; initialize widens or narrows the parent of slots[0] to fit
    /// the catalogue size.
    /// </summary>
    public GameObject[] slots;
    public bool isActivated = false;

    /// <summary>
    /// Cached primary car, re-read from the profile at the start of most methods instead of being
    /// trusted from an earlier call. Update only fills it when it is null.
    /// </summary>
    private CarV0 theCar;
    public UpgradeJobManager upgradeManager;
    public GarageCameraManager gcm;
    /// <summary>
    /// Total waiting time in minutes. Activate sums the pending items' waitingTime into it, and
    /// UpgradeMax uses it both as the running delivery offset for each purchase and as the divisor
    /// of the progress bar.
    /// </summary>
    private double fullWaitTime;
    /// <summary>
    /// Set while Update sees the last wheel item still pending, so that when the delivery time
    /// passes Update equips that item exactly once and then clears the flag.
    /// </summary>
    private bool awaitingDelivery = false;

    /// <summary>
    /// Fills only references left unassigned in the Inspector by searching child objects by name,
    /// so assignments made in the editor take precedence.
    /// </summary>
    void Awake()
    {
        if (nameLabel == null)
        {
            nameLabel = utiles.findChildByName<UILabelDynamic>(transform, "nameLabel");
        }
        if (priceLabel == null)
        {
            priceLabel = utiles.findChildByName<UILabelDynamic>(transform, "priceLabel");
        }
        if (bg == null)
        {
            bg = utiles.findChildByName<UITextureDynamic>(transform, "bg");
        }
        if (bg_d == null)
        {
            bg_d = utiles.findChildByName<UITextureDynamic>(transform, "bg_d");
        }
        
    }

    /// <summary>
    /// Runs once until DeActivate clears isActivated. It shows bg_d, loads the primary car, totals
    /// the pending wait, refreshes the buttons, turns off the manager's other _d bars and moves the
    /// garage camera to "WheelCamera" over one second.
    /// </summary>
    public void Activate()
    {
        if (!isActivated)
        {

            if (bg_d != null)
            {
                bg_d.gameObject.SetActive(true);
            }
        
            isActivated = true;

            // PrimaryCar from the profile is used directly as the index into Cars.
            theCar = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar];

            fullWaitTime = 0;
            // Counts from the equipped level upward. Example: PrimaryWheel 1 with four WheelItems,
            // where items 2 and 3 are still pending with waits of 30 and 60, gives fullWaitTime
            // 90.
            for (int i = theCar.PrimaryWheel; i < theCar.WheelItems.Count; i++)
            {
                if (theCar.WheelItems[i].DeliverAt > DateTime.UtcNow)
                {
                    fullWaitTime += theCar.WheelItems[i].waitingTime;
                }

            }

            // isActivated is true at this point, so loadNextUpgrade also fills in the price, CPI
            // and delivery controls.
            this.loadNextUpgrade(isActivated);

            if (upgradeManager == null)
            {
                upgradeManager = (UpgradeJobManager)FindObjectOfType(typeof(UpgradeJobManager));
            }
            if (upgradeManager != null)
            {
                upgradeManager.deactivateTopspeedBar_d();
                upgradeManager.deactivateNitroBar_d();
                upgradeManager.deactivateAccelerationBar_d();
            }

            if (gcm == null)
            {
                gcm = FindObjectOfType(typeof(GarageCameraManager)) as GarageCameraManager;
            }
            if (gcm)
            {
                gcm.SwitchToCamera("WheelCamera", 1f, CameraTransitionType.Moving);
            }
        }
    }

    /// <summary>
    /// Clearing the flag stops Update and makes Upgrade, UpgradeMax, Deliver and Downgrade return
    /// without acting; it also lets the next Activate call run its setup again.
    /// </summary>
    public void DeActivate()
    {
        isActivated = false;
        if (bg_d != null)
        {
            bg_d.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Ensures a manager reference exists before initialize or Activate read through it, and puts
    /// the category back to Wheel each time the object is enabled.
    /// </summary>
    void OnEnable()
    {
        if (upgradeManager == null)
        {
            upgradeManager = (UpgradeJobManager)FindObjectOfType(typeof(UpgradeJobManager));
        }
        CurrentCategory = Category.Wheel;
    }

    /// <summary>
    /// Disabling the object always deactivates the panel, so re-enabling requires a new Activate
    /// call.
    /// </summary>
    void OnDisable()
    {
        DeActivate();
    }

    

    /// <summary>
    /// Prepares the slot row for the primary car. With no primary car (PrimaryCar == -1) it returns
    /// before touching CurrentItems, so later calls that need the catalogue return early.
    /// </summary>
    public void initialize(string cat)
    {
        int theCarIndex = upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar;
        if (theCarIndex == -1) return;

        theCar = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[theCarIndex];

        if (cat.Length > 0)
        {
            this.CurrentCategory = cat;
        }

        CurrentItems = upgradeManager.WheelCurrentItems;

        // Sets the x scale of the slots' parent by catalogue size while keeping y and z: 1 item
        // gives 5, 2 give 2.5, 3 give 1.66, 4 give 1.255 and 5 give 0.75. Any other count leaves
        // the scale unchanged.
        if (slots != null && slots.Length > 0) {
            if (CurrentItems.Count == 1) {
                slots[0].transform.parent.transform.localScale = new Vector3(5f, slots[0].transform.parent.transform.localScale.y, slots[0].transform.parent.transform.localScale.z);
            } else if (CurrentItems.Count == 2) {
                slots[0].transform.parent.transform.localScale = new Vector3(2.5f, slots[0].transform.parent.transform.localScale.y, slots[0].transform.parent.transform.localScale.z);
            } else if (CurrentItems.Count == 3) {
                slots[0].transform.parent.transform.localScale = new Vector3(1.66f, slots[0].transform.parent.transform.localScale.y, slots[0].transform.parent.transform.localScale.z);
            } else if (CurrentItems.Count == 4) {
                slots[0].transform.parent.transform.localScale = new Vector3(1.255f, slots[0].transform.parent.transform.localScale.y, slots[0].transform.parent.transform.localScale.z);
            } else if (CurrentItems.Count == 5) {
                slots[0].transform.parent.transform.localScale = new Vector3(.75f, slots[0].transform.parent.transform.localScale.y, slots[0].transform.parent.transform.localScale.z);
            }
        }

        int theCarId = upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar;
        int primaryWheelId = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[theCarId].PrimaryWheel;

        
		// When the equipped level lies past the end of the catalogue (for example PrimaryWheel 5
		// with five items), every slot is hidden and currentIndex keeps its old value.
		if (primaryWheelId>= CurrentItems.Count)
		{
			for (int i = 0; i < slots.Length; i++)
            {
                slots[i].SetActive(false);
            }
            ReloadWith(null);
            return;
        }

        currentIndex = primaryWheelId;

        // Activates every slot and lights the icons up to the equipped level: with currentIndex 2,
        // slots 0 to 2 show icons and the rest hide them.
        for (int i = 0; i < slots.Length; i++)
        {
            slots[i].SetActive(true);
            if (i <= currentIndex)
            {
                slots[i].transform.FindChild("icon").gameObject.SetActive(true);
            }
            else
            {
                slots[i].transform.FindChild("icon").gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Rebuilds the manager's wheel controls from the current profile. If a level beyond the
    /// equipped one exists and showNextUpgrade is true, it shows either the deliver button (while
    /// the last WheelItems entry is pending) or the upgrade button with price, CPI gain and
    /// description. At the top level it hides all purchase controls. Achievements are checked at
    /// the end in every case where CurrentItems is non-empty.
    /// </summary>
    private void loadNextUpgrade(bool showNextUpgrade)
    {
        if (CurrentItems == null || CurrentItems.Count == 0)
        {
            return;
        }

        int theCarId = upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar;
        int primaryWheelId = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[theCarId].PrimaryWheel;

        theCar = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar];

        CurrentItems = upgradeManager.WheelCurrentItems;

        // A next level exists only if the catalogue has an entry after the equipped one; otherwise
        // control goes to the max-level branch.
        if (primaryWheelId + 1 < CurrentItems.Count)
        {
            Item nextItem = CurrentItems[primaryWheelId + 1];

            if (upgradeManager == null)
            {
                upgradeManager = (UpgradeJobManager)FindObjectOfType(typeof(UpgradeJobManager));
            }
            if (upgradeManager != null)
            {
                upgradeManager.UpdateWheelInfo(showNextUpgrade);
            }


            if (upgradeManager != null && showNextUpgrade)
            {
                //Display duration of next upgrade
                if (theCar.WheelItems[theCar.WheelItems.Count - 1].DeliverAt > DateTime.UtcNow)
                {
                    // Gold to skip the wait is the remaining time divided into blocks of
                    // GoldForDeliveryInMin minutes and rounded up. Example: 25 minutes left (1500
                    // s) with GoldForDeliveryInMin 10 gives 1500 / 600 = 2.5, so the cost is 3.
                    TimeSpan duration = theCar.WheelItems[theCar.WheelItems.Count - 1].DeliverAt.Subtract(DateTime.UtcNow);
                    float dur = 0;
                        dur = ((float)duration.TotalSeconds) / (Config.GoldForDeliveryInMin * 60);
                    int durGold = Mathf.CeilToInt(dur);
                    upgradeManager.upgradeButton.SetActive(false);
                    upgradeManager.upgradeMaxButton.SetActive(false);
                    upgradeManager.downgradeButton.SetActive(false);
                    upgradeManager.carinfoLabel.gameObject.SetActive(false);

                    upgradeManager.deliverButton.SetActive(true);

                    UILabelDynamic deliverGoldPrice = utiles.findChildByName<UILabelDynamic>(upgradeManager.deliverButton, "priceLabel");
                    deliverGoldPrice.TextKey = durGold.ToString();

                    upgradeManager.progressBar.transform.parent.gameObject.SetActive(true);
                }
                else
                {
                    upgradeManager.upgradeButton.SetActive(true);
                    UILabelDynamic moneyLabel = utiles.findChildByName<UILabelDynamic>(upgradeManager.upgradeButton, "moneyLabel");
                    // The "#" format prints the price with no decimals, and a price of 0 prints as
                    // an empty string.
                    moneyLabel.TextKey = nextItem.Price.ToString("#");

                    // CPI gain is the next item's CPI minus the equipped item's CPI. Example: 12.5
                    // against 10 shows "+ 2.5" after the car's total.
                    float diffCPI = (float)nextItem.CPI - (float)theCar.WheelItems[theCar.PrimaryWheel].CPI;
                    upgradeManager.carcpiLabel.TextKey = "CPI: "+ theCar.GetTotalCPI().ToString("F1") + "[00FF00] + " + diffCPI.ToString("F1") + " [00FF00]";
                    if (upgradeManager.topMenuGui != null)
                    {
                        upgradeManager.topMenuGui.carCPILabel.text = "_s" + theCar.GetTotalCPI().ToString("F1") + "[00FF00] + " + diffCPI.ToString("F1") + " [00FF00]s_";
                    }


                    upgradeManager.carinfoLabel.TextKey = nextItem.Desc;
                    upgradeManager.carinfoLabel.gameObject.SetActive(true);

                    // The downgrade button is only hidden at level 0; at higher levels it keeps
                    // whatever state it already had.
                    if (theCar.PrimaryWheel <= 0)
                    {
                        upgradeManager.downgradeButton.SetActive(false);
                    }

                    upgradeManager.deliverButton.SetActive(false);
                    upgradeManager.progressBar.transform.parent.gameObject.SetActive(false);

                    // fullUpgradePrice returns 0 when every catalogue item is already bought, and
                    // that hides the upgrade-all button.
                    double fullPrice = this.fullUpgradePrice();
                    if (fullPrice > 0)
                    {
                        upgradeManager.upgradeMaxButton.SetActive(true);
                        UILabelDynamic moneyLabelFull = utiles.findChildByName<UILabelDynamic>(upgradeManager.upgradeMaxButton, "moneyLabel");
                        moneyLabelFull.TextKey = fullPrice.ToString();
                    }
                    else
                    {
                        upgradeManager.upgradeMaxButton.SetActive(false);
                    }
                }

            }
        }
        else
        {

            if (upgradeManager == null)
            {
                upgradeManager = (UpgradeJobManager)FindObjectOfType(typeof(UpgradeJobManager));
            }
            if (upgradeManager != null)
            {
                upgradeManager.UpdateWheelInfo(showNextUpgrade);
            }

            // At the top level, with the panel active, every purchase and delivery control is
            // hidden and the total CPI is shown with two decimals.
            if (upgradeManager != null && isActivated) {

                upgradeManager.upgradeButton.SetActive(false);
                upgradeManager.downgradeButton.SetActive(false);
                upgradeManager.carinfoLabel.gameObject.SetActive(false);

                upgradeManager.deliverButton.SetActive(false);

                upgradeManager.upgradeMaxButton.SetActive(false);

                upgradeManager.progressBar.transform.parent.gameObject.SetActive(false);
                upgradeManager.carcpiLabel.TextKey = "CPI: " + theCar.GetTotalCPI().ToString("0.00");
                if (upgradeManager.topMenuGui != null)
                {
                    upgradeManager.topMenuGui.updateCarInfoInGarage();
                }
            }
        }

        if (upgradeManager != null)
        {
            upgradeManager.checkForAchievements();
        }
    }

    
    /*
     * check if there is a next upgrade available
     */
    private bool isNextUpgradeAvailable()
    {
        int theCarId = upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar;
        int primaryWheelId = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[theCarId].PrimaryWheel;

        CurrentItems = upgradeManager.WheelCurrentItems;

        if (primaryWheelId + 1 < CurrentItems.Count)
        {
            return true;

        }

        return false;
    }
    
    /**
     * calculates the price for the full upgrade
     */
    private double fullUpgradePrice()
    {
        int theCarId = upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar;
        theCar = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[theCarId];


        CurrentItems = upgradeManager.WheelCurrentItems;

        double fullPrice = 0.0;

        //Is already at max cpi
        if (theCar.WheelItems.Count == CurrentItems.Count)
        {
            return 0;
        }

        for (int i = theCar.WheelItems.Count; i < CurrentItems.Count; i++)
        {
            fullPrice += CurrentItems[i].Price;
        }


        return fullPrice;
    }

    /// <summary>
    /// Buys every remaining catalogue item in one action, but only if the player's Money covers the
    /// total computed the same way as fullUpgradePrice. It then shows the install dialog and the
    /// countdown controls.
    /// </summary>
    public void UpgradeMax()
    {
        if (isActivated && CurrentItems != null)
        {
            int theCarId = upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar;
            theCar = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[theCarId];

            CurrentItems = upgradeManager.WheelCurrentItems;

            //Is already at max cpi
            if (theCar.WheelItems.Count == CurrentItems.Count)
            {
                return;
            }

            double fullPrice = 0;
            for (int i = theCar.WheelItems.Count; i < CurrentItems.Count; i++)
            {
                fullPrice += CurrentItems[i].Price;
            }
            {        
                if (fullPrice > upgradeManager.mechanicGui.wiz.Profile.Money)
                {
                    GuiManager.ShowMessageTwoButtons("Generic/dialogues/pr_manager", this.gameObject, "No Money!", "You don't have enough money.\nWould you like to buy some?", "Cancel", "Shop", string.Empty, "Shop", string.Empty);
                }
                else
                {
                    // Each purchase gets a time that starts at now and moves later by the
                    // WaitingTime of every item bought before it. With waits of 30 and 60, the
                    // items get now and now + 30 minutes, and fullWaitTime ends at 90.
                    this.fullWaitTime = 0.0;
                    for (int i = theCar.WheelItems.Count; i < CurrentItems.Count; i++)
                    {
                        // Items the car already owns are skipped; they add no time to the offset.
                        if (!theCar.IsPurchased(CurrentItems[i]))
                        {
                            if (upgradeManager.mechanicGui.wiz.BuyItem(CurrentItems[i], false, string.Empty, DateTime.UtcNow.AddMinutes(this.fullWaitTime)))
                            {
                                lastItemBought = CurrentItems[i];
                                this.fullWaitTime += (double)lastItemBought.WaitingTime;
                            }
                        }
                    }
                    
                    
                    
                    // The install dialog and countdown appear only when lastItemBought is set.
                    if (lastItemBought != null)
                    {
                        string theText = "Upgrade will install in:";

                        // The dialog duration takes whole minutes from fullWaitTime. The gold cost
                        // is fullWaitTime minutes divided by GoldForDeliveryInMin, rounded up: 90
                        // minutes with 10 per gold gives 9.
                        TimeSpan duration = new TimeSpan(0, (int)this.fullWaitTime, 0);

                        float durGold = 0;
                            durGold = (float)((float)(this.fullWaitTime * 60.0) / (Config.GoldForDeliveryInMin*60));
                            int durFloat = Mathf.CeilToInt(durGold);
                        GuiManager.ShowDeliveryMessage(this.gameObject, "Install", theText, durFloat.ToString(), "Mechanic", "Generic/dialogues/dialouge_03", "I'll Wait", "Install Now", new Action.OnClickedHandler(Wait), new Action.OnClickedHandler(DeliverNow), duration, null);

                        if (upgradeManager == null)
                        {
                            upgradeManager = (UpgradeJobManager)FindObjectOfType(typeof(UpgradeJobManager));
                        }
                        if (upgradeManager != null && isActivated)
                        {
                            // The countdown follows the last WheelItems entry, the item bought
                            // last and delivered last.
                            WheelItem currItem = theCar.WheelItems[theCar.WheelItems.Count - 1];

                            TimeSpan leftDuration = currItem.DeliverAt.Subtract(DateTime.UtcNow);
                            upgradeManager.upgradeButton.gameObject.SetActive(false);
                            upgradeManager.upgradeMaxButton.gameObject.SetActive(false);
                            upgradeManager.carinfoLabel.gameObject.SetActive(false);

                            upgradeManager.deliverButton.SetActive(true);

                            UILabelDynamic deliverGoldPrice = utiles.findChildByName<UILabelDynamic>(upgradeManager.deliverButton, "priceLabel");
                            deliverGoldPrice.TextKey = durFloat.ToString();

                            string nameString = string.Empty;
                            // Only non-zero parts are written, so 1 hour 5 minutes 0 seconds reads
                            // "1h 5m left".
                            if (leftDuration.Days > 0)
                            {
                                nameString += leftDuration.Days.ToString() + "d ";
                            }
                            if (leftDuration.Hours > 0)
                            {
                                nameString += leftDuration.Hours.ToString() + "h ";
                            }
                            if (leftDuration.Minutes > 0)
                            {
                                nameString += leftDuration.Minutes.ToString() + "m ";
                            }
                            if (leftDuration.Seconds > 0)
                            {
                                nameString += leftDuration.Seconds.ToString() + "s ";
                            }
                            nameString += "left";
                            upgradeManager.timeLeftLabel.TextKey = nameString;


                            // Progress is the elapsed share of the total wait: 45 minutes left out
                            // of 90 gives 0.5.
                            upgradeManager.progressBar.sliderValue = 1 - ((float)(leftDuration.TotalMinutes / this.fullWaitTime));

                            upgradeManager.progressBar.transform.parent.gameObject.SetActive(true);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Advances one level. If the next level is already bought and its delivery time has passed, it
    /// is equipped with no new purchase. Otherwise the next catalogue item is bought and the
    /// install dialog and countdown are shown.
    /// </summary>
    public void Upgrade()
    {
        if (isActivated && CurrentItems != null)
        {
            //get CPI of next upgrade
            int theCarIndex = upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar;
            // Holds the equipped PrimaryWheel index, which is used below as the level to add one
            // to.
            int currentCPI = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[theCarIndex].PrimaryWheel;
            theCar = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar];

            CurrentItems = upgradeManager.WheelCurrentItems;

            // Checks the car's owned items first, so a delivered item is equipped rather than
            // bought again.
            if (theCar.PrimaryWheel+1 < theCar.WheelItems.Count) {
                if (theCar.WheelItems[theCar.PrimaryWheel+1].DeliverAt < DateTime.UtcNow)
                {
                    this.performUpgrade(theCar.PrimaryWheel + 1);
                    return;
                }
            }

            // TryBuy returns null for an item the car already owns, so a bought item that is still
            // pending leads to no purchase and no dialog.
            if (currentCPI + 1 < CurrentItems.Count)
            {
                lastItemBought = TryBuy(currentCPI + 1);
                if (lastItemBought != null)
                {

                    string theText = "Upgrade will install in:";

                    TimeSpan duration = new TimeSpan(0, (int)lastItemBought.WaitingTime, 0);
                    float dur = 0;
                        // Gold cost here is the item's WaitingTime in minutes divided by
                        // GoldForDeliveryInMin, rounded up: 25 minutes with 10 per gold gives 3.
                        dur = (float)((float)(lastItemBought.WaitingTime * 60.0) / (Config.GoldForDeliveryInMin*60) );
                        int durGold = Mathf.CeilToInt(dur);
                    GuiManager.ShowDeliveryMessage(this.gameObject, "Install", theText, durGold.ToString(), "Mechanic", "Generic/dialogues/dialouge_03", "I'll Wait", "Install Now", new Action.OnClickedHandler(Wait), new Action.OnClickedHandler(DeliverNow), duration, null);

                    if (upgradeManager == null)
                    {
                        upgradeManager = (UpgradeJobManager)FindObjectOfType(typeof(UpgradeJobManager));
                    }
                    if (upgradeManager != null && isActivated)
                    {
                        WheelItem currItem = theCar.WheelItems[theCar.WheelItems.Count - 1];

                        TimeSpan leftDuration = currItem.DeliverAt.Subtract(DateTime.UtcNow);
                        upgradeManager.upgradeButton.gameObject.SetActive(false);
                        upgradeManager.carinfoLabel.gameObject.SetActive(false);

                        upgradeManager.deliverButton.SetActive(true);

                        UILabelDynamic deliverGoldPrice = utiles.findChildByName<UILabelDynamic>(upgradeManager.deliverButton, "priceLabel");
                        deliverGoldPrice.TextKey = durGold.ToString();

                        string nameString = string.Empty;
                        if (leftDuration.Days > 0)
                        {
                            nameString += leftDuration.Days.ToString() + "d ";
                        }
                        if (leftDuration.Hours > 0)
                        {
                            nameString += leftDuration.Hours.ToString() + "h ";
                        }
                        if (leftDuration.Minutes > 0)
                        {
                            nameString += leftDuration.Minutes.ToString() + "m ";
                        }
                        if (leftDuration.Seconds > 0)
                        {
                            nameString += leftDuration.Seconds.ToString() + "s ";
                        }
                        nameString += "left";
                        upgradeManager.timeLeftLabel.TextKey = nameString;

                        // Progress is measured against this item's own WaitingTime rather than a
                        // combined total.
                        upgradeManager.progressBar.sliderValue = 1 - (float)(leftDuration.TotalMinutes / lastItemBought.WaitingTime);

                        upgradeManager.progressBar.transform.parent.gameObject.SetActive(true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Button entry point for paying to finish the pending delivery. DeliverNow ignores both of its
    /// arguments, so nulls are passed.
    /// </summary>
    public void Deliver()
    {
        if (isActivated && CurrentItems != null)
        {
            DeliverNow(null, null);
        }
    }

    public void ReloadWith(Item item)
    {

    }

    /// <summary>
    /// Polls the pending delivery each frame while the panel is active. As long as the last
    /// WheelItems entry is still in the future, it refreshes the countdown text and progress bar.
    /// Once that time passes, and if the item was seen pending and is not yet equipped, it equips
    /// the item.
    /// </summary>
    void Update()
    {
        if (!isActivated) { return; }
        if(upgradeManager.mechanicGui.wiz.Profile.Garage.Cars.Count == 0) { return; }
        // The car is only fetched when none is cached, so this path keeps using the car set by
        // earlier calls.
        if (theCar == null) { theCar = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar]; }
        if (theCar.WheelItems == null || theCar.WheelItems.Count == 0) { return; }

        if (theCar.WheelItems[theCar.WheelItems.Count - 1].DeliverAt > DateTime.UtcNow)
        {
            {
                awaitingDelivery = true;

                TimeSpan duration = theCar.WheelItems[theCar.WheelItems.Count - 1].DeliverAt.Subtract(DateTime.UtcNow);

                if (upgradeManager == null)
                {
                    upgradeManager = (UpgradeJobManager)FindObjectOfType(typeof(UpgradeJobManager));
                }
                if (upgradeManager != null && isActivated)
                {

                    WheelItem currItem = theCar.WheelItems[theCar.WheelItems.Count - 1];

                    string nameString = string.Empty;
                    if (duration.Days > 0)
                    {
                        nameString += duration.Days.ToString() + "d ";
                    }
                    if (duration.Hours > 0)
                    {
                        nameString += duration.Hours.ToString() + "h ";
                    }
                    if (duration.Minutes > 0)
                    {
                        nameString += duration.Minutes.ToString() + "m ";
                    }
                    if (duration.Seconds > 0)
                    {
                        nameString += duration.Seconds.ToString() + "s ";
                    }
                    nameString += "left";
                    upgradeManager.timeLeftLabel.TextKey = nameString;
                    // Example: an item with a 30-minute wait and 12 minutes left shows progress 1
                    // - 12/30 = 0.6.
                    upgradeManager.progressBar.sliderValue = 1 - ((float)(duration.TotalMinutes / currItem.waitingTime));
                }
            }
        }
        else
        {
            // Equipping happens only when this component saw the item pending while active. A
            // delivery that finishes while the panel is inactive is not equipped here.
            if (awaitingDelivery && theCar.PrimaryWheel != theCar.WheelItems.Count - 1)
            {
                performUpgrade(theCar.WheelItems.Count - 1);
            }
            awaitingDelivery = false;
        }
    }

    /// <summary>
    /// Equips the level below the current one. Nothing happens while a delivery is pending or when
    /// the car is already at level 0.
    /// </summary>
    public void Downgrade()
    {
        if (isActivated && CurrentItems != null)
        {
            theCar = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar];
            if (theCar.WheelItems[theCar.WheelItems.Count - 1].DeliverAt > DateTime.UtcNow)
            {
                return;
            }

            int currentCPI = theCar.PrimaryWheel;
            if (currentCPI > 0)
            {
                int newCPI = currentCPI - 1;
                performUpgrade(newCPI);
            }
        }
    }

    /// <summary>
    /// Pays gems to finish the pending delivery at once. The cost is the remaining time rounded up
    /// to whole GoldForDeliveryInMin blocks. On success it cancels the car's upgrade notification
    /// and equips the item; on failure with too few gems it offers the shop and refreshes the
    /// controls.
    /// </summary>
    private void DeliverNow(Action self, object data)
    {
        GuiManager.HideDeliveryMessage(false);

        

        LorleMex.V0_Delivery.ItemType deliveryType = LorleMex.V0_Delivery.ItemType.Wheel;
        int theCarId = upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar;
        // The item being delivered is always the car's last WheelItems entry.
        int deliveryIndex = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[theCarId].WheelItems.Count - 1; //Cause the last one is the next one
        WheelItem currItem = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[theCarId].WheelItems[deliveryIndex];
        TimeSpan leftDuration = currItem.DeliverAt.Subtract(DateTime.UtcNow);

        float dur = 0;
            dur = ((float)leftDuration.TotalSeconds) / (Config.GoldForDeliveryInMin*60);
            int durGold = Mathf.CeilToInt(dur);


        if (upgradeManager.mechanicGui.wiz.UpgradeDelivery(deliveryType, theCarId, deliveryIndex, durGold, DateTime.UtcNow))
        {
            // The confirmation message is skipped while the tutorial is unfinished; the
            // notification is cancelled and the item equipped either way.
            if (WizardManager.Current.Profile.TutorialFinished)
            {
                GuiManager.ShowOKMessage2("Good Choice!", "Your upgrade is installed!", "OK", null, "Generic/dialogues/dialouge_03", "OKmessageButton", false, null);
            }
            // The notification is identified by the car key and the car's reverse index, matching
            // the payload Wait uses when scheduling it.
            NotificationManager.CancelNotification(NotificationManager.NotificationType.CarUpgrade, new NotificationManager.NotificationPayload() { Key = theCar.Key, Index = upgradeManager.mechanicGui.wiz.Profile.Garage.GetCarIndexInReverse(theCar.Key) });

            performUpgrade(deliveryIndex);
        }
        else
        {
            // If the call failed but enough gems were present, no message is shown and the
            // controls are not refreshed.
            if (upgradeManager.mechanicGui.wiz.Profile.Gems < durGold)
            {
                GuiManager.ShowMessageTwoButtons("Generic/dialogues/pr_manager", this.gameObject, "Not Enough Gold", "You don't have enough gold to deliver this upgrade.\nWould you like to buy some?", "Cancel", "Shop", string.Empty, "Shop", string.Empty);
                this.loadNextUpgrade(this.isActivated);
            }
        }
    }

    /// <summary>
    /// Closes the install dialog and schedules a notification for the moment the last wheel item is
    /// due. It then refreshes the controls with the next-upgrade view forced on, even when the
    /// panel is inactive.
    /// </summary>
    private void Wait(Action self, object data)
    {
        theCar = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar];
        GuiManager.HideDeliveryMessage(false);
        WheelItem currItem = theCar.WheelItems[theCar.WheelItems.Count - 1];

        NotificationManager.ScheduleNotification(NotificationManager.NotificationType.CarUpgrade, new NotificationManager.NotificationPayload() { Key = theCar.Key, Index = upgradeManager.mechanicGui.wiz.Profile.Garage.GetCarIndexInReverse(theCar.Key) }, currItem.DeliverAt);

        this.loadNextUpgrade(true);
    }

    /// <summary>
    /// Equips the given level and refreshes the slots and controls. It serves upgrades, downgrades
    /// and deliveries alike. If the equip fails, currentIndex and the icons stay at the previous
    /// level, but the buttons are still reset and reloaded.
    /// </summary>
    private void performUpgrade(int index)
    {
        if (this.TryEquip(index) != null)
        {
            currentIndex = index;
        }

        for (int i = 0; i < slots.Length; i++)
        {
            if (i <= currentIndex)
            {
                slots[i].transform.FindChild("icon").gameObject.SetActive(true);
            }
            else
            {
                slots[i].transform.FindChild("icon").gameObject.SetActive(false);
            }
        }

        if (upgradeManager == null)
        {
            upgradeManager = (UpgradeJobManager)FindObjectOfType(typeof(UpgradeJobManager));
        }
        if (upgradeManager != null && isActivated)
        {
            upgradeManager.upgradeButton.gameObject.SetActive(true);

            upgradeManager.deliverButton.SetActive(false);
            upgradeManager.progressBar.transform.parent.gameObject.SetActive(false);
        }

        this.loadNextUpgrade(isActivated);
    }

    /// <summary>
    /// Buys the catalogue item at itemIndex. It returns null for an index past the end, for an item
    /// the car already owns, or when BuyItem fails; the last case also shows the no-money dialog.
    /// </summary>
    private Item TryBuy(int itemIndex)
    {
        if (itemIndex >= CurrentItems.Count)
        {
            return null;
        }

        theCar = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar];
        CurrentItems = upgradeManager.WheelCurrentItems;

        if (theCar.IsPurchased(CurrentItems[itemIndex]))
        {
            return null;
        }
        bool hasMoney = upgradeManager.mechanicGui.wiz.BuyItem(CurrentItems[itemIndex], false);
        if (hasMoney)
        {
            return CurrentItems[itemIndex];
        }
        else
        {
            GuiManager.ShowMessageTwoButtons("Generic/dialogues/pr_manager", this.gameObject, "No Money!", "You don't have enough money.\nWould you like to buy some?", "Cancel", "Shop", string.Empty, "Shop", string.Empty);

            return null;
        }

    }

    /// <summary>
    /// Equips the catalogue item at itemIndex, but only if the car owns it and ChangeCarWheel
    /// succeeds; otherwise it returns null and changes nothing.
    /// </summary>
    private Item TryEquip(int itemIndex)
    {
        if (itemIndex >= CurrentItems.Count)
        {
            return null;
        }

        theCar = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar];
        CurrentItems = upgradeManager.WheelCurrentItems;

        if (theCar.IsPurchased(CurrentItems[itemIndex]))
        {
            int theCarIndex = upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar;
            bool success = upgradeManager.mechanicGui.wiz.ChangeCarWheel(theCarIndex, itemIndex, DateTime.UtcNow);

            if (success)
            {
                return CurrentItems[itemIndex];
            }
            else
            {
                return null;
            }
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Moves forward one level but stops at the last: with three items and currentIndex 2 it stays
    /// at 2 and returns item 2. An empty catalogue returns null.
    /// </summary>
    private Item TryNext()
    {
        if (currentIndex < CurrentItems.Count - 1)
        {
            currentIndex++;
        }
        if (currentIndex >= CurrentItems.Count)
        {
            return null;
        }
        return CurrentItems[currentIndex];
    }

    /// <summary>
    /// Moves back one level but stops at 0. It returns null only when currentIndex is past the end
    /// of the list, for example when the list is empty.
    /// </summary>
    private Item TryPrev()
    {
        if (currentIndex > 0)
        {
            currentIndex--;
        }
        if (currentIndex >= CurrentItems.Count)
        {
            return null;
        }
        return CurrentItems[currentIndex];
    }

    /// <summary>
    /// Buys the level at currentIndex, not necessarily the one after the equipped level, and does
    /// not check isActivated.
    /// </summary>
    public void Buy()
    {
        Item buy = TryBuy(currentIndex);
        if (buy != null)
        {
            this.currentItem = buy;
            this.ReloadWith(this.currentItem);
        }
        else
        {
            this.ReloadWith(null);
        }
    }

    /// <summary>
    /// Equips the level at currentIndex. On failure currentItem keeps its previous value.
    /// </summary>
    public void Equip()
    {
        Item equip = TryEquip(currentIndex);
        if (equip != null)
        {
            this.currentItem = equip;
            this.ReloadWith(this.currentItem);
        }
        else
        {
            this.ReloadWith(null);
        }
        
    }

    /// <summary>
    /// Steps the selection forward. When TryNext returns null, currentItem stays unchanged.
    /// </summary>
    public void Next()
    {
        Item next = TryNext();
        if (next != null)
        {
            this.currentItem = next;
            this.ReloadWith(this.currentItem);
        }
        else
        {
            this.ReloadWith(null);
        }
        
    }

    /// <summary>
    /// Steps the selection back. When TryPrev returns null, currentItem stays unchanged.
    /// </summary>
    public void Prev()
    {
        Item prev = TryPrev();
        if (prev != null)
        {
            this.currentItem = prev;
            this.ReloadWith(this.currentItem);
        }
        else
        {
            this.ReloadWith(null);
        }
        
    }

    /// <summary>
    /// Opens the shop by invoking the main GUI's shop button handler.
    /// </summary>
    private void Shop()
    {
        TelvabexGUI.MainGui.shopButton.OnClick();
    }

}
