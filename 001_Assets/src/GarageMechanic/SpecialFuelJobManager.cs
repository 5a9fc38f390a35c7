/*
 * Drives the special-fuel purchase panel. Each enable runs Init and asks the scene's
 * GarageCameraManager to move to the "SpecialFuelCamera" view. Init re-enables the item radio
 * buttons and shows how many special-fuel races the profile holds. It shows the start button only
 * while some SpecialFuelInfo in specialfuels has isActivated set. The items set that flag
 * themselves, write descLabel and call Init, so the manager reads the selection from their fields
 * and keeps no selection state of its own.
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
public class SpecialFuelJobManager : MonoBehaviour
{

	public UILabelDynamic infoLabel;
	public UILabelDynamic descLabel;
	
	public GameObject	startButton;
	public SpecialFuelInfo[]	specialfuels;
	bool isActivated;
	
	void Start () {

	}
	private void Activate()
	{
		if (isActivated == false)
		{
			Init ();
			isActivated = true;
		}
		
		// If no GarageCameraManager is in the scene, the camera switch is skipped and the panel
		// still activates.
		GarageCameraManager transitionManager = FindObjectOfType(typeof(GarageCameraManager)) as GarageCameraManager;
		
		if (transitionManager)
		{
			transitionManager.SwitchToCamera("SpecialFuelCamera", 1.0f, CameraTransitionType.Moving);
		}
	}
	void DeActivate(){
		isActivated = false;
	}
	
	void OnEnable(){
		Activate();
	}
	
	void OnDisable(){
		DeActivate();
	}
	
	
	void DeactivateAll()
	{
		Transform grid = transform.FindChild("Panel(SpecialFuelItems)/grid/offset");
		if (grid!=null)
		{
			Debug.Log("offset found");
			foreach(Transform child in grid)
			{
				UIRadioButton bt = child.gameObject.GetComponent<UIRadioButton>();
				if (bt!=null)
					bt.enabled = false;
				Transform d = child.FindChild("bg_d");
				
				// This also hides each item's "bg_d" child; ActivateAll re-enables the buttons but
				// does not show "bg_d" again.
				if (d!=null)d.gameObject.SetActive(false);
			}
		}
	}
	void ActivateAll()
	{
		Transform grid = transform.FindChild("Panel(SpecialFuelItems)/grid/offset");
		if (grid!=null)
		{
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
		ActivateAll();
		if (descLabel!=null)
		{
			descLabel.gameObject.SetActive(true);
			// A SpecialFuelInfo writes its description and then calls Init, which writes this
			// count text, so the count text is the one left showing. For example, SpecialFuel 3
			// gives "You have special fuel for 3 race(s)".
			descLabel.TextKey = "You have special fuel for " + WizardManager.Current.Profile.SpecialFuel.ToString() + " race(s)";
		}
		
		// With an empty specialfuels array, or with no item flagged, the start button stays
		// hidden.
		bool anySpecialFuelActivated = false;
		foreach(SpecialFuelInfo specialfuel in this.specialfuels){
			if(specialfuel.isActivated ==true){
				anySpecialFuelActivated = true;
				break;
			}
		}
		
		if (startButton!=null)startButton.SetActive(anySpecialFuelActivated);
	}
	
	
	/// <summary>
	/// The string "doBuy" is passed to ShowMessageTwoButtons below, so the two names must match if
	/// either changes.
	/// </summary>
	private void doBuy(){
		
		SpecialFuelInfo	specialfuel = null;
		foreach(SpecialFuelInfo fuel in this.specialfuels){
			if(fuel.isActivated ==true){
				specialfuel = fuel;
				break;
			}
		}
		
		if(specialfuel!=null){
			// The purchase gets the item's race count, the current UTC time and its price. The
			// panel is refreshed only when the call returns true, so a failed purchase leaves the
			// labels unchanged.
			if (WizardManager.Current.BuySpecialFuel (specialfuel.races, DateTime.UtcNow, specialfuel.price)){
				Init();
			}
		}

	}
	
	public void BuySpecialFuel()
	{
		SpecialFuelInfo	specialfuel = null;
		foreach(SpecialFuelInfo fuel in this.specialfuels){
			if(fuel.isActivated ==true){
				specialfuel = fuel;
				break;
			}
		}
		if (specialfuel == null)
			return;
		// This branch runs only when the price exceeds the profile's Gems. For example, a price of
		// 5 with 3 gems enters it, while 5 or more gems skips it. After the tutorial it shows a
		// one-button message; otherwise it shows a yes/no dialog naming doBuy.
		if (specialfuel.price > WizardManager.Current.Profile.Gems){
			if (WizardManager.Current.Profile.TutorialFinished==true){
				GuiManager.ShowOKMessage2("Good Choice", "Your car is serviced!", "OK", null, "Generic/dialogues/dialouge_03", "OKmessageButton");
				return;
			}
			
			GuiManager.ShowMessageTwoButtons ("Generic/dialogues/pr_manager", this.gameObject, "Alert!", "Are you sure?"
			                                  , "yes" , "no"
			                                  ,"doBuy", string.Empty, string.Empty);
		}
	}
	
}
