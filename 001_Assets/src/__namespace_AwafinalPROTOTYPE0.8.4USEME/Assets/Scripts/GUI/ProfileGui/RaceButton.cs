/*
 * On click, asks the main GUI to show the area screen from the garage.
 */
using UnityEngine;

public class RaceButton : MonoBehaviour
{
	public UITextureDynamic notification;
	public UILabel notificationLabel;
	
	private void Start ()
	{
		UpdateNotification ();
	}


	public void UpdateNotification ()
	{
	}
	
	
	private void OnClick ()
	{
		TelvabexGUI.MainGui.ShowAreaFromGarage ();
	}
}
