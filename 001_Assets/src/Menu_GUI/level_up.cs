/*
 * Popup that plays its sound at the profile's SFX volume on start and destroys its own object when
 * the claim button is clicked.
 */
using UnityEngine;

public class Level_up : MonoBehaviour {
	public UILabelDynamic title;
	public UILabelDynamic message;
	public UILabelDynamic level;
	public Action claimButton;
	
	// Use this for initialization
	void Start () {
		claimButton.OnClicked += new Action.OnClickedHandler(claim);
		
		audio.volume = WizardManager.Current.Profile.SFXVolume;
		audio.Play();
	}
	
	void claim(Action sender, object data){
		DestroyImmediate(gameObject);
	}
}
