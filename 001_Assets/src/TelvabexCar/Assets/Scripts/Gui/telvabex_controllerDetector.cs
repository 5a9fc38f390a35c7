/*
 * Shows and edits the control and audio settings stored in WizardManager.Current.Profile. Each
 * time the object is enabled, it loads both volumes and, through detect, the control type,
 * checkboxes and sensitivity sliders; the widget callbacks then write changes back into the
 * profile. Flipping controls mirrors the on-screen control icons around this object's x. Volume
 * changes also go straight to every ControlAudioVolume and ControlAudioVolumeJava of the matching
 * type.
 */
using UnityEngine;
using System.Collections.Generic;

public class telvabex_controllerDetector : MonoBehaviour {
	public UIRadioButton keyboardButton;
	public UIRadioButton steeringButton;
	public UIRadioButton joystickButton;
	public UIRadioButton acceleratingButton;

	public UICheckboxDynamic autoAccelerate;
	public UICheckboxDynamic flipControl;
	public UICheckboxDynamic stableControl;

	public UISlider joypadSensitivity;
	public UISlider steeringSensitivity;
	public UISlider tiltSensitivity;
	public UISlider stableSlider;

	public UISlider musicVolume;
	public UISlider sfxVolume;

	/// <summary>
	/// False until the first detect. The control and sensitivity handlers return early before then,
	/// so widget events raised before loading cannot overwrite the profile; nothing resets it.
	/// </summary>
	private bool loadedfromPref=false;

 	/// <summary>
 	/// Control icons that OnFlipControl mirrors; accelerate is also hidden while auto accelerate is
 	/// on.
 	/// </summary>
 	public UITextureDynamic accelerate,brake,steering,joystick,keyboard;

	Vector3 temp;
	static Dictionary<string,int> keys;
	
	void Start () {
	}

	/// <summary>
	/// Volumes are set here rather than in detect, so calling DoDetect alone refreshes only the
	/// control settings.
	/// </summary>
	void OnEnable(){
		float mv=WizardManager.Current.Profile.MusicVolume;
		musicVolume.sliderValue=mv;
		float sv=WizardManager.Current.Profile.SFXVolume;
		sfxVolume.sliderValue=sv;
		DoDetect();
	}
	
	public void DoDetect(){
		detect();
	}
	
	void OnDisable(){
	}
	
	void detect(){
		// Activates the radio button for the stored control type; an unknown or null type, or a
		// missing button, leaves all four buttons as they are.
		string ctlType=WizardManager.Current.Profile.ControlType;
		switch( ctlType){
			
		case "Accelerometer":
			if(acceleratingButton){
				acceleratingButton.Activate();
			}
			break;
		case "Joystick":
			if(joystickButton){
				joystickButton.Activate();
			}
			break;
		case "Steering":
			if(steeringButton){
				steeringButton.Activate();
			}
			break;
		case "Keyboard":
			if(keyboardButton){
				keyboardButton.Activate();
			}
			break;

		}
		
		autoAccelerate.isChecked=WizardManager.Current.Profile.AutoAccelerate;
		autoAccelerate.updateCheckbox(WizardManager.Current.Profile.AutoAccelerate);
		flipControl.isChecked=WizardManager.Current.Profile.ControlFlip;
		flipControl.updateCheckbox(WizardManager.Current.Profile.ControlFlip);
		stableControl.isChecked=WizardManager.Current.Profile.CarStability;
		stableControl.updateCheckbox(WizardManager.Current.Profile.CarStability);
		joypadSensitivity.sliderValue=WizardManager.Current.Profile.JoypadSensitivity;
		steeringSensitivity.sliderValue=WizardManager.Current.Profile.SteeringSensitivity;
		tiltSensitivity.sliderValue=WizardManager.Current.Profile.AccelerometerSensitivity;
		stableSlider.sliderValue=WizardManager.Current.Profile.StableSensitivity;
		// The flag is raised before replaying three handlers so they pass their guard and apply
		// the loaded values; the sensitivity sliders are not replayed.
		loadedfromPref=true;
		OnAutoAccelerate(autoAccelerate.isChecked);
		OnFlipControl(flipControl.isChecked);
		ToggleStability(stableControl.isChecked);
	}
	
