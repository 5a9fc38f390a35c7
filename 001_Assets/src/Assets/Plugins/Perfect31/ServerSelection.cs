/*
 * Edits the profile server URL in a text field, saves it to PlayerPrefs, and loads the login scene
 * on connect.
 */
using UnityEngine;

public class ServerSelection : MonoBehaviour {	
	public UIInput input;
	public string defaultIP="http://dev.server.example";
	
	void Start () {
		// Falls back to the current Config URL when nothing has been saved yet.
		input.text=(PlayerPrefs.GetString("ServerIP",Config.ProfileServerUrl));
	}
	
	void Reset()
	{
		input.text=defaultIP;
	}
	
	void Connect()
	{
		Config.ProfileServerUrl=input.text;
		PlayerPrefs.SetString("ServerIP",Config.ProfileServerUrl);
		Application.LoadLevel("LoginScene");
		
	}
	
	// Update is called once per frame
	void Update () {}
}
