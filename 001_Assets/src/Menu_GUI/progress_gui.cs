using UnityEngine;

public class ProgressGui : MonoBehaviour {
	public UILabelDynamic message;
	
	// Use this for initialization
	void Start () {
	}
}
