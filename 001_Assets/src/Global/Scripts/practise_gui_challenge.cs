using UnityEngine;

public class practise_gui_challenge : MonoBehaviour {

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

        CreatePrefabCommand.Do(new string[]{"357_gui"}, AddToPoolProperty.AddType.ReplaceLast, "MainMenuView", "race_gui");
    }

}
