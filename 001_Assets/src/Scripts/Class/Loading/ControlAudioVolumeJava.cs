/*
 * Sets the attached audio source's volume from the current profile: the SFX volume for SFX sounds
 * and the music volume otherwise. It does this at start, and on every physics step when updateType
 * asks for it; with no current profile nothing changes.
 */
using UnityEngine;

public class ControlAudioVolumeJava : MonoBehaviour {

	public AudioTypeJava audioType;
	public UpdateType updateType;

	void Init () {
		if(!WizardManager.HasCurrent) {
			return;
		}

		float masterVolume = WizardManager.Current.Profile.MusicVolume;
		if(audioType == AudioTypeJava.SFX) {
			masterVolume = WizardManager.Current.Profile.SFXVolume;
		}
		SetVolume(masterVolume);
	}

	void Start () {
		Init();
	}

	void FixedUpdate () {
		if(updateType == UpdateType.FixedUpdate) {
			Init();
		}
	}

	public void SetVolume(float masterVolume){
		if(audio != null){
			audio.volume = masterVolume;
		}
	}
}
