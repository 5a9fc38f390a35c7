/*
 * Shows a top-players highscore list with global, local and friends tabs. When isComingSoon is
 * set, enabling only hides the child named Panel and shows the coming_soon child. Otherwise Init
 * finds the three tab buttons by name, subscribes their handlers and opens the global tab. Each
 * tab handler stops the running request, swaps the button icons, clears the table, builds a
 * HighscoreRequest and starts GetHighscore by name, which posts the request to the server and then
 * fills the list or shows a status in the title label.
 */
using LorleMex;
using static LorleMex.Wizard;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ProfileGui_LoadTopPlayers : MonoBehaviour 
{
    public UILabelDynamic titleMessage;
    public UITable offset;
    public HighscorePlayerList PlayerList;

    private Action globalButton;
    private Action localButton;
    private Action friendButton;

    /// <summary>
    /// Refilled by the friends tab from the profile's Facebook players; the global and local tabs
    /// send no IDs.
    /// </summary>
    private List<string> facebookIds;
    /// <summary>
    /// Empty for the global and friends tabs; holds the profile's country code for the local tab.
    /// </summary>
    private string countryCode = string.Empty;

    private int limit = 25;

	/// <summary>
	/// Public, so it can be set on the component; when it is true, enabling never calls Init and
	/// never makes a request.
	/// </summary>
	public bool isComingSoon = true;

    void OnEnable()
    {
		if(isComingSoon){
			utiles.enableChildrenByName(transform, false, "Panel");
			utiles.enableChildrenByName(transform, true, "coming_soon");
		}else{
			utiles.enableChildrenByName(transform, false, "coming_soon");
        	Init();
		}
    }

    private void Init()
    {
        globalButton = utiles.findChildByName<Action>(transform, "globalButton");
        if (globalButton != null)
        {
            globalButton.OnClicked += onGlobalClicked;
        }

        localButton = utiles.findChildByName<Action>(transform, "localButton");
        if (localButton != null)
        {
            localButton.OnClicked += onLocalClicked;
        }

        friendButton = utiles.findChildByName<Action>(transform, "friendButton");
        if (friendButton != null)
        {
            friendButton.OnClicked += onFriendClicked;
        }

        facebookIds = new List<string>();
        countryCode = string.Empty;
        limit = 25;

        onGlobalClicked(null, null);
    }

    /// <summary>
    /// Takes an object because it is started through the string form of StartCoroutine, which
    /// passes a single argument; the caller must pass a HighscoreRequest or the cast throws.
    /// </summary>
    private IEnumerator GetHighscore(object obj)
    {
        HighscoreRequest request = (HighscoreRequest)obj;

        if(titleMessage != null)
        {
            titleMessage.TextKey = "Loading...";
            titleMessage.gameObject.SetActive(true);
        }

        WWWForm form = new WWWForm();
        form.AddField("name", WizardManager.Current.Profile.Name);
        form.AddField("req", JsonMapper.ToJson(request));

        WWW www = new WWW(Config.ProfileServerUrl + "/Api/Highscore", form);
        yield return www;

        if (www.error == null)
        {
            HighscoreReply reply = null;
            reply = JsonMapper.ToObject<HighscoreReply>(www.text);

            if (reply.Players != null)
            {
                if(titleMessage != null)
                {
                    titleMessage.TextKey = string.Empty;
                    titleMessage.gameObject.SetActive(false);
                }

                PlayerList.FillWith(reply.Players);
                PlayerList.SendMessage("Reposition", SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                if(titleMessage != null)
                {
                    titleMessage.TextKey = "No player data";
                    titleMessage.gameObject.SetActive(true);
                }
            }

            // Ends here after any reply, so the error text below is shown only when the request
            // failed.
            yield break;
        }

        if(titleMessage != null)
        {
            // On failure, the raw error text from the request is shown in the title label.
            titleMessage.TextKey = www.error;
            titleMessage.gameObject.SetActive(true);
        }
    }

    private void clearList()
    {
        if (offset != null)
        {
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

    private void onGlobalClicked(Action self, object data)
    {
        // GetHighscore is always started by its string name, so this string StopCoroutine can stop
        // an earlier tab's request before the new one starts, keeping a slow reply from
        // overwriting the new list.
        StopCoroutine("GetHighscore");

        // The pressed tab shows its icon_d child and hides icon; the other two buttons show icon.
        utiles.enableChildrenByName(globalButton.transform, false, "icon");
        utiles.enableChildrenByName(globalButton.transform, true, "icon_d");

        utiles.enableChildrenByName(localButton.transform, true, "icon");
        utiles.enableChildrenByName(localButton.transform, false, "icon_d");

        utiles.enableChildrenByName(friendButton.transform, true, "icon");
        utiles.enableChildrenByName(friendButton.transform, false, "icon_d");

        clearList();
        
        // Resets the shared fields so that a value left by the local or friends tab is not sent.
        countryCode = string.Empty;
        limit = 25;

        HighscoreRequest request = new HighscoreRequest();
        request.Country = countryCode;
        request.Limit = limit;

        StartCoroutine("GetHighscore", request);
    }

    private void onLocalClicked(Action self, object data)
    {
        StopCoroutine("GetHighscore");

        utiles.enableChildrenByName(globalButton.transform, true, "icon");
        utiles.enableChildrenByName(globalButton.transform, false, "icon_d");

        utiles.enableChildrenByName(localButton.transform, false, "icon");
        utiles.enableChildrenByName(localButton.transform, true, "icon_d");

        utiles.enableChildrenByName(friendButton.transform, true, "icon");
        utiles.enableChildrenByName(friendButton.transform, false, "icon_d");

        clearList();
        
        // The local tab differs from the global one only in sending the profile's country code.
        countryCode = WizardManager.Current.Profile.CountryCode;
        limit = 25;

        HighscoreRequest request = new HighscoreRequest();
        request.Country = countryCode;
        request.Limit = limit;

        StartCoroutine("GetHighscore", request);
    }

    private void onFriendClicked(Action self, object data)
    {
        StopCoroutine("GetHighscore");

        utiles.enableChildrenByName(globalButton.transform, true, "icon");
        utiles.enableChildrenByName(globalButton.transform, false, "icon_d");

        utiles.enableChildrenByName(localButton.transform, true, "icon");
        utiles.enableChildrenByName(localButton.transform, false, "icon_d");

        utiles.enableChildrenByName(friendButton.transform, false, "icon");
        utiles.enableChildrenByName(friendButton.transform, true, "icon_d");

        clearList();
        // Cleared before refilling, so IDs from an earlier friends click are not sent twice.
        facebookIds.Clear();

        if (WizardManager.Current.Profile.FacebookGamePlayers != null && WizardManager.Current.Profile.FacebookGamePlayers.Count > 0)
        {
            foreach (FacebookFriend friend in WizardManager.Current.Profile.FacebookGamePlayers)
            {
                facebookIds.Add(friend.FBId);
            }
        }
        countryCode = string.Empty;
        limit = 25;

        HighscoreRequest request = new HighscoreRequest();
        request.FacebookIds = facebookIds.ToArray();
        request.Country = countryCode;
        request.Limit = limit;

        StartCoroutine("GetHighscore", request);
    }
}
