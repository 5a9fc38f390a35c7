/*
 * Popup opened on a clan chat message that offers to mute or unmute its sender and to report them.
 * Setting Msg picks the mute button caption from whether the sender's Name is in the profile's
 * MutedFriends and shows the Nickname. The click handlers, bound in Start, close the popup and act
 * on that same message, so Msg must be set before a button is pressed.
 */
using UnityEngine;

public class ClanReportPopup : MonoBehaviour
{
    public UILabelDynamic playerNameLabel;

    public Action muteButton;
    public Action reportButton;

    private LorleMex.Wizard.MessageReply msg;

    public LorleMex.Wizard.MessageReply Msg
    {
        get { return msg; }
        set
        {
            msg = value;
            // A null message keeps the previous caption and name on screen; only a real message
            // refreshes them.
            if (msg != null)
            {
                LorleMex.ProfileV0 p = WizardManager.Current.Profile;
                if (p.MutedFriends.Contains(msg.Name))
                {
                    // The caption lives on a child named "Lable" under the button; the lookup uses
                    // that exact name.
                    utiles.findChildByName<UILabelDynamic>(muteButton, "Lable").TextKey = "UnMute";
                }
                else
                {
                    utiles.findChildByName<UILabelDynamic>(muteButton, "Lable").TextKey = "Mute";
                }
                playerNameLabel.TextKey = msg.Nickname;
            }
        }
    }

    void Start()
    {
        muteButton.OnClicked += onMuteClicked;
        reportButton.OnClicked += onReportClicked;
    }
    void OnEnable()
    {
    }

    void OnDisable()
    {
    }
    void onMuteClicked(Action sender, object data)
    {
        LorleMex.ProfileV0 p = WizardManager.Current.Profile;
        
        // The popup closes first; the caption is flipped only when the mute or unmute call returns
        // true, so a failed call leaves the old caption.
        gameObject.SetActive(false);
        if (p.MutedFriends.Contains(Msg.Name))
        {
            if (WizardExtender.UnMuteFriend(WizardManager.Current, Msg.Name))
            {
                utiles.findChildByName<UILabelDynamic>(muteButton, "Lable").TextKey = "Mute";
            }
        }
        else
        {
            if (WizardExtender.MuteFriend(WizardManager.Current, Msg.Name))
            {
                utiles.findChildByName<UILabelDynamic>(muteButton, "Lable").TextKey = "UnMute";
            }
        }
    }
    void onReportClicked(Action sender, object data)
    {
        gameObject.SetActive(false);
        // The stored message is handed on so the report screen knows which sender is meant.
        GuiManager.ShowReportUser(msg);
    }
}
