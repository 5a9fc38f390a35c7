/*
 * Runs the brake upgrade panel of the garage mechanic screen for the profile's primary car. It
 * compares the car's owned BrakeItems with the catalog list held by UpgradeJobManager, buys and
 * equips upgrades through the wizard, and keeps the manager's shared buttons, labels and progress
 * bar in step. initialize must run first, because the purchase paths return while CurrentItems is
 * null; Activate then totals the pending wait, refreshes the panel and moves the garage camera. A
 * purchase puts an item into timed delivery, which the player either pays to finish through
 * DeliverNow or waits out, while Update polls each frame and equips the newest item once its
 * DeliverAt passes. Equipping through performUpgrade, and the wait and failed-payment outcomes,
 * all end in loadNextUpgrade, which picks the pending, ready or fully upgraded layout.
 */
using UnityEngine;
using System.Collections.Generic;
using LorleMex;
using static LorleMex.ProfileV0.Market;
using System;

public class BrakeItemInfo : MonoBehaviour
{
    [HideInInspector]
    public PerformanceBoard performanceBoard;

    [HideInInspector]
    public List<Item> CurrentItems;

    [HideInInspector]
    public Item currentItem;

    /// <summary>
    /// Set by Upgrade and UpgradeMax; as a field it keeps the last purchase across calls.
    /// </summary>
    [HideInInspector]
    public Item lastItemBought;

    /// <summary>
    /// Slot the icons are lit up to; initialize copies it from PrimaryBrake, performUpgrade updates
    /// it only when the equip succeeds, and Next and Prev move it.
    /// </summary>
    [HideInInspector]
    public int currentIndex;

    public UILabelDynamic nameLabel;
    public UILabelDynamic priceLabel;

    public UITextureDynamic bg;
    public UITextureDynamic bg_d;

    public GameObject[] slots = null;


    [HideInInspector]
    public string CurrentCategory = Category.Brake;

    public bool isActivated = false;

    /// <summary>
    /// Cached primary car; most methods reread it from the profile first, so a change of primary
    /// car is picked up.
    /// </summary>
    private CarV0 theCar = null;

    public UpgradeJobManager upgradeManager;


    public GarageCameraManager gcm;

    /// <summary>
    /// Minutes of delivery still pending, summed in Activate and UpgradeMax; UpgradeMax divides by
    /// it for the progress bar.
    /// </summary>
    private double fullWaitTime;

    /// <summary>
    /// Set by Update while the newest brake item is in delivery, so the first frame after it
    /// arrives equips it once.
    /// </summary>
    private bool deliveryPending = false;

    void Awake()
    {
        // Inspector assignments win; only missing references are looked up among the children by
        // name.
        if (nameLabel == null)
            nameLabel = utiles.findChildByName<UILabelDynamic>(transform, "nameLabel");

        if (priceLabel == null)
            priceLabel = utiles.findChildByName <UILabelDynamic>(transform, "priceLabel");

        if (bg == null)
            bg = utiles.findChildByName <UITextureDynamic>(transform, "bg");

        if (bg_d == null)
            bg_d = utiles.findChildByName<UITextureDynamic>(transform, "bg_d");
    }

