using UnityEngine;

public class practise_gui_close : MonoBehaviour {

	// Use this for initialization
	void Start () 
    {
	}
	
	// Update is called once per frame
	void Update () 
    {
	}

    void OnClick()
    {
        DestroyImmediate(gameObject.transform.root.gameObject, true);
    }
}
