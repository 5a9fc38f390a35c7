using UnityEngine;

public class deal_bar_gui : MonoBehaviour {
	public UITextureDynamic icon;
	public UILabel dealText;
	public UILabel timer;
	// Use this for initialization
	void Start () {
	}
}
