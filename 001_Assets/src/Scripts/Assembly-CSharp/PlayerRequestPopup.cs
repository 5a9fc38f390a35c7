/*
 * A popup for asking one clan member for a car, a driver, fuel or Nos. Member must be set before
 * any request, since every handler reads its nickname or name. A car request opens an offer dialog
 * whose gift and rent choices lead to the car selection. A driver request opens the driver
 * selection. Fuel and Nos are sent at once as a one-unit private gift. Every request hides the
 * popup.
 */
using System;
using LorleMex;
using UnityEngine;

public class PlayerRequestPopup : MonoBehaviour
{
	Wizard.ClanMemberReply member;
	public UILabelDynamic playerNameLabel;
	public Action requestCarButton;
	public Action requestDriverButton;
	public Action requestFuelButton;
	public Action requestNosButton;

	public Wizard.ClanMemberReply Member
	{
		get{return member;}
		set
		{
			member = value;
			// The label is optional; without it the member is only stored.
			if(playerNameLabel != null)
				playerNameLabel.TextKey = member.nickname;
		}
	}

	void Start()
	{
		requestCarButton.OnClicked += onRequestCarClicked;
		requestDriverButton.OnClicked += onRequestDriverClicked;
		requestFuelButton.OnClicked += onRequestFuelClicked;
		requestNosButton.OnClicked += onRequestNosClicked;
	}

	void onRequestCarClicked(Action sender, object data)
	{
		GuiManager.ShowOfferMessage("You now request this as :", "DELIVERY GUY", "Generic/dialogues/character_01",
			"Request gift from " + member.nickname, "Gift", onGiftCarClicked,
			"Request rent from " + member.nickname, "Rent", onRentCarClicked,
			"*Rent works only for single event.", "Cancel", onCancel);
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Gift and rent differ only in the second flag passed to ShowCarsSelection. The dialog is
	/// closed by destroying the root object of the clicked button.
	/// </summary>
	void onGiftCarClicked(Action sender, object data)
	{
		int lvl = WizardManager.Current.Profile.GetLastUnlockedHood();
		ClanGui.Instanse.ShowCarsSelection(false, true, member, null, false, lvl);
		Destroy(sender.transform.root.gameObject);
	}

	void onRentCarClicked(Action sender, object data)
	{
		int lvl = WizardManager.Current.Profile.GetLastUnlockedHood();
		ClanGui.Instanse.ShowCarsSelection(false, false, member, null, false, lvl);
		Destroy(sender.transform.root.gameObject);
	}

	void onCancel(Action sender, object data)
	{
		Destroy(sender.transform.root.gameObject);
	}

	void onRequestDriverClicked(Action sender, object data)
	{
		ClanGui.Instanse.ShowDriversSelection(false, member, null);
		gameObject.SetActive(false);
	}

	void onRequestFuelClicked(Action sender, object data)
	{
		requestGift(new Wizard.Gift() { CarItemPrdID = string.Empty, Fuel = 1 });
	}

	void onRequestNosClicked(Action sender, object data)
	{
		requestGift(new Wizard.Gift() { CarItemPrdID = string.Empty, Nos = 1 });
	}

	void requestGift(Wizard.Gift gift)
	{
		// One expiry time, two hours from now in UTC, goes both to the server request and to the
		// local message, so the two agree.
		DateTime expiresAt = DateTime.UtcNow.AddHours(2);
		WizardExtender.RequestPrivateGift(WizardManager.Current, member.name, gift, expiresAt);
		gameObject.SetActive(false);
		ClanGui.Instanse.AddPrivateMessage(member.name, gift, null, expiresAt, Wizard.RequestType.RequestPrivateGift);
	}
}
