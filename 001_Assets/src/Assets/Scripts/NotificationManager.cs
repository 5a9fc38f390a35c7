/*
 * Keeps a saved list of Android local notifications so they can be scheduled, checked for
 * duplicates and cancelled by type and payload. On Start it loads the saved list from PlayerPrefs
 * and queues the Weekly and Monthly reminders again. ScheduleNotification looks up a type's
 * message in NotificationDetails and works out a fire time. It then passes a ScheduledNotification
 * to AddNotification, which skips duplicates, schedules it through EtceteraAndroid and stores the
 * returned id. CancelNotification uses that id to cancel one matching entry, and every add or
 * cancel rewrites the whole list to PlayerPrefs as JSON.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Facebook;

using LitJson;

public class NotificationManager : MonoBehaviour {
    
    /// <summary>
    /// Settings for one notification type, looked up by type in NotificationDetails; of its fields,
    /// ScheduleNotification reads only Message.
    /// </summary>
    public class NotificationDetail {
        public string Type;
        public string TriggerCondition;
        public string Image;
        public string Message;
        public string Sound;
        public int    Priority;
        public string Action;
        public bool   IsAlertPopup;
        public bool   IsSound;
        public bool   IsBadge;
        public bool   NotificationInGame;
        public bool   NotificationInFacebook;
        public int    GracePeriod;
    }
    
    /// <summary>
    /// Says what a notification is about; ScheduleNotification also uses Key as a market item key
    /// when it works out the fire time, and the payload is saved to JSON with the rest of the
    /// entry.
    /// </summary>
    public class NotificationPayload {
        public string Key;
        public int    Index;
    }
    
    /// <summary>
    /// One scheduled entry as saved. id is the handle returned by
    /// EtceteraAndroid.scheduleNotification and is what CancelNotification passes back. dateTime
    /// holds the fire time as DateTime.ToString() text, which AddNotification parses back with
    /// Convert.ToDateTime, so both sides rely on the same culture format.
    /// </summary>
    public class ScheduledNotification {
        public int                 id;
        public string              type;
        public string              message;
        public NotificationPayload notificationPayload;
        public string              dateTime;
    }
    
    /// <summary>
    /// String keys for NotificationDetails and for the type field of scheduled entries; a type with
    /// no entry in NotificationDetails is never scheduled.
    /// </summary>
    public static class NotificationType {
        
        public static string CarDelivery             = "CarDelivery";
        public static string CarUpgrade              = "CarUpgrade";
        public static string CarTuning               = "CarTuning";
        public static string Tire                    = "Tire";
        public static string Neon                    = "Neon";
        public static string Smoke                   = "Smoke";
        public static string Paint                   = "Paint";
        public static string NumberPlate             = "NumberPlate";
        public static string SpecialFuel             = "SpecialFuel";

        public static string DriverDelivery          = "DriverDelivery";
        public static string DriverTraining          = "DriverTraining";
        
        public static string OtherMarketItems        = "OtherMarketItems";
        public static string SuperDeal               = "SuperDeal";
        public static string MarketOffers            = "MarketOffers";
        
        public static string Refill                  = "Refill";
        
        public static string MysteryDriver           = "MysteryDriver";
        public static string DailyEvent              = "DailyEvent";
        public static string SponsoredEvent          = "SponsoredEvent";
        
        public static string FriendsPassYou          = "FriendsPassYou";
        public static string WhatFriendsUpto         = "WhatFriendsUpto";
        public static string Attack                  = "Attack";
        
        public static string UnclaimedAchievementReward = "UnclaimedAchievementReward";

        public static string ReceiveGift             = "ReceiveGift";
        public static string GiftHelpRequest         = "GiftHelpRequest";
        
        public static string Challenge               = "Challenge";
        
        public static string ScheduleEventReminder   = "ScheduleEventReminder";
        
        // Remote generated
        public static string Weekly                  = "Weekly";
        public static string Monthly                 = "Monthly";

        // sent to the friends as a request of this type
        public const int BuyPremiumCarFromMarket     = (int)LorleMex.Wizard.RequestType.NotifyFriends;
    }


	/// <summary>
	/// PlayerPrefs key under which Save writes and Load reads the JSON array of scheduled entries.
	/// </summary>
	private static string PrefsKey = "scheduledNotifications";
	
	public static Dictionary<string, NotificationDetail> NotificationDetails;
	
	/// <summary>
	/// Load sets this to a new list; AddNotification loops over it without a null check, so Load
	/// must run first.
	/// </summary>
	public static List<ScheduledNotification> scheduledNotifications; // for persistence
	
	// Use this for initialization
	void Start () {
        LorleMex.ProfileV0 pp = new LorleMex.ProfileV0 ();
        pp.InitializeLocalNotifications ();

        EtceteraAndroid.resetAskForReview();
        
		// Load replaces the in-memory list with the saved one, so the cancels below can find
		// entries scheduled in earlier sessions.
		Load();
        ClearApplicationBadgeIcon();
        
        // Reschedule weekly and monthly notifications
        CancelNotification(NotificationType.Weekly, null);
        CancelNotification(NotificationType.Monthly, null);
        
        // Cancelling first matters because AddNotification refuses a second entry of the same type
        // when the payload is null, so without the cancel the old date would stay. These dates
        // keep the current time of day, so if Start runs between 00:00 and 06:59 the night check
        // drops both and they stay cancelled.
        ScheduleNotification(NotificationType.Weekly, null, DateTime.Now.AddDays(7));
        ScheduleNotification(NotificationType.Monthly, null, DateTime.Now.AddDays(30));
	}
    
    /// <summary>
    /// The MinValue date tells the main overload to take the fire time from the market item named
    /// by the payload's Key.
    /// </summary>
    public static void ScheduleNotification(string notificationType, NotificationPayload PayloadObj) {
        ScheduleNotification(notificationType, PayloadObj, DateTime.MinValue);
    }
    
    /// <summary>
    /// Returns without scheduling when the type has no details, when no fire time can be worked
    /// out, or when the time falls in the night window; otherwise it builds an entry and passes it
    /// to AddNotification.
    /// </summary>
    public static void ScheduleNotification(string notificationType, NotificationPayload PayloadObj, DateTime fDate) {
        
        Debug.Log ("Scheduling notification : " + notificationType);
        
        if (NotificationDetails == null || NotificationDetails.Count == 0) {
            Debug.Log ("Notification list is null or empty, returning... ");
            return;
        }
        
        if (!NotificationDetails.ContainsKey(notificationType)) {
            Debug.Log ("Notification list doesn't contain " + notificationType + ", returning... ");
            return;
        }
        
        string payload = string.Empty;
        DateTime fireDateTime = DateTime.MinValue;
        
        if (PayloadObj != null) {
            payload = JsonMapper.ToJson(PayloadObj);
        }
        
        Debug.Log ("Payload value : " + payload);
        
        NotificationDetail notifDetail = NotificationDetails[notificationType];
        string message = notifDetail.Message;
        
        // MinValue means no date was given, so the fire time becomes now plus the item's
        // WaitingTime in minutes: a WaitingTime of 90 at 14:00 fires at 15:30. Car items get their
        // name put before the message. If no item is found, fireDateTime stays MinValue and the
        // check below rejects it.
        if (fDate == DateTime.MinValue) {
            
            LorleMex.ProfileV0.Market.Item marketItem = WizardManager.Current.Profile.MarketPlace.GetItem(PayloadObj.Key);
            if (marketItem != null) {
                DateTime now = DateTime.Now;
                fireDateTime = now.AddMinutes(marketItem.WaitingTime);
                if (marketItem.Category == LorleMex.ProfileV0.Market.Category.Car) {
                    message = marketItem.Name + " : " + notifDetail.Message;
                }
            }
        }
        else {
            fireDateTime = fDate;
        }
        
        if (fireDateTime == DateTime.MinValue) {
            Debug.LogError("FireDate time is wrong!!!");
            return;
        }
        
        // Hour runs from 0 to 23, so this rejects any time from 00:00 to 06:59: 06:45 is dropped,
        // while 07:00 is scheduled.
        if (fireDateTime.Hour >= 0 && fireDateTime.Hour <= 6) {
            Debug.Log ("No notification from 12am - 6am : " + fireDateTime.ToString());
            return;
        }
        
        Debug.Log ("scheduled notification of type : " + notificationType +
                   " will be delivered at : " + fireDateTime.ToString() + 
                   " , Current time : " + System.DateTime.Now.ToString() );
        
        // id stays 0 here; AddNotification fills it in once the platform has scheduled the
        // notification.
        ScheduledNotification newNotif = new ScheduledNotification() {
            type = notificationType,
            message = message,
            dateTime = fireDateTime.ToString(),
            notificationPayload = PayloadObj
        };
        
        AddNotification(newNotif);
    }
    
    /// <summary>
    /// Removes at most one entry, since each match ends the loop. If either the stored or the given
    /// payload is null, the first entry of that type matches; otherwise both Key and Index must
    /// match.
    /// </summary>
    public static void CancelNotification(string notificationType, NotificationPayload PayloadObj = null) {
        
        Debug.Log("Canceling notification : " + notificationType);
        
        List<ScheduledNotification> tobeCancels = new List<ScheduledNotification>();
        
        if (scheduledNotifications == null)
            return;
        
        foreach (ScheduledNotification item in scheduledNotifications) {
            if (item.type == notificationType) {
                if (item.notificationPayload == null || PayloadObj == null) {
                    tobeCancels.Add(item);
                    break;
                }
                else if (item.notificationPayload.Key == PayloadObj.Key &&
                         item.notificationPayload.Index == PayloadObj.Index) {
                    tobeCancels.Add(item);
                    break;
                }
            }
        }
        
        foreach (ScheduledNotification item in tobeCancels) {
            Debug.Log("Cancelling notif : " + item.type);
            // The platform notification is cancelled by its stored id before the entry is dropped
            // from the list.
            EtceteraAndroid.cancelNotification(item.id);
            scheduledNotifications.Remove(item);
        }
            
        // Saves even when nothing matched, writing the same list again.
        Save();
    }
    
	public static void AddNotification(ScheduledNotification notif) {
		
		if (notif == null) {
			return;
		}
		
		// Duplicate check: with a null payload on either side, any entry of the same type blocks
		// the add. With both payloads present, type and Key must match, and Index is not compared,
		// unlike in CancelNotification.
		bool toAdd = true;
		foreach (ScheduledNotification item in scheduledNotifications) {
            if (notif.notificationPayload == null || item.notificationPayload == null) {
                if (item.type == notif.type)
                {
                    toAdd = false;
                    break;
                }
            }
            else {
                NotificationPayload nPayload = notif.notificationPayload;
                NotificationPayload iPayload = item.notificationPayload;
                if (item.type == notif.type && nPayload.Key == iPayload.Key) {
                    toAdd = false;
                    break;
                }
            }
		}
		
		if (toAdd) {
			
            if (notif.notificationPayload != null) {
			    Debug.Log("Adding local notification Type : " + notif.type + " payload : " + notif.notificationPayload.Key + " : " + notif.notificationPayload.Index);
            }
            else {
                Debug.Log ("Adding local notification Type : " + notif.type);
            }
			
			// Seconds until firing: a date 7 days ahead gives about 604800, and the cast drops the
			// fraction.
			DateTime notifTime = Convert.ToDateTime(notif.dateTime);
			long secondsToFire = (long)notifTime.Subtract(System.DateTime.Now).TotalSeconds;
            
			// The returned id is kept with the entry so CancelNotification can cancel it later;
			// the message is passed as two of the arguments.
			notif.id = EtceteraAndroid.scheduleNotification(secondsToFire,Config.AppName,notif.message,notif.message,string.Empty,-1);
			scheduledNotifications.Add(notif);
			
			Save();
		}
	}
    
    public static void CancelAllScheduledLocalNotifications() {
        
    }
    
    public static void ClearRecievedLocalNotifications() {
        
    }
    
    public static void ClearApplicationBadgeIcon() {
        
    }
	
	/// <summary>
	/// Always starts from an empty list, so a missing or empty saved string gives no entries rather
	/// than a null list.
	/// </summary>
	static void Load() {
		
		scheduledNotifications = new List<ScheduledNotification>();
		
		string posted = PlayerPrefs.GetString(PrefsKey, string.Empty);
		Debug.Log("Load -- SavedLocalNotifications : " + posted);
        
		if (!string.IsNullOrEmpty(posted)) {

			List<ScheduledNotification> savedNotifications = JsonMapper.ToObject<List<ScheduledNotification>>(posted);
			
			foreach (ScheduledNotification item in savedNotifications) {
				scheduledNotifications.Add(item);
			}
		}
	}
    
    /// <summary>
    /// Serializes the whole list over the previous value, and PlayerPrefs.Save writes it to storage
    /// at once.
    /// </summary>
    static void Save() {

		string result = JsonMapper.ToJson(scheduledNotifications);
		Debug.Log(" Save : " + result);

        PlayerPrefs.SetString(PrefsKey, result);

        PlayerPrefs.Save();
    }

}
