/*
 * Row of five labels, each bound in Awake to a child found by name; for example, Message binds to
 * the child named Msg.
 */
using UnityEngine;

public class NotificationRow : MonoBehaviour {
	
	public UILabel Type;
	public UILabel Message;
	public UILabel Time;
	public UILabel Priority;
	public UILabel Merged;
	
	void Awake() {
		Type = utiles.findChildByName<UILabel>(this.gameObject, "Type");
		Message = utiles.findChildByName<UILabel>(this.gameObject, "Msg");
		Time = utiles.findChildByName<UILabel>(this.gameObject, "Time");
		Priority = utiles.findChildByName<UILabel>(this.gameObject,"Priority");
		Merged = utiles.findChildByName<UILabel>(this.gameObject, "Merged");
	}
}
