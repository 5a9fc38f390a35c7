/*
 * Drives the player's profile screen. Each time it is enabled it fills the level, XP, trophy,
 * win/loss, currency and league widgets from the current profile. It also runs two coroutines that
 * count owned drivers and cars per group and compare the car counts against the marketplace to
 * choose badge art. Profile events for name, avatar, country, primary car and Facebook image are
 * subscribed in OnEnable and removed in OnDisable and OnDestroy, so the header follows changes
 * while the screen is active. Button handlers show message dialogs, open another tab or panel, or
 * close the screen and open the marketplace; the badge handler reads the car and market lists that
 * CO_loadCarStats fills during OnEnable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LorleMex;
using UnityEngine;

/// <summary>
/// Expects its public widget fields and the named children looked up below to be present in the
/// scene hierarchy; most lookups are null-checked, but some are used directly.
/// </summary>
public class ProfileGui_Profile : MonoBehaviour
{
	/// <summary>
	/// Tags each badge and driver button with its array position, which the click handlers read
	/// back as data to pick a tier or category, so the order of the inspector arrays decides what
	/// each button means. Awake runs once per instance, so these handlers are added only once,
	/// unlike the ones attached in OnEnable.
	/// </summary>
	private void Awake()
	{
		for (int i = 0; i < this.badges.Length; i++)
		{
			this.badges[i].Data = i;
			this.badges[i].OnClicked += this.onBadgeClicked;
		}
		for (int j = 0; j < this.drivers.Length; j++)
		{
			this.drivers[j].Data = j;
			this.drivers[j].OnClicked += this.onDriverClicked;
		}
	}

	/// <summary>
	/// Collects the garage drivers whose category contains the given text, a substring test rather
	/// than equality. With an empty string every driver matches, since any string contains the
	/// empty string. Returns a new list, empty when nothing matches.
	/// </summary>
	private List<DriverItemV0> getDriversOf(string category)
	{
		List<DriverItemV0> list = new List<DriverItemV0>();
		ProfileV0 profileV = WizardManager.Current.Profile;
		for (int i = 0; i < profileV.Garage.Drivers.Count; i++)
		{
			if (profileV.Garage.Drivers[i].category.Contains(category))
			{
				list.Add(profileV.Garage.Drivers[i]);
			}
		}
		return list;
	}

	/// <summary>
	/// Maps the clicked button's index to a category: 0 Sniper, 1 Wolfpack, 2 Hunter, 3 Venom, 4
	/// Scorpion. Any other index leaves the text empty, and getDriversOf then matches every driver.
	/// </summary>
	private void onDriverClicked(Action self, object data)
	{
		int num = (int)data;
		string text = string.Empty;
		if (num == 0)
		{
			text = "Sniper";
		}
		else if (num == 1)
		{
			text = "Wolfpack";
		}
		else if (num == 2)
		{
			text = "Hunter";
		}
		else if (num == 3)
		{
			text = "Venom";
		}
		else if (num == 4)
		{
			text = "Scorpion";
		}
		List<DriverItemV0> driversOf = this.getDriversOf(text);
		// With no drivers of that category, a two-button dialog offers a purchase: Yes goes to
		// onBuyDriverClicked and No goes to onCancel. The method returns before any driver list is
		// loaded.
		if (driversOf.Count == 0)
		{
			GuiManager.ShowMessageTwoButtons2("No drivers", "You don't have _t" + text + "t_ drivers, Do you want to buy one?", "Yes", "No", new Action.OnClickedHandler(this.onBuyDriverClicked), new Action.OnClickedHandler(this.onCancel), "Generic/dialogues/pr_manager");
			return;
		}
		// Otherwise instantiates the MyDrivers prefab from a Resources folder, limits it to the
		// chosen category and routes its add-driver button to the same purchase flow as the
		// dialog's Yes button. The clone is renamed because Instantiate appends a (Clone) suffix.
		GameObject gameObject = (GameObject)Resources.Load("MyDrivers", typeof(GameObject));
		GameObject gameObject2 = UnityEngine.Object.Instantiate(gameObject) as GameObject;
		gameObject2.name = "MyDrivers";
		Profile_MyDrivers component = gameObject2.GetComponent<Profile_MyDrivers>();
		component.onlyCategory = text;
		component.addDriver.OnClicked += this.onBuyDriverClicked;
	}

	/// <summary>
	/// Shared by the dialog's Yes button and the MyDrivers add button. It destroys the whole
	/// hierarchy the clicked button sits in, found as its transform root, and then reuses
	/// onEmptyDriverClicked to close the profile and open the driver market. Passing nulls works
	/// because that handler ignores its arguments.
	/// </summary>
	private void onBuyDriverClicked(Action self, object data)
	{
		UnityEngine.Object.Destroy(self.transform.root.gameObject);
		this.onEmptyDriverClicked(null, null);
	}

	/// <summary>
	/// Closes the dialog by destroying the root object of the clicked button, with no other effect.
	/// </summary>
	private void onCancel(Action self, object data)
	{
		UnityEngine.Object.Destroy(self.transform.root.gameObject);
	}

	/// <summary>
	/// The badge index picks the collection: 0 to 5 are tiers 1 to 6, 6 is boss cars and 7 is
	/// police cars; other indices do nothing. The lists compared are the ones CO_loadCarStats
	/// filled on the last enable, and the market lists stay null until it has run.
	/// </summary>
	private void onBadgeClicked(Action self, object data)
	{
		int num = (int)data;
		if (num == 0)
		{
			// A tier counts as complete when its distinct owned cars reach the marketplace's
			// regular plus premium cars of that tier. Example: 4 owned against 5 regular and 1
			// premium gives 4 < 6, so the "Buy all" text is shown; 6 or more shows the "Bought"
			// text.
			if (this.tier1Cars.Count < this.market_tier1Cars.Count + this.market_premiumCars1.Count)
			{
				GuiManager.ShowOKMessage2("Tier 1 Badge", "Buy all the cars from tier 1", "OK", null, "Generic/dialogues/pr_manager", "OKmessageButton", false, null);
			}
			else
			{
				GuiManager.ShowOKMessage2("Tier 1 Badge", "Bought all the cars from tier 1", "OK", null, "Generic/dialogues/pr_manager", "OKmessageButton", false, null);
			}
		}
		else if (num == 1)
		{
			if (this.tier2Cars.Count < this.market_tier2Cars.Count + this.market_premiumCars2.Count)
			{
				GuiManager.ShowOKMessage2("Tier 2 Badge", "Buy all the cars from tier 2", "OK", null, "Generic/dialogues/pr_manager", "OKmessageButton", false, null);
			}
			else
			{
				GuiManager.ShowOKMessage2("Tier 2 Badge", "Bought all the cars from tier 2", "OK", null, "Generic/dialogues/pr_manager", "OKmessageButton", false, null);
			}
		}
		else if (num == 2)
		{
			if (this.tier3Cars.Count < this.market_tier3Cars.Count + this.market_premiumCars3.Count)
			{
				GuiManager.ShowOKMessage2("Tier 3 Badge", "Buy all the cars from tier 3", "OK", null, "Generic/dialogues/pr_manager", "OKmessageButton", false, null);
			}
			else
			{
				GuiManager.ShowOKMessage2("Tier 3 Badge", "Bought all the cars from tier 3", "OK", null, "Generic/dialogues/pr_manager", "OKmessageButton", false, null);
			}
		}
		else if (num == 3)
		{
			if (this.tier4Cars.Count < this.market_tier4Cars.Count + this.market_premiumCars4.Count)
			{
				GuiManager.ShowOKMessage2("Tier 4 Badge", "Buy all the cars from tier 4", "OK", null, "Generic/dialogues/pr_manager", "OKmessageButton", false, null);
			}
			else
			{
				GuiManager.ShowOKMessage2("Tier 4 Badge", "Bought all the cars from tier 4", "OK", null, "Generic/dialogues/pr_manager", "OKmessageButton", false, null);
			}
		}
		else if (num == 4)
		{
			if (this.tier5Cars.Count < this.market_tier5Cars.Count + this.market_premiumCars5.Count)
			{
				GuiManager.ShowOKMessage2("Tier 5 Badge", "Buy all the cars from tier 5", "OK", null, "Generic/dialogues/pr_manager", "OKmessageButton", false, null);
			}
			else
			{
				GuiManager.ShowOKMessage2("Tier 5 Badge", "Bought all the cars from tier 5", "OK", null, "Generic/dialogues/pr_manager", "OKmessageButton", false, null);
			}
		}
		else if (num == 5)
		{
			if (this.tier6Cars.Count < this.market_tier6Cars.Count + this.market_premiumCars6.Count)
			{
				GuiManager.ShowOKMessage2("Tier 6 Badge", "Buy all the cars from tier 6", "OK", null, "Generic/dialogues/pr_manager", "OKmessageButton", false, null);
			}
			else
			{
				GuiManager.ShowOKMessage2("Tier 6 Badge", "Bought all the cars from tier 6", "OK", null, "Generic/dialogues/pr_manager", "OKmessageButton", false, null);
			}
		}
		else if (num == 6)
		{
			// Boss and police badges compare only against their own market lists, with no premium
			// part.
			if (this.bossCars.Count < this.market_bossCars.Count)
			{
				GuiManager.ShowOKMessage2("Boss Badge", "Buy all boss cars", "OK", null, "Generic/dialogues/pr_manager", "OKmessageButton", false, null);
			}
			else
			{
				GuiManager.ShowOKMessage2("Boss Badge", "Bought all boss cars", "OK", null, "Generic/dialogues/pr_manager", "OKmessageButton", false, null);
			}
		}
		else if (num == 7)
		{
			if (this.policeCars.Count < this.market_policeCars.Count)
			{
				GuiManager.ShowOKMessage2("Police Badge", "Buy all police cars", "OK", null, "Generic/dialogues/pr_manager", "OKmessageButton", false, null);
			}
			else
			{
				GuiManager.ShowOKMessage2("Police Badge", "Bought all police cars", "OK", null, "Generic/dialogues/pr_manager", "OKmessageButton", false, null);
			}
		}
	}

	private void Start()
	{
	}

	/// <summary>
	/// The quit check keeps WizardManager.Current from being touched during shutdown. These
	/// removals pair with the additions in OnEnable, so each enable/disable cycle leaves one
	/// subscription per handler at most.
	/// </summary>
	private void OnDisable()
	{
		if (!WizardManager.ApplicationIsQuiting)
		{
			WizardManager.Current.Profile.OnNameChanged -= this.onNameChanged;
			WizardManager.Current.Profile.OnAvatarChanged -= this.onAvatarChanged;
			WizardManager.Current.Profile.OnCountryChanged -= this.onCountryChanged;
			WizardManager.Current.Profile.OnPrimaryCarChanged -= this.onSellCar;
			WizardManager.Current.Profile.OnFacebookImageChanged -= this.onFbImageChanged;
		}
	}

	/// <summary>
	/// Rebuilds the whole screen each time it becomes active. StopAllCoroutines first ends any
	/// coroutine still running from an earlier activation, so two runs do not write the same
	/// widgets.
	/// </summary>
	private void OnEnable()
	{
		base.StopAllCoroutines();
		// The edit panel is searched from two levels above this object. If it is not found, the
		// click handler's null check makes the edit button do nothing.
		this.editProfilePanel = utiles.findChildByName<Transform>(base.transform.parent.parent.gameObject, "AnchorCenterEditProfile");
		this.editProfileButton = utiles.findChildByName<Action>(base.gameObject, "editProfileButton");
		this.editProfileButton.Data = this;
		// Removing before adding keeps a single subscription even though OnEnable runs on every
		// activation; the button carries this component as its data.
		this.editProfileButton.OnClicked -= this.onEditProfileButtonClick;
		this.editProfileButton.OnClicked += this.onEditProfileButtonClick;
		// The league border, when present, opens the same edit panel as the edit button.
		Action action = utiles.findChildByName<Action>(base.gameObject, "league_border");
		if (action)
		{
			action.Data = this;
			action.OnClicked -= this.onEditProfileButtonClick;
			action.OnClicked += this.onEditProfileButtonClick;
		}
		// Neither coroutine yields before its end, so StartCoroutine runs both to completion right
		// here. The car and market lists used by onBadgeClicked are therefore filled before
		// OnEnable returns.
		base.StartCoroutine(this.CO_loadDriverStats());
		base.StartCoroutine(this.CO_loadCarStats());
		// Plain additions, balanced by the removals in OnDisable.
		WizardManager.Current.Profile.OnNameChanged += this.onNameChanged;
		WizardManager.Current.Profile.OnAvatarChanged += this.onAvatarChanged;
		WizardManager.Current.Profile.OnCountryChanged += this.onCountryChanged;
		WizardManager.Current.Profile.OnPrimaryCarChanged += this.onSellCar;
		WizardManager.Current.Profile.OnFacebookImageChanged += this.onFbImageChanged;
		int num;
		int num2;
		int num3;
		// The first output goes to the level label, and the second divided by the third sets the
		// XP slider. Example: 250 and 1000 give 0.25. The float casts avoid integer division,
		// which would give 0 whenever the second is below the third.
		GameRules.Calc_Level_SupXP(WizardManager.Current.Profile.XP, out num, out num2, out num3);
		this.levelLabel.TextKey = num.ToString();
		this.supXP.sliderValue = (float)num2 / (float)num3;
		this.trophyLabel.TextKey = WizardManager.Current.Profile.Trophy.ToString();
		this.winsLabel.TextKey = WizardManager.Current.Profile.NumOfWins.ToString();
		this.lossLabel.TextKey = WizardManager.Current.Profile.NumOfLosses.ToString();
		this.goldLabel.TextKey = WizardManager.Current.Profile.Gems.ToString();
		// Money is cast to int before display, which drops any fractional part; 12.9 shows as 12.
		this.moneyLabel.TextKey = ((int)WizardManager.Current.Profile.Money).ToString();
		// When no league matches the profile's league ID, all league widgets keep what they showed
		// before. The trophy range is shown as Min - Max, for example "400 - 799".
		GameRules.Leauge leagueByID = GameRules.GetLeagueByID(WizardManager.Current.Profile.League);
		if (leagueByID != null)
		{
			this.league_rankTexture.File = leagueByID.Icon;
			this.league_trophyLabel.TextKey = leagueByID.Min.ToString() + " - " + leagueByID.Max.ToString();
			this.league_rankLabel.TextKey = leagueByID.Name;
			this.league_border.File = leagueByID.IconBorder;
			this.leagueNextTexture.File = leagueByID.NextIcon;
			this.leagueNextRankLabel.TextKey = leagueByID.NextName;
			this.leagueNextTrophyLabel.TextKey = leagueByID.NextRange;
			// A click on the league icon opens the league tab, and the handler is reattached with
			// remove-then-add like the others.
			Action component = this.league_rankTexture.gameObject.GetComponent<Action>();
			if (component)
			{
				component.OnClicked -= this.onLeagueRankClicked;
				component.OnClicked += this.onLeagueRankClicked;
			}
		}
		// The profile events fire only on later changes, so the handlers are called once here to
		// show the current name, avatar and flag.
		this.onNameChanged();
		this.onAvatarChanged();
		this.onCountryChanged();
	}

	/// <summary>
	/// Repeats OnDisable's removals. With ordinary delegate-backed events, removing a handler that
	/// is not attached does nothing, so running this after OnDisable changes nothing.
	/// </summary>
	private void OnDestroy()
	{
		if (!WizardManager.ApplicationIsQuiting)
		{
			WizardManager.Current.Profile.OnNameChanged -= this.onNameChanged;
			WizardManager.Current.Profile.OnAvatarChanged -= this.onAvatarChanged;
			WizardManager.Current.Profile.OnCountryChanged -= this.onCountryChanged;
			WizardManager.Current.Profile.OnPrimaryCarChanged -= this.onSellCar;
			WizardManager.Current.Profile.OnFacebookImageChanged -= this.onFbImageChanged;
		}
	}

	/// <summary>
	/// Passes the fixed key "facebook" to WizardManager.SetPhotoPath; no widget on this screen is
	/// updated here.
	/// </summary>
	private void onFbImageChanged()
	{
		WizardManager.Current.SetPhotoPath("facebook");
	}

	/// <summary>
	/// Finds the first active ProfileGui in the scene and asks it to show LeagueTab; if there is
	/// none, the click is ignored.
	/// </summary>
	private void onLeagueRankClicked(Action self, object data)
	{
		ProfileGui profileGui = UnityEngine.Object.FindObjectOfType(typeof(ProfileGui)) as ProfileGui;
		if (profileGui)
		{
			profileGui.OpenTab("LeagueTab");
		}
	}

	/// <summary>
	/// Shows the edit panel found in OnEnable, or does nothing when it was not found.
	/// </summary>
	private void onEditProfileButtonClick(Action self, object data)
	{
		if (this.editProfilePanel != null)
		{
			this.editProfilePanel.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Builds one row per garage driver plus trailing "add driver" slots by cloning the driverDummy
	/// child, spreading the work over frames. The grid's camera is disabled while rows are built
	/// and enabled again at the end.
	/// </summary>
	private IEnumerator createDriverList()
	{
		Camera ccCamera = utiles.findChildByName<Camera>(this.driverRoot.parent.gameObject, "camera");
		if (ccCamera != null)
		{
			ccCamera.enabled = false;
		}
		GameObject driverDummy = utiles.findChildByName<Transform>(base.gameObject, "driverDummy").gameObject;
		Vector3 pos = driverDummy.transform.localPosition;
		Vector3 scale = driverDummy.transform.localScale;
		int count = WizardManager.Current.Profile.Garage.Drivers.Count;
		GridScroll gs = this.driverRoot.parent.gameObject.GetComponent<GridScroll>();
		// Padding is 3 slots when the parent has no GridScroll. Otherwise it adds enough slots to
		// fill the visible area, or 1 if the drivers already fill it. Example: onScreenItems 5
		// with 2 drivers gives 3 empty slots and 5 rows; with 7 drivers it gives 1 slot and 8
		// rows.
		int extraDriver = 3;
		if (gs)
		{
			if (count < gs.onScreenItems)
			{
				extraDriver = gs.onScreenItems - count;
			}
			else
			{
				extraDriver = 1;
			}
		}
		bool shouldReloadObjects = false;
		// Clones are cached in driver_gamesObj and reused while that array is long enough. Only
		// when it is missing or too short is a new array made and every row cloned again. A reused
		// array can be longer than needed, and rows past count + extraDriver are not touched.
		if (this.driver_gamesObj == null || this.driver_gamesObj.Length < count + extraDriver)
		{
			this.driver_gamesObj = new GameObject[count + extraDriver];
			shouldReloadObjects = true;
		}
		for (int i = 0; i < count + extraDriver; i++)
		{
			GameObject driver;
			if (shouldReloadObjects)
			{
				// Each clone starts at the dummy's position, shifted 0.2 further along x per row,
				// and gets its index as click data. The UITable reposition after the loop sets the
				// final layout.
				driver = (GameObject)UnityEngine.Object.Instantiate(driverDummy);
				driver.name = "driver" + (i + 1);
				driver.transform.parent = this.driverRoot.transform;
				driver.transform.localPosition = pos;
				driver.transform.localScale = scale;
				pos.x += 0.2f;
				Action a = driver.GetComponent<Action>();
				a.Data = i;
				driver.SetActive(true);
				UIPanel pan = driver.GetComponent<UIPanel>();
				if (pan)
				{
					UnityEngine.Object.DestroyObject(pan);
				}
				this.driver_gamesObj[i] = driver;
			}
			else
			{
				driver = this.driver_gamesObj[i];
			}
			UITextureDynamic face = utiles.findChildByName<UITextureDynamic>(driver, "face");
			UILabel category = utiles.findChildByName<UILabel>(driver, "category");
			UILabel cpilabel = utiles.findChildByName<UILabel>(driver, "CPI_lable");
			UILabel levellabel = utiles.findChildByName<UILabel>(driver, "level");
			// Rows below count show a real driver. Its marketplace item is looked up by category,
			// underscore and level, so category Sniper at level 3 gives key "Sniper_3"; if no item
			// matches, the CPI shows N/A.
			if (i < count)
			{
				DriverItemV0 item = WizardManager.Current.Profile.Garage.Drivers[i];
				LorleMex.ProfileV0.Market.Item mm = WizardManager.Current.Profile.MarketPlace.GetItem(item.category + "_" + item.level.ToString());
				category.text = item.category;
				if (mm != null)
				{
					cpilabel.text = mm.CPI.ToString();
				}
				else
				{
					cpilabel.text = "N/A";
				}
				levellabel.text = item.level.ToString();
				face.File = item.GetIcon();
			}
			else
			{
				// Rows at or past count become empty "add driver" slots with placeholder texts.
				// Their click goes to onEmptyDriverClicked, attached with remove-then-add so
				// reused rows keep a single handler.
				driver.name = "z9EmptyDriver";
				face.File = "Driver_UI/add_driver";
				category.text = "N/A";
				cpilabel.text = "N/A";
				levellabel.text = "N/A";
				Action addDriverAction = driver.GetComponent<Action>();
				if (addDriverAction != null)
				{
					addDriverAction.OnClicked -= this.onEmptyDriverClicked;
					addDriverAction.OnClicked += this.onEmptyDriverClicked;
				}
			}
			// Yields after every row, so a list of n rows takes at least n frames to build.
			yield return new WaitForEndOfFrame();
		}
		// Lays out the table, then hides the dummy so it does not appear as an extra row. It tells
		// the scroller the item count and has the selection grid reload its children before the
		// camera is turned back on.
		driverDummy.transform.parent.gameObject.GetComponent<UITable>().Reposition();
		driverDummy.SetActive(false);
		this.driverRoot.parent.gameObject.GetComponent<GridScroll>().totalItems = count + extraDriver;
		utiles.findChildByName<UIGridSelected>(this.driverRoot.parent.gameObject, "camera").ReloadSortedChilds();
		if (ccCamera != null)
		{
			ccCamera.enabled = true;
		}
		yield break;
	}

	private IEnumerator createRankList()
	{
		yield break;
	}

	/// <summary>
	/// Counts the garage drivers per kind and writes the counts into info labels found by name
	/// under this object, skipping any label that is missing. It also sends clicks on the buy
	/// button to onEmptyDriverClicked. It never yields before its end, so it runs inside OnEnable's
	/// StartCoroutine call.
	/// </summary>
	private IEnumerator CO_loadDriverStats()
	{
		UILabelDynamic driver_Total_infoLabel = utiles.findChildByName<UILabelDynamic>(base.transform, "driver_Total_infoLabel");
		UILabelDynamic driver_Sniper_infoLabel = utiles.findChildByName<UILabelDynamic>(base.transform, "driver_Sniper_infoLabel");
		UILabelDynamic driver_Hunter_infoLabel = utiles.findChildByName<UILabelDynamic>(base.transform, "driver_Hunter_infoLabel");
		UILabelDynamic driver_Snake_infoLabel = utiles.findChildByName<UILabelDynamic>(base.transform, "driver_Snake_infoLabel");
		UILabelDynamic driver_Bullet_infoLabel = utiles.findChildByName<UILabelDynamic>(base.transform, "driver_Bullet_infoLabel");
		UILabelDynamic driver_Wolfpack_infoLabel = utiles.findChildByName<UILabelDynamic>(base.transform, "driver_Wolfpack_infoLabel");
		Action driver_btn_buy = utiles.findChildByName<Action>(base.transform, "driver_btn_buy");
		if (driver_btn_buy != null)
		{
			driver_btn_buy.OnClicked -= this.onEmptyDriverClicked;
			driver_btn_buy.OnClicked += this.onEmptyDriverClicked;
		}
		List<DriverItemV0> sniperDrivers = new List<DriverItemV0>();
		List<DriverItemV0> hunterDrivers = new List<DriverItemV0>();
		List<DriverItemV0> bulletDrivers = new List<DriverItemV0>();
		List<DriverItemV0> wolfpackDrivers = new List<DriverItemV0>();
		List<DriverItemV0> snakeDrivers = new List<DriverItemV0>();
		// Classifies each driver by the key of its latest version, using the first matching name
		// in the order Sniper, Hunter, Wolfpack, Scorpion, Venom. A key containing two of these
		// counts only under the first, and a key with none counts only in the total. The bullet
		// and snake lists hold the Scorpion and Venom drivers.
		for (int i = 0; i < WizardManager.Current.Profile.Garage.Drivers.Count; i++)
		{
			DriverItemV0 _driver = WizardManager.Current.Profile.Garage.Drivers[i];
			if (_driver.ToLastVersion().key.Contains("Sniper"))
			{
				sniperDrivers.Add(_driver);
			}
			else if (_driver.ToLastVersion().key.Contains("Hunter"))
			{
				hunterDrivers.Add(_driver);
			}
			else if (_driver.ToLastVersion().key.Contains("Wolfpack"))
			{
				wolfpackDrivers.Add(_driver);
			}
			else if (_driver.ToLastVersion().key.Contains("Scorpion"))
			{
				bulletDrivers.Add(_driver);
			}
			else if (_driver.ToLastVersion().key.Contains("Venom"))
			{
				snakeDrivers.Add(_driver);
			}
		}
		if (driver_Total_infoLabel != null)
		{
			// The total uses the full driver count, so it can be larger than the sum of the five
			// kinds.
			driver_Total_infoLabel.TextKey = "Total_s : " + WizardManager.Current.Profile.Garage.Drivers.Count.ToString() + "s_";
		}
		if (driver_Sniper_infoLabel != null)
		{
			driver_Sniper_infoLabel.TextKey = "Sniper_s : " + sniperDrivers.Count.ToString() + "s_";
		}
		if (driver_Hunter_infoLabel != null)
		{
			driver_Hunter_infoLabel.TextKey = "Hunter_s : " + hunterDrivers.Count.ToString() + "s_";
		}
		if (driver_Wolfpack_infoLabel != null)
		{
			driver_Wolfpack_infoLabel.TextKey = "Wolfpack_s : " + wolfpackDrivers.Count.ToString() + "s_";
		}
		if (driver_Snake_infoLabel != null)
		{
			driver_Snake_infoLabel.TextKey = "Venom_s : " + snakeDrivers.Count.ToString() + "s_";
		}
		if (driver_Bullet_infoLabel != null)
		{
			driver_Bullet_infoLabel.TextKey = "Scorpion_s : " + bulletDrivers.Count.ToString() + "s_";
		}
		yield break;
	}

	/// <summary>
	/// Sorts the garage cars into tier and special lists, fetches the matching marketplace lists,
	/// and shows "owned / available" per group with locked or unlocked badge icons. The lists are
	/// fields so onBadgeClicked can reuse them later. Each icon is the child named icon beside its
	/// label and is looked up only when the label exists.
	/// </summary>
	private IEnumerator CO_loadCarStats()
	{
		UILabelDynamic car_Total_infoLabel = utiles.findChildByName<UILabelDynamic>(base.transform, "car_Total_infoLabel");
		UILabelDynamic car_Police_infoLabel = utiles.findChildByName<UILabelDynamic>(base.transform, "car_Police_infoLabel");
		UILabelDynamic car_Boss_infoLabel = utiles.findChildByName<UILabelDynamic>(base.transform, "car_Boss_infoLabel");
		UILabelDynamic car_Tier1_infoLabel = utiles.findChildByName<UILabelDynamic>(base.transform, "car_Tier1_infoLabel");
		UILabelDynamic car_Tier2_infoLabel = utiles.findChildByName<UILabelDynamic>(base.transform, "car_Tier2_infoLabel");
		UILabelDynamic car_Tier3_infoLabel = utiles.findChildByName<UILabelDynamic>(base.transform, "car_Tier3_infoLabel");
		UILabelDynamic car_Tier4_infoLabel = utiles.findChildByName<UILabelDynamic>(base.transform, "car_Tier4_infoLabel");
		UILabelDynamic car_Tier5_infoLabel = utiles.findChildByName<UILabelDynamic>(base.transform, "car_Tier5_infoLabel");
		UILabelDynamic car_Tier6_infoLabel = utiles.findChildByName<UILabelDynamic>(base.transform, "car_Tier6_infoLabel");
		UITextureDynamic car_Boss_infoTexture = null;
		UITextureDynamic car_Police_infoTexture = null;
		UITextureDynamic car_Tier1_infoTexture = null;
		UITextureDynamic car_Tier2_infoTexture = null;
		UITextureDynamic car_Tier3_infoTexture = null;
		UITextureDynamic car_Tier4_infoTexture = null;
		UITextureDynamic car_Tier5_infoTexture = null;
		UITextureDynamic car_Tier6_infoTexture = null;
		if (car_Boss_infoLabel != null)
		{
			car_Boss_infoTexture = utiles.findChildByName<UITextureDynamic>(car_Boss_infoLabel.transform.parent, "icon");
		}
		if (car_Police_infoLabel != null)
		{
			car_Police_infoTexture = utiles.findChildByName<UITextureDynamic>(car_Police_infoLabel.transform.parent, "icon");
		}
		if (car_Tier1_infoLabel != null)
		{
			car_Tier1_infoTexture = utiles.findChildByName<UITextureDynamic>(car_Tier1_infoLabel.transform.parent, "icon");
		}
		if (car_Tier2_infoLabel != null)
		{
			car_Tier2_infoTexture = utiles.findChildByName<UITextureDynamic>(car_Tier2_infoLabel.transform.parent, "icon");
		}
		if (car_Tier3_infoLabel != null)
		{
			car_Tier3_infoTexture = utiles.findChildByName<UITextureDynamic>(car_Tier3_infoLabel.transform.parent, "icon");
		}
		if (car_Tier4_infoLabel != null)
		{
			car_Tier4_infoTexture = utiles.findChildByName<UITextureDynamic>(car_Tier4_infoLabel.transform.parent, "icon");
		}
		if (car_Tier5_infoLabel != null)
		{
			car_Tier5_infoTexture = utiles.findChildByName<UITextureDynamic>(car_Tier5_infoLabel.transform.parent, "icon");
		}
		if (car_Tier6_infoLabel != null)
		{
			car_Tier6_infoTexture = utiles.findChildByName<UITextureDynamic>(car_Tier6_infoLabel.transform.parent, "icon");
		}
		Action car_btn_buy = utiles.findChildByName<Action>(base.transform, "car_btn_buy");
		if (car_btn_buy != null)
		{
			car_btn_buy.OnClicked -= this.onEmptyCarClicked;
			car_btn_buy.OnClicked += this.onEmptyCarClicked;
		}
		// The lists are cleared first because OnEnable runs this on every activation; otherwise
		// the counts would grow each time.
		this.premiumCars.Clear();
		this.policeCars.Clear();
		this.bossCars.Clear();
		this.tier1Cars.Clear();
		this.tier2Cars.Clear();
		this.tier3Cars.Clear();
		this.tier4Cars.Clear();
		this.tier5Cars.Clear();
		this.tier6Cars.Clear();
		// Each car joins at most one tier list, chosen by RequireHood + 1: RequireHood 0 is tier 1
		// and 5 is tier 6, and other values join no tier. Within a list, cars with the same
		// latest-version key are kept once, so two copies of one model count as one owned car.
		for (int i = 0; i < WizardManager.Current.Profile.Garage.Cars.Count; i++)
		{
			Car _car = WizardManager.Current.Profile.Garage.Cars[i];
			if (_car.ToLastVersion().RequireHood + 1 == 1)
			{
				bool alreadyExist = false;
				foreach (Car searchCar in this.tier1Cars)
				{
					if (_car.ToLastVersion().Key == searchCar.ToLastVersion().Key)
					{
						alreadyExist = true;
						break;
					}
				}
				if (!alreadyExist)
				{
					this.tier1Cars.Add(_car);
				}
			}
			else if (_car.ToLastVersion().RequireHood + 1 == 2)
			{
				bool alreadyExist = false;
				foreach (Car searchCar2 in this.tier2Cars)
				{
					if (_car.ToLastVersion().Key == searchCar2.ToLastVersion().Key)
					{
						alreadyExist = true;
						break;
					}
				}
				if (!alreadyExist)
				{
					this.tier2Cars.Add(_car);
				}
			}
			else if (_car.ToLastVersion().RequireHood + 1 == 3)
			{
				bool alreadyExist = false;
				foreach (Car searchCar3 in this.tier3Cars)
				{
					if (_car.ToLastVersion().Key == searchCar3.ToLastVersion().Key)
					{
						alreadyExist = true;
						break;
					}
				}
				if (!alreadyExist)
				{
					this.tier3Cars.Add(_car);
				}
			}
			else if (_car.ToLastVersion().RequireHood + 1 == 4)
			{
				bool alreadyExist = false;
				foreach (Car searchCar4 in this.tier4Cars)
				{
					if (_car.ToLastVersion().Key == searchCar4.ToLastVersion().Key)
					{
						alreadyExist = true;
						break;
					}
				}
				if (!alreadyExist)
				{
					this.tier4Cars.Add(_car);
				}
			}
			else if (_car.ToLastVersion().RequireHood + 1 == 5)
			{
				bool alreadyExist = false;
				foreach (Car searchCar5 in this.tier5Cars)
				{
					if (_car.ToLastVersion().Key == searchCar5.ToLastVersion().Key)
					{
						alreadyExist = true;
						break;
					}
				}
				if (!alreadyExist)
				{
					this.tier5Cars.Add(_car);
				}
			}
			else if (_car.ToLastVersion().RequireHood + 1 == 6)
			{
				bool alreadyExist = false;
				foreach (Car searchCar6 in this.tier6Cars)
				{
					if (_car.ToLastVersion().Key == searchCar6.ToLastVersion().Key)
					{
						alreadyExist = true;
						break;
					}
				}
				if (!alreadyExist)
				{
					this.tier6Cars.Add(_car);
				}
			}
			// The key checks are exclusive and tried in the order Premium_, Police_, Boss_. A car
			// placed in one of these lists still counts in its tier list as well.
			if (_car.ToLastVersion().Key.Contains("Premium_"))
			{
				bool alreadyExist = false;
				foreach (Car searchCar7 in this.premiumCars)
				{
					if (_car.ToLastVersion().Key == searchCar7.ToLastVersion().Key)
					{
						alreadyExist = true;
						break;
					}
				}
				if (!alreadyExist)
				{
					this.premiumCars.Add(_car);
				}
			}
			else if (_car.ToLastVersion().Key.Contains("Police_"))
			{
				bool alreadyExist = false;
				foreach (Car searchCar8 in this.policeCars)
				{
					if (_car.ToLastVersion().Key == searchCar8.ToLastVersion().Key)
					{
						alreadyExist = true;
						break;
					}
				}
				if (!alreadyExist)
				{
					this.policeCars.Add(_car);
				}
			}
			else if (_car.ToLastVersion().Key.Contains("Boss_"))
			{
				bool alreadyExist = false;
				foreach (Car searchCar9 in this.bossCars)
				{
					if (_car.ToLastVersion().Key == searchCar9.ToLastVersion().Key)
					{
						alreadyExist = true;
						break;
					}
				}
				if (!alreadyExist)
				{
					this.bossCars.Add(_car);
				}
			}
		}
		// A tier's target is its regular marketplace cars plus its premium cars, while the boss
		// and police targets are their own lists only.
		this.market_tier1Cars = WizardManager.Current.Profile.MarketPlace.GetCarsFromTier(1);
		this.market_tier2Cars = WizardManager.Current.Profile.MarketPlace.GetCarsFromTier(2);
		this.market_tier3Cars = WizardManager.Current.Profile.MarketPlace.GetCarsFromTier(3);
		this.market_tier4Cars = WizardManager.Current.Profile.MarketPlace.GetCarsFromTier(4);
		this.market_tier5Cars = WizardManager.Current.Profile.MarketPlace.GetCarsFromTier(5);
		this.market_tier6Cars = WizardManager.Current.Profile.MarketPlace.GetCarsFromTier(6);
		this.market_policeCars = WizardManager.Current.Profile.MarketPlace.GetAllPoliceCars();
		this.market_bossCars = WizardManager.Current.Profile.MarketPlace.GetAllBossCars();
		this.market_premiumCars1 = WizardManager.Current.Profile.MarketPlace.GetPremiumCarsOfTier(1);
		this.market_premiumCars2 = WizardManager.Current.Profile.MarketPlace.GetPremiumCarsOfTier(2);
		this.market_premiumCars3 = WizardManager.Current.Profile.MarketPlace.GetPremiumCarsOfTier(3);
		this.market_premiumCars4 = WizardManager.Current.Profile.MarketPlace.GetPremiumCarsOfTier(4);
		this.market_premiumCars5 = WizardManager.Current.Profile.MarketPlace.GetPremiumCarsOfTier(5);
		this.market_premiumCars6 = WizardManager.Current.Profile.MarketPlace.GetPremiumCarsOfTier(6);
		if (car_Total_infoLabel != null)
		{
			// Unlike the per-group labels, the total counts every garage car, including duplicates
			// of one model.
			car_Total_infoLabel.TextKey = "Total_s : " + WizardManager.Current.Profile.Garage.Cars.Count.ToString() + "s_";
		}
		if (car_Boss_infoLabel != null)
		{
			car_Boss_infoLabel.TextKey = this.bossCars.Count.ToString() + " / " + this.market_bossCars.Count.ToString();
		}
		if (car_Police_infoLabel != null)
		{
			car_Police_infoLabel.TextKey = this.policeCars.Count.ToString() + " / " + this.market_policeCars.Count.ToString();
		}
		if (car_Tier1_infoLabel != null)
		{
			// Example: 3 distinct owned tier 1 cars against 8 regular and 2 premium market cars
			// gives "3 / 10".
			car_Tier1_infoLabel.TextKey = this.tier1Cars.Count.ToString() + " / " + (this.market_tier1Cars.Count + this.market_premiumCars1.Count).ToString();
		}
		if (car_Tier2_infoLabel != null)
		{
			car_Tier2_infoLabel.TextKey = this.tier2Cars.Count.ToString() + " / " + (this.market_tier2Cars.Count + this.market_premiumCars2.Count).ToString();
		}
		if (car_Tier3_infoLabel != null)
		{
			car_Tier3_infoLabel.TextKey = this.tier3Cars.Count.ToString() + " / " + (this.market_tier3Cars.Count + this.market_premiumCars3.Count).ToString();
		}
		if (car_Tier4_infoLabel != null)
		{
			car_Tier4_infoLabel.TextKey = this.tier4Cars.Count.ToString() + " / " + (this.market_tier4Cars.Count + this.market_premiumCars4.Count).ToString();
		}
		if (car_Tier5_infoLabel != null)
		{
			car_Tier5_infoLabel.TextKey = this.tier5Cars.Count.ToString() + " / " + (this.market_tier5Cars.Count + this.market_premiumCars5.Count).ToString();
		}
		if (car_Tier6_infoLabel != null)
		{
			car_Tier6_infoLabel.TextKey = this.tier6Cars.Count.ToString() + " / " + (this.market_tier6Cars.Count + this.market_premiumCars6.Count).ToString();
		}
		// An icon stays locked while the owned count is below the target and unlocks once it
		// reaches or passes it. The same comparison drives the messages in onBadgeClicked.
		if (car_Boss_infoTexture != null)
		{
			if (this.bossCars.Count < this.market_bossCars.Count)
			{
				car_Boss_infoTexture.File = "awards/bossbadge_locked";
			}
			else
			{
				car_Boss_infoTexture.File = "awards/bossbadge_unlocked";
			}
		}
		if (car_Police_infoTexture != null)
		{
			if (this.policeCars.Count < this.market_policeCars.Count)
			{
				car_Police_infoTexture.File = "awards/policebadge_locked";
			}
			else
			{
				car_Police_infoTexture.File = "awards/policebadge_unlocked";
			}
		}
		if (car_Tier1_infoTexture != null)
		{
			if (this.tier1Cars.Count < this.market_tier1Cars.Count + this.market_premiumCars1.Count)
			{
				car_Tier1_infoTexture.File = "awards/Tier1_locked";
			}
			else
			{
				car_Tier1_infoTexture.File = "awards/Tier1_unlocked";
			}
		}
		if (car_Tier2_infoTexture != null)
		{
			if (this.tier2Cars.Count < this.market_tier2Cars.Count + this.market_premiumCars2.Count)
			{
				car_Tier2_infoTexture.File = "awards/Tier2_locked";
			}
			else
			{
				car_Tier2_infoTexture.File = "awards/Tier2_unlocked";
			}
		}
		if (car_Tier3_infoTexture != null)
		{
			if (this.tier3Cars.Count < this.market_tier3Cars.Count + this.market_premiumCars3.Count)
			{
				car_Tier3_infoTexture.File = "awards/Tier3_locked";
			}
			else
			{
				car_Tier3_infoTexture.File = "awards/Tier3_unlocked";
			}
		}
		if (car_Tier4_infoTexture != null)
		{
			if (this.tier4Cars.Count < this.market_tier4Cars.Count + this.market_premiumCars4.Count)
			{
				car_Tier4_infoTexture.File = "awards/Tier4_locked";
			}
			else
			{
				car_Tier4_infoTexture.File = "awards/Tier4_unlocked";
			}
		}
		if (car_Tier5_infoTexture != null)
		{
			if (this.tier5Cars.Count < this.market_tier5Cars.Count + this.market_premiumCars5.Count)
			{
				car_Tier5_infoTexture.File = "awards/Tier5_locked";
			}
			else
			{
				car_Tier5_infoTexture.File = "awards/Tier5_unlocked";
			}
		}
		if (car_Tier6_infoTexture != null)
		{
			if (this.tier6Cars.Count < this.market_tier6Cars.Count + this.market_premiumCars6.Count)
			{
				car_Tier6_infoTexture.File = "awards/Tier6_locked";
			}
			else
			{
				car_Tier6_infoTexture.File = "awards/Tier6_unlocked";
			}
		}
		yield break;
	}

	/// <summary>
	/// Builds the car rows the way createDriverList builds driver rows, with the same padding rule,
	/// clone cache and per-frame yields. Each real row is filled from the car's model, total CPI
	/// and image, and empty rows get an "add car" texture.
	/// </summary>
	private IEnumerator createCarsList()
	{
		Camera ccCamera = utiles.findChildByName<Camera>(this.carRoot.parent.gameObject, "camera");
		if (ccCamera != null)
		{
			ccCamera.enabled = false;
		}
		GameObject carDummy = utiles.findChildByName<Transform>(base.gameObject, "carDummy").gameObject;
		Vector3 pos = carDummy.transform.localPosition;
		Vector3 scale = carDummy.transform.localScale;
		int count = WizardManager.Current.Profile.Garage.Cars.Count;
		GridScroll gs = this.carRoot.parent.gameObject.GetComponent<GridScroll>();
		int extraCar = 3;
		if (gs)
		{
			if (count < gs.onScreenItems)
			{
				extraCar = gs.onScreenItems - count;
			}
			else
			{
				extraCar = 1;
			}
		}
		bool shouldReloadObjects = false;
		if (this.car_gamesObj == null || this.car_gamesObj.Length < count + extraCar)
		{
			this.car_gamesObj = new GameObject[count + extraCar];
			shouldReloadObjects = true;
		}
		for (int i = 0; i < count + extraCar; i++)
		{
			GameObject car;
			if (shouldReloadObjects)
			{
				car = (GameObject)UnityEngine.Object.Instantiate(carDummy);
				car.name = "car" + (i + 1);
				car.transform.parent = this.carRoot.transform;
				car.transform.localPosition = pos;
				car.transform.localScale = scale;
				pos.x += 0.2f;
				Action a = car.GetComponent<Action>();
				a.Data = i;
				UIPanel pan = car.GetComponent<UIPanel>();
				if (pan)
				{
					UnityEngine.Object.DestroyObject(pan);
				}
				car.SetActive(true);
				this.car_gamesObj[i] = car;
			}
			else
			{
				car = this.car_gamesObj[i];
			}
			UITextureDynamic cartexture = utiles.findChildByName<UITextureDynamic>(car, "cartexture");
			Renderer carmesh = utiles.findChildByName<Renderer>(car, "carmesh");
			UILabel category = utiles.findChildByName<UILabel>(car, "category");
			UILabel cpilabel = utiles.findChildByName<UILabel>(car, "Car_CPI_1");
			Action Sell = utiles.findChildByName<Action>(car, "Sell");
			// Real rows draw the car through the mesh renderer and hide the flat texture.
			if (i < count)
			{
				CarV0 item = WizardManager.Current.Profile.Garage.Cars[i];
				category.text = item.Model;
				cpilabel.text = item.GetTotalCPI().ToString();
				item.SetCarImageTo(carmesh);
				if (cartexture)
				{
					cartexture.gameObject.SetActive(false);
				}
			}
			else
			{
				// Empty rows hide the mesh, the category label and the sell button, show the
				// add-car texture, and send clicks to onEmptyCarClicked.
				car.name = "z9EmptyCar";
				carmesh.gameObject.SetActive(false);
				if (cartexture)
				{
					cartexture.File = "team_creation/add_car";
				}
				category.enabled = false;
				cpilabel.text = "N/A";
				if (Sell)
				{
					Sell.gameObject.SetActive(false);
				}
				Action addCarAction = car.GetComponent<Action>();
				if (addCarAction != null)
				{
					addCarAction.OnClicked -= this.onEmptyCarClicked;
					addCarAction.OnClicked += this.onEmptyCarClicked;
				}
			}
			yield return new WaitForEndOfFrame();
		}
		// Uses the same finishing steps as the driver list, plus telling the GridScroll that its
		// table animation has finished.
		carDummy.transform.parent.gameObject.GetComponent<UITable>().Reposition();
		carDummy.SetActive(false);
		this.carRoot.parent.gameObject.GetComponent<GridScroll>().totalItems = count + extraCar;
		utiles.findChildByName<UIGridSelected>(this.carRoot.parent.gameObject, "camera").ReloadSortedChilds();
		this.carRoot.parent.gameObject.GetComponent<GridScroll>().OnTableAnimationFinished();
		if (ccCamera != null)
		{
			ccCamera.enabled = true;
		}
		yield break;
	}

	/// <summary>
	/// Runs on OnPrimaryCarChanged. When HandleSellOnClicked has recorded a row, it hides that
	/// row's Sell button and clears the marker; otherwise it does nothing. Rows are found by the
	/// name createCarsList gives them, the index plus one, so index 2 is "car3".
	/// </summary>
	private void onSellCar()
	{
		if (this.lastSellCar != -1)
		{
			Transform carRoot = utiles.findChildByName<Transform>(this.carRoot, "car" + (this.lastSellCar + 1));
			GameObject gameObject = carRoot.gameObject;
			if (gameObject != null)
			{
				utiles.findChildByName<Action>(gameObject, "Sell").gameObject.SetActive(false);
			}
			this.lastSellCar = -1;
		}
	}

	/// <summary>
	/// The click data is the row index set by createCarsList; null leaves -1 and only logs. The
	/// index is stored in lastSellCar before PrimaryCar is set, so that onSellCar can find the row
	/// if the primary-car event fires. The index is then passed to the main GUI's sell handler.
	/// </summary>
	private void HandleSellOnClicked(Action self, object data)
	{
		int num = -1;
		if (data != null)
		{
			num = (int)data;
		}
		if (num != -1)
		{
			this.lastSellCar = num;
			WizardManager.Current.Profile.Garage.PrimaryCar = num;
			TelvabexGUI.MainGui.onSellCarClicked(null, num);
		}
		else
		{
			Debug.Log("No car found -1");
		}
	}

	/// <summary>
	/// Closes the profile by sending DoClose to the object three levels up; with
	/// DontRequireReceiver, no error is raised if nothing there handles it. It then passes
	/// "drivers" to the main GUI's market handler.
	/// </summary>
	private void onEmptyDriverClicked(Action self, object data)
	{
		base.transform.parent.parent.parent.gameObject.SendMessage("DoClose", SendMessageOptions.DontRequireReceiver);
		TelvabexGUI.MainGui.onMarketClicked(null, "drivers");
	}

	/// <summary>
	/// Works like onEmptyDriverClicked but passes "Car" to the market handler.
	/// </summary>
	private void onEmptyCarClicked(Action self, object data)
	{
		base.transform.parent.parent.parent.gameObject.SendMessage("DoClose", SendMessageOptions.DontRequireReceiver);
		TelvabexGUI.MainGui.onMarketClicked(null, "Car");
	}

	private void onClickDriver(Action self, object data)
	{
	}

	/// <summary>
	/// Shows the nickname in the profile_header label when that label exists.
	/// </summary>
	private void onNameChanged()
	{
		UILabelDynamic uilabelDynamic = utiles.findChildByName<UILabelDynamic>(base.gameObject, "profile_header");
		if (uilabelDynamic)
		{
			uilabelDynamic.TextKey = WizardManager.Current.Profile.NickName;
		}
	}

	/// <summary>
	/// Hands the child texture named avatarTexture to the profile's SetPhotoTo, which does the
	/// drawing.
	/// </summary>
	private void onAvatarChanged()
	{
		UITextureDynamic uitextureDynamic = utiles.findChildByName<UITextureDynamic>(base.gameObject, "avatarTexture");
		WizardManager.Current.Profile.SetPhotoTo(uitextureDynamic);
	}

	/// <summary>
	/// Builds the flag art path from the country code, so code "US" gives "Flags/flag_US".
	/// </summary>
	private void onCountryChanged()
	{
		UITextureDynamic uitextureDynamic = utiles.findChildByName<UITextureDynamic>(base.gameObject, "flagTexture");
		if (uitextureDynamic != null)
		{
			uitextureDynamic.File = "Flags/flag_" + WizardManager.Current.Profile.CountryCode;
		}
	}

	public int selected;

	/// <summary>
	/// Parent of the cloned driver rows. Its own parent is expected to hold the GridScroll and a
	/// child named camera, both used by createDriverList.
	/// </summary>
	public Transform driverRoot;

	/// <summary>
	/// Same role as driverRoot for the car rows; onSellCar also searches it for rows named car1,
	/// car2 and so on.
	/// </summary>
	public Transform carRoot;

	public Transform rankRoot;

	public UISlider supXP;

	public UILabelDynamic trophyLabel;

	public UILabelDynamic levelLabel;

	public UILabelDynamic winsLabel;

	public UILabelDynamic lossLabel;

	public UILabelDynamic goldLabel;

	public UILabelDynamic moneyLabel;

	/// <summary>
	/// Found in OnEnable; when it is null, the edit button does nothing.
	/// </summary>
	private Transform editProfilePanel;

	private Action editProfileButton;

	public UITextureDynamic league_rankTexture;

	public UILabelDynamic league_rankLabel;

	public UILabelDynamic league_trophyLabel;

	public UITextureDynamic leagueNextTexture;

	public UILabelDynamic leagueNextRankLabel;

	public UILabelDynamic leagueNextTrophyLabel;

	public UITextureDynamic league_border;

	/// <summary>
	/// Driver category buttons. The array position is the index onDriverClicked maps to a category,
	/// so entries 0 to 4 must follow Sniper, Wolfpack, Hunter, Venom, Scorpion.
	/// </summary>
	public Action[] drivers;

	/// <summary>
	/// Badge buttons indexed as onBadgeClicked reads them: 0 to 5 are tiers 1 to 6, 6 is boss and 7
	/// is police.
	/// </summary>
	public Action[] badges;

	/// <summary>
	/// Cached driver row clones that createDriverList reuses while the array is long enough.
	/// </summary>
	private GameObject[] driver_gamesObj;

	/// <summary>
	/// Cached car row clones, handled like driver_gamesObj by createCarsList.
	/// </summary>
	private GameObject[] car_gamesObj;

	/// <summary>
	/// Owned cars per group, each list holding at most one car per latest-version key; rebuilt by
	/// CO_loadCarStats.
	/// </summary>
	private List<Car> premiumCars = new List<Car>();

	private List<Car> policeCars = new List<Car>();

	private List<Car> bossCars = new List<Car>();

	private List<Car> tier1Cars = new List<Car>();

	private List<Car> tier2Cars = new List<Car>();

	private List<Car> tier3Cars = new List<Car>();

	private List<Car> tier4Cars = new List<Car>();

	private List<Car> tier5Cars = new List<Car>();

	private List<Car> tier6Cars = new List<Car>();

	/// <summary>
	/// Marketplace items per group, replaced by CO_loadCarStats and null until it first runs.
	/// </summary>
	private List<LorleMex.ProfileV0.Market.Item> market_tier1Cars;

	private List<LorleMex.ProfileV0.Market.Item> market_tier2Cars;

	private List<LorleMex.ProfileV0.Market.Item> market_tier3Cars;

	private List<LorleMex.ProfileV0.Market.Item> market_tier4Cars;

	private List<LorleMex.ProfileV0.Market.Item> market_tier5Cars;

	private List<LorleMex.ProfileV0.Market.Item> market_tier6Cars;

	private List<LorleMex.ProfileV0.Market.Item> market_policeCars;

	private List<LorleMex.ProfileV0.Market.Item> market_bossCars;

	private List<LorleMex.ProfileV0.Market.Item> market_premiumCars1;

	private List<LorleMex.ProfileV0.Market.Item> market_premiumCars2;

	private List<LorleMex.ProfileV0.Market.Item> market_premiumCars3;

	private List<LorleMex.ProfileV0.Market.Item> market_premiumCars4;

	private List<LorleMex.ProfileV0.Market.Item> market_premiumCars5;

	private List<LorleMex.ProfileV0.Market.Item> market_premiumCars6;

	/// <summary>
	/// Row index of the car whose sale is pending, or -1 when there is none.
	/// </summary>
	private int lastSellCar = -1;
}
