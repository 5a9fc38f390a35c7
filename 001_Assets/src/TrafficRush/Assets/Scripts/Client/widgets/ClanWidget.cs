/*
 * Main-menu widget with the player's clan summary. About once per second _update picks one state,
 * no connection, clan loading, no clan or loaded, and shows status text or the clan icon, name,
 * score, improvement and faces from up to five recent chat messages. Clicking the widget or a face
 * row opens the full clan page after the same connection and loading checks.
 */
using UnityEngine;
using System;
using LorleMex;

public class ClanWidget : MonoBehaviour 
{
    public UITextureDynamic clanIcon;
    public UILabelDynamic clanNameLabel;
    public UITextureDynamic trophyIcon;
    public UILabelDynamic trophyLabel;
    public UITextureDynamic improvementIcon;
    public UILabelDynamic improvementLabel;
    public UILabelDynamic titleLabel;
    public UILabelDynamic errorLabel;
    public UILabelDynamic bigErrorLabel;

    public Action viewClanTab;

    public GameObject notificationObject;
    public UILabelDynamic notificationLabel;

    [HideInInspector]
    public ClanWidgetMemberDetail[] detailes;

    private ClanGui clanGui;

    float elapsed = 0f;
    float updateTime = 1f;

    // Use this for initialization
    void Start()
    {
        clanGui = ClanGui.Instanse;

        viewClanTab.OnClicked += onViewPage;

        // Start clears the widget and runs one update at once instead of waiting for the first
        // timer tick.
        Hide();

        _update();

        // Face rows start hidden; each row is a button that opens the clan page too.
        for (int i = 0; i < detailes.Length; i++)
        {
			detailes[i].gameObject.SetActive(false);
	        detailes[i].GetComponent<Action>().OnClicked += onViewPage;
        }
    }

    public void Hide()
    {
        errorLabel.TextKey = " ";
        bigErrorLabel.TextKey = " ";
        titleLabel.enabled = false;
        clanIcon.enabled = false;
        clanNameLabel.TextKey = " ";
        trophyIcon.enabled = false;
        trophyLabel.TextKey = " ";
        improvementIcon.enabled = false;
        improvementLabel.TextKey = " ";
        for (int i = 0; i < detailes.Length; i++)
        {
            detailes[i].gameObject.SetActive(false);
        }
    }

    void onViewPage(Action self, object data)
    {
        if (!TelvabexGUI.MainGui.CheckInternetConnection())
        {
            GuiManager.ShowOKMessage2("No Internet", "Can not connect to internet. try again later", "OK", null, "Generic/dialogues/pr_manager", "OKmessageButton");
            return;
        }

        // The clan id must come from the server first; a player with id above zero must also have
        // the clan itself loaded.
        if (!clanGui.GotMyClanIdFromServer)
        {
            GuiManager.ShowOKMessage2("Wait", "Please wait till your clan is loaded", "OK", null, "Generic/dialogues/pr_manager", "OKmessageButton");
            return;
        }
        if (clanGui.GotMyClanIdFromServer)
        {
            if (clanGui.myClanId > 0)
            {
                if (!clanGui.GotMyClanFromServer)
                {
                    GuiManager.ShowOKMessage2("Wait", "Please wait till your clan is loaded", "OK", null, "Generic/dialogues/pr_manager", "OKmessageButton");
                    return;
                }
            }
        }

        // The widget hides itself and other main panels before the clan page is shown.
        gameObject.SetActive(false);
        ClanGui.Instanse.page.SetActive(true);
        TelvabexGUI.MainGui.postImageToFacebook.SetActive(false);
        TelvabexGUI.MainGui.rewardGui.gameObject.SetActive(false);
        TelvabexGUI.MainGui.chatGui.SetActive(false);
        // Clicks the chat tab first and then the my clan tab.
        clanGui.clanChatButton.OnClick();
        clanGui.myClanButton.OnClick();
    }

    void _update()
    {
        // Fewer than both a connection and a finished tutorial shows the no-internet text.
        if (TelvabexGUI.MainGui.CheckInternetConnection() && WizardManager.Current.Profile.TutorialFinished)
        {
            if (ClanGui.Instanse.GotMyClanIdFromServer)
            {
                // An id of zero or less means the player has no clan.
                if (ClanGui.Instanse.myClanId <= 0)
                {
                    Hide();
                    errorLabel.TextKey = "please join clan";
                    bigErrorLabel.TextKey = "Join Clan";
                }
                else
                {
                    if (!ClanGui.Instanse.GotMyClanFromServer)
                    {
                        Hide();
                        errorLabel.TextKey = "loading clan";
                        bigErrorLabel.TextKey = "Loading Clan";
                    }
                    else
                        if (ClanGui.Instanse.GotMyClanFromServer)
                        {
                            titleLabel.enabled = true;
                            clanIcon.enabled = true;
                            trophyIcon.enabled = true;
                            improvementIcon.enabled = true;

                            var clan = clanGui.myClan;

                            errorLabel.TextKey = " ";
                            bigErrorLabel.TextKey = " ";

                            clanIcon.File = GameRules.GetSymbolPath(clan.symbol);
                            clanNameLabel.TextKey = clan.name;
                            trophyLabel.TextKey = clan.score.ToString();
                            improvementLabel.TextKey = clan.improvement.ToString();

                            // fiil in messages
                            int i = 0, max = Mathf.Min(clanGui.chatGui.Messages.Count, 5);
                            for (i = 0; i < detailes.Length; i++)
                            {
                                if (i >= max)
                                {
                                    detailes[i].gameObject.SetActive(false);
                                    continue;
                                }
                                detailes[i].gameObject.SetActive(true);

                                var msg = clanGui.chatGui.Messages[i];
                                msg.SetPhotoTo(detailes[i].faceTexture);
                            }
                        }
                }
            }
            else
            {
                errorLabel.TextKey = "loading clan";
                bigErrorLabel.TextKey = "Loading Clan";
            }
        }
        else
        {
            errorLabel.TextKey = "Check your internet connection";
            bigErrorLabel.TextKey = "No Internet";
        }
        // The UIPanel, if present, is refreshed so label and texture changes are drawn.
        UIPanel panel = GetComponent<UIPanel>();
        if (panel)
        {
            panel.Refresh();
        }
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        // updateTime is 1 second, and elapsed is reset to zero rather than reduced.
        if (elapsed > updateTime)
        {
            elapsed = 0;
            _update();
        }
    }

    void OnEnable()
    {
        Debug.Log("Active");
    }
}
