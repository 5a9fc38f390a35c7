/*
 * Toggles the in-game pause state by recording the active flags of the leaf GUI objects, hiding
 * them, and later restoring them. Clicking the pause menu's settings button loads a settings
 * prefab whose variant depends on the screen aspect. Escape forwards a click to the pause or main
 * menu button, depending on the pause state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GUIManager : MonoBehaviour {

	public GameObject settingsPrefab;
	
	public GameObject pauseMenuObject;
	public GameObject leaderboardMenuObject;
	public GameObject aboutMenuObject;
	public GameObject languageMenuObject;
	public GameObject controlMenuObject;
	
	public GameObject[] restoreObjects;
	
	private Dictionary<GameObject,bool> restoreObjectList;
	public bool pauseGame;
	
	void Start () {
		restoreObjectList = new Dictionary<GameObject, bool> ();
		if(pauseMenuObject!=null)
		{
			Action actionSettings = utiles.findChildByName<Action>(pauseMenuObject,"Settings Button") as Action;
			if(actionSettings)
			{
				actionSettings.OnClicked += this.onSettingsClicked;
			}
		}
	}
	
	public void onSettingsClicked(Action self, object data)
	{
		string settingsName = "SettingsUI";
		var ratio = UILayout.GetNearestAspect();
		// Exact float comparison against the nearest-aspect values for 16:9 and 3:2 selects the
		// iPhone layout.
		if(ratio == 1.7777778f || ratio == 1.5f)
			settingsName = "SettingsUI_iphone";
		GameObject settingsPrefab =  (GameObject)Resources.Load (settingsName, typeof(GameObject));
		GameObject obj = (GameObject)Instantiate (settingsPrefab);
		// The instance is named SettingsUI whichever prefab was loaded.
		obj.name = "SettingsUI";
	}
	
	public void ShowHidePauseMenu()
	{
		// Turning pause on saves and hides the GUI. Turning it off restores the GUI, hides the
		// leaderboard and destroys any SettingsRoot object.
		pauseGame = !pauseGame;
		if(pauseGame)
		{
			saveInGameGUI ();
		}
		else
		{
			restoreInGameGUI ();
			if(leaderboardMenuObject)
			{
				leaderboardMenuObject.SetActive(false);
			}
			
			GameObject obj = GameObject.Find("SettingsRoot");
			if(obj != null)
			{
				GameObject.Destroy(obj);
			}
        }
		
		// Requires an object named MAIN in the scene, because Find returns null otherwise.
		GameObject.Find("MAIN").SendMessage("UpdateControlSettings",SendMessageOptions.DontRequireReceiver);
	}
	
	public void ShowHideSettingMenu(string parameter)
	{
		switch(parameter)
		{
		case "hide":
			GameObject.Find("Pause Button").SendMessage("OnClick");
			break;
		case "show":
			break;
		}
	}
	
	private void saveInGameGUI()
	{
		restoreObjectList.Clear ();
		restoreObjectList = new Dictionary<GameObject, bool> ();
		foreach(GameObject obj in restoreObjects)
		{
			Traverse(obj);
		}
		
		foreach(KeyValuePair<GameObject,bool> pair in restoreObjectList){
			pair.Key.SetActive(false);
		}
		
	}
	
	private void restoreInGameGUI()
	{
		foreach(KeyValuePair<GameObject,bool> pair in restoreObjectList){
			pair.Key.SetActive(pair.Value);
		}
	}
	
	/// <summary>
	/// Records only leaf objects with their own activeSelf; for example, a panel holding two
	/// buttons stores the two buttons, not the panel. A leaf reached twice makes Dictionary.Add
	/// throw.
	/// </summary>
	private void Traverse(GameObject obj) {
		if(obj==null)
		{
			Debug.LogWarning(" obj is null check GUIManager");
			return;
		}
		if(obj.transform.childCount>0)
		{
			foreach( Transform child in obj.transform )
			{
				Traverse(child.gameObject);
			}
		}
		else
		{
			restoreObjectList.Add(obj,obj.activeSelf);
		}
	}
	
	private void OnEscape() {
		// Reads pauseGame from whichever GUIManager FindObjectOfType returns, not necessarily this
		// one.
		GUIManager guiManager = (GUIManager)FindObjectOfType(typeof(GUIManager));
		if(! guiManager.pauseGame)
		{
			GameObject.Find("Pause Button").SendMessage("OnClick");
		}
		else
		{
			GameObject.Find("Main Menu Button").SendMessage("OnClick");
		}
	}

private void OnDestroy() {
		Debug.Log("Gui manager is destroyed");
}
}
