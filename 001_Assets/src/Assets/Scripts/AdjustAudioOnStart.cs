/*
 * At start, copies the current profile's music and SFX volumes onto every active
 * ControlAudioVolume and ControlAudioVolumeJava in the scene, matching each control by its audio
 * type. Controls of any other type keep their volume.
 */
using UnityEngine;

public class AdjustAudioOnStart : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		// Without a current WizardManager there is no profile to read, so the method only logs a
		// warning and changes nothing.
		if (!WizardManager.HasCurrent) 
		{
			Debug.LogWarning ("WizardManager.Current is null ", this);
			return;
		}
		
		float musicVol = WizardManager.Current.Profile.MusicVolume;
		float efxVol = WizardManager.Current.Profile.SFXVolume;

        // FindObjectsOfType skips inactive objects, so controls enabled later are not adjusted
        // here.
        ControlAudioVolume[] s_volumecontrol = FindObjectsOfType(typeof(ControlAudioVolume)) as ControlAudioVolume[];
        if (s_volumecontrol != null && s_volumecontrol.Length > 0)
        {
            foreach (var volcontrol in s_volumecontrol)
            {
                if (volcontrol.audioType == ControlAudioVolume.AudioType.Music)
                {
                    volcontrol.SetVolume(musicVol);
                }
			    else if (volcontrol.audioType == ControlAudioVolume.AudioType.SFX)
                {
                    volcontrol.SetVolume(efxVol);
                }
            }
        }

        // The same pass runs for the Java-side controls, which use their own AudioTypeJava enum.
        ControlAudioVolumeJava[] s_volumecontroljava = FindObjectsOfType(typeof(ControlAudioVolumeJava)) as ControlAudioVolumeJava[];
        if (s_volumecontroljava != null && s_volumecontroljava.Length > 0)
        {
            foreach (var volcontroljava in s_volumecontroljava)
            {
                if (volcontroljava.audioType == AudioTypeJava.Music)
                {
                    volcontroljava.SetVolume(musicVol);
                }
                else if (volcontroljava.audioType == AudioTypeJava.SFX)
                {
                    volcontroljava.SetVolume(efxVol);
                }
            }
        }

    }
}
