/*
 * Collects clan-creation choices from the panel and posts them to the profile server. Start tags
 * the three join-rule buttons with 0, 1 and 2 and wires every button. onJoinRule stores the tag in
 * clanType and swaps textures so only the chosen button looks pressed, while the two arrow buttons
 * step trophiesRequired by 100. The create button runs onCreateClanClick as a coroutine. That
 * coroutine reads the inputs with clanType and trophiesRequired, shows a progress object and waits
 * for the request. It then shows the server's message and refreshes the player's clan, or shows
 * the returned error.
 */
using UnityEngine;
using System.Collections;

public class CreateClanGui : MonoBehaviour
{
    public UIInputDynamic clanNameInput;
    public UILabelDynamic clanTypeLabel;
    public Action anyOnJoinButton;
    public Action inviteJoinButton;
    public Action closedJoinButton;
    public UILabelDynamic clanMinLabel;
    public Action clanMinPrevButton;
    public Action clanMinNextButton;
    public UIInputDynamic clanDescriptionInput;
    public Action clanCreateButton;

    private ClanIconList iconList;
    /// <summary>
    /// Join-rule index taken from the clicked button's tag; it indexes CLANTYPES and is sent as the
    /// "type" field, and its default of 0 matches the pressed texture set in Start.
    /// </summary>
    private int clanType;
    /// <summary>
    /// Starts at 200 and moves only in steps of 100, which keeps it a multiple of 100 inside 0 to
    /// 5000 through both arrow handlers.
    /// </summary>
    private int trophiesRequired = 200;

    void Start()
    {
        // These tags come back as clanType in onJoinRule, so they must stay 0, 1 and 2 to match
        // the texture branches there.
        anyOnJoinButton.Data = 0;
        inviteJoinButton.Data = 1;
        closedJoinButton.Data = 2;

        anyOnJoinButton.OnClicked += onJoinRule;
        inviteJoinButton.OnClicked += onJoinRule;
        closedJoinButton.OnClicked += onJoinRule;

        clanMinPrevButton.OnClicked += onMinTrophiesLeft;
        clanMinNextButton.OnClicked += onMinTrophiesRight;

        clanCreateButton.OnClicked += delegate(Action self, object d) {
            StartCoroutine(onCreateClanClick(d));
        };

        // Shows the first join rule as pressed to match clanType's default of 0.
        anyOnJoinButton.GetComponent<UITextureDynamic>().File = "btn_main_pressed";
    }

    private void onJoinRule(Action self, object data)
    {
        // data is the boxed int set in Start; a value outside 0 to 2 would change no button
        // texture.
        clanType = (int)data;
        clanTypeLabel.TextKey = LorleMex.GameRules.CLANTYPES[clanType];

        if (clanType == 0)
        {
            anyOnJoinButton.GetComponent<UITextureDynamic>().File = "btn_main_pressed";
            inviteJoinButton.GetComponent<UITextureDynamic>().File = "btn_main";
            closedJoinButton.GetComponent<UITextureDynamic>().File = "btn_main";
        }
        else if (clanType == 1)
        {
            anyOnJoinButton.GetComponent<UITextureDynamic>().File = "btn_main";
            inviteJoinButton.GetComponent<UITextureDynamic>().File = "btn_main_pressed";
            closedJoinButton.GetComponent<UITextureDynamic>().File = "btn_main";
        }
        else if (clanType == 2)
        {
            anyOnJoinButton.GetComponent<UITextureDynamic>().File = "btn_main";
            inviteJoinButton.GetComponent<UITextureDynamic>().File = "btn_main";
            closedJoinButton.GetComponent<UITextureDynamic>().File = "btn_main_pressed";
        }
    }

    private void onMinTrophiesLeft(Action self, object data)
    {
        // Steps down by 100 and stops at 0, e.g. 200 → 100 → 0, after which further presses keep
        // it at 0.
        if (trophiesRequired > 0)
        {
            trophiesRequired -= 100;
        }
        else
        {
            trophiesRequired = 0;
        }
        clanMinLabel.TextKey = trophiesRequired.ToString();
    }

    private void onMinTrophiesRight(Action self, object data)
    {
        // Steps up by 100 to a cap of 5000, e.g. 4900 → 5000, after which further presses keep it
        // at 5000.
        if (trophiesRequired < 5000)
        {
            trophiesRequired += 100;
        }
        else
        {
            trophiesRequired = 5000;
        }
        clanMinLabel.TextKey = trophiesRequired.ToString();
    }

    private IEnumerator onCreateClanClick(object data)
    {
        // The icon list is looked up on the first click and cached for later clicks.
        if (iconList == null)
        {
            iconList = FindObjectOfType(typeof(ClanIconList)) as ClanIconList;
        }

        GameObject progress = null;
        progress = ClanGui.ShowProgress();

        // The choices are read at click time, so edits made while the request is pending do not
        // change what is sent.
        string clan_name = clanNameInput.text;
        string symbol = LorleMex.GameRules.SYMBOLS[iconList.CurrentIcon];
        string description = clanDescriptionInput.text;
        int type = clanType;
        int trophy = trophiesRequired;

        WWWForm form = new WWWForm();
        // Besides the clan fields, the form carries the current profile name under "name".
        form.AddField("name", WizardManager.Current.Profile.Name);
        form.AddField("clan_name", clan_name);
        form.AddField("symbol", symbol);
        form.AddField("description", description);
        form.AddField("type", type);
        form.AddField("trophy", trophy);

        WWW www = new WWW(Config.ProfileServerUrl + "/Api/CreateClan", form);
        // Suspends until the request completes; the progress object stays visible meanwhile.
        yield return www;

        // Progress is removed before both outcomes are handled, so it does not linger on the error
        // paths.
        if (progress) Destroy(progress);

        if (www.error == null)
        {
            var reply = LitJson.JsonMapper.ToObject<LorleMex.Wizard.CreateClanReply>(www.text);

            if (reply.error == null)
            {
                Debug.Log(reply.message);
                GuiManager._ShowMessage(reply.message, 5.0f, Color.green);

                // ReloadMyClan starts only after GetMyClan has completed.
                yield return StartCoroutine(ClanGui.Instanse.GetMyClan());
                StartCoroutine(ClanGui.Instanse.ReloadMyClan());
            }
            else
            {
                GuiManager.ShowOKMessage2("Failed!", reply.error);
            }
        }
        else
        {
            Debug.LogError(www.error);
        }
        yield break;
    }

}
