/*
 * Reports failures of a master server test. On a failed connection or no response it shows a red
 * message with the lobby's MasterServerIP and MasterServerPort and hides the "Testing
 * MasterServer" loading entry. One second later it sends DeActivate to its own object. Start
 * caches the NetworkSystem and deactivates the object.
 */
using UnityEngine;
using System.Collections;

public class ButtonMultiplayerTestMasterServer : MonoBehaviour {
	private NetworkSystem lobby;
	private Manager m;
	public bool IsChecking=false;
	private GuiManager gui;
	// Use this for initialization
	void Start()
	{
		lobby = FindObjectOfType(typeof(NetworkSystem)) as NetworkSystem;
		
		if (gameObject.activeSelf)
		{
			gameObject.SetActive(false);
		}
	}
	
	void OnPress( bool isPressed )
    {
       Debug.LogError("fix this");
	}
	
	IEnumerator checking()
	{
		m.ShowLoading("Testing MasterServer", true, false, false);
		yield return null;
	}
	
	IEnumerator deactivate()
	{
		yield return new WaitForSeconds(1);
		gameObject.SendMessage("DeActivate");
	}
	
	void OnMasterServerEvent(MasterServerEvent msEvent)
	{
       Debug.LogError("fix this");
	}
	
	
	void OnFailedToConnectToMasterServer(NetworkConnectionError info)
	{
		IsChecking=false;
		// Stopping by name only affects coroutines started with the string overload of
		// StartCoroutine.
		StopCoroutine("checking");
		StartCoroutine("deactivate");
		// gui and m are looked up on first need and cached, so later failures reuse them.
		if (gui == null)
			gui = FindObjectOfType(typeof(GuiManager)) as GuiManager;
		
		// lobby comes from Start, so it must have found a NetworkSystem or this line throws.
		gui.ShowMessage( "failed to connect masterserver"+lobby.MasterServerIP + " \n " + lobby.MasterServerPort , 7, Color.red);
		
		if (!Manager.Release)
			Debug.Log("OnFailedToConnectToMasterServer"+lobby.MasterServerIP + " \n " + lobby.MasterServerPort );
		
		if (m == null)
			m = FindObjectOfType(typeof(Manager)) as Manager;
		m.HideLoading( "Testing MasterServer");
	}
	 
   
	void NoResponse()
	{
		
		
		StartCoroutine("deactivate");
		if (gui == null)
			gui = FindObjectOfType(typeof(GuiManager)) as GuiManager;
		
		gui.ShowMessage( "No Response \n " +lobby.MasterServerIP + " \n " + lobby.MasterServerPort ,7, Color.red);
		if (!Manager.Release)
			Debug.Log("NoResponse"+lobby.MasterServerIP + " \n " + lobby.MasterServerPort );
		if (m == null)
			m = FindObjectOfType(typeof(Manager)) as Manager;
		m.HideLoading( "Testing MasterServer");
	}

	void OnDestroy()
	{
		// Destroying the object mid-test still removes the loading entry.
		Manager.Instance.HideLoading( "Testing MasterServer");
	}
}
