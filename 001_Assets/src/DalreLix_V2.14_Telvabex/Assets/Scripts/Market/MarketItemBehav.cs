using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LorleMex;


public class MarketItemBehav : MonoBehaviour
{
    protected string Type = string.Empty;
	public GameObject Frequency;
	public int frequencyCount;
    protected LorleMex.ProfileV0.Market.Item MyItem = null;

    protected string InAppID;
    protected bool startTimer;
    protected DateTime ExpAt;
    public UILabel DeliveryTimer;

    private float elapsed = 0.0f;

	private void OnDisable()
	{
	}

    protected void Setup(LorleMex.ProfileV0.Market.Item item)
	{
		if (Frequency != null)
		{
			Frequency.SetActive(false);
		}
		
        MyItem = item;
	}
	
	public void ShowHelp()
    {
        GuiManager.ShowOKMessage(gameObject, "Help", "Generic/dialogues/pr_manager", MyItem.HelpText, "Ok", string.Empty, string.Empty, string.Empty);
    }

    public bool Buy()
    {
        if (MyItem == null)
        {
            Debug.Log("Null Item :  Can't buy");
            return false;
        }

        bool isPremium = false;
		
		if(MyItem.Gold > 0)
		{
            isPremium = true;
            bool tFinished = WizardManager.Current.Profile.TutorialFinished;
			
			if(!tFinished)
			{
                GuiManager.ShowOKMessage2("Info", "Finish the tutorial to buy premium cars", "Ok", null, "Generic/dialogues/pr_manager", "OKmessageButton", false);
				return false;
			}
		}
		

        if (WizardManager.Current.BuyItem(MyItem, isPremium))
        {			
			ProfileV0 profile = WizardManager.Current.Profile;
			if(profile.CurrentAppointment != null)
			{
                string ev = Enum.GetName(typeof(ProfileV0.AppointmentsType), profile.CurrentAppointment.Type);
				if(!string.IsNullOrEmpty(ev))
				{
					ProfileV0.CalendarEvent cevent = profile.AllCalendarEvents[ev] as ProfileV0.CalendarEvent;
                    if ((cevent.Action.Contains("Buy car") && MyItem.Category == LorleMex.ProfileV0.Market.Category.Car) ||
                        (cevent.Action.Contains("Buy driver") && MyItem.Category == LorleMex.ProfileV0.Market.Category.Driver) ||
                        (cevent.Action.Contains("Buy Decore") && MyItem.Category == LorleMex.ProfileV0.Market.Category.GarageDecoration))
					{
						ProfileV0.Appointment app = profile.GetScheduledAppointment(ev);
						app.Played = true;
						WizardManager.Current.UpdateAppointment(app.Type, app.Denied, app.Played);
					}
				}
			}
						
			string type = "Item";
			
			if(MyItem.Category == ProfileV0.Market.Category.Car)
			{
				type = "Car";
			}
			else if(MyItem.Category == ProfileV0.Market.Category.Driver)
			{
                type = "Driver";
				
                if (profile.Garage.Drivers.Count >= 1)
				{
                    WizardManager.Current.AchievementCompleted("HireDriver", 1);
				}
                if (profile.Garage.Drivers.Count >= 5)
				{
                    WizardManager.Current.AchievementCompleted("HireDriver1", 5);
				}
                if (profile.Garage.Drivers.Count >= 10)
				{
                    WizardManager.Current.AchievementCompleted("HireDriver2", 10);
				}
			}
			else if(MyItem.Category == ProfileV0.Market.Category.Bundle)
			{
				type = "Package";
			}
			else if (MyItem.Category == ProfileV0.Market.Category.GarageDecoration)
			{
				type = "Decoration";
			}
            else if (MyItem.Category == ProfileV0.Market.Category.Garage)
			{
				type = "Garage";
			}
            string msg = "Your " + type.ToLower() +" will arrive in: ";
            ExpAt = DateTime.UtcNow.AddMinutes(MyItem.WaitingTime);
            TimeSpan span = ExpAt.Subtract(DateTime.UtcNow);
            TimeSpan localTime = new TimeSpan(0, 0, (int)span.TotalSeconds);

            int goldForDelivery = (int)Mathf.Floor(((int)MyItem.WaitingTime - 1) / Config.GoldForDeliveryInMin) + 1;

            GuiManager.ShowDeliveryMessage(gameObject, (type + " Delivery"), msg, goldForDelivery.ToString(), "Agent", "Generic/dialogues/character_01", "I'll Wait", "Deliver Now", new Action.OnClickedHandler(Wait), new Action.OnClickedHandler(DeliverNow), localTime, MyItem.CreateCopy());
            return true;
		}
		else if (WizardManager.Current.Profile.Money < MyItem.Price)
		{
            GoogleSkuInfo sku = null;
			sku =GoogleInAppManager.GetMoneyForItem(MyItem);
			if (sku != null)
			{
                InAppID = sku.productId;

                int Cash = GoogleInAppManager.GetValueOfInApp(InAppID);
                Debug.Log("You need to buy this inapp as u have low money" + InAppID + ", and you will get " + Cash);
				string dollar=sku.price;

                GuiManager.ShowMessageTwoButtons("Generic/dialogues/pr_manager", gameObject, "Not Enough Cash", "You need more Money. Buy _s" + Cash + "s_ cash for _s" + dollar + "?s_", "Cancel", "Buy", string.Empty, "InAppBuy",string.Empty);
			}
			else
			{
                GuiManager.ShowMessageTwoButtons("Generic/dialogues/pr_manager", gameObject, "Not Enough Cash", "You don't have enough cash to buy this item.Would you like to buy some?", "Cancel", "Shop", string.Empty, "Shop",string.Empty);
			}
		}
		else if (WizardManager.Current.Profile.Gems < MyItem.Gold)
        {
            GoogleSkuInfo sku = null;
			sku = GoogleInAppManager.GetGoldForItem(MyItem);
			if (sku !=null)
			{
                InAppID = sku.productId;

                int Gold = GoogleInAppManager.GetValueOfInApp(InAppID);

                Debug.Log("You need to buy this inapp as u have low gold" + InAppID + ", and you will get " + Gold);

				string dollar=sku.price;

				GuiManager.ShowMessageTwoButtons("Generic/dialogues/pr_manager",gameObject, "Not Enough Gold", "You need more Gold. Buy _s" + Gold + "s_ Gold for _s" + dollar + "?s_", "Cancel", "Buy", string.Empty, "InAppBuy",string.Empty);
			}
			else
			{
                GuiManager.ShowMessageTwoButtons("Generic/dialogues/pr_manager", gameObject, "Not Enough Gold", "You don't have enough gold to buy this item.Would you like to buy some?", "Cancel", "Shop", string.Empty, "Shop",string.Empty);
			}
		}
		else
		{
			//already bought
            GuiManager.ShowOKMessage(gameObject, "Buy Failed!", "Generic/dialogues/pr_manager", "You've already bought this item", "OK", string.Empty, string.Empty, string.Empty);
		}
        return false;
    }


