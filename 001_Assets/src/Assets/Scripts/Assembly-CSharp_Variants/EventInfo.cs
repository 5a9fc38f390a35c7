/*
 * Drives one day cell of a calendar and fills the event detail panel that all cells share. Setup
 * takes the day's events, sorts them by priority and draws up to MaxEventsPerDay status dots. For
 * today's cell it also picks an event and calls OnClick. OnClick moves the panel's button handlers
 * from the previously clicked cell (the static lastClickedEvent) to this one. It then fills the
 * title, rewards, restriction and countdown for the event at currEventIndex. Next, previous and
 * page clicks change currEventIndex and redraw through OnClick, while Enter and Deny act on that
 * same index and write the appointment back through WizardManager.
 */
using UnityEngine;
using System.Collections.Generic;
using LorleMex;
using CalendarEvent = LorleMex.ProfileV0.CalendarEvent;
using Appointment = LorleMex.ProfileV0.Appointment;

public class EventInfo : MonoBehaviour {

	public UITable Dots;
	public UILabel Date;
	public UITextureDynamic EventHigligher;
	public UITextureDynamic TodayHigligher;
	public UITextureDynamic EventIcon;
	/// <summary>
	/// Page tabs, one per event slot. Setup replaces this array with the one it is given, and
	/// currEventIndex indexes into it.
	/// </summary>
	public GameObject[] Pages;

	/// <summary>
	/// The day's events in descending priority order once Setup has run. It stays null until then,
	/// and the click handlers index it with currEventIndex.
	/// </summary>
	private List<CalendarEvent> Events;

	public EventDetail eventDetail;
	public GameObject   NoEventGUI;

	/// <summary>
	/// Cap on dots drawn per day and on how far the Next button can advance currEventIndex. It is
	/// static, so it applies to every cell.
	/// </summary>
	public static int MaxEventsPerDay = 3;
	/// <summary>
	/// Index into Events of the event the detail panel shows. It is kept between clicks and changed
	/// by the next, previous and page handlers.
	/// </summary>
	public int currEventIndex = 0;

	/// <summary>
	/// Event ID to preselect on today's cell. Setup consumes it and clears it to empty after a
	/// match, so later Setup calls fall back to index 0.
	/// </summary>
	public static string SelectedEventID;

	/// <summary>
	/// Market item from the most recent restriction lookup in OnEnterButtonClicked. LoadMarket
	/// reads it to open the matching market tab.
	/// </summary>
	private ProfileV0.Market.Item marketRestrictionItem;

	void Awake()
	{
		// The collider stays off until Setup runs, so an empty cell cannot be clicked.
		gameObject.collider.enabled = false;
		(EventHigligher).gameObject.SetActive(false);
		(TodayHigligher).gameObject.SetActive(false);
		(EventIcon).gameObject.SetActive(false);
		Events = null;
	}

	// Use this for initialization
	void Start () 
	{	
	}
	
	void OnDestroy()
	{
	}
	
