/*
 * Panel for choosing a car to gift or rent, to the clan or to one member. The caller sets
 * IsGifting, IsRequest, Member and showAddButton before showing it. Together these pick one of
 * eight WizardExtender calls and the RequestType of the message added to ClanGui. FillWith or
 * FillWithAllCars fill the list, filtered by hood. A car click sends and hides the panel, and the
 * add button hands over to ClanGui's BuyGiftingCar.
 */
using System;
using System.Collections.Generic;
using LorleMex;
using UnityEngine;
using static LorleMex.Wizard;

public class OfferCar : MonoBehaviour
{
	public UIDraggableRoot carsList;
	public Action addButton;
	public Action closeButton;

	public bool IsGifting;
	public bool IsRequest;
	public bool showAddButton;
	public ClanMemberReply Member;

	void Start()
	{
		// Click handlers are attached once, to the list items that exist at Start.
		foreach (UIDragRoot item in carsList.GuiItems)
		{
			item.GetComponent<Action>().OnClicked += onCarClicked;
		}

		if (addButton != null)
			addButton.OnClicked += onAddClicked;
		if (closeButton != null)
			closeButton.OnClicked += onCloseClicked;
	}

	void OnEnable()
	{
		// The add button's visibility is refreshed on every enable, so showAddButton must be set
		// before the panel is activated.
		if (addButton != null)
			addButton.gameObject.SetActive(showAddButton);
	}

	public void FillWith(List<CarV0> cars, int hood)
	{
		List<CarV0> list = new List<CarV0>();
		foreach (CarV0 car in cars)
		{
			// A negative hood turns filtering off; hood 2 keeps cars with RequireHood 0 to 2.
			if (hood < 0 || car.RequireHood <= hood)
				list.Add(car);
		}
		carsList.Items = list;
	}

	public void FillWithAllCars(int hood)
	{
		ProfileV0.Market market = WizardManager.Current.Profile.MarketPlace;
		List<CarV0> list = new List<CarV0>();
		foreach (ProfileV0.Market.Item item in market.GetAllItemsByCategory(ProfileV0.Market.Category.Car))
		{
			// Market levels sit one above hoods: an item at Level 3 passes for hood 2, because 3 -
			// 1 = 2.
			if (hood < 0 || item.Level - 1 <= hood)
				list.Add((CarV0)item.Data);
		}
		carsList.Items = list;
	}

	void onCarClicked(Action self, object data)
	{
		CarV0 car = self.GetComponent<ClanProfileCarGui>().car;
		if (car == null)
			return;

		ProfileV0 profile = WizardManager.Current.Profile;
		// Every offer or request expires two hours (UTC) after the click.
		DateTime expiresAt = DateTime.UtcNow.AddHours(2);
		Gift gift = null;
		Rent rent = null;
		RequestType type;

		// A gift carries only the car's key. A rent carries the car's snapshot for this profile,
		// plus the CarV0 itself only for offers.
		if (IsGifting)
			gift = new Gift() { CarItemPrdID = car.Key };
		else
			rent = new Rent() { Car = car.GetSnapshot(profile), CarV0 = IsRequest ? null : car };

		// With no Member the message goes to the clan in ClanGui's myClanId; otherwise it goes
		// privately to Member.name.
		if (Member == null)
		{
			int clanId = ClanGui.Instanse.myClanId;
			if (IsRequest)
			{
				if (IsGifting)
					WizardExtender.RequestClanGift(WizardManager.Current, clanId, gift, expiresAt);
				else
					WizardExtender.RequestClanRent(WizardManager.Current, clanId, rent, expiresAt);
				type = IsGifting ? RequestType.RequestClanGift : RequestType.RequestClanRent;
			}
			else
			{
				if (IsGifting)
					WizardExtender.OfferClanGift(WizardManager.Current, clanId, gift, expiresAt);
				else
					WizardExtender.OfferClanRent(WizardManager.Current, clanId, rent, expiresAt);
				type = IsGifting ? RequestType.OfferClanGift : RequestType.OfferClanRent;
			}
			// The same gift or rent and expiry are added to the local clan messages; one of gift
			// and rent is always null.
			ClanGui.Instanse.AddClanMessage(clanId, gift, rent, expiresAt, type);
		}
		else
		{
			if (IsRequest)
			{
				if (IsGifting)
					WizardExtender.RequestPrivateGift(WizardManager.Current, Member.name, gift, expiresAt);
				else
					WizardExtender.RequestPrivateRent(WizardManager.Current, Member.name, rent, expiresAt);
				type = IsGifting ? RequestType.RequestPrivateGift : RequestType.RequestPrivateRent;
			}
			else
			{
				if (IsGifting)
					WizardExtender.OfferPrivateGift(WizardManager.Current, Member.name, gift, expiresAt);
				else
					WizardExtender.OfferPrivateRent(WizardManager.Current, Member.name, rent, expiresAt);
				type = IsGifting ? RequestType.OfferPrivateGift : RequestType.OfferPrivateRent;
			}
			ClanGui.Instanse.AddPrivateMessage(Member.name, gift, rent, expiresAt, type);
		}

		gameObject.SetActive(false);
	}

	void onAddClicked(Action self, object data)
	{
		// The member and the inventory flag are passed to the gifting shop before it is filled,
		// and then this panel hides.
		BuyGiftingCar buy = ClanGui.Instanse.buyGiftingCar;
		buy.Member = Member;
		buy.ShowInventry = true;
		buy.gameObject.SetActive(true);
		buy.FillWithGiftingCars();
		gameObject.SetActive(false);
	}

	void onCloseClicked(Action self, object data)
	{
		gameObject.SetActive(false);
	}
}
