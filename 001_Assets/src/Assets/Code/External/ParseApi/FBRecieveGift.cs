/*
 * Shows one received request as a row and lets the player act on it. Setup copies the request into
 * public fields and picks the text, image and button caption by Type: 3 and 4 are direct fuel and
 * nos gifts, and 5 and 6 are fuel and nos requests. Those show Claim when the sender name equals
 * the player's profile name and Help otherwise. The claim handler uses the same Type and sender
 * test to call WizardExtender.RecieveGift, ClaimRequest or RequestAccepted, then hides the button.
 * A successful claim opens a two-button dialog whose last arguments are the strings
 * "ThanksPublicly" and "ThanksPrivately", the names of the two methods that post thanks to the
 * sender.
 */
using UnityEngine;

public class FBRecieveGift : MonoBehaviour
{
    /// <summary>
    /// Compared with the request's Type; any other value keeps the defaults Setup sets first and
    /// leaves Data null.
    /// </summary>
    const int RequestTypeFuel = 3;
    const int RequestTypeNos = 4;
    const int RequestTypeFuelRequest = 5;
    const int RequestTypeNosRequest = 6;

    public UITextureDynamic Image;
    public UILabel Name;
    public UILabel Text;
    public UILabel Date;
    public Action Button;
    public Action Close;
    public int ID;
    public int Type;
    public string Payload;
    public string SenderName;
    public string FBID;
    public string Data;

    /// <summary>
    /// Kept whole because the claim handler reads SenderNickname and FriendFacebookIDs, which are
    /// not copied into fields.
    /// </summary>
    LorleMex.Wizard.Request Gift;

    void Start()
    {
        Button.OnClicked += new Action.OnClickedHandler(HandleButtonOnClicked);
        Close.OnClicked += new Action.OnClickedHandler(HandleCloseOnClicked);
    }

    /// <summary>
    /// The fuel image, empty text and nickname set first are what a row of unknown Type keeps.
    /// </summary>
    public void Setup(LorleMex.Wizard.Request gift)
    {
        Gift = gift;
        ID = gift.ID;
        Type = gift.Type;
        Payload = gift.Payload;
        SenderName = gift.SenderName;
        FBID = gift.SenderFacebookID;
        Date.text = gift.CreateAt.ToLocalTime().ToString();
        Text.text = "";
        Image.File = "Gifts/fuel_gift";
        Name.text = gift.SenderNickname;

        // The first friend whose FBId matches replaces the nickname; with no match the nickname
        // stays.
        if (FBID != null)
        {
            foreach (LorleMex.FacebookFriend f in WizardManager.Current.Profile.FacebookFriends)
            {
                if (f.FBId == FBID)
                {
                    Name.text = f.FBName;
                    break;
                }
            }
        }

        if (gift.Type == RequestTypeFuel)
        {
            Data = "Fuel";
            Text.text = gift.Payload;
            Image.File = "Gifts/fuel_gift";
            utiles.findChildByName<UILabel>(Button, "label").text = "Claim";
        }
        else if (gift.Type == RequestTypeNos)
        {
            Data = "Nos";
            Text.text = gift.Payload;
            Image.File = "Gifts/boost_gift";
            utiles.findChildByName<UILabel>(Button, "label").text = "Claim";
        }
        else if (gift.Type == RequestTypeFuelRequest)
        {
            Data = "Fuel";
            Text.text = gift.Payload;
            Image.File = "Gifts/fuel_gift";
            // A request carrying the player's own name as sender has come back accepted, so the
            // row names the friend from the first FriendFacebookIDs entry; later entries are never
            // checked.
            if (gift.SenderName == WizardManager.Current.Profile.Name)
            {
                string originalFriendName = string.Empty;
                if (gift.FriendFacebookIDs != null && gift.FriendFacebookIDs.Length > 0)
                {
                    foreach (LorleMex.FacebookFriend f in WizardManager.Current.Profile.FacebookFriends)
                    {
                        if (!string.IsNullOrEmpty(gift.FriendFacebookIDs[0]) && f.FBId == gift.FriendFacebookIDs[0])
                        {
                            originalFriendName = f.FBName;
                            break;
                        }
                    }
                }
                // With no friend found, Name keeps the sender shown above and the text stays
                // generic.
                if (!string.IsNullOrEmpty(originalFriendName))
                {
                    Name.text = originalFriendName;
                    Text.text = "Accepted your Fuel request. Claim Now!";
                }
                else
                {
                    Text.text = "Your Fuel request has been accepted. Claim Now!";
                }

                utiles.findChildByName<UILabel>(Button, "label").text = "Claim";
            }
            else
            {
                // A friend's request gets a Help button, which the claim handler routes to
                // RequestAccepted.
                utiles.findChildByName<UILabel>(Button, "label").text = "Help";
            }
        }
        else if (gift.Type == RequestTypeNosRequest)
        {
            Data = "Nos";
            Text.text = gift.Payload;
            Image.File = "Gifts/boost_gift";
            if (gift.SenderName == WizardManager.Current.Profile.Name)
            {
                string originalFriendName = string.Empty;
                if (gift.FriendFacebookIDs != null && gift.FriendFacebookIDs.Length > 0)
                {
                    foreach (LorleMex.FacebookFriend f in WizardManager.Current.Profile.FacebookFriends)
                    {
                        if (!string.IsNullOrEmpty(gift.FriendFacebookIDs[0]) && f.FBId == gift.FriendFacebookIDs[0])
                        {
                            originalFriendName = f.FBName;
                            break;
                        }
                    }
                }
                if (!string.IsNullOrEmpty(originalFriendName))
                {
                    Name.text = originalFriendName;
                    Text.text = "Accepted your Nos request. Claim Now!";
                }
                else
                {
                    Text.text = "Your Nos request has been accepted. Claim Now!";
                }

                utiles.findChildByName<UILabel>(Button, "label").text = "Claim";
            }
            else
            {
                utiles.findChildByName<UILabel>(Button, "label").text = "Help";
            }
        }

    }