	public void Setup(List<CalendarEvent> events, System.DateTime date, GameObject[] pages)
	{
		// A null list becomes empty, so the Count checks below and in OnClick never see null.
		Events = events ?? new List<CalendarEvent>();
		Pages = pages;
		Date.text = date.Day.ToString();
		(Date).gameObject.SetActive(true);
		gameObject.collider.enabled = true;

		if(Events != null && Events.Count > 0)
		{
			// Sorting first means the dots, the pages and currEventIndex all follow priority
			// order.
			Events = SortByPriority(Events);
			EventIcon.File = "pda_screens/dummy_event";
			(EventIcon).gameObject.SetActive(true);

			for(int i = 0; i < Events.Count; i++)
			{
				if(i >= MaxEventsPerDay)
					break;

				// The dot prefab is loaded from Resources once per dot and then cloned.
				GameObject dot = Resources.Load("dot") as GameObject;
				GameObject go = Instantiate(dot) as GameObject;

				// Setting transform.parent keeps the world transform and rewrites the local
				// values, so the two lines below reset the position and restore the prefab's
				// scale.
				go.transform.parent = Dots.transform;
				go.transform.localPosition = Vector3.zero;
				go.transform.localScale = new Vector3(dot.transform.localScale.x, dot.transform.localScale.y, dot.transform.localScale.z);

				Dots.Reposition();

				// Each dot starts red and turns green only when a scheduled appointment exists for
				// the event and has been played.
				go.GetComponent<UITextureDynamic>().File = "InGame_gui/Drag_mode/red_dot";

				Appointment app = WizardManager.Current.Profile.GetScheduledAppointment(Events[i].ID);

				if(app != null && app.Played == true)
				{
					go.GetComponent<UITextureDynamic>().File = "InGame_gui/Drag_mode/green_dot";
				}

				pages[i].gameObject.SetActive(true);
			}
			Dots.Reposition();
		}
		
		// Only the cell for the current UTC date gets the today highlight and opens its detail
		// panel without a click.
		if(date.Date.Date == System.DateTime.UtcNow.Date)
		{
			TodayHigligher.gameObject.SetActive(true);

			if(string.IsNullOrEmpty(SelectedEventID))
			{
				currEventIndex = 0;
			}
			else
			{
				// If SelectedEventID matches no event, currEventIndex keeps whatever value it
				// already had.
				for(int i = 0; i < Events.Count; i++)
				{
					if(Events[i].ID.Equals(SelectedEventID))
					{
						currEventIndex = i;
						SelectedEventID = string.Empty;
						break;
					}
				}
			}

			if(currEventIndex < Pages.Length)
			{
				Select(Pages[currEventIndex]);
			}
		
			OnClick();
		}
	}

