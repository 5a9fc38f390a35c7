/*
 * Panel that lists PRManager's notifications as rows in a draggable table. Start wires the SellCar
 * click to Close, builds the rows and disables camera rotation, which Close turns back on before
 * destroying the panel. PRManager can also call LoadPRNotifications when a notification is added,
 * and it needs PRManager.Start to have created the list.
 */
using UnityEngine;

public class PRManagerGUI : MonoBehaviour {

	public UITable Table;
	public UIDraggableCamera DragCamera;
	public Action SellCar;
	private string NotificationPrefabName = "PRNotification";
	
	void Awake() {
		if (Table == null) {
			Table = utiles.findChildByName<UITable>(this, "UITable");
		}
		
		if (DragCamera == null) {
			DragCamera = utiles.findChildByName<UIDraggableCamera>(this, "camera");
		}
	}
	
	void Start () {
		SellCar.OnClicked += HandleSellCarOnClicked;
		LoadPRNotifications();
		
		if (TelvabexGUI.MainGui.cameraRotate != null) {
		
			TelvabexGUI.MainGui.cameraRotate.DisableAll(this);
		}
	}
	
	private void HandleSellCarOnClicked (Action self, object data)
	{
		Close();
	}

	public void LoadPRNotifications() {
		
		// Dragging stays off until Reposition runs, so the table can't be dragged while its rows
		// are rebuilt.
		DragCamera.enabled = false;
		
		foreach (Transform child in Table.transform) {
			Destroy (child.gameObject);
		}
		
		GameObject prefab = (GameObject)Resources.Load( NotificationPrefabName);
		
		foreach (PRManager.Notification item in PRManager.PRNotifications) {
			
			GameObject notification = (GameObject)GameObject.Instantiate(prefab);
			notification.transform.parent = Table.transform;
			notification.transform.position = Vector3.zero;
			// Restores the prefab's scale, because setting the parent keeps world scale and can
			// change the instance's local scale.
			notification.transform.localScale = new Vector3(prefab.transform.localScale.x, prefab.transform.localScale.y, prefab.transform.localScale.z);
			
			notification.GetComponent<PRNotification>().Setup(item);
			
			UIDragCamera drag = notification.GetComponent<UIDragCamera>();
			// A row gets a vertical, non-fading drag handler only if it has none, and every row is
			// pointed at this panel's camera.
			if (drag == null) {
				drag = notification.AddComponent<UIDragCamera>();
				drag.shoudFade = false;
				drag.dragDir = UIGridSelected.Alighnment.Vertical;
			}
			drag.draggableCamera = DragCamera;
			
			// Destroy the panel component because it's conflicting with UIGrid
			UIPanel panel = notification.GetComponent<UIPanel>();
			if (panel != null) {
				Destroy( panel );
			}
		}
		
		// With no notifications, one placeholder row pointing to the market is shown so the table
		// is never empty.
		if (PRManager.PRNotifications.Count == 0) {
			GameObject notification = (GameObject)GameObject.Instantiate(prefab);
			notification.transform.parent = Table.transform;
			notification.transform.position = Vector3.zero;
			notification.transform.localScale = new Vector3(prefab.transform.localScale.x, prefab.transform.localScale.y, prefab.transform.localScale.z);
			
			
			
			PRManager.Notification eventPR = new PRManager.Notification()
			{ID = "temp"
			,Icon = "notification"
			,Text = "Why don't you have a little break and check out the market deals!"
			,Action = "LoadMarket"};
			
			
			
			notification.GetComponent<PRNotification>().Setup(eventPR);
			
			UIDragCamera drag = notification.GetComponent<UIDragCamera>();
			if (drag == null) {
				drag = notification.AddComponent<UIDragCamera>();
				drag.shoudFade = false;
				drag.dragDir = UIGridSelected.Alighnment.Vertical;
			}
			drag.draggableCamera = DragCamera;
			
			// Destroy the panel component because it's conflicting with UIGrid
			UIPanel panel = notification.GetComponent<UIPanel>();
			if (panel != null) {
				Destroy( panel );
			}
			
		}
		
		// The delay lets the new rows and the pending destroys settle before layout; after that,
		// dragging is turned back on.
		Invoke ("Reposition", 0.25f);
	}
	
	void Reposition() {
		Table.Reposition();
		DragCamera.enabled = true;
	}
	
	public void Close() {
		if (TelvabexGUI.MainGui.cameraRotate != null) {	
			TelvabexGUI.MainGui.cameraRotate.EnableAll(this);
		}
		Destroy(this.gameObject);
	}
}