    public void BuyFromInApp()
    {
        bool tFinished = WizardManager.Current.Profile.TutorialFinished;
        if (!tFinished)
        {
            GuiManager.ShowOKMessage2("Info", "Finish the tutorial to buy premium cars", "Ok", null, "Generic/dialogues/pr_manager", "OKmessageButton", false);
            return;
        }



        StartCoroutine(_BuyFromInApp());
    }

     public IEnumerator _BuyFromInApp()
    {
        if (MyItem == null)
        {
            Debug.Log("Null Item :  Can't buy");
            yield break;
        }

        if (TelvabexGUI.MainGui != null && TelvabexGUI.MainGui.CheckInternetConnection() == false)
        {
            GuiManager.ShowOKMessage2("Ops! No Internet", "Check your internet connection and try again", "Ok", null, "Generic/dialogues/pr_manager", "OKmessageButton", false);
            yield break;
        }


        if (GoogleInAppManager.ProductList == null)
        {
            Debug.Log("Product list is null");
            GoogleInAppManager skmanager = FindObjectOfType(typeof(GoogleInAppManager)) as GoogleInAppManager;
            if (skmanager != null)
            {
                skmanager.IH_requestProductData();
                GuiManager.ShowMessage(gameObject, "Fetching data, Please wait...");
            }

            while (GoogleInAppManager.ProductList == null || GoogleInAppManager.ProductList.Count == 0)
            {
                yield return new WaitForSeconds(1);
            }
        }
        GoogleSkuInfo product = GoogleInAppManager.GetProductByID(MyItem.Key);
		
        if (product != null)
        {
            GoogleInAppManager skmanager = FindObjectOfType(typeof(GoogleInAppManager)) as GoogleInAppManager;
            if (skmanager == null)
            {
                GameObject obj = new GameObject("InAppManager");
                skmanager = obj.AddComponent<GoogleInAppManager>();
            }
            GoogleIABManager.purchaseSucceededEvent -= purchaseSuccessful;
            GoogleIABManager.purchaseSucceededEvent += purchaseSuccessful;

            skmanager.IH_purchaseProduct(MyItem.Key, false);
        }
        else
        { 
           
            GuiManager.ShowOKMessage2("Item is null", "_s" + MyItem.Key + "s_ is not setup in Appstore", "ok", null, "Generic/dialogues/pr_manager", "OKmessageButton", false);
        }
    }

