/*
 * Collects the settings for a new clan and posts them to the profile server's CreateClan endpoint.
 * The name and description come from input labels and the symbol from the ClanIconList found in
 * the scene. Arrow buttons step the type index through GameRules.CLANTYPES and the minimum
 * trophies in steps of 100 between 0 and 5000. On success the tab's OnClanJoin takes over.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ProfileGui_ClanTab_Create : MonoBehaviour
{
    Action createClanBtn;
    UILabel clanNameLabel;
    UILabel clanDescriptionLabel;
    ClanIconList iconList;
    /// <summary>
    /// Index into GameRules.CLANTYPES; it starts at 0, and that index, not the type text, is what
    /// the request sends.
    /// </summary>
    int clanType;
    UILabelDynamic clanTypeLabel;
    UILabelDynamic trophyLabel;
    /// <summary>
    /// Starts at 200 and moves only in steps of 100, so it always stays a multiple of 100.
    /// </summary>
    int trophiesRequired = 200;

    void Start()
    {
        createClanBtn = utiles.findChildByName<Action>(gameObject, "CreateClanButton");
        createClanBtn.Data = this;
        // Each click starts a new coroutine, so repeated clicks can send several CreateClan
        // requests.
        createClanBtn.OnClicked += (self, d) => {StartCoroutine(onCreateClanClick(d)); };

        clanNameLabel = utiles.findChildByName<UILabel>(gameObject, "clanNameInput");
        clanDescriptionLabel = utiles.findChildByName<UILabel>(gameObject, "clanDescriptionInput");
        iconList = FindObjectOfType(typeof(ClanIconList)) as ClanIconList;

        clanTypeLabel = utiles.findChildByName<UILabelDynamic>(gameObject, "clanTypeDescriptionLabel");
        trophyLabel = utiles.findChildByName<UILabelDynamic>(gameObject, "minTrophiesDescriptionLabel");
        Action clanTypeLeftBtn = utiles.findChildByName<Action>(gameObject, "clanTypeLeft");
        clanTypeLeftBtn.OnClicked += onClanLeft;

        Action clanTypeRightBtn = utiles.findChildByName<Action>(gameObject, "clanTypeRight");
        clanTypeRightBtn.OnClicked += onClanRight;

        // The control named minTrophyLeft lowers the requirement and minTrophyRight raises it,
        // whatever the local variable names suggest.
        Action trophyUpButton = utiles.findChildByName<Action>(gameObject, "minTrophyLeft");
        trophyUpButton.OnClicked += onMinTrophiesLeft;

        Action trophyDownButton = utiles.findChildByName<Action>(gameObject, "minTrophyRight");
        trophyDownButton.OnClicked += onMinTrophiesRight;
    }

    void onClanLeft(Action self, object data)
    {
        // Clamps at the first type: pressing left at index 0 leaves it at 0, and the label still
        // refreshes to CLANTYPES[0].
        if (clanType > 0)
        {
            clanType--;
        }
        else
        {
            clanType = 0;
        }

        clanTypeLabel.TextKey = LorleMex.GameRules.CLANTYPES[clanType];
    }

    void onClanRight(Action self, object data)
    {
        // Clamps at the last type; with three types the index goes 0→1→2 and then stays at 2.
        if (clanType < LorleMex.GameRules.CLANTYPES.Length - 1)
        {
            clanType++;
        }
        else
        {
            clanType = LorleMex.GameRules.CLANTYPES.Length - 1;
        }

        clanTypeLabel.TextKey = LorleMex.GameRules.CLANTYPES[clanType];
    }

    void onMinTrophiesLeft(Action self, object data)
    {

        // Starting from 200, presses give 100, then 0, then the else branch holds it at 0.
        if (trophiesRequired > 0)
        {
            trophiesRequired -= 100;
        }
        else
        {
            trophiesRequired = 0;
        }
        
        trophyLabel.TextKey = trophiesRequired.ToString();

    }

    void onMinTrophiesRight(Action self, object data)
    {
        // 4900 rises to 5000; at 5000 the test fails and the value stays at 5000.
        if (trophiesRequired < 5000)
        {
            trophiesRequired += 100;
        }
        else
        {
            trophiesRequired = 5000;
        }

        trophyLabel.TextKey = trophiesRequired.ToString();
    }

    IEnumerator onCreateClanClick(object data)
    {
        // Values are read when the coroutine starts, so changes made while the request is in
        // flight are not sent. The symbol is sent as the SYMBOLS string at the icon list's current
        // index.
        string clan_name = clanNameLabel.text;
        string symbol = LorleMex.GameRules.SYMBOLS[iconList.CurrentIcon];
        string description = clanDescriptionLabel.text;
        int type = clanType;
        int trophy = trophiesRequired ;

        WWWForm form = new WWWForm();
        form.AddField("name", WizardManager.Current.Profile.Name);
        form.AddField("clan_name", clan_name);
        form.AddField("symbol", symbol);
        form.AddField("description", description);
        form.AddField("type", type);
        form.AddField("trophy", trophy);

        WWW www = new WWW(Config.ProfileServerUrl + "/Api/CreateClan", form);
        yield return www;

        if (www.error == null)
        {
            // Parsing sits inside the try, so a malformed response or a null reply shows a Failed!
            // dialog with the exception message. A transport error is only logged.
            try
            {
                LorleMex.Wizard.CreateClanReply reply = LitJson.JsonMapper.ToObject<LorleMex.Wizard.CreateClanReply>(www.text);

                if (reply.error == null)
                {
                    Debug.Log(reply.message);
                    GuiManager._ShowMessage(reply.message, 5f, Color.green);

                    ProfileGui_ClanTab clanTab = FindObjectOfType(typeof(ProfileGui_ClanTab)) as ProfileGui_ClanTab;
                    clanTab.OnClanJoin();
                }
                else
                {
                    GuiManager.ShowOKMessage2(
                    "Failed!",
                        reply.error,
                        "OK",
                        null,
                        "Generic/dialogues/pr_manager",
                        "OKmessageButton");
                }
            }
            catch (Exception err)
            {
                Debug.LogError(err.Message);
                
                GuiManager.ShowOKMessage2(
                "Failed!",
                 err.Message,
                "OK",
                null,
                "Generic/dialogues/pr_manager",
                "OKmessageButton");
            }
        }
        else
        {
            Debug.LogError(www.error);
        }
    }

}
