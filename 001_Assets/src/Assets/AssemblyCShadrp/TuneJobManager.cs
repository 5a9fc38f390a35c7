/*
 * Runs a garage tuning screen for the player's primary car. It keeps three sets of tuning data:
 * the stock limits from the profile, the saved tune, and a working copy that the sliders and
 * traction toggles edit. The working copy is shown on the visual model through
 * TunnigDeviceScreen.SetTemporaryTune. Enabling the component subscribes to profile events and
 * calls Activate, which either locks the screen behind a delivery countdown or places the sliders
 * from the tune values. StartTunning submits the working copy for a timed install paid with money,
 * DeliverNow pays gems to finish it at once, and Update refreshes the countdown every frame while
 * an install is pending.
 */
using System;
using UnityEngine;

public class TuneJobManager : MonoBehaviour
{
	/// <summary>
	/// Price passed to StartTunning and shown on the tune button's priceLabel.
	/// </summary>
	const int moneyForTuning = 1000;
	/// <summary>
	/// Install length in minutes, used for the deliver-at time and as the progress denominator; for
	/// example, 4 minutes left gives a progress of 1 - 4/10 = 0.6.
	/// </summary>
	const int timeForTuning = 10;
	
	public GameObject widthSlider;
	public UISlider widthBar;
	public UILabelDynamic widthPercent;
	
	public GameObject heightSlider;
	public UISlider heightBar;
	public UILabelDynamic heightPercent;
	
	public GameObject springSlider;
	public UISlider springBar;
	public UILabelDynamic springPercent;
	
	public GameObject damperSlider;
	public UISlider damperBar;
	public UILabelDynamic damperPercent;	

	public GameObject tractionButton;

	public UILabelDynamic infoLabel;
	public UILabelDynamic descLabel;

	/// <summary>
	/// Primary car record; Activate, StartTunning and Wait reload it, and Update and DeliverNow
	/// read its Tuning.DeliverAt.
	/// </summary>
	LorleMex.CarV0 cCar;
	/// <summary>
	/// Limits from Profile.CreateTune for the car key, which the slider handlers map slider values
	/// onto. A null value makes Activate disable the tuning items and makes every slider handler
	/// return early.
	/// </summary>
	LorleMex.CarTuningsData stockTune = null;
	/// <summary>
	/// Working copy edited by the sliders and traction toggles; ResetCar replaces it with a copy of
	/// stockTune, and StartTunning submits it.
	/// </summary>
	LorleMex.CarTuningsData currentTune = null;
	/// <summary>
	/// Saved tune: comparing currentTune against it decides whether the tune button shows, and
	/// DeActivate puts it back on the model.
	/// </summary>
	LorleMex.CarTuningsData profileTune = null;

	public GarageCar garageCar;
	
	public GameObject tuneButton;
	public GameObject resetButton;
	public GameObject deliverButton;

	public UILabelDynamic timeLeftLabel;
	public UISlider progressBar;

	public GarageCameraManager gcm;
	
	/// <summary>
	/// Set on quit so OnDestroy can tell an application quit from an ordinary destroy.
	/// </summary>
	bool ApplicationIsQuiting = false;
	void OnApplicationQuit()
	{
		ApplicationIsQuiting = true;
	}
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	void OnDestroy()
	{
		if(!ApplicationIsQuiting)
		{
		}
	}
	/// <summary>
	/// These subscriptions pair with the removals in OnDisable; Activate runs afterwards so the
	/// screen reflects the current car each time it is shown.
	/// </summary>
	void OnEnable()
	{
		WizardManager.Current.Profile.OnPrimaryCarChanged+=onCarChanged;
		WizardManager.Current.Profile.OnCarTuningFinished+=onTuneChanged;

		Activate();
	}

	/// <summary>
	/// Puts the saved tune back on the model before the handlers are removed, so unsaved slider
	/// edits do not stay visible after the screen closes.
	/// </summary>
	void OnDisable()
	{
		DeActivate();

		WizardManager.Current.Profile.OnCarTuningFinished-=onTuneChanged;
		WizardManager.Current.Profile.OnPrimaryCarChanged-=onCarChanged;
	}

