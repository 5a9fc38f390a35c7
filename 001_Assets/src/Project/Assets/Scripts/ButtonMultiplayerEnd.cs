/*
 * Ends the multiplayer session by moving NetworkSystem to "EndState" on a user press, on a failed
 * connection, or when the object is destroyed. After a failed connection it also pops the
 * Manager's last command and calls UnDo on it. isPressedByUser records a user-requested end, so a
 * later disconnect is ignored and OnDestroy does not end the session again.
 */
using UnityEngine;

public class ButtonMultiplayerEnd : MonoBehaviour {
	NetworkSystem lobby;
    bool isPressedByUser = false;
	// Use this for initialization
	void Start()
	{
        lobby = FindObjectOfType(typeof(NetworkSystem)) as NetworkSystem;
	}
 
    void OnPress( bool isPressed )
	{
        if (isPressed && lobby)
        {
            isPressedByUser = true;
            lobby.NextState("EndState");

        }
      
	}
    void OnFailedToConnect(NetworkConnectionError info)
    {
        Debug.LogError("ButtonMultiplayerEnd : OnFailedToConnect " + info); 
		if (lobby)
		{
			lobby.NextState("EndState");
			Manager manager = FindObjectOfType(typeof(Manager)) as Manager;
			
			if (manager)
			{
				// PopLastCommand's result is undone right away, reversing whatever command was
				// recorded last.
				Command cm=	manager.PopLastCommand();
				cm.UnDo();
			}
		}	
	 }
	void OnFailedToConnectToMasterServer(NetworkConnectionError info)
	{
        Debug.LogError("ButtonMultiplayerEnd : OnFailedToConnectToMasterServer " + info); 
		if (lobby)
		{
			lobby.NextState("EndState");
			Manager manager = FindObjectOfType(typeof(Manager)) as Manager;
			
			if (manager)
			{
				Command cm=	manager.PopLastCommand();
				cm.UnDo();
			}
		}	
	}
	void OnDisconnectedFromServer(NetworkDisconnection info)
	{
        if (isPressedByUser) return;

		if (!Manager.Release)
			Debug.Log("ButtonMultiplayerEnd : OnDisconnectedFromServer " );
		if (lobby)
		{
			Manager manager = FindObjectOfType(typeof(Manager)) as Manager;
			
			if (manager)
			{
			}	
		}
	}
    void OnDestroy()
    {
        // Destruction counts as a press unless the user already pressed or the lobby is in
        // "DoStartGame" or "DoConnect", so those two states keep the session running.
        if (!isPressedByUser && lobby && lobby.state!= "DoStartGame" &&lobby.state!="DoConnect")
        {
            OnPress(true);
        }
    }
}