    /// <summary>
    /// Only logs; the row and its buttons stay as they are.
    /// </summary>
    void HandleCloseOnClicked(Action self, object data)
    {
        Debug.Log("decline gift");
    }

    /// <summary>
    /// The notification is cancelled before any check, even when a full tank stops the claim.
    /// </summary>
    void HandleButtonOnClicked(Action self, object data) //collect gift pressed
    {
        Debug.Log("Collect gift Data:" + Data + "; Type: " + Type + "; SenderName: " + SenderName);
        NotificationManager.CancelNotification(NotificationManager.NotificationType.ReceiveGift);
        if (Type == RequestTypeFuel || Type == RequestTypeNos)
        {
            // Only fuel is capped: with Fuel 10 and MaxFuel 10 the claim is refused and returns
            // before the button is hidden, so it can be tried again; nos has no such check.
            if (Type == RequestTypeFuel && WizardManager.Current.Profile.Fuel >= WizardManager.Current.Profile.MaxFuel)
            {
                GuiManager.ShowOKMessage(gameObject,
                "Oops!",
                "Generic/dialogues/pr_manager",
                "Your fuel tank is already full",
                "OK",
                string.Empty,
                string.Empty, string.Empty);
                return;
            }

            // On false the dialog shows LorleMex.V0_ClaimGift.Error, read after the call returns.
            if (WizardExtender.RecieveGift(WizardManager.Current, ID, Type, SenderName, Payload, true) == true)
            {
                GuiManager.ShowMessageTwoButtons("Generic/dialogues/pr_manager",
                gameObject,
                "Collect " + Data,
                "Congrats! you got FREE " + Data + " by _s " + Gift.SenderNickname + "s_",
                "Thanks Publicly",
                "Thanks Privately",
                "ThanksPublicly",
                "ThanksPrivately");
            }
            else
            {
                GuiManager.ShowOKMessage(gameObject,
                "Oops!",
                "Generic/dialogues/pr_manager",
                LorleMex.V0_ClaimGift.Error,
                "OK",
                string.Empty,
                string.Empty, string.Empty);
            }
        }
        else if (Type == RequestTypeNosRequest || Type == RequestTypeFuelRequest)
        {
            // Same sender test as in Setup, so the button caption and the action taken match.
            if (SenderName == WizardManager.Current.Profile.Name) //i requested if i receive with my name
            {
                if (Type == RequestTypeFuelRequest && WizardManager.Current.Profile.Fuel >= WizardManager.Current.Profile.MaxFuel)
                {
                    GuiManager.ShowOKMessage(gameObject,
                "Oops!",
                "Generic/dialogues/pr_manager",
                "Your fuel tank is already full",
                "OK",
                string.Empty,
                string.Empty, string.Empty);
                    return;
                }

                string originalFriendName = string.Empty;
                // Repeats the lookup from Setup to name the friend in the success message.
                if (Gift.FriendFacebookIDs != null && Gift.FriendFacebookIDs.Length > 0)
                {
                    foreach (LorleMex.FacebookFriend f in WizardManager.Current.Profile.FacebookFriends)
                    {
                        if (!string.IsNullOrEmpty(Gift.FriendFacebookIDs[0]) && f.FBId == Gift.FriendFacebookIDs[0])
                        {
                            originalFriendName = f.FBName;
                            break;
                        }
                    }
                }
                string message = string.Empty;
                if (!string.IsNullOrEmpty(originalFriendName))
                {
                    message = "Congrats! you got FREE " + Data + " by " + originalFriendName;
                }
                else
                {
                    message = "Congrats! you got FREE " + Data;
                }
                if (WizardExtender.ClaimRequest(WizardManager.Current, ID, Type, SenderName, Payload, true) == true)
                {
                    GuiManager.ShowMessageTwoButtons("Generic/dialogues/pr_manager",
                    gameObject,
                    "Collect " + Data,
                    message,
                    "Thanks Publicly",
                    "Thanks Privately",
                    "ThanksPublicly",
                    "ThanksPrivately");

                }
                else
                {
                    GuiManager.ShowOKMessage(gameObject,
                    "Oops!",
                    "Generic/dialogues/pr_manager",
                    LorleMex.V0_ClaimRequest.Error,
                    "OK",
                    string.Empty,
                    string.Empty, string.Empty);
                }


            }
            else //if friend requested i help him
            {
                // Helping a friend needs only the request ID.
                if (WizardExtender.RequestAccepted(WizardManager.Current, ID, true) == true)
                {
                    GuiManager.ShowOKMessage(gameObject, "Great!", "Generic/dialogues/pr_manager", "You've helped your friend. I'm sure they won't leave you in need", "Ok", string.Empty, string.Empty, string.Empty);
                }
                else
                {
                    GuiManager.ShowOKMessage(gameObject, "Oops!", "Generic/dialogues/pr_manager", "Unknown Error!", "OK", string.Empty, string.Empty, string.Empty);
                }
            }
        }

        // Reached on success, on failure and for unknown Types; only the full-tank returns keep
        // the button visible.
        Button.gameObject.SetActive(false);
    }

