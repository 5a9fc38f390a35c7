/*
 * Press handler that moves an existing NetworkSystem into "JointHostState"; Start logs an error
 * and disables the component.
 */
using UnityEngine;

public class ButtonMultiplayerPrepareConnect : MonoBehaviour {
	// Use this for initialization
	void Start()
	{
		Debug.LogError( "prepare to delete. should i keep this "  );
		enabled = false;
	}

	
	void OnPress( bool isPressed )
	{
		if (isPressed)
		{
			NetworkSystem lobby = FindObjectOfType(typeof(NetworkSystem)) as NetworkSystem;
			if (lobby)
			{
				
				lobby.NextState("JointHostState");
			}
		}
	}
}
