/*
 * Turns a market tile into a shield offer with a live cooldown countdown. SetupShieldItem maps the
 * item key to a shield type and its hours, swaps in its own click handler and starts MyUpdate once
 * a second against the expiry from CoolDownExpireAt. A click compares gems with the gold price;
 * NotifyServer then buys through WizardExtender and syncs, and the success and failure coroutines
 * show the outcome. When the countdown reaches zero, CoolDownTimeUp restores the static cooldown
 * text and stops the repeating call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LorleMex;

public class ShieldItemBehav : MarketItemButton {

	LorleMex.ProfileV0.Shield.ShieldType ShieldType;
	int Hours;
	DateTime CurrentCoolDownTime;

	/// <summary>
	/// Expiry is the matching profile shield's CreationDate plus CoolDown days, so with CoolDown 2
	/// it falls two days after creation; an unrecognised type returns the current time, so the
	/// countdown ends on its first tick.
	/// </summary>
	DateTime CoolDownExpireAt
	{
		get
		{
			if (ShieldType == ProfileV0.Shield.ShieldType.OneDayShield)
			{
				return WizardManager.Current.Profile.OneDayShield.CreationDate.AddDays(WizardManager.Current.Profile.OneDayShield.CoolDown);
			}
			else if (ShieldType == ProfileV0.Shield.ShieldType.TwoDayShield)
			{
				return WizardManager.Current.Profile.TwoDayShield.CreationDate.AddDays(WizardManager.Current.Profile.TwoDayShield.CoolDown);
			}
			if (ShieldType == ProfileV0.Shield.ShieldType.OneWeekShield)
			{
				return WizardManager.Current.Profile.OneWeekShield.CreationDate.AddDays(WizardManager.Current.Profile.OneWeekShield.CoolDown);
			}
			return DateTime.UtcNow;
		}
	}

	public void SetupShieldItem(ProfileV0.Market.Item item)
	{
		Setup(item);

		nameLabel.text = item.Name;
		ShieldItem shieldItem = (ShieldItem)item.Data;

		category = ProfileV0.Market.Category.Shield;
		descLabel.text = "Cooldown _s " + shieldItem.CoolDown + " s_days";
		descLabel.gameObject.SetActive(true);
		priceIcon.File = "Generic/gold_icon";		

		// Only the three known keys set ShieldType and Hours; any other key leaves them unchanged.
		priceLabel.text = item.Gold.ToString();
		{
			if (item.Key == "Shield_01")
			{
				ShieldType = ProfileV0.Shield.ShieldType.OneDayShield;
				Hours = (int)WizardManager.Current.Profile.OneDayShield.ShieldHours;
			}
			else if (item.Key == "Shield_02")
			{
				ShieldType = ProfileV0.Shield.ShieldType.TwoDayShield;
				Hours = (int)WizardManager.Current.Profile.TwoDayShield.ShieldHours;
			}
			else if (item.Key == "Shield_03")
			{
				ShieldType = ProfileV0.Shield.ShieldType.OneWeekShield;
				Hours = (int)WizardManager.Current.Profile.OneWeekShield.ShieldHours;
			}

			// Removing base.Click before adding this class's Click keeps the inherited purchase
			// flow from also running on the same press.
			this.buy.OnClicked -= base.Click;
			this.buy.OnClicked += Click;

			// This local Discount is found by child name and is separate from the inherited
			// Discount field.
			GameObject Discount = utiles.findChildByName(gameObject, "Discount");
			Discount.SetActive(false);
			CurrentCoolDownTime = CoolDownExpireAt;
			// MyUpdate runs at once and then every second until CoolDownTimeUp cancels it.
			InvokeRepeating("MyUpdate", 0, 1);
		}
	}

	new void Click(Action self, System.Object data)
	{
		// The gold price is compared with the profile's Gems; the dialog's "Shop" callback name
		// matches the Shop method below.
		if (WizardManager.Current.Profile.Gems < (int)MyItem.Gold)
        {
			GuiManager.ShowMessageTwoButtons("Generic/dialogues/pr_manager", this.gameObject, "Not Enough Gold", "You don't have enough gold to buy this shield. Would you like to buy some?", "Cancel", "Shop", string.Empty, "Shop", string.Empty);            
		}
		else
		{
			GuiManager.ShowMessage(gameObject, "Processing ...");
			StartCoroutine("NotifyServer");
		}
		
	}

	void Shop()
	{
		TelvabexGUI.MainGui.shopButton.OnClick();
	}

	IEnumerator NotifyServer()
	{
		WizardManager wm = FindObjectOfType(typeof(WizardManager)) as WizardManager;
		// A false return from BuyShield is reported as an active cooldown. On success the result
		// is synced, and nothing further happens if no WizardManager is found.
		if (WizardExtender.BuyShield(WizardManager.Current, DateTime.UtcNow, ShieldType, (int)MyItem.Gold))
		{
			if (wm != null)
			{
				StartCoroutine(wm.DoSync(NotifyServerSuccess(), NotifyServerFail()));
			}
		}
		else
		{
			GuiManager.ShowOKMessage(gameObject, "Buy Failed!", "Generic/dialogues/pr_manager", "You've already bought a Shield. Please wait until cool down time expires", "OK", string.Empty, string.Empty, string.Empty);
		}
		yield break;
	}

	IEnumerator NotifyServerSuccess()
	{
		// Hours become whole days by integer division, so 48 shows 2 "days", 24 shows 1 "day" and
		// 36 shows 1.
		int days = Hours / 24;
		if (days == 1)
		{
			GuiManager.ShowOKMessage(gameObject, "Congratz! You're \nShielded now", "Generic/dialogues/pr_manager", "No one can attack you for next _s" + days + "s_ day", "OK", string.Empty, string.Empty, string.Empty);
		}
		else
		{
			GuiManager.ShowOKMessage(gameObject, "Congratz! You're \nShielded now", "Generic/dialogues/pr_manager", "No one can attack you for next _s" + days + "s_ days", "OK", string.Empty, string.Empty, string.Empty);
		}
		// Restarts the countdown from the fresh expiry so it tracks the newly bought shield.
		CancelInvoke("MyUpdate");
		CurrentCoolDownTime = CoolDownExpireAt;
		InvokeRepeating("MyUpdate", 0, 1);
		yield break;
	}
	

	IEnumerator NotifyServerFail()
	{
		GuiManager.ShowOKMessage(gameObject, "No Internet!", "Generic/dialogues/pr_manager", "You bought shield successfully but You need to be online to apply the shield", "OK", string.Empty, string.Empty, string.Empty);
		yield break;
	}

	void MyUpdate()
	{
		// When the cooldown has already expired, CoolDownTimeUp runs but the lines below overwrite
		// its text; the TotalSeconds check then runs it again so the static text stays.
		if (CurrentCoolDownTime < DateTime.UtcNow)
		{
			CoolDownTimeUp();
		}
		TimeSpan ts = CurrentCoolDownTime.Subtract(DateTime.UtcNow);
		// Shows the remaining span, so 1 day 2 h 3 min 4 s reads "1d 2h 3m 4s"; Chinese drops the
		// unit letters and adds a line break.
		descLabel.text = "Cooldown _s : " + ts.Days + "d " + ts.Hours + "h " + ts.Minutes + "m "+ ts.Seconds + "ss_";
		if (Translations.CurrentLanguage == LanguageCode.CN)
		{
			descLabel.text = "Cooldown _s :\n" + ts.Days + " " + ts.Hours + " " + ts.Minutes + " " + ts.Seconds + " s_";
		}
		if (ts.TotalSeconds <= 0)
		{
			CoolDownTimeUp();
		}
	}

	void CoolDownTimeUp()
	{
		ShieldItem shieldItem = (ShieldItem)MyItem.Data;
		descLabel.text = "Cooldown_s: " + shieldItem.CoolDown + " s_days";
		CancelInvoke("MyUpdate");
	}
		
}
