/*
 * Shows one garage service row for the player's primary car with the same countdown flow as
 * ServiceItemInfo. Here the countdown length and prices come from the marketplace item matched to
 * the service, and Initialize only fills the name, price and icon without choosing a button mode.
 * A service can also start through a confirmation box: AskService opens it with OnCancel and
 * DoService as handlers, and DoService removes the box before calling ServiceNow. OnDisable stores
 * the countdown start and serviceStarted in the profile item and saves them.
 */
using UnityEngine;
using System;

// Add this script to a button object and select method like
// onClick from UIButton
// and drop this button containing script to StateManager
// or anywhere in the scene
public class ServiceItemInfo2 : MonoBehaviour
{
	[HideInInspector]
	public ServiceBoard 	serviceBoard;
	[HideInInspector]
	public LorleMex.ServiceItem currentItem;
	public UISlider 	progressSlider;
	private DateTime 	lastDateTime;
	/// <summary>
	/// Countdown length in seconds, taken from the market item's WaitingTime in minutes; it keeps
	/// its earlier value, 0 on a new component, when no market item matches.
	/// </summary>
	private double		expireTime;
	private bool		shouldStartTimer;
	public GameObject serviceButton;
	public GameObject repairButton;
	public UILabelDynamic nameLabel;
	public UILabelDynamic descLabel;
	public UILabelDynamic priceLabel;
	public UITextureDynamic imageTexture;

	private bool				serviceStarted = false;
	
	/***
	 *  User state control
	 *  ,BUTTON EVENED
	 */
	public void OnUnSelectItem()
	{
		if (currentItem!=null)
			Debug.Log("unselected: " +currentItem.ServiceName);
	}
	
	public void OnSelectItem()
	{
		if (currentItem!=null)
			Debug.Log("selected: "+currentItem.ServiceName);
	}
	/// <summary>
	/// Sets expireTime and the labels but, unlike the other row, neither checks the countdown nor
	/// switches button modes. The passed item serves to find the index and the market item; the
	/// profile's stored item then replaces it.
	/// </summary>
	public void Initialize(LorleMex.ServiceItem theItem)
	{
		currentItem = theItem;

		int idxService =  WizardManager.Current.Profile.Garage.GetIndexOfService( currentItem );
		int primaryCar = WizardManager.Current.Profile.Garage.PrimaryCar;
		
		currentItem = WizardManager.Current.Profile.Garage.Cars[primaryCar].ServiceItems[idxService];
		
		LorleMex.ProfileV0.Market.Item marketItem = WizardManager.Current.Profile.MarketPlace.GetMarketItemOfService(theItem);

		if (currentItem!=null)
		{
			if (serviceBoard != null)
			{
				serviceBoard.UpdateInfo(currentItem);
			}
			
			// A WaitingTime of 10 gives 600 seconds. With expireTime left at 0, any running
			// countdown is already expired at its first check and goes straight to RepairNow.
			if (marketItem!=null)
				expireTime = marketItem.WaitingTime*60;
			if(nameLabel!=null){
				nameLabel.TextKey = currentItem.Races + " Events";
			}
			if (priceLabel!=null && marketItem!=null)
				priceLabel.TextKey = marketItem.Price+"" ;

			if (imageTexture!=null)
			{
				imageTexture.File = "mechanic/mechanic_icons/repair01_icon";
			}
			Debug.LogError("is this still used !!!");
		}

	}
	/// <summary>
	/// Stores the countdown start and the started flag in the profile item and saves all services,
	/// so a later row can resume them.
	/// </summary>
	void OnDisable(){
		int idxService =  WizardManager.Current.Profile.Garage.GetIndexOfService( currentItem );
		int primaryCar = WizardManager.Current.Profile.Garage.PrimaryCar;
		
		currentItem = WizardManager.Current.Profile.Garage.Cars[primaryCar].ServiceItems[idxService];

		DateTime p_date = this.lastDateTime;
		if (currentItem!=null)
			currentItem.dateTime = p_date;
		if(currentItem!=null)
			currentItem.wasServiceStarted = serviceStarted;

		WizardExtender.SaveServices ( WizardManager.Current);
	}
	/// <summary>
	/// Item health is not changed here; the item's dateTime receives lastDateTime, which RepairNow
	/// has already set to DateTime.MinValue.
	/// </summary>
	void OnServiceRepairDone()
	{
		int idxService =  WizardManager.Current.Profile.Garage.GetIndexOfService( currentItem );
		int primaryCar = WizardManager.Current.Profile.Garage.PrimaryCar;
		
		currentItem = WizardManager.Current.Profile.Garage.Cars[primaryCar].ServiceItems[idxService];

		if (serviceButton!=null)serviceButton.gameObject.SetActive(false);
		if (repairButton!=null)repairButton.gameObject.SetActive(false);
		if (progressSlider!=null)progressSlider.gameObject.SetActive(false);
		if (descLabel!=null)descLabel.TextKey = "full";
		DateTime p_date = this.lastDateTime;
		if (currentItem!=null)
			currentItem.dateTime = p_date;
		if (serviceBoard != null)
		{
			serviceBoard.UpdateInfo(currentItem);
		}
	}
	
