/*
 * Popup of things the player can offer their clan: a car, a driver, one fuel or one nitro. The car
 * button opens a dialog with two choices. Gift opens the shared car picker with the giftable cars,
 * and rent opens it with all garage cars. Both choices then close this popup and the dialog. Fuel
 * and nitro are sent at once as a one-unit gift that expires two hours from now, and the same gift
 * is added to the local clan messages.
 */
using System;
using System.Linq;
using LorleMex;
using UnityEngine;

public class ClanOfferPopup : MonoBehaviour
{
	public UILabelDynamic playerNameLabel;
	public Action offerCarButton;
	public Action offerDriverButton ;	
	public Action offerFuelButton;
	public Action offerNosButton;
	
	void Start()
	{
		offerCarButton.OnClicked += onOfferCarClicked;
		offerDriverButton.OnClicked += onOfferDriverClicked;
		offerFuelButton.OnClicked += onOfferFuelClicked;
		offerNosButton.OnClicked += onOfferNosClicked;
	}
	
	void OnDisable()
	{
	}
	
	void onOfferCarClicked (Action sender, object data)
	{	
		// The dialog is a separate object. Its handlers receive the clicked button as sender and
		// destroy that button's root object to close the dialog.
		GuiManager.ShowOfferMessage("You now offer this as :","DELIVERY GUY", "Generic/dialogues/character_01",
			"Gift this to your clan team", "Gift it", onGiftCarClicked, "Rent this to your clan team", "Rent it", onRentCarClicked, "*Rent works only for single event.", "Cancel", onCancel);

	}
	
	void onGiftCarClicked (Action sender, object data)
	{
		// The gift and rent handlers differ in the second and last flags (true here, false for
		// rent) and in the car source.
		ClanGui.Instanse.ShowCarsSelection(true, true, null, WizardManager.Current.Profile.Garage.GiftingCars.ToList(), true);
		gameObject.SetActive(false);
		Destroy(sender.transform.root.gameObject);
	}
	
	void onRentCarClicked (Action sender, object data)
	{
		ClanGui.Instanse.ShowCarsSelection(true, false, null, WizardManager.Current.Profile.Garage.Cars.ToList(), false);
		gameObject.SetActive(false);
		Destroy(sender.transform.root.gameObject);
	}
	
	void onCancel (Action sender, object data)
	{
		gameObject.SetActive(false);
		Destroy(sender.transform.root.gameObject);

	}
	
	void onOfferDriverClicked (Action sender, object data)
	{
		ClanGui.Instanse.ShowDriversSelection(true, null, WizardManager.Current.Profile.Garage.Drivers.ToList());
		gameObject.SetActive(false);
	}
	
	void onOfferFuelClicked (Action sender, object data)
	{
		// Any positive fuel amount is enough, since only one unit is offered.
		if(WizardManager.Current.Profile.Fuel <= 0)
		{
			GuiManager.ShowOKMessage2("Not Enough", "You don't have enough fuel", "OK", null, "Generic/dialogues/pr_manager", "OKmessageButton", false);
			return;
		}
		
		// The expiry is computed separately for the server offer and for the local message, so the
		// two can differ by a few milliseconds.
		WizardExtender.OfferClanGift(WizardManager.Current, ClanGui.Instanse.myClanId, new Wizard.Gift(){Fuel = 1}, DateTime.UtcNow.AddHours(2));
		gameObject.SetActive(false);
		ClanGui.Instanse.AddClanMessage(ClanGui.Instanse.myClanId, new Wizard.Gift(){Fuel = 1}, null, DateTime.UtcNow.AddHours(2), Wizard.RequestType.OfferClanGift);
	}
	
	void onOfferNosClicked (Action sender, object data)
	{
		if(WizardManager.Current.Profile.Nitro <= 0)
		{
			GuiManager.ShowOKMessage2("Not Enough", "You don't have enough nos", "OK", null, "Generic/dialogues/pr_manager", "OKmessageButton", false);

			return;
		}
		
		WizardExtender.OfferClanGift(WizardManager.Current, ClanGui.Instanse.myClanId, new Wizard.Gift(){Nos = 1}, DateTime.UtcNow.AddHours(2));
		gameObject.SetActive(false);
		ClanGui.Instanse.AddClanMessage(ClanGui.Instanse.myClanId, new Wizard.Gift(){Nos = 1}, null, DateTime.UtcNow.AddHours(2), Wizard.RequestType.OfferClanGift);
	}
	
		
}
