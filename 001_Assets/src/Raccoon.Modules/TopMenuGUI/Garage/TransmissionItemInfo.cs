/*
 * Drives the garage panel for transmission upgrades on the profile's primary car. Activate caches
 * the car, totals pending delivery minutes and lets loadNextUpgrade set the shared buttons, labels
 * and progress bar on upgradeManager. Upgrade and UpgradeMax buy levels through the wizard with
 * timed delivery and open a dialog whose Wait and DeliverNow callbacks either schedule a
 * notification or spend gems to install at once. While active, Update counts down the newest
 * item's DeliverAt every frame and equips it through performUpgrade once it passes. upgradeManager
 * must be set before Activate or initialize, since both read through it before any lookup;
 * OnEnable finds it when unassigned.
 */
using System;
using LorleMex;
using static LorleMex.ProfileV0.Market;
using UnityEngine;

public class TransmissionItemInfo : MonoBehaviour
{
	/// <summary>
	/// Board reference stored by SetPerformanceBoard; nothing else in this class reads it.
	/// </summary>
	[HideInInspector]
	public PerformanceBoard performanceBoard;

	/// <summary>
	/// Reset to Transmission by OnEnable, so a category passed to initialize lasts only until the
	/// object is next enabled.
	/// </summary>
	[HideInInspector]
	public string CurrentCategory = Category.Transmission;

	/// <summary>
	/// Catalogue of levels from upgradeManager.TransmissionCurrentItems, re-read by most methods
	/// before use. The code treats theCar.TransmissionItems as the bought prefix of this list, so
	/// index i is the same level in both, and PrimaryTransmission indexes both.
	/// </summary>
	[HideInInspector]
	public System.Collections.Generic.List<Item> CurrentItems;

	[HideInInspector]
	public Item currentItem;

	[HideInInspector]
	public Item lastItemBought;

	/// <summary>
	/// Index of the equipped level: slots up to and including it show their icon, and Buy, Equip,
	/// Next and Prev act on it.
	/// </summary>
	[HideInInspector]
	public int currentIndex;

	public UILabelDynamic nameLabel;

	public UILabelDynamic priceLabel;

	public UITextureDynamic bg;

	public UITextureDynamic bg_d;

	public GameObject[] slots;

	public bool isActivated;

	private CarV0 theCar;

	public UpgradeJobManager upgradeManager;

	public GarageCameraManager gcm;

	/// <summary>
	/// Minutes of delivery still pending, used as the denominator of the progress bar. Activate,
	/// Upgrade and UpgradeMax each recompute it.
	/// </summary>
	private double fullWaitTime;

	/// <summary>
	/// Set by Update while a delivery is pending and cleared by Downgrade. While true and no
	/// delivery is pending, Update keeps equipping the newest item each frame until it is the
	/// primary one.
	/// </summary>
	private bool equipOnDelivery = false;

	/// <summary>
	/// Fills any reference not assigned in the inspector by looking up a child with the matching
	/// name.
	/// </summary>
	private void Awake()
	{
		if(nameLabel == null)
		{
			nameLabel = utiles.findChildByName<UILabelDynamic>(base.transform, "nameLabel");
		}
		if(priceLabel == null)
		{
			priceLabel = utiles.findChildByName<UILabelDynamic>(base.transform, "priceLabel");
		}
		if(bg == null)
		{
			bg = utiles.findChildByName<UITextureDynamic>(base.transform, "bg");
		}
		if(bg_d == null)
		{
			bg_d = utiles.findChildByName<UITextureDynamic>(base.transform, "bg_d");
		}
	}

