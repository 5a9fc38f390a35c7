/*
 * Shows one clan's details and member list, and lets the local player join or leave it through the
 * profile server. SetClan stores the server's view reply and the my-clan flag, then runs Init;
 * Start runs Init as well, so a reply must already be set by then because Init reads clan fields
 * without a null check. Init fills the labels, wires the Back button, and points the single
 * Leave/Join button at a leave or join handler depending on whether the player's name is among the
 * members. The join and leave coroutines post to the server and, on success, hand control to the
 * ProfileGui_ClanTab found in the scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static LorleMex.Wizard;

public class ProfileGui_ClanTab_Clan : MonoBehaviour
{
    Action leaveClanBtn;
    Action backBtn;
    LorleMex.Wizard.ViewClanReply clan;
    bool myclan;
    public ClanMembersList MemberList;

    public void SetClan(LorleMex.Wizard.ViewClanReply reply, bool myclan)
    {
        this.clan = reply;
        this.myclan = myclan;

        Init();
    }

    /// <summary>
    /// Linear scan that matches each member name against the current profile name; it gives false
    /// when the clan or its member array is null.
    /// </summary>
    bool IamAMember()
    {
        if (clan != null && clan.members != null)
        {
            foreach (LorleMex.Wizard.ClanMemberReply m in clan.members)
            {
                if (m.name == WizardManager.Current.Profile.Name) return true;
            }
        }
        return false;
    }

    void Start()
    {
        Init();
    }
    void Init()
    {
        // info
        {
            UILabel _nameLabel = utiles.findChildByName<UILabel>(gameObject, "nameLabel");
                       _nameLabel.text = clan.name;
           
            UILabel _descriptionLabel = utiles.findChildByName<UILabel>(gameObject, "descriptionLabel");
                    _descriptionLabel.text = clan.decription;
         
            UILabel _minTrophiesLabel = utiles.findChildByName<UILabel>(gameObject, "minTrophiesLabel");
                    _minTrophiesLabel.text = clan.trophy.ToString();
         
            UILabel _typeLabel = utiles.findChildByName<UILabel>(gameObject, "typeLabel");
                    _typeLabel.text = clan.type;
         
            UILabel _trophiesLabel = utiles.findChildByName<UILabel>(gameObject, "trophiesLabel");
                    _trophiesLabel.text = clan.trophy.ToString();


            backBtn = utiles.findChildByName<Action>(gameObject, "BackBtn");
            backBtn.Data = this;
            // The same button reads "GARAGE" when showing the player's own clan and "BACK" for any
            // other clan.
            utiles.findChildByName<UILabel>(backBtn.gameObject, "label").text = myclan?"GARAGE":"BACK";

            backBtn.OnClicked += (self, d) =>
            {
                // The tab is looked up at click time rather than cached, so whichever
                // ProfileGui_ClanTab exists when the button is pressed receives the call.
                ProfileGui_ClanTab tab = FindObjectOfType(typeof(ProfileGui_ClanTab)) as ProfileGui_ClanTab;
                tab.OnViewClanBack();
            };
        }


        // buttons
        leaveClanBtn = utiles.findChildByName<Action>(gameObject, "LeaveBtn");
        leaveClanBtn.Data = this;

        if (IamAMember())
        {
            leaveClanBtn.gameObject.GetComponentInChildren<UILabel>().text = "LEAVE";
            // Init can run twice (from SetClan and from Start), so both handlers are removed
            // before one is added, leaving exactly one subscribed; removing a handler that is not
            // attached does nothing.
            leaveClanBtn.OnClicked -= startLeaveClanClick;
            leaveClanBtn.OnClicked -= startJoinClanClick;
            leaveClanBtn.OnClicked += startLeaveClanClick;
        }
        else
        {
            leaveClanBtn.gameObject.GetComponentInChildren<UILabel>().text = "JOIN";
            leaveClanBtn.OnClicked -= startLeaveClanClick;
            leaveClanBtn.OnClicked -= startJoinClanClick;
            leaveClanBtn.OnClicked += startJoinClanClick;
        }

        // list
        if(clan != null&&clan.error==null)
        MemberList.FillWith(clan.members, clan);
    }

    void startLeaveClanClick(Action self, object data)
    {
        StartCoroutine(onLeaveClanClick());
    }
    void startJoinClanClick(Action self, object data)
    {
        // The 50-member cap is checked on the client before any request; for example, a clan with
        // 50 members shows the "Clan is full." dialog and no request is sent, while one with 49
        // proceeds to the join coroutine.
        int numOfMembers = clan.members.Length;

        if (numOfMembers >= 50)
        {
            GuiManager.ShowOKMessage2(
                "Failed",
                "Clan is full.",
                "OK",
                null,
                "Generic/dialogues/pr_manager",
                "OKmessageButton");
        }
        else
        {
            StartCoroutine(onJoinClanClick());
        }
    }

    /// <summary>
    /// Two requests run in sequence: JoinClan, then ViewClan for the same clan_id, so the tab
    /// receives a fresh reply that includes the new membership. It gets that reply through MyClan
    /// before OnClanJoin. A transport error on the first request ends the coroutine without any
    /// dialog.
    /// </summary>
    IEnumerator onJoinClanClick()
    {
        WWWForm form = new WWWForm();
        form.AddField("name", WizardManager.Current.Profile.Name);
        form.AddField("clan_id", clan.clan_id);

        WWW www = new WWW(Config.ProfileServerUrl + "/Api/JoinClan", form);
        yield return www;

        if (www.error == null)
        {
            LorleMex.Wizard.JoinClanReply reply = null;
            reply = LitJson.JsonMapper.ToObject<LorleMex.Wizard.JoinClanReply>(www.text);

            if (reply != null && reply.error == null)
            {   
                ProfileGui_ClanTab clanTab = FindObjectOfType(typeof(ProfileGui_ClanTab)) as ProfileGui_ClanTab;
                {
                    // request the view clan after joining
                    WWWForm form2 = new WWWForm();
                    form2.AddField("name", WizardManager.Current.Profile.Name);
                    form2.AddField("clan_id", clan.clan_id);

                    WWW www2 = new WWW(Config.ProfileServerUrl + "/Api/ViewClan", form2);
                    yield return www2;

                    if (www2.error == null)
                    {
                        LorleMex.Wizard.ViewClanReply reply2 = LitJson.JsonMapper.ToObject<LorleMex.Wizard.ViewClanReply>(www2.text);

                        // Only a reply without an error reaches the tab; otherwise the server's
                        // error text is shown in a Join Clan dialog.
                        if(reply2.error==null)
                        {
                            clanTab.MyClan(reply2);
                            clanTab.OnClanJoin();
                        }
                        else
                        {
                            GuiManager.ShowOKMessage2(
                            "Join Clan",
                            reply2.error,
                            "OK",
                            null,
                            "Generic/dialogues/pr_manager",
                            "OKmessageButton");
                        }
                    }
                    else
                    {
                        GuiManager.ShowOKMessage2(
                            "Join Clan",
                            www2.error,
                            "OK",
                            null,
                            "Generic/dialogues/pr_manager",
                            "OKmessageButton");
                    }
                }

                
            }
            else if (reply != null)
            {
                GuiManager.ShowOKMessage2(
                    "Join Clan",
                    reply.error,
                    "OK",
                    null,
                    "Generic/dialogues/pr_manager",
                    "OKmessageButton");
            }
        }
        
    }
    /// <summary>
    /// On success the tab's OnClanLeave takes over. Both server errors and transport errors appear
    /// as a red message for 5 seconds rather than as an OK dialog.
    /// </summary>
    IEnumerator onLeaveClanClick()
    {
        WWWForm form = new WWWForm();
        form.AddField("name", WizardManager.Current.Profile.Name);
        form.AddField("clan_id", clan.clan_id);

        WWW www = new WWW(Config.ProfileServerUrl + "/Api/LeaveClan", form);
        yield return www;

        if (www.error == null)
        {
            LorleMex.Wizard.LeaveClanReply reply = null;
            reply = LitJson.JsonMapper.ToObject<LorleMex.Wizard.LeaveClanReply>(www.text);

            if (reply != null && reply.error == null)
            {
                ProfileGui_ClanTab clanTab = FindObjectOfType(typeof(ProfileGui_ClanTab)) as ProfileGui_ClanTab;
                clanTab.OnClanLeave();
            }
            else if (reply != null)
            {
                GuiManager._ShowMessage(reply.error, 5f, Color.red);
            }
        }
        else
        {
            GuiManager._ShowMessage(www.error, 5f, Color.red);
        }
    }
}
