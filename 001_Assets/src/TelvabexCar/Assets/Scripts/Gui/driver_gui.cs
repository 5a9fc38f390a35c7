/*
 * Holds one driver entry's category label, upgrade button and labels, icon image and driver data.
 */
using UnityEngine;

public class driver_gui : MonoBehaviour {

	[HideInInspector]
	public LorleMex.DriverItemV0 driverData;
	public UILabel category;
	public Action upgrade;
	public UILabel upgradeLabel;
	public UITextureDynamic image;
	public UILabel upgradeWaitLabel;
	// Use this for initialization
	void Start () {
		
	}

}