	/// <summary>
	/// The isActivated guard makes repeat calls do nothing until DeActivate runs, which OnDisable
	/// does.
	/// </summary>
	public void Activate()
	{
		if(!isActivated)
		{
			if(bg_d != null)
			{
				bg_d.gameObject.SetActive(true);
			}
			isActivated = true;
			theCar = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar];
			fullWaitTime = 0;
			// Sums waiting times of levels above the equipped one that are not yet delivered.
			// Example: equipped level 1, levels 2 and 3 pending with 30 and 60 minutes gives 90.
			for(int i = theCar.PrimaryTransmission; i < theCar.TransmissionItems.Count; i++)
			{
				if(theCar.TransmissionItems[i].DeliverAt > DateTime.UtcNow)
				{
					fullWaitTime += theCar.TransmissionItems[i].waitingTime;
				}
			}
			// Returns at once if initialize has not yet filled CurrentItems, leaving the shared
			// buttons as they were.
			loadNextUpgrade(isActivated);
			if(upgradeManager == null)
			{
				upgradeManager = (UpgradeJobManager)FindObjectOfType(typeof(UpgradeJobManager));
			}
			if(upgradeManager != null)
			{
				upgradeManager.deactivateAccelerationBar_d();
				upgradeManager.deactivateNitroBar_d();
				upgradeManager.deactivateHandlingBar_d();
			}
			if(gcm == null)
			{
				gcm = FindObjectOfType(typeof(GarageCameraManager)) as GarageCameraManager;
			}
			if(gcm)
			{
				// Moves the garage camera over one second to the view named "TransmissionCamera".
				gcm.SwitchToCamera("TransmissionCamera", 1f, CameraTransitionType.Moving);
			}
		}
	}

	public void DeActivate()
	{
		isActivated = false;
		if(bg_d != null)
		{
			bg_d.gameObject.SetActive(false);
		}
	}

	private void OnEnable()
	{
		if(upgradeManager == null)
		{
			upgradeManager = (UpgradeJobManager)FindObjectOfType(typeof(UpgradeJobManager));
		}
		CurrentCategory = Category.Transmission;
	}

	private void OnDisable()
	{
		DeActivate();
	}

	public void SetPerformanceBoard(PerformanceBoard pb)
	{
		performanceBoard = pb;
	}

	/// <summary>
	/// Returns without changes when the garage has no primary car (-1). An empty cat keeps the
	/// current category.
	/// </summary>
	public void initialize(string cat)
	{
		int primaryCar = upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar;
		if(primaryCar == -1)
		{
			return;
		}
		theCar = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[primaryCar];
		if(cat.Length > 0)
		{
			CurrentCategory = cat;
		}
		CurrentItems = upgradeManager.TransmissionCurrentItems;
		if(slots != null && slots.Length > 0)
		{
			// Stretches the slot row's parent on x to fit the level count: 1 level gives 5, 2 give
			// 2.5, down to 0.75 for 5. Any other count leaves the scale as it is.
			if(CurrentItems.Count == 1)
			{
				slots[0].transform.parent.transform.localScale = new Vector3(5, slots[0].transform.parent.transform.localScale.y, slots[0].transform.parent.transform.localScale.z);
			}
			else if(CurrentItems.Count == 2)
			{
				slots[0].transform.parent.transform.localScale = new Vector3(2.5f, slots[0].transform.parent.transform.localScale.y, slots[0].transform.parent.transform.localScale.z);
			}
			else if(CurrentItems.Count == 3)
			{
				slots[0].transform.parent.transform.localScale = new Vector3(1.66f, slots[0].transform.parent.transform.localScale.y, slots[0].transform.parent.transform.localScale.z);
			}
			else if(CurrentItems.Count == 4)
			{
				slots[0].transform.parent.transform.localScale = new Vector3(1.255f, slots[0].transform.parent.transform.localScale.y, slots[0].transform.parent.transform.localScale.z);
			}
			else if(CurrentItems.Count == 5)
			{
				slots[0].transform.parent.transform.localScale = new Vector3(0.75f, slots[0].transform.parent.transform.localScale.y, slots[0].transform.parent.transform.localScale.z);
			}
		}
		int num = upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar;
		int primaryTransmission = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[num].PrimaryTransmission;
		// An equipped index past the catalogue hides every slot.
		if(primaryTransmission >= CurrentItems.Count)
		{
			for(int i = 0; i < slots.Length; i++)
			{
				slots[i].SetActive(false);
			}
			ReloadWith(null);
			return;
		}
		currentIndex = primaryTransmission;
		for(int j = 0; j < slots.Length; j++)
		{
			slots[j].SetActive(true);
			// Lights icons up to the equipped level. Example: primaryTransmission 2 lights slots
			// 0, 1 and 2.
			if(j <= currentIndex)
			{
				slots[j].transform.FindChild("icon").gameObject.SetActive(true);
			}
			else
			{
				slots[j].transform.FindChild("icon").gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Sets the shared upgrade UI for one of three states: a delivery pending, a next level
	/// buyable, or the top level reached. showNextUpgrade false only passes the flag to
	/// UpdateTransmissionInfo and skips the button setup. Achievements are checked on every path
	/// except the empty-catalogue return.
	/// </summary>
	private void loadNextUpgrade(bool showNextUpgrade)
	{
		if(CurrentItems == null || CurrentItems.Count == 0)
		{
			return;
		}
		int primaryCar = upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar;
		int primaryTransmission = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[primaryCar].PrimaryTransmission;
		theCar = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar];
		CurrentItems = upgradeManager.TransmissionCurrentItems;
		if(primaryTransmission + 1 < CurrentItems.Count)
		{
			Item item = CurrentItems[primaryTransmission + 1];
			if(upgradeManager == null)
			{
				upgradeManager = (UpgradeJobManager)FindObjectOfType(typeof(UpgradeJobManager));
			}
			if(upgradeManager != null)
			{
				upgradeManager.UpdateTransmissionInfo(showNextUpgrade);
			}
			if(upgradeManager != null && showNextUpgrade)
			{
				// Pending state is judged only by the newest bought item, since UpgradeMax queues
				// deliveries one after another.
				if(theCar.TransmissionItems[theCar.TransmissionItems.Count - 1].DeliverAt > DateTime.UtcNow)
				{
					TimeSpan timeSpan = theCar.TransmissionItems[theCar.TransmissionItems.Count - 1].DeliverAt.Subtract(DateTime.UtcNow);
					// Gem cost is the remaining time in blocks of GoldForDeliveryInMin minutes,
					// rounded up. Example: 25 minutes left with 10 per block gives 1500/600 = 2.5,
					// so 3.
					float f = (float)timeSpan.TotalSeconds / (Config.GoldForDeliveryInMin * 60);
					int num = Mathf.CeilToInt(f);
					upgradeManager.upgradeButton.SetActive(false);
					upgradeManager.upgradeMaxButton.SetActive(false);
					upgradeManager.downgradeButton.SetActive(false);
					upgradeManager.carinfoLabel.gameObject.SetActive(false);
					upgradeManager.deliverButton.SetActive(true);
					utiles.findChildByName<UILabelDynamic>(upgradeManager.deliverButton, "priceLabel").TextKey = num.ToString();
					upgradeManager.progressBar.transform.parent.gameObject.SetActive(true);
				}
				else
				{
					upgradeManager.carinfoLabel.TextKey = item.Desc;
					upgradeManager.carinfoLabel.gameObject.SetActive(true);
					// Shows the CPI gain of the next level over the equipped one. Example: next
					// 12.0, equipped 10.5 shows "+ 1.5".
					float num2 = (float)item.CPI - (float)theCar.TransmissionItems[theCar.PrimaryTransmission].CPI;
					upgradeManager.carcpiLabel.TextKey = "CPI: " + theCar.GetTotalCPI().ToString("F1") + "[00FF00] + " + num2.ToString("F1") + " [00FF00]";
					if(upgradeManager.topMenuGui != null)
					{
						upgradeManager.topMenuGui.carCPILabel.text = "_s" + theCar.GetTotalCPI().ToString("F1") + "[00FF00] + " + num2.ToString("F1") + " [00FF00]s_";
					}
					upgradeManager.upgradeButton.SetActive(true);
					// With the custom format "#", a price of 0 gives an empty label.
					utiles.findChildByName<UILabelDynamic>(upgradeManager.upgradeButton, "moneyLabel").TextKey = item.Price.ToString("#");
					// This only hides the downgrade button at level 0; nothing in this method
					// shows it.
					if(theCar.PrimaryTransmission <= 0)
					{
						upgradeManager.downgradeButton.SetActive(false);
					}
					upgradeManager.deliverButton.SetActive(false);
					upgradeManager.progressBar.transform.parent.gameObject.SetActive(false);
					// Max-upgrade button appears only while some catalogue levels remain unbought.
					double num3 = fullUpgradePrice();
					if(num3 > 0)
					{
						upgradeManager.upgradeMaxButton.SetActive(true);
						utiles.findChildByName<UILabelDynamic>(upgradeManager.upgradeMaxButton, "moneyLabel").TextKey = num3.ToString();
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
				upgradeManager.UpdateTransmissionInfo(showNextUpgrade);
				if(isActivated)
				{
					upgradeManager.upgradeButton.SetActive(false);
					upgradeManager.downgradeButton.SetActive(false);
					upgradeManager.carinfoLabel.gameObject.SetActive(false);
					upgradeManager.deliverButton.SetActive(false);
					upgradeManager.upgradeMaxButton.SetActive(false);
					upgradeManager.progressBar.transform.parent.gameObject.SetActive(false);
					upgradeManager.carcpiLabel.TextKey = "CPI: " + theCar.GetTotalCPI().ToString("0.00");
					if(upgradeManager.topMenuGui != null)
					{
						upgradeManager.topMenuGui.updateCarInfoInGarage();
					}
				}
			}
		}
		if(upgradeManager != null)
		{
			upgradeManager.checkForAchievements();
		}
	}

	/// <summary>
	/// True when the catalogue has a level above the equipped one. Refreshes CurrentItems as a side
	/// effect.
	/// </summary>
	private bool isNextUpgradeAvailable()
	{
		int primaryCar = upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar;
		int primaryTransmission = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[primaryCar].PrimaryTransmission;
		CurrentItems = upgradeManager.TransmissionCurrentItems;
		if(primaryTransmission + 1 < CurrentItems.Count)
		{
			return true;
		}
		return false;
	}

	public void ReloadWith(Item item)
	{
	}

	/// <summary>
	/// Returns early when inactive, when the garage is empty, or when the car has no transmission
	/// items. theCar is fetched only if not cached yet.
	/// </summary>
	private void Update()
	{
		if(!isActivated)
		{
			return;
		}
		if(upgradeManager.mechanicGui.wiz.Profile.Garage.Cars.Count == 0)
		{
			return;
		}
		if(theCar == null)
		{
			theCar = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar];
		}
		if(theCar.TransmissionItems == null || theCar.TransmissionItems.Count == 0)
		{
			return;
		}
		if(theCar.TransmissionItems[theCar.TransmissionItems.Count - 1].DeliverAt > DateTime.UtcNow)
		{
			TimeSpan timeSpan = theCar.TransmissionItems[theCar.TransmissionItems.Count - 1].DeliverAt.Subtract(DateTime.UtcNow);
			equipOnDelivery = true;
			if(upgradeManager == null)
			{
				upgradeManager = (UpgradeJobManager)FindObjectOfType(typeof(UpgradeJobManager));
			}
			if(upgradeManager != null && isActivated)
			{
				// Builds a countdown that skips zero parts. Example: 1 h 0 m 30 s gives "1h 30s
				// left".
				string text = string.Empty;
				if(timeSpan.Days > 0)
				{
					text = text + timeSpan.Days.ToString() + "d ";
				}
				if(timeSpan.Hours > 0)
				{
					text = text + timeSpan.Hours.ToString() + "h ";
				}
				if(timeSpan.Minutes > 0)
				{
					text = text + timeSpan.Minutes.ToString() + "m ";
				}
				if(timeSpan.Seconds > 0)
				{
					text = text + timeSpan.Seconds.ToString() + "s ";
				}
				text += "left";
				upgradeManager.timeLeftLabel.TextKey = text;
				// Progress is the share of fullWaitTime already elapsed. Example: 30 of 90 minutes
				// left gives about 0.67.
				upgradeManager.progressBar.sliderValue = 1f - (float)(timeSpan.TotalMinutes / fullWaitTime);
			}
		}
		else if(equipOnDelivery && theCar.PrimaryTransmission != theCar.TransmissionItems.Count - 1)
		{
			performUpgrade(theCar.TransmissionItems.Count - 1);
		}
	}

	/// <summary>
	/// Blocked while a delivery is pending. Clearing equipOnDelivery first stops Update from
	/// re-equipping the newest level right after the step down.
	/// </summary>
	public void Downgrade()
	{
		if(!isActivated || CurrentItems == null)
		{
			return;
		}
		theCar = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar];
		if(theCar.TransmissionItems[theCar.TransmissionItems.Count - 1].DeliverAt > DateTime.UtcNow)
		{
			return;
		}
		if(theCar.PrimaryTransmission > 0)
		{
			int itemIndex = theCar.PrimaryTransmission - 1;
			equipOnDelivery = false;
			performUpgrade(itemIndex);
		}
	}

	/// <summary>
	/// Total price of catalogue levels past the bought prefix, 0 when all are bought. Example: 3 of
	/// 5 bought, remaining prices 1000 and 2500 give 3500. Also refreshes theCar and CurrentItems.
	/// </summary>
	private double fullUpgradePrice()
	{
		int primaryCar = upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar;
		theCar = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[primaryCar];
		CurrentItems = upgradeManager.TransmissionCurrentItems;
		double num = 0;
		if(theCar.TransmissionItems.Count == CurrentItems.Count)
		{
			return 0;
		}
		for(int i = theCar.TransmissionItems.Count; i < CurrentItems.Count; i++)
		{
			num += CurrentItems[i].Price;
		}
		return num;
	}

	/// <summary>
	/// Buys every unbought level at once if Money covers the whole sum. Otherwise it only shows the
	/// no-money dialog and buys nothing.
	/// </summary>
	public void UpgradeMax()
	{
		if(!isActivated || CurrentItems == null)
		{
			return;
		}
		int primaryCar = upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar;
		theCar = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[primaryCar];
		CurrentItems = upgradeManager.TransmissionCurrentItems;
		if(theCar.TransmissionItems.Count == CurrentItems.Count)
		{
			return;
		}
		double num = 0;
		for(int i = theCar.TransmissionItems.Count; i < CurrentItems.Count; i++)
		{
			num += CurrentItems[i].Price;
		}
		if(num > upgradeManager.mechanicGui.wiz.Profile.Money)
		{
			GuiManager.ShowMessageTwoButtons("Generic/dialogues/pr_manager", base.gameObject, "No Money!", "You don't have enough money.\nWould you like to buy some?", "Cancel", "Shop", string.Empty, "Shop", string.Empty);
			return;
		}
		fullWaitTime = 0;
		// Staggers deliveries: each item is bought with now plus the waiting minutes of the items
		// bought before it in this loop. Example: waits of 30 and 60 pass now and now + 30 min,
		// leaving fullWaitTime at 90.
		for(int i = theCar.TransmissionItems.Count; i < CurrentItems.Count; i++)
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
			string text = "Upgrade will install in:";
			// The (int) cast drops any fraction of a minute from the time shown in the dialog.
			TimeSpan span = new TimeSpan(0, (int)fullWaitTime, 0);
			// The two factors of 60 cancel, so the cost is ceil(total minutes /
			// GoldForDeliveryInMin). Example: 90 minutes with 10 per block gives 9 gems.
			float f = (float)(fullWaitTime * 60) / (Config.GoldForDeliveryInMin * 60);
			int num2 = Mathf.CeilToInt(f);
			GuiManager.ShowDeliveryMessage(base.gameObject, "Install", text, num2.ToString(), "Mechanic", "Generic/dialogues/dialouge_03", "I'll Wait", "Install Now", Wait, DeliverNow, span, null);
			if(upgradeManager == null)
			{
				upgradeManager = (UpgradeJobManager)FindObjectOfType(typeof(UpgradeJobManager));
			}
			if(upgradeManager != null && isActivated)
			{
				TransmissionItem transmissionItem = theCar.TransmissionItems[theCar.TransmissionItems.Count - 1];
				TimeSpan timeSpan = transmissionItem.DeliverAt.Subtract(DateTime.UtcNow);
				upgradeManager.upgradeButton.gameObject.SetActive(false);
				upgradeManager.upgradeMaxButton.gameObject.SetActive(false);
				upgradeManager.carinfoLabel.gameObject.SetActive(false);
				upgradeManager.deliverButton.SetActive(true);
				utiles.findChildByName<UILabelDynamic>(upgradeManager.deliverButton, "priceLabel").TextKey = num2.ToString();
				string text2 = string.Empty;
				if(timeSpan.Days > 0)
				{
					text2 = text2 + timeSpan.Days.ToString() + "d ";
				}
				if(timeSpan.Hours > 0)
				{
					text2 = text2 + timeSpan.Hours.ToString() + "h ";
				}
				if(timeSpan.Minutes > 0)
				{
					text2 = text2 + timeSpan.Minutes.ToString() + "m ";
				}
				if(timeSpan.Seconds > 0)
				{
					text2 = text2 + timeSpan.Seconds.ToString() + "s ";
				}
				text2 += "left";
				upgradeManager.timeLeftLabel.TextKey = text2;
				upgradeManager.progressBar.sliderValue = 1f - (float)(timeSpan.TotalMinutes / fullWaitTime);
				upgradeManager.progressBar.transform.parent.gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Equips the next level without paying when it is already bought and its DeliverAt has passed.
	/// Otherwise it tries to buy that level.
	/// </summary>
	public void Upgrade()
	{
		if(!isActivated || CurrentItems == null)
		{
			return;
		}
		int primaryCar = upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar;
		int primaryTransmission = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[primaryCar].PrimaryTransmission;
		theCar = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar];
		CurrentItems = upgradeManager.TransmissionCurrentItems;
		if(theCar.PrimaryTransmission + 1 < theCar.TransmissionItems.Count && theCar.TransmissionItems[theCar.PrimaryTransmission + 1].DeliverAt < DateTime.UtcNow)
		{
			performUpgrade(theCar.PrimaryTransmission + 1);
			return;
		}
		if(primaryTransmission + 1 < CurrentItems.Count)
		{
			// TryBuy returns null for a level already bought, so a bought but undelivered next
			// level leads to nothing here.
			lastItemBought = TryBuy(primaryTransmission + 1);
			if(lastItemBought != null)
			{
				fullWaitTime = lastItemBought.WaitingTime;
				string text = "Upgrade will install in:";
				TimeSpan span = new TimeSpan(0, (int)lastItemBought.WaitingTime, 0);
				float f = (float)(lastItemBought.WaitingTime * 60) / (Config.GoldForDeliveryInMin * 60);
				int num = Mathf.CeilToInt(f);
				GuiManager.ShowDeliveryMessage(base.gameObject, "Install", text, num.ToString(), "Mechanic", "Generic/dialogues/dialouge_03", "I'll Wait", "Install Now", Wait, DeliverNow, span, null);
				if(upgradeManager == null)
				{
					upgradeManager = (UpgradeJobManager)FindObjectOfType(typeof(UpgradeJobManager));
				}
				if(upgradeManager != null && isActivated)
				{
					TransmissionItem transmissionItem = theCar.TransmissionItems[theCar.TransmissionItems.Count - 1];
					TimeSpan timeSpan = transmissionItem.DeliverAt.Subtract(DateTime.UtcNow);
					upgradeManager.upgradeButton.gameObject.SetActive(false);
					upgradeManager.carinfoLabel.gameObject.SetActive(false);
					upgradeManager.deliverButton.SetActive(true);
					utiles.findChildByName<UILabelDynamic>(upgradeManager.deliverButton, "priceLabel").TextKey = num.ToString();
					string text2 = string.Empty;
					if(timeSpan.Days > 0)
					{
						text2 = text2 + timeSpan.Days.ToString() + "d ";
					}
					if(timeSpan.Hours > 0)
					{
						text2 = text2 + timeSpan.Hours.ToString() + "h ";
					}
					if(timeSpan.Minutes > 0)
					{
						text2 = text2 + timeSpan.Minutes.ToString() + "m ";
					}
					if(timeSpan.Seconds > 0)
					{
						text2 = text2 + timeSpan.Seconds.ToString() + "s ";
					}
					text2 += "left";
					upgradeManager.timeLeftLabel.TextKey = text2;
					// Progress uses this single item's wait, matching fullWaitTime as set above.
					upgradeManager.progressBar.sliderValue = 1f - (float)(timeSpan.TotalMinutes / lastItemBought.WaitingTime);
					upgradeManager.progressBar.transform.parent.gameObject.SetActive(true);
				}
			}
		}
	}

	/// <summary>
	/// Button entry point that does the same as the dialog's Install Now choice.
	/// </summary>
	public void Deliver()
	{
		if(!isActivated || CurrentItems == null)
		{
			return;
		}
		DeliverNow(null, null);
	}

	/// <summary>
	/// Pays gems to finish the newest pending delivery at once. The cost is the remaining time
	/// rounded up to whole blocks, the same rule loadNextUpgrade shows.
	/// </summary>
	private void DeliverNow(Action self, object data)
	{
		GuiManager.HideDeliveryMessage(false);
		V0_Delivery.ItemType upgradeItemType = V0_Delivery.ItemType.Transmission;
		int primaryCar = upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar;
		int index = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[primaryCar].TransmissionItems.Count - 1;
		TransmissionItem transmissionItem = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[primaryCar].TransmissionItems[index];
		TimeSpan timeSpan = transmissionItem.DeliverAt.Subtract(DateTime.UtcNow);
		float f = (float)timeSpan.TotalSeconds / (Config.GoldForDeliveryInMin * 60);
		int num = Mathf.CeilToInt(f);
		if(WizardExtender.UpgradeDelivery(upgradeManager.mechanicGui.wiz, upgradeItemType, primaryCar, index, num, DateTime.UtcNow))
		{
			if(WizardManager.Current.Profile.TutorialFinished)
			{
				GuiManager.ShowOKMessage2("Good Choice!", "Your upgrade is installed!", "OK", null, "Generic/dialogues/dialouge_03", "OKmessageButton", false, null);
			}
			// Cancels the reminder scheduled by Wait, using the same car key and reverse index. It
			// reads the cached theCar, so that field must already point at the primary car.
			NotificationManager.CancelNotification(NotificationManager.NotificationType.CarUpgrade, new NotificationManager.NotificationPayload
			{
				Key = theCar.Key,
				Index = upgradeManager.mechanicGui.wiz.Profile.Garage.GetCarIndexInReverse(theCar.Key)
			});
			performUpgrade(index);
		}
		else if(upgradeManager.mechanicGui.wiz.Profile.Gems < num)
		{
			GuiManager.ShowMessageTwoButtons("Generic/dialogues/pr_manager", base.gameObject, "Not Enough Gold", "You don't have enough gold to deliver this upgrade.\nWould you like to buy some?", "Cancel", "Shop", string.Empty, "Shop", string.Empty);
			loadNextUpgrade(isActivated);
		}
	}

	/// <summary>
	/// Schedules a reminder at the newest item's DeliverAt, then refreshes the panel into its
	/// pending state.
	/// </summary>
	private void Wait(Action self, object data)
	{
		theCar = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar];
		GuiManager.HideDeliveryMessage(false);
		TransmissionItem transmissionItem = theCar.TransmissionItems[theCar.TransmissionItems.Count - 1];
		NotificationManager.ScheduleNotification(NotificationManager.NotificationType.CarUpgrade, new NotificationManager.NotificationPayload
		{
			Key = theCar.Key,
			Index = upgradeManager.mechanicGui.wiz.Profile.Garage.GetCarIndexInReverse(theCar.Key)
		}, transmissionItem.DeliverAt);
		loadNextUpgrade(true);
	}

	/// <summary>
	/// currentIndex moves only when equipping succeeds, but slot icons are redrawn either way. The
	/// buttons reset here are then set again by loadNextUpgrade.
	/// </summary>
	private void performUpgrade(int index)
	{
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
		if(upgradeManager == null)
		{
			upgradeManager = (UpgradeJobManager)FindObjectOfType(typeof(UpgradeJobManager));
		}
		if(upgradeManager != null && isActivated)
		{
			upgradeManager.upgradeButton.gameObject.SetActive(true);
			upgradeManager.deliverButton.SetActive(false);
			upgradeManager.progressBar.transform.parent.gameObject.SetActive(false);
		}
		loadNextUpgrade(isActivated);
	}

	/// <summary>
	/// Returns null when the index is past the catalogue or the level is already bought. It also
	/// returns null when BuyItem fails, showing the no-money dialog for any such failure.
	/// </summary>
	private Item TryBuy(int itemIndex)
	{
		if(itemIndex >= CurrentItems.Count)
		{
			return null;
		}
		theCar = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar];
		CurrentItems = upgradeManager.TransmissionCurrentItems;
		if(!theCar.IsPurchased(CurrentItems[itemIndex]))
		{
			if(upgradeManager.mechanicGui.wiz.BuyItem(CurrentItems[itemIndex], false))
			{
				return CurrentItems[itemIndex];
			}
			GuiManager.ShowMessageTwoButtons("Generic/dialogues/pr_manager", base.gameObject, "No Money!", "You don't have enough money.\nWould you like to buy some?", "Cancel", "Shop", string.Empty, "Shop", string.Empty);
			return null;
		}
		else
		{
			return null;
		}
	}

	/// <summary>
	/// Equips only a level already purchased, through ChangeCarTransmission on the primary car.
	/// </summary>
	private Item TryEquip(int itemIndex)
	{
		if(itemIndex >= CurrentItems.Count)
		{
			return null;
		}
		theCar = upgradeManager.mechanicGui.wiz.Profile.Garage.Cars[upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar];
		CurrentItems = upgradeManager.TransmissionCurrentItems;
		if(theCar.IsPurchased(CurrentItems[itemIndex]))
		{
			int primaryCar = upgradeManager.mechanicGui.wiz.Profile.Garage.PrimaryCar;
			if(upgradeManager.mechanicGui.wiz.ChangeCarTransmission(primaryCar, itemIndex, DateTime.UtcNow))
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
	/// Clamps at the last level, so calling it there returns the same item again. With an empty
	/// list it returns null.
	/// </summary>
	private Item TryNext()
	{
		if(currentIndex < CurrentItems.Count - 1)
		{
			currentIndex++;
		}
		if(currentIndex >= CurrentItems.Count)
		{
			return null;
		}
		return CurrentItems[currentIndex];
	}

	/// <summary>
	/// Clamps at 0. It returns null only when currentIndex lies beyond the list, for example after
	/// the catalogue shrank.
	/// </summary>
	private Item TryPrev()
	{
		if(currentIndex > 0)
		{
			currentIndex--;
		}
		if(currentIndex >= CurrentItems.Count)
		{
			return null;
		}
		return CurrentItems[currentIndex];
	}

	/// <summary>
	/// Acts on currentIndex and records the item only when the purchase succeeds.
	/// </summary>
	public void Buy()
	{
		Item item = TryBuy(currentIndex);
		if(item != null)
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
		if(item != null)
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
		if(item != null)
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
		if(item != null)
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
	/// Opens the shop by calling OnClick on the main GUI's shop button.
	/// </summary>
	private void Shop()
	{
		TelvabexGUI.MainGui.shopButton.OnClick();
	}
}
