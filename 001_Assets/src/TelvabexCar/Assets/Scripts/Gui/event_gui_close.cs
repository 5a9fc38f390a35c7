using UnityEngine;

public class event_gui_close : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	void OnClick(){
		GameObject.DestroyImmediate(gameObject.transform.root.gameObject,true);
	}
}
