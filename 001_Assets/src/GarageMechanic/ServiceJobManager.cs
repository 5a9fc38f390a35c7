/*
 * Tracks whether the service panel is shown through Unity's OnEnable and OnDisable, and subscribes
 * in Start to the profile's primary-car-changed event. It unsubscribes in OnDestroy unless the
 * application is quitting. Init runs on each activation, and again when the car changes while the
 * panel is active. ActivateAll and DeactivateAll toggle the radio buttons under a fixed child
 * path. StartService finds the first service flagged as activated, then calls Init.
 */
using UnityEngine;
using System;

/// <summary>
/// 1: service is to refill oil or something
/// 2: repair is to return to 100 percentage if it is damaged
/// 
/// user can access 2 when he finished service
/// 
/// 
/// </summary>
public class ServiceJobManager : MonoBehaviour
{
	private const int goldForService = 2;
	private const int timeForService = 1;
	public UILabelDynamic infoLabel;
	public UILabelDynamic descLabel;
	GarageCar garageCar;
	public GameObject startButton;
	public GameObject finishButton;

	public UILabelDynamic timeLeftLabel;
	public UISlider		progressBar;
	private bool isActivated;
	[HideInInspector]
	public bool	anyButtonActivate = false;
	public ServiceInfo [] services;
	
	void OnDestroy()
	{
		// Removing the handler stops the profile from calling onCarChanged on a destroyed
		// component; this step is skipped while the application quits.
		if (WizardManager.ApplicationIsQuiting == false)
			WizardManager.Current.Profile.OnPrimaryCarChanged -= onCarChanged;
	}
	
	void Start () {
		WizardManager.Current.Profile.OnPrimaryCarChanged += onCarChanged;
	}
	
	/// <summary>
	/// Init reruns only while the panel is shown, because OnDisable clears isActivated; a car
	/// change made while hidden is picked up by the next OnEnable.
	/// </summary>
	void onCarChanged()
	{
		// selected new car
		if (isActivated == true)
			Init();
	}
	private void Activate()
	{
		// DeActivate clears this flag, so each OnEnable that follows an OnDisable runs Init again.
		if (isActivated == false)
		{
			Init ();
			isActivated = true;
		}
	}
	void DeActivate(){
		isActivated = false;
		// Clearing anyButtonActivate means no button counts as flagged when the panel is next
		// shown.
		anyButtonActivate = false;
	}
	
	void OnEnable(){
		Activate();
	}
	
	void OnDisable(){
		DeActivate();
	}
	
	void DeactivateAll()
	{
		// The path is relative to this object, so if the child hierarchy is renamed, FindChild
		// returns null and the loop is skipped.
		Transform grid = transform.FindChild("Panel(ServiceItems)/grid/offset");
		if (grid!=null)
		{
			Debug.Log("offset found");
			foreach(Transform child in grid)
			{
				UIRadioButton bt = child.gameObject.GetComponent<UIRadioButton>();
				if (bt!=null)
					bt.enabled = false;
				// This also hides each item's "bg_d" child; ActivateAll re-enables the buttons but
				// does not show "bg_d" again.
				Transform d = child.FindChild("bg_d");
				
				if (d!=null)d.gameObject.SetActive(false);
			}
		}
	}
	void ActivateAll()
	{
		Transform grid = transform.FindChild("Panel(ServiceItems)/grid/offset");
		if (grid!=null)
		{
			Debug.Log("offset found");
			foreach(Transform child in grid)
			{
				UIRadioButton bt = child.gameObject.GetComponent<UIRadioButton>();
				if (bt!=null)
					bt.enabled = true;
			}
		}
	}
	
	public void Init()
	{
		Debug.LogError ("Is this still used !!!");
	}
	// Update is called once per frame
	void Update () {
	}
	
	public void StartService(){
		ServiceInfo serviceItem = null;
		// The first service in array order whose isActivated is true wins; a null services array
		// throws here.
		foreach (ServiceInfo _service in this.services)
		{
			if (_service.isActivated == true){
				serviceItem = _service;
				break;
			}
		}
		
		if (serviceItem!=null){
		}
		Init();
	}

	public void FinishService(){
	}
	private void Wait(Action self, object data)
	{
		Debug.Log("Wait");
		GuiManager.HideDeliveryMessage(false);
	}
	void onCarServiceFinished(object data)
	{
		Init();
	}

	void onCarServiceStarted(object data)
	{

	}
}
