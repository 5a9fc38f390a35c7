/*
 * Press handler that, when a NetworkSystem exists, switches it to "CreateHostState" and then sends
 * the onSucceed message name to sender. Start logs an error and disables the component.
 */
using UnityEngine;

public class ButtonMultiplayerCreate :  MonoBehaviour {
	public UILabel serverLabel;
	
	[HideInInspector]
	public GameObject sender;
	
	[HideInInspector]
	public string onSucceed;
	
	[HideInInspector]
	public string onFailed;
	
	// Use this for initialization
	void Start()
	{
		Debug.LogError( "prepare to delete "  );
		enabled = false;
		//disable on starr
	}

	void logFlurry()
	{
	}
	
	void OnEnable()
	{
	}
	void create()
	{
		NetworkSystem lobby = FindObjectOfType(typeof(NetworkSystem)) as NetworkSystem;
		if (lobby)
		{

			lobby.NextState("CreateHostState");
			sender.SendMessage(onSucceed);
		
		}
	}
	public void OnPress(bool isPressed)
	{
		if (isPressed)
		{
			create();
		}
	}

}
