/*
 * Builds a selectable driver list from the profile garage by cloning a hidden template once per
 * driver, optionally filtered by category. It also builds one page marker per driver. Start wires
 * the close button and subscribes to the profile's events. Buying a driver rebuilds the whole
 * list, and a driver level change toggles that driver's particle children. Clicking either a
 * driver entry or a page marker assigns that driver to the primary car through WizardManager and
 * then destroys this panel. OnDestroy removes the subscriptions unless the application is
 * quitting.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Profile_MyDrivers : MonoBehaviour
{
	
	public GameObject driverRoot;
	public GameObject driverDummy;
	public UIGridSelected driversGrid;
	public GameObject dummyPage;
	public float pageOffset = 0.4f;
	/// <summary>
	/// Overwritten with the profile's primary car in onClickDriver just before use, so a value set
	/// in the inspector is not kept.
	/// </summary>
	public int insertToCar = 0;
	
	/// <summary>
	/// Compared with each page index in BuildPages to decide which marker shows its "page" child
	/// rather than "page_d".
	/// </summary>
	public int selected;
	/// <summary>
	/// Empty means every driver is listed. Otherwise only drivers whose category contains this text
	/// are shown, and the text also becomes the key of the "category" label.
	/// </summary>
	public string onlyCategory=string.Empty;
	
	private List <GameObject> pages = new List <GameObject> ();
	public MyTeam teamPanel = null;

	private LorleMex.ProfileV0.Market.Item lastSelectedItem;

	private int driverIndex;
	
	public Action closeButton; 
	public Action addDriver;
	
	/// <summary>
	/// Indexed by position in Garage.Drivers and sized count + 1. Slots of drivers skipped by the
	/// category filter stay null.
	/// </summary>
	private driver_gui [] gamesObj;

	
	void Start ()
	{
		var profile = WizardManager.Current.Profile;
		
		dummyPage.SetActive (false);

		closeButton.Data = this;
		closeButton.OnClicked += onClose;

		createDriverList ();
		
		// These handlers must be removed in OnDestroy, because the profile outlives this panel.
		profile.OnDriverLevelChanged += onDriverLevelChanged;
		profile.OnBuyDriver += onBuyDriver;

		UILabelDynamic cat = utiles.findChildByName <UILabelDynamic>(this.gameObject, "category");
		if (cat && !string.IsNullOrEmpty(onlyCategory))
		{
			cat.TextKey = onlyCategory;
		}
	}

	void OnDestroy ()
	{
		if (!WizardManager.ApplicationIsQuiting)
		{
			WizardManager.Current.Profile.OnDriverLevelChanged -= onDriverLevelChanged;
			WizardManager.Current.Profile.OnBuyDriver -= onBuyDriver;
		}
	}


	public void Show ()
	{
		if (!gameObject.activeSelf)
		{
			gameObject.SetActive (true);	
		}
	}
	
	public void Hide ()
	{
		// Destroys rather than deactivates the panel, so Show cannot bring this instance back.
		GameObject.Destroy (gameObject);
	}
	
	private void onBuyDriver (object data)
	{
		createDriverList ();
	}

	private void onDriverLevelChanged (object data)
	{
		int inx = (int)data;

		// Turns the driver's "Particle System" children off and back on within one call; the event
		// data is the driver's index in Garage.Drivers.
		utiles.enableChildrenByName(gamesObj[inx].transform, false, "Particle System");
		utiles.enableChildrenByName(gamesObj[inx].transform, true, "Particle System");
	}
	
	
	public void onClose (Action self, object data)
	{
		Hide ();
	}

	public void BuildPages ()
	{
		for (int inx = 0; inx < pages.Count; inx++)
		{
			// Old markers are destroyed immediately, not at the end of the frame, so they do not
			// coexist with the new ones.
			DestroyImmediate (pages [inx],true);
		}

		pages.Clear ();

		int count = WizardManager.Current.Profile.Garage.Drivers.Count;
		// Centres the row on the template: with 4 drivers and offset 0.4, positions run from start
		// − 0.8 in steps of 0.4 (−0.8, −0.4, 0, +0.4).
		float x = dummyPage.transform.localPosition.x - pageOffset * count * 0.5f;

		for (int inx = 0; inx < count; inx++)
		{

			GameObject temp = (GameObject) Instantiate (dummyPage);
			temp.transform.parent = dummyPage.transform.parent;
			temp.SetActive(true);
			temp.transform.localScale = dummyPage.transform.localScale;
			
			Vector3 newPos = dummyPage.transform.localPosition;
			newPos.y = x;
			temp.transform.localPosition = newPos;
			x += pageOffset;
			pages.Add (temp);
			
			Action action = temp.GetComponent <Action> ();
			// Each marker carries its driver index, which OnPageClick passes on to onClickDriver.
			action.Data = inx;
			action.OnClicked += OnPageClick;
			
			GameObject active = utiles.findChildByName (temp, "page");
			GameObject deactive = utiles.findChildByName (temp, "page_d");
			
			if (selected == inx)
			{
				active.SetActive (true);
				deactive.SetActive (false);
			}
			else
			{
				active.SetActive (false);
				deactive.SetActive (true);
			}
		}
	}
	
	private void OnPageClick (Action self, object data)
	{
		int index = (int)data;
		
		Profile_MyDrivers vehicleInfo = (Profile_MyDrivers) FindObjectOfType (typeof (Profile_MyDrivers));
		vehicleInfo.unselectCurrentPage ();
		vehicleInfo.selectCurrentPage ();
		
		onClickDriver (self, index);

		
	}
	
	private void unselectCurrentPage ()
	{
	}
	
	private void selectCurrentPage ()
	{
	}
	
	
	private void createDriverList ()
	{
		// Earlier entries are destroyed first because onBuyDriver calls this method again on a
		// live panel.
		if (gamesObj != null)
		{
			foreach (driver_gui go in gamesObj)
			{
				if (go && go.gameObject)
				{
					Destroy(go.gameObject);
				}
			}	
		}
		
		Vector3 localPos = driverDummy.transform.localPosition;
		Vector3 localScale = driverDummy.transform.localScale;
		
		int count = WizardManager.Current.Profile.Garage.Drivers.Count;
				
		gamesObj = new driver_gui [count + 1];
		
		for (int inx = 0; inx < count; inx++)
		{
			// The upgraded copy is used only for the category filter. The label and icon below
			// read the stored item.
			LorleMex.DriverItemV0 driver = WizardManager.Current.Profile.Garage.Drivers[inx].ToLastVersion();
			
			if (!string.IsNullOrEmpty(onlyCategory) && !driver.category.Contains(onlyCategory))
			{
				continue;
			}

			GameObject go = (GameObject)Instantiate (driverDummy);
			// Names are 1-based; for example, index 0 becomes "driver1".
			go.name = "driver" + (inx + 1);

			go.transform.parent = driverRoot.transform;
			go.transform.localPosition = localPos;
			go.transform.localScale = localScale;
			// Only listed drivers advance the position, so filtered-out drivers leave no gaps:
			// three shown entries sit at y, y + 0.2 and y + 0.4.
			localPos.y = localPos.y + 0.2f;

			Action action = go.GetComponent <Action> ();
			// Data is the index in Garage.Drivers, not the visible row, so filtering does not
			// change which driver gets assigned.
			action.Data = inx;
			action.OnClicked += onClickDriver;

			go.SetActive (true);
			
			driver_gui tmp = go.GetComponent<driver_gui> ();
			
			UITextureDynamic text = tmp.image;
			UILabel cat = tmp.category;
			
			if (inx != count)
			{
				LorleMex.DriverItemV0 driverProfile = WizardManager.Current.Profile.Garage.Drivers[inx];
				
				cat.text = driverProfile.category;
				text.File = driverProfile.GetIcon();
			}
			else
			{
				text.File = "team_creation/driver_blank";
				
				cat.enabled = false;
			}
			
			gamesObj [inx] = tmp;
		}
		
		// Reload is called only after every clone exists.
		driversGrid.selectNearestOnStart = false;
		driversGrid.Reload ();
		driverDummy.SetActive (false);

		BuildPages ();
	}
	
	
	private void onClickDriver (Action self, object data)
	{
        LorleMex.ProfileV0 profile = WizardManager.Current.Profile;
		int index = (int)data;
		
		// Any index past the last driver becomes −1 before it is passed to AssignDriverToCar.
		if (index >= profile.Garage.Drivers.Count)
		{
			index = -1;
		}
		
		insertToCar = WizardManager.Current.Profile.Garage.PrimaryCar;
		
		WizardManager.Current.AssignDriverToCar (index, insertToCar);
		
		Hide ();
	}
	
}