	void onCarChanged()
	{

	}

	/// <summary>
	/// Rebuilds the screen from the profile. Both currentTune and profileTune are new copies of
	/// cCar.Tuning, so slider edits change neither the car record nor the saved tune. It is called
	/// from OnEnable, onTuneChanged and after a successful StartTunning.
	/// </summary>
	void Activate()   
	{
		int currentCar = WizardManager.Current.Profile.Garage.PrimaryCar;
		cCar = WizardManager.Current.Profile.Garage.Cars[currentCar];

		stockTune = WizardManager.Current.Profile.CreateTune(cCar.Key);
		// With no stock tune for this car key, the tuning items are disabled and nothing else is
		// set up.
		if(stockTune==null)
		{
			DeactivateAll();
			return;
		}

		currentTune = new LorleMex.CarTuningsData(cCar.Tuning);
		profileTune = new LorleMex.CarTuningsData(cCar.Tuning);

		// show the users changes to the model
		TunnigDeviceScreen.SetTemporaryTune(profileTune, GarageCar.visualModel);

		if(garageCar == null)
		{
			garageCar = (GarageCar) FindObjectOfType(typeof(GarageCar));
		}
		
		if(garageCar !=null)			
		{
			garageCar.UnFreezeCar();
		}

		// An install is pending: every editing control is hidden, the deliver button shows its gem
		// price, and the tuning items are disabled.
		if(!currentTune.IsDelivered)
		{
			TimeSpan remainingTime = currentTune.DeliverAt.Subtract(DateTime.UtcNow);

			if(widthSlider!=null)
				widthSlider.SetActive(false);
			if(heightSlider!=null)
				heightSlider.SetActive(false);
			if(damperSlider!=null)
				damperSlider.SetActive(false);
			if(springSlider!=null)
				springSlider.SetActive(false);
			if(tractionButton!=null)
				tractionButton.SetActive(false);

			if(tuneButton!=null)
				tuneButton.SetActive(false);
			if(resetButton!=null)
				resetButton.SetActive(false);
			
			if(deliverButton!=null)
			{
				// Multiplying both sides by 60 cancels out, so the price is minutes left divided
				// by GoldForDeliveryInMin. For example, 7.5 minutes with a setting of 5 gives 1.5,
				// which rounds up to 2.
				float deliverCost = (float)remainingTime.TotalMinutes*60 / (float)(Config.GoldForDeliveryInMin * 60);
				int  roundUpInt = Mathf.CeilToInt(deliverCost);
				
				// The button must have a child named priceLabel carrying a UILabelDynamic, because
				// the result is used without a null check.
				UILabelDynamic priceLabel = utiles.findChildByName<UILabelDynamic>(deliverButton, "priceLabel");
				priceLabel.TextKey = roundUpInt.ToString();
				deliverButton.SetActive(true);

				if(progressBar!=null)
					progressBar.transform.parent.gameObject.SetActive(true);
			}

			if(descLabel!=null)
				descLabel.gameObject.SetActive(false);

			
			DeactivateAll();
			return;
		}
		
		if(tuneButton!=null)
		{
			UILabelDynamic priceLabel = utiles.findChildByName<UILabelDynamic>(tuneButton, "priceLabel");
			priceLabel.TextKey = moneyForTuning.ToString();

			// This same visibility check is repeated in ResetCar and in every slider handler.
			if(currentTune.Equals(profileTune))
				tuneButton.SetActive(false);
			else
				tuneButton.SetActive(true);
		}
		if(resetButton!=null)
			resetButton.SetActive(true);
		if(deliverButton!=null)
			deliverButton.SetActive(false);

		if(progressBar!=null)
			progressBar.transform.parent.gameObject.SetActive(false);

		if(descLabel!=null)
			descLabel.gameObject.SetActive(true);

		ActivateAll();

		
		
		// The width slider is centred on 0.5. A positive SpacingStock maps to
		// SpacingStock/SpacingMax/2 + 0.5, so 2 of 4 gives 0.75. A negative value uses SpacingMin,
		// so -1 of -4 gives 0.25 * -1/2 + 0.5 = 0.375. This reverses the mapping in
		// OnWidthSliderChange.
		if(widthBar!=null)
		{
			float range = (float)(profileTune.SpacingStock);
			if(range>0)
			{
				float localstock = (float)profileTune.SpacingStock/(float)profileTune.SpacingMax;
				float currenstock = localstock;
				float sider = currenstock/2;
				widthBar.sliderValue=(sider + 0.5f);
			}
			else if(range<0)
			{
				float localstock = (float)profileTune.SpacingStock/(float)profileTune.SpacingMin;
				float currenstock = localstock;
				float sider = currenstock*-1/2;
				widthBar.sliderValue=(sider + 0.5f);
			}
			else
			{
				widthBar.sliderValue=0.5f;
			}
			
		}
		// Height, damper and spring bars sit at (value - min) / (max - min); for example, 3 within
		// 1..5 gives 0.5. If min equals max, the float division yields infinity or NaN.
		if(heightBar!=null)
		{
			float range = (float)((profileTune.LowringMax-profileTune.LoweringMin));
			heightBar.sliderValue=(float)(((float)currentTune.LoweringStock-currentTune.LoweringMin)/range);
		}
		if(damperBar!=null)
		{
			float range = (float)((profileTune.GripMax-profileTune.GripMin));
			damperBar.sliderValue=(float)(((float)profileTune.GripStock-profileTune.GripMin)/range);				
		}
		if(springBar!=null)
		{
			float range = (float)((profileTune.StiffnessMax-profileTune.StiffnessMin));
			springBar.sliderValue=(float)(((float)profileTune.StiffnessStock-profileTune.StiffnessMin)/range);						
		}
		// Sends Activate to the icon matching the traction flag; DontRequireReceiver stops Unity
		// reporting an error when nothing handles it. Both iconOff and iconOn must exist as
		// children.
		if(tractionButton!=null)
		{
			GameObject iconOff = utiles.findChildByName(tractionButton, "iconOff");
			GameObject iconOn = utiles.findChildByName(tractionButton, "iconOn");
			
			if(profileTune.TractionControl)
			{
				iconOn.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				iconOff.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);				
			}
		}
	}

	/// <summary>
	/// For each child under the tuning-items path, this disables its UIRadioButton and hides its
	/// bg_d child, skipping whichever of the two is absent. If the path is missing, it does
	/// nothing.
	/// </summary>
	void DeactivateAll()
	{
		Transform tuneitems = transform.FindChild("Panel(TuningItems)/grid/offset");
		if(tuneitems!=null)
		{
			foreach(Transform tuneitem in tuneitems)
			{
				UIRadioButton radioButton = tuneitem.gameObject.GetComponent<UIRadioButton>();
				if(radioButton != null)
					radioButton.enabled=false;
				
				Transform bgdown =tuneitem.FindChild("bg_d");
				if(bgdown != null)
					bgdown.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Re-enables only the radio buttons; bg_d children hidden by DeactivateAll stay hidden.
	/// </summary>
	void ActivateAll()
	{
		Transform tuneitems = transform.FindChild("Panel(TuningItems)/grid/offset");
		if(tuneitems!=null)
		{
			foreach(Transform tuneitem in tuneitems)
			{
				UIRadioButton radioButton = tuneitem.gameObject.GetComponent<UIRadioButton>();
				if(radioButton != null)
					radioButton.enabled=true;
			}
		}
	}

	/// <summary>
	/// Restores the saved profileTune on the model, dropping any unsaved edits from the preview.
	/// </summary>
	void DeActivate()
	{
		if(garageCar !=null)			
		{
			garageCar.UnFreezeCar();
		}
		TunnigDeviceScreen.SetTemporaryTune(profileTune, GarageCar.visualModel);
	}

	/// <summary>
	/// Replaces the working copy with a copy of the stock tune, previews it, and repositions each
	/// slider with the Activate formulas, reading currentTune. profileTune is unchanged, so the
	/// tune button shows whenever the stock values differ from the saved ones.
	/// </summary>
	public void ResetCar()
	{
		currentTune = new LorleMex.CarTuningsData(stockTune);
		TunnigDeviceScreen.SetTemporaryTune(currentTune, GarageCar.visualModel);

		if(garageCar !=null)			
		{
			garageCar.UnFreezeCar();
		}
		if(tuneButton!=null)
		{
			if(currentTune.Equals(profileTune))
				tuneButton.SetActive(false);
			else
				tuneButton.SetActive(true);
		}
		
		if(widthBar!=null)
		{
			float range = (float)(currentTune.SpacingStock);
			if(range>0)
			{
				float localstock = (float)currentTune.SpacingStock/(float)currentTune.SpacingMax;
				float currenstock = localstock;
				float sider = currenstock/2;
				widthBar.sliderValue=(sider + 0.5f);
			}
			else if(range<0)
			{
				float localstock = (float)currentTune.SpacingStock/(float)currentTune.SpacingMin;
				float currenstock = localstock;
				float sider = currenstock*-1/2;
				widthBar.sliderValue=(sider + 0.5f);
			}
			else
			{
				widthBar.sliderValue=0.5f;
			}
			
		}
		if(heightBar!=null)
		{
			float range = (float)((currentTune.LowringMax-currentTune.LoweringMin));
			heightBar.sliderValue=(float)(((float)currentTune.LoweringStock-currentTune.LoweringMin)/range);
		}
		if(damperBar!=null)
		{
			float range = (float)((currentTune.GripMax-currentTune.GripMin));
			damperBar.sliderValue=(float)(((float)currentTune.GripStock-currentTune.GripMin)/range);				
		}
		if(springBar!=null)
		{
			float range = (float)((currentTune.StiffnessMax-currentTune.StiffnessMin));
			springBar.sliderValue=(float)(((float)currentTune.StiffnessStock-currentTune.StiffnessMin)/range);						
		}
		
		if(tractionButton!=null)
		{
			GameObject iconOff = utiles.findChildByName(tractionButton, "iconOff");
			GameObject iconOn = utiles.findChildByName(tractionButton, "iconOn");
			
			if(currentTune.TractionControl)
			{
				iconOn.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				iconOff.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);				
			}
		}
	}

	/// <summary>
	/// Passes the primary car and the current UTC time to WizardManager.FinishTuning and returns
	/// its result.
	/// </summary>
	public bool FinishTunning()
	{
		if(WizardManager.Current.FinishTuning(WizardManager.Current.Profile.Garage.PrimaryCar, DateTime.UtcNow))
		{
			return true;
		}
		return false;
	}
	/// <summary>
	/// Handler for OnCarTuningFinished; it ignores the data argument and rebuilds the screen
	/// through Activate.
	/// </summary>
	void onTuneChanged(object data)
	{
		if(garageCar !=null)			
		{
			garageCar.UnFreezeCar();
		}
		Activate();
	}

	/// <summary>
	/// Submits currentTune with a deliver-at time timeForTuning minutes ahead and the tuning price.
	/// On success, it opens a delivery dialog whose buttons call Wait or DeliverNow, fills in the
	/// countdown, and calls Activate, which finds the tune undelivered and locks the screen.
	/// Otherwise it shows a not-enough-money dialog and returns false.
	/// </summary>
	public bool StartTunning()
	{
		cCar = WizardManager.Current.Profile.Garage.Cars[WizardManager.Current.Profile.Garage.PrimaryCar];
		if(WizardManager.Current.StartTunning(WizardManager.Current.Profile.Garage.PrimaryCar, currentTune, DateTime.UtcNow.AddMinutes(timeForTuning), moneyForTuning))
		{
			string message = "Upgrade will install in:";
			
			TimeSpan time = new TimeSpan(0, timeForTuning, 0);
			
			// The dialog's gem price assumes the full ten minutes; for example, a
			// GoldForDeliveryInMin of 4 gives 2.5, which rounds up to 3.
			float deliverCost = (float)10*60 / (float)(Config.GoldForDeliveryInMin * 60);
			int  roundUpInt = Mathf.CeilToInt(deliverCost);

			GuiManager.ShowDeliveryMessage(gameObject, "Install", message, roundUpInt.ToString(), "Mechanic",
				                               "Generic/dialogues/dialouge_03", "I'll Wait", "Tune Now", Wait, DeliverNow, time);
			
			// Each non-zero unit is appended in turn, so 9 minutes 59 seconds reads "9m 59s left";
			// zero units are left out.
			TimeSpan remainingTime = cCar.Tuning.DeliverAt.Subtract(DateTime.UtcNow);
			string date = string.Empty;
			if(remainingTime.Days > 0)
			{
				date += remainingTime.Days.ToString() +"d ";
			}
			if(remainingTime.Hours > 0)
			{
				date += remainingTime.Hours.ToString() +"h ";
			}
			if(remainingTime.Minutes > 0)
			{
				date += remainingTime.Minutes.ToString() +"m ";
			}
			if(remainingTime.Seconds > 0)
			{
				date += remainingTime.Seconds.ToString() +"s ";
			}
			date +="left";

			timeLeftLabel.TextKey = date;
			// Progress is 1 minus the fraction of timeForTuning still left: it starts near 0 and
			// reaches 1 at the deliver-at time.
			progressBar.sliderValue = (1-(float)(remainingTime.TotalMinutes/timeForTuning));
			progressBar.transform.parent.gameObject.SetActive(true);
			
			Activate();
			
			return true;
		}
		else
		{
			GuiManager.ShowMessageTwoButtons("Generic/dialogues/pr_manager", gameObject,
			                                 "Not Enough Money",
			                                 "You don't have enough money tune.\nWould you like to buy some?",
			                                 "Cancel", "Shop", string.Empty, "Shop", string.Empty
			                                 );
		}
		return false;
	}

	/// <summary>
	/// Public entry point for the deliver button; it passes nulls because DeliverNow does not read
	/// its arguments.
	/// </summary>
	public void Deliver()
	{
		DeliverNow(null, null);
	}


	/// <summary>
	/// Pays gems to finish at once. The price is minutes left divided by GoldForDeliveryInMin,
	/// rounded up; for example, 3.2 with a setting of 2 gives 1.6, so 2. On success, it cancels the
	/// scheduled tuning notification, shows a confirmation only after the tutorial, then calls
	/// FinishTunning. Otherwise, a dialog appears only when gems are short.
	/// </summary>
	void  DeliverNow(Action self, object data)
	{
		GuiManager.HideDeliveryMessage(false);
		
		int currentCar = WizardManager.Current.Profile.Garage.PrimaryCar;
		LorleMex.V0_Delivery.ItemType type = LorleMex.V0_Delivery.ItemType.Tuning;

		TimeSpan remainingTime = cCar.Tuning.DeliverAt.Subtract(DateTime.UtcNow);
		float deliverCost = ((float)remainingTime.TotalMinutes*60) / (float)(Config.GoldForDeliveryInMin * 60);
		int  roundUpInt = Mathf.CeilToInt(deliverCost);

		LorleMex.CarV0 localCar = WizardManager.Current.Profile.Garage.Cars[currentCar];
		if(WizardManager.Current.UpgradeDelivery(type, currentCar, 0, roundUpInt, DateTime.UtcNow))
		{
			if(WizardManager.Current.Profile.TutorialFinished)
			{
				GuiManager.ShowOKMessage2("Good Choice!", "Your car is tuned!", "OK", null, "Generic/dialogues/dialouge_03", "OKmessageButton", false);
			}
			NotificationManager.CancelNotification(NotificationManager.NotificationType.CarTuning,
			                                       new NotificationManager.NotificationPayload()
			                                       {
				Key = localCar.Key,
				Index = WizardManager.Current.Profile.Garage.GetCarIndexInReverse(localCar.Key)
			}
			);			
			FinishTunning();
		}
		else if(WizardManager.Current.Profile.Gems < roundUpInt)
		{
			GuiManager.ShowMessageTwoButtons("Generic/dialogues/pr_manager", gameObject,
			                                 "Not Enough Gold",
			                                 "You don't have enough gold to deliver this upgrade.\nWould you like to buy some?",
			                                 "Cancel", "Shop", string.Empty, "Shop", string.Empty
			                                 );
		}
	}
	
	// waits for a delivery message
	void Wait(Action self, object data)
	{
		// Closes the dialog and schedules a CarTuning notification ten minutes ahead, with the
		// same key and reverse index that DeliverNow uses to cancel it.
		GuiManager.HideDeliveryMessage(false);

		cCar = WizardManager.Current.Profile.Garage.Cars[WizardManager.Current.Profile.Garage.PrimaryCar];

		string typeNtf = NotificationManager.NotificationType.CarTuning;
		NotificationManager.NotificationPayload payloadNtf = new NotificationManager.NotificationPayload()
		{
			Key = cCar.Key,
			Index = WizardManager.Current.Profile.Garage.GetCarIndexInReverse(cCar.Key)
		};

		NotificationManager.ScheduleNotification(typeNtf, payloadNtf
		                                         , DateTime.UtcNow.AddMinutes(10));
	}
	
	// moves the player to the shop
	void Shop()
	{
		// Triggers the main GUI's shop button as if it had been clicked.
		TelvabexGUI.MainGui.shopButton.OnClick();	
	}

	/// <summary>
	/// Refreshes the countdown label and progress bar every frame, but only while the car's tuning
	/// is undelivered and its deliver-at time is still in the future.
	/// </summary>
	void Update()	
	{	
		if(cCar==null || cCar.Tuning == null)
			return;

		if(!cCar.Tuning.IsDelivered && cCar.Tuning.DeliverAt>DateTime.UtcNow)
		{
			TimeSpan remainingTime = (cCar.Tuning.DeliverAt.Subtract(DateTime.UtcNow));

			string date = string.Empty;
			if(remainingTime.Days > 0)
			{
				date += remainingTime.Days.ToString() +"d ";
			}
			if(remainingTime.Hours > 0)
			{
				date += remainingTime.Hours.ToString() +"h ";
			}
			if(remainingTime.Minutes > 0)
			{
				date += remainingTime.Minutes.ToString() +"m ";
			}
			if(remainingTime.Seconds > 0)
			{
				date += remainingTime.Seconds.ToString() +"s ";
			}
			date +="left";
			
			timeLeftLabel.TextKey = date;
			
			progressBar.sliderValue = (1-(float)(remainingTime.TotalMinutes/timeForTuning));
		}

		if(garageCar == null|| GarageCar.visualModel == null )
		{
			return;
		}
	}

	/// <summary>
	/// Only sets the flag on the working copy; unlike the sliders, it does not refresh the preview
	/// or the tune button.
	/// </summary>
	public void onTractionOn()
	{
		if(currentTune == null)
			return;
		currentTune.TractionControl = true;
	}
	public void onTractionOff()
	{
		if(currentTune == null)
			return;
		currentTune.TractionControl = false;
	}

	/// <summary>
	/// Each focus handler sets the info and description keys, finds a GarageCameraManager on first
	/// use and caches it in gcm, then moves to the named camera over 1 second.
	/// </summary>
	public void OnWidthActivated()
	{
		if(infoLabel!=null)
			infoLabel.TextKey = "Ride Width";

		if(descLabel!=null)
			descLabel.TextKey = "width description";

		if(gcm==null)
		{
			gcm = FindObjectOfType(typeof(GarageCameraManager)) as GarageCameraManager;
		}
		if(gcm != null)
		{
			gcm.SwitchToCamera("TuneWidthCamera", 1.0f, CameraTransitionType.Moving);
		}
	}
	public void OnHeightActivated()
	{
		if(infoLabel!=null)
			infoLabel.TextKey = "Ride Height";

		if(descLabel!=null)
			descLabel.TextKey = "height description";

		if(gcm==null)
		{
			gcm = FindObjectOfType(typeof(GarageCameraManager)) as GarageCameraManager;
		}
		if(gcm != null)
		{
			gcm.SwitchToCamera("TuneHeightCamera", 1.0f, CameraTransitionType.Moving);
		}
	}
	public void OnStiffnessActivated()
	{
		if(infoLabel!=null)
			infoLabel.TextKey = "Ride stiffness";

		if(descLabel!=null)
			descLabel.TextKey = "stiffness description";

		if(gcm==null)
		{
			gcm = FindObjectOfType(typeof(GarageCameraManager)) as GarageCameraManager;
		}
		if(gcm != null)
		{
			gcm.SwitchToCamera("TuneStiffnessCamera", 1.0f, CameraTransitionType.Moving);
		}
	}

	public void OnTractionActivated()
	{
		if(infoLabel!=null)
			infoLabel.TextKey = "Traction";

		if(descLabel!=null)
			descLabel.TextKey = "traction description";

		if(tractionButton!=null)
		{
			GameObject iconOff = utiles.findChildByName(tractionButton, "iconOff");
			GameObject iconOn = utiles.findChildByName(tractionButton, "iconOn");
			
			// This reads currentTune, so it shows unsaved toggles. Because it sends without
			// DontRequireReceiver, Unity reports an error if no component handles Activate.
			if(currentTune.TractionControl)
			{
				iconOn.SendMessage("Activate");
			}
			else
			{
				iconOff.SendMessage("Activate");				
			}
		}

		if(gcm==null)
		{
			gcm = FindObjectOfType(typeof(GarageCameraManager)) as GarageCameraManager;
		}
		if(gcm != null)
		{
			gcm.SwitchToCamera("TuneTractionCamera", 1.0f, CameraTransitionType.Moving);
		}
	}


	/// <summary>
	/// Each half of the slider scales one spacing limit. For example, 0.75 gives (0.25/0.5) *
	/// SpacingMax, half the maximum, and 0.25 gives half of SpacingMin. Exactly 0.5 takes
	/// stockTune.SpacingStock.
	/// </summary>
	public void OnWidthSliderChange(float sliderValue)
	{
		if(currentTune == null || stockTune == null || GarageCar.visualModel==null)
			return;

		if(garageCar !=null)			
		{
			garageCar.UnFreezeCar();
		}

		if(tuneButton!=null)
		{
			if(currentTune.Equals(profileTune))
				tuneButton.SetActive(false);
			else
				tuneButton.SetActive(true);
		}

		if(sliderValue > 0.5f)
		{
			float convertedSliderValue = sliderValue - 0.5f;
			currentTune.SpacingStock = (float)((convertedSliderValue/0.5f)*stockTune.SpacingMax);
		}
		else if(sliderValue < 0.5f)
		{
			float convertedSliderValue = 0.5f - sliderValue;
			currentTune.SpacingStock = (float)((convertedSliderValue/0.5f)*stockTune.SpacingMin);
		}
		else
		{
			currentTune.SpacingStock = (float)stockTune.SpacingStock;
		}

		// update the label
		if(widthSlider!=null && widthPercent!=null && widthBar!=null)
		{
			// The label moves along local y by fullSize.x * sliderValue, and its text is the
			// percentage truncated, so 0.756 shows "75%".
			widthPercent.transform.localPosition = new Vector3(widthPercent.transform.localPosition.x,widthBar.fullSize.x*sliderValue, widthPercent.transform.localPosition.z);
			widthPercent.TextKey = ((int)(sliderValue*100)).ToString() + "%";
		}

		// The preview is refreshed after every change so the model follows the slider.
		TunnigDeviceScreen.SetTemporaryTune(currentTune, GarageCar.visualModel);
	}
	public void OnHeightSliderChange(float sliderValue)
	{		
		if(currentTune == null || stockTune == null|| GarageCar.visualModel==null)
			return;

		if(garageCar !=null)			
		{
			garageCar.UnFreezeCar();
		}
		if(tuneButton!=null)
		{
			if(currentTune.Equals(profileTune))
				tuneButton.SetActive(false);
			else
				tuneButton.SetActive(true);
		}
		
		// Linear inverse of the Activate position: LoweringMin + slider * range. For example,
		// limits of -2..2 with the slider at 0.25 give -1.
		float range = (float)((stockTune.LowringMax-stockTune.LoweringMin));
		float value = (float)(stockTune.LoweringMin+(sliderValue*range));
			currentTune.LoweringStock = value;
		
		if(heightSlider!=null && heightPercent!=null && heightBar!=null)
		{
			heightPercent.transform.localPosition = new Vector3(heightPercent.transform.localPosition.x,heightBar.fullSize.x*sliderValue, heightPercent.transform.localPosition.z);
			heightPercent.TextKey = ((int)(sliderValue*100)).ToString() + "%";
		}
		TunnigDeviceScreen.SetTemporaryTune(currentTune, GarageCar.visualModel);
	}
	
	public void OnDamperSliderChange(float sliderValue)
	{
		if(currentTune == null || stockTune == null || GarageCar.visualModel==null)
			return;

		if(garageCar !=null)			
		{
			garageCar.UnFreezeCar();
		}
		if(tuneButton!=null)
		{
			if(currentTune.Equals(profileTune))
				tuneButton.SetActive(false);
			else
				tuneButton.SetActive(true);
		}
		
		// Same linear mapping, writing GripStock within stockTune's grip limits.
		float range = (float)((stockTune.GripMax-stockTune.GripMin));
		float value = (float)(stockTune.GripMin+(sliderValue*range));
		currentTune.GripStock = value;
		
		if(damperSlider!=null && damperPercent!=null && damperBar!=null)
		{
			damperPercent.transform.localPosition = new Vector3(damperPercent.transform.localPosition.x,damperBar.fullSize.x*sliderValue, damperPercent.transform.localPosition.z);
			damperPercent.TextKey = ((int)(sliderValue*100)).ToString() + "%";
		}
		
		TunnigDeviceScreen.SetTemporaryTune(currentTune, GarageCar.visualModel);
	}
	public void OnSpringSliderChange(float sliderValue)
	{
		if(currentTune == null || stockTune == null || GarageCar.visualModel==null)
			return;

		if(garageCar !=null)			
		{
			garageCar.UnFreezeCar();
		}
		if(tuneButton!=null)
		{
			if(currentTune.Equals(profileTune))
				tuneButton.SetActive(false);
			else
				tuneButton.SetActive(true);
		}
		
		// Same linear mapping, writing StiffnessStock within stockTune's stiffness limits.
		float range = (float)((stockTune.StiffnessMax-stockTune.StiffnessMin));
		float value = (float)(stockTune.StiffnessMin+(sliderValue*range));
		currentTune.StiffnessStock = value;
		
		if(springSlider!=null && springPercent!=null && springBar!=null)
		{
			springPercent.transform.localPosition = new Vector3(springPercent.transform.localPosition.x,springBar.fullSize.x*sliderValue, springPercent.transform.localPosition.z);
			springPercent.TextKey = ((int)(sliderValue*100)).ToString() + "%";
		}
		
		TunnigDeviceScreen.SetTemporaryTune(currentTune, GarageCar.visualModel);
	}	
}
