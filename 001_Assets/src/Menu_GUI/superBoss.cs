/*
 * Popup that plays its sound at the profile's SFX volume on start and destroys its own object when
 * the OK button is clicked.
 */
using UnityEngine;

public class boss_popup : MonoBehaviour {
	public UILabelDynamic title;
	public UILabelDynamic message;
	public Action okButton;
	// Use this for initialization
	void Start () {
		okButton.OnClicked += new Action.OnClickedHandler(claim);
		
		audio.volume = WizardManager.Current.Profile.SFXVolume;
		audio.Play();
	}
	
	void claim(Action sender, object data){
		DestroyImmediate(gameObject);
	}
}
