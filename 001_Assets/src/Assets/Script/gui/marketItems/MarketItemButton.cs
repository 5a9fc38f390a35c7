/*
 * Fills one market tile from a ProfileV0.Market.Item and turns a click on it into the right
 * purchase path. SetupItem writes the name, description, price and icon for the item's category.
 * For garage and decoration items it also reads the profile's delivery times, showing either a
 * gold cost to deliver now or "Delivered". OnEnable repeats that delivery display through
 * UpdateGUI whenever the tile is shown again. Click is wired in Awake to the buy Action and reads
 * the category and the price label's current text to choose a path. MyItem, ExpAt and
 * frequencyCount come from the base class.
 */
using System;
using UnityEngine;
using LorleMex;

public class MarketItemButton : MarketItemBehav
{
    [HideInInspector] public MarketTabManager marketManager;
    [HideInInspector] public int index;
    /// <summary>
    /// Category string compared against the ProfileV0.Market.Category constants; SetupItem sets it,
    /// and UpdateGUI and Click branch on it.
    /// </summary>
    [HideInInspector] public string category;
	 
    public UILabel nameLabel;
    public UILabel descLabel;
    public UILabel priceLabel;
	public UILabel previousPriceLabel;
    public UILabel discountLabel;
	public UILabel CPI;
    public GameObject Discount;
	
    public UITextureDynamic icon;
    public UITextureDynamic priceIcon;
    public UITextureDynamic purchasedIcon;
	public UITextureDynamic crossIcon;
	
	
    /// <summary>
    /// Button action whose OnClicked is hooked to Click in Awake; ShieldItemBehav swaps that
    /// handler for its own.
    /// </summary>
    public Action buy;
	public UISlider TopSpeed;
	public UISlider Acceleration;
    public float dealTime = -1;

    private void Awake()
    {
        buy.OnClicked += Click;
    }