    /// <summary>
    /// Posts to the player's own feed, since FB.UserId is the target, with a shortened game link
    /// and a shortened Config.GiftNos link for both fuel and nos.
    /// </summary>
    void ThanksPublicly()
    {
        MemoryManager.DoCleanup();

        Debug.Log("Say Thanks Publicly!");
        AdManager.ShowAfterGiftInteractionAds();
        Debug.Log("Feed for thanks publically");

        FB.Feed(
            FB.UserId,
            GoogleURLShortener.GetShortener(Config.FBGameUrl),
            "Gift " + Data,
            "Thank You!",
            "Thanks for sending me " + Data,
            GoogleURLShortener.GetShortener(Config.GiftNos),
            "",
            "",
            "",
            "", null, null);

    }

    void ThanksPrivately()
    {
        MemoryManager.DoCleanup();


        Debug.Log("Say Thanks Privately!");
        AdManager.ShowAfterGiftInteractionAds();
        // With an empty FBID only a log line is written, after the cleanup and ads above have
        // already run.
        if (!string.IsNullOrEmpty(FBID))
        {
            Debug.Log("Feed for thanks privately");
            // Sends an app request to the sender alone, with a cap of 100 recipients and "Gift "
            // plus Data as the title; DoRequestCallBack handles the reply.
            FB.AppRequest(
                                "Thanks for sending me " + Data,
                                new string[] { FBID },
                                null,
                                null,
                                100,
                                "",
                                "Gift " + Data, new Facebook.FacebookDelegate(DoRequestCallBack));
        }
        else
        {
            Debug.Log("FB id is null for profile : " + SenderName);
        }

    }

    void DoRequestCallBack(FBResult response)
    {

        // The raw reply is lowercased and searched: any text with "error_code" or
        // {"cancelled":true} shows nothing, and every other text counts as sent.
        if (!response.Text.ToLower().Contains("error_code") && !response.Text.ToLower().Contains("{\"cancelled\":true}"))
        {
            GuiManager.ShowOKMessage(gameObject,
                "Sent",
                "Generic/dialogues/pr_manager",
                "Your request has been sent!",
                "Ok",
                string.Empty,
                string.Empty, string.Empty);
        }
    }

}
