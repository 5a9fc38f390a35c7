/*
 * Loads the inbox from the profile server's GetNotifications and rebuilds the table with one
 * NotificationPrefab item per notification. It also stores the highest notification ID seen for
 * this profile, repositions the table and resets the top menu's notification counter. Load stops
 * any earlier load before starting, so only one coroutine fills the table.
 */
using System;
using System.Collections;
using LorleMex;
using UnityEngine;

public class Inbox : MonoBehaviour
{
    public UITable Table;
    public UIDraggableCamera DragCamera;
    public GameObject NotificationPrefab;

    public void Load()
    {
        // A second Load cancels a load still waiting for its reply; otherwise both would add items
        // to the same table.
        StopAllCoroutines();
        StartCoroutine(LoadNotificationsFromServer());
    }

    IEnumerator LoadNotificationsFromServer()
    {
        // Old items are removed before the request, so after a failed load the table is left
        // empty.
        foreach (Transform child in Table.transform)
        {
            Destroy(child.gameObject);
        }

        var www = new WWW(Config.ProfileServerUrl + "/Api/GetNotifications");
        yield return www;

        // On a network error, an unparsable reply or an error reply, the coroutine ends without
        // changing the stored ID or the menu counter.
        if (www.error != null)
        {
            Debug.LogError(www.error);
            yield break;
        }

        Wizard.NotificationsReply reply = null;
        try
        {
            reply = LitJson.JsonMapper.ToObject<Wizard.NotificationsReply>(www.text);
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message + "request result is : " + www.text);
            yield break;
        }

        if (reply.error != null || reply.notifications == null)
        {
            Debug.LogError(reply.error);
            yield break;
        }

        ProfileV0 profile = WizardManager.Current.Profile;
        // The key is per profile name: a profile "Ann" reads "Ann_LastInboxNotificationID", and 0
        // if it is absent.
        int lastNotificationID = PlayerPrefs.GetInt(profile.Name + "_LastInboxNotificationID", 0);

        foreach (Wizard.NotificationReply notifReply in reply.notifications)
        {
            GameObject item = (GameObject)Instantiate(NotificationPrefab);
            // Setting transform.parent keeps the world transform, so local position and scale are
            // reset afterwards for the table's layout.
            item.transform.parent = Table.transform;
            item.transform.localPosition = Vector3.zero;
            item.transform.localScale = NotificationPrefab.transform.localScale;

            UIDragCamera drag = item.GetComponent<UIDragCamera>();
            if (drag != null)
                drag.draggableCamera = DragCamera;

            item.GetComponent<InboxNotification>().Setup(new PRManager.Notification
            {
                ID = notifReply.ID,
                Icon = notifReply.Icon,
                SpeakerIcon = notifReply.SpeakerIcon,
                Text = notifReply.Message,
                Action = notifReply.Action,
                Data = notifReply.Data,
                ValidFrom = notifReply.After,
                ValidTo = notifReply.Before,
            });

            // IDs are numeric strings and the stored value never goes down: stored 7 with IDs "5"
            // and "9" becomes 9.
            lastNotificationID = Mathf.Max(lastNotificationID, int.Parse(notifReply.ID));
        }

        PlayerPrefs.SetInt(profile.Name + "_LastInboxNotificationID", lastNotificationID);
        Table.Reposition();

        // Once the inbox is shown, the top menu's notification count is set to 0.
        top_menu_gui top = FindObjectOfType(typeof(top_menu_gui)) as top_menu_gui;
        if (top != null)
            top.updatePDANotifications(0);
    }
}
