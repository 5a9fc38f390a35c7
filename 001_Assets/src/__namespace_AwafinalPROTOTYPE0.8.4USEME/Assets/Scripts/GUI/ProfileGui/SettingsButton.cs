/*
 * On click, disables the camera rotation GUI if present, clears the "MainMenuView" pool and
 * creates the settings prefab, replacing the pool's last entry.
 */
using UnityEngine;

public class SettingsButton : MonoBehaviour
{
	private void Start ()
	{
	}
	
	private void OnClick ()
	{
		if(TelvabexGUI.MainGui.cameraRotate!=null)TelvabexGUI.MainGui.cameraRotate.DisableGUI();
		
		Manager.Instance.ClearPool("MainMenuView",false);
		CreatePrefabCommand.Do (new string [] {"UI Root (2D)(settings)"}, AddToPoolProperty.AddType.ReplaceLast,"MainMenuView");
		
		return;
	}
}
