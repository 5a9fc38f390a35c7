/*
 * One row in the multiplayer lobby list showing a player's name, state, server icon, ready
 * background and ping. Set copies a NetworkSystem.PlayerInfo, or marks the slot empty and waiting
 * on null, then Fix refreshes the labels, colours and the kick button, which only the host sees
 * and only on other players' rows. For an occupied row Fix starts a coroutine that updates the
 * ping every second: the host measures it and broadcasts it by RPC, while clients read the relayed
 * value from NetworkSystem.
 */
using UnityEngine;
using System.Collections;
 namespace TelvabexGUI_NS
{
public class MultiplayerPlayerInformation : MonoBehaviour {

	/// <summary>
	/// This field hides UnityEngine.Object.name, so setting it does not rename the GameObject.
	/// </summary>
	public string name ; 
	public string state=string.Empty;
	public NetworkPlayer player ;
	public GameObject playerObject;
	public bool readyToStart=false;
	public Vector3 startPosition ;
	public bool disconnected ; 
	public UITextureDynamic icon;
	public bool isServer;
	
	/// <summary>
	/// True for a vacant slot; it hides the kick button, whitens the name and blanks the ping.
	/// </summary>
	private bool isEmpty;
	public UITextureDynamic background;
	public UILabelDynamic nameLabel;
	public UILabelDynamic stateLabel;
	public UILabelDynamic pingLabel;
	
	public Action cickButton;
	
	void Start(){
		cickButton.OnClicked+=onCickClicked;

	}

	public void Set (NetworkSystem.PlayerInfo info)
	{
		// Null marks a vacant slot; player keeps whatever value it had before.
		if(info==null){
			
			name="waiting";
			readyToStart =false ; 
			disconnected = false;
			state =string.Empty;
			isServer =false;
			isEmpty=true;
		}else{
		
			name = info.Profile.Name;
			player = info.player;
			readyToStart = info.readyToStart;
			disconnected = info.disconnected;
			state = info.state;
			isServer = info.isServer;
			isEmpty=false;
		}
		Fix();
		
	
	}


	void onCickClicked  (Action self , object data){
	
		// A player is never disconnected from their own row; true sends a disconnection notice to
		// the closed peer.
		if(player !=Network.player){
            Network.CloseConnection(player,true);
			isEmpty=true;
        }
	}

	void Fix()
	{
		
		
		
		// The kick button shows only on the host, on occupied rows other than its own.
		if(!Network.isServer || isEmpty){
			cickButton.gameObject.SetActive(false);
		}else{
		
			
			if(player==Network.player){
				cickButton.gameObject.SetActive(false);
				
			}else{
				cickButton.gameObject.SetActive(true);
			}
			
			
		}
		
		if(isEmpty){
			nameLabel.color=Color.white;
		}else{
			// The local player's name is red, other players black, empty slots white.
			if(player==Network.player){
				nameLabel.color=Color.red;
			}else{
				nameLabel.color=Color.black;
			}
		}
		
		nameLabel.TextKey = name;
		stateLabel.TextKey = state;
		
		if(isServer){
			icon.enabled=true;
		}else{
			icon.enabled=false;
		}
		
		if(readyToStart){
			// Ready players get "_d" appended to the background's current file name.
			background.File +="_d";
		}
		
		
		if(!isEmpty)
			StartCoroutine(_update());
		else{
			pingLabel.TextKey = string.Empty;
		}
		
	}



	IEnumerator _update(){
		NetworkSystem lobby  = FindObjectOfType(typeof(NetworkSystem)) as NetworkSystem;
		while(true){
			// The local player's own row shows "-" instead of a ping.
			if(player ==Network.player){
				pingLabel.TextKey="-";
			}else{
			
				int ping = 0 ; 
				if(Network.isServer){
					ping = Network.GetAveragePing(player);
					// The host measures the average ping and sends it to every peer through
					// NetworkSystem's RPC, which is what clients read in the branch below.
					lobby.networkView.RPC("setPlayerPing", RPCMode.All,player,name,ping);
				}
				else{
					ping = lobby.GetPlayerPing(player , name);
				}
			
				pingLabel.TextKey=(ping).ToString();
			}	
			yield return new WaitForSeconds(1);
		}
		 
	}

	void OnSelectItem(){
		
	}

	void OnUnSelectItem(){
	
	}
	
	void OnPress(bool pressed){

		if(pressed){
			
		}
	}
}
}
