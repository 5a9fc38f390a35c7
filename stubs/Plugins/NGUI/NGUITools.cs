// Stand-in of NGUI 2.x NGUITools (Tasharen): only PlaySound, which plays nothing (there is no sound).
using UnityEngine;

public static class NGUITools
{
    public static void PlaySound(AudioClip clip, float volume, float pitch)
    {
    }
}
