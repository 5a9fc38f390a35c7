/*
 * Drives the engine upgrade panel of a garage mechanic screen for the profile's primary car,
 * reached through upgradeManager.mechanicGui.wiz. Activate loads that car, totals the waiting time
 * of engine items still in delivery, refreshes the shared upgrade buttons and labels through
 * loadNextUpgrade, and moves the garage camera. Upgrade and UpgradeMax buy the next catalog item
 * or all remaining ones from upgradeManager.EngineCurrentItems, then open a delivery dialog whose
 * Wait and DeliverNow callbacks either schedule a notification or spend gold to finish at once.
 * Update ticks the countdown while the newest engine item is undelivered and equips it once it
 * arrives, and performUpgrade equips an index and redraws the slot icons. Throughout, the car's
 * EngineItems list is treated as the bought prefix of the catalog, so PrimaryEngine + 1 names the
 * next catalog entry.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using LorleMex;
using static LorleMex.ProfileV0.Market;

public class EngineItemInfo : MonoBehaviour {
    
    [HideInInspector]
    public string CurrentCategory = Category.Engine;
	[HideInInspector]
	public PerformanceBoard performanceBoard;
	
	[HideInInspector]
    public List<Item> CurrentItems;
	[HideInInspector]
    public Item currentItem;
	[HideInInspector]
	public Item lastItemBought;
	[HideInInspector]
    public int currentIndex;
	
	public UILabelDynamic nameLabel;
	public UILabelDynamic priceLabel;
	public UITextureDynamic bg;
	public UITextureDynamic bg_d;
	public GameObject[] slots;
	
	/// <summary>
	/// Gates Upgrade, Downgrade, Deliver, Update and the writes to the shared upgrade widgets.
	/// </summary>
	public bool isActivated = false;
	private CarV0 theCar;
	public UpgradeJobManager upgradeManager;
	public GarageCameraManager gcm;
	
	/// <summary>
	/// Minutes. Activate sums the waiting time of items still in delivery; UpgradeMax reuses it as
	/// a running offset, so each purchase is scheduled after the previous one, and then divides the
	/// progress bar by it.
	/// </summary>
	private double fullWaitTime;
	/// <summary>
	/// While true, Update will not auto-equip the newest item. Update sets it false while a
	/// delivery is pending, and Downgrade sets it true so the lower engine stays equipped.
	/// </summary>
	private bool manualDowngrade = true;
	
	void Awake()
    {
        // References assigned in the Inspector are kept; only unset ones are filled by looking up
        // children with these names.
        if (nameLabel == null) nameLabel = utiles.findChildByName<UILabelDynamic>(transform, "nameLabel");
        if (priceLabel == null) priceLabel = utiles.findChildByName<UILabelDynamic>(transform, "priceLabel");
        if (bg == null) bg = utiles.findChildByName<UITextureDynamic>(transform, "bg");
        if (bg_d == null) bg_d = utiles.findChildByName<UITextureDynamic>(transform, "bg_d");
    }
	
	public void Activate()
	{
		// The guard keeps repeated calls from recomputing the wait time or moving the camera
		// again.
		if(!isActivated)
		{
			if (bg_d != null) bg_d.gameObject.SetActive(true);
			isActivated = true;
			
			int index = upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar;
	        theCar = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[index];
			fullWaitTime = 0;
			// The loop starts at the equipped index, and the DeliverAt check skips items already
			// delivered. Example: PrimaryEngine 2, five items, with items 3 and 4 still pending at
			// 10 and 20 minutes, gives fullWaitTime 30.
			for(int i = theCar.PrimaryEngine; i < theCar.EngineItems.Count; i++)
			{
				if(theCar.EngineItems[i].DeliverAt > DateTime.UtcNow)
				{
					fullWaitTime += theCar.EngineItems[i].waitingTime;
				}
			}
			// isActivated is true at this point, so the refresh also sets the button visibility.
			loadNextUpgrade(isActivated);
			
			if(upgradeManager == null) 
			{
				upgradeManager = (UpgradeJobManager)FindObjectOfType(typeof(UpgradeJobManager));
			}
			if(upgradeManager != null)
			{
				// Turns off the acceleration, nitro and handling counterparts so that only the
				// engine view stays highlighted.
				upgradeManager.deactivateAccelerationBar_d();
				upgradeManager.deactivateNitroBar_d();
				upgradeManager.deactivateHandlingBar_d();
			}
			
			if (gcm == null) {
				gcm = FindObjectOfType(typeof(GarageCameraManager)) as GarageCameraManager;
			}
			
			if (gcm)
			{
				gcm.SwitchToCamera("EngineCamera", 1f, CameraTransitionType.Moving);
			}
		}
	}
	
	public void DeActivate()
	{
		// Clearing the flag stops Update and makes the public actions return early.
		isActivated = false;
		if (bg_d != null) bg_d.gameObject.SetActive(false);
	}
	
	void OnEnable()
    {
        if (upgradeManager == null) 
		{
			upgradeManager = (UpgradeJobManager)FindObjectOfType(typeof(UpgradeJobManager));
		}
        CurrentCategory = Category.Engine;
    }
	
	void OnDisable()
    {
        // A hidden panel must not keep ticking the countdown or auto-equipping.
        DeActivate();
    }
	
	public void SetPerformanceBoard(PerformanceBoard pb)
	{
		performanceBoard = pb;
	}
	
    public void initialize(string cat)
    {
        int cr = upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar;
        // A PrimaryCar of -1 returns before any list is indexed.
        if (cr == -1) return; // No cars yet/no garage
        theCar = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[cr];
        // An empty string keeps the current category.
        if (cat.Length > 0)
        {
            CurrentCategory = cat;
        }

        CurrentItems = upgradeManager.EngineCurrentItems;
		
		if(slots != null && slots.Length > 0)
        {
            // Sets the x scale of the slots' parent by item count: 1 gives 5, 2 gives 2.5, 3 gives
            // 1.66, 4 gives 1.255 and 5 gives 0.75. Any other count leaves the scale as it is.
            if(CurrentItems.Count == 1)
            {
                slots[0].transform.parent.transform.localScale = new Vector3(5f,slots[0].transform.parent.transform.localScale.y,slots[0].transform.parent.transform.localScale.z);
            }
            else if(CurrentItems.Count == 2)
            {
                slots[0].transform.parent.transform.localScale = new Vector3(2.5f, slots[0].transform.parent.transform.localScale.y,slots[0].transform.parent.transform.localScale.z);
            }
            else if(CurrentItems.Count == 3)
            {
                slots[0].transform.parent.transform.localScale = new Vector3(1.66f, slots[0].transform.parent.transform.localScale.y,slots[0].transform.parent.transform.localScale.z);
            }
            else if(CurrentItems.Count == 4)
            {
                slots[0].transform.parent.transform.localScale = new Vector3(1.255f, slots[0].transform.parent.transform.localScale.y,slots[0].transform.parent.transform.localScale.z);
            }
            else if(CurrentItems.Count == 5)
            {
                slots[0].transform.parent.transform.localScale = new Vector3(0.75f, slots[0].transform.parent.transform.localScale.y,slots[0].transform.parent.transform.localScale.z);
            }
        }
		
		int carIndex = upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar;
        int equipIndex = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[carIndex].PrimaryEngine;
		// If the equipped index lies outside the catalog, every slot is hidden and no icons are
		// set.
		if(equipIndex >= CurrentItems.Count)
        {
			for(int i = 0; i < slots.Length; i++)
			{
				slots[i].SetActive(false);
			}
            ReloadWith(null);
            return;
        }
		
        currentIndex = equipIndex;
        for(int i = 0; i < slots.Length; i++)
		{
			slots[i].SetActive(true);
			// Example: currentIndex 1 shows the icons of slots 0 and 1 and hides the rest.
			if(i <= currentIndex)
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
	/// Refreshes the shared upgrade widgets. When a catalog item exists after the equipped one, it
	/// shows either the delivery state or the buy state for that item; otherwise it shows the
	/// maxed-out state. showNextUpgrade limits the widget changes to an active panel.
	/// </summary>
	private void loadNextUpgrade(bool showNextUpgrade)
	{
		if(CurrentItems == null || CurrentItems.Count == 0) return;
		
		int carIndex = upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar;
		
		int equipIndex = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[carIndex].PrimaryEngine;
		theCar = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[carIndex];
		CurrentItems = upgradeManager.EngineCurrentItems;
		
		// Example: with 4 catalog items, equipIndex 2 offers item 3, while equipIndex 3 falls to
		// the maxed-out branch.
		if(equipIndex + 1 < CurrentItems.Count)
		{
			Item item = CurrentItems[equipIndex + 1];
			
			//this line can lead to a null referance exception
			//Find object of type is a bit dangerous
			if(upgradeManager == null) 
			{
				upgradeManager = (UpgradeJobManager)FindObjectOfType(typeof(UpgradeJobManager));
			}
			if(upgradeManager != null)
			{
				upgradeManager.UpdateEngineInfo(showNextUpgrade);
			}
			
			if(upgradeManager != null && showNextUpgrade)
			{
				// The last EngineItem is the newest purchase; if it is still in delivery, only the
				// deliver button, gold price and progress bar are shown.
				if(theCar.EngineItems[theCar.EngineItems.Count-1].DeliverAt > DateTime.UtcNow)
				{
					TimeSpan remainingTime = theCar.EngineItems[theCar.EngineItems.Count-1].DeliverAt.Subtract(DateTime.UtcNow);
					// Gold cost is the remaining seconds divided by GoldForDeliveryInMin minutes,
					// rounded up. Example: 601 seconds left with GoldForDeliveryInMin 5 gives
					// 601/300 = 2.003, so 3.
					float standardTimeGold = (float)remainingTime.TotalSeconds/(Config.GoldForDeliveryInMin*60);
					var roundedTimeGold = Mathf.CeilToInt(standardTimeGold);
					
					upgradeManager.upgradeButton.SetActive(false);
					upgradeManager.upgradeMaxButton.SetActive(false);
					upgradeManager.downgradeButton.SetActive(false);
					upgradeManager.carinfoLabel.gameObject.SetActive(false);
					upgradeManager.deliverButton.SetActive(true);
					utiles.findChildByName<UILabelDynamic>(upgradeManager.deliverButton, "priceLabel").TextKey = roundedTimeGold.ToString();
					upgradeManager.progressBar.transform.parent.gameObject.SetActive(true);
				}
				else
				{
					upgradeManager.upgradeButton.SetActive(true);
					utiles.findChildByName<UILabelDynamic>(upgradeManager.upgradeButton, "moneyLabel").TextKey = item.Price.ToString("#");
					// The gain is measured from the equipped item, not the newest owned one.
					// Example: next CPI 12.0 minus equipped 10.5 shows "+ 1.5".
					float cpiPlus = (float)item.CPI - (float)theCar.EngineItems[theCar.PrimaryEngine].CPI;
					upgradeManager.carcpiLabel.TextKey = "CPI: " + theCar.GetTotalCPI().ToString("F1") + "[00FF00] + " + cpiPlus.ToString("F1") + " [00FF00]";
						
					//update value on TopMenuGui as well
					if (upgradeManager.topMenuGui != null) {
						upgradeManager.topMenuGui.carCPILabel.text = "_s" + theCar.GetTotalCPI().ToString("F1") + "[00FF00] + " + cpiPlus.ToString("F1") + " [00FF00]s_";
					}

					upgradeManager.carinfoLabel.TextKey = item.Desc;
					upgradeManager.carinfoLabel.gameObject.SetActive(true);
					
					if(theCar.PrimaryEngine <= 0)
					{
						// At the lowest engine there is nothing to downgrade to.
						upgradeManager.downgradeButton.SetActive(false);
					}
					
					upgradeManager.deliverButton.SetActive(false);
					upgradeManager.progressBar.transform.parent.gameObject.SetActive(false);
	
					double upgradesLeftPrice = fullUpgradePrice();
					// The upgrade-all button appears only while some catalog items are still
					// unbought, and it shows their total price.
					if(upgradesLeftPrice > 0)
					{
						upgradeManager.upgradeMaxButton.SetActive(true);
						utiles.findChildByName<UILabelDynamic>(upgradeManager.upgradeMaxButton, "moneyLabel").TextKey = upgradesLeftPrice.ToString();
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
			if(upgradeManager == null) 
			{
				upgradeManager = (UpgradeJobManager)FindObjectOfType(typeof(UpgradeJobManager));
			}
			if(upgradeManager != null)
			{
				upgradeManager.UpdateEngineInfo(showNextUpgrade);
				
				// In the maxed state the buttons are hidden only when the panel is active, and the
				// CPI is shown with two decimals and no gain.
				if(isActivated)
				{
					upgradeManager.upgradeButton.SetActive(false);
					upgradeManager.downgradeButton.SetActive(false);
					upgradeManager.carinfoLabel.gameObject.SetActive(false);
					upgradeManager.deliverButton.SetActive(false);
					upgradeManager.upgradeMaxButton.SetActive(false);
					upgradeManager.progressBar.transform.parent.gameObject.SetActive(false);
					upgradeManager.carcpiLabel.TextKey = "CPI: " + theCar.GetTotalCPI().ToString("0.00");
						
					//update value on TopMenuGui as well
					if (upgradeManager.topMenuGui != null) {
						upgradeManager.topMenuGui.updateCarInfoInGarage();
					}
				}
			}
		}

		if (upgradeManager != null) {
			// Runs after each refresh, in either branch.
			upgradeManager.checkForAchievements();
		}
	}
	
	private bool isNextUpgradeAvailable()
	{
		int carIndex = upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar;
		int equipIndex = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[carIndex].PrimaryEngine;
		CurrentItems = upgradeManager.EngineCurrentItems;
		
		// True when the catalog has an entry after the equipped one.
		if(equipIndex + 1 < CurrentItems.Count)
		{
			return true;
		}
		
		return false;
	}
	
	public void Downgrade()
	{
		if(!isActivated || CurrentItems == null) return;
		
		int carIndex = upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar;
		
		theCar = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[carIndex];
		// Downgrading is blocked while the newest item is still in delivery.
		if(theCar.EngineItems[theCar.EngineItems.Count-1].DeliverAt > DateTime.UtcNow) return;
		
		if(theCar.PrimaryEngine > 0)
		{
			int upgradeIndex = theCar.PrimaryEngine - 1;
			// Keeps Update from re-equipping the newest item right after this downgrade.
			manualDowngrade = true;
			performUpgrade(upgradeIndex);
		}
	}
	
	private double fullUpgradePrice()
	{
		int carIndex = upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar;
		theCar = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[carIndex];
		CurrentItems = upgradeManager.EngineCurrentItems;
		double fullPrice = 0;
		
		// Sums the prices of catalog entries past the owned count. Example: prices 100, 200, 300
		// and 400 with 2 owned give 700; equal counts give 0.
		if(theCar.EngineItems.Count == CurrentItems.Count)
		{
			return 0;
		}
		
		for(int i = theCar.EngineItems.Count; i < CurrentItems.Count; i++)
		{
			fullPrice += CurrentItems[i].Price;
		}
		
		return fullPrice;
	}
	
	public void UpgradeMax()
	{
		if(!isActivated || CurrentItems == null) return;
		
		int carIndex = upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar;

		theCar = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[carIndex];
		CurrentItems = upgradeManager.EngineCurrentItems;

		if(theCar.EngineItems.Count == CurrentItems.Count) return;

		double fullPrice =0;
		for(int i = theCar.EngineItems.Count; i < CurrentItems.Count; i++)
		{
			fullPrice += CurrentItems[i].Price;
		}
		
		// The total is checked against Money before any purchase, so either every buy attempt runs
		// or none does.
		if(fullPrice > upgradeManager.mechanicGui.wiz.Profile.Money)
		{
			GuiManager.ShowMessageTwoButtons("Generic/dialogues/pr_manager",this.gameObject,"No Money!","You don't have enough money.\nWould you like to buy some?","Cancel","Shop", string.Empty, "Shop", string.Empty);
			return;
		}
		
		fullWaitTime = 0;
		// Each item is passed the current time plus the minutes gathered so far. Example: waits of
		// 10 and 20 give offsets of 0 and 10, and fullWaitTime ends at 30.
		for(int i = theCar.EngineItems.Count; i < CurrentItems.Count; i++)
		{
			if(!theCar.IsPurchased(CurrentItems[i]))
			{
				if(upgradeManager.mechanicGui.wiz.BuyItem(CurrentItems[i], false, string.Empty, DateTime.UtcNow.AddMinutes(fullWaitTime)))
				{
					lastItemBought = CurrentItems[i];
					fullWaitTime += lastItemBought.WaitingTime;
				}
			}
		}
		
		if(lastItemBought != null)
		{
			string biggerMessage = "Upgrade will install in:";
			// The cast to int drops fractional minutes from the dialog's countdown.
			TimeSpan adjusted = new TimeSpan(0,(int)fullWaitTime,0);
			
			//For the timeLeft we need to re-convert the greater time in a smaller minute for the gold accelerate unit.
			
			float standardTimeGold = ((float)fullWaitTime*60f)/(Config.GoldForDeliveryInMin*60);
			var roundedTimeGold = Mathf.CeilToInt(standardTimeGold);
			
			GuiManager.ShowDeliveryMessage(this.gameObject,"Install", biggerMessage, roundedTimeGold.ToString(), "Mechanic", "Generic/dialogues/dialouge_03", "I'll Wait", "Install Now", Wait, DeliverNow, adjusted, null);
			
			//this line can lead to a null referance exception
			//Find object of type is a bit dangerous
			if(upgradeManager == null) 
			{
				upgradeManager = (UpgradeJobManager)FindObjectOfType(typeof(UpgradeJobManager));
			}
			if(upgradeManager != null && isActivated)
			{
				//We want to update the current View info for reflecting delivery visuals.
				EngineItem engineCarItem = theCar.EngineItems[theCar.EngineItems.Count-1];
				TimeSpan timeLeft = engineCarItem.DeliverAt.Subtract(DateTime.UtcNow);
				upgradeManager.upgradeButton.gameObject.SetActive(false);
				upgradeManager.upgradeMaxButton.gameObject.SetActive(false);
				upgradeManager.carinfoLabel.gameObject.SetActive(false);
				upgradeManager.deliverButton.SetActive(true);
				utiles.findChildByName<UILabelDynamic>(upgradeManager.deliverButton, "priceLabel").TextKey = roundedTimeGold.ToString();
				
				// Builds the text from nonzero parts only. Example: 1 hour, 5 minutes and 0
				// seconds becomes "1h 5m left"; Hours and Minutes are the parts within the day and
				// hour.
				string fancyTime = string.Empty;
				
				if(timeLeft.Days > 0)
				{
					fancyTime += timeLeft.Days.ToString()+"d ";
				}
				if(timeLeft.Hours > 0)
				{
					fancyTime += timeLeft.Hours.ToString()+"h ";
				}
				if(timeLeft.Minutes > 0)
				{
					fancyTime += timeLeft.Minutes.ToString()+"m ";
				}
				
				if(timeLeft.Seconds > 0)
				{
					fancyTime += timeLeft.Seconds.ToString()+"s ";
				}
				
				fancyTime += "left";

				upgradeManager.timeLeftLabel.TextKey = fancyTime;
				// Progress is the elapsed fraction of the total wait. Example: 12 of 30 minutes
				// left gives 0.6.
				upgradeManager.progressBar.sliderValue = 1-((float)(timeLeft.TotalMinutes/fullWaitTime));
				upgradeManager.progressBar.transform.parent.gameObject.SetActive(true);	
					
			}
		}
	}
	
	public void Upgrade()
	{
		if(!isActivated || CurrentItems == null) return;
        int carIndex = upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar;
		
		int itemIndex = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[carIndex].PrimaryEngine;
		theCar = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[carIndex];
		CurrentItems = upgradeManager.EngineCurrentItems;
		
		// If the car already owns the next item and it has been delivered, it is equipped without
		// a new purchase.
		if(theCar.PrimaryEngine + 1 < theCar.EngineItems.Count)
		{
			if(theCar.EngineItems[theCar.PrimaryEngine+1].DeliverAt < DateTime.UtcNow)
			{
				performUpgrade(theCar.PrimaryEngine + 1);
				return;
			}
		}
		
		if(itemIndex + 1 < CurrentItems.Count)
		{
			// TryBuy returns null when money is short or the item is already owned, and in that
			// case no dialog is shown.
			lastItemBought = TryBuy(itemIndex + 1);
			
			if(lastItemBought != null)
			{
				string biggerMessage = "Upgrade will install in";
				// Fractional minutes of WaitingTime are dropped by the int cast.
				TimeSpan timeLeft = new TimeSpan(0,(int)lastItemBought.WaitingTime,0);
				
				float standardTimeGold = ((float)lastItemBought.WaitingTime*60f)/(Config.GoldForDeliveryInMin*60);
				var roundedTimeGold = Mathf.CeilToInt(standardTimeGold);
				
				GuiManager.ShowDeliveryMessage(this.gameObject,"Install", biggerMessage, roundedTimeGold.ToString(), "Mechanic", "Generic/dialogues/dialouge_03", "I'll Wait", "Install Now", Wait, DeliverNow, timeLeft, null);
				
				//this line can lead to a null referance exception
				//Find object of type is a bit dangerous
				if(upgradeManager == null) 
				{
					upgradeManager = (UpgradeJobManager)FindObjectOfType(typeof(UpgradeJobManager));
				}
				if(upgradeManager != null && isActivated)
				{
					//We want to update the current View info for reflecting delivery visuals.
					EngineItem engineCarItem = theCar.EngineItems[theCar.EngineItems.Count-1];
					// The label counts down to the newest item's DeliverAt, while the bar below
					// divides by this purchase's own WaitingTime.
					TimeSpan timeLeftR = engineCarItem.DeliverAt.Subtract(DateTime.UtcNow);
					upgradeManager.upgradeButton.gameObject.SetActive(false);
					upgradeManager.carinfoLabel.gameObject.SetActive(false);
					upgradeManager.deliverButton.SetActive(true);
					utiles.findChildByName<UILabelDynamic>(upgradeManager.deliverButton, "priceLabel").TextKey = roundedTimeGold.ToString();
					
					string fancyTime = string.Empty;
				
					if(timeLeftR.Days > 0)
					{
						fancyTime += timeLeftR.Days.ToString()+"d ";
					}
					if(timeLeftR.Hours > 0)
					{
						fancyTime += timeLeftR.Hours.ToString()+"h ";
					}
					if(timeLeftR.Minutes > 0)
					{
						fancyTime += timeLeftR.Minutes.ToString()+"m ";
					}
					
					if(timeLeftR.Seconds > 0)
					{
						fancyTime += timeLeftR.Seconds.ToString()+"s ";
					}
					
					fancyTime += "left";
	
					upgradeManager.timeLeftLabel.TextKey = fancyTime;
					upgradeManager.progressBar.sliderValue = 1-((float)(timeLeftR.TotalMinutes/lastItemBought.WaitingTime));
					upgradeManager.progressBar.transform.parent.gameObject.SetActive(true);	
						
				}
			}
		}
	}
	public void Deliver()
	{
		if(!isActivated || CurrentItems == null) return;
		// Uses the same path as the dialog's "Install Now" callback, with no callback arguments.
		DeliverNow(null,null);
	}
    public void ReloadWith(Item item)
    {
    }

    void Update()
    {
        if(!isActivated) return;
		
		// With no cars there is nothing to track; theCar is then filled lazily from the primary
		// car.
		if(upgradeManager.mechanicGui.wiz.Profile.Garage.Cars.Count == 0) return;
		if(theCar == null)
		{
			theCar = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar];
		}
		
		if(theCar.EngineItems == null || theCar.EngineItems.Count == 0) return;
		
		// While the newest item is pending, the label and bar are redrawn every frame against that
		// item's waitingTime.
		if(theCar.EngineItems[theCar.EngineItems.Count-1].DeliverAt > DateTime.UtcNow)
		{
			manualDowngrade = false;
			TimeSpan timeLeft = theCar.EngineItems[theCar.EngineItems.Count-1].DeliverAt.Subtract(DateTime.UtcNow);
			//this line can lead to a null referance exception
			//Find object of type is a bit dangerous
			if(upgradeManager == null) 
			{
				upgradeManager = (UpgradeJobManager)FindObjectOfType(typeof(UpgradeJobManager));
			}
			if(upgradeManager != null && isActivated)
			{
				EngineItem engineCarItem = theCar.EngineItems[theCar.EngineItems.Count-1];
				
				string fancyTime = string.Empty;
				
				if(timeLeft.Days > 0)
				{
					fancyTime += timeLeft.Days.ToString()+"d ";
				}
				if(timeLeft.Hours > 0)
				{
					fancyTime += timeLeft.Hours.ToString()+"h ";
				}
				if(timeLeft.Minutes > 0)
				{
					fancyTime += timeLeft.Minutes.ToString()+"m ";
				}
				
				if(timeLeft.Seconds > 0)
				{
					fancyTime += timeLeft.Seconds.ToString()+"s ";
				}
				
				fancyTime += "left";

				upgradeManager.timeLeftLabel.TextKey = fancyTime;
				upgradeManager.progressBar.sliderValue = 1-((float)(timeLeft.TotalMinutes/engineCarItem.waitingTime));
			}
		}
		else
		{
			// Once delivery has passed, the newest item is equipped if it isn't already, unless
			// Downgrade set manualDowngrade after the delivery.
			if(!manualDowngrade && theCar.PrimaryEngine != theCar.EngineItems.Count-1)
			{
				performUpgrade(theCar.EngineItems.Count-1);
			}
		}
    }
	private void DeliverNow(Action self, object data)
	{
		// The dialog is closed first, whatever the outcome.
		GuiManager.HideDeliveryMessage(false);
		
		V0_Delivery.ItemType itemType = V0_Delivery.ItemType.Engine;
		
		int carIndex = upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar;
		// Always works on the newest EngineItem, the one whose delivery is pending.
		int upgradeIndex = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[carIndex].EngineItems.Count-1;
		EngineItem theItem = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[carIndex].EngineItems[upgradeIndex];
		TimeSpan timeLeft = theItem.DeliverAt.Subtract(DateTime.UtcNow);
		
		float standardTimeGold = (float)timeLeft.TotalSeconds/(Config.GoldForDeliveryInMin*60);
		var roundedTimeGold = Mathf.CeilToInt(standardTimeGold);
		
		// The gold cost follows the same seconds rule as loadNextUpgrade. On success it confirms
		// (only once the tutorial is finished), cancels the scheduled upgrade notification and
		// equips the item.
		if(WizardExtender.UpgradeDelivery(upgradeManager.mechanicGui.wiz, itemType, carIndex, upgradeIndex, roundedTimeGold, DateTime.UtcNow))
		{
			
			//Now show a check mark and adjust the finally performed upgrade.
			if(WizardManager.Current.Profile.TutorialFinished){
				GuiManager.ShowOKMessage2("Good Choice!", "Your upgrade is installed!", "OK", null, "Generic/dialogues/dialouge_03", "OKmessageButton", false, null);
			}
			//Also you must cancel the corresponding upgrade notification.
			NotificationManager.CancelNotification(NotificationManager.NotificationType.CarUpgrade, new NotificationManager.NotificationPayload()
                                   { Key = theCar.Key, Index = upgradeManager.mechanicGui.wiz.Profile.Garage.GetCarIndexInReverse(theCar.Key) });
			performUpgrade(upgradeIndex);
		}
		else if (upgradeManager.mechanicGui.wiz.Profile.Gems < roundedTimeGold)
		{
			GuiManager.ShowMessageTwoButtons("Generic/dialogues/pr_manager",this.gameObject,"Not Enough Gold","You don't have enough gold to deliver this upgrade.\nWould you like to buy some?","Cancel","Shop", string.Empty, "Shop", string.Empty);
			loadNextUpgrade(isActivated);
		}
	}
	
	void Shop()
	{
		// Opens the shop by invoking the main GUI's shop button click.
		TelvabexGUI.MainGui.shopButton.OnClick();
	}
	
	private void Wait(Action self, object data)
	{
		theCar = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar];
		GuiManager.HideDeliveryMessage(false);
		EngineItem lastItem = theCar.EngineItems[theCar.EngineItems.Count-1];
		// The notification fires at the newest item's DeliverAt and is keyed by the car key and
		// its reverse garage index, the same payload that DeliverNow cancels.
		NotificationManager.ScheduleNotification(
                        NotificationManager.NotificationType.CarUpgrade,
                        new NotificationManager.NotificationPayload() { Key = theCar.Key, Index = upgradeManager.mechanicGui.wiz.Profile.Garage.GetCarIndexInReverse(theCar.Key) },
                        lastItem.DeliverAt);
		loadNextUpgrade(true);
	}
	
	private void performUpgrade(int index)
	{
		// currentIndex moves only when the equip succeeds, but the icons are redrawn either way.
		if(TryEquip(index) != null)
		{
			currentIndex = index;
		}
		for(int i = 0; i < slots.Length; i++)
		{
			if(i <= currentIndex)
			{
				slots[i].transform.FindChild("icon").gameObject.SetActive(true);
			}
			else
			{
				slots[i].transform.FindChild("icon").gameObject.SetActive(false);
			}
		}
		
		//this line can lead to a null referance exception
		//Find object of type is a bit dangerous
		if(upgradeManager == null) 
		{
			upgradeManager = (UpgradeJobManager)FindObjectOfType(typeof(UpgradeJobManager));
		}
		if(upgradeManager != null && isActivated)
		{
			// Restores the upgrade button and hides the delivery widgets before loadNextUpgrade
			// decides the final state.
			upgradeManager.upgradeButton.gameObject.SetActive(true);
			upgradeManager.deliverButton.SetActive(false);
			upgradeManager.progressBar.transform.parent.gameObject.SetActive(false);
		}
		loadNextUpgrade(isActivated);
	}

    Item TryBuy(int itemIndex)
    {
        // An index past the catalog returns null before the car is touched.
        if (itemIndex >= CurrentItems.Count)
            return null;
		
		theCar = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar];
		
		CurrentItems = upgradeManager.EngineCurrentItems;
		
		// An item already purchased returns null silently, with no message.
		if (!theCar.IsPurchased(CurrentItems[itemIndex])) // If not purchased
		{
			if (upgradeManager.mechanicGui.wiz.BuyItem(CurrentItems[itemIndex], false)) // If can buy
			{
				// ok
				return CurrentItems[itemIndex];
			}
			else
			{
                GuiManager.ShowMessageTwoButtons("Generic/dialogues/pr_manager",this.gameObject,"No Money!","You don't have enough money.\nWould you like to buy some?","Cancel","Shop", string.Empty, "Shop", string.Empty);
				return null;
			}
		}
		return null;
    }

    Item TryEquip(int itemIndex)
    {
        if (itemIndex >= CurrentItems.Count)
            return null;
		
		theCar = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar];
		CurrentItems = upgradeManager.EngineCurrentItems;

        // Only purchased items can be equipped; ChangeCarEngine gets the primary car index, the
        // catalog index and the current time.
        if (theCar.IsPurchased(CurrentItems[itemIndex])) // If purchased
        {
            int carIndex = upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar;
            if (upgradeManager.mechanicGui.wiz.ChangeCarEngine(carIndex,itemIndex, DateTime.UtcNow))
            {
                return CurrentItems[itemIndex];
            }
			return null;
        }
		return null;
    }

    Item TryNext()
    {
        // Stops at the last index, so repeated calls keep returning the last item; an empty list
        // gives null because currentIndex is not below 0.
        if (currentIndex < CurrentItems.Count - 1)
            currentIndex++;
        if (currentIndex >= CurrentItems.Count)
            return null;
        return CurrentItems[currentIndex];
    }
    Item TryPrev()
    {
        // Stops at index 0, and the range check returns null on an empty list.
        if (currentIndex > 0)
            currentIndex--;
        if (currentIndex >= CurrentItems.Count)
            return null;
        return CurrentItems[currentIndex];
    }



    public void Buy()
    {
        // Acts on currentIndex, which initialize and performUpgrade set to the equipped engine.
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
        // Equips whatever catalog index the Next and Prev browsing has reached, if it is owned.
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
        // Next and Prev only move currentIndex and record currentItem; they do not buy or equip
        // anything.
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
}
