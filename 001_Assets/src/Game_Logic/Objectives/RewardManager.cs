using UnityEngine;


public class RewardManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
}
