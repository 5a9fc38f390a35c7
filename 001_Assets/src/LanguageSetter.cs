using UnityEngine;

public class LanguageSetter : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
    }
}
