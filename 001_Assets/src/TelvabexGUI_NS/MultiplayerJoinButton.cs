/*
 * Button that, on press down, replaces the multiplayer GUI with the host list prefab; Start
 * disables the component. pingAndGo pings a fixed address for up to about five seconds and, on a
 * reply, sets the NetworkSystem's master server address and port before opening the host list.
 * OnDestroy and DeActivate both hide the two loading messages this button's flow can show.
 */
using UnityEngine;
using System.Collections;
 namespace TelvabexGUI_NS
{
	public class MultiplayerJoinButton : MonoBehaviour {
		private Manager m;


		void Start(){
			Debug.LogError("prepare to delete");
			enabled=false;
		}

		public void OnPress (bool isPressed){
		
		
			// Only the press-down call acts; the release call, with false, does nothing.
			if(isPressed){
				Debug.LogError("fix setting game properties");
				CreatePrefabCommand.Do (new string[]{"multiplayer_hosts"},AddToPoolProperty.AddType.ReplaceLast,"MainMenuView",
				                        "multiplayerGui");
			
			}
		
		}


		IEnumerator pingAndGo(){

			Manager m = FindObjectOfType(typeof(Manager)) as Manager;
		
			if(m){
				m.ShowLoading("ping master server",false,false,false);
			}
		
			NetworkSystem lobby =  FindObjectOfType(typeof(NetworkSystem)) as NetworkSystem;
			Ping tester = new Ping("203.0.113.10");
			float oldTime = Time.realtimeSinceStartup;
			// Polls once a second and gives up after more than 5 seconds of real time.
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
		
			// Still not done means the ping timed out, so the master server settings stay
			// unchanged.
			if(!tester.isDone){
				
			
				GuiManager gui =  FindObjectOfType(typeof(GuiManager)) as GuiManager; 
				if(gui){
					gui.ShowMessage("ping failed" ,2,Color.red);
				}
			
			
			}else{
				Debug.LogError("un test this");
				lobby.MasterServerIP = "203.0.113.10";
				lobby.MasterServerPort =23456;

				Debug.LogError("fix setting game properties");
				CreatePrefabCommand.Do (new string[]{"multiplayer_hosts"},AddToPoolProperty.AddType.ReplaceLast,"MainMenuView",
				                        "multiplayer_menu");
			
			}
		}
	
		void OnDestroy(){
			// Checked first, since the manager may be gone when this object is destroyed.
			if(Manager.Instance){
			
				Manager.Instance.HideLoading("Testing MasterServer");
				Manager.Instance.HideLoading("ping master server");
			}
		}
		/// <summary>
		/// Same cleanup as OnDestroy, for hiding without destroying.
		/// </summary>
		void DeActivate(){
			if(Manager.Instance){
			
				Manager.Instance.HideLoading("Testing MasterServer");
				Manager.Instance.HideLoading("ping master server");
			}
		}
	}
}
