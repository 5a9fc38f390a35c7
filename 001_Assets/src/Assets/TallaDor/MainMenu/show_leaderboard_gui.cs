using UnityEngine;

public class show_leaderboard_gui : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	
	}
	
	private void OnClick()
	{
		Manager.Instance.ClearPool("MainMenuView");
		CreatePrefabCommand.Do( new string[]{"leaderboard_gui"}, AddToPoolProperty.AddType.ReplaceLast, "MainMenuView" );
	}
}
