/*
 * Server entry that pings the master server when clicked. On a reply it copies its addresses,
 * ports and send rate into the scene's NetworkSystem and shows the join button. Init must be
 * called to label the entry. The loading overlay keyed by the ping text is hidden on restart, on
 * finish and on destroy.
 */
using UnityEngine;
using System.Collections;


public class PhysicalServerInformation : MonoBehaviour {
	public string masterServerIP = string.Empty;
	public int masterServerPort = 0;
	public string facilatorIP = string.Empty;
	public int facilatorPort = 0;
	public UIGridSelected grid;
	public int sentRate = 30;
	
	NetworkSystem lobby;
	public GameObject joinButton;
	
	public string Namelabel = "Server";
	void Start() {
		lobby = FindObjectOfType(typeof(NetworkSystem )) as NetworkSystem;
	}
 
	public void Init() {
		UILabelDynamic name = this.transform.FindChild("hostLabel").GetComponent<UILabelDynamic>();
		name.TextKey=Namelabel;
	}
	
	
	IEnumerator testAndChange() {
		
		if (grid != null) {
			grid.ForceSelected(this.gameObject);
		}
		
		Manager m = FindObjectOfType(typeof(Manager)) as Manager;
		if (m) {
			m.ShowLoading("ping master server", false, false,false);
		}
		// The timeout uses unscaled real time and is checked once a second, so a ping started at
		// 100 s breaks out at about 111 s, just over 10 s.
		Ping tester = new Ping(masterServerIP);
		float oldTime = Time.realtimeSinceStartup;
		while (!tester.isDone) {
			
			float newTime = Time.realtimeSinceStartup;
			if (newTime - oldTime > 10) {
				break;
			}
			
			yield return new WaitForSeconds(1f);
		}
		
		if (m) {
			m.HideLoading("ping master server");
		}
		
		if (!tester.isDone) {
			GuiManager gui = FindObjectOfType(typeof(GuiManager)) as GuiManager;
			if (gui) {
				gui.ShowMessage("ping failed", 2, Color.red);
			}
		} else {
			if (lobby) {
				lobby.MasterServerIP = masterServerIP;
				lobby.MasterServerPort = masterServerPort;
				lobby.FacilitatorIP = facilatorIP;
				lobby.FacilitatorPort = facilatorPort;
				lobby.SendRate = sentRate;
			} else {
				GuiManager gui = FindObjectOfType(typeof(GuiManager)) as GuiManager;
				if (gui) {
					gui.ShowMessage("no lobby", 2, Color.red);
				}
			}
			// The join button appears after any reply, even when no lobby was found.
			joinButton.SetActive(true);
		}
	}
	
	void OnClick() {
		Manager m = FindObjectOfType(typeof(Manager)) as Manager;
		if (m) {
			m.HideLoading("ping master server");
		}
		
		joinButton.SetActive(false);
		// Restarting by name drops a ping that is still running, so only the latest click takes
		// effect.
		StopCoroutine("testAndChange");
		StartCoroutine("testAndChange");
	}
	
	void OnSelectItem() {
			
	}
	void OnUnSelectItem() {
		
	}
	
	void OnDestroy() {
		if (Manager.Instance) {
			Manager.Instance.HideLoading("ping master server");
		}
	}
}
