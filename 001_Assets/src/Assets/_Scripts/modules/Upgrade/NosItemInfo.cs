/*
 * Drives the garage panel for buying, installing and timing NOS upgrades on the player's primary
 * car. initialize takes the NOS catalogue from the upgrade manager, sizes and lights the level
 * slots, and sets the equipped index. Activate then refreshes the shared manager buttons through
 * loadNextUpgrade, which shows one of three states: upgrade price, pending delivery with a gold
 * cost, or top level. Upgrade and UpgradeMax buy levels and open a delivery dialog, and Update
 * counts down the newest purchase each frame and equips it once its delivery time passes. Most
 * methods re-read the car and catalogue from the profile, and isActivated gates nearly every UI
 * change.
 */
using UnityEngine;
using System.Collections.Generic;
using LorleMex;
using static LorleMex.ProfileV0.Market;
using System.Linq;
using System;

public class NosItemInfo : MonoBehaviour
{
   
    /// <summary>
    /// Reset to Category.Nos in OnEnable; initialize replaces it only when given a non-empty
    /// string.
    /// </summary>
    [HideInInspector]
    public string CurrentCategory = Category.Nos;
    [HideInInspector]
    public PerformanceBoard performanceBoard;
    /// <summary>
    /// Catalogue list from upgradeManager.CurrentNosItems. fullUpgradePrice and UpgradeMax treat
    /// its first NosItems.Count entries as already owned, so catalogue index i is level i on the
    /// car.
    /// </summary>
    [HideInInspector]
    public List<Item> CurrentItems;
	[HideInInspector]
	public Item currentItem;
    /// <summary>
    /// Most recent item returned by a purchase. Upgrade overwrites it with TryBuy's result, which
    /// can be null; UpgradeMax shows its dialog only when this is non-null after its loop.
    /// </summary>
    [HideInInspector]
    public Item lastItemBought;
    /// <summary>
    /// Index of the equipped level. It is set from PrimaryNos in initialize and moves in
    /// performUpgrade only after a successful equip. It decides which slot icons are lit and is the
    /// index Buy, Equip, Next and Prev act on.
    /// </summary>
    [HideInInspector]
    public int currentIndex;

    public UILabelDynamic nameLabel;
    public UILabelDynamic priceLabel;
    public UITextureDynamic bg;
    public UITextureDynamic bg_d;

    /// <summary>
    /// One slot per catalogue level. The child named "icon" is shown for every slot up to and
    /// including currentIndex, so currentIndex 2 lights slots 0, 1 and 2.
    /// </summary>
    public GameObject[] slots;
    
    /// <summary>
    /// Downgrade, UpgradeMax, Upgrade, Deliver and Update do nothing while this is false, and most
    /// writes to the manager's shared buttons also check it.
    /// </summary>
    public bool isActivated = false;

    /// <summary>
    /// Cached primary car. Most methods reload it from the profile before use, so it follows a
    /// change of primary car.
    /// </summary>
    private CarV0 theCar;

    
    public UpgradeJobManager upgradeManager;
    public GarageCameraManager gcm;
    /// <summary>
    /// Minutes of delivery time. Activate sums the pending levels; UpgradeMax rebuilds it while
    /// chaining purchases and then uses it as the progress bar's total.
    /// </summary>
    double fullWaitTime = 0;
    /// <summary>
    /// True while Update sees the newest NOS item still undelivered. The frame where it turns false
    /// is the only point where Update auto-equips that item.
    /// </summary>
    private bool awaitingDelivery = false;

    /// <summary>
    /// Fills only the references left empty in the inspector, finding each by child name; assigned
    /// ones are kept.
    /// </summary>
    void Awake() {
        if (nameLabel== null) {
            nameLabel = utiles.findChildByName<UILabelDynamic>(transform, "nameLabel");
        }
        if (priceLabel == null) {
            priceLabel = utiles.findChildByName<UILabelDynamic>(transform, "priceLabel");
        }
        if (bg==null) {
            bg = utiles.findChildByName<UITextureDynamic>(transform, "bg");
        }
        if (bg_d == null) {
            bg_d = utiles.findChildByName<UITextureDynamic>(transform, "bg_d");
        }
    }
    

