using UnityEngine;

public class DestroyForever : MonoBehaviour {
	
	static bool createdBefore = false;
    void Awake()
    {
        if (!Application.isPlaying)
            createdBefore = false;
    }
	// Use this for initialization
	void Start () {
		if(createdBefore)
			DestroyObject(gameObject);
	
		createdBefore = true;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
