/*
 * Fills a friend list each time the object is enabled, using the profile's Facebook players sorted
 * by total performance, without any network call. A title label shows a status while the list
 * fills, and "No friends to show" when the profile has no such players.
 */
using LorleMex;
using static LorleMex.Wizard;
using LitJson;
using UnityEngine;

public class ProfileGui_LoadFacebookFriends : MonoBehaviour 
{
    public UILabelDynamic titleMessage;
    public UITable offset;
    public FacebookFriendsList PlayerList;

    void OnEnable()
    {
        Init();
    }

    private void Init()
    {
        GetFriends();
    }

    private void GetFriends()
    {
        if(WizardManager.Current.Profile.FacebookGamePlayers != null && WizardManager.Current.Profile.FacebookGamePlayers.Count > 0)
        {
            if(titleMessage != null)
            {
                titleMessage.TextKey = "Loading...";
                titleMessage.gameObject.SetActive(true);
            }

            PlayerList.FillWith(WizardManager.Current.Profile.GetSortedByTotalPerformance());

            // DontRequireReceiver keeps this call from raising an error when nothing on the list
            // handles Reposition.
            PlayerList.SendMessage("Reposition", SendMessageOptions.DontRequireReceiver);

            if(titleMessage != null)
            {
                titleMessage.TextKey = string.Empty;
                titleMessage.gameObject.SetActive(false);
            }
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
}
