/*
 * Shows a highscore list limited to the player's Facebook friends. On enable it copies each
 * friend's FBId into facebookIds. A coroutine then posts a request with those IDs, an empty
 * country and a limit of 25 to the server's Highscore endpoint, and fills the list with the
 * returned players. With no Facebook players, no request is sent and the title reads "No friends
 * to show".
 */
using LorleMex;
using static LorleMex.Wizard;
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ProfileGui_LoadTopFacebookFriends : MonoBehaviour 
{
    public UILabelDynamic titleMessage;
    public UITable offset;
    public HighscorePlayerList PlayerList;

    /// <summary>
    /// Built in Init and read by GetHighscore, so Init must run before the coroutine starts.
    /// </summary>
    private List<string> facebookIds;

    private int limit = 25;

    void OnEnable()
    {
        Init();
    }

    private void Init()
    {
        if(WizardManager.Current.Profile.FacebookGamePlayers != null && WizardManager.Current.Profile.FacebookGamePlayers.Count > 0)
        {
            if(titleMessage != null)
            {
                titleMessage.TextKey = "Loading...";
                titleMessage.gameObject.SetActive(true);
            }

            facebookIds = new List<string>();
            foreach (FacebookFriend friend in WizardManager.Current.Profile.FacebookGamePlayers)
            {
                facebookIds.Add(friend.FBId);
            }

            if(titleMessage != null)
            {
                titleMessage.TextKey = string.Empty;
                titleMessage.gameObject.SetActive(false);
            }

            StartCoroutine(GetHighscore());
        }
        else
        {
            if(titleMessage != null)
            {
                titleMessage.TextKey = "No friends to show";
                titleMessage.gameObject.SetActive(true);
            }
        }
    }

    private IEnumerator GetHighscore()
    {
        HighscoreRequest request = new HighscoreRequest();
        request.FacebookIds = facebookIds.ToArray();
        request.Country = string.Empty;
        request.Limit = limit;

        WWWForm form = new WWWForm();
        form.AddField("name", WizardManager.Current.Profile.Name);
        form.AddField("req", JsonMapper.ToJson(request));

        WWW www = new WWW(Config.ProfileServerUrl + "/Api/Highscore", form);
        yield return www;

        // On a network error, or a reply without players, the list is left as it was and no
        // message is shown.
        if (www.error == null)
        {
            HighscoreReply reply = null;
            reply = JsonMapper.ToObject<HighscoreReply>(www.text);

            if (reply.Players != null)
            {
                PlayerList.FillWith(reply.Players);
                PlayerList.SendMessage("Reposition", SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    /// <summary>
    /// Removes every child of the table except the one named itemTemplate, then lays the table out
    /// again.
    /// </summary>
    private void clearList()
    {
        if (offset != null)
        {
            // Children are gathered first and destroyed afterwards, so the loop does not change
            // the collection it is walking.
            List<GameObject> list = new List<GameObject>();
            foreach (Transform t in offset.children)
            {
                if (t.name != "itemTemplate")
                {
                    list.Add(t.gameObject);
                }
            }

            foreach (GameObject obj in list)
            {
                DestroyImmediate(obj, true);
            }

            offset.Reposition();
        }
    }
}