	void OnServiceMode()
	{
		if (serviceButton!=null)serviceButton.gameObject.SetActive(true);
		if (repairButton!=null)repairButton.gameObject.SetActive(false);
		if (progressSlider!=null)progressSlider.gameObject.SetActive(false);
		if (descLabel!=null)
		{

			// The market item is looked up again, so the price follows the current marketplace
			// entry; with no match the label keeps its old text.
			LorleMex.ProfileV0.Market.Item marketItem = WizardManager.Current.Profile.MarketPlace.GetMarketItemOfService(currentItem);
			if(marketItem!=null){
				
				descLabel.TextKey = "Price: " + marketItem.Price;
			}

		}
	}
	
	void OnRepairMode()
	{
		if (serviceButton!=null)serviceButton.gameObject.SetActive(false);
		if (repairButton!=null)repairButton.gameObject.SetActive(true);
		if (progressSlider!=null)progressSlider.gameObject.SetActive(true);
		if (descLabel!=null)
		{
			
			LorleMex.ProfileV0.Market.Item marketItem = WizardManager.Current.Profile.MarketPlace.GetMarketItemOfService(currentItem);
			if(marketItem!=null){
				
				descLabel.TextKey = "Price: " + marketItem.GoldForDelivery;
			}

		}
	}
	
	// button only support the following function
	public bool isServiceRequired(){
		// Calling this changes state. It loads the saved start, then either completes the service
		// through RepairNow and returns true, or sets the slider, resumes the countdown and repair
		// mode, and returns false. With expireTime 600 and 150 seconds elapsed, the slider shows
		// 0.25.
		int idxService =  WizardManager.Current.Profile.Garage.GetIndexOfService( currentItem );
		int primaryCar = WizardManager.Current.Profile.Garage.PrimaryCar;
			
		currentItem = WizardManager.Current.Profile.Garage.Cars[primaryCar].ServiceItems[idxService];

		if (currentItem!=null)
		{
			lastDateTime = currentItem.dateTime;
		}

		// No recorded start means no service is running, so nothing is resumed.
		if (lastDateTime == DateTime.MinValue)
			return false;

		
		TimeSpan span = DateTime.Now.Subtract(lastDateTime);
		double seconds = span.TotalSeconds;
		
		if (seconds>=expireTime)
		{
			shouldStartTimer = false;
			if (progressSlider!=null) progressSlider.sliderValue = 1.0f;
			RepairNow();
			return true;

		}else{
			double currValue = seconds/expireTime;
			if (progressSlider!=null)progressSlider.sliderValue = (float)currValue;
			shouldStartTimer = true;
			serviceStarted = true;
			OnRepairMode();
			return false;
		}


		
	}
	
	// repair (fix) doens't require timer (Info window shows it)
	public bool isRepairRequired(){
		if(serviceStarted){

			return true;
		}
		
		return false;
	}


