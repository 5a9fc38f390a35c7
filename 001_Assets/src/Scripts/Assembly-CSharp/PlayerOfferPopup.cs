/*
 * Offers things to a clan member chosen through Member: a car as a gift or a rental through
 * ClanGui's car selection, a driver through its driver selection, or one unit of fuel or nos as a
 * private gift that expires two hours later. Fuel and nos offers need at least one unit in the
 * profile; otherwise an OK message is shown and nothing is sent.
 */
using System;
using System.Linq;
using LorleMex;
using UnityEngine;

public class PlayerOfferPopup : MonoBehaviour
{
	Wizard.ClanMemberReply member;
	public UILabelDynamic playerNameLabel;
	public Action offerCarButton;
	public Action offerDriverButton;
	public Action offerFuelButton;
	public Action offerNosButton;

	public Wizard.ClanMemberReply Member
	{
		get{return member;}
		set
		{
			// Member must be set before the buttons are used, because each offer reads the
			// member's nickname or name.
			member = value;
			if(playerNameLabel != null)
				playerNameLabel.TextKey = member.nickname;
		}
	}

	void Start()
	{
		offerCarButton.OnClicked += onOfferCarClicked;
		offerDriverButton.OnClicked += onOfferDriverClicked;
		offerFuelButton.OnClicked += onOfferFuelClicked;
		offerNosButton.OnClicked += onOfferNosClicked;
	}

	void onOfferCarClicked (Action sender, object data)
	{
		// The car offer opens a dialog whose buttons lead to onGiftCarClicked, onRentCarClicked or
		// onCancel.
		GuiManager.ShowOfferMessage("You now offer this as :","DELIVERY GUY", "Generic/dialogues/character_01",
			"Gift this to " + member.nickname, "Gift it", onGiftCarClicked, "Rent this to " + member.nickname, "Rent it", onRentCarClicked, "*Rent works only for single event.", "Cancel", onCancel);
	}

	void onGiftCarClicked (Action sender, object data)
	{
		// A gift is chosen from the garage's GiftingCars and a rental from all its Cars. Either
		// choice closes this popup and destroys the root object of the dialog that sent the click.
		ClanGui.Instanse.ShowCarsSelection(true, true, member, WizardManager.Current.Profile.Garage.GiftingCars.ToList(), true);
		gameObject.SetActive(false);
		Destroy(sender.transform.root.gameObject);
	}

	void onRentCarClicked (Action sender, object data)
	{
		ClanGui.Instanse.ShowCarsSelection(true, false, member, WizardManager.Current.Profile.Garage.Cars.ToList(), false);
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
		ClanGui.Instanse.ShowDriversSelection(true, member, WizardManager.Current.Profile.Garage.Drivers.ToList());
		gameObject.SetActive(false);
	}

	void onOfferFuelClicked (Action sender, object data)
	{
		if(WizardManager.Current.Profile.Fuel <= 0)
		{
			GuiManager.ShowOKMessage2("Not Enough", "You don't have enough fuel", "OK", null, "Generic/dialogues/pr_manager", "OKmessageButton", false);
			return;
		}
		offerGift(new Wizard.Gift(){Fuel = 1});
	}

	void onOfferNosClicked (Action sender, object data)
	{
		if(WizardManager.Current.Profile.Nitro <= 0)
		{
			GuiManager.ShowOKMessage2("Not Enough", "You don't have enough nos", "OK", null, "Generic/dialogues/pr_manager", "OKmessageButton", false);
			return;
		}
		offerGift(new Wizard.Gift(){Nos = 1});
	}

	void offerGift(Wizard.Gift gift)
	{
		// The same expiry is passed to OfferPrivateGift and to the private message entry.
		DateTime expiresAt = DateTime.UtcNow.AddHours(2);
		WizardExtender.OfferPrivateGift(WizardManager.Current, member.name, gift, expiresAt);
		gameObject.SetActive(false);
		ClanGui.Instanse.AddPrivateMessage(member.name, gift, null, expiresAt, Wizard.RequestType.OfferPrivateGift);
	}
}
