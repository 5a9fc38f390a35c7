using UnityEngine;

public class SinglePlayerButton : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}

    void OnClick()
    {
        Debug.LogError("fix this");
        
    }
}
