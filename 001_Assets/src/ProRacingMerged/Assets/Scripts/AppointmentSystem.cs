/*
 * Keeps a count of appointment notifications in step with the profile. An added appointment whose
 * type names a calendar event raises the count and posts a notification valid from its creation
 * for the event's grace period in days. A change of appointments caps the count at the number
 * neither played nor denied, and each change is copied to AppointmentsNotificationCount.
 */
using UnityEngine;
using System;
using LorleMex;

public class AppointmentSystem : MonoBehaviour {

    public static int NotificationCount = 0;

    public static void OnAppointmentAdd(object data)
    {
        ProfileV0.Appointment appointment = data as ProfileV0.Appointment;
        if (appointment == null)
            return;

        ProfileV0 profile = WizardManager.Current.Profile;
        string eventID = appointment.Type.ToString();
        // An appointment whose type has no calendar event is neither counted nor notified.
        if (profile.AllCalendarEvents == null || !profile.AllCalendarEvents.ContainsKey(eventID))
            return;

        NotificationCount++;
        profile.AppointmentsNotificationCount = NotificationCount;

        ProfileV0.CalendarEvent calendarEvent = profile.AllCalendarEvents[eventID];
        PRManager.Notification notification = new PRManager.Notification
        {
            ID = eventID,
            Icon = calendarEvent.Icon,
            Text = calendarEvent.Message,
            Action = calendarEvent.Action,
            ValidFrom = appointment.CreatedAt,
            ValidTo = appointment.CreatedAt.AddDays(calendarEvent.GracePeriod),
        };

        PRManagerListener listener = FindObjectOfType(typeof(PRManagerListener)) as PRManagerListener;
        PRManager.AddNotification(notification, listener);
    }

    public static void OnAppointmentChanged()
    {
        ProfileV0 profile = WizardManager.Current.Profile;

        int count = 0;
        if (profile.CurrentAppointments != null)
        {
            foreach (ProfileV0.Appointment appointment in profile.CurrentAppointments)
            {
                if (!appointment.Played && !appointment.Denied)
                    count++;
            }
        }

        // This can only lower the count: with 3 notified and 1 open appointment it becomes 1, but
        // with 1 notified and 3 open it stays 1.
        NotificationCount = Math.Min(NotificationCount, count);
        profile.AppointmentsNotificationCount = NotificationCount;
    }
}
