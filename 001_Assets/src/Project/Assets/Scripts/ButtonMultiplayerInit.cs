/*
 * Drives NetworkSystem from radio-button messages: Activate moves it to "InitState" and DeActivate
 * to "EndState". When the connection drops or fails while this object's UIRadioButton is active,
 * it sends Activate to itself and re-enters "InitState". Start logs an error and disables the
 * component.
 */
using UnityEngine;

public class ButtonMultiplayerInit : MonoBehaviour {
	// Use this for initialization
	void Start()
	{
		Debug.LogError( "prepare to delete. should i keep this "  );
		enabled = false;
	}
    void OnClick()
    {

    }
	void DeActivate()
	{
		NetworkSystem lobby = FindObjectOfType(typeof(NetworkSystem)) as NetworkSystem;
		if (lobby)
		{
			
			lobby.NextState("EndState");
		}
	}
	void Activate()
	{
		NetworkSystem lobby = FindObjectOfType(typeof(NetworkSystem)) as NetworkSystem;
		if (lobby)
		{

			lobby.NextState("InitState");
		}
	}
	
	
	public void OnDisconnectedFromServer()
	{
		
		if (!Manager.Release)
			Debug.Log("ButtonMultiplayerInit OnDisconnectedFromServer");
		
		// The object must carry a UIRadioButton; otherwise button is null and reading isActive
		// throws.
		UIRadioButton button = gameObject.GetComponent<UIRadioButton>();
		if (button.isActive)
		{
			gameObject.SendMessage("Activate");
		}
	}
	void OnFailedToConnect(NetworkConnectionError info)
	{
		if (!Manager.Release)
			Debug.Log("ButtonMultiplayerInit : Failed To Connect info: " + info);
		
		UIRadioButton button = gameObject.GetComponent<UIRadioButton>();
		if (button.isActive)
		{
			gameObject.SendMessage("Activate");
		}
		
	}
	
	void OnSelectItem()
	{
		Debug.LogError( "prepare to delete. should i keep this "  );
	}
}