     private void purchaseSuccessful(GooglePurchase transaction)
     {
         GoogleIABManager.purchaseSucceededEvent -= purchaseSuccessful;
         frequencyCount++;

         if (frequencyCount > 0 && Frequency != null)
         {
             utiles.findChildByName<UILabelDynamic>(Frequency, "count").TextKey = "Owned x_s" + frequencyCount + "s_";
             Frequency.SetActive(true);
         }


         WizardManager.Current.AchievementCompleted("HighRollerTelvabex", 1);

         ProfileV0 p = WizardManager.Current.Profile;

         Debug.Log("Notify Freinds for my premium car : " + MyItem.Key + " friends : " + p.FacebookGamePlayers.Count);
         
         string myName = p.NickName;
         if (p.FacebookMe != null && !string.IsNullOrEmpty(p.FacebookMe.FBName))
             myName = p.FacebookMe.FBName;

         int notificationID = 6;
         string notificationMessage = string.Empty;

         if (MyItem.Key.Contains("Premium") || MyItem.Key.Contains("Boss"))
         {
             notificationMessage = WizardManager.Current.Profile.GetMyFacebookName() + " just bought a " + MyItem.Name + ". Premium cars have custom paints and are high performers. Here's 1 FREE NOS to keep up with these bad boys.";
             notificationID = 6;
         }
         else if (MyItem.Key.Contains("Police"))
         {
             notificationMessage = WizardManager.Current.Profile.GetMyFacebookName() + " just bought a " + MyItem.Name + ". Elite cars from Dubai Police are intimidating and high performers. Here's 1 FREE NOS to keep up with these bad boys.";
             notificationID = 7;          
         }

         string message = "Bought " + MyItem.Name;

         string url = GoogleURLShortener.GetShortener(Config.FBGameUrl);
         string img = GoogleURLShortener.GetShortener(Config.CarFBImage + MyItem.Key + ".png");

         if (FB.IsLoggedIn)
         {
             FB.Feed(
                 FB.UserId,
                 url,
                 Config.AppName,
                 message,
                 notificationMessage,
                 img,
                 string.Empty,
                 string.Empty,
                 string.Empty,
                 string.Empty,
                 null,
                 null
                 );

             WizardExtender.RequestFriends(WizardManager.Current, FB.UserId, ProfileUtility.GetIds(p.FacebookGamePlayers).ToArray(), NotificationManager.NotificationType.BuyPremiumCarFromMarket, LitJson.JsonMapper.ToJson(new LorleMex.Wizard.NotifyFriendPayload() { Key = MyItem.Key, Text = myName + " owns "+MyItem.Name}));
         }
     }

     private void Shop()
     {
         TelvabexGUI.MainGui.shopButton.OnClick();
     }