	void OnAutoAccelerate (bool c){
		if(!loadedfromPref)return;
		accelerate.enabled=!c;
		WizardManager.Current.Profile.AutoAccelerate=c;
		if(!Manager.Release)
			Debug.Log("OnAutoAccelerate "+c);
	}
	
	/// <summary>
	/// Mirrors each icon across this object's local x. With flip on, steering, joystick and
	/// keyboard icons to its left move right, and accelerate and brake icons to its right move
	/// left; flip off does the reverse. Example: this object at x 0 and steering at -3 gives diff
	/// 3, so steering moves to 3. Icons already on their target side stay put, so repeated calls do
	/// not toggle them back.
	/// </summary>
	void OnFlipControl (bool c){
		if(!loadedfromPref)return;
		WizardManager.Current.Profile.ControlFlip=c;
		if(!Manager.Release)Debug.Log("OnFlipControl "+c);
		if(c){
			float diff=0;
			if(steering!=null){
				temp=transform.localPosition-steering.transform.localPosition;
				diff=temp.x;
				if(diff>0){
					temp=steering.transform.localPosition;
					temp.x=transform.localPosition.x+diff;
					steering.transform.localPosition=temp;
				}
			}
			if(joystick!=null){
				temp=transform.localPosition-joystick.transform.localPosition;
				diff=temp.x;
				if(diff>0){
					temp=joystick.transform.localPosition;
					temp.x=transform.localPosition.x+diff;
					joystick.transform.localPosition=temp;
				}
			}
			if(keyboard!=null){
				temp=transform.localPosition-keyboard.transform.localPosition;
				diff=temp.x;
				if(diff>0){
					temp=keyboard.transform.localPosition;
					temp.x=transform.localPosition.x+diff;
					keyboard.transform.localPosition=temp;
				}
			}
			if(accelerate!=null){
				temp=transform.localPosition-accelerate.transform.localPosition;
				diff=temp.x;
				if(diff<0){
					temp=accelerate.transform.localPosition;
					temp.x=transform.localPosition.x+diff;
					accelerate.transform.localPosition=temp;
				}
			}
			if(brake!=null){
				temp=transform.localPosition-brake.transform.localPosition;
				diff=temp.x;
				if(diff<0){
					temp=brake.transform.localPosition;
					temp.x=transform.localPosition.x+diff;
					brake.transform.localPosition=temp;
				}
			}
		}else{
			float diff=0;
			if(steering!=null){
				temp=transform.localPosition-steering.transform.localPosition;
				diff=temp.x;
				if(diff<0){
					temp=steering.transform.localPosition;
					temp.x=transform.localPosition.x+diff;
					steering.transform.localPosition=temp;
				}
			}
			if(joystick!=null){
				temp=transform.localPosition-joystick.transform.localPosition;
				diff=temp.x;
				if(diff<0){
					temp=joystick.transform.localPosition;
					temp.x=transform.localPosition.x+diff;
					joystick.transform.localPosition=temp;
				}
			}
			if(keyboard!=null){
				temp=transform.localPosition-keyboard.transform.localPosition;
				diff=temp.x;
				if(diff<0){
					temp=keyboard.transform.localPosition;
					temp.x=transform.localPosition.x+diff;
					keyboard.transform.localPosition=temp;
				}
			}
			if(accelerate!=null){
				temp=transform.localPosition-accelerate.transform.localPosition;
				diff=temp.x;
				if(diff>0){
					temp=accelerate.transform.localPosition;
					temp.x=transform.localPosition.x+diff;
					accelerate.transform.localPosition=temp;
				}
			}
			if(brake!=null){
				temp=transform.localPosition-brake.transform.localPosition;
				diff=temp.x;
				if(diff>0){
					temp=brake.transform.localPosition;
					temp.x=transform.localPosition.x+diff;
					brake.transform.localPosition=temp;
				}
			}
		}
	}
	
