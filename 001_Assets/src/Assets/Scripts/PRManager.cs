/*
 * Keeps a static list of notifications with unique IDs, newest ValidFrom first. Start must run
 * before AddNotification, which otherwise drops its input. When a listener button is passed,
 * adding a notification also raises the shared count, shows the speaker icon and a slider, and
 * reloads any open PRManagerGUI.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Facebook;
using LitJson;



public class PRManager {

	public static List<Notification> PRNotifications;
	
	public class Notification {
		public string ID;
		public string SpeakerIcon;
		public string Text;
		public string Icon;
		public string Action;
		public string Data;
		public DateTime ValidTo;
		public DateTime ValidFrom;
	}

	public static void Start() {
		
		if (PRNotifications == null) {
			PRNotifications = new List<Notification>();
		}
	}
	
	public static void AddNotification(Notification notif, PRManagerListener PRManagerButton) {
	
		if (PRNotifications == null) {
			return;
		}
		
		// Check if notif is already present, return if yes
		foreach (Notification n in PRNotifications) {
			if (n.ID == notif.ID) {
				return;
			}
		}
		
		PRNotifications.Add(notif);
		// Sorts in place by ValidFrom, latest first, so a notification left with the default
		// ValidFrom ends up last.
		PRNotifications = SortDescending(PRNotifications);
		
		if (PRManagerButton != null) {
			if (string.IsNullOrEmpty(notif.SpeakerIcon))
				notif.SpeakerIcon = "pda_screens/PR_big";
			PRManagerListener.NotificationCount++;
			PRManagerButton.PRManagerNotification(true);
			utiles.findChildByName<UITextureDynamic>(PRManagerButton, "image").File = notif.SpeakerIcon;
			PRManagerButton.GetComponent<PRManagerListener>().ShowSlider(notif,5f);
			
			PRManagerGUI gui = UnityEngine.Object.FindObjectOfType(typeof(PRManagerGUI)) as PRManagerGUI;
			if (gui != null) {
				gui.LoadPRNotifications();
			}
		}
	}
	private static List<Notification> SortDescending(List<Notification> list) {
		list.Sort(delegate(Notification a, Notification b) { return b.ValidFrom.CompareTo(a.ValidFrom); });
		return list;
	}
	private static List<Notification> SortAscending(List<Notification> list) {
		list.Sort(delegate(Notification a, Notification b) { return a.ValidFrom.CompareTo(b.ValidFrom); });
		return list;
	}
}
