/*
 * Sets an AudioSource's volume from the player profile: SFX entries use SFXVolume and Music
 * entries use MusicVolume. Start applies the volume and registers the instance in the static
 * AllAudio list, and OnDestroy removes it. SetAllVolume reapplies the profile to every registered
 * instance, so it also covers instances whose Start ran before WizardManager was ready.
 */
using UnityEngine;
using System.Collections.Generic;

public class ControlAudioVolume : MonoBehaviour {
	
	public static List<ControlAudioVolume> AllAudio = new List<ControlAudioVolume>();
	public enum AudioType{SFX, Music}
	
	public AudioType audioType;
	
	// Use this for initialization
	void Init () {
		// If the profile is not available yet, the volume is left unchanged until SetAllVolume is
		// called.
		if(!WizardManager.HasCurrent) {
			Debug.Log("WizardManager not ready to set volume");
			return;
		}
		
		if(audio!=null) {
			
			float masterVolume = WizardManager.Current.Profile.MusicVolume;
			
			if(audioType==AudioType.SFX){
				masterVolume = WizardManager.Current.Profile.SFXVolume;
			}
			SetVolume(masterVolume);
		}
	}
	
	void Start () {
		Init();
		AllAudio.Add(this);
	}
	
	void OnDestroy(){
		AllAudio.Remove(this);
	}
	
	public void SetVolume(float masterVolume){
		if(audio!=null){
			audio.volume = masterVolume;
		}else{
			Debug.LogWarning("Can not change volume sound of " + transform.name+", audion is null");
		}
	}
	
	public static void SetAllVolume(){
		if(!WizardManager.HasCurrent) return;
		LorleMex.ProfileV0 pf = WizardManager.Current.Profile;
		// Null entries are skipped.
		for(int i=0; i<AllAudio.Count; ++i){
			ControlAudioVolume ca = AllAudio[i];
			if(ca!=null){
				if(ca.audioType==ControlAudioVolume.AudioType.SFX){
					ca.SetVolume(pf.SFXVolume);
				}else{
					ca.SetVolume(pf.MusicVolume);
				}
			}
		}
	}	
}
