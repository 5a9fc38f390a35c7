/*
 * Watches the player's profile and turns its changes into on-screen notifications and calendar
 * appointments. Start subscribes to the profile's appointment, money, XP, gems and trophy events,
 * and OnDestroy unsubscribes them. Update runs about once a second and posts a notification for
 * each car, driver, decoration or garage upgrade whose DeliverAt lies within the last two seconds;
 * it also switches on the matching scene objects. Calendar events are sent by ID through
 * SendMessage to the AppointmentEventN methods below. Each of those reads thresholds from the
 * event's Trigger string and, when they match, adds an appointment through WizardManager.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using LorleMex;

public class PRManagerListener : MonoBehaviour {
	
	/// <summary>
	/// Caches the child of the "Decoratives" object found for each decoration key. A null result is
	/// cached too, so a missing child is searched for only once.
	/// </summary>
	private Dictionary<string, GameObject> decorativesDic = new Dictionary<string, GameObject>();
	/// <summary>
	/// Caches the child of the "Upgrades" object for each prefab name taken from a garage item's
	/// comma-separated Prefab field. Null results are cached the same way.
	/// </summary>
	private Dictionary<string, GameObject> upgradeDic = new Dictionary<string, GameObject>();
	public GameObject NotifTab; 
    public UILabel Label;
    public UITextureDynamic Notification;
    public UILabel NotificationLabel;
    // The AppointmentSystem needs to know this
    public static int NotificationCount = 0;

    LorleMex.ProfileV0 profile;
    /// <summary>
    /// Set only after every subscription in Start has been made, so OnDestroy unsubscribes only
    /// what was actually subscribed.
    /// </summary>
    bool listenerInitialized = false;

	void Awake()
	{
		// Overwrites any Inspector value with a lookup by name. The result may be null, and every
		// later use of NotifTab checks for that.
		NotifTab = utiles.findChildByName( this.gameObject, "NotifTab");
	}

	// Use this for initialization
	void  Start ()
    {
		// PRManager.Start runs before the counters are reset and before any profile subscription
		// is made.
		PRManager.Start();
		NotificationCount = 0;
        AppointmentSystem.NotificationCount = 0;

		// Dont add events to notifications during Gameplay or other situations.
		if(gameObject.tag.CompareTo("ResultGUI") == 0){
			collider.enabled = false;
			if(NotifTab){
				NotifTab.collider.enabled = false;
			}
			return;
		}
		collider.enabled = true;
		if(NotifTab){
			NotifTab.collider.enabled = true;
		}

        // AppointmentSystem's handlers are static, so these subscriptions are not tied to this
        // instance. They still have to be removed in OnDestroy.
        WizardManager.Current.Profile.OnAppointmentAdd += new LorleMex.ProfileV0.OnEventHandler(AppointmentSystem.OnAppointmentAdd);
        WizardManager.Current.Profile.OnAppointmentChanged += new System.Action(AppointmentSystem.OnAppointmentChanged);
        WizardManager.Current.Profile.OnMoneyChanged += new System.Action(this.OnMoneyChanged);
        WizardManager.Current.Profile.OnXPChanged += new System.Action(this.OnXPChanged);
        WizardManager.Current.Profile.OnGemsChanged += new System.Action(this.OnGemsChanged);
        WizardManager.Current.Profile.OnTrophyChanged += new System.Action(this.OnTrophyChanged);
        listenerInitialized = true;

        // Clicks on this object's Action component open or close the manager GUI.
        GetComponent<Action>().OnClicked += new Action.OnClickedHandler(onPRManagerClicked);

		WizardManager.Current.Profile.AppointmentsNotificationCount = 0;

        // Runs the full priority-ordered pass over the calendar events once, after the change
        // handlers are subscribed.
        LocalAppointmentEvents();
        
        // Looked up once by name. If either object is missing, Update never activates decorations
        // or upgrades.
        decoratives = GameObject.Find("Decoratives");
        upgrades = GameObject.Find("Upgrades");
        profile = WizardManager.Current.Profile;
    }
    void OnDestroy()
    {
        // The handlers are removed only if Start got past the ResultGUI check, and only while the
        // application is not quitting. In the quitting case WizardManager.Current is not touched
        // at all.
        if (listenerInitialized && !WizardManager.ApplicationIsQuiting)
        {
            // Removing a new delegate instance works because delegate removal matches on target
            // and method, not on the delegate object.
            WizardManager.Current.Profile.OnAppointmentAdd -= new LorleMex.ProfileV0.OnEventHandler(AppointmentSystem.OnAppointmentAdd);
            WizardManager.Current.Profile.OnAppointmentChanged -= new System.Action(AppointmentSystem.OnAppointmentChanged);
            WizardManager.Current.Profile.OnMoneyChanged -= new System.Action(this.OnMoneyChanged);
            WizardManager.Current.Profile.OnXPChanged -= new System.Action(this.OnXPChanged);
            WizardManager.Current.Profile.OnGemsChanged -= new System.Action(this.OnGemsChanged);
            WizardManager.Current.Profile.OnTrophyChanged -= new System.Action(this.OnTrophyChanged);
            GetComponent<Action>().OnClicked -= new Action.OnClickedHandler(onPRManagerClicked);
        }
    }

	/// <summary>
	/// Acts as a toggle. If either GUI variant already exists, it receives "Close". Otherwise a new
	/// one is created.
	/// </summary>
	public void onPRManagerClicked(Action self, object data ) {

        GameObject prManagerGUI = GameObject.Find("PRManagerGUI");
        if (prManagerGUI == null)
            prManagerGUI = GameObject.Find("PRManagerGUI_iphone");
        // If its already on then toggle 
        if (prManagerGUI != null)
        {
            // PRManagerGUI v1 does not have a Close method
            prManagerGUI.SendMessage("Close", SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            // Opening the GUI clears the unread count, hides the badge and hides any visible
            // slider before the prefab is instantiated.
            NotificationCount = 0;
            PRManagerNotification(false); 
            HideSlider();

            string prefab = "PRManagerGUI";
            // The iPhone-aspect prefab is chosen by screen shape. The Find calls above search for
            // both names.
            if (UILayout.IsIphoneAspect())
            {
                prefab = "PRManagerGUI_iphone";
            }
            GameObject obj = ((GameObject)Resources.Load(prefab, typeof(GameObject)));
            GameObject prMgrGUI = (GameObject)GameObject.Instantiate(obj);
            // The instance is renamed to the prefab name, which removes Unity's "(Clone)" suffix.
            // Without this, the GameObject.Find calls above and in RemovePRManagerGUI would not
            // find it, and a second click would open another copy instead of closing this one.
            prMgrGUI.name = prefab;
        }

	}

    // When we receive a new notification, lets reflect this to the user
    public void PRManagerNotification(bool state)
    {
        // Only Notification is checked for null. NotificationLabel is used unchecked on the next
        // lines.
        if (Notification == null)
        {
            Debug.LogError("Notification is null");
            return;
        }

        // Explicitly uses state here, so that only the post notification function has access to this.
        Notification.gameObject.SetActive(state);
        // The label text is refreshed even when state is false, so it already holds the current
        // count the next time it is shown.
        NotificationLabel.gameObject.SetActive(state);
        NotificationLabel.text = NotificationCount.ToString();
    }

    // silly workaround for no-close-event - PRManagergui v1
    public void RemovePRManagerGUI()
    {
        // Same lookup and Close message as the open branch of onPRManagerClicked, without opening
        // anything.
        GameObject prManagerGUI = GameObject.Find("PRManagerGUI");
        if (prManagerGUI == null)
            prManagerGUI = GameObject.Find("PRManagerGUI_iphone");
        // If its already on then toggle 
        if (prManagerGUI != null)
        {
            // PRManagerGUI v1 does not have a Close method
            prManagerGUI.SendMessage("Close", SendMessageOptions.DontRequireReceiver);
        }
    }
	// show the slide information
	public void ShowSlider( PRManager.Notification notif , float duration) {
		// With a NotifTab, the tab is shown and filled by PRNotification.Setup. Without one, only
		// the plain Label gets the text.
		if(NotifTab){
			NotifTab.SetActive( true );	
		}else {
        	Label.text = notif.Text;
		}

		// Copies each field of the incoming notification into a new instance, and that copy is
		// what Setup receives.
		PRManager.Notification notification = new PRManager.Notification() {  Text = notif.Text, ID = notif.ID,  Action = notif.Action,  Icon =notif.Icon, SpeakerIcon = notif.SpeakerIcon, ValidFrom = notif.ValidFrom, ValidTo = notif.ValidTo };
		
		if( this.NotifTab ){
			NotifTab.GetComponent<PRNotification>().Setup( notification );
		}

		// Result screens keep the slider up twice as long. For example, a duration of 3 seconds
		// becomes 6 seconds.
		if( this.gameObject.tag.CompareTo("ResultGUI")  == 0 ) {
			duration *= 2;
		}
		// Each call schedules its own HideSlider. An earlier call's timer can therefore hide a
		// slider shown by a later call.
		Invoke("HideSlider", duration);
	}

	// Hide the slide.
	public void HideSlider() {
		if(NotifTab){
			NotifTab.SetActive( false );	
		}
	}
	
    /// <summary>
    /// Seconds accumulated since the last pass of Update's body.
    /// </summary>
    private float elapsed = 0f;
    private GameObject decoratives = null;
    private GameObject upgrades = null;
    private void Update()
    {
        // Only call this every second, since we use minutes as a deliver time we don't need to check more often
        elapsed += Time.deltaTime;
        // The body runs on the first frame where more than one second has built up. The counter is
        // then set to 0 instead of reduced by 1, so the leftover fraction is dropped and passes
        // are a little over a second apart.
        if (elapsed > 1f)
        {
            elapsed = 0;
        }
        else
        {
            return;
        }
        
        // Cache UtcNow, time passed while iterating the whole list of cars counts!
        System.DateTime dtNow = System.DateTime.UtcNow;

        // Covers the case where Start returned early for ResultGUI and never set profile.
        if (profile == null)
            profile = WizardManager.Current.Profile;

        var cars = profile.Garage.Cars;
        foreach (CarV0 car in cars)
        {
            TimeSpan ts = dtNow.Subtract(car.DeliverAt);
            // An item qualifies during the two seconds after its DeliverAt. With passes about one
            // second apart, one or two passes can land in that window. For example, with delivery
            // at 10.0 s, passes at 10.5 s and 11.6 s both see 0.5 and 1.6 seconds, so
            // AddNotification can be called twice for the same key. If no pass lands in the
            // window, for instance while the game is not running, nothing is posted.
            if ((ts.TotalSeconds > 0) && (ts.TotalSeconds <= 2))
            {
                // The market item supplies the icon key for the car notification. The display text
                // uses the car's own ReadableName.
                var item = profile.MarketPlace.GetItem(car.Key);

                PRManager.Notification notification = new PRManager.Notification
                {
                    ID = car.Key,
                    Icon = "Cars/Icons/" + item.Key,
                    Text = "_t" + car.ReadableName + "t_ is ready to battle!" + "\n" + "Race Now...",
                    Action = "LoadCar",
                    ValidFrom = dtNow,
                    ValidTo = dtNow.AddMinutes(5),
                };

                // The notification is valid for five minutes from this pass.
                PRManager.AddNotification(notification, this);
            }
        }

        var drivers = profile.Garage.Drivers;
        foreach (DriverItemV0 driver in drivers)
        {
            TimeSpan ts = dtNow.Subtract(driver.DeliverAt);
            if ((ts.TotalSeconds > 0) && (ts.TotalSeconds <= 2))
            {
                var item = profile.MarketPlace.GetItem(driver.key);

                PRManager.Notification notification = new PRManager.Notification
                {
                    ID = driver.key,
                    Icon = "Drivers/Icons/" + driver.category + "/" + item.Key,
                    Text = "_t" + item.Name + "t_ driver is ready to use!" + "\n" + "Race Now...",
                    Action = "LoadDriver",
                    ValidFrom = dtNow,
                    ValidTo = dtNow.AddMinutes(5),
                };

                PRManager.AddNotification(notification, this);
            }
        }

        // Decorations can also have a delay to their delivery.
        for (int i = 0; i < profile.Garage.Decorations.Count; i++)
        {
            // Each entry is cast to GarageDecorItem. Decorations use the same two-second
            // notification window as cars and drivers.
            GarageDecorItem dec = (GarageDecorItem)profile.Garage.Decorations[i];
            TimeSpan tsDec = dtNow.Subtract(dec.DeliverAt);

            if ((tsDec.TotalSeconds > 0) && (tsDec.TotalSeconds <= 2))
            {
                var item = profile.MarketPlace.GetItem(dec.Key);

                PRManager.Notification notification = new PRManager.Notification
                {
                    ID = dec.Key,
                    Icon = "Market/garage/decor/" + item.Key,
                    Text = "_t" + item.Name + "t_ is in place now!",
                    Action = string.Empty,
                    ValidFrom = dtNow,
                    ValidTo = dtNow.AddMinutes(5),
                };

                PRManager.AddNotification(notification, this);
            }

            // This check is separate from the notification window. Every pass re-activates every
            // decoration already delivered, so decorations bought earlier appear as soon as the
            // scene loads.
            if(dec.DeliverAt < dtNow && decoratives != null)
            {
                GameObject obj = null;
                if (decorativesDic.ContainsKey(dec.Key))
                {
                    obj = decorativesDic[dec.Key];
                }
                else
                {
                    obj = utiles.findChildByName(decoratives, dec.Key);
                    // The result is stored even when it is null, so a key with no matching child
                    // is not searched for again.
                    decorativesDic.Add(dec.Key, obj);
                }
                if (obj != null)
                {
                    obj.SetActive(true);
                }     
            }
        }

        // Only the most recently added garage item is checked. Earlier upgrades neither notify nor
        // rebuild here.
        if (profile.Garage.GarageItems.Count > 0)
        {
            // Notifications for garage upgrades.
            GarageItem gItem = profile.Garage.GarageItems[profile.Garage.GarageItems.Count - 1];
            TimeSpan tsGar = dtNow.Subtract(gItem.DeliverAt);

            if ((tsGar.TotalSeconds > 0) && (tsGar.TotalSeconds <= 2))
            {
                var item = profile.MarketPlace.GetItem(gItem.Key);

                PRManager.Notification notification = new PRManager.Notification
                {
                    ID = gItem.Key,
                    Icon = "Market/garage/" + item.Key,
                    Text = "_t " + item.Name + " t_ is in place now!",
                    Action = string.Empty,
                    ValidFrom = dtNow,
                    ValidTo = dtNow.AddMinutes(5),
                };
                PRManager.AddNotification(notification, this);

                // The upgrade scene objects and achievements are updated only inside the
                // two-second window, not on every pass like decorations.
                if (gItem.DeliverAt < dtNow && upgrades != null)
                {
                    List<GarageItem> items = profile.Garage.GarageItems;

                    if (items.Count == 0)
                        return;

                    // Achievements depend on how many garage items exist. For example, with
                    // MaxLevel 3, counts 1 and 2 complete "BigBoy" and send "ShowGarageUpgrade" up
                    // the hierarchy, while a count of 3 or more completes "BigBoysClub" only.
                    if (profile.Garage.GarageItems.Count >= 1 && profile.Garage.GarageItems.Count < profile.Garage.MaxLevel )
                    {
                        WizardManager.Current.AchievementCompleted("BigBoy", 1);
                        gameObject.SendMessageUpwards("ShowGarageUpgrade", SendMessageOptions.DontRequireReceiver);
                    }
                    if (profile.Garage.GarageItems.Count >= profile.Garage.MaxLevel )
                    {
                        WizardManager.Current.AchievementCompleted("BigBoysClub", 1);
                    }

                    // All upgrade children are hidden first, so only the objects named by the
                    // newest item stay visible.
                    foreach (Transform child in upgrades.transform)
                    {
                        child.gameObject.SetActive(false);
                    }

                    // Prefab holds comma-separated child names. For example, "A,B" activates the
                    // children A and B.
                    string[] garageNames = items[items.Count - 1].Prefab.Split(',');
                    foreach (string garageName in garageNames)
                    {
                        GameObject obj = null;
                        if (upgradeDic.ContainsKey(garageName))
                        {
                            obj = upgradeDic[garageName];
                        }
                        else
                        {
                            obj = utiles.findChildByName(upgrades, garageName);
                            upgradeDic.Add(garageName, obj);
                        }
                        if (obj != null)
                        {
                            obj.SetActive(true);
                        }
                    }
                }
            }
        }
    }

    // Checks when a new appointment needs to be added or an old one removed. Only check app. events.
    public void LocalAppointmentEvents()
    {
        // Uses a local copy of the profile rather than the field, so it also works when called
        // before Start has set the field.
        LorleMex.ProfileV0 profile = WizardManager.Current.Profile;

		// Nothing is scheduled before the tutorial is finished. The change handlers below apply
		// the same rule.
		if ( !profile.TutorialFinished ) {
			return;
		}


        if (profile.AllCalendarEvents == null || profile.AllCalendarEvents.Count == 0)
        {
            Debug.LogError("profile.AllCalendarEvents is null or empty");
            return;
        }

        // make copy of events so we can sort it after priority
        List<ProfileV0.CalendarEvent> copyEvents = profile.AllCalendarEvents.Values.ToList();
        // Sorts by Priority, highest first. For example, priorities 1, 5 and 3 are visited as 5,
        // 3, 1. Equal priorities keep no defined order.
        copyEvents.Sort(delegate(ProfileV0.CalendarEvent x, ProfileV0.CalendarEvent y)
        {
            return (y.Priority.CompareTo(x.Priority));
        });

        // for each event according to its priority
        foreach (var ce in copyEvents)
        {
            string eventID = ce.ID;
            // check every event, that the function is registered in appointment event class
            this.gameObject.SendMessage(profile.AllCalendarEvents[eventID].ID, profile.AllCalendarEvents[eventID], SendMessageOptions.DontRequireReceiver);
            // The daily limit is checked after each dispatch. If the limit is already reached
            // before the loop, one event is still dispatched before the loop stops.
            if (profile.GetAppoinmentCounts(DateTime.UtcNow) >= EventInfo.MaxEventsPerDay)
                break;
        }
    }

    // Searches for a specific event
    public ProfileV0.Appointment GetAppointment(ProfileV0.Appointment appt)
    {
        // Matches only on Type and returns the first current appointment of that type, or null if
        // there is none.
        foreach (var apptInList in WizardManager.Current.Profile.CurrentAppointments)
        {
            if (apptInList.Type == appt.Type)
                return apptInList;
        }
        return null;
    }

    private void OnMoneyChanged()
    {
        var profile = WizardManager.Current.Profile;
		// Money changes re-check events 1 and 2 directly, without the priority order or the daily
		// limit that LocalAppointmentEvents applies.
		if (!profile.TutorialFinished) {
			return;
		}
        string eventID;

        eventID = ProfileV0.AppointmentsType.AppointmentEvent1.ToString();
        this.gameObject.SendMessage(eventID, profile.AllCalendarEvents[eventID], SendMessageOptions.DontRequireReceiver);

        eventID = ProfileV0.AppointmentsType.AppointmentEvent2.ToString();
        this.gameObject.SendMessage(eventID, profile.AllCalendarEvents[eventID], SendMessageOptions.DontRequireReceiver);

    }
    private void OnXPChanged()
    {
		var profile = WizardManager.Current.Profile;
		if (!profile.TutorialFinished) {
			return;
		}
        string eventID;

        // XP changes re-check events 3 and 4.
        eventID = ProfileV0.AppointmentsType.AppointmentEvent3.ToString();
        this.gameObject.SendMessage(eventID, profile.AllCalendarEvents[eventID], SendMessageOptions.DontRequireReceiver);

        eventID = ProfileV0.AppointmentsType.AppointmentEvent4.ToString();
        this.gameObject.SendMessage(eventID, profile.AllCalendarEvents[eventID], SendMessageOptions.DontRequireReceiver);

    }
    private void OnGemsChanged()
    {
		var profile = WizardManager.Current.Profile;
		if (!profile.TutorialFinished) {
			return;
		}
        string eventID;

        // Gem changes re-check event 6 only.
        eventID = ProfileV0.AppointmentsType.AppointmentEvent6.ToString();
        this.gameObject.SendMessage(eventID, profile.AllCalendarEvents[eventID], SendMessageOptions.DontRequireReceiver);

    }
    private void OnTrophyChanged()
    {
        var profile = WizardManager.Current.Profile;
		if (!profile.TutorialFinished) {
			return;
		}
        string eventID;
        // Trophy changes re-check event 5 only.
        eventID = ProfileV0.AppointmentsType.AppointmentEvent5.ToString();
        this.gameObject.SendMessage(eventID, profile.AllCalendarEvents[eventID], SendMessageOptions.DontRequireReceiver);
    }

    public void AppointmentEvent1(object param)
    {
        ProfileV0 profile = WizardManager.Current.Profile;
        ProfileV0.CalendarEvent ce = (ProfileV0.CalendarEvent)param;

        // Extract infos from trigger string
        string[] seps = ce.Trigger.Split('<');
        string[] second = seps[1].Split('|');
        int money = int.Parse(second[0].ToString().Trim());
        second = seps[2].ToString().Split('>');
        int minSession = int.Parse(second[0].ToString().Split('-')[0].ToString().Trim());
        int maxSession = int.Parse(second[0].ToString().Split('-')[1].ToString().Trim());
        // With int arguments Unity's Range excludes the upper bound. For 3 and 6 the result is 3,
        // 4 or 5.
        int triggerSession = UnityEngine.Random.Range(minSession, maxSession);

        // The event will be triggered if...
        // ... the overall amount of money is lower then the given value or enough sessions have passed since the last sponsored event
        int sessionDelta = profile.GameSessionHistory.Count - profile.LastSponseredEventSession;
        // Fires when money is below the threshold or when enough sessions have passed since
        // LastSponseredEventSession. For example, with 20 sessions recorded, the last sponsored
        // event at session 16 and a roll of 4, the delta of 4 is enough.
        if (profile.Money < money || sessionDelta >= (triggerSession))
        {
            // Get any game in the next available hood
            int area = profile.LastUnlockedHood;
            // The loop does not break, so the last Sponsor garage in the hood sets ce.Action to
            // its first game's name.
            for (int h = 0; h < profile.Areas[area].Garages.Count; h++)
            {
                if (profile.Areas[area].Garages[h].Type == LorleMex.GameMode.Sponsor)
                {
                    ce.Action = profile.Areas[area].Garages[h].Games[0].Name;
                }
            }

            // And add the appointment
            WizardManager.Current.AddAppointment(LorleMex.ProfileV0.AppointmentsType.AppointmentEvent1, DateTime.UtcNow.AddHours(ce.DeliverAfter), ce.Restrictions);
        }
    }

    /// <summary>
    /// Called by OnMoneyChanged and by the calendar pass, but does nothing, so no appointment of
    /// this type is added.
    /// </summary>
    public void AppointmentEvent2(object param)
    {
        // Disabled for now...
    }

    public void AppointmentEvent3(object param)
    {
        LorleMex.ProfileV0 profile = WizardManager.Current.Profile;
        LorleMex.ProfileV0.CalendarEvent ce = (LorleMex.ProfileV0.CalendarEvent)param;
        // The Trigger splits at '&'. The number after '>' in the first half is the lower bound,
        // and the number after '<' in the second half is the upper bound. For example,
        // "x>900&x<1000" gives 900 and 1000.
        string[] seps = ce.Trigger.Split('&');
        string[] f = seps[0].Split('>');
        string[] t = seps[1].Split('<');
        int from = int.Parse(f[1].ToString().Trim());
        int to = int.Parse(t[1].ToString().Trim());
        // the player has not reached the amount of xp for the next hood yet, but he is near it, notify
        if (profile.XP > from && profile.XP < to)
        {
            int area = profile.LastUnlockedHood;
            for (int h = 0; h < profile.Areas[area].Garages.Count; h++)
            {
                if (profile.Areas[area].Garages[h].Type == LorleMex.GameMode.CalendarEvent)
                {
                    ce.Action = profile.Areas[area].Garages[h].Games[0].Name;
                }
            }
            WizardManager.Current.AddAppointment(LorleMex.ProfileV0.AppointmentsType.AppointmentEvent3, DateTime.UtcNow.AddHours(ce.DeliverAfter), ce.Restrictions);
        }
    }

    /// <summary>
    /// Event 4 is dispatched by OnXPChanged and event 5 by OnTrophyChanged, but both bodies are
    /// empty.
    /// </summary>
    public void AppointmentEvent4(object param)
    {
    }

    public void AppointmentEvent5(object param)
    {
    }

    public void AppointmentEvent6(object param)
    {
        LorleMex.ProfileV0 profile = WizardManager.Current.Profile;
        LorleMex.ProfileV0.CalendarEvent ce = (LorleMex.ProfileV0.CalendarEvent)param;
        string[] seps = ce.Trigger.Split('&');
        string[] more = seps[0].Split('>');
        string[] lower = seps[1].Split('<');
        // Uses the same "a>n&b<m" layout as event 3, applied to Gems with both bounds exclusive.
        int moreThan = int.Parse(more[1].ToString().Trim());
        int lowerThan = int.Parse(lower[1].ToString().Trim());
        if (profile.Gems > moreThan && profile.Gems < lowerThan)
        {
            WizardManager.Current.AddAppointment(LorleMex.ProfileV0.AppointmentsType.AppointmentEvent6, DateTime.UtcNow.AddHours(ce.DeliverAfter), ce.Restrictions);
        }
    }

    public void AppointmentEvent7(object param)
    {
    }

    public void AppointmentEvent8(object param)
    {
        LorleMex.ProfileV0 profile = WizardManager.Current.Profile;
        LorleMex.ProfileV0.CalendarEvent ce = (LorleMex.ProfileV0.CalendarEvent)param;
        string[] seps = ce.Trigger.Split('>');
        // The number after '>' is a day count.
        int from = int.Parse(seps[1].ToString().Trim());
        // we can buy 2 cars in one hood so we need to go through all cars
        // and check if we own a car that was never played, then notify the user
        for (int j = 0; j < profile.Garage.Cars.Count; j++)
        {
            var car = profile.Garage.Cars[j];
            // Only cars that were delivered but never raced qualify. MinValue marks both "never
            // played" and "no delivery time".
            if (car.LastPlayed == DateTime.MinValue && car.DeliverAt != DateTime.MinValue)
            {
                // We have a car that has not been played yet, check the last delivery time
                TimeSpan ts = DateTime.UtcNow.Subtract(car.DeliverAt);
                // TimeSpan.Days counts whole days only, so a limit of 2 needs at least three full
                // days since delivery.
                if (ts.Days > from)
                {
                    // The game is taken from the car's own required hood, not from the last
                    // unlocked one.
                    int area = car.RequireHood;
                    for (int h = 0; h < profile.Areas[area].Garages.Count; h++)
                    {
                        if (profile.Areas[area].Garages[h].Type == LorleMex.GameMode.CalendarEvent)
                        {
                            ce.Action = profile.Areas[area].Garages[h].Games[0].Name;
                        }
                    }

                    // Every "X" in the stored message is replaced with the car name. Since
                    // ce.Message itself is overwritten, a later call on the same event object no
                    // longer finds the placeholder.
                    ce.Message = ce.Message.Replace("X", "_t" + car.ReadableName + "t_");
                    ce.Restrictions = new List<string>();
                    ce.Restrictions.Add(car.Key);
                    WizardManager.Current.AddAppointment(LorleMex.ProfileV0.AppointmentsType.AppointmentEvent8, DateTime.UtcNow.AddHours(ce.DeliverAfter), ce.Restrictions);
                    // Only the first qualifying car gets an appointment per call.
                    break;
                }
            }
        }
    }

    public void AppointmentEvent9(object param)
    {
        LorleMex.ProfileV0 profile = WizardManager.Current.Profile;
        LorleMex.ProfileV0.CalendarEvent ce = (LorleMex.ProfileV0.CalendarEvent)param;
        string[] seps = ce.Trigger.Split('&');
        string[] f = seps[0].Split('>');
        string[] t = seps[1].Split('<');
        int from = int.Parse(f[1].ToString().Trim());
        int to = int.Parse(t[1].ToString().Trim());
        // same as above
        for (int j = 0; j < profile.Garage.Cars.Count; j++)
        {
            var car = profile.Garage.Cars[j];
            // This is the opposite of event 8: only cars that have been raced qualify, measured
            // from LastPlayed.
            if (car.LastPlayed != DateTime.MinValue && car.DeliverAt != DateTime.MinValue)
            {
                // The car has been played, check the time since it was last played
                TimeSpan ts = DateTime.UtcNow.Subtract(car.LastPlayed);
                // Whole days since the last race must lie strictly between the two bounds. For
                // example, bounds 3 and 10 accept 4 to 9 days.
                if (ts.Days > from && ts.Days < to)
                {
                    int area = car.RequireHood;
                    for (int h = 0; h < profile.Areas[area].Garages.Count; h++)
                    {
                        if (profile.Areas[area].Garages[h].Type == LorleMex.GameMode.CalendarEvent)
                        {
                            ce.Action = profile.Areas[area].Garages[h].Games[0].Name;
                        }
                    }

                    ce.Restrictions = new List<string>();
                    ce.Restrictions.Add(car.Key);
                    WizardManager.Current.AddAppointment(LorleMex.ProfileV0.AppointmentsType.AppointmentEvent9, DateTime.UtcNow.AddHours(ce.DeliverAfter), ce.Restrictions);
                    break;
                }
            }
        }
    }

    public void AppointmentEvent10(object param)
    {
    }

    public void AppointmentEvent11(object param)
    {
        LorleMex.ProfileV0 profile = WizardManager.Current.Profile;
        LorleMex.ProfileV0.CalendarEvent ce = (LorleMex.ProfileV0.CalendarEvent)param;
        string[] seps = ce.Trigger.Split('>');
        int from = int.Parse(seps[1].ToString().Trim());
        for (int j = 0; j < profile.Garage.Cars.Count; j++)
        {
            var car = profile.Garage.Cars[j];
            // Cars that were never upgraded are skipped. The day limit after '>' is measured from
            // LastUpgradeTime.
            if (car.LastUpgradeTime != DateTime.MinValue)
            {
                TimeSpan ts = DateTime.UtcNow.Subtract(car.LastUpgradeTime);
                if (ts.Days > from)
                {
                    int area = car.RequireHood;
                    for (int h = 0; h < profile.Areas[area].Garages.Count; h++)
                    {
                        if (profile.Areas[area].Garages[h].Type == LorleMex.GameMode.CalendarEvent)
                        {
                            ce.Action = profile.Areas[area].Garages[h].Games[0].Name;
                        }
                    }

                    ce.Restrictions = new List<string>();
                    ce.Restrictions.Add(car.Key);
                    WizardManager.Current.AddAppointment(LorleMex.ProfileV0.AppointmentsType.AppointmentEvent11, DateTime.UtcNow.AddHours(ce.DeliverAfter), ce.Restrictions);
                    break;
                }
            }
        }
    }

    public void AppointmentEvent12(object param)
    {
    }

    public void AppointmentEvent13(object param)
    {
        // Driver equivalent of AppointmentEvent8
        LorleMex.ProfileV0 profile = WizardManager.Current.Profile;
        LorleMex.ProfileV0.CalendarEvent ce = (LorleMex.ProfileV0.CalendarEvent)param;
        string[] seps = ce.Trigger.Split('>');
        int from = int.Parse(seps[1].ToString().Trim());
        for (int j = 0; j < profile.Garage.Drivers.Count; j++)
        {
            var driver = profile.Garage.Drivers[j];
            if (driver.LastPlayed == DateTime.MinValue && driver.DeliverAt != DateTime.MinValue)
            {
                // We have a driver that has not been played yet, check the last delivery time
                TimeSpan ts = DateTime.UtcNow.Subtract(driver.DeliverAt);
                if (ts.Days > from)
                {
                    // Unlike event 8, the hood comes from the profile's last unlocked hood,
                    // because drivers carry no hood of their own here.
                    int area = profile.LastUnlockedHood;
                    for (int h = 0; h < profile.Areas[area].Garages.Count; h++)
                    {
                        if (profile.Areas[area].Garages[h].Type == LorleMex.GameMode.CalendarEvent)
                        {
                            ce.Action = profile.Areas[area].Garages[h].Games[0].Name;
                        }
                    }

                    // The placeholder "X" is replaced with the driver's category, not the driver's
                    // name.
                    ce.Message = ce.Message.Replace("X", driver.category);
                    ce.Restrictions = new List<string>();
                    ce.Restrictions.Add(driver.key);
                    WizardManager.Current.AddAppointment(LorleMex.ProfileV0.AppointmentsType.AppointmentEvent13, DateTime.UtcNow.AddHours(ce.DeliverAfter), ce.Restrictions);
                    break;
                }
            }

        }
    }

    public void AppointmentEvent14(object param)
    {
        // Driver equivalent of AppointmentEvent11
        LorleMex.ProfileV0 profile = WizardManager.Current.Profile;
        LorleMex.ProfileV0.CalendarEvent ce = (LorleMex.ProfileV0.CalendarEvent)param;
        string[] seps = ce.Trigger.Split('>');
        int from = int.Parse(seps[1].ToString().Trim());
        for (int j = 0; j < profile.Garage.Drivers.Count; j++)
        {
            var driver = profile.Garage.Drivers[j];
            // Drivers with no StartUpgradeLevelDate are skipped. The day limit counts from that
            // date.
            if (driver.StartUpgradeLevelDate != DateTime.MinValue)
            {
                TimeSpan ts = DateTime.UtcNow.Subtract(driver.StartUpgradeLevelDate);
                if (ts.Days > from)
                {
                    int area = profile.LastUnlockedHood;
                    for (int h = 0; h < profile.Areas[area].Garages.Count; h++)
                    {
                        if (profile.Areas[area].Garages[h].Type == LorleMex.GameMode.CalendarEvent)
                        {
                            ce.Action = profile.Areas[area].Garages[h].Games[0].Name;
                        }
                    }

                    ce.Restrictions = new List<string>();
                    ce.Restrictions.Add(driver.key);
                    WizardManager.Current.AddAppointment(LorleMex.ProfileV0.AppointmentsType.AppointmentEvent14, DateTime.UtcNow.AddHours(ce.DeliverAfter), ce.Restrictions);
                    break;
                }
            }

        }
    }

    public void AppointmentEvent15(object param)
    {
    }

    public void AppointmentEvent16(object param)
    {
    }

    public void AppointmentEvent17(object param)
    {
        LorleMex.ProfileV0 profile = WizardManager.Current.Profile;
        // No Trigger is parsed, and no appointment is added. This event only schedules a device
        // notification.
        if (profile.DailyEventHistory != null && profile.DailyEventHistory.Count > 0)
        {
            var ts = DateTime.UtcNow.Subtract(profile.DailyEventHistory[profile.DailyEventHistory.Count - 1].Time);
            // Needs more than two whole days since the newest daily event entry, so three full
            // days or more.
            if (ts.Days > 2)
            {
                // Scheduled one day ahead in local time, unlike the UTC times used for
                // appointments.
                NotificationManager.ScheduleNotification(NotificationManager.NotificationType.DailyEvent, null, DateTime.Now.AddDays(1));
            }
        }
    }

    public void AppointmentEvent18(object param)
    {
    }

    public void AppointmentEvent19(object param)
    {
    }

    public void AppointmentEvent20(object param)
    {
    }

    public void AppointmentEvent21(object param)
    {
    }

    public void AppointmentEvent22(object param)
    {
    }

    public void AppointmentEvent23(object param)
    {
    }

    public void AppointmentEvent24(object param)
    {
    }

    public void AppointmentEvent25(object param)
    {
    }

    public void AppointmentEvent26(object param)
    {
    }

    public void AppointmentEvent27(object param)
    {
    }

    public void AppointmentEvent28(object param)
    {
    }

    public void AppointmentEvent34(object param)
    {
        LorleMex.ProfileV0 profile = WizardManager.Current.Profile;
        LorleMex.ProfileV0.CalendarEvent ce = (LorleMex.ProfileV0.CalendarEvent)param;
        // The number between '=' and '%' is a percentage. For example, "p=10%" gives 10.
        string[] seps = ce.Trigger.Split('=');
        string s = seps[1];
        string[] split3 = s.Split('%');
        int percentage = int.Parse(split3[0].ToString().Trim());
        LorleMex.AreaV0 area = profile.Areas[profile.CurrentArea];
        // Fires when the remaining progress of the current area is within the percentage. For
        // example, with 10 and Progress 92, the remainder 8 is at most 10, so the appointment is
        // added.
        if ((100 - area.Progress) <= percentage)
        {
            WizardManager.Current.AddAppointment(LorleMex.ProfileV0.AppointmentsType.AppointmentEvent34, System.DateTime.UtcNow.AddHours(ce.DeliverAfter), ce.Restrictions);
        }
    }


    public void AppointmentEvent35(object param)
    {
    }
    public void AppointmentEvent36(object param)
    {
    }
    public void AppointmentEvent37(object param)
    {
    }
    public void AppointmentEvent38(object param)
    {
    }
    public void AppointmentEvent39(object param)
    {
    }
    public void AppointmentEvent40(object param)
    {
        LorleMex.ProfileV0 profile = WizardManager.Current.Profile;
        LorleMex.ProfileV0.CalendarEvent ce = (LorleMex.ProfileV0.CalendarEvent)param;
        string[] seps = ce.Trigger.Split('>');
        string[] more = seps[1].Split('|');
        more = more[1].ToString().Split('<');
        // The only money condition here is a balance above this fixed 0. The pieces split from the
        // Trigger above are not used in the comparison.
        double lower = 0;

        if (profile.Money > lower)
        {
            int area = profile.LastUnlockedHood;
            // Pick random car from the last unlocked area which hasn't been bought, to show user a specific task for this area
            List<LorleMex.ProfileV0.Market.Item> carList = profile.MarketPlace.GetCarsFromTier(area + 1);
            List<LorleMex.ProfileV0.Market.Item> copy = new List<LorleMex.ProfileV0.Market.Item>();
            // make copy of cars from market place in this hood
            foreach (var item in carList)
            {
                // iterate all cars in profile
                foreach(CarV0 car in profile.Garage.Cars)
                {
                    // if we have one of available cars from profile, then add it to copy
                    if (car.Key == item.Key)
                    {
                        // Collects every market car that the garage already owns. These are
                        // removed in a separate loop so carList is not changed while it is being
                        // iterated.
                        copy.Add(item);
                    }
                }
            }
            // remove cars we already bought from list, to make available cars from available hood only
            foreach(var item in copy)
            {
                carList.Remove(item);
            }

            // prepare appointment
            ce.Restrictions = new List<string>();
            // pick random non bought car
            string carKey; 
            if (carList.Count > 0)
            {
                // Picks an index from 0 to Count-1, because the int overload of Range excludes its
                // upper bound.
                carKey = carList[UnityEngine.Random.Range(0, carList.Count)].Key;
            }
            else
            {
                // did not find any valid car in area, the player already owns all available cars
                return;
            }

            // Find mini for this hood
            for (int h = 0; h < profile.Areas[area].Garages.Count; h++)
            {
                // The last Mystery garage in the hood supplies the first game's name as the
                // action.
                if (profile.Areas[area].Garages[h].Type == LorleMex.GameMode.Mystery)
                {
                    ce.Action = profile.Areas[area].Garages[h].Games[0].Name;
                }
            }

            ce.Restrictions.Add(carKey);

            // The chosen action is also written to the profile's stored entry for this event type,
            // besides the ce object that was passed in.
            profile.AllCalendarEvents[ProfileV0.AppointmentsType.AppointmentEvent40.ToString()].Action = ce.Action;

            WizardManager.Current.AddAppointment(LorleMex.ProfileV0.AppointmentsType.AppointmentEvent40, DateTime.UtcNow.AddHours(ce.DeliverAfter), ce.Restrictions);
        }
    }

    /// <summary>
    /// Empty, so a calendar event with this ID is ignored and adds no appointment.
    /// </summary>
    public void AppointmentEvent41(object param)
    {
    }
}
