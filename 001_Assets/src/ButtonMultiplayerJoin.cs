using UnityEngine;

/// <summary>
/// Same as ButtonMultiplayer but joins a server instead
/// </summary>
public class ButtonMultiplayerJoin : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	}

	void OnClick()
	{
		NetworkSystem lobby = FindObjectOfType(typeof(NetworkSystem)) as NetworkSystem;
		
		if(lobby)
		{
			lobby.NextState("JointHostState");
		}
	}
}