	/// <summary>
	/// Each sensitivity handler stores the slider value in the profile and logs it only in
	/// non-release builds.
	/// </summary>
	void OnJoypadSensitivityChange (float val){
		if(!loadedfromPref)return;
		WizardManager.Current.Profile.JoypadSensitivity=val;
		if(!Manager.Release)Debug.Log("OnJoypadSensitivityChange "+val);
	}

	void OnSteeringSensitivityChange (float val){
		if(!loadedfromPref)return;
		WizardManager.Current.Profile.SteeringSensitivity=val;
		if(!Manager.Release)Debug.Log("OnSteeringSensitivityChange "+val);
	}
	
	void OnTiltSensitivityChange (float val){
		if(!loadedfromPref)return;
		WizardManager.Current.Profile.AccelerometerSensitivity=val;
		if(!Manager.Release)Debug.Log("OnTiltSensitivityChange "+val);
	}
	/// <summary>
	/// Moving the stability slider also forces stability on through ToggleStability(true).
	/// </summary>
	void OnStabilityChange(float val){
		if(!loadedfromPref)return;
		WizardManager.Current.Profile.StableSensitivity=val;
		if(!Manager.Release)Debug.Log("OnStableSensitivityChange "+val);
		ToggleStability(true);
	}
	
	/// <summary>
	/// Not gated by loadedfromPref: shows the slider only while stability is on and forwards the
	/// state to a RelayGUIInput if the scene has one.
	/// </summary>
	void ToggleStability (bool c){
		stableSlider.gameObject.SetActive(c);
		RelayGUIInput relay=(RelayGUIInput)FindObjectOfType(typeof(RelayGUIInput));
		if(relay!=null)relay.EnableStability(c);
	}
	
	void OnMasterVolumChange(float val){
		Debug.LogError("fix this");
	}
	
	/// <summary>
	/// Not gated by loadedfromPref. Saves the volume, then sets it on every ControlAudioVolume and
	/// ControlAudioVolumeJava whose type is music.
	/// </summary>
	void OnMusicVolumeChange(float val){
		WizardManager.Current.Profile.MusicVolume=val;
		if(!Manager.Release)Debug.Log("OnMusicVolumeChange "+val);
		ControlAudioVolume[] all_music=FindObjectsOfType(typeof(ControlAudioVolume)) as ControlAudioVolume[];
		ControlAudioVolumeJava[] all_music_jd=FindObjectsOfType(typeof(ControlAudioVolumeJava)) as ControlAudioVolumeJava[];
		if(all_music!=null && all_music.Length>0){
			foreach(ControlAudioVolume vol in all_music){
				if(vol.audioType==ControlAudioVolume.AudioType.Music){
					vol.SetVolume(val);
				}
			}
		}
		if(all_music_jd!=null && all_music_jd.Length>0){
			foreach(ControlAudioVolumeJava vol in all_music_jd){
				if(vol.audioType==AudioTypeJava.Music){
					vol.SetVolume(val);
				}
			}
		}
	}
	/// <summary>
	/// Works like OnMusicVolumeChange for SFX; the all_music arrays hold every component found, and
	/// the type check picks the SFX ones.
	/// </summary>
	void OnSFXVolumeChange(float val){
		WizardManager.Current.Profile.SFXVolume=val;
		if(!Manager.Release)Debug.Log("OnSFXVolumeChange "+val);
		ControlAudioVolume[] all_music=FindObjectsOfType(typeof(ControlAudioVolume)) as ControlAudioVolume[];
		ControlAudioVolumeJava[] all_music_jd=FindObjectsOfType(typeof(ControlAudioVolumeJava)) as ControlAudioVolumeJava[];
		if(all_music!=null && all_music.Length>0){
			foreach(ControlAudioVolume vol in all_music){
				if(vol.audioType==ControlAudioVolume.AudioType.SFX){
					vol.SetVolume(val);
				}
			}
		}
		if(all_music_jd!=null && all_music_jd.Length>0){
			foreach(ControlAudioVolumeJava vol in all_music_jd){
				if(vol.audioType==AudioTypeJava.Sfx){
					vol.SetVolume(val);
				}
			}
		}
	}
	
}
