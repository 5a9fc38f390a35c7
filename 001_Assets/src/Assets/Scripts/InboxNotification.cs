/*
 * Shows one PR notification row. Setup copies the icon and text key into child widgets bound in
 * Awake and keeps the action and data for a later click.
 */
using UnityEngine;

public class InboxNotification : MonoBehaviour {

	
	public UITextureDynamic Icon;
	public UILabelDynamic Text;
	
	string action;
	string data;
	
	void Awake() {
		Icon = utiles.findChildByName<UITextureDynamic>(this, "Icon");
		Text = utiles.findChildByName<UILabelDynamic>(this, "Label");
	}
	
	void Start () {
	
	}
	
	public void Setup(PRManager.Notification notif) {
	
		if (Icon) {
			Icon.File = notif.Icon;
		}
		
		if (Text) {
			Text.TextKey = notif.Text;
		}
		action = notif.Action;
		data = notif.Data;
	}
	
	void OnClick() {
		
		// Only this action reacts to a click. The data must parse as an integer clan id, otherwise
		// nothing happens.
		if (action == "ClanInventation") {
			int id=0;
			if (int.TryParse(data, out id)) {
				TelvabexGUI.MainGui.GoToClan(id);
			}
		}
	}
	
	void SelectTeam() {
		TeamVSTeam.Create();	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnSelectItem() {
	
	}
	
	void OnUnSelectItem() {
	
	}
}
