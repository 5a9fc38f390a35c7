using UnityEngine;

public class ClipFlag : MonoBehaviour {
	
	public UIPanel flagPanel;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(flagPanel && flagPanel.clipping!= UIDrawCall.Clipping.None){
			Vector4 cRange = flagPanel.clipRange;
			cRange.x = transform.localPosition.x;
			cRange.y = transform.localPosition.y;
			flagPanel.clipRange = cRange;
		}
	}
}
