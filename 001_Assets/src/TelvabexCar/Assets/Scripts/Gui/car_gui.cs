/*
 * Holds one car entry's category and CPI labels, car image, driver icon and car data.
 */
using UnityEngine;

public class car_gui : MonoBehaviour {
	[HideInInspector]
	public LorleMex.CarV0 carData;
	public UILabel category;
	public GameObject carImage;
	public UITextureDynamic driverImage;
	public UILabel cpi;
	// Use this for initialization
	void Start () {
		
	}
}