	/// <summary>
	/// Builds the detail panel for Events[currEventIndex]. It is called for today's cell from Setup
	/// and again after every navigation or Enter action.
	/// </summary>
	private void OnClick()
	{
		foreach(GameObject go in eventDetail.Rewards)
		{
			go.SetActive(false);
		}
		
		eventDetail.NextButton.gameObject.SetActive(false);
		eventDetail.PreviousButton.gameObject.SetActive(false);
		
		eventDetail.RestrictionIcon.gameObject.SetActive(false);

		// Handlers come off the previously clicked cell before this cell's are added. Each shared
		// button therefore calls into one cell only. When that cell is this one, the subscription
		// does not stack.
		if(lastClickedEvent != null)
		{
			eventDetail.DenyButton.OnClicked -= new Action.OnClickedHandler(lastClickedEvent.OnDenyButtonClicked);
			eventDetail.EnterButton.OnClicked -= new Action.OnClickedHandler(lastClickedEvent.OnEnterButtonClicked);
			
			eventDetail.NextButton.OnClicked -= new Action.OnClickedHandler(lastClickedEvent.OnNextButtonClicked);
			eventDetail.PreviousButton.OnClicked -= new Action.OnClickedHandler(lastClickedEvent.OnPreviousButtonClicked);
		}

		eventDetail.DenyButton.OnClicked += new Action.OnClickedHandler(OnDenyButtonClicked);
		eventDetail.EnterButton.OnClicked += new Action.OnClickedHandler(OnEnterButtonClicked);
		
		eventDetail.NextButton.OnClicked += new Action.OnClickedHandler(OnNextButtonClicked);
		eventDetail.PreviousButton.OnClicked += new Action.OnClickedHandler(OnPreviousButtonClicked);

		if(Events.Count == 0)
		{
			//no events
			eventDetail.gameObject.SetActive(false);
			// The own highlight is switched on and then off again when no cell was clicked before.
			// When another cell was last clicked, that cell's highlight goes off instead.
			EventHigligher.gameObject.SetActive(true);

			if(lastClickedEvent != null)
			{
				lastClickedEvent.EventHigligher.gameObject.SetActive(false);
			}
			else
			{
				EventHigligher.gameObject.SetActive(false);
			}
			lastClickedEvent = this;

			NoEventGUI.SetActive(true);
			return;
		}
		else
		{
			NoEventGUI.SetActive(false);
		}

		foreach(GameObject go in Pages)
		{
			go.SetActive(false);
		}

		// Only pages that have an event are shown. Their button target is pointed at this cell, so
		// page messages reach this component.
		for(int i = 0; i < Events.Count && i < Pages.Length; i++)
		{
			Pages[i].SetActive(true);
			Pages[i].GetComponent<UIButtonMessageParam>().target = gameObject;
		}

		ProfileV0 profile = WizardManager.Current.Profile;

		if(currEventIndex < Events.Count)
		{
			CalendarEvent calEvent = Events[currEventIndex];
			Appointment app = profile.GetScheduledAppointment(calEvent.ID);
			// With no scheduled appointment for the event, the method stops here and the
			// next/previous buttons stay hidden.
			if(app == null)
				return;

			// The " X " placeholder becomes the restriction item's name, or the raw restriction
			// key when no item matches. The text is wrapped in _t and t_ markers. Message itself
			// is overwritten, so later calls no longer find the placeholder.
			if(calEvent.Message.Contains(" X "))
            {
				// Create a item for this name

				ProfileV0.Market.Item item = WizardManager.Current.Profile.MarketPlace.GetItem(app.Restrictions[0]);

				if(item != null)
				{
					 calEvent.Message = calEvent.Message.Replace(" X ", " _t" + item.Name + "t_ ");
                            
				}
				else 
				{
					calEvent.Message = calEvent.Message.Replace(" X ", " _t" + app.Restrictions[0] + "t_ ");
				}
            }
          
            eventDetail.AgentLabel.text = calEvent.Message;

			// The first garage in the last unlocked area that matches a branch supplies the Action
			// name. A Sponsor garage matches only AppointmentEvent1, a Mystery garage matches only
			// AppointmentEvent40, and any CalendarEvent garage matches every event.
			int hood = profile.GetLastUnlockedHood();
			for(int jj = 0; jj < profile.Areas[hood].Garages.Count; jj ++)
			{
				if( profile.Areas[hood].Garages[jj].Type == GameMode.Sponsor 
				   && calEvent.ID == ProfileV0.AppointmentsType.AppointmentEvent1.ToString())
				{
					calEvent.Action = profile.Areas[hood].Garages[jj].Games[0].Name;
					break;
				}
				else if ( profile.Areas[hood].Garages[jj].Type == GameMode.Mystery
				         && calEvent.ID == ProfileV0.AppointmentsType.AppointmentEvent40.ToString())
				{
					calEvent.Action = profile.Areas[hood].Garages[jj].Games[0].Name;
					break;
				}
				else if(profile.Areas[hood].Garages[jj].Type == GameMode.CalendarEvent)
				{
					calEvent.Action = profile.Areas[hood].Garages[jj].Games[0].Name;
					break;
				}
			}

			if(calEvent.GP != null)
			{
				// The game is randomized at most once per event. This happens only while its
				// appointment of the same type is still open, and the randomized flag stops repeat
				// clicks from rerolling it.
				if( calEvent.randomized == false
				   && calEvent.ID == app.Type.ToString()
				   && app.Played == false
				   && app.Denied == false)
				{
					calEvent.randomized = true;
					calEvent.GP.RandomizeGameProperty();
				}
				eventDetail.Title.text = profile.GetReadableSceneName(calEvent.GP.Scene);
				eventDetail.EventImage.File = string.Format("CareerGarage/preview/{0}", calEvent.GP.Scene);
				utiles.findChildByName<UILabel>(eventDetail.EnterButton.gameObject, "label").text = "Enter";
			}
			else
			{
				eventDetail.Title.text = calEvent.Action;
			}

			// Factors come from substrings anywhere in SpecialRewards. Each comma-separated piece
			// then fills one reward slot. For example, "Double XP,Triple Money" shows an XP icon
			// with x2 in slot 0 and a money icon with x3 in slot 1.
			int xpFactor = 1;
			int cashFactor = 1;
			string[] ss = calEvent.SpecialRewards.Split(',');
			if(calEvent.SpecialRewards.Contains("Double XP"))
				xpFactor = 2;
			else if(calEvent.SpecialRewards.Contains("Triple XP"))
				xpFactor = 3;

			if(calEvent.SpecialRewards.Contains("Double Money"))
				cashFactor = 2;
			else if(calEvent.SpecialRewards.Contains("Triple Money"))
				cashFactor = 3;

			for(int k = 0; k < ss.Length && k < eventDetail.Rewards.Length; k++)
			{
				if(ss[k].ToString().Contains("Double XP") || ss[k].ToString().Contains("Triple XP"))
				{
					utiles.findChildByName<UITextureDynamic>(eventDetail.Rewards[k], "icon").File = "Generic/Xp";
				    utiles.findChildByName<UILabel>(eventDetail.Rewards[k], "label").text = "x" + xpFactor.ToString();
				}
				else if(ss[k].ToString().Contains("Double Money") || ss[k].ToString().Contains("Triple Money"))
				{
					utiles.findChildByName<UITextureDynamic>(eventDetail.Rewards[k], "icon").File = "Generic/money_icon";
					utiles.findChildByName<UILabel>(eventDetail.Rewards[k], "label").text = "x" + cashFactor.ToString();
				}

				// A piece that names neither XP nor money still switches its slot on, without
				// changing the icon or label it already has.
				eventDetail.Rewards[k].SetActive(true);
			}

			eventDetail.Restriction.text = "None";
			// Only the first restriction is shown. Car items use their key as the icon, and driver
			// items use their driver category.
			if(app.Restrictions != null && app.Restrictions.Count > 0)
			{
				ProfileV0.Market.Item item = WizardManager.Current.Profile.MarketPlace.GetItem(app.Restrictions[0]);

				if(item != null)
				{
					eventDetail.Restriction.text = item.Name;
					eventDetail.RestrictionIcon.gameObject.SetActive(true);

					if(item.Category.Equals(ProfileV0.Market.Category.Car))
					{
						eventDetail.RestrictionIcon.File = item.Key;
						eventDetail.RestrictionIcon.ChangeWidthToAspectRatio();
					}
					else if(item.Category.Equals(ProfileV0.Market.Category.Driver))
					{
						eventDetail.RestrictionIcon.File = (item.Data as DriverItemV0).category;
						eventDetail.RestrictionIcon.ChangeWidthToAspectRatio();
					}
				}
				else
				{
					eventDetail.Restriction.text = app.Restrictions[0];
				}
			}

			eventDetail.DenyButton.gameObject.SetActive(false);
			eventDetail.EnterButton.gameObject.SetActive(false);

			// TS is positive when the appointment's CreatedAt lies in the future. For example, a
			// CreatedAt 2 days and 5 hours ahead shows "2D 5H".
			System.TimeSpan TS = app.CreatedAt.Subtract(System.DateTime.UtcNow);
			// Enter and Deny are offered only when CreatedAt falls on today's UTC date. Other
			// dates show a countdown or an expired message.
			if(app.CreatedAt.Date == System.DateTime.UtcNow.Date)
			{
				eventDetail.DenyButton.gameObject.SetActive(true);
				eventDetail.EnterButton.gameObject.SetActive(true);

				eventDetail.EventCountDown.text = "Enter to accept this challenge!";
			}
			else if(TS.Ticks > 0)
			{
				eventDetail.EventCountDown.text = "Event Time Left ( "+TS.Days.ToString()+"D "+TS.Hours.ToString()+"H "+TS.Minutes.ToString()+"M )";
			}
			else
			{
				eventDetail.EventCountDown.text = "Event has Expired!";
			}


            // The detail panel is switched back on after a 0.01-second delay.
            Invoke("EnableEventDetail", 0.01f);

            if (app.Played == true || app.Denied == true)
            {
                eventDetail.gameObject.SetActive(false);
                eventDetail.DenyButton.gameObject.SetActive(false);
                eventDetail.EnterButton.gameObject.SetActive(false);
                eventDetail.EventCountDown.text = "You've completed this event";

                if (app.Denied == true)
                {
                    eventDetail.EventCountDown.text = "You've denied this event";
                }
            }
            else if (calEvent.GP == null)
            {
                // The Enter label is the first word of Action, so "Buy car" gives "Buy". Any
                // Action containing "PurchaseGold" shows "Gold" instead.
                string[] ss1 = calEvent.Action.Split(' ');
               	utiles.findChildByName<UILabel>(eventDetail.EnterButton.gameObject, "label").text = ss1[0];

				if(calEvent.Action.Contains("PurchaseGold"))
				{
					utiles.findChildByName<UILabel>(eventDetail.EnterButton.gameObject, "label").text = "Gold";
				}
                eventDetail.EventCountDown.text = calEvent.Action + " to accomplish this task";
            }

            EventHigligher.gameObject.SetActive(true);

			if(lastClickedEvent != null)
			{
				lastClickedEvent.EventHigligher.gameObject.SetActive(false);
			}
			else
			{
				EventHigligher.gameObject.SetActive(false);
			}

			lastClickedEvent = this;
		}

		//change next/prev button state
		if(currEventIndex < MaxEventsPerDay-1 
		   && currEventIndex < Events.Count-1)
		{
			eventDetail.NextButton.gameObject.SetActive(true);
		}

		if(currEventIndex > 0)
		{
			eventDetail.PreviousButton.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Marks the shown event's appointment as denied and saves it through UpdateAppointment along
	/// with its played flag. It then hides both action buttons.
	/// </summary>
	private void OnDenyButtonClicked(Action self, object data)
	{
		CalendarEvent calEvent = Events[currEventIndex];

		Appointment app = WizardManager.Current.Profile.GetScheduledAppointment(calEvent.ID);
		if(app == null)
			return;

		app.Denied = true;

		WizardManager.Current.UpdateAppointment(app.Type, app.Denied, app.Played);

		eventDetail.DenyButton.gameObject.SetActive(false);
		eventDetail.EnterButton.gameObject.SetActive(false);

		eventDetail.EventCountDown.text = "You've denied this event";
	}

	/// <summary>
	/// Runs the restriction checks, then either runs a non-game action and redraws, or sets up the
	/// event's game for TeamVSTeam.
	/// </summary>
	private void OnEnterButtonClicked(Action self, object data)
	{
		CalendarEvent calEvent = Events[currEventIndex];
		
		Appointment app = WizardManager.Current.Profile.GetScheduledAppointment(calEvent.ID);
		ProfileV0 profile = WizardManager.Current.Profile;
		if(app == null)
			return;

		if(app.Restrictions != null && app.Restrictions.Count > 0)
		{
			// Each restriction key other than "None" must be owned when it names a car or driver
			// in the market. Keys with no market item are skipped. The first unowned one opens a
			// dialog offering the market and ends the method.
			foreach(string str in app.Restrictions)
			{
				if(str == "None")
					continue;

				ProfileV0.Market.Item item = profile.MarketPlace.GetItem(str);
				marketRestrictionItem = item;

				if(item == null)
				{
					if(str.Contains("Team"))
					{
						Debug.LogError("fix SetCurrentTeam");
					}
					continue;
				}

				if(item.Category.Equals(ProfileV0.Market.Category.Car))
				{
					CarV0 car = profile.GetCarByKey(str);
					if(car == null)
					{
						GuiManager.ShowMessageTwoButtons("Generic/dialogues/pr_manager", gameObject, "Restriction", "This event requires _t" + item.Name + "t_ car. Click Market to buy", "Cancel", "Market", string.Empty, "LoadMarket", string.Empty);
						return;
					}
				}
				else if (item.Category.Equals(ProfileV0.Market.Category.Driver))
				{
					DriverItemV0 driver = profile.GetDriverByKey(str);
					if(driver == null)
					{
						GuiManager.ShowMessageTwoButtons("Generic/dialogues/pr_manager", gameObject, "Restriction", "This event requires _t" + item.Name + "t_ driver. Click Market to buy", "Cancel", "Market", string.Empty, "LoadMarket", string.Empty);
						return;
					}
				}
			}
		}

		// Set only after every restriction check passes.
		profile.CurrentAppointment = app;

		// Actions are matched by substring in the order written, so the first branch whose text
		// occurs in Action wins.
		if(calEvent.Action.Contains("DailyEvent"))
		{
			Debug.LogError("Dailt event Not setup");
		}
		else if(calEvent.GP == null)
		{
			if(calEvent.Action.Contains("Share"))
			{
				GuiManager.ShowOKMessage(gameObject, calEvent.Action, "Generic/dialogues/pr_manager", calEvent.Message, "Ok", "", "", "");

				app.Played = true;

				WizardManager.Current.UpdateAppointment(app.Type, app.Denied, app.Played);
			}
			else if(calEvent.Action.Contains("SellCar"))
			{
				if(SellCar(calEvent))
				{
					app.Played = true;
					WizardManager.Current.UpdateAppointment(app.Type, app.Denied, app.Played);
					AppointmentSystem.OnAppointmentChanged();
				}
			}
			else if(calEvent.Action.Contains("PurchaseGold"))
			{
				// show gold packages
				TelvabexGUI.MainGui.shopButton.OnClick();
			}
			else if(calEvent.Action.Contains("Revenge"))
			{
				LoadRevenge();
			}
			else if(calEvent.Action.Contains("FindAMatch"))
			{
				Debug.LogError("FindAMatch Not setup");
			}
			else if(calEvent.Action.Contains("Buy car"))
			{
				TelvabexGUI.MainGui.onMarketClicked(null, "Car");
			}
			else if(calEvent.Action.Contains("Buy driver"))
			{
				TelvabexGUI.MainGui.onMarketClicked(null, "drivers");
			}
			else if(calEvent.Action.Contains("Buy team slot"))
			{
			}
			else if(calEvent.Action.Contains("Buy Decore"))
			{
				TelvabexGUI.MainGui.onMarketClicked(null, "GarageDecore");
			}
			else if(calEvent.Action.Contains("Send Challenge"))
			{
				GuiManager.ShowOKMessage(gameObject, calEvent.Action, "Generic/dialogues/pr_manager", calEvent.Message, "Ok", "", "", "");
				app.Played = true;

				WizardManager.Current.UpdateAppointment(app.Type, app.Denied, app.Played);
			}

			// Actions without a game redraw the panel at once so played state and buttons refresh.
			OnClick();
			return;
		}

		if(calEvent.SpecialRewards.Contains("Double XP"))
			calEvent.GP.RewardXPFactor = 2;
		else if(calEvent.SpecialRewards.Contains("Triple XP"))
				calEvent.GP.RewardXPFactor = 3;

		if(calEvent.SpecialRewards.Contains("Double Money"))
			calEvent.GP.RewardCashFactor = 2;
		else if(calEvent.SpecialRewards.Contains("Triple Money"))
				calEvent.GP.RewardCashFactor = 3;

		// A fresh list replaces any earlier one, so only the first restriction of this entry is
		// recorded.
		calEvent.GP.MarketRestriction = new List<string>();

		TeamVSTeam tvst = TeamVSTeam.Create();
		// The opponent tier defaults to the current area plus one, or to the restricted car's
		// RequireHood plus one.
		int rhood = profile.CurrentArea + 1;
		if(app.Restrictions != null && app.Restrictions.Count > 0 && app.Restrictions[0] != "None")
		{
			calEvent.GP.MarketRestriction.Add(app.Restrictions[0]);

			CarV0 car = WizardManager.Current.Profile.GetCarByKey(app.Restrictions[0]);
			if(car != null)
			{
				// A restricted car or driver locks team changes and makes it the only playing car
				// (solo) or driver (crew), using its garage index.
				tvst.LockChangingTeam = true;
				profile.PlayingCars = new List<int>();
				int i = profile.Garage.GetCarIndex(car);
				profile.PlayingCars.Add(i);
				profile.playType = ProfileV0.PlayType.Solo;

				rhood = car.RequireHood + 1;
			}
			else
			{
				DriverItemV0 driver = WizardManager.Current.Profile.GetDriverByKey(app.Restrictions[0]);
				if(driver != null)
				{
					tvst.LockChangingTeam = true;
					profile.PlayingDrivers = new List<int>();
					int i = profile.Garage.GetIndexOfDriver(driver);
					profile.PlayingDrivers.Add(i);
					profile.playType = ProfileV0.PlayType.Crew;
				}
			}
		}

		List<ProfileV0.Market.Item> cars = profile.MarketPlace.GetCarsFromTier(rhood);
		// The integer Random.Range excludes its upper bound, so with 5 cars in the tier the index
		// is 0 to 3.
		ProfileV0.Market.Item carItem = cars[Random.Range(0, cars.Count-1)];
		// The AI opponent always uses the "Sniper_1" driver item with a random car from the tier.
		ProfileV0.Market.Item driverTier = profile.MarketPlace.GetItem("Sniper_1");

		CareerAIInfo aiInfo = new CareerAIInfo
		{
			Car = carItem.Key, 
			Driver = driverTier.Key,
			CarCPI = carItem.CPI,
			DriverCPI = driverTier.CPI,
		};

		calEvent.GP.CareerAI = new List<CareerAIInfo>();
		calEvent.GP.CareerAI.Add(aiInfo);
		calEvent.GP.SetupCareerAI();
		calEvent.GP.Nos.NOSNumberOfCones = 0;

		if(calEvent.GP != null)
		{
			tvst.overrideGame = calEvent.GP;
		}
	}

	/// <summary>
	/// Raises currEventIndex up to MaxEventsPerDay - 1, highlights that page if one exists and
	/// redraws the panel.
	/// </summary>
	private void OnNextButtonClicked(Action self, object data)
	{
		if(currEventIndex < MaxEventsPerDay - 1)
		{
			currEventIndex ++;

			if(currEventIndex < Pages.Length)
			{
				Select(Pages[currEventIndex]);
			}
		}
		
		OnClick();
	}
	
	/// <summary>
	/// Lowers currEventIndex down to 0, highlights that page and redraws the panel.
	/// </summary>
	private void OnPreviousButtonClicked(Action self, object data)
	{
		if(currEventIndex > 0)
		{
			currEventIndex --;

			if(currEventIndex < Pages.Length)
			{
				Select(Pages[currEventIndex]);
			}
		}

		OnClick();
	}

    private void EnableEventDetail()
    {
        eventDetail.gameObject.SetActive(true);
    }

	/// <summary>
	/// Sorts the given list in place by Priority, highest first, and returns that same list. For
	/// example, priorities 1, 5, 3 become 5, 3, 1. List.Sort is not stable, so the order of equal
	/// priorities is not fixed.
	/// </summary>
	private List<CalendarEvent> SortByPriority(List<CalendarEvent> list)
	{
		list.Sort(delegate(CalendarEvent a, CalendarEvent b)
		{
	    	return b.Priority.CompareTo(a.Priority);
		});

		return list;
	}

	/// <summary>
	/// The sell price is the market price raised by the integer before '%' in SpecialRewards. For
	/// example, "20%" with a market price of 1000 gives 1000 + 10 × 20 = 1200. int.Parse throws
	/// when that text is not a whole number. The result is whatever SellItem returns.
	/// </summary>
	private bool SellCar(CalendarEvent calEvent)
	{
		ProfileV0.Market.Item carItem = WizardManager.Current.Profile.MarketPlace.GetItem(calEvent.Restrictions[0]);

		if(carItem == null)
			return false;

		string[] str = calEvent.SpecialRewards.Split('%');
		int percent = int.Parse(str[0].ToString().Trim());
		double price = carItem.MarketPrice;
		price += (price/100f) * percent;
		carItem.SellPrice = price;

		return WizardManager.Current.SellItem(carItem.Key, System.DateTime.UtcNow);
	}

	/// <summary>
	/// This is shared by every cell. It records whose handlers are attached to the detail panel and
	/// whose highlight is on.
	/// </summary>
	public static EventInfo lastClickedEvent = null;

	/// <summary>
	/// Locks team changes and hands the current event's game to TeamVSTeam, without the restriction
	/// and AI setup done in OnEnterButtonClicked.
	/// </summary>
	private void SelectTeam()
	{
		TeamVSTeam tvst = TeamVSTeam.Create();
		tvst.LockChangingTeam = true;
		CalendarEvent calEvent = Events[currEventIndex];
		tvst.overrideGame = calEvent.GP;
	}

	/// <summary>
	/// Uses the item stored by the last restriction check to open the car or driver market tab. For
	/// cars, it also preselects that car in the market's car panel when one is found.
	/// </summary>
	private void LoadMarket()
	{
		if(marketRestrictionItem == null)
			return;

		if(marketRestrictionItem.Category.Equals(ProfileV0.Market.Category.Car))
		{
			TelvabexGUI.MainGui.onMarketClicked(null, "Car");

			MarketTabManager garage = GameObject.FindObjectOfType(typeof(MarketTabManager)) as MarketTabManager;
			if(garage != null)
			{
				MarketCarManager carmanager = garage.CarPanel.GetComponent<MarketCarManager>();
				carmanager.SelectedCar(marketRestrictionItem.Key);
			}
		}
		else if(marketRestrictionItem.Category.Equals(ProfileV0.Market.Category.Driver))
		{
			TelvabexGUI.MainGui.onMarketClicked(null, "drivers");
		}
	}

	/// <summary>
	/// Calls onPdaClicked only while the PDA panel is active.
	/// </summary>
	private void LoadRevenge()
	{
		top_menu_gui tGui = GameObject.FindObjectOfType(typeof(top_menu_gui)) as top_menu_gui;
		if(tGui.pdaGui.gameObject.activeSelf)
		   tGui.onPdaClicked(null, null);
	}

	#region new event handling and creation

	/// <summary>
	/// Each page holds a "page" child for the selected look and a "page_d" child for the unselected
	/// look. All pages are unselected first, so exactly one shows "page".
	/// </summary>
	private void Select(GameObject go)
	{
		foreach(GameObject opp in Pages)
		{
			UnSelect(opp);
		}
		
		GameObject go2 = utiles.findChildByName(go, "page");
		GameObject go3 = utiles.findChildByName(go, "page_d");

		go2.SetActive(true);
		go3.SetActive(false);
	}

	private void UnSelect(GameObject go)
	{
		GameObject go2 = utiles.findChildByName(go, "page");
		GameObject go3 = utiles.findChildByName(go, "page_d");

		go2.SetActive(false);
		go3.SetActive(true);
	}

	/// <summary>
	/// The page index arrives as a string. int.Parse throws on text that is not a number.
	/// </summary>
	private void OnPageClicked(string index)
	{
		currEventIndex = int.Parse(index);

		if(currEventIndex < Pages.Length)
			Select(Pages[currEventIndex]);

		OnClick();
	}
	#endregion
}
