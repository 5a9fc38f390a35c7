/*
 * Runs the garage panel for exhaust upgrades on the primary car, reached through
 * upgradeManager.mechanicGui.wiz.Profile. It shows the next catalog tier's price, CPI gain and
 * description, and lets the player buy one tier (Upgrade), buy every remaining tier (UpgradeMax),
 * step back one tier (Downgrade) or pay gold to finish a pending delivery (Deliver). Each purchase
 * leaves an ExhaustItem with a DeliverAt time on the car. While the last one is pending, Update
 * redraws a countdown and progress bar each frame, and once its time passes Update equips it.
 * Equipping goes through performUpgrade, which lights the slot icons and calls loadNextUpgrade to
 * rebuild the UpgradeJobManager's buttons and labels. The action methods do nothing until Activate
 * sets isActivated and something has filled CurrentItems, which initialize does.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using LorleMex;
using static LorleMex.ProfileV0.Market;

public class ExhaustItemInfo : MonoBehaviour
{
    /// <summary>
    /// Set back to Category.Exhaust in OnEnable; initialize replaces it only when given a non-empty
    /// string.
    /// </summary>
    [HideInInspector]
    public string CurrentCategory = Category.Exhaust;
    [HideInInspector]
    public PerformanceBoard performanceBoard;
    /// <summary>
    /// The exhaust tier catalog from upgradeManager.CurrentExhaustItems, where index i is tier i.
    /// It is compared against theCar.PrimaryExhaust and theCar.ExhaustItems.Count, and most methods
    /// read it again before using it.
    /// </summary>
    [HideInInspector]
    public List<Item> CurrentItems;
    [HideInInspector]
    public Item currentItem;
    /// <summary>
    /// Set by Upgrade to the TryBuy result, which may be null, and by UpgradeMax to the last item
    /// bought. The "install in" dialog is shown only when it is non-null.
    /// </summary>
    [HideInInspector]
    public Item lastItemBought;
    /// <summary>
    /// The equipped tier as last set by initialize or by a successful performUpgrade. Slot icons
    /// 0..currentIndex are lit. Buy, Equip, Next and Prev also use it as a cursor.
    /// </summary>
    [HideInInspector]
    public int currentIndex;
    
    public UILabelDynamic nameLabel;
    public UILabelDynamic priceLabel;
    public UITextureDynamic bg;
    public UITextureDynamic bg_d;

    /// <summary>
    /// One entry per tier, each with a child named "icon". Their shared parent's x scale is set
    /// from the item count.
    /// </summary>
    public GameObject[] slots;

	public bool isActivated;
	/// <summary>
	/// The primary car. Most methods fetch it again from the profile before use instead of trusting
	/// this cached value.
	/// </summary>
	private CarV0 theCar;
	
    public UpgradeJobManager upgradeManager;
    public GarageCameraManager gcm;
	/// <summary>
	/// A total of waiting times in minutes. Activate sums the pending entries from PrimaryExhaust
	/// onward, and UpgradeMax adds up the staggered purchases it has made so far.
	/// </summary>
	private double fullWaitTime;
    /// <summary>
    /// Fills any reference left unassigned in the inspector by searching the child hierarchy for
    /// the matching name.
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
	/// Does its work only on the transition from inactive to active, so calling it twice in a row
	/// has no extra effect.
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
            theCar = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar];
            fullWaitTime = 0;
            // Adds the waiting time of every entry from the equipped index onward whose DeliverAt
            // is still in the future. Example: PrimaryExhaust 1, four entries, entries 2 and 3
            // pending with 30 and 45 → fullWaitTime 75. Entry 1 counts only if it is also pending.
            for ( int i = theCar.PrimaryExhaust; i < theCar.ExhaustItems.Count ; i++ )
            {
                if ( theCar.ExhaustItems[i].DeliverAt > DateTime.UtcNow ) {
                    fullWaitTime += theCar.ExhaustItems[i].waitingTime;
                }
            }
            loadNextUpgrade(isActivated);
            if (upgradeManager == null) {
                upgradeManager = (UpgradeJobManager) FindObjectOfType(typeof(UpgradeJobManager));
            }
            if (upgradeManager != null) {
                upgradeManager.deactivateTopspeedBar_d();
                upgradeManager.deactivateNitroBar_d();
                upgradeManager.deactivateHandlingBar_d();
            }
            if (gcm == null) {
                gcm = FindObjectOfType(typeof(GarageCameraManager)) as GarageCameraManager;
            }
            if(gcm)
            {
                // Moves the garage view to the camera registered under "ExhaustCamera".
                gcm.SwitchToCamera("ExhaustCamera",1f,CameraTransitionType.Moving);
            }
        }
	}
	/// <summary>
	/// Clearing the flag stops Update and the gated action methods. theCar and CurrentItems keep
	/// their values.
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
    /// Finds the manager in the scene when none is assigned, before anything else uses it.
    /// </summary>
    void OnEnable()
    {
        if (upgradeManager == null)
        {
            upgradeManager = (UpgradeJobManager)FindObjectOfType(typeof(UpgradeJobManager));
        }

        CurrentCategory = Category.Exhaust;
    }

    /// <summary>
    /// Deactivates the panel whenever it is hidden, so the per-frame countdown stops with it.
    /// </summary>
    void OnDisable()
    {       
        DeActivate();
    }

    public void SetPerformanceBoard(PerformanceBoard pb)
    {
        performanceBoard = pb;
    }
	
    /// <summary>
    /// Returns at once when the profile has no primary car (-1), leaving CurrentItems and the slots
    /// untouched.
    /// </summary>
    public void initialize(string cat)
    {
        int index = upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar;
        
        if ( index == -1 ) {
            return;
        }

        theCar = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[index];
        if (cat.Length > 0)
        {
            CurrentCategory = cat;
        }
        CurrentItems = upgradeManager.CurrentExhaustItems;
        
        // Widens or narrows the slots' shared parent according to how many tiers exist. A count
        // outside 1–5 leaves the scale as it is.
        if( slots != null && slots.Length > 0) {
            if (CurrentItems.Count == 1) {
                slots[0].transform.parent.transform.localScale = new Vector3(5f, slots[0].transform.parent.transform.localScale.y, slots[0].transform.parent.transform.localScale.z);
            }
            else if (CurrentItems.Count == 2) {
                slots[0].transform.parent.transform.localScale = new Vector3(2.5f, slots[0].transform.parent.transform.localScale.y, slots[0].transform.parent.transform.localScale.z);
            }
            else if (CurrentItems.Count == 3) {
                slots[0].transform.parent.transform.localScale = new Vector3(1.66f, slots[0].transform.parent.transform.localScale.y, slots[0].transform.parent.transform.localScale.z);
            }
            else if (CurrentItems.Count == 4) {
                slots[0].transform.parent.transform.localScale = new Vector3(1.255f, slots[0].transform.parent.transform.localScale.y, slots[0].transform.parent.transform.localScale.z);
            }
            else if (CurrentItems.Count == 5) {
                slots[0].transform.parent.transform.localScale = new Vector3(0.75f, slots[0].transform.parent.transform.localScale.y, slots[0].transform.parent.transform.localScale.z);
            }
        }
        
        int primaryCar = upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar;
        int primaryExhaust = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[primaryCar].PrimaryExhaust;


        // When the equipped index is past the catalog's end, every slot is hidden instead of
        // having its icons lit.
        if (primaryExhaust >= CurrentItems.Count)
        {
            for (int i = 0; i < slots.Length; i++)
            {
                slots[i].SetActive(false);
            }
            ReloadWith(null);
            return;
        }

        // Every slot is shown, and icons are lit up to the equipped tier. Example: primaryExhaust
        // 2 with five slots → icons 0–2 on, 3–4 off.
        currentIndex = primaryExhaust;
        for (int i=0;i<slots.Length;i++)
        {
            slots[i].SetActive(true);
            if ( i <= currentIndex ) {
                slots[i].transform.FindChild("icon").gameObject.SetActive(true);
            }
            else {
                slots[i].transform.FindChild("icon").gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Rebuilds the manager's panel for the tier above the equipped one. showNextUpgrade decides
    /// whether buttons and labels are reconfigured when a next tier exists. When there is none,
    /// they are reconfigured only while isActivated. Both paths end with an achievement check.
    /// </summary>
    void loadNextUpgrade(bool showNextUpgrade)
    {
        if ( CurrentItems == null || CurrentItems.Count == 0 ) {
            return;
        }
        int primaryCar = upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar;
        int primaryExhaust = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[primaryCar].PrimaryExhaust;

        theCar = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar];
        CurrentItems = upgradeManager.CurrentExhaustItems;
        // A next tier exists when the index after the equipped one is inside the catalog. Example:
        // catalog of 4 with tier 3 equipped → 4 < 4 fails, so the else branch runs.
        if (primaryExhaust + 1 < CurrentItems.Count)
        {
            Item item = CurrentItems[primaryExhaust + 1];
            if (upgradeManager == null)
            {
                upgradeManager = (UpgradeJobManager)FindObjectOfType(typeof(UpgradeJobManager));
            }
            if (upgradeManager != null)
            {
                upgradeManager.UpdateExhaustInfo(showNextUpgrade);
            }
            if ( upgradeManager != null && showNextUpgrade )
            {
                // The last ExhaustItem entry is treated as the latest purchase. While its
                // DeliverAt is in the future, the panel shows only the deliver button and the
                // progress bar.
                if ( theCar.ExhaustItems[theCar.ExhaustItems.Count-1].DeliverAt > System.DateTime.UtcNow )
                {
                    TimeSpan waitingTime = theCar.ExhaustItems[theCar.ExhaustItems.Count-1].DeliverAt.Subtract(DateTime.UtcNow);
                    // The gold cost is the remaining seconds divided by (GoldForDeliveryInMin*60),
                    // rounded up. Example: GoldForDeliveryInMin 10 and 25 minutes left → 1500/600
                    // = 2.5 → 3 gold.
                    float temp1 = ((float)waitingTime.TotalSeconds / (Config.GoldForDeliveryInMin*60));
                    int goldForInstall = Mathf.CeilToInt(temp1);
                    upgradeManager.upgradeButton.SetActive(false);
                    upgradeManager.upgradeMaxButton.SetActive( false );
                    upgradeManager.downgradeButton.SetActive( false );
                    upgradeManager.carinfoLabel.gameObject.SetActive( false );
                    upgradeManager.deliverButton.SetActive(true);
                    upgradeManager.deliverButton.findChildByName<UILabelDynamic>("priceLabel").TextKey = goldForInstall.ToString();
                    upgradeManager.progressBar.transform.parent.gameObject.SetActive(true);
                }
                else
                {
                    // update upgrade panel
                    upgradeManager.upgradeButton.SetActive(true);
                    // With the "#" custom format, a price of zero produces an empty string.
                    upgradeManager.upgradeButton.findChildByName<UILabelDynamic>("moneyLabel").TextKey = item.Price.ToString("#");
                    // The CPI gain is the next item's CPI minus the equipped entry's CPI. Example:
                    // 12.5 − 10.0 → "+ 2.5" next to the total.
                    float temp = (float)item.CPI - (float)theCar.ExhaustItems[theCar.PrimaryExhaust].CPI;
                    upgradeManager.carcpiLabel.TextKey = "CPI: " + theCar.GetTotalCPI().ToString("F1") + "[00FF00] + " + temp.ToString("F1") + " [00FF00]";
                    if ( upgradeManager.topMenuGui != null )
                    {
                        upgradeManager.topMenuGui.carCPILabel.text = "_s" + theCar.GetTotalCPI().ToString("F1") + "[00FF00] + " + temp.ToString("F1") + " [00FF00]s_";
                    }
                    upgradeManager.carinfoLabel.TextKey = item.Desc;
                    upgradeManager.carinfoLabel.gameObject.SetActive( true );
                    // The downgrade button is hidden on the lowest tier. On any other tier its
                    // current state is left unchanged.
                    if ( theCar.PrimaryExhaust <= 0 ) {
                        upgradeManager.downgradeButton.SetActive( false );
                    }
                    upgradeManager.deliverButton.SetActive(false);
                    upgradeManager.progressBar.transform.parent.gameObject.SetActive(false);
                    
                    // The max button appears only while some catalog tiers have no ExhaustItem
                    // entry yet, and it is labelled with their summed price.
                    double fup = fullUpgradePrice();
                    if ( fup > 0 ) {
                        upgradeManager.upgradeMaxButton.SetActive(true);
                        upgradeManager.upgradeMaxButton.findChildByName<UILabelDynamic>("moneyLabel").TextKey = fup.ToString();
                    }
                    else {
                        upgradeManager.upgradeMaxButton.SetActive(false);
                    }
                }
            }
            
        } 
        else {
            //there are no exhaust upgrades, so we should update the exhausttext, carcpilabel and carinfolabel!
            if (upgradeManager == null)
            {
                upgradeManager = (UpgradeJobManager)FindObjectOfType(typeof(UpgradeJobManager));
            }
            if (upgradeManager != null)
            {
                upgradeManager.UpdateExhaustInfo(showNextUpgrade);

                // Nothing is left to buy, so an active panel hides every action control and shows
                // the total CPI with two decimals.
                if ( isActivated ) {
                    upgradeManager.upgradeButton.SetActive( false );
                    upgradeManager.downgradeButton.SetActive( false );
                    upgradeManager.carinfoLabel.gameObject.SetActive( false );
                    upgradeManager.deliverButton.SetActive(false);
                    upgradeManager.upgradeMaxButton.SetActive( false );
                    upgradeManager.progressBar.transform.parent.gameObject.SetActive(false);
                    upgradeManager.carcpiLabel.TextKey = "CPI: " + theCar.GetTotalCPI().ToString("0.00");
                    if ( upgradeManager.topMenuGui != null )
                    {
                        upgradeManager.topMenuGui.updateCarInfoInGarage();
                    }
                }
            }
        }
        if (upgradeManager != null)
        {
            // Runs after every refresh, whichever branch was taken.
            upgradeManager.checkForAchievements();
        }
    }
    /// <summary>
    /// Uses the same next-tier test as loadNextUpgrade and also refreshes CurrentItems as a side
    /// effect.
    /// </summary>
    bool isNextUpgradeAvailable()
    {
        int primaryCar = upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar;
        int primaryExhaust = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[primaryCar].PrimaryExhaust;

        CurrentItems = upgradeManager.CurrentExhaustItems;
        if (primaryExhaust + 1 < CurrentItems.Count)
        {
            return true;
        }
        return false;
    }
	/// <summary>
	/// Equips the tier below the current one through performUpgrade, so it succeeds only if that
	/// item is already purchased. It is blocked while a delivery is pending and on tier 0.
	/// </summary>
	public void Downgrade()
	{
		if ( !isActivated ) {
			return;
		}
        if ( CurrentItems == null ) {
            return;
        }
        theCar = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar];
        if ( theCar.ExhaustItems[theCar.ExhaustItems.Count-1].DeliverAt > DateTime.UtcNow ) 
        {
            return;
        }
		if ( theCar.PrimaryExhaust > 0) {
            int index = theCar.PrimaryExhaust - 1;
			performUpgrade( index );
		}
	}
	
    /// <summary>
    /// Sums the prices of the catalog tiers at or after the car's ExhaustItems count. Example: five
    /// tiers and two entries → the prices of tiers 2, 3 and 4. It returns 0 when the counts are
    /// equal, and the loop also adds nothing when the car has more entries than the catalog.
    /// </summary>
    double fullUpgradePrice() {

        int primaryCar = upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar;

        theCar = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars [primaryCar] ;
        CurrentItems = upgradeManager.CurrentExhaustItems;
        double fup = 0;
        if ( theCar.ExhaustItems.Count == CurrentItems.Count ) {
            return 0;
        }

        for (int i=theCar.ExhaustItems.Count ; i < CurrentItems.Count ; i++ ) {
            fup += CurrentItems[i].Price;
        }
        return fup;
    }
    /// <summary>
    /// Checks the combined price against Money before buying anything, so a shortfall buys nothing
    /// and shows the no-money dialog.
    /// </summary>
    public void UpgradeMax()
    {
        if ( !isActivated ) {
            return;
        }
        if (CurrentItems == null)
        {
            return;
        }
        int primaryCar = upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar;

        theCar = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[primaryCar];
        CurrentItems = upgradeManager.CurrentExhaustItems;
        if ( theCar.ExhaustItems.Count == CurrentItems.Count ) {
            return;
        }

        double fup = 0;
        for ( int i=theCar.ExhaustItems.Count ; i < CurrentItems.Count ; i++ ) {
            fup += CurrentItems[i].Price;
        }
        if (fup > upgradeManager.mechanicGui.wiz.Profile.Money)
        {
            GuiManager.ShowMessageTwoButtons("Generic/dialogues/pr_manager", gameObject, "No Money!", "You don't have enough money.\nWould you like to buy some?", "Cancel", "Shop",string.Empty,"Shop",string.Empty);            
            return;
        }
        fullWaitTime = 0;
        // Buys the remaining tiers in order and staggers their times by passing UtcNow plus the
        // minutes already gathered. Example: waits of 30, 45 and 60 → offsets 0, 30 and 75, with
        // fullWaitTime ending at 135. Tiers already purchased, or buys that fail, add no time.
        for ( int i=theCar.ExhaustItems.Count ; i < CurrentItems.Count ; i++ ) {
            if( !theCar.IsPurchased(CurrentItems[i]) ) {
                if(upgradeManager.mechanicGui.wiz.BuyItem(CurrentItems[i], false, string.Empty, DateTime.UtcNow.AddMinutes(fullWaitTime)))
                {
                    lastItemBought = CurrentItems[i];
                    fullWaitTime += lastItemBought.WaitingTime;
                }
            }
        }
        if ( lastItemBought != null ) {
            
            string Title = "Upgrade will install in:";
            // The cast to int drops any fractional minutes from the time shown in the dialog.
            TimeSpan waitingTime = new TimeSpan(0, (int)fullWaitTime,0);

            // Minutes are turned into seconds and then costed like the other gold figures.
            // Example: 135 minutes at GoldForDeliveryInMin 10 → 8100/600 = 13.5 → 14.
            float temp1 = (float)(fullWaitTime*60) / (Config.GoldForDeliveryInMin * 60);
            int goldForInstall = Mathf.CeilToInt(temp1);

            // Wait and DeliverNow are passed as the dialog's callbacks, with DeliverNow receiving
            // the gold figure worked out from the remaining time at the moment it runs.
            GuiManager.ShowDeliveryMessage(gameObject,"Install",Title,goldForInstall.ToString(), "Mechanic", "Generic/dialogues/dialouge_03", "I'll Wait", "Install Now", Wait, DeliverNow , waitingTime);

            if ( upgradeManager == null ) {
                upgradeManager = (UpgradeJobManager)FindObjectOfType(typeof(UpgradeJobManager));
            }
            if ( upgradeManager != null && isActivated ) {
                ExhaustItem item = theCar.ExhaustItems [theCar.ExhaustItems.Count-1];
                TimeSpan waitingtimeLeft = item.DeliverAt.Subtract(DateTime.UtcNow);
                upgradeManager.upgradeButton.gameObject.SetActive(false);
                upgradeManager.upgradeMaxButton.gameObject.SetActive( false );
                upgradeManager.carinfoLabel.gameObject.SetActive( false );
                upgradeManager.deliverButton.SetActive(true);
                upgradeManager.deliverButton.findChildByName<UILabelDynamic>("priceLabel").TextKey = goldForInstall.ToString();
                string label = string.Empty;
                // Only non-zero units are added. Example: 1 h 0 m 5 s → "1h 5s left"; if every
                // unit is zero the label is just "left".
                if ( waitingtimeLeft.Days > 0 ) {
                    label += waitingtimeLeft.Days.ToString() + "d ";
                }
                if ( waitingtimeLeft.Hours > 0 ) {
                    label += waitingtimeLeft.Hours.ToString() + "h ";
                }
                if ( waitingtimeLeft.Minutes > 0 ) {
                    label += waitingtimeLeft.Minutes.ToString() + "m ";
                }
                if ( waitingtimeLeft.Seconds > 0 ) {
                    label += waitingtimeLeft.Seconds.ToString() + "s ";
                }
                label += "left";
                upgradeManager.timeLeftLabel.TextKey = label;
                // Progress is 1 minus the remaining minutes over the total wait. Example: 135
                // total with 45 left → 0.667.
                upgradeManager.progressBar.sliderValue = 1f - (float)( waitingtimeLeft.TotalMinutes / fullWaitTime);
                upgradeManager.progressBar.transform.parent.gameObject.SetActive(true);
            }
        }
    }
    /// <summary>
    /// If the tier above the equipped one already has an entry whose DeliverAt has passed, it is
    /// equipped without a purchase. Otherwise the next catalog tier is bought.
    /// </summary>
    public void Upgrade() 
    {
		if ( !isActivated ) {
			return;
		}
        if ( CurrentItems == null ) {
            return;
        }
        int primaryCar = upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar;
        int primaryExhaust = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[primaryCar].PrimaryExhaust;

        theCar = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar];
        CurrentItems = upgradeManager.CurrentExhaustItems;
        if ( theCar.PrimaryExhaust+1 < theCar.ExhaustItems.Count && theCar.ExhaustItems[theCar.PrimaryExhaust+1].DeliverAt < DateTime.UtcNow )
        {
            performUpgrade(theCar.PrimaryExhaust+1);
            return;
        }
        //if we have backlog to do, we want to limit and disable the possibility to upgrade further.
        if (primaryExhaust + 1 < CurrentItems.Count)
        {
            lastItemBought = TryBuy(primaryExhaust + 1);
            // make sure we bought it, that we can also use the deliver/install button to upgrade it.
            if ( lastItemBought != null ) {
                
                string Title = "Upgrade will install in:";
                // As in UpgradeMax, fractional minutes are dropped when the dialog's TimeSpan is
                // built.
                TimeSpan waitingTime = new TimeSpan(0, (int)lastItemBought.WaitingTime,0);

                float temp1 = (float)(lastItemBought.WaitingTime*60) / (Config.GoldForDeliveryInMin * 60);
                int goldForInstall = Mathf.CeilToInt(temp1);

                GuiManager.ShowDeliveryMessage(gameObject,"Install",Title,goldForInstall.ToString(), "Mechanic", "Generic/dialogues/dialouge_03", "I'll Wait", "Install Now", Wait, DeliverNow , waitingTime);

                if ( upgradeManager == null ) {
                    upgradeManager = (UpgradeJobManager)FindObjectOfType(typeof(UpgradeJobManager));
                }
                if ( upgradeManager != null && isActivated ) {
                    ExhaustItem item = theCar.ExhaustItems [theCar.ExhaustItems.Count-1];
                    TimeSpan waitingtimeLeft = item.DeliverAt.Subtract(DateTime.UtcNow);
                    upgradeManager.upgradeButton.gameObject.SetActive(false);
                    upgradeManager.carinfoLabel.gameObject.SetActive( false );
                    upgradeManager.deliverButton.SetActive(true);
                    upgradeManager.deliverButton.findChildByName<UILabelDynamic>("priceLabel").TextKey = goldForInstall.ToString();
                    string label = string.Empty;
                    if ( waitingtimeLeft.Days > 0 ) {
                        label += waitingtimeLeft.Days.ToString() + "d ";
                    }
                    if ( waitingtimeLeft.Hours > 0 ) {
                        label += waitingtimeLeft.Hours.ToString() + "h ";
                    }
                    if ( waitingtimeLeft.Minutes > 0 ) {
                        label += waitingtimeLeft.Minutes.ToString() + "m ";
                    }
                    if ( waitingtimeLeft.Seconds > 0 ) {
                        label += waitingtimeLeft.Seconds.ToString() + "s ";
                    }
                    label += "left";
                    upgradeManager.timeLeftLabel.TextKey = label;
                    // Progress here is measured against the single bought item's WaitingTime
                    // rather than a combined total.
                    upgradeManager.progressBar.sliderValue = 1f - (float)( waitingtimeLeft.TotalMinutes / lastItemBought.WaitingTime);
                    upgradeManager.progressBar.transform.parent.gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Wraps DeliverNow with the same guards as the other actions. DeliverNow does not read its
    /// arguments, so nulls are passed.
    /// </summary>
    public void Deliver() 
    {
		if ( !isActivated ) {
			return;
		}
        if ( CurrentItems == null ) {
            return;
        }
        DeliverNow(null,null);
    }
    public void ReloadWith(Item item)
    {
    }

    /// <summary>
    /// Each active frame does one of two things. While the last entry is pending it redraws the
    /// countdown; once that entry's time has passed, and it is neither delivered nor equipped, it
    /// equips it.
    /// </summary>
    void Update()
    {
		if ( !isActivated ) {
			return;
		}
        if (upgradeManager.mechanicGui.wiz.Profile.Garage.Cars.Count == 0)
        {
            return;
        }
        if (theCar == null)
        {
            theCar = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar];
        }
        if ( theCar.ExhaustItems == null || theCar.ExhaustItems.Count == 0 ) {
            return;
        }
        if ( theCar.ExhaustItems[theCar.ExhaustItems.Count-1].DeliverAt > DateTime.UtcNow )
        {
            TimeSpan waitingTime = theCar.ExhaustItems[theCar.ExhaustItems.Count-1].DeliverAt.Subtract(DateTime.UtcNow);

            if ( upgradeManager == null ) {
                upgradeManager = (UpgradeJobManager)FindObjectOfType(typeof(UpgradeJobManager));
            }
            if ( upgradeManager != null && isActivated ) {
                ExhaustItem item = theCar.ExhaustItems [theCar.ExhaustItems.Count-1];
                string label = string.Empty;
                if ( waitingTime.Days > 0 ) {
                    label += waitingTime.Days.ToString() + "d ";
                }
                if ( waitingTime.Hours > 0 ) {
                    label += waitingTime.Hours.ToString() + "h ";
                }
                if ( waitingTime.Minutes > 0 ) {
                    label += waitingTime.Minutes.ToString() + "m ";
                }
                if ( waitingTime.Seconds > 0 ) {
                    label += waitingTime.Seconds.ToString() + "s ";
                }
                label += "left";
                upgradeManager.timeLeftLabel.TextKey = label;
                // The progress ratio uses the entry's own waitingTime field as the total.
                upgradeManager.progressBar.sliderValue = 1f - (float)( waitingTime.TotalMinutes / item.waitingTime);
            }
        }
        else if ( !theCar.ExhaustItems[theCar.ExhaustItems.Count-1].IsDelivered && theCar.PrimaryExhaust != theCar.ExhaustItems.Count-1)
        {
            int index = theCar.ExhaustItems.Count-1;
            performUpgrade(index);
        }
    }
    /// <summary>
    /// Gold is recomputed from the time left at the moment of the call, so the cost falls while the
    /// player waits. On success it confirms (only after the tutorial), cancels the scheduled
    /// notification and equips the entry. On failure the gold dialog appears only when Gems is
    /// below the cost.
    /// </summary>
    private void DeliverNow(Action self, System.Object data)
    {
        GuiManager.HideDeliveryMessage(false);
        LorleMex.V0_Delivery.ItemType type = LorleMex.V0_Delivery.ItemType.Exhaust;
        int carIndex = upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar;
        int upgradeIndex = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[carIndex].ExhaustItems.Count-1;
        LorleMex.ExhaustItem item = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[carIndex].ExhaustItems[upgradeIndex];
        TimeSpan waitingTimeLeft = item.DeliverAt.Subtract(DateTime.UtcNow);
        float temp1 = (float)((waitingTimeLeft.TotalSeconds) / (Config.GoldForDeliveryInMin * 60));
        int goldForInstall = Mathf.CeilToInt(temp1);
        if (upgradeManager.mechanicGui.wiz.UpgradeDelivery(type, carIndex, upgradeIndex, goldForInstall, DateTime.UtcNow))
        { 
            if ( WizardManager.Current.Profile.TutorialFinished ) {
                GuiManager.ShowOKMessage2("Good Choice!", "Your upgrade is installed!", "OK", null, "Generic/dialogues/dialouge_03", "OKmessageButton", false, null);
            }
            NotificationManager.CancelNotification(NotificationManager.NotificationType.CarUpgrade, new NotificationManager.NotificationPayload()
            {
                Key = theCar.Key,
                Index = upgradeManager.mechanicGui.wiz.Profile.Garage.GetCarIndexInReverse(theCar.Key)
            });
            performUpgrade(upgradeIndex);
        }
        else
        {
            if (upgradeManager.mechanicGui.wiz.Profile.Gems < goldForInstall)
            {
                GuiManager.ShowMessageTwoButtons("Generic/dialogues/pr_manager", gameObject, "Not Enough Gold", "You don't have enough gold to deliver this upgrade.\nWould you like to buy some?", "Cancel", "Shop", string.Empty, "Shop", string.Empty);      
                loadNextUpgrade(isActivated);
            }
        }
    }
    /// <summary>
    /// Schedules a CarUpgrade notification at the last entry's DeliverAt, using the car key and
    /// reverse index that DeliverNow uses to cancel it. It then refreshes the panel with buttons
    /// shown.
    /// </summary>
    void Wait(Action self, System.Object data) {
        theCar = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar];
        GuiManager.HideDeliveryMessage(false);
        ExhaustItem item = theCar.ExhaustItems[theCar.ExhaustItems.Count-1];
        NotificationManager.ScheduleNotification(NotificationManager.NotificationType.CarUpgrade, new NotificationManager.NotificationPayload()
        {
            Key = theCar.Key,
            Index = upgradeManager.mechanicGui.wiz.Profile.Garage.GetCarIndexInReverse(theCar.Key)
        }, item.DeliverAt);
        loadNextUpgrade(true);
    }

	/// <summary>
	/// currentIndex changes only when TryEquip succeeds, but the icons are redrawn in either case.
	/// </summary>
	private void performUpgrade( int index ) 
	{
		if (TryEquip(index) != null)
		{
			currentIndex = index;
		}
		for (int i=0;i<slots.Length;i++)
		{
            if ( i <= currentIndex ) {
			    slots[i].transform.FindChild("icon").gameObject.SetActive(true);
            }
            else {
			    slots[i].transform.FindChild("icon").gameObject.SetActive(false);
            }
		}
        if (upgradeManager == null)
        {
            upgradeManager = (UpgradeJobManager)FindObjectOfType(typeof(UpgradeJobManager));
        }
        // Shows the upgrade button again and hides the delivery controls before loadNextUpgrade
        // reconfigures the panel for the new tier.
        if (upgradeManager != null && isActivated)
        {
            upgradeManager.upgradeButton.gameObject.SetActive(true);
            upgradeManager.deliverButton.SetActive(false);
            upgradeManager.progressBar.transform.parent.gameObject.SetActive(false);                
        }
	    loadNextUpgrade(isActivated);
	}
    /// <summary>
    /// Returns null for an index outside the catalog, for an item already purchased (with no
    /// message), or when BuyItem fails, which also shows the no-money dialog.
    /// </summary>
    private Item TryBuy(int itemIndex)
    {
        if (itemIndex >= CurrentItems.Count)
        {
            return null;
        }
        theCar = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar];
        CurrentItems = upgradeManager.CurrentExhaustItems;
        if (!theCar.IsPurchased(CurrentItems[itemIndex]))
        {
            if (upgradeManager.mechanicGui.wiz.BuyItem(CurrentItems[itemIndex], false))
            {
                return CurrentItems[itemIndex];
            }
            else
            {
                GuiManager.ShowMessageTwoButtons("Generic/dialogues/pr_manager", gameObject, "No Money!", "You don't have enough money.\nWould you like to buy some?", "Cancel", "Shop",string.Empty,"Shop",string.Empty);            
                return null;
            }
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Only a purchased item can be equipped. ChangeCarExhaust gets the primary car index and the
    /// tier, and null is returned when either check fails.
    /// </summary>
    private Item TryEquip(int itemIndex)
    {
        if (itemIndex >= CurrentItems.Count)
        {
            return null;
        }
        theCar = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar];
        CurrentItems = upgradeManager.CurrentExhaustItems;
        if (theCar.IsPurchased(CurrentItems[itemIndex]))
        {
            int carIndex = upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar;
            if (upgradeManager.mechanicGui.wiz.ChangeCarExhaust(carIndex, itemIndex, DateTime.UtcNow))
            {
                return CurrentItems[itemIndex];
            }
            return null;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Moves the cursor forward but stops at the last index. Example: three items at index 2 → it
    /// stays at 2 and returns item 2. An empty list gives null.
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
    /// Moves the cursor back but stops at 0. It returns null only when the cursor is outside the
    /// list.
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
    /// Buys whatever tier the cursor is on. Unlike Upgrade, it ignores isActivated and pending
    /// deliveries.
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
    /// Opens the shop by invoking the main GUI shop button's click handler.
    /// </summary>
    private void Shop()
    {
        TelvabexGUI.MainGui.shopButton.OnClick();
    }
}
