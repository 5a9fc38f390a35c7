/*
 * Shows one selectable clan icon in a list. SetIcon stores its index and image file, and each
 * frame the selection border is shown only when the shared ClanIconList's CurrentIcon equals that
 * index. A click therefore moves the highlight here and away from the other items.
 */
using UnityEngine;

public class ProfileGui_ClanIconMenuItem : MonoBehaviour {
	int index;
	ClanIconList list;
	UITextureDynamic border;

	public ProfileGui_ClanIconMenuItem() {
	}
	ClanIconList List {
		get {
			// The list is found once by type and then cached.
			if (list == null)
				list = FindObjectOfType (typeof(ClanIconList)) as ClanIconList;
			return list;
		}
	}
	UITextureDynamic Border {
		get {
			if (border == null)
				border = utiles.findChildByName<UITextureDynamic> (gameObject, "select");
			return border;
		}
		
	}
	public void SetIcon (int index, string icon) {
		this.index = index;
		UITextureDynamic tex = utiles.findChildByName<UITextureDynamic> (gameObject, "icon");
		tex.File = icon;
	}
	
	void Start () {
		
	}
	
	void Update () {
		Border.gameObject.SetActive (List.CurrentIcon == index);
	}
	
	void OnClick () {
		List.CurrentIcon = index;
	}
}