     protected void InAppBuy()
     {
         if (WizardManager.Current.Profile.Name == Config.InstanceID)
         {
             string content = "You can not purchase without login to Game Center. This will help secure your progress and in-app purchases.";

#if UNITY_ANDROID
             content = "You can not purchase without login to Google Play. This will help secure your progress and in-app purchases.";
#endif

             GuiManager.ShowMessageTwoButtons2("Login", content, "OK", "Cancel", onLogin, onCancel, "Generic/dialogues/pr_manager");
             return;
         }

         GoogleInAppManager skmanager = FindObjectOfType(typeof(GoogleInAppManager)) as GoogleInAppManager;
         if (skmanager == null)
         {
             GameObject obj = new GameObject("InAppManager");
             skmanager = obj.AddComponent<GoogleInAppManager>();
         }
         skmanager.IH_purchaseProduct(InAppID, false);
     }

     void onLogin(Action self, System.Object data)
     {
         Destroy(self.transform.root.gameObject);
         GCManager2.ShowLogin();
     }

     void onCancel(Action self, System.Object data)
     {
         Destroy(self.transform.root.gameObject);
     }

     protected void DeliverNow(Action self, System.Object data)
     {
         LorleMex.ProfileV0.Market.Item deliverItem = null;

         if (data != null)
             deliverItem = (LorleMex.ProfileV0.Market.Item)data;

         if (deliverItem == null)
         {
             Debug.Log("Delivery Item is null, this shouldn't happen!!! returning from delivery");
             return;
         }

         Debug.Log("DeliverNow");

         V0_Delivery.ItemType item_type=V0_Delivery.ItemType.Car;
         int deliveryIndex=-1;
         GuiManager.HideDeliveryMessage(false);


         if (Type.Equals("Deal"))
         {
             DealGui gui = (DealGui)FindObjectOfType(typeof(DealGui));
             if (gui != null) gui.onCloseClicked(null, null);
         }

         int goldForDelivery = (int)Mathf.Floor(((int)deliverItem.WaitingTime - 1) / Config.GoldForDeliveryInMin) + 1;



         TimeSpan left = TimeSpan.Zero;

         if (deliverItem.Category == LorleMex.ProfileV0.Market.Category.Car)
         {
             item_type = V0_Delivery.ItemType.Car;
             deliveryIndex = WizardManager.Current.Profile.Garage.Cars.Count - 1;
             left = WizardManager.Current.Profile.Garage.Cars[deliveryIndex].DeliverAt - DateTime.UtcNow;
         }
         else if (deliverItem.Category == LorleMex.ProfileV0.Market.Category.Driver)
         {
             item_type = V0_Delivery.ItemType.Driver;
             deliveryIndex = WizardManager.Current.Profile.Garage.Drivers.Count - 1;
             left = WizardManager.Current.Profile.Garage.Drivers[deliveryIndex].DeliverAt - DateTime.UtcNow;
         }
         else if (deliverItem.Category == LorleMex.ProfileV0.Market.Category.Garage)
        {
            item_type = V0_Delivery.ItemType.Garage;
            deliveryIndex = WizardManager.Current.Profile.Garage.GarageItems.Count - 1;
            left = WizardManager.Current.Profile.Garage.GarageItems[deliveryIndex].DeliverAt - DateTime.UtcNow;
        }
         else if (deliverItem.Category == LorleMex.ProfileV0.Market.Category.GarageDecoration)
        {
            item_type = V0_Delivery.ItemType.Decoration;
            deliveryIndex = WizardManager.Current.Profile.Garage.Decorations.Count - 1;
            left = WizardManager.Current.Profile.Garage.Decorations[deliveryIndex].DeliverAt - DateTime.UtcNow;
        }

        else if (deliverItem.Category == LorleMex.ProfileV0.Market.Category.Bundle)
        {
            if (WizardExtender.BundleDelivery(WizardManager.Current, V0_Delivery.ItemType.Bundle, deliverItem.Key, goldForDelivery, DateTime.UtcNow))
            {
                GuiManager.ShowOKMessage(gameObject, "Good Luck!", "Generic/dialogues/pr_manager", "Make most of your new items", "OK", string.Empty, string.Empty, string.Empty);
            }
            else if (WizardManager.Current.Profile.Gems < goldForDelivery)
            {
                GuiManager.ShowMessageTwoButtons("Generic/dialogues/pr_manager", gameObject, "Not Enough Gold", "You don't have enough gold to deliver this item.Would you like to buy some?", "Cancel", "Shop", string.Empty, "Shop", string.Empty);
            }
            return;
        }

         if (left != TimeSpan.Zero)
         {
             goldForDelivery = (int)Mathf.Floor(((int)left.TotalMinutes - 1) / Config.GoldForDeliveryInMin) + 1;
         }

         bool tFinished = WizardManager.Current.Profile.TutorialFinished;
         if (WizardExtender.Delivery(WizardManager.Current, item_type, deliveryIndex, goldForDelivery , DateTime.UtcNow))
         {
             if (deliverItem.Category.Equals(LorleMex.ProfileV0.Market.Category.Driver))
             {
                 if (tFinished)
                 {
                     GuiManager.ShowOKMessage2("Good Choice!", "I've delivered your driver. Check your garage now_t " + ((LorleMex.DriverItemV0)deliverItem.Data).category + " t_is there!", "OK", null, "Generic/dialogues/pr_manager", "OKmessageButton", false);
                 }
             }
             else if (deliverItem.Category.Equals(LorleMex.ProfileV0.Market.Category.Car))
             {
                 if (tFinished)
                 {
                     GuiManager.ShowOKMessage2("Good Choice!", "I've delivered your car. Check your garage now_t " + deliverItem.Name + " t_is there!", "OK", null, "Generic/dialogues/pr_manager", "OKmessageButton", false);
                 }

             }
             else
             {
                 if (tFinished)
                 {
                     GuiManager.ShowOKMessage2("Good Choice!", "I've delivered your item. Check your garage now_t " + deliverItem.Name + " t_is there!", "OK", null, "Generic/dialogues/pr_manager", "OKmessageButton", false);
                 }
                 this.gameObject.SendMessage("UpdateGUI", SendMessageOptions.DontRequireReceiver);   
                 NotificationManager.CancelNotification(NotificationManager.NotificationType.OtherMarketItems, new NotificationManager.NotificationPayload() { Key = deliverItem.Key, Index = WizardManager.Current.Profile.Garage.Decorations.Count - 1 });
             }

             if (deliverItem.Category == LorleMex.ProfileV0.Market.Category.Garage)
             {
                 if (WizardManager.Current.Profile.Garage.GarageItems.Count >= 1 && WizardManager.Current.Profile.Garage.GarageItems.Count < WizardManager.Current.Profile.Garage.MaxLevel)
                 {
                     WizardManager.Current.AchievementCompleted("BigBoy", 1);
                     SendMessageUpwards("ShowGarageUpgrade", SendMessageOptions.DontRequireReceiver);
                 }
                 if (WizardManager.Current.Profile.Garage.GarageItems.Count >= WizardManager.Current.Profile.Garage.MaxLevel)
                 {
                     WizardManager.Current.AchievementCompleted("BigBoysClub", 1);
                 }
             }
         }
         else if (WizardManager.Current.Profile.Gems < deliverItem.GoldForDelivery)
         {
             GuiManager.ShowMessageTwoButtons("Generic/dialogues/pr_manager", gameObject, "Not Enough Gold", "You don't have enough gold to deliver this item.Would you like to buy some?", "Cancel", "Shop", string.Empty, "Shop",string.Empty);
         }
     }