    public void Activate()
    {
        // Guarded so a repeated activation does not recompute the wait or move the camera again.
        if (!isActivated)
        {


            if(bg_d != null)
                bg_d.gameObject.SetActive(true);

            isActivated = true;

            theCar = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar];

            fullWaitTime = 0;
            // Adds the waitingTime of each owned item from the equipped one onward whose DeliverAt
            // is still ahead; e.g. PrimaryBrake 1 with items 2 and 3 pending for 10 and 20 gives
            // 30.
            for (int i = theCar.PrimaryBrake; i < theCar.BrakeItems.Count; i++)
            {
                if (theCar.BrakeItems[i].DeliverAt > DateTime.UtcNow)
                {
                    fullWaitTime += theCar.BrakeItems[i].waitingTime;
                }
            }


            // isActivated was just set, so the panel refreshes with the purchase controls shown.
            loadNextUpgrade(isActivated);


            if (upgradeManager == null)
            {
                upgradeManager = (UpgradeJobManager)FindObjectOfType(typeof(UpgradeJobManager));
            }

            if (upgradeManager != null)
            {
                // Clears the overlays of the top speed, nitro and acceleration bars while the
                // brake panel is active.
                upgradeManager.deactivateTopspeedBar_d();
                upgradeManager.deactivateNitroBar_d();
                upgradeManager.deactivateAccelerationBar_d();
            }

            if (gcm == null)
                gcm = FindObjectOfType(typeof(GarageCameraManager)) as GarageCameraManager;

            if (gcm)
            {
                // Moves to the camera named "BrakeCamera" over one second.
                gcm.SwitchToCamera("BrakeCamera", 1f, CameraTransitionType.Moving);

            }
        }
    }

    public void DeActivate()
    {
        // Only clears the flag and the bg_d highlight; the manager's buttons are not touched here.
        isActivated = false;
        if (bg_d != null)
            bg_d.gameObject.SetActive(false);


    }

    void OnEnable()
    {
        if (upgradeManager == null)
        {
            upgradeManager = (UpgradeJobManager)FindObjectOfType(typeof(UpgradeJobManager));
        }

        CurrentCategory = Category.Brake;

    }
    void OnDisable()
    {
        // Disabling the object always deactivates it, so Update stops polling.
        DeActivate();
    }


    public void SetPerformanceBoard(PerformanceBoard pb)
    {
        performanceBoard = pb;
    }

    /// <summary>
    /// Binds the panel to the primary car and the manager's item list, sizes the slot row to the
    /// item count and lights slot icons up to the equipped index.
    /// </summary>
    public void initialize(string cat)
    {
        int primaryCar = upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar;

        if (primaryCar == -1) //-1 means no cars has been bought yet
        {
            return;
        }

        theCar = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[primaryCar];

        if (cat.Length > 0)
        {
            CurrentCategory = cat;
        }

        CurrentItems = upgradeManager.BrakeCurrentItems;

        if (slots != null && slots.Length > 0 )
        {
            // Stretches the parent of the slots along x by item count: 5, 2.5, 1.66, 1.255 or 0.75
            // for one to five items; any other count keeps the current scale.
            if (CurrentItems.Count == 1)
            {
                slots[0].transform.parent.transform.localScale = new Vector3(5f, slots[0].transform.parent.transform.localScale.y, slots[0].transform.parent.transform.localScale.z);
            }
            else if (CurrentItems.Count == 2)
            {
                slots[0].transform.parent.transform.localScale = new Vector3(2.5f, slots[0].transform.parent.transform.localScale.y, slots[0].transform.parent.transform.localScale.z);
            }
            else if (CurrentItems.Count == 3)
            {
                slots[0].transform.parent.transform.localScale = new Vector3(1.66f, slots[0].transform.parent.transform.localScale.y, slots[0].transform.parent.transform.localScale.z);
            }
            else if (CurrentItems.Count == 4)
            {
                slots[0].transform.parent.transform.localScale = new Vector3(1.255f, slots[0].transform.parent.transform.localScale.y, slots[0].transform.parent.transform.localScale.z);
            }
            else if (CurrentItems.Count == 5)
            {
                slots[0].transform.parent.transform.localScale = new Vector3(0.75f, slots[0].transform.parent.transform.localScale.y, slots[0].transform.parent.transform.localScale.z);
            }
        }

        int primaryCar2 = upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar;
        int currentIndex2 = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[primaryCar2].PrimaryBrake;

        // An equipped index past the end of the list hides every slot and stops here, leaving
        // currentIndex as it was.
        if (currentIndex2 >= CurrentItems.Count)
        {
            for (int i = 0; i < slots.Length; i++)
            {
                slots[i].SetActive(false);
            }

            ReloadWith(null);
            return;

        }

        currentIndex = currentIndex2;
        for (int i = 0; i < slots.Length; i++)
        {
            slots[i].SetActive(true);
            // Icons are lit for each slot up to and including the equipped one; e.g. index 2
            // lights slots 0, 1 and 2.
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
    /// Rebuilds the shared controls from the profile. When a catalog item follows the equipped one,
    /// it calls UpdateBrakeInfo and, if showNextUpgrade, either shows the deliver button with a
    /// coin price while the newest owned item is in delivery, or shows the upgrade price, CPI gain
    /// and buy-all price. At the end of the list it hides the purchase controls and shows the total
    /// CPI. Past the early return it ends with checkForAchievements.
    /// </summary>
    private void loadNextUpgrade(bool showNextUpgrade)
    {

        // Does nothing until initialize has filled the list.
        if (CurrentItems == null || CurrentItems.Count == 0)
            return;

        int primaryCar = upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar;
        int currentIndex = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[primaryCar].PrimaryBrake;

        theCar = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar];
        CurrentItems = upgradeManager.BrakeCurrentItems;

        if (currentIndex + 1 < CurrentItems.Count)//next available upgrade
        {
            Item currentAvailableForUpg = CurrentItems[currentIndex + 1];


            if (upgradeManager == null)
            {
                upgradeManager = (UpgradeJobManager)FindObjectOfType(typeof(UpgradeJobManager));
            }

            if (upgradeManager != null)
                upgradeManager.UpdateBrakeInfo(showNextUpgrade);

            if (upgradeManager != null && showNextUpgrade)
            {
                 // Only the newest owned item, the last one in BrakeItems, decides whether a
                 // delivery is pending.
                 if (theCar.BrakeItems[theCar.BrakeItems.Count - 1].DeliverAt > DateTime.UtcNow)
                {
                    TimeSpan ts = theCar.BrakeItems[theCar.BrakeItems.Count - 1].DeliverAt.Subtract(DateTime.UtcNow);

                    // Remaining seconds over GoldForDeliveryInMin minutes, rounded up; e.g. if
                    // that setting is 10, 25 minutes left gives 1500 / 600 = 2.5, so 3.
                    float ts_Minutes = (float)ts.TotalSeconds / (Config.GoldForDeliveryInMin * 60);
                    int coinprice = Mathf.CeilToInt(ts_Minutes);


                    upgradeManager.upgradeButton.SetActive(false);
                    upgradeManager.upgradeMaxButton.SetActive(false);

                    upgradeManager.downgradeButton.SetActive(false);
                    upgradeManager.carinfoLabel.gameObject.SetActive(false);


                    upgradeManager.deliverButton.SetActive(true);
                    utiles.findChildByName<UILabelDynamic>(upgradeManager.deliverButton, "priceLabel").TextKey = coinprice.ToString();

                    upgradeManager.progressBar.transform.parent.gameObject.SetActive(true);
                }
                else
                {
                    upgradeManager.upgradeButton.SetActive(true);


                    utiles.findChildByName<UILabelDynamic>(upgradeManager.upgradeButton, "moneyLabel").TextKey = currentAvailableForUpg.Price.ToString("#");


                    // CPI gain is the next catalog item's CPI minus the equipped item's; e.g. 5.0
                    // and 3.5 show "+ 1.5" beside the total.
                    float cpiDelta = (float)currentAvailableForUpg.CPI - (float)theCar.BrakeItems[theCar.PrimaryBrake].CPI;
                    upgradeManager.carcpiLabel.TextKey = "CPI: " + theCar.GetTotalCPI().ToString("F1") + "[00FF00] + " + cpiDelta.ToString("F1") + " [00FF00]";

                    if (upgradeManager.topMenuGui != null)
                    {
                        upgradeManager.topMenuGui.carCPILabel.text = "_s" + theCar.GetTotalCPI().ToString("F1") + "[00FF00] + " + cpiDelta.ToString("F1") + " [00FF00]s_";
                    }

                    upgradeManager.carinfoLabel.TextKey = currentAvailableForUpg.Desc;
                    upgradeManager.carinfoLabel.gameObject.SetActive(true);


                    // Hidden when no lower item exists below the equipped one.
                    if (theCar.PrimaryBrake <= 0)
                    {
                        upgradeManager.downgradeButton.SetActive(false);
                    }


                    upgradeManager.deliverButton.SetActive(false);

                    upgradeManager.progressBar.transform.parent.gameObject.SetActive(false);


                    // A positive sum means some catalog entries lie past the owned list, so the
                    // buy-all button shows their combined price.
                    double fullprice = fullUpgradePrice();
                    if (fullprice > 0)
                    {
                        upgradeManager.upgradeMaxButton.SetActive(true);
                        utiles.findChildByName<UILabelDynamic>(upgradeManager.upgradeMaxButton, "moneyLabel").TextKey = fullprice.ToString();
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
            // No catalog item follows the equipped one, so the car is fully upgraded in this
            // category.
            if (upgradeManager == null)
            {
                upgradeManager = (UpgradeJobManager)FindObjectOfType(typeof(UpgradeJobManager));
            }

            if (upgradeManager != null)
            {
                upgradeManager.UpdateBrakeInfo(showNextUpgrade);
                if (isActivated)
                {
                    upgradeManager.upgradeButton.SetActive(false);
                    upgradeManager.downgradeButton.SetActive(false);

                    upgradeManager.carinfoLabel.gameObject.SetActive(false);


                    upgradeManager.deliverButton.SetActive(false);
                    upgradeManager.upgradeMaxButton.SetActive(false);
                    upgradeManager.progressBar.transform.parent.gameObject.SetActive(false);
                    // The total is shown with two decimals here, against one decimal in the
                    // upgrade preview.
                    upgradeManager.carcpiLabel.TextKey = "CPI: " + theCar.GetTotalCPI().ToString("0.00");

                    if (upgradeManager.topMenuGui != null)
                    {
                        upgradeManager.topMenuGui.updateCarInfoInGarage();
                    }

                }

            }
        }

        if (upgradeManager != null)
        {
            upgradeManager.checkForAchievements();
        }
    }


    /// <summary>
    /// True when the catalog has an entry after the equipped index; e.g. index 3 with five items
    /// gives true, index 4 gives false.
    /// </summary>
    bool isNextUpgradeAvailable()
    {
        int primaryCar = upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar;
        int currentIndex = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[primaryCar].PrimaryBrake;

        CurrentItems = upgradeManager.BrakeCurrentItems;

        if (currentIndex + 1 < CurrentItems.Count)//next available upgrade
        {
            return true;
        }
        else
        {
            return false;
        }
    }


    /// <summary>
    /// Re-equips the item one below the equipped one. It is blocked while the newest item is still
    /// in delivery and when the first item is equipped.
    /// </summary>
    public void Downgrade()
    {
        if (!isActivated)
            return;

        if (CurrentItems == null) return;

        theCar = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar];

        if (theCar.BrakeItems[theCar.BrakeItems.Count - 1].DeliverAt > DateTime.UtcNow)
        {
            return;
        }

        if (theCar.PrimaryBrake > 0)
        {
            int i = theCar.PrimaryBrake - 1;
            performUpgrade(i);
        }
    }

    /// <summary>
    /// Sums the prices of catalog entries at positions from BrakeItems.Count to the end; e.g. two
    /// owned and five listed sums items 2, 3 and 4. Equal counts, or more owned than listed, give
    /// 0.
    /// </summary>
    private double fullUpgradePrice()
    {


        int primaryCar = upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar;

        theCar = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[primaryCar];
        CurrentItems = upgradeManager.BrakeCurrentItems;

        double price = 0;

       
        if(theCar.BrakeItems.Count == CurrentItems.Count)
        {
            return 0;
        }

        for (int i = theCar.BrakeItems.Count; i < CurrentItems.Count; i++)
        {
            price += CurrentItems[i].Price;
        }

      
        return price;


    }

    /// <summary>
    /// Buys every remaining catalog item at once if the money covers their total, chaining their
    /// delivery times one after another, then shows the install dialog and the pending controls.
    /// </summary>
    public void UpgradeMax()
    {
        if (!isActivated)
            return;


        if (CurrentItems == null)
        {
            return;
        }

        int primaryCar = upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar;

        theCar = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[primaryCar];
        CurrentItems = upgradeManager.BrakeCurrentItems;

        if (theCar.BrakeItems.Count == CurrentItems.Count)
        {
            return;
        }



        double price = 0;

        for (int i = theCar.BrakeItems.Count; i < CurrentItems.Count; i++)
        {
            price += CurrentItems[i].Price;
        }

     
        // The whole set is priced up front; with too little money nothing is bought and the shop
        // dialog appears.
        if (price > upgradeManager.mechanicGui.wiz.Profile.Money)
        {
            GuiManager.ShowMessageTwoButtons(
                 "Generic/dialogues/pr_manager",
                     gameObject,
                     "No Money!",
                     "You don't have enough money.\nWould you like to buy some?",
                     "Cancel",
                     "Shop",
                     string.Empty,
                     "Shop",
                     string.Empty);

            return;
        }

        fullWaitTime = 0;


        // Each purchase gets now plus the wait accumulated so far; with waits of 10 and 20 minutes
        // the second BuyItem gets now + 10 and fullWaitTime ends at 30. A failed purchase adds no
        // wait.
        for (int i = theCar.BrakeItems.Count; i < CurrentItems.Count; i++)
        {
            if (!theCar.IsPurchased(CurrentItems[i]))
            {
                if (upgradeManager.mechanicGui.wiz.BuyItem(CurrentItems[i], false,string.Empty,DateTime.UtcNow.AddMinutes(fullWaitTime)))
                {
                    lastItemBought = CurrentItems[i];
                    fullWaitTime += lastItemBought.WaitingTime;
                }
            }
        }


        if (lastItemBought != null)
        {
            string title = "Upgrade will install in:";

            TimeSpan ts = new TimeSpan(0, (int)fullWaitTime, 0);

            // (minutes × 60) / (GoldForDeliveryInMin × 60) reduces to fullWaitTime /
            // GoldForDeliveryInMin, rounded up.
            float ts_Minutes2 = (float)(fullWaitTime * 60) / (Config.GoldForDeliveryInMin * 60);
            int coinprice = Mathf.CeilToInt(ts_Minutes2);


 
                      GuiManager.ShowDeliveryMessage(gameObject,
                         "Install",
                         title,
                         coinprice.ToString(),
                         "Mechanic",
                         "Generic/dialogues/dialouge_03",
                         "I'll Wait",
                         "Install Now",
                         Wait,
                         DeliverNow,
                         ts,
                         null);




            if (upgradeManager == null)
            {
                upgradeManager = (UpgradeJobManager)FindObjectOfType(typeof(UpgradeJobManager));
            }



            if (upgradeManager != null && isActivated)
            {
                // The newest owned item's DeliverAt marks when the last item of the chain arrives.
                BrakeItem nitroItem = theCar.BrakeItems[theCar.BrakeItems.Count - 1];
                TimeSpan ingameWaitTime = nitroItem.DeliverAt.Subtract(DateTime.UtcNow);

                upgradeManager.upgradeButton.gameObject.SetActive(false);
                upgradeManager.upgradeMaxButton.gameObject.SetActive(false);

                upgradeManager.carinfoLabel.gameObject.SetActive(false);

                upgradeManager.deliverButton.SetActive(true);
                utiles.findChildByName<UILabelDynamic>(upgradeManager.deliverButton, "priceLabel").TextKey = coinprice.ToString();

                string hoursminuts = string.Empty;


                // Zero parts are skipped, so 1 hour 0 minutes 5 seconds reads "1h 5s left".
                if (ingameWaitTime.Days > 0)
                {
                    hoursminuts += ingameWaitTime.Days.ToString() + "d ";
                }

                if (ingameWaitTime.Hours > 0)
                {
                    hoursminuts += ingameWaitTime.Hours.ToString() + "h ";
                }

                if (ingameWaitTime.Minutes > 0)
                {
                    hoursminuts += ingameWaitTime.Minutes.ToString() + "m ";
                }

                if (ingameWaitTime.Seconds > 0)
                {
                    hoursminuts += ingameWaitTime.Seconds.ToString() + "s ";
                }

                hoursminuts += "left";

                upgradeManager.timeLeftLabel.TextKey = hoursminuts;

                // Elapsed share of the chain's total; 15 minutes left of 60 gives 0.75.
                upgradeManager.progressBar.sliderValue = 1f - (float)(ingameWaitTime.TotalMinutes / fullWaitTime);

                upgradeManager.progressBar.transform.parent.gameObject.SetActive(true);






            }
        }



    }
    /// <summary>
    /// Advances one step. If an owned item just above the equipped one has already arrived, it is
    /// equipped; otherwise the next catalog item is bought and put into delivery with the install
    /// dialog.
    /// </summary>
    public void Upgrade()
    {
        if (!isActivated)
            return;

        if (CurrentItems == null)
        {
            return;
        }

        int primaryCar = upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar;
        int currentIndex = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[primaryCar].PrimaryBrake;

        theCar = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar];
        CurrentItems = upgradeManager.BrakeCurrentItems;

        // An owned item past PrimaryBrake whose DeliverAt has passed only needs equipping, not a
        // second purchase.
        if (theCar.PrimaryBrake + 1 < theCar.BrakeItems.Count
            && theCar.BrakeItems[theCar.PrimaryBrake + 1].DeliverAt < DateTime.UtcNow)
        {
            performUpgrade(theCar.PrimaryBrake + 1);
            return;
        }

        if (currentIndex + 1 < CurrentItems.Count)
        {

            // TryBuy returns null for an owned item or a failed purchase, and either way no
            // install dialog follows.
            lastItemBought = TryBuy(currentIndex + 1);
            if (lastItemBought != null)
            {
                string title = "Upgrade will install in:";

                TimeSpan ts = new TimeSpan(0, (int)lastItemBought.WaitingTime, 0);

                // Same reduction as in UpgradeMax: WaitingTime / GoldForDeliveryInMin, rounded up.
                float ts_Minutes2 = (float)(lastItemBought.WaitingTime * 60) / (Config.GoldForDeliveryInMin * 60);
                int coinprice = Mathf.CeilToInt(ts_Minutes2);

              
              
                            GuiManager.ShowDeliveryMessage(gameObject,
                                 "Install",
                                 title,
                                 coinprice.ToString(),
                                 "Mechanic",
                                 "Generic/dialogues/dialouge_03",
                                 "I'll Wait",
                                 "Install Now",
                                 Wait,
                                 DeliverNow,
                                 ts,
                                 null);



                if (upgradeManager == null)
                {
                    upgradeManager = (UpgradeJobManager)FindObjectOfType(typeof(UpgradeJobManager));
                }

                if (upgradeManager != null && isActivated)
                {
                    BrakeItem brakeItem = theCar.BrakeItems[theCar.BrakeItems.Count - 1];
                    TimeSpan ingameWaitTime = brakeItem.DeliverAt.Subtract(DateTime.UtcNow);

                    upgradeManager.upgradeButton.gameObject.SetActive(false);

                    upgradeManager.carinfoLabel.gameObject.SetActive(false);

                    upgradeManager.deliverButton.SetActive(true);
                    utiles.findChildByName<UILabelDynamic>(upgradeManager.deliverButton, "priceLabel").TextKey = coinprice.ToString();

                    string hoursminuts = string.Empty;


                    if (ingameWaitTime.Days > 0)
                    {
                        hoursminuts += ingameWaitTime.Days.ToString() + "d ";
                    }

                    if (ingameWaitTime.Hours > 0)
                    {
                        hoursminuts += ingameWaitTime.Hours.ToString() + "h ";
                    }

                    if (ingameWaitTime.Minutes > 0)
                    {
                        hoursminuts += ingameWaitTime.Minutes.ToString() + "m ";
                    }

                    if (ingameWaitTime.Seconds > 0)
                    {
                        hoursminuts += ingameWaitTime.Seconds.ToString() + "s ";
                    }

                    hoursminuts += "left";

                    upgradeManager.timeLeftLabel.TextKey = hoursminuts;

                    // Measured against this single item's WaitingTime; e.g. 5 minutes left of 20
                    // gives 0.75.
                    upgradeManager.progressBar.sliderValue = 1f - (float)(ingameWaitTime.TotalMinutes / lastItemBought.WaitingTime);

                    upgradeManager.progressBar.transform.parent.gameObject.SetActive(true);
                }





            }

        }




    }


    /// <summary>
    /// Button entry point that skips the dialog and pays for delivery at once.
    /// </summary>
    public void Deliver()
    {
        if (!isActivated)
            return;

        if (CurrentItems == null) return;
        DeliverNow(null, null);
    }






    /// <summary>
    /// Empty body, so Buy, Equip, Next and Prev only change currentItem and currentIndex.
    /// </summary>
    public void ReloadWith(Item item)
    {
    }

    /// <summary>
    /// Polls each frame while active: it counts down the newest item's delivery and equips the item
    /// on the first frame after it arrives.
    /// </summary>
    void Update()
    {
        if (!isActivated)
            return;


        // With no cars, PrimaryCar has nothing to index.
        if (upgradeManager.mechanicGui.wiz.Profile.Garage.Cars.Count == 0)
            return;

        if (theCar == null)
            theCar = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar];


        if (theCar.BrakeItems == null || theCar.BrakeItems.Count == 0)
            return;

        // While the newest item is still in delivery, each frame rewrites the countdown text and
        // the bar.
        if (theCar.BrakeItems[theCar.BrakeItems.Count - 1].DeliverAt > DateTime.UtcNow)
        {

            TimeSpan ingameWaitTime = theCar.BrakeItems[theCar.BrakeItems.Count - 1].DeliverAt.Subtract(DateTime.UtcNow);
            deliveryPending = true;


            if (upgradeManager == null)
            {
                upgradeManager = (UpgradeJobManager)FindObjectOfType(typeof(UpgradeJobManager));
            }

            if (upgradeManager != null && isActivated)
            {
                BrakeItem item = theCar.BrakeItems[theCar.BrakeItems.Count - 1];
                string hoursminuts = string.Empty;


                if (ingameWaitTime.Days > 0)
                {
                    hoursminuts += ingameWaitTime.Days.ToString() + "d ";
                }

                if (ingameWaitTime.Hours > 0)
                {
                    hoursminuts += ingameWaitTime.Hours.ToString() + "h ";
                }

                if (ingameWaitTime.Minutes > 0)
                {
                    hoursminuts += ingameWaitTime.Minutes.ToString() + "m ";
                }

                if (ingameWaitTime.Seconds > 0)
                {
                    hoursminuts += ingameWaitTime.Seconds.ToString() + "s ";
                }

                hoursminuts += "left";

                upgradeManager.timeLeftLabel.TextKey = hoursminuts;


                // The bar is measured against the newest item's waitingTime; e.g. 5 minutes left
                // of 20 gives 0.75.
                upgradeManager.progressBar.sliderValue = 1f - (float)(ingameWaitTime.TotalMinutes / item.waitingTime);
            }
        }
        else if (deliveryPending)
        {//delivery has finished, equip the latest item
            // Cleared first so the equip runs once. Update returns early while inactive, which
            // leaves the flag set, so an item that arrives then is equipped on the next active
            // frame.
            deliveryPending = false;
            // Skipped when the newest item is already equipped, as after DeliverNow.
            if (theCar.PrimaryBrake != theCar.BrakeItems.Count - 1)
                performUpgrade(theCar.BrakeItems.Count - 1);
        }
    }


    /// <summary>
    /// Dialog and button callback that pays to finish the newest item's delivery now. The price
    /// comes from the remaining seconds, as in loadNextUpgrade, so it falls as the wait runs down.
    /// On success it confirms (only once the tutorial is finished), cancels the scheduled upgrade
    /// notification and equips; on failure with too few gems it offers the shop and refreshes the
    /// panel.
    /// </summary>
    private void DeliverNow(Action self, object data)
    {
        // The delivery dialog is closed whatever the outcome.
        GuiManager.HideDeliveryMessage(false);

        LorleMex.V0_Delivery.ItemType type = LorleMex.V0_Delivery.ItemType.Brake;
        int primaryCar = upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar;

        int upgradeItemIndex = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[primaryCar].BrakeItems.Count - 1;

        BrakeItem item = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[primaryCar].BrakeItems[upgradeItemIndex];
        TimeSpan ts = item.DeliverAt.Subtract(DateTime.UtcNow);

        float ts_Minutes = (float)ts.TotalSeconds / (Config.GoldForDeliveryInMin * 60);
        int coinprice = Mathf.CeilToInt(ts_Minutes);

        if (upgradeManager.mechanicGui.wiz
            .UpgradeDelivery(type, primaryCar, upgradeItemIndex, coinprice,
            DateTime.UtcNow))
        {
            if (WizardManager.Current.Profile.TutorialFinished)
            {
                GuiManager.ShowOKMessage2("Good Choice!", "Your upgrade is installed!", "OK", null, "Generic/dialogues/dialouge_03", "OKmessageButton", false, null);
            }

            // Same key and reverse garage index that Wait used when scheduling, so the matching
            // notification is cancelled.
            NotificationManager.CancelNotification(NotificationManager.NotificationType.CarUpgrade, new NotificationManager.NotificationPayload() { Key = theCar.Key, Index = upgradeManager.mechanicGui.wiz.Profile.Garage.GetCarIndexInReverse(theCar.Key) });
            performUpgrade(upgradeItemIndex);
        }
        else
        {
            // Any other failure leaves the panel unchanged and shows no message.
            if (upgradeManager.mechanicGui.wiz.Profile.Gems < coinprice)
            {//not enough money


                GuiManager.ShowMessageTwoButtons(
               "Generic/dialogues/pr_manager",
                   gameObject,
                   "Not Enough Gold",
                   "You don't have enough gold to deliver this upgrade.\nWould you like to buy some?",
                   "Cancel",
                   "Shop",
                   string.Empty,
                   "Shop",
                   string.Empty);


                loadNextUpgrade(isActivated);

                return;

            }
        }
    }


    /// <summary>
    /// Dialog callback for waiting out the delivery: it schedules a car-upgrade notification at the
    /// newest item's DeliverAt and then refreshes the panel in pending mode.
    /// </summary>
    private void Wait(Action self,object data)
    {
        theCar = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar];

        GuiManager.HideDeliveryMessage(false);

        BrakeItem item = theCar.BrakeItems[theCar.BrakeItems.Count - 1];

        NotificationManager.ScheduleNotification(NotificationManager.NotificationType.CarUpgrade, new NotificationManager.NotificationPayload() { Key = theCar.Key, Index = upgradeManager.mechanicGui.wiz.Profile.Garage.GetCarIndexInReverse(theCar.Key) }, item.DeliverAt);

        loadNextUpgrade(true);
    }



    /// <summary>
    /// Equips the owned item at index, moves the slot icons, restores the upgrade button, hides the
    /// delivery controls and refreshes through loadNextUpgrade. If the equip fails, the icons keep
    /// the old currentIndex.
    /// </summary>
    private void performUpgrade(int index)
    {

        Item item = TryEquip(index);

        if (item != null)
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

        loadNextUpgrade(isActivated);
    }


    /// <summary>
    /// Buys the catalog item at itemIndex if the car does not own it. Returns the item on success
    /// and null for an index past the end, an owned item or a failed purchase; only the failed
    /// purchase shows the money dialog.
    /// </summary>
    Item TryBuy(int itemIndex)
    {
        if (itemIndex >= CurrentItems.Count)
        {
            return null;
        }

        theCar = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar];

        CurrentItems = upgradeManager.BrakeCurrentItems;

        if (!theCar.IsPurchased(CurrentItems[itemIndex]))
        {


            if (upgradeManager.mechanicGui.wiz.BuyItem(CurrentItems[itemIndex], false))
            {

                return CurrentItems[itemIndex];
            }
            else
            {
                GuiManager.ShowMessageTwoButtons(
                "Generic/dialogues/pr_manager",
                    gameObject,
                    "No Money!",
                    "You don't have enough money.\nWould you like to buy some?",
                    "Cancel",
                    "Shop",
                    string.Empty,
                    "Shop",
                    string.Empty);


                return null;
            }


        }

        return null;

    }

    /// <summary>
    /// Makes an owned item the car's brake through ChangeCarBrake; returns null for an index past
    /// the end, an item not owned or a refused change.
    /// </summary>
    Item TryEquip(int itemIndex)
    {
        if (itemIndex >= CurrentItems.Count)
        {
            return null;
        }


        theCar = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar];

        CurrentItems = upgradeManager.BrakeCurrentItems;

        if (theCar.IsPurchased(CurrentItems[itemIndex]))
        {

            int primaryCar = upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar;

            if (upgradeManager.mechanicGui.wiz.ChangeCarBrake(primaryCar, itemIndex, DateTime.UtcNow))
            {
                return CurrentItems[itemIndex];
            }
            else
            {
                return null;
            }

        }

        return null;
    }


    /// <summary>
    /// Moves currentIndex up by one and stops at the last item; e.g. index 4 of five stays 4 and
    /// returns the same item again.
    /// </summary>
    Item TryNext()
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
    /// Moves down by one and stops at 0; an index past the end of the list returns null.
    /// </summary>
    Item TryPrev()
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
    /// Buys the item at currentIndex, which Next and Prev select.
    /// </summary>
    public void Buy()
    {
        Item tmpItem = TryBuy(currentIndex);
        if (tmpItem != null)
        {
            currentItem = tmpItem;
            ReloadWith(currentItem);
        }
        else
        {
            ReloadWith(null);
        }
    }

    public void Equip()
    {
        Item tmpItem = TryEquip(currentIndex);
        if (tmpItem != null)
        {
            currentItem = tmpItem;
            ReloadWith(currentItem);
        }
        else
        {
            ReloadWith(null);
        }
    }

    public void Next()
    {
        Item tmpItem = TryNext();
        if (tmpItem != null)
        {
            currentItem = tmpItem;
            ReloadWith(currentItem);
        }
        else
        {
            ReloadWith(null);
        }
    }

    public void Prev()
    {
        Item tmpItem = TryPrev();
        if (tmpItem != null)
        {
            currentItem = tmpItem;
            ReloadWith(currentItem);
        }
        else
        {
            ReloadWith(null);
        }
    }

    /// <summary>
    /// Opens the shop by invoking the main GUI's shop button click.
    /// </summary>
    void Shop()
    {
        TelvabexGUI.MainGui.shopButton.OnClick();
    }
}
