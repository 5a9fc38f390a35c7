using UnityEngine;


/// <summary>
/// User state control
/// BUTTON EVENED
/// </summary>

// Add this script to a button object and select method like
// onClick from UIButton
// and drop this button containing script to StateManager
// or anywhere in the scene
public class SmokeButton : MonoBehaviour
{
	public UITextureDynamic		icon;
	public UITextureDynamic		icon_d;
	public int index = 0;
	
	/***
	 *  User state control
	 *  ,BUTTON EVENED
	 */
	public void OnUnSelectItem()
	{
		if (icon_d!=null)
			icon_d.enabled = false;
	}
	
	public void OnSelectItem()
	{
		if (icon_d!=null)
			icon_d.enabled = true;
	}
	public void DisableBoughtIcon()
	{
		utiles.enableChildrenByName(transform, false, "iconBought");
	}
	public void EnableBoughtIcon()
	{
		utiles.enableChildrenByName(transform, true, "iconBought");
	}
	
}