     protected void Wait(Action self, System.Object data)
     {
         Debug.Log("Wait");
         GuiManager.HideDeliveryMessage(false);

         if (Type.Equals("Deal"))
         {
             DealGui gui = (DealGui)FindObjectOfType(typeof(DealGui));
             if (gui != null) gui.onCloseClicked(null, null);
         }

         if (MyItem.Category.CompareTo(LorleMex.ProfileV0.Market.Category.Car) == 0)
         {
             CarV0 car = WizardManager.Current.Profile.GetCarByKeyInReverseOrder(MyItem.Key);
             if (car != null)
             {
                 NotificationManager.ScheduleNotification(NotificationManager.NotificationType.CarDelivery, new NotificationManager.NotificationPayload() { Key = car.Key, Index = WizardManager.Current.Profile.Garage.GetCarIndexInReverse(car.Key) });
             }
         }
         else if (MyItem.Category.CompareTo(LorleMex.ProfileV0.Market.Category.Driver) == 0)
         {
             DriverItemV0 driver = WizardManager.Current.Profile.GetDriverByKeyInReverseOrder(MyItem.Key);
             if (driver != null)
             {
                 NotificationManager.ScheduleNotification(NotificationManager.NotificationType.DriverDelivery, new NotificationManager.NotificationPayload() { Key = driver.key, Index = WizardManager.Current.Profile.GetIndexOfDriverInReverse(driver.key) });
             }
         }
         else if (MyItem.Category.CompareTo(LorleMex.ProfileV0.Market.Category.GarageDecoration) == 0 || MyItem.Category.CompareTo(LorleMex.ProfileV0.Market.Category.Garage) == 0)
         {
             TimeSpan left = ExpAt - DateTime.UtcNow;
             startTimer = true;

             if (DeliveryTimer != null)
             {
                 if (left.Hours > 0)
                 {
                     DeliveryTimer.text = left.Hours + " H " + left.Minutes + " M " + left.Seconds + " S";
                 }
                 else if (left.Minutes > 0)
                 {
                     DeliveryTimer.text = left.Minutes + " M " + left.Seconds + " S";
                 }
                 else
                 {
                     DeliveryTimer.text = left.Seconds + " S";
                 }
             }
             this.gameObject.SendMessage("UpdateGUI", SendMessageOptions.DontRequireReceiver);

             if (MyItem.Category.CompareTo(LorleMex.ProfileV0.Market.Category.GarageDecoration) == 0)
             {
                 NotificationManager.ScheduleNotification(NotificationManager.NotificationType.OtherMarketItems, new NotificationManager.NotificationPayload() { Key = MyItem.Key, Index = WizardManager.Current.Profile.Garage.Decorations.Count - 1 });
             }
             else if (MyItem.Category.CompareTo(LorleMex.ProfileV0.Market.Category.Garage) == 0)
             {
                 NotificationManager.ScheduleNotification(NotificationManager.NotificationType.OtherMarketItems, new NotificationManager.NotificationPayload() { Key = MyItem.Key, Index = WizardManager.Current.Profile.Garage.GarageItems.Count - 1 });
             }
         }
     }

