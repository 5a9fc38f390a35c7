/*
 * Component whose Start and Update hooks both do nothing.
 */
using UnityEngine;

public class practise_gui : MonoBehaviour {

	void Start () 
    {
	}
	
	void Update () 
    {
	}
}
