/*
 * Exposes a dialog's title label, photo texture and an X offset as Inspector fields.
 */
using UnityEngine;

public class dialog_gui : MonoBehaviour {
	public UILabel Title;
	public UITextureDynamic photo;
	public float offsetX=0.5f;
	// Use this for initialization
	void Start () {
	}
	
	void OnDestroy(){
	}
	
	void OnApplicationQuit () {
	}
	
	public void dialogChanged (){
	}
}
