using UnityEngine;

public class NumberPlateBuyButton : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	void OnClick(){
		
		
		CreatePrefabCommand.Do(
			new string[]{"ManageNumberPlates"},
			AddToPoolProperty.AddType.ReplaceLast,
			"MainMenuView",
			string.Empty);
		
		
	}
}
