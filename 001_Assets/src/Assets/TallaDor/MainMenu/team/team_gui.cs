using UnityEngine;

public class team_gui : MonoBehaviour {

	public team_slot[] slots;
	
	// Use this for initialization
	void Start () {
	
	}	
}
