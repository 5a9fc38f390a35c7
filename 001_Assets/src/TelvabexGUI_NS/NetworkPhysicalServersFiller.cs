/*
 * Fills a grid with one icon per physical game server found by DNS. One second after enabling,
 * DoFill waits for a NetworkSystem, shows loading, then every 0.1 s starts an asynchronous lookup
 * of the next numbered host name from 1 upward; callbacks add resolved addresses to
 * physicalServers or count failures. When more than four lookups have failed it waits two seconds,
 * hides loading and either reports no servers or calls CreateServers, which sorts them by number
 * and lays out the icons in a centred row.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Net;


 namespace TelvabexGUI_NS
{
public class NetworkPhysicalServersFiller : MonoBehaviour {
	
	public Vector3 scale = Vector3.one;
	public GameObject physicalServerIcon;
	public UIGridPaging paging;
	
	
	public UIGridSelected grid;
	public UIDraggableCamera viewCamera;
	public Transform rootForBounds;
	public Vector2 cellSize;
	/// <summary>
	/// Filled by DNS callbacks, which can run off the main thread, so additions are made under a
	/// lock on this list.
	/// </summary>
	List<PhysicalServerCreate> physicalServers = new List<PhysicalServerCreate>();
	/// <summary>
	/// Layout cursor for CreateServers; DoFill resets it to zero for each run.
	/// </summary>
	Vector3 pos = Vector3.zero ; 
	private GuiManager gui ;
	
	/// <summary>
	/// Counts lookups that threw; DoFill stops probing once it passes 4.
	/// </summary>
	private int failCount;
	public GameObject joinButton;
	
	IEnumerator Start(){
		grid.Clear();
		paging.SendMessage("BuildPages");
		yield return null;
	}
	
	void OnEnable(){
		
		if(!Manager.Release)
			Debug.Log("OnEnable NetworkPhysicalServersFiller");
		
		
		// Delays the fill by one second after each enable.
		Invoke("doFill",1.0f);
	}
	
	void OnDisable(){
		
		// Stopping by name works only for coroutines started by name, as doFill does.
		StopCoroutine("DoFill");
		
	}
	
	void doFill(){
		StartCoroutine("DoFill");
	}
	
	
	IEnumerator DoFill(){
		
		physicalServers.Clear();
		
		failCount =0;
		pos = Vector3.zero;
		
		gui = FindObjectOfType(typeof(GuiManager)) as GuiManager; 
		grid.Clear();
		paging.SendMessage("BuildPages");
				
		NetworkSystem lobby = FindObjectOfType(typeof(NetworkSystem)) as NetworkSystem;
		
		
		// Polls once a second until a NetworkSystem appears.
		while(lobby==null){
			
			yield return new WaitForSeconds(1);	
			lobby = FindObjectOfType(typeof(NetworkSystem)) as NetworkSystem;
		}
		
		Manager m = FindObjectOfType(typeof(Manager)) as Manager;
		
		if(m){
			m.ShowLoading("Request Physical Servers",true,false,false);
		}
		if(gui==null){
			gui = FindObjectOfType(typeof(GuiManager)) as GuiManager;	
		}
		
		
		gui.ShowMessage("Waiting PHYSICAL Servers",4, Color.white);
		
		
		
		grid.Clear();
		paging.SendMessage("BuildPages");
		
		int i =0 ; 
		
		while(true){
			// Step 0 starts no lookup, so host numbering begins at 1.
			if(i ==0){
				
			}else{
				string physicalHostName = "srv"+i+".gameservers.example";
				// The number is passed as async state so the callback knows which server answered.
				Dns.BeginGetHostAddresses(physicalHostName, GetHostAddressesCallback, i);
			}
			
			i++ ; 
			yield return new WaitForSeconds(0.1f);
			
			// Lookups keep starting every 0.1 s until failures exceed 4; for example, if srv1 to
			// srv3 resolve and later names fail, probing stops after the fifth failed callback.
			if(failCount>4){
				yield return new WaitForSeconds(2f);
				if(m){
					m.HideLoading("Request Physical Servers");
				}
				if(physicalServers.Count==0)
					gui.ShowMessage("No Physical Server Avaliable" ,20,Color.red);
				else
					CreateServers();
				yield break;
				
			}
		}
		
		
		
		
	}
	
	void CreateServers(){
		
		if(physicalServers.Count ==0 ){
			return ; 
		}

		
		// Callbacks finish in any order, so servers are sorted by number before layout.
		physicalServers.Sort((go1,go2)=>{
			return go1.id.CompareTo(go2.id);			
		});
		
		// Centres the row: with 3 servers and cellSize.x 0.5, pos.x starts at -0.75 and is
		// advanced before each placement, giving icons at -0.25, 0.25 and 0.75.
		pos.x -= cellSize.x * physicalServers.Count * 0.5f;

		for(int i =0 ; i < physicalServers.Count;i++){
			
			PhysicalServerCreate phyServer = physicalServers[i];
			GameObject go = (GameObject)Instantiate(physicalServerIcon,pos,Quaternion.identity);
			
			
			PhysicalServerInformation info = go.GetComponent<PhysicalServerInformation>();
			
			info.grid = grid ;
			info.Namelabel = "Server "+phyServer.id;
			info.masterServerIP= phyServer.ip;
			info.facilatorIP = phyServer.ip;
			info.joinButton=joinButton;
			info.Init();
			
			Vector3 pIconScale = physicalServerIcon.transform.localScale;
			
			pos.x+= cellSize.x;
			
			go.name = "server_"+phyServer.id ; 
			
			go.transform.parent= transform;
			
			go.transform.localPosition=pos;
			
			go.transform.localScale=pIconScale;
			
			UIDragCamera uic = go.GetComponent<UIDragCamera>();
			if(uic){
				uic.draggableCamera = viewCamera;
				uic.draggableCamera.rootForBounds= rootForBounds;
			}
		}
	
	}
	class PhysicalServerCreate{
		public int id;
		public string ip;
	}	
	void GetHostAddressesCallback (System.IAsyncResult result)
	{
		
		try{
			
			IPAddress[] addresses=Dns.EndGetHostAddresses(result );
			
			// Only the first resolved address is used; an empty result throws and counts as a
			// failure.
			IPAddress ip= addresses[0];
			
			PhysicalServerCreate pp= new PhysicalServerCreate();
			
			
			pp.id =(int) result.AsyncState ; 
			string hostname = ip.ToString();
						
			
			pp.ip = hostname;
			lock(physicalServers){
				physicalServers.Add(pp);
			}
			
			
			
			
			
		}catch(System.Exception e){
			// A failed or unresolved name counts toward the stop condition in DoFill.
			failCount ++ ; 
			Debug.LogException(e);
		
		}
		
	}
	
	void OnDestroy(){
		// Hides this filler's loading message if the manager still exists.
		if(Manager.Instance){
			
			Manager.Instance.HideLoading("Request Physical Servers");
		}
	}
	
}	
}
