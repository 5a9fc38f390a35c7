/*
 * Holds references to profile labels. When OnActivateCommand is called with false, it clears the
 * progress string of the command that the scene's Manager reports as loaded for the current level.
 */
using UnityEngine;

public class ProfileInfo : MonoBehaviour
{
	public UILabelDynamic moneyLabel;
	public UILabelDynamic xpLabel;
	public UILabelDynamic loginState;
	
	public GameObject input;
	
	public SetUsername profileName;

	void OnEnable ()
	{
	}
	
	void Start ()
	{
		
	}
	
	public void FillInfo ()
	{
		Debug.LogError("fix this ProfileInfo");
	}
	
	private void OnActivateCommand (bool activate)
	{
		if (!activate)
		{
			Manager manager = (FindObjectOfType (typeof (Manager))) as Manager;
			if (manager)
			{
				Command c = manager.GetCommandLoaded (Application.loadedLevelName);
				c.progress = string.Empty;
			}	
		}
	}
}
