/*
 * Drives one garage service row for the player's primary car. Initialize picks which of the
 * service button, repair button and progress slider to show. ServiceNow pays for a service and
 * starts a countdown, and RepairNow completes it through WizardManager and resets the row. Each
 * entry point re-reads currentItem from Garage.Cars[PrimaryCar].ServiceItems by its service index.
 * The countdown start lives in lastDateTime and in the item's dateTime, where DateTime.MinValue
 * means none is running; OnDisable writes it and serviceStarted back into the item and saves, so a
 * later Initialize can resume.
 */
using UnityEngine;
using System;

// Add this script to a button object and select method like
// onClick from UIButton
// and drop this button containing script to StateManager
// or anywhere in the scene
public class ServiceItemInfo : MonoBehaviour
{
	[HideInInspector]
	public ServiceBoard 	serviceBoard;
	[HideInInspector]
	public LorleMex.ServiceItem currentItem;
	public UISlider 	progressSlider;
	/// <summary>
	/// Start of the running countdown, copied from and back to the item's dateTime; it is
	/// DateTime.MinValue when no countdown is running.
	/// </summary>
	private DateTime 	lastDateTime;
	/// <summary>
	/// Countdown length in seconds, set by Initialize; isServiceRequired and Update measure elapsed
	/// time against it.
	/// </summary>
	private double		expireTime;
	private bool		shouldStartTimer;
	public GameObject serviceButton;
	public GameObject repairButton;
	public UILabelDynamic nameLabel;
	public UILabelDynamic descLabel;

	/// <summary>
	/// True from a successful ServiceNow, or from a resumed countdown, until a successful
	/// RepairNow; it is saved as the item's wasServiceStarted.
	/// </summary>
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
	/// Must run before the timer is used, since it sets expireTime. The passed item only serves to
	/// find the service index; the profile's stored item then replaces it.
	/// </summary>
	public void Initialize(LorleMex.ServiceItem theItem)
	{
		currentItem = theItem;

		int idxService =  WizardManager.Current.Profile.Garage.GetIndexOfService( currentItem );
		int primaryCar = WizardManager.Current.Profile.Garage.PrimaryCar;
		
		currentItem = WizardManager.Current.Profile.Garage.Cars[primaryCar].ServiceItems[idxService];

		if (currentItem!=null)
		{
			if (serviceBoard != null)
			{
				serviceBoard.UpdateInfo(currentItem);
			}
			
			// Minutes to seconds: a serviceTime of 5 gives 300.
			expireTime = currentItem.serviceTime*60;
			if(nameLabel!=null){
				nameLabel.TextKey = currentItem.ServiceName;
			}

			bool wasServiceStarted = currentItem.wasServiceStarted;
			float t_health = (float)currentItem.health;

			// The order matters: isServiceRequired may complete the service or resume the
			// countdown and set serviceStarted, which isRepairRequired then reads.
			bool isServiceRequired = this.isServiceRequired ();
			bool isRepairRequired = this.isRepairRequired ();
			// Health below 1 or a finished countdown shows the service button, unless the saved
			// state says a service was started; if the call above resumed a countdown, repair mode
			// replaces it.
			if ((isServiceRequired==true) || (t_health<1)) {
				if (wasServiceStarted==false) {
					OnServiceMode ();
					if (serviceStarted)
						OnRepairMode ();
				}
			}else
			if ((isRepairRequired==true) || (t_health<1)) {
				// Only reached with health at least 1 and no finished countdown, so this depends
				// on serviceStarted being set by a resumed countdown.
				if (wasServiceStarted==false)
					OnRepairMode ();
			}else			if (wasServiceStarted==false)
			{
				OnServiceRepairDone ();
			}
		}

	}
	/// <summary>
	/// Stores the countdown start and the started flag in the profile item and saves all services,
	/// so they survive the row being disabled.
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
	/// Copies lastDateTime into the item, which after RepairNow is DateTime.MinValue, and restores
	/// health to 1, so the next isServiceRequired returns false at once.
	/// </summary>
	void OnServiceRepairDone()
	{
		int idxService =  WizardManager.Current.Profile.Garage.GetIndexOfService( currentItem );
		int primaryCar = WizardManager.Current.Profile.Garage.PrimaryCar;
		
		currentItem = WizardManager.Current.Profile.Garage.Cars[primaryCar].ServiceItems[idxService];

		if (serviceButton!=null)serviceButton.gameObject.SetActive(false);
		if (repairButton!=null)repairButton.gameObject.SetActive(false);
		if (progressSlider!=null)progressSlider.gameObject.SetActive(false);
		if (descLabel!=null)descLabel.TextKey = "service not required";
		DateTime p_date = this.lastDateTime;
		if (currentItem!=null)
			currentItem.dateTime = p_date;
		if (currentItem!=null)
			currentItem.health = 1f;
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
		if (descLabel!=null && currentItem!=null)descLabel.TextKey = "Price: " + currentItem.serviceCost;
	}
	
	void OnRepairMode()
	{
		if (serviceButton!=null)serviceButton.gameObject.SetActive(false);
		if (repairButton!=null)repairButton.gameObject.SetActive(true);
		if (progressSlider!=null)progressSlider.gameObject.SetActive(true);
		if (descLabel!=null && currentItem!=null)descLabel.TextKey = "Price: " + currentItem.repairCost;
	}
	
	// button only support the following function
	public bool isServiceRequired(){
		// Calling this changes state. It loads the saved start, then either completes the service
		// through RepairNow and returns true, or sets the slider, resumes the countdown and repair
		// mode, and returns false. With expireTime 300 and 120 seconds elapsed, the slider shows
		// 0.4.
		int idxService =  WizardManager.Current.Profile.Garage.GetIndexOfService( currentItem );
		int primaryCar = WizardManager.Current.Profile.Garage.PrimaryCar;
			
		currentItem = WizardManager.Current.Profile.Garage.Cars[primaryCar].ServiceItems[idxService];

		if (currentItem!=null)
		{
			lastDateTime = currentItem.dateTime;
		}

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

		// If PerformCarService fails nothing changes; on success the countdown starts from the
		// local time and the row switches to repair mode.
		bool success = WizardManager.Current.PerformCarService ( primaryCar, idxService, DateTime.UtcNow);
		if (success == true){
			Debug.Log(currentItem.ServiceName + ": Started");

			StartTimer();
			serviceStarted = true;
			OnRepairMode();
		}
	}

	public void RepairNow(){
		int idxService =  WizardManager.Current.Profile.Garage.GetIndexOfService( currentItem );
		int primaryCar = WizardManager.Current.Profile.Garage.PrimaryCar;
		
		currentItem = WizardManager.Current.Profile.Garage.Cars[primaryCar].ServiceItems[idxService];

		bool success = WizardManager.Current.PerformCarRepair(primaryCar, idxService);

		if(success == true){
			// OnTimerExpire sets lastDateTime to DateTime.MinValue before OnServiceRepairDone
			// copies it into the item, which clears the saved start.
			OnTimerExpire();	
			serviceStarted = false;
			OnServiceRepairDone();
		}
		
	}
	
	public void StartTimer()
	{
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
	
	/// <summary>
	/// Each frame while the countdown runs, the slider follows elapsed time over expireTime, and
	/// the service completes once that ratio reaches 1.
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