    /// <summary>
    /// Repeat calls do nothing until DeActivate clears isActivated.
    /// </summary>
    public void Activate()
    {
        if (!isActivated)
        {
            if (bg_d!=null) {
                bg_d.gameObject.SetActive(true);
            }

            isActivated = true;

            // The car is loaded before the wait sum below reads its NOS list.
            theCar = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar];


            fullWaitTime = 0;
            // Adds waitingTime for each level above the equipped one whose DeliverAt is still in
            // the future. Example: PrimaryNos 1 and four items, with items 2 and 3 pending at 10
            // and 20 minutes, gives 30.
            for (int i = theCar.PrimaryNos; i < theCar.NosItems.Count; i++) {
                if (theCar.NosItems[i].DeliverAt>DateTime.UtcNow) {
                    fullWaitTime += theCar.NosItems[i].waitingTime;
                }
            }

            // Returns at once if CurrentItems is still null or empty, so initialize has to fill
            // the catalogue first for the buttons to be refreshed here.
            loadNextUpgrade(true);

            if (upgradeManager == null) {
                upgradeManager = (UpgradeJobManager)FindObjectOfType(typeof(UpgradeJobManager));
            }

			// Turns off the other categories' preview bars so only the NOS view stays highlighted.
			if (upgradeManager != null) {
				upgradeManager.deactivateTopspeedBar_d();
				upgradeManager.deactivateAccelerationBar_d();
				upgradeManager.deactivateHandlingBar_d();
			}
			
            if (gcm == null) {
                gcm = FindObjectOfType(typeof(GarageCameraManager)) as GarageCameraManager;
            }
            
            // Unity's bool conversion is false both for null and for a destroyed manager.
            if (gcm) {
                gcm.SwitchToCamera("NosCamera", 1.0f, CameraTransitionType.Moving);
            }

        }
    }

    /// <summary>
    /// Also runs from OnDisable. It clears the flag and overlay only; theCar and the item lists are
    /// kept.
    /// </summary>
    public void DeActivate()
    {
        isActivated = false;
        if (bg_d != null) {
            bg_d.gameObject.SetActive(false);
        }
    }


    void OnEnable() {
        if (upgradeManager == null) {
            upgradeManager = (UpgradeJobManager)FindObjectOfType(typeof(UpgradeJobManager));
        }

        CurrentCategory = Category.Nos;
    }
    

    /// <summary>
    /// Disabling the object deactivates the panel, so Activate has to run again afterwards.
    /// </summary>
    void OnDisable() {
        DeActivate();
    }


    public void SetPerformanceBoard(PerformanceBoard pb)
    {
        performanceBoard = pb;
    }

    // Reload Items
    public void initialize(string cat)
    {
        // A PrimaryCar of -1 means there is no primary car; returning here leaves CurrentItems and
        // the slots as they were.
        int primaryCarKey = upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar;
        if (primaryCarKey == -1) {
            return;
        }

        theCar = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[primaryCarKey];
        
		// An empty string keeps the previous category.
		if (cat.Length > 0)
			CurrentCategory = cat;

		

		CurrentItems = upgradeManager.CurrentNosItems;

        // Sets the x scale of the slots' shared parent from the item count. Only counts of 1 to 5
        // are handled; any other count leaves the scale as it was.
        if (slots != null && slots.Length>0) {
            if (CurrentItems.Count==1) {
                slots[0].transform.parent.transform.localScale = new Vector3(5, slots[0].transform.parent.transform.localScale.y, slots[0].transform.parent.transform.localScale.z);
            } else if (CurrentItems.Count == 2) {
                slots[0].transform.parent.transform.localScale = new Vector3(2.5f, slots[0].transform.parent.transform.localScale.y, slots[0].transform.parent.transform.localScale.z);
            } else if (CurrentItems.Count == 3) {
                slots[0].transform.parent.transform.localScale = new Vector3(1.66f, slots[0].transform.parent.transform.localScale.y, slots[0].transform.parent.transform.localScale.z);
            } else if (CurrentItems.Count == 4) {
                slots[0].transform.parent.transform.localScale = new Vector3(1.255f, slots[0].transform.parent.transform.localScale.y, slots[0].transform.parent.transform.localScale.z);
            } else if (CurrentItems.Count == 5) {
                slots[0].transform.parent.transform.localScale = new Vector3(0.75f, slots[0].transform.parent.transform.localScale.y, slots[0].transform.parent.transform.localScale.z);
            }
            
        }

        // Reads the equipped level straight from the profile, not from theCar.
        int carKey = upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar;
        int primaryNos = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[carKey].PrimaryNos;
        
        // If the equipped index is at or past the catalogue size, every slot is hidden. Example: 3
        // catalogue items with primaryNos 3.
        if (primaryNos >= CurrentItems.Count)
        {
            for (int i = 0; i < slots.Length;i++ )
                slots[i].SetActive(false);
            ReloadWith(null);
            return;
        }

        // The slot loop below lights icons up to this index.
        currentIndex = primaryNos;

        for (int i = 0; i < slots.Length; i++) {
            slots[i].SetActive(true);
            if (i <= (currentIndex)) {
                slots[i].transform.FindChild("icon").gameObject.SetActive(true);
            } else {
                slots[i].transform.FindChild("icon").gameObject.SetActive(false);
            }
        }


    }

    /// <summary>
    /// Picks one of three states for the manager's shared buttons. If a next level exists and the
    /// newest item is pending, it shows the deliver button with its gold cost. If a next level
    /// exists and nothing is pending, it shows the price, CPI gain and max-upgrade price. At the
    /// last level it hides the action buttons. Achievements are checked at the end unless an early
    /// return happens first.
    /// </summary>
    void loadNextUpgrade(bool showNextUpgrade) {
        if (CurrentItems == null || CurrentItems.Count == 0) {
            return;
        }

        int carKey = upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar;
        int primaryNos = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[carKey].PrimaryNos;

        theCar = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar];
        CurrentItems = upgradeManager.CurrentNosItems;

        // With no NOS items on the car, it returns before UpdateNosInfo and the achievement check.
        if (theCar.NosItems == null || theCar.NosItems.Count == 0) {
            return;
        }




        // The next level is the one after the equipped index; when this fails, the car is at the
        // catalogue's last level.
        if ((primaryNos+1) < CurrentItems.Count)
        {
            Item item = CurrentItems[(primaryNos+1)];
            
            if (upgradeManager == null) {
                upgradeManager = (UpgradeJobManager)FindObjectOfType(typeof(UpgradeJobManager));
            }

            if (upgradeManager != null) {
                upgradeManager.UpdateNosInfo(showNextUpgrade);
            }
                       

            if (upgradeManager != null && showNextUpgrade) {

                // Only the last NOS item is checked, since both purchase paths read it as the
                // newest one. While it is pending, upgrade, max and downgrade stay hidden.
                if (theCar.NosItems[theCar.NosItems.Count-1].DeliverAt > DateTime.UtcNow) {
                    TimeSpan diff = theCar.NosItems[theCar.NosItems.Count - 1].DeliverAt.Subtract(DateTime.UtcNow);
                    // Gold cost is the remaining seconds divided by the seconds one gold covers,
                    // rounded up. Example: if GoldForDeliveryInMin were 5, 12m 30s left gives 750
                    // / 300 = 2.5, so 3 gold.
                    float timeToDeliver = (float)diff.TotalSeconds / (Config.GoldForDeliveryInMin * 60);
                    int val = Mathf.CeilToInt(timeToDeliver);

                    upgradeManager.upgradeButton.SetActive(false);
                    upgradeManager.upgradeMaxButton.SetActive(false);
                    upgradeManager.downgradeButton.SetActive(false);
                    upgradeManager.carinfoLabel.gameObject.SetActive(false);

                    upgradeManager.deliverButton.SetActive(true);
                    utiles.findChildByName<UILabelDynamic>(upgradeManager.deliverButton, "priceLabel").TextKey = val.ToString();
                    upgradeManager.progressBar.transform.parent.gameObject.SetActive(true);

                } else {

                    upgradeManager.upgradeButton.SetActive(true);
                    utiles.findChildByName<UILabelDynamic>(upgradeManager.upgradeButton, "moneyLabel").TextKey =
                    item.Price.ToString("#");

                    // CPI gain is the next catalogue item's CPI minus the equipped item's CPI.
                    // Example: 14.0 against 12.5 shows "+ 1.5".
                    float increacedAcceleration = ((float)item.CPI - (float)theCar.NosItems[theCar.PrimaryNos].CPI);

                    // The bracketed hex codes are colour tags embedded in the label text.
                    upgradeManager.carcpiLabel.TextKey = "CPI: " + theCar.GetTotalCPI().ToString("F1") + "[00FF00]" + " + " + increacedAcceleration.ToString("F1") + " [00FF00]";
                    if (upgradeManager.topMenuGui != null) {
                        upgradeManager.topMenuGui.carCPILabel.text = "_s" + theCar.GetTotalCPI().ToString("F1") + "[00FF00]" + " + " + increacedAcceleration.ToString("F1") + " [00FF00]s_";
                    }
                    upgradeManager.carinfoLabel.TextKey = item.Desc;
                    upgradeManager.carinfoLabel.gameObject.SetActive(true);

                    // The downgrade button is hidden at level 0; this branch never turns it back
                    // on.
                    if (theCar.PrimaryNos <= 0) {
                        upgradeManager.downgradeButton.SetActive(false);
                    }

                    upgradeManager.deliverButton.SetActive(false);
                    upgradeManager.progressBar.transform.parent.gameObject.SetActive(false);

                    // Returns 0 once the car owns as many items as the catalogue has, and the max
                    // button is then hidden.
                    double fullUpgradePriceResult = fullUpgradePrice();

                    if (fullUpgradePriceResult > 0) {
                        upgradeManager.upgradeMaxButton.SetActive(true);
                        utiles.findChildByName<UILabelDynamic>(upgradeManager.upgradeMaxButton, "moneyLabel").TextKey = fullUpgradePriceResult.ToString();
                    } else {
                        upgradeManager.upgradeMaxButton.SetActive(false);
                    }
                }
            }
        }
        else
        {
            if (upgradeManager == null) {
                upgradeManager = (UpgradeJobManager)FindObjectOfType(typeof(UpgradeJobManager));
            }

            if (upgradeManager != null) {
                upgradeManager.UpdateNosInfo(showNextUpgrade);

                // At the top level the shared buttons are touched only while this panel is the
                // active one.
                if (isActivated) {
                    upgradeManager.upgradeButton.SetActive(false);
                    upgradeManager.downgradeButton.SetActive(false);
                    upgradeManager.carinfoLabel.gameObject.SetActive(false);

                    upgradeManager.deliverButton.SetActive(false);
                    upgradeManager.upgradeMaxButton.SetActive(false);
                    upgradeManager.progressBar.transform.parent.gameObject.SetActive(false);

                    upgradeManager.carcpiLabel.TextKey = "CPI: " + theCar.GetTotalCPI().ToString("0.00");
                    if (upgradeManager.topMenuGui != null) {
                        upgradeManager.topMenuGui.updateCarInfoInGarage();
                    }
                }
            }
        }

        if (upgradeManager != null) {
           
            upgradeManager.checkForAchievements();
        }
    }

    /// <summary>
    /// Uses the same next-level test as loadNextUpgrade: PrimaryNos + 1 must be below the catalogue
    /// size.
    /// </summary>
    private bool isNextUpgradeAvailable() {
        int primaryCarKey = upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar;
        int primaryNos = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[primaryCarKey].PrimaryNos;
        CurrentItems = upgradeManager.CurrentNosItems;

        if (((primaryNos + 1) < CurrentItems.Count)) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Refused while the newest item is still pending. Otherwise it equips the previous level
    /// through performUpgrade, which only succeeds for purchased items.
    /// </summary>
    public void Downgrade() {
        if (!isActivated || CurrentItems == null) {
            return;
        }

        theCar = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar];
        
        if (theCar.NosItems[theCar.NosItems.Count - 1].DeliverAt > DateTime.UtcNow) {
            return;
        }

        if (theCar.PrimaryNos > 0) {
            int item = theCar.PrimaryNos - 1;
            performUpgrade(item);
        }
    }

    /// <summary>
    /// Sums the prices of catalogue entries from index NosItems.Count to the end. Example: 5
    /// entries with 2 owned and prices 100, 200 and 300 for entries 2 to 4 gives 600; owning all 5
    /// gives 0.
    /// </summary>
    double fullUpgradePrice() {
        int carKey = upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar;
        theCar = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[carKey];
        CurrentItems = upgradeManager.CurrentNosItems;

        double maxPrice = 0;
        if (theCar.NosItems.Count == CurrentItems.Count) {
            return 0;
        } else {
            for (int i = theCar.NosItems.Count; i < CurrentItems.Count; i++) {
                maxPrice += CurrentItems[i].Price;
            }
        }
        return maxPrice;
    }

    /// <summary>
    /// Buys every level the car does not own yet, chaining their delivery times, then shows one
    /// delivery dialog and starts the countdown display.
    /// </summary>
    public void UpgradeMax() {
        if (!isActivated || CurrentItems == null) {
            return;
        }
        int carKey = upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar;
        theCar = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[carKey];
        CurrentItems = upgradeManager.CurrentNosItems;
        
        if (theCar.NosItems.Count == CurrentItems.Count) {
            return;
        } else {
            double maxPrice = 0;
            for (int i = theCar.NosItems.Count; i < CurrentItems.Count; i++) {
                maxPrice += CurrentItems[i].Price;
            }

            // The whole total is checked against Money before any purchase, so a shortfall buys
            // nothing and only shows the money dialog.
            if (maxPrice > upgradeManager.mechanicGui.wiz.Profile.Money) {
                GuiManager.ShowMessageTwoButtons("Generic/dialogues/pr_manager", gameObject, "No Money!", "You don't have enough money.\nWould you like to buy some?", "Cancel", "Shop", string.Empty, "Shop", string.Empty);
                return;
            }

            // Each purchase gets a time of now plus the wait built up so far. With waits of 10, 20
            // and 30 minutes the items get offsets of 0, 10 and 30, and fullWaitTime ends at 60.
            fullWaitTime = 0;
            for (int i = theCar.NosItems.Count; i < CurrentItems.Count; i++) {
                // Purchased items are skipped, and a failed BuyItem adds nothing to the wait.
                if (!theCar.IsPurchased(CurrentItems[i])) {
                    if (upgradeManager.mechanicGui.wiz.BuyItem(CurrentItems[i], false, string.Empty, DateTime.UtcNow.AddMinutes(fullWaitTime))) {
                        lastItemBought = CurrentItems[i];
                        fullWaitTime += lastItemBought.WaitingTime;
                    }
                }
            }

            if (lastItemBought != null) {

                string message1 = "Upgrade will install in:";
                // The minute total is cast to int, so a fractional minute is dropped from the
                // dialog's timer.
                TimeSpan timeUntilDelivery = new TimeSpan(0, (int)fullWaitTime, 0);
                // This equals total minutes divided by GoldForDeliveryInMin. Example: 60 minutes
                // at 5 per gold gives 12.
                float timeToDeliver = (float)(fullWaitTime * 60) / (Config.GoldForDeliveryInMin * 60);
                int val = Mathf.CeilToInt(timeToDeliver);

                GuiManager.ShowDeliveryMessage(gameObject, "Install", message1, val.ToString(), "Mechanic", "Generic/dialogues/dialouge_03", "I'll Wait", "Install Now", Wait, DeliverNow, timeUntilDelivery, null);

                if (upgradeManager == null) {
                    upgradeManager = (UpgradeJobManager)FindObjectOfType(typeof(UpgradeJobManager));
                }


                if (upgradeManager != null && isActivated) {
                    // The newest NOS item is taken as the end of the chain just bought.
                    NosItem nosItem = theCar.NosItems[theCar.NosItems.Count - 1];

                    TimeSpan deliverTimeDifference = nosItem.DeliverAt.Subtract(DateTime.UtcNow);

                    upgradeManager.upgradeButton.gameObject.SetActive(false);
                    upgradeManager.upgradeMaxButton.gameObject.SetActive(false);
                    upgradeManager.carinfoLabel.gameObject.SetActive(false);

                    upgradeManager.deliverButton.SetActive(true);
                    utiles.findChildByName <UILabelDynamic>(upgradeManager.deliverButton, "priceLabel").TextKey = val.ToString();

                    // Zero units are left out, so 1 hour, 0 minutes and 5 seconds reads "1h 5s
                    // left". With all units zero the text is just "left".
                    string timeLeft = string.Empty;
                    if (deliverTimeDifference.Days > 0) {
                        timeLeft += deliverTimeDifference.Days.ToString() + "d ";
                    }
                    if (deliverTimeDifference.Hours > 0) {
                        timeLeft += deliverTimeDifference.Hours.ToString() + "h ";
                    }
                    if (deliverTimeDifference.Minutes > 0) {
                        timeLeft += deliverTimeDifference.Minutes.ToString() + "m ";
                    }
                    if (deliverTimeDifference.Seconds > 0) {
                        timeLeft += deliverTimeDifference.Seconds.ToString() + "s ";
                    }

                    timeLeft += "left";
                    upgradeManager.timeLeftLabel.TextKey = timeLeft;
                    
                    // Progress is the elapsed share of the chained wait. Example: 45 of 60 minutes
                    // left gives 0.25.
                    upgradeManager.progressBar.sliderValue = 1 - (float)(deliverTimeDifference.TotalMinutes / fullWaitTime);
                    upgradeManager.progressBar.transform.parent.gameObject.SetActive(true);
                }
            }

        }
    }

    /// <summary>
    /// Equips the next level if it is already owned and delivered; otherwise it buys that level and
    /// opens the delivery dialog.
    /// </summary>
    public void Upgrade() {
        if (!isActivated || CurrentItems == null) {
            return;
        }

        int carKey = upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar;
        int primaryNos = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[carKey].PrimaryNos;

        theCar = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar];
        CurrentItems = upgradeManager.CurrentNosItems;

        // If the car already holds the next level and its DeliverAt has passed, it is equipped
        // without buying again.
        if (theCar.PrimaryNos + 1 < theCar.NosItems.Count && theCar.NosItems[theCar.PrimaryNos + 1].DeliverAt < DateTime.UtcNow) {
            performUpgrade(theCar.PrimaryNos + 1);

        } else {
            if ((primaryNos + 1) < CurrentItems.Count) {
                // TryBuy returns null both for an item already purchased and for a failed
                // purchase, and then no dialog opens.
                lastItemBought = TryBuy((primaryNos + 1));
                if (lastItemBought != null) {

                    string message1 = "Upgrade will install in:";
                    TimeSpan timeUntilDelivery = new TimeSpan(0, (int)lastItemBought.WaitingTime, 0);
                    // Gold cost for this one item: its wait in minutes divided by
                    // GoldForDeliveryInMin, rounded up. Example: a 7-minute wait at 5 per gold
                    // costs 2.
                    float timeToDeliver = (float)(lastItemBought.WaitingTime * 60) / (Config.GoldForDeliveryInMin * 60);
                    int val = Mathf.CeilToInt(timeToDeliver);

                    GuiManager.ShowDeliveryMessage(gameObject, "Install", message1, val.ToString(), "Mechanic", "Generic/dialogues/dialouge_03", "I'll Wait", "Install Now", Wait, DeliverNow, timeUntilDelivery, null);

                    if (upgradeManager == null) {
                        upgradeManager = (UpgradeJobManager)FindObjectOfType(typeof(UpgradeJobManager));
                    }


                    if (upgradeManager != null && isActivated) {
                        // The item just bought is read as the last one in the car's NOS list.
                        NosItem nosItem = theCar.NosItems[theCar.NosItems.Count - 1];

                        TimeSpan deliverTimeDifference = nosItem.DeliverAt.Subtract(DateTime.UtcNow);

                        upgradeManager.upgradeButton.gameObject.SetActive(false);
                        upgradeManager.carinfoLabel.gameObject.SetActive(false);

                        upgradeManager.deliverButton.SetActive(true);
                        utiles.findChildByName <UILabelDynamic>(upgradeManager.deliverButton, "priceLabel").TextKey = val.ToString();

                        string timeLeft = string.Empty;
                        if (deliverTimeDifference.Days > 0) {
                            timeLeft += deliverTimeDifference.Days.ToString() + "d ";
                        }
                        if (deliverTimeDifference.Hours > 0) {
                            timeLeft += deliverTimeDifference.Hours.ToString() + "h ";
                        }
                        if (deliverTimeDifference.Minutes > 0) {
                            timeLeft += deliverTimeDifference.Minutes.ToString() + "m ";
                        }
                        if (deliverTimeDifference.Seconds > 0) {
                            timeLeft += deliverTimeDifference.Seconds.ToString() + "s ";
                        }

                        timeLeft += "left";
                        upgradeManager.timeLeftLabel.TextKey = timeLeft;

                        // Progress is measured against this item's own WaitingTime.
                        upgradeManager.progressBar.sliderValue = 1 - (float)(deliverTimeDifference.TotalMinutes / lastItemBought.WaitingTime);
                        upgradeManager.progressBar.transform.parent.gameObject.SetActive(true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Button entry point for instant delivery; it runs the same path as the dialog's "Install Now"
    /// callback.
    /// </summary>
    public void Deliver() {
        if (!isActivated || CurrentItems == null) {
            return;
        }

        DeliverNow(null, null);
    }
    

    public void ReloadWith(Item item)
    {
    }


    /// <summary>
    /// Each frame while active, it updates the countdown for the newest NOS item and equips it on
    /// the first frame its delivery time has passed.
    /// </summary>
    private void Update() {
     
        if (!isActivated) {
            return;
        }

        // A garage with no cars stops here before any car is indexed.
        if (upgradeManager.mechanicGui.wiz.Profile.Garage.Cars.Count==0) {
            return;
        }

        // theCar is only loaded here when still unset, so Update keeps the car cached by earlier
        // calls.
        if (theCar == null) {
            theCar = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar];
        }

        if (theCar.NosItems == null || theCar.NosItems.Count == 0) {
            return;
        }

        // While delivery is pending, the flag stays set and the time label and progress bar are
        // rewritten every frame.
        if (theCar.NosItems[theCar.NosItems.Count - 1].DeliverAt > DateTime.UtcNow) {
            awaitingDelivery = true;

            TimeSpan deliverTimeDifference = theCar.NosItems[theCar.NosItems.Count - 1].DeliverAt.Subtract(DateTime.UtcNow);

            if (upgradeManager == null) {
                upgradeManager = (UpgradeJobManager)FindObjectOfType(typeof(UpgradeJobManager));
            }
            if (upgradeManager != null && isActivated) {

                NosItem nosItem = theCar.NosItems[theCar.NosItems.Count - 1];

                string timeLeft = string.Empty;
                if (deliverTimeDifference.Days > 0) {
                    timeLeft += deliverTimeDifference.Days.ToString() + "d ";
                }
                if (deliverTimeDifference.Hours > 0) {
                    timeLeft += deliverTimeDifference.Hours.ToString() + "h ";
                }
                if (deliverTimeDifference.Minutes > 0) {
                    timeLeft += deliverTimeDifference.Minutes.ToString() + "m ";
                }
                if (deliverTimeDifference.Seconds > 0) {
                    timeLeft += deliverTimeDifference.Seconds.ToString() + "s ";
                }

                timeLeft += "left";
                upgradeManager.timeLeftLabel.TextKey = timeLeft;

                // Progress uses the newest item's waitingTime as the total. Example: 3 of 12
                // minutes left gives 0.75.
                upgradeManager.progressBar.sliderValue = 1 - (float)(deliverTimeDifference.TotalMinutes / nosItem.waitingTime);
            }
        } else {
            // Runs once as the pending state ends, and only if the delivered item is not already
            // equipped. A panel opened after delivery has passed never sets awaitingDelivery, so
            // it does not auto-equip.
            if (awaitingDelivery && theCar.PrimaryNos != theCar.NosItems.Count - 1) {
                performUpgrade(theCar.NosItems.Count - 1);
            }
            awaitingDelivery = false;
        }
    }
    
    /// <summary>
    /// Callback for "Install Now" and for Deliver. It prices the remaining wait in gold with the
    /// same rounding as loadNextUpgrade and asks UpgradeDelivery to finish the newest item. On
    /// success it cancels the scheduled notification and equips that item; on failure with too
    /// little gold it opens the shop prompt and refreshes the buttons.
    /// </summary>
    private void DeliverNow(Action self, System.Object data) {
        GuiManager.HideDeliveryMessage(false);



        V0_Delivery.ItemType itemType = V0_Delivery.ItemType.Nos;

        int primaryCarKey = upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar;
        // The newest NOS item is always the one delivered.
        int itemIndex = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[primaryCarKey].NosItems.Count-1;
        NosItem theNos = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[primaryCarKey].NosItems[itemIndex];
        

        TimeSpan diff = theNos.DeliverAt.Subtract(DateTime.UtcNow);
        float timeToDeliver = (float)diff.TotalSeconds / (Config.GoldForDeliveryInMin*60);
        int val = Mathf.CeilToInt(timeToDeliver);
        if (upgradeManager.mechanicGui.wiz.UpgradeDelivery(itemType, primaryCarKey, itemIndex, val, DateTime.UtcNow)) {
            if (WizardManager.Current.Profile.TutorialFinished) {
                GuiManager.ShowOKMessage2("Good Choice!", "Your upgrade is installed!", "OK", null, "Generic/dialogues/dialouge_03", "OKmessageButton", false, null);
            }
            // The notification is found by the car's Key and its reversed garage index, the same
            // payload that Wait schedules.
            NotificationManager.CancelNotification(NotificationManager.NotificationType.CarUpgrade, new NotificationManager.NotificationPayload() { Key = theCar.Key, Index = upgradeManager.mechanicGui.wiz.Profile.Garage.GetCarIndexInReverse(theCar.Key) });
            performUpgrade(itemIndex);

        } else {
            // A failure with enough gold shows nothing and leaves the buttons unchanged.
            if (upgradeManager.mechanicGui.wiz.Profile.Gems < val) {
                GuiManager.ShowMessageTwoButtons("Generic/dialogues/pr_manager", gameObject, "Not Enough Gold", "You don't have enough gold to deliver this upgrade.\nWould you like to buy some?", "Cancel", "Shop", string.Empty, "Shop", string.Empty);
                loadNextUpgrade(isActivated);
            }
        } 
    }

    private void Wait(Action self, System.Object data) {
        theCar = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar];

        GuiManager.HideDeliveryMessage(false);
        NosItem theItem = theCar.NosItems[theCar.NosItems.Count - 1];
        NotificationManager.ScheduleNotification(NotificationManager.NotificationType.CarUpgrade, new NotificationManager.NotificationPayload() { Key = theCar.Key, Index = upgradeManager.mechanicGui.wiz.Profile.Garage.GetCarIndexInReverse(theCar.Key) }, theItem.DeliverAt);

        loadNextUpgrade(true);
    }
    
    
    /// <summary>
    /// Tries to equip the level at index, then relights slot icons from currentIndex, which only
    /// moves if the equip worked. It ends by refreshing buttons through loadNextUpgrade, which
    /// changes the shared buttons only while the panel is active.
    /// </summary>
    private void performUpgrade(int index) {   
        if (TryEquip(index) != null) {
            currentIndex = index;
        }

        for (int i = 0; i < slots.Length; i++) {
            if (i <= (currentIndex)) {
                slots[i].transform.FindChild("icon").gameObject.SetActive(true);
            } else {
                slots[i].transform.FindChild("icon").gameObject.SetActive(false);
            }
        }
        
        if (upgradeManager == null) {
            upgradeManager = (UpgradeJobManager)FindObjectOfType(typeof(UpgradeJobManager));
        }

        if (upgradeManager != null && isActivated) {
            upgradeManager.upgradeButton.gameObject.SetActive(true);

            upgradeManager.deliverButton.SetActive(false);
            upgradeManager.progressBar.transform.parent.gameObject.SetActive(false);
        }

        loadNextUpgrade(isActivated);
    }
    
	/// <summary>
	/// Returns null for an index past the catalogue or an item already owned, without a message. A
	/// failed BuyItem shows the money dialog and also returns null.
	/// </summary>
	private Item TryBuy(int itemIndex) {
        if (itemIndex >= CurrentItems.Count)
            return null;

        theCar = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar];
        CurrentItems = upgradeManager.CurrentNosItems;

        if (!theCar.IsPurchased(CurrentItems[itemIndex])) {
            if (upgradeManager.mechanicGui.wiz.BuyItem(CurrentItems[itemIndex], false))
                return CurrentItems[itemIndex];
            else {
                GuiManager.ShowMessageTwoButtons("Generic/dialogues/pr_manager", gameObject, "No Money!", "You don't have enough money.\nWould you like to buy some?", "Cancel", "Shop", string.Empty, "Shop", string.Empty);
                return null;
            }  
        }

        return null;
	}

	/// <summary>
	/// Equips only purchased items, through ChangeCarNos on the primary car. Out-of-range, unowned
	/// or refused items give null.
	/// </summary>
	private Item TryEquip(int itemIndex) {
        if (itemIndex >= CurrentItems.Count)
            return null;

        theCar = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar];
        CurrentItems = upgradeManager.CurrentNosItems;

        if (theCar.IsPurchased(CurrentItems[itemIndex])) {

            int primaryCarKey = upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar;


            if (upgradeManager.mechanicGui.wiz.ChangeCarNos(primaryCarKey, itemIndex, DateTime.UtcNow)) {
                return CurrentItems[itemIndex];
            } else
                return null;
        }

		return null;
	}

	/// <summary>
	/// Steps forward but stops at the last index. With an empty list the index stays put and the
	/// range check returns null.
	/// </summary>
	private Item TryNext() {
		if (currentIndex < (CurrentItems.Count - 1))
			currentIndex++;

        if (currentIndex >= CurrentItems.Count)
            return null;

		return CurrentItems[currentIndex];
	}

	/// <summary>
	/// Steps back but stops at 0. The range check returns null if the catalogue has shrunk below
	/// currentIndex.
	/// </summary>
	private Item TryPrev()
	{
		if (currentIndex > 0)
			currentIndex--;

       if (currentIndex >= CurrentItems.Count)
            return null;

		return CurrentItems[currentIndex];
	}

	/// <summary>
	/// Buys the level at currentIndex. currentItem changes only when TryBuy returns an item.
	/// </summary>
	public void Buy()
	{
		Item item = TryBuy(currentIndex);
		if (item != null)
		{
			currentItem = item;
			ReloadWith(currentItem);
		}
        else
        {
            ReloadWith(null);
        }
	}

	/// <summary>
	/// Equips the level at currentIndex. currentItem changes only when TryEquip succeeds.
	/// </summary>
	public void Equip()
	{
		Item item = TryEquip(currentIndex);
		if (item != null)
		{
			currentItem = item;
			ReloadWith(currentItem);
		}
        else
        {
            ReloadWith(null);
        }
	}

	/// <summary>
	/// Moves the browsing index forward and records the item found there, if any.
	/// </summary>
	public void Next()
	{
		Item item = TryNext();
		if (item != null)
		{
			currentItem = item;
            ReloadWith(currentItem);
		}
        else
        {
            ReloadWith(null);
        }
	}

	/// <summary>
	/// Moves the browsing index back and records the item found there, if any.
	/// </summary>
	public void Prev()
	{
		Item item = TryPrev();
        if (item != null)
        {
            currentItem = item;
            ReloadWith(currentItem);
        }
        else
        {
            ReloadWith(null);
        }
	}

    /// <summary>
    /// Opens the shop by invoking the main GUI's shop button click handler.
    /// </summary>
    private void Shop() {
        TelvabexGUI.MainGui.shopButton.OnClick();
    }
}
