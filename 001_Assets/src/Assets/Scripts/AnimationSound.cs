/*
 * Plays its clip once through NGUITools, on the first update whose time reaches startTime;
 * isPlayed blocks replays until a caller clears it.
 */
using UnityEngine;
[System.Serializable]
public class AnimationSound
{
    public AudioClip audioClip;
    public float startTime = 0;
    [HideInInspector]
    public bool isPlayed = false;
    public float volume = 1.0f;
    public float pitch = 1.0f;

    public void update(float currenttime)
    {
        if (isPlayed || audioClip == null) return;

        if (startTime <= currenttime)
        {
            isPlayed = true;
            NGUITools.PlaySound(audioClip, volume, pitch);
        }
    }


}
