using UnityEngine;
using static LorleMex.Wizard;

public class ChallengeButton : MonoBehaviour {
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnClick()
	{
	}
}