	public void ServiceNow(){

		int idxService =  WizardManager.Current.Profile.Garage.GetIndexOfService( currentItem );
		int primaryCar = WizardManager.Current.Profile.Garage.PrimaryCar;
		
		currentItem = WizardManager.Current.Profile.Garage.Cars[primaryCar].ServiceItems[idxService];

		// If the service fails nothing changes; on success the countdown starts from the local
		// time and the row switches to repair mode.
		bool success = WizardManager.Current.PerformCarService ( primaryCar, idxService, DateTime.UtcNow);
		
		if (success == true){
			Debug.Log(currentItem.ServiceName + ": Started");
			StartTimer();
			serviceStarted = true;
			OnRepairMode();
		}
	}
	/// <summary>
	/// Cancel handler of the confirmation box: finds the box by its object name and destroys it;
	/// both parameters go unused.
	/// </summary>
	private void OnCancel(Action self, object data)
	{
		GameObject box  = GameObject.Find("MechanicMessage");
		if( box != null)
		{
			Destroy(box);
		}
	}
	
	/// <summary>
	/// Confirm handler: removes the box first, then runs ServiceNow, whose countdown only starts if
	/// the service succeeds.
	/// </summary>
	private void DoService(Action self, object data)
	{
		GameObject box  = GameObject.Find("MechanicMessage");
		if( box != null)
		{
			Destroy(box);
		}
		ServiceNow();
	}
	private void AskService()
	{
		
		// descLabel and priceLabel must be assigned, since their current texts fill the box.
		GuiManager.ShowMechanicMessage(gameObject,descLabel.TextKey, priceLabel.TextKey, new Action.OnClickedHandler(OnCancel), new Action.OnClickedHandler(DoService), string.Empty);
	}

	public void RepairNow(){
		int idxService =  WizardManager.Current.Profile.Garage.GetIndexOfService( currentItem );
		int primaryCar = WizardManager.Current.Profile.Garage.PrimaryCar;
		
		currentItem = WizardManager.Current.Profile.Garage.Cars[primaryCar].ServiceItems[idxService];

		bool success = WizardManager.Current.PerformCarRepair(primaryCar, idxService);

		if(success == true){
			// OnTimerExpire clears lastDateTime to DateTime.MinValue before OnServiceRepairDone
			// copies it into the item, so the saved start is wiped.
			OnTimerExpire();	
			serviceStarted = false;
			OnServiceRepairDone();
		}
		
	}
	
	public void StartTimer()
	{
		// A running countdown keeps its start time; only a stopped one restarts from now with the
		// slider at 0.
		if (shouldStartTimer==true)
		{
			return;
		}
		
		if (progressSlider!=null)
		{
			progressSlider.gameObject.SetActive(true);
			progressSlider.sliderValue = 0;
		}
		
		lastDateTime = DateTime.Now;
		shouldStartTimer = true;
		if (currentItem!=null)
			Debug.Log(currentItem.ServiceName + ": Timer Start");

	}
	
	private void OnTimerExpire()
	{
		shouldStartTimer = false;
		// finish
		if (progressSlider!=null) progressSlider.sliderValue = 1.0f;
		if (currentItem!=null)
			Debug.Log(currentItem.ServiceName + ": Timer Expire");
		lastDateTime = DateTime.MinValue;
	}
	void Start(){
		Debug.LogError ("Is this still used ?");
	}
	
	/// <summary>
	/// Each frame while the countdown runs, the slider follows elapsed time over expireTime. With
	/// expireTime 600, the slider reads 0.5 after 300 seconds, and RepairNow runs at 600.
	/// </summary>
	void Update () {
		if (shouldStartTimer==true)
		{
			TimeSpan span = DateTime.Now.Subtract(lastDateTime);
			double seconds = span.TotalSeconds;
			
			if (seconds>=expireTime)
			{
				shouldStartTimer = false;
				if (progressSlider!=null) progressSlider.sliderValue = 1.0f;
				RepairNow();

			}else{
				double currValue = seconds/expireTime;
				if (progressSlider!=null)progressSlider.sliderValue = (float)currValue;
			}
		}
	}

}
