/*
 * Menu panel for starting or joining a multiplayer game. The create handler checks for a
 * NetworkSystem and runs host_pingAndGo, which polls the master server list, picks the least
 * loaded one, pings it for about five seconds and, on a reply, points the NetworkSystem at that
 * server, moves it to CreateHostState and swaps in the players prefab. Join swaps in the hosts
 * prefab, and close destroys the panel's whole root hierarchy.
 */
using UnityEngine;
using System.Collections;
namespace TelvabexGUI_NS
{
	public class MultiplayerInit : MonoBehaviour
	{
		public Action  createButton;
		public Action  joinButton;
		public Action  close;

		void Start(){
			Debug.LogError("delete this");
		}

		void onCreateHostClicked(Action self , object data){
	
			NetworkSystem lobby = FindObjectOfType(typeof(NetworkSystem)) as NetworkSystem;
		
			// The coroutine starts only when a NetworkSystem is in the scene.
			if(lobby){
				StartCoroutine(host_pingAndGo());
			}
		
		}

		IEnumerator host_pingAndGo(){
		
			Manager m = FindObjectOfType(typeof(Manager)) as Manager;
		
			if(m){
				m.ShowLoading("ping master server",false,false,false);
			}
		
			NetworkSystem lobby =  FindObjectOfType(typeof(NetworkSystem)) as NetworkSystem;
		
		
		
			// Waits for PollAllGames to finish before reading allMasters.
			yield return StartCoroutine(lobby.PollAllGames());
		
			if(lobby.allMasters==null){
				m.HideLoading("ping master server");
				GuiManager._ShowMessage("allMasters is null" ,2,Color.red);
				yield break;
			}
		
			MasterServerData ms = lobby.allMasters.GetLessLoad();
		
			if(ms == null){
			
				m.HideLoading("ping master server");
				GuiManager._ShowMessage("allMasters is null" ,2,Color.red);
				yield break;
			}
		
			Ping tester = new Ping(ms.masterserver.address);
			float oldTime = Time.realtimeSinceStartup;
			// Checks about once a second; the loop ends when the ping replies or more than 5
			// seconds of real time pass, and realtimeSinceStartup ignores timeScale.
			while(!tester.isDone){
			
			
				float tt = Time.realtimeSinceStartup;
			
				if(tt-oldTime >5){
					break ;
				}
			
				yield return new WaitForSeconds(1f);
			}
		
			if(m){
				m.HideLoading("ping master server");
			}
		
			// An unfinished ping here means the time limit ran out.
			if(!tester.isDone){
				
			
				GuiManager gui =  FindObjectOfType(typeof(GuiManager)) as GuiManager; 
				if(gui){
					gui.ShowMessage("ping failed" ,2,Color.red);
				}
			
			
			}else{
			
				// Set the MasterServerip if this is supposed to invoke the NATFacilitator
				lobby.MasterServerIP = ms.masterserver.address;
				lobby.MasterServerPort =ms.masterserver.port;
			
				// The NAT facilitator is the same host as the chosen master server, on a fixed
				// port.
				lobby.FacilitatorIP = ms.masterserver.address;
				lobby.FacilitatorPort =50005;
				lobby.SendRate=30.0f;
			
				// Set the startup state of the NetworkManager
				lobby.NextState("CreateHostState");
				// ReplaceLast swaps this menu for the players list under MainMenuView.
				CreatePrefabCommand.Do (new string[]{"multiplayer_players"},AddToPoolProperty.AddType.ReplaceLast,"MainMenuView",
				                        "multiplayer_menu");
			
			}
		}



		void onJoinHostClicked (Action self , object data){
			CreatePrefabCommand.Do (new string[]{"multiplayer_hosts"},AddToPoolProperty.AddType.ReplaceLast,"MainMenuView",
			                        "multiplayer_menu");
			
		}

		void onCloseClicked (Action self , object data){
			DestroyImmediate(gameObject.transform.root.gameObject,true);
		}
	}	
}
