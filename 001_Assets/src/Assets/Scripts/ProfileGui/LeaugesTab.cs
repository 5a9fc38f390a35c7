/*
 * Drives a profile tab that switches between an info panel and a league panel. On enable it
 * subscribes the two tab buttons, shows the info panel and starts one GetLeauge request. That
 * request posts the profile's league to the server, fills the league panel's labels, icons and
 * leader list, and then sets leagueReadyToShow. ShowLeague opens the league panel only when that
 * flag is set and the profile's trophies reach the minimum of league ID 1; otherwise it hides the
 * league button. OnDisable removes the handlers and stops the request.
 */
using System.Collections;
using LorleMex;
using static LorleMex.Wizard;
using UnityEngine;

public class ProfileGui_LeaugesTab : MonoBehaviour
{
    public Action infoAction;
    public Action leagueAction;
    public Transform Info;
    public Transform Leauge;
    public LeaugePlayerList PlayerList;
    public ClanSearchList ClanList;

    /// <summary>
    /// Set only after a reply with league data arrives, so ShowLeague never opens a league panel
    /// that has not been filled.
    /// </summary>
    private bool leagueReadyToShow = false;

    void OnEnable()
    {
        if (infoAction)
        {
            infoAction.OnClicked += ShowInfo;
        }

        if (leagueAction)
        {
            leagueAction.OnClicked += ShowLeague;
        }
        ShowInfo(null, null);

        // Stops a request left over from an earlier enable, so only one GetLeauge runs at a time.
        StopAllCoroutines();
        StartCoroutine(GetLeauge());
    }

    void OnDisable()
    {
        if (infoAction)
        {
            infoAction.OnClicked -= ShowInfo;
        }
        if (leagueAction)
        {
            leagueAction.OnClicked -= ShowLeague;
        }

        StopAllCoroutines();
    }

    public void ShowLeague(Action self, object data)
    {
        GameRules.Leauge leauge = GameRules.GetLeagueByID(1);
        // Example: with 40 trophies and a league 1 minimum of 100, the tab stays on info. Inside
        // this branch the SetActive argument is always false, so the button is hidden.
        if(!leagueReadyToShow || WizardManager.Current.Profile.Trophy<leauge.Min)
        {
            leagueAction.gameObject.SetActive(leagueReadyToShow && WizardManager.Current.Profile.Trophy>=leauge.Min);
            return;
        }
        Info.gameObject.SetActive(false);
        Leauge.gameObject.SetActive(true);
    }

    public void ShowInfo(Action self, object data)
    {
        Info.gameObject.SetActive(true);
        Leauge.gameObject.SetActive(false);

        GameRules.Leauge leauge = GameRules.GetLeagueByID(1);
        // Below the entry minimum, the info panel's league name label is replaced by a hint that
        // embeds that minimum.
        if(WizardManager.Current.Profile.Trophy<leauge.Min)
        {
            UILabelDynamic curr_name = utiles.findChildByName<UILabelDynamic>(Info.gameObject, "league_curr_name");
            curr_name.TextKey = "To Enter League\nget atleast _s " + leauge.Min + " s_ trophies";
        }
    }

    private IEnumerator GetLeauge()
    {
        // The button stays hidden while the request is in flight; the last line of this method
        // decides whether it reappears.
        leagueAction.gameObject.SetActive(false);

        // set player count and get value
        WWWForm form = new WWWForm();
        form.AddField("league", WizardManager.Current.Profile.League);
        form.AddField("limit", "10");

        WWW www = new WWW(Config.ProfileServerUrl + "/Api/GetLeauge", form);
        yield return www;

        if (www.error == null)
        {
            LeaugeReply reply = null;
            reply = LitJson.JsonMapper.ToObject<LeaugeReply>(www.text);

            if(reply.leauge != null)
            {
                UILabelDynamic leauge_curr_name = utiles.findChildByName<UILabelDynamic>(Leauge.gameObject, "league_curr_name");
                leauge_curr_name.TextKey = reply.leauge.Name;

                UITextureDynamic league_curr_icon = utiles.findChildByName<UITextureDynamic>(Leauge.gameObject, "league_curr_icon");
                league_curr_icon.File = reply.leauge.Icon;

                UILabelDynamic leauge_curr_division = utiles.findChildByName<UILabelDynamic>(Leauge.gameObject, "league_curr_division");
                // For example, Min 100 and Max 199 give the text "100 - 199".
                leauge_curr_division.TextKey = reply.leauge.Min.ToString() + " - " + reply.leauge.Max.ToString();

                UILabelDynamic league_next_name = utiles.findChildByName<UILabelDynamic>(Leauge.gameObject, "league_next_name");
                league_next_name.TextKey = reply.leauge.NextName;

                UILabelDynamic league_next_range = utiles.findChildByName<UILabelDynamic>(Leauge.gameObject, "league_next_range");
                league_next_range.TextKey = reply.leauge.NextRange;

                UITextureDynamic league_next_icon = utiles.findChildByName<UITextureDynamic>(Leauge.gameObject, "league_next_icon");
                league_next_icon.File = reply.leauge.NextIcon;

                PlayerList.FillWith(reply.leaders);

                leagueReadyToShow = true;
                // Once the data is loaded, this switches straight to the league panel if the
                // trophy check passes.
                ShowLeague(null, null);
            }
            else
            {
                leagueReadyToShow = false;
            }
        }
        else
        {
            leagueReadyToShow = false;
        }
        GameRules.Leauge leauge = GameRules.GetLeagueByID(1);
        leagueAction.gameObject.SetActive(leagueReadyToShow && WizardManager.Current.Profile.Trophy>=leauge.Min);
    }
}