    public void SetupItem(ProfileV0.Market.Item item, string cat)
    {
        // Setup(item) runs before anything else; the delivery and click code below reads MyItem
        // rather than the item argument.
        Setup(item);
        category = cat;

        Discount.SetActive(false);
        nameLabel.text = item.Name;
        descLabel.text = item.Desc;
		// Only tiles that have a CPI label show it, rounded to two decimals, so 3.14159 becomes
		// 3.14.
		if (CPI != null)
		{
			CPI.text = "CPI_s : " + (Math.Round(item.CPI, 2)).ToString() + "s_";
		}

		// The sliders treat item.Data as a CarV0 and divide its stats by 100, so a TopSpeed of 75
		// fills the slider to 0.75; only tiles that have these sliders do the cast.
		if (TopSpeed != null)
		{
			TopSpeed.sliderValue = (float)((CarV0)item.Data).TopSpeed / 100;
		}
		if (Acceleration != null)
		{
			Acceleration.sliderValue = (float)((CarV0)item.Data).Acceleration / 100;
		}

		// Bundles replace the description: the "BundleCars_All" key gets a fixed text, while any
		// other bundle lists its cars' names one per line, as looked up in the marketplace,
		// skipping ids for which the lookup returns null.
		if(item.Category==ProfileV0.Market.Category.Bundle){
			BundleItem bundle_item = (BundleItem)item.Data;
			string s = string.Empty;
			if(item.Key=="BundleCars_All"){
				s = "Basic cars from All Tiers";
			}
			else{
			for(int i=0;i< bundle_item.Cars.Count;i++){
				var car=WizardManager.Current.Profile.MarketPlace.GetItem(bundle_item.Cars[i]);
				if(car!=null){
					s = s +car.Name+"\n";
				}
			}
		}
			descLabel.text = s;
		}
		priceLabel.text = item.Price.ToString("N0");

		// Gold takes priority: an item with Gold above zero shows its gold price and gold icon,
		// otherwise the money price and money icon.
		if (item.Gold > 0)
		{	
			priceLabel.text = item.Gold.ToString("N0");
			priceIcon.File = "Generic/gold_icon";
		}       
        else
        {		
            priceLabel.text =  item.Price.ToString("N0");
            priceIcon.File = "Generic/money_icon";
        }     

        // The discount text, previous price and cross icon are filled only when both Discount and
        // Price are above zero; Discount 20 gives the text "20%\nOff".
        if (item.Discount > 0 && item.Price > 0)
        {
            discountLabel.text = item.Discount.ToString()+"%\nOff";
			Discount.SetActive(true);
			if (previousPriceLabel != null)
			{	
				previousPriceLabel.text = item.Price.ToString("N0");
				previousPriceLabel.gameObject.SetActive(true);
			}
			if (crossIcon != null)
			{
				crossIcon.gameObject.SetActive(true);
			}
        }
        Discount.SetActive(false);

        // The icon path is a folder for each category plus the item key; a category outside these
        // five leaves the icon unchanged.
        if (cat == ProfileV0.Market.Category.Featured)
        {
			icon.File = "Market/featured/" + item.Key;
        }
        else if (cat == ProfileV0.Market.Category.Bundle)
        {
            icon.File = "Market/Bundles/" + item.Key;
            
			
			// Bundles show DiscountedPrice in place of the price written above and activate the
			// Discount object.
			priceLabel.text = item.DiscountedPrice.ToString("N0");
			Discount.SetActive(true);
			
			// The owned count is the profile's car frequency for this key plus one for each
			// purchased bundle with the same key, so a frequency of 1 and two earlier purchases
			// give a count of 3.
			frequencyCount = WizardManager.Current.Profile.GetCarFrequency(item.Key);
			
            foreach (ProfileV0.Market.Item itm in WizardManager.Current.Profile.purshasedItems)
            {
                if (itm.Category.Equals(ProfileV0.Market.Category.Bundle) && itm.Key == item.Key)
                {
                    frequencyCount++;
                }
            }
            // The Owned badge appears only when the count is positive and a Frequency object
            // exists.
            if (frequencyCount > 0 && Frequency != null)
            {
                UILabelDynamic label = utiles.findChildByName<UILabelDynamic>(Frequency, "count");
				if (label)
				{
	                label.TextKey = "Owned x_s"+frequencyCount.ToString()+"s_";
				}
                Frequency.SetActive(true);
            }
        }
        else if (cat == ProfileV0.Market.Category.GarageDecoration)
        {
            icon.File = "Market/garage/decor/" +item.Key;
        }
        else if (cat == ProfileV0.Market.Category.Garage)
        {
            icon.File = "Market/garage/" + item.Key;
        }
        else if (cat == ProfileV0.Market.Category.Car)
		{
			icon.File = "Cars/Icons/" + item.Key;
        }
        
		if (purchasedIcon != null)
        {
            purchasedIcon.gameObject.SetActive(false);
        }
		// Cars flagged BuyFromInApp show "Buy" with the price icon component disabled; Click sends
		// these to BuyFromInApp instead of Buy.
		if (category == ProfileV0.Market.Category.Car || category == ProfileV0.Market.Category.Featured)
		{
			CarV0 car = (CarV0)item.Data;
			if (car != null && car.BuyFromInApp)
			{
				priceLabel.text = "Buy";
				priceIcon.enabled = false;
			}
		}
        priceIcon.gameObject.SetActive(true);

        ProfileV0 profile = WizardManager.Current.Profile;
		
        if (DeliveryTimer != null)
        {
            DeliveryTimer.text = string.Empty;
        }

        // For a purchased decoration, the matching entry in the garage's decorations decides the
        // label. A future DeliverAt starts the timer and shows a gold cost to deliver now; a past
        // one shows "Delivered" and clears ExpAt. Click later reads this label text to pick its
        // path.
        if (category == ProfileV0.Market.Category.GarageDecoration)
        {
            nameLabel.text = item.Name;
            if (purchasedIcon != null && WizardManager.Current.Profile.IsPurchased(MyItem))
            {
                purchasedIcon.gameObject.SetActive(true);
                foreach (GarageDecorItem decoItem in profile.Garage.Decorations)
                {
                    if (decoItem.Key == MyItem.Key)
                    {
                        if (decoItem.DeliverAt > DateTime.UtcNow)
                        {
                            TimeSpan timeLeft = decoItem.DeliverAt - DateTime.UtcNow;                            
							startTimer = true;
                            ExpAt = decoItem.DeliverAt;

                            priceIcon.gameObject.SetActive(true);
                            priceIcon.File = "Generic/gold_icon";
                            // The cost is one gold per started block of
                            // Config.GoldForDeliveryInMin minutes, counted on whole minutes minus
                            // one. With a divisor of 30, 61 minutes left gives (61-1)/30 = 2, plus
                            // 1 = 3. 30 minutes gives 29/30 = 0, plus 1 = 1, and under a minute
                            // also gives 1.
                            int goldForSec = (((int)timeLeft.TotalMinutes - 1) / Config.GoldForDeliveryInMin);
                            int goldForPendingTime = (int)Mathf.Floor(goldForSec) + 1;
                            priceLabel.text = (goldForPendingTime) + " Deliver";

                            // The label is moved to a fixed x position for each state, keeping its
                            // y and z.
                            priceLabel.transform.localPosition = new Vector3(-0.115799f, priceLabel.transform.localPosition.y, priceLabel.transform.localPosition.z);
                            if (DeliveryTimer != null)
                            {
                                DeliveryTimer.text = string.Empty;
                            }
                        }
                        else
                        {
                            startTimer = false;                            
                            priceIcon.gameObject.SetActive(false);
                            priceLabel.text = "Delivered";
                            priceLabel.transform.localPosition = new Vector3(-0.1752093f, priceLabel.transform.localPosition.y, priceLabel.transform.localPosition.z);
                            ExpAt = DateTime.MinValue;
                            if (DeliveryTimer != null)
                            {
                                DeliveryTimer.text = string.Empty;
                            }
                        }
                    }
                }
            }
        }
        else if (category == ProfileV0.Market.Category.Garage)
        {
            // Garage upgrades follow the same delivery logic over GarageItems, but hide the price
            // icon first so the Delivered state shows no icon, and they do not move the label.
            nameLabel.text = MyItem.Name;
            if (purchasedIcon != null && WizardManager.Current.Profile.IsPurchased(MyItem))
            {
                purchasedIcon.gameObject.SetActive(true);
                foreach (GarageItem gItem in profile.Garage.GarageItems)
                {
                    if (gItem.Key == MyItem.Key)
                    {
                        priceIcon.gameObject.SetActive(false);

                        if (gItem.DeliverAt > DateTime.UtcNow)
                        {
                            TimeSpan timeLeft = gItem.DeliverAt - DateTime.UtcNow;
							startTimer = true;
                            ExpAt = gItem.DeliverAt;

                            priceIcon.gameObject.SetActive(true);
                            priceIcon.File = "Generic/gold_icon";
                            int goldForSec = (((int)timeLeft.TotalMinutes - 1) / Config.GoldForDeliveryInMin);
                            int goldForPendingTime = (int)Mathf.Floor(goldForSec) + 1;
                            priceLabel.text = (goldForPendingTime) + " Deliver";
                            if (DeliveryTimer != null)
                            {
                                DeliveryTimer.text = string.Empty;
                            }
                        }
                        else
                        {
                            startTimer = false;
                            priceLabel.text = "Delivered";
                            ExpAt = DateTime.MinValue;
                            if (DeliveryTimer != null)
                            {
                                DeliveryTimer.text = string.Empty;
                            }
                        }
                    }
                }
            }
        }
        // When the number of garage items equals MaxLevel, every Garage tile shows the purchased
        // icon; Click refuses further upgrades in the same case.
        if (category == ProfileV0.Market.Category.Garage && (WizardManager.Current.Profile.Garage.GarageItems.Count == WizardManager.Current.Profile.Garage.MaxLevel))
        {
            if (purchasedIcon != null)
            {
                purchasedIcon.gameObject.SetActive(true);
            }
        }        
    }