     private void OnSelectItem()
     {
     }

     private void OnUnSelectItem()
     {
     }

     private void DeliverMessage(bool state)
     {
         GuiManager.HideDeliveryMessage(state);
     }
     private void Update()
     {
         this.elapsed += Time.deltaTime;
         if (this.elapsed <= 1.0f)
         {
             return;
         }
         this.elapsed = 0.0f;


         if (startTimer == true)
         {
             if (ExpAt != DateTime.MinValue)
             {
                 if (ExpAt <= DateTime.UtcNow)
                 {
                     startTimer = false;                    
                     
                     if (DeliveryTimer != null)
                     {
                         DeliveryTimer.text = string.Empty;                         
                     }

                     if (this.gameObject != null)
                         this.gameObject.SendMessage("UpdateGUI", SendMessageOptions.DontRequireReceiver);
                 }
                 else
                 {
                     TimeSpan left = ExpAt - DateTime.UtcNow;

                     if (DeliveryTimer != null)
                     {
                         if (left.Hours > 0)
                         {
                             DeliveryTimer.text = left.Hours + " H " + left.Minutes + " M " + left.Seconds + " S";
                         }
                         else if (left.Minutes > 0)
                         {
                             DeliveryTimer.text = left.Minutes + " M " + left.Seconds + " S";
                         }
                         else
                         {
                             DeliveryTimer.text = left.Seconds + " S";
                         }
                     }
                 }
             }
         }
     }
}
