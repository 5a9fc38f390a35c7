/*
 * onAnimationDone sets the profile's _ShowWin preference to 0, hides the child label and moves
 * from the child camera to the Main Camera, destroying this object once that transition completes.
 */
using UnityEngine;

public class winCar : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	void onAnimationDone()
	{
		PlayerPrefs.SetInt(WizardManager.Current.Profile.Name + "_ShowWin", 0);
		PlayerPrefs.Save();
		gameObject.GetComponentInChildren<UILabel>().enabled = false;
		
		CameraTransition.Trans(gameObject.GetComponentInChildren<Camera>(), 
			                       GameObject.Find("Main Camera").camera, 2 ,CameraTransitionType.Moving, null,onTranDone, null); 

	}
	
	void onTranDone(){
		DestroyImmediate(gameObject,true);	
	}
}
