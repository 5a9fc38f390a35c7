/*
 * Fetches the player's gift requests from the profile server once, on Start, and fills a list with
 * one item for each request the player can still act on. The coroutine posts the profile name and
 * parses the JSON reply. For each showable request it calls Show, which reuses or clones the
 * template Item under its parent. A local notification is scheduled when any request is still
 * unanswered.
 */
using System;
using System.Collections;
using LitJson;
using LorleMex;
using UnityEngine;

public class CheckFBRequests : MonoBehaviour
{
    // the received-gifts tab's item (FBGUI): one is shown for each request the player can answer or claim
    public FBRecieveGift Item;

    void Start()
    {
        // The template stays hidden; only copies or reused siblings are shown.
        if (Item != null)
            Item.gameObject.SetActive(false);
        StartCoroutine("LoadRequestsFromServer");
    }

    IEnumerator LoadRequestsFromServer()
    {
        WWWForm form = new WWWForm();
        form.AddField("name", WizardManager.Current.Profile.Name);

        WWW www = new WWW(Config.ProfileServerUrl + "/Api/GetRequests", form);
        yield return www;

        if (www.error != null)
        {
            Debug.LogError(www.error);
            yield break;
        }

        Wizard.GetRequestsReply reply = null;
        try
        {
            reply = JsonMapper.ToObject<Wizard.GetRequestsReply>(www.text);
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message + "request result is : " + www.text);
            yield break;
        }

        if (reply.Error != null || reply.Requests == null)
        {
            Debug.LogError(reply.Error);
            yield break;
        }

        int pending = 0;
        int shown = 0;
        foreach (Wizard.Request request in reply.Requests)
        {
            // Pending means untouched; an accepted request is still shown when the player sent it,
            // but it is not pending.
            if (!request.Accepted && !request.Declined && !request.Used)
                pending++;
            if (Item != null && !request.Declined && !request.Used && (!request.Accepted || request.SenderName == WizardManager.Current.Profile.Name))
                Show(request, shown++);
        }

        if (pending > 0)
            NotificationManager.ScheduleNotification(NotificationManager.NotificationType.ReceiveGift, null, DateTime.Now);
    }

    void Show(Wizard.Request request, int index)
    {
        Transform list = Item.transform.parent;
        // Children are reused by position, so the template itself, when it is the first child,
        // serves index 0; clones are made only beyond the existing child count.
        GameObject item = index < list.childCount ? list.GetChild(index).gameObject : (GameObject)Instantiate(Item.gameObject);
        item.transform.parent = list;
        item.SetActive(true);
        FBRecieveGift gift = item.GetComponent<FBRecieveGift>();
        gift.Setup(request);
        gift.Button.gameObject.SetActive(true);
    }
}
