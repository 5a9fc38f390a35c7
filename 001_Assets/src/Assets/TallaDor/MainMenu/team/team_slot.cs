/*
 * Holds references, set outside this code, to one team slot's back image, car and driver views and
 * buttons, category labels, CPI and tier labels, and an active Action.
 */
using UnityEngine;

public class team_slot : MonoBehaviour {

	public UITextureDynamic backImage;
	public GameObject carImage;
	public UITextureDynamic driverImage;
	public UILabel carCategory;
	public UILabel driverCategory;
	public Action active;
	public Action driverButton;
	public Action carButton;
	public GameObject driverObj;
	public GameObject carObj;
	public UILabel cpiLabel;
	public UILabel tierLabel;
	
	// Use this for initialization
	void Start () {
	
	}
	
	void onActiveClicked (Action self, object data) {
	}
	
	
}
