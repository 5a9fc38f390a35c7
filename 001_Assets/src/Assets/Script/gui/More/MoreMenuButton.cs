/*
 * Clicking disables the camera-rotation GUI if there is one, clears the MainMenuView pool, then
 * adds the more_menu prefab to that pool.
 */
using UnityEngine;

public class MoreMenuButton : MonoBehaviour
{
	// Use this for initialization
	void Start () {
	
	}
	
	
	void OnClick()
	{
		if(TelvabexGUI.MainGui.cameraRotate!=null)
			TelvabexGUI.MainGui.cameraRotate.DisableGUI();
		
		Manager.Instance.ClearPool("MainMenuView",false);
		CreatePrefabCommand.Do (new string[]{"more_menu"},AddToPoolProperty.AddType.ReplaceLast,"MainMenuView",string.Empty);
		
		
	}
}
