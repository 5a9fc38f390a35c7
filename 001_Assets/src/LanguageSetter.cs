using UnityEngine;
using source.Localization;
using TelvabexEngine.Localization;

public class LanguageSetter : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
    }
}
