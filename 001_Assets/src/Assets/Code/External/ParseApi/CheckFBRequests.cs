using System;
using System.Collections;
using LitJson;
using LorleMex;
using UnityEngine;

public class CheckFBRequests : MonoBehaviour
{
    void Start()
    {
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
        foreach (Wizard.Request request in reply.Requests)
        {
            if (!request.Accepted && !request.Declined && !request.Used)
                pending++;
        }

        if (pending > 0)
            NotificationManager.ScheduleNotification(NotificationManager.NotificationType.ReceiveGift, null);
    }
}
