/*
 * Searches clans by the name typed into clanNameInput, posting it to GetClans and filling
 * SearchList with the result. One search runs on Start with whatever the input holds, and another
 * runs on each press of SearchClanButton.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ProfileGui_ClanTab_Search : MonoBehaviour
{
    public ClanSearchList SearchList;
    Action searchClanBtn;
    UILabel clanNameLabel;

    void Start()
    {
        searchClanBtn = utiles.findChildByName<Action>(gameObject, "SearchClanButton");
        searchClanBtn.Data = this;
        searchClanBtn.OnClicked += (self, d) => { StartCoroutine(GetClans()); };

        clanNameLabel = utiles.findChildByName<UILabel>(gameObject, "clanNameInput");

        StartCoroutine(GetClans());
    }

    /// <summary>
    /// Each call is an independent coroutine, so overlapping searches each fill the list when they
    /// finish, and the last reply to arrive wins.
    /// </summary>
    IEnumerator GetClans()
    {
        string clan_name = clanNameLabel.text;

        WWWForm form = new WWWForm();
        form.AddField("name", clan_name);

        WWW www = new WWW(Config.ProfileServerUrl + "/Api/GetClans", form);
        yield return www;

        if (www.error == null)
        {
            try
            {

                LorleMex.Wizard.GetClansReply reply = LitJson.JsonMapper.ToObject<LorleMex.Wizard.GetClansReply>(www.text);

                if (reply.error == null)
                {
                    SearchList.FillWith(reply.clans);
                }
                else
                {
                    // Server-side errors show in red for 5 seconds, and parse failures do the same
                    // in the catch below. Transport errors only go to the log.
                    GuiManager._ShowMessage(reply.error,5, Color.red);
                }
            }
            catch (Exception err)
            {
                Debug.LogException(err);
                GuiManager._ShowMessage(err.Message, 5, Color.red);
            }
        }
        else
        {
            Debug.LogError(www.error);
        }
    }
}