    /// <summary>
    /// Re-runs the delivery display each time the tile becomes active. If category has not been set
    /// yet, no branch matches and nothing changes.
    /// </summary>
    void OnEnable()
    {
        UpdateGUI();
    }
    /// <summary>
    /// Repeats the garage and decoration part of SetupItem using MyItem, except that the gold cost
    /// comes from MyItem.WaitingTime rather than the time left, so it does not shrink as DeliverAt
    /// approaches.
    /// </summary>
    void UpdateGUI()
    {
        ProfileV0 profile = WizardManager.Current.Profile;

        if (category == ProfileV0.Market.Category.GarageDecoration)
        {
            nameLabel.text = MyItem.Name;
            if (purchasedIcon != null && WizardManager.Current.Profile.IsPurchased(MyItem))
            {
                purchasedIcon.gameObject.SetActive(true);
                foreach (GarageDecorItem decoItem in profile.Garage.Decorations)
                {
                    if (decoItem.Key == MyItem.Key)
                    {
                        priceIcon.gameObject.SetActive(false);
                        if (decoItem.DeliverAt > DateTime.UtcNow)
                        {
                            startTimer = true;
                            ExpAt = decoItem.DeliverAt;

                            #region Static Badge Build
                            priceIcon.gameObject.SetActive(true);
                            priceIcon.File = "Generic/gold_icon";
                            int goldForSec = (((int)MyItem.WaitingTime - 1) / Config.GoldForDeliveryInMin);
                            int goldForPendingTime = (int)Mathf.Floor(goldForSec) + 1;
                            priceLabel.text = (goldForPendingTime) + " Deliver";
                            priceLabel.transform.localPosition = new Vector3(-0.115799f, priceLabel.transform.localPosition.y, priceLabel.transform.localPosition.z);
                            if (DeliveryTimer != null)
                            {
                                DeliveryTimer.text = string.Empty;
                            }
                            #endregion
                        }
                        else
                        {
                            startTimer = false;

                            #region Static Badge Build
                            priceLabel.text = "Delivered";
                            priceLabel.transform.localPosition = new Vector3(-0.1752093f, priceLabel.transform.localPosition.y, priceLabel.transform.localPosition.z);
                            ExpAt = DateTime.MinValue;
                            if (DeliveryTimer != null)
                            {
                                DeliveryTimer.text = string.Empty;
                            }
                            #endregion
                        }
                    }
                }
            }
        }
        else if (category == ProfileV0.Market.Category.Garage)
        {
            nameLabel.text = MyItem.Name;
            if (purchasedIcon != null && WizardManager.Current.Profile.IsPurchased(MyItem))
            {
                purchasedIcon.gameObject.SetActive(true);
                foreach (GarageItem gItem in profile.Garage.GarageItems)
                {
                    if (gItem.Key == MyItem.Key)
                    {
                        priceIcon.gameObject.SetActive(false);

                        if (gItem.DeliverAt > DateTime.UtcNow)
                        {
                            startTimer = true;
                            ExpAt = gItem.DeliverAt;

                            #region Static Badge Build
                            priceIcon.gameObject.SetActive(true);
                            priceIcon.File = "Generic/gold_icon";
                            int goldForSec = (((int)MyItem.WaitingTime - 1) / Config.GoldForDeliveryInMin);
                            int goldForPendingTime = (int)Mathf.Floor(goldForSec) + 1;
                            priceLabel.text = (goldForPendingTime) + " Deliver";
                            if (DeliveryTimer != null)
                            {
                                DeliveryTimer.text = string.Empty;
                            }
                            #endregion
                        }
                        else
                        {
                            startTimer = false;
                            priceLabel.text = "Delivered";
                            ExpAt = DateTime.MinValue;
                            if (DeliveryTimer != null)
                            {
                                DeliveryTimer.text = string.Empty;
                            }
                        }
                    }
                }
            }
        }
    }    
    /// <summary>
    /// Checks paths in a fixed order, each returning early. Garage and decoration tiles whose label
    /// contains "Deliver" but is not "Delivered" go to DeliverNow, and "Delivered" ones are
    /// refused. A garage at MaxLevel is refused, in-app cars go to BuyFromInApp, and locked bundles
    /// go to the season-unlock flow. Only after all of these does Buy() run.
    /// </summary>
    public void Click(Action self, object data)
    {
        Debug.Log("Category : " + category);
        if (category == ProfileV0.Market.Category.GarageDecoration || category == ProfileV0.Market.Category.Garage)
        {

            // The price label text set by SetupItem and UpdateGUI acts as the state here, so
            // changing those strings changes this routing.
            if (priceLabel.text != "Delivered" && priceLabel.text.Contains("Deliver"))
            {
                DeliverNow(null, MyItem);
                return;
            }
            else if (priceLabel.text == "Delivered")
            {
                GuiManager.ShowOKMessage(base.gameObject, "Buy Failed!", "Generic/dialogues/pr_manager", "You've already bought this item", "OK", string.Empty, string.Empty, string.Empty);
                return;
            }

        }
        if (category == ProfileV0.Market.Category.Garage && (WizardManager.Current.Profile.Garage.GarageItems.Count == WizardManager.Current.Profile.Garage.MaxLevel))
        {
            GuiManager.ShowOKMessage(base.gameObject, "Max Level", "Generic/dialogues/pr_manager", "You've reached to Upgrade limit.", "Ok", string.Empty, string.Empty, string.Empty);
            return;
        }
		if (category == ProfileV0.Market.Category.Car || category == ProfileV0.Market.Category.Featured)
		{
			CarV0 car = (CarV0)MyItem.Data;
			if (car != null && car.BuyFromInApp)
			{
				BuyFromInApp();
				return;
			}
		}
		// lastHood is one past the last unlocked hood. If the last unlocked hood is 2, lastHood is
		// 3; a level 4 bundle offers the "Unlock_Next_Hood_4" product if it exists, while level 5
		// asks to unlock the previous season first. With no product, the one-step case shows
		// nothing but still returns.
		int lastHood = WizardManager.Current.Profile.GetLastUnlockedHood() + 1;
		if (MyItem.Level > lastHood && category == ProfileV0.Market.Category.Bundle)
        {
        	int diff = MyItem.Level - lastHood;
			if (diff == 1)
			{
				var product = GoogleInAppManager.GetProductByID("Unlock_Next_Hood_"+MyItem.Level);
				if (product != null)
				{
					GuiManager.ShowMessageTwoButtons("Generic/dialogues/pr_manager", this.gameObject, "Season Unlock", "Complete previous hood or unlock immediately with a season unlock", "skip", "Unlock", string.Empty, "InApp", string.Empty);
				}
			}
			else
			{
				GuiManager.ShowOKMessage (base.gameObject, "Season Unlock", "Generic/dialogues/pr_manager", "Unlock the previous season first!", "Ok", string.Empty, string.Empty, string.Empty);
			}            
			return;
        }
		// After a successful Buy, garage tiles show the purchased icon and bundles recount their
		// owned total as in SetupItem; here the count label is used without a null check.
		if (Buy())
        {
            if (category == ProfileV0.Market.Category.GarageDecoration || category == ProfileV0.Market.Category.Garage)
            {
                if (purchasedIcon != null)
                {
                    purchasedIcon.gameObject.SetActive(true);
                }
            }
			
			
			if (category == ProfileV0.Market.Category.Bundle)
            {
                frequencyCount = WizardManager.Current.Profile.GetCarFrequency(MyItem.Key);
                foreach (ProfileV0.Market.Item itm in WizardManager.Current.Profile.purshasedItems)
                {
                    if (itm.Category.Equals(ProfileV0.Market.Category.Bundle) && itm.Key == MyItem.Key)
                    {
                        frequencyCount++;
                    }
                }
                
                if (frequencyCount > 0 && Frequency != null)
                {
                    utiles.findChildByName<UILabelDynamic>(Frequency, "count").TextKey = "Owned x_s"+frequencyCount.ToString()+"s_";
                    Frequency.SetActive(true);
                }
            }
        }
    }
    /// <summary>
    /// Matches the "InApp" callback name given to the two-button dialog in Click; it closes that
    /// dialog and passes MyItem.Level minus one, so level 4 sends 3.
    /// </summary>
    private void InApp()
    {
        GuiManager.DestroyMessageTwoButtons();
        TelvabexGUI.MainGui.buyHoodClicked(TelvabexGUI.MainGui.buyHoodButton, (object)((int)MyItem.Level-1));
    }
}
