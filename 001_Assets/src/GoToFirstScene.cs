/*
 * Pressing this object disconnects from the network in multiplayer; otherwise it clears the
 * profile's current appointment and loads the garage loading screen.
 */
using UnityEngine;

public class GoToFirstScene : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	void OnPress (bool isPressed)
	{
        if (isPressed)
        {
            if (NetworkSystem.IsMultiplayer())
            {
                Network.Disconnect();
            }
            else
            {
                WizardManager.Current.Profile.CurrentAppointment = null;
                LoadingGui.Load(LoadingGui.Type.GarageLoading);
            }
        }
	}
}
