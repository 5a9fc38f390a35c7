/*
 * Shows a timed, discounted car offer and lets the player buy it. CreateDeal picks a random market
 * car from the tier after the last unlocked one. It saves the car key, the end time and a
 * purchased flag of 0 in PlayerPrefs under keys prefixed with the profile name, and it schedules a
 * notification. Start reads those keys back, fills the labels and icon, and turns off camera
 * rotation. Update counts down once per second, and a purchase checks the funds, sets the
 * purchased flag and cancels the notification.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LorleMex;

public class DealGui : MarketItemBehav {
	public UITextureDynamic image;
	public UILabel timerLabel;
	public Action buyButton;
	public Action closeButton;
	public UILabel itemName;
	public UILabel priceLabel;
	public UILabel discountLabel;

	private DateTime dealEndTime;
	private string dealCarKey;
	/// <summary>
	/// Static, so it is shared by every instance; CreateDeal sets it to the market item, and Start
	/// replaces it with the result of CreateCopy.
	/// </summary>
	private static ProfileV0.Market.Item dealCar;

	/// <summary>
	/// Starts above 1 so the first Update goes past the throttle and draws the timer at once.
	/// </summary>
	float elapsed = 2.0f;

	private void Start(){
		buyButton.OnClicked+= new Action.OnClickedHandler(onBuyClicked);
		closeButton.OnClicked += new Action.OnClickedHandler(onCloseClicked);
		
		string dealEndDateStr = PlayerPrefs.GetString(WizardManager.Current.Profile.Name + "_DealEndDate", string.Empty);
		dealCarKey = PlayerPrefs.GetString(WizardManager.Current.Profile.Name + "_DealCar");
		// With no stored car key, the whole root object is hidden and the rest of setup is
		// skipped.
		if(string.IsNullOrEmpty(dealCarKey)){
			Debug.LogError("deal car key is null , dealEndDateStr is " + dealEndDateStr);
			gameObject.transform.root.gameObject.SetActive(false);
			return;
		}

		dealCar = WizardManager.Current.Profile.MarketPlace.GetItem(dealCarKey);

		if(dealCar == null){
			Debug.LogError("Can not find item in the market : " + dealCarKey);
			return;
		}

		dealCar = dealCar.CreateCopy();

		// Parsed with the current culture, the same culture that DateTime.ToString used in
		// CreateDeal on this device.
		dealEndTime = Convert.ToDateTime(dealEndDateStr);
		itemName.text = dealCar.Name;

		image.atlasName = "market_new";
		image.File = "Cars/Icons/" + dealCar.Key;

		// A Gold of zero means a cash price, otherwise a gold price; the cast drops the fraction
		// before grouping, so 12500.7 shows as "12,500".
		priceLabel.text = (dealCar.Gold == 0D) ? "_s" + ((int)dealCar.DiscountedPrice).ToString("N0") + " s_cash" : "_s" + ((int)dealCar.DiscountedPrice).ToString("N0") + " s_gold"; ;
		discountLabel.text = "_s" +  dealCar.Discount.ToString() + "% s_Off";

		if(TelvabexGUI.MainGui.cameraRotate != null){
			TelvabexGUI.MainGui.cameraRotate.DisableGUI();
			TelvabexGUI.MainGui.cameraRotate.enabled = false;
		}
	}

	public static string CreateDeal(DateTime dealEndTime)
	{
		string dealEndDateStr = dealEndTime.ToString();
		PlayerPrefs.SetString(WizardManager.Current.Profile.Name + "_DealEndDate", dealEndDateStr);
		
		// The notification is set half an hour before the end: if the deal ends in 10 hours, it
		// fires at now plus 9.5 hours.
		TimeSpan tsCountDown = dealEndTime - DateTime.Now;
		NotificationManager.ScheduleNotification(NotificationManager.NotificationType.SuperDeal, null, DateTime.Now.AddHours(tsCountDown.TotalHours - 0.5));

		// Deals come from the tier one above the last unlocked one, so a last unlocked value of 2
		// selects tier 3.
		int tier = WizardManager.Current.Profile.GetLastUnlockedHood()  + 1;

		List<ProfileV0.Market.Item> cars = WizardManager.Current.Profile.MarketPlace.GetCarsFromTier(tier);

		if(cars == null)
		{
			Debug.LogError("no car in market");
			return null;
		}

		
		// Random.Range with int arguments excludes the upper bound, so the index runs from 0 to
		// Count - 1.
		dealCar = cars[UnityEngine.Random.Range(0,cars.Count)];
		
		if(string.IsNullOrEmpty(dealCar.Key))
		{
			Debug.LogError("dealCar.Key is empty");
		}
	

		PlayerPrefs.SetString(WizardManager.Current.Profile.Name + "_DealCar", dealCar.Key);


		// Resets the purchased flag so the new deal starts as not bought.
		PlayerPrefs.SetInt(WizardManager.Current.Profile.Name + "_dealPurshased", 0);
		


		WizardManager.Current.Profile.CurrentMarketDealKey = dealCar.Key;
		
		PlayerPrefs.Save();

		return dealCar.Key;
	}

	private void Update(){
		elapsed += Time.deltaTime;
		// Lets the rest of Update run about once per second and return early on the frames in
		// between.
		if (elapsed > 1.0f) 
			elapsed = 0.0f;
		else 
			return;

		TimeSpan time = dealEndTime.Subtract(DateTime.Now);
		// TotalHours folds days into hours, and the parts are not zero-padded, so 1 day, 2 h, 5 m,
		// 9 s shows as "26:5:9".
		timerLabel.text = ((int)time.TotalHours) + ":" + time.Minutes + ":" + time.Seconds;
		if(time.TotalSeconds <= 1){
			//destroy the gui.
			top_menu_gui topmenugui = UnityEngine.Object.FindObjectOfType(typeof(top_menu_gui)) as top_menu_gui;
			topmenugui.DealExpired();
			if(TelvabexGUI.MainGui.cameraRotate != null){
				TelvabexGUI.MainGui.cameraRotate.EnableGUI();
				TelvabexGUI.MainGui.cameraRotate.enabled = true;
			}
			DestroyImmediate(gameObject,true);
		}
	}

	private void onBuyClicked(Action self, object data){

		// A Gold above zero makes DiscountedPrice a gem price checked against Gems; otherwise it
		// is checked against Money.
		if((dealCar.Gold <= 0 && dealCar.DiscountedPrice > WizardManager.Current.Profile.Money) || (dealCar.Gold > 0 && dealCar.DiscountedPrice > WizardManager.Current.Profile.Gems))
		{
			if(dealCar.Gold <= 0 && dealCar.DiscountedPrice > WizardManager.Current.Profile.Money)
			{
				GoogleSkuInfo product = null;
				
				product =  GoogleInAppManager.GetMoneyForItem(dealCar);
					
				if(product!=null)
				{
					// Stores the product id in the inherited InAppID before the dialog opens,
					// whose Buy button sends "InAppBuy".
					InAppID = product.productId;
						
					int value2 = GoogleInAppManager.GetValueOfInApp(InAppID);
						
					Debug.Log("You need to buy this inapp as u have low money" + InAppID + ", and you will get " + value2);
						
					string price2 = product.price;
						
					GuiManager.ShowMessageTwoButtons("Generic/dialogues/pr_manager",gameObject, "Not Enough Cash",
					                                 "You need more Money. Buy _s"   + value2.ToString("N0") + "s_ cash for _s" + price2 + "?s_",
					                                 "Cancel","Buy","","InAppBuy","");
				}
				else
				{
					GuiManager.ShowMessageTwoButtons("Generic/dialogues/pr_manager",gameObject, "Not Enough Cash",
					                                 "You don't have enough cash to buy this item.Would you like to buy some?",
					                                 "Cancel","Shop","","Shop","");
				}
			}
			else if(dealCar.Gold > 0 && dealCar.DiscountedPrice > WizardManager.Current.Profile.Gems)
			{
				GoogleSkuInfo product = null;
				
				product =  GoogleInAppManager.GetGoldForItem(dealCar);
					
				if(product!=null)
				{
					
					InAppID = product.productId;
						
					int value2 = GoogleInAppManager.GetValueOfInApp(InAppID);
						
					Debug.Log("You need to buy this inapp as u have low gold" + InAppID + ", and you will get " + value2);
						
					string price2 = product.price;
						
					GuiManager.ShowMessageTwoButtons("Generic/dialogues/pr_manager",gameObject, "Not Enough Gold",
					                                 "You need more Gold. Buy _s" + value2.ToString("N0") + "_s Gold for "  + price2 + "?",
					                                 "Cancel","Buy","","InAppBuy","");
				}
				else
				{
					GuiManager.ShowMessageTwoButtons("Generic/dialogues/pr_manager",gameObject, "Not Enough Gold",
					                                 "You don't have enough gold to buy this item.Would you like to buy some?",
					                                 "Cancel","Shop","","Shop","");
				}
				
				
			}
			return;
		}


		top_menu_gui topmenugui = UnityEngine.Object.FindObjectOfType(typeof(top_menu_gui)) as top_menu_gui;
		if(dealCar != null){
			// The inherited Buy works on MyItem and Type, so both are set first.
			MyItem = dealCar;
			WizardManager.Current.Profile.CurrentMarketDealKey = dealCar.Key;
			Type = "Deal";
			
			
			if(Buy()){
				// The flag is set and the notification cancelled only when Buy succeeds, but the
				// panel closes either way.
				PlayerPrefs.SetInt(WizardManager.Current.Profile.Name + "_dealPurshased", 1);
					
				PlayerPrefs.Save();
					
				NotificationManager.CancelNotification(NotificationManager.NotificationType.SuperDeal, null);
				
			}
		}
		else {
			Debug.LogError("Can not find item " + dealCarKey);
		}
		topmenugui.DealExpired();
		if(TelvabexGUI.MainGui.cameraRotate != null){
			TelvabexGUI.MainGui.cameraRotate.EnableGUI();
			TelvabexGUI.MainGui.cameraRotate.enabled = true;
		}
		DestroyImmediate(gameObject,true);
	}
	
	public void onCloseClicked(Action self, object data){
		// Closing does not end the deal: the deal bar button is shown again and camera rotation is
		// restored.
		DestroyImmediate(gameObject,true);
		top_menu_gui topmenugui = UnityEngine.Object.FindObjectOfType(typeof(top_menu_gui)) as top_menu_gui;
		topmenugui.DealBarButton.gameObject.SetActive(true);
		if(TelvabexGUI.MainGui.cameraRotate != null){
			TelvabexGUI.MainGui.cameraRotate.EnableGUI();
			TelvabexGUI.MainGui.cameraRotate.enabled = true;
		}
	}
}
