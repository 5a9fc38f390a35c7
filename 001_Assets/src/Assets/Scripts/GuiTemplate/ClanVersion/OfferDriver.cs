/*
 * Panel for choosing a driver to rent out or to ask for, sent to the clan or to one member. It
 * follows OfferCar's scheme, but drivers are only rented and there is no hood filter.
 */
using System;
using System.Collections.Generic;
using LorleMex;
using UnityEngine;
using static LorleMex.Wizard;

public class OfferDriver : MonoBehaviour
{
	public UIDraggableRoot driversList;
	public Action closeButton;

	public bool IsRequest;
	public ClanMemberReply Member;

	void Start()
	{
		foreach (UIDragRoot item in driversList.GuiItems)
		{
			// Click handlers are attached once, to the list items that exist at Start.
			item.GetComponent<Action>().OnClicked += onDriverClicked;
		}

		if (closeButton != null)
			closeButton.OnClicked += onCloseClicked;
	}

	public void FillWith(List<DriverItemV0> drivers)
	{
		driversList.Items = drivers;
	}

	public void FillWithAllDrivers()
	{
		List<DriverItemV0> list = new List<DriverItemV0>();
		// FillWithAllDrivers lists each of the marketplace's unique drivers.
		foreach (ProfileV0.Market.Item item in WizardManager.Current.Profile.MarketPlace.GetAllUniqueDrivers())
		{
			list.Add((DriverItemV0)item.Data);
		}
		driversList.Items = list;
	}

	void onDriverClicked(Action self, object data)
	{
		DriverItemV0 driver = self.GetComponent<ClanProfileDriverGui>().driver;
		if (driver == null)
			return;

		DateTime expiresAt = DateTime.UtcNow.AddHours(2);
		// The rent carries only the driver's snapshot, so the message built below has a null gift.
		Rent rent = new Rent() { Driver = driver.GetSnapshot() };
		RequestType type;

		// With no Member the rent goes to the clan in myClanId; otherwise it goes privately to
		// Member.name. Both paths add a matching local message.
		if (Member == null)
		{
			int clanId = ClanGui.Instanse.myClanId;
			if (IsRequest)
			{
				WizardExtender.RequestClanRent(WizardManager.Current, clanId, rent, expiresAt);
				type = RequestType.RequestClanRent;
			}
			else
			{
				WizardExtender.OfferClanRent(WizardManager.Current, clanId, rent, expiresAt);
				type = RequestType.OfferClanRent;
			}
			ClanGui.Instanse.AddClanMessage(clanId, null, rent, expiresAt, type);
		}
		else
		{
			if (IsRequest)
			{
				WizardExtender.RequestPrivateRent(WizardManager.Current, Member.name, rent, expiresAt);
				type = RequestType.RequestPrivateRent;
			}
			else
			{
				WizardExtender.OfferPrivateRent(WizardManager.Current, Member.name, rent, expiresAt);
				type = RequestType.OfferPrivateRent;
			}
			ClanGui.Instanse.AddPrivateMessage(Member.name, null, rent, expiresAt, type);
		}

		// The panel hides after sending.
		gameObject.SetActive(false);
	}

	void onCloseClicked(Action self, object data)
	{
		gameObject.SetActive(false);
	}
}
