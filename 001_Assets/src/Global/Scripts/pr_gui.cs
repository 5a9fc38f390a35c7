/*
 * Shows a result message. Continuing disconnects in multiplayer, or loads the garage otherwise.
 */
using UnityEngine;

public class pr_gui : MonoBehaviour {
    public AudioClip sound;
    public UILabel messageLabel;
    public Action continueButtone;

    public void Show(string text)
    {
        messageLabel.text = text;
    }
    // Use this for initialization
    void Start () 
    {

        Manager.PlayOneShotSound(sound);
        // Subscribed once in Start. The handler ignores both of its arguments.
        continueButtone.OnClicked += onContinueClicked;
    }

    private void onContinueClicked(Action self, object data)
    {
        if (NetworkSystem.IsMultiplayer())
        {
            Network.Disconnect();
        }
        else
        {
            
            LoadingGui.Load( LoadingGui.Type.GarageLoading );
        }

    }
}
