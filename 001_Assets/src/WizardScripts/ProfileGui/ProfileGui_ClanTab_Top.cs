/*
 * Loads the top clan list once on Start and fills SearchList. OnEnable is empty, so re-enabling
 * the object does not refresh the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static LorleMex.Wizard;


public class ProfileGui_ClanTab_Top : MonoBehaviour
{
    public ClanSearchList SearchList;

    void OnEnable()
    {
    }

    void Start()
    {
        StartCoroutine(GetClans());
    }

    IEnumerator GetClans()
    {
        // No form is passed, so WWW issues a GET rather than the POST used by the other clan
        // requests.
        WWW www = new WWW(Config.ProfileServerUrl + "/Api/GetTop");
        yield return www;

        if (www.error == null)
        {
            try
            {
                LorleMex.Wizard.GetClansReply reply = LitJson.JsonMapper.ToObject<LorleMex.Wizard.GetClansReply>(www.text);

                if (reply.error == null)
                {
                    // On success the server's message is logged and flashed in green before the
                    // list is filled.
                    Debug.Log(reply.message);
                    GuiManager._ShowMessage(reply.message, 5f, Color.green);

                    SearchList.FillWith(reply.clans);
                }
                else
                {
                    GuiManager._ShowMessage(reply.error, 5, Color.red);
                }
            }
            catch (Exception err)
            {
                Debug.LogError(err.Message);
                GuiManager._ShowMessage(err.Message, 5, Color.red);
            }
        }
        else
        {
            Debug.LogError(www.error);
        }
    }
}
