// Stand-in of NGUI 2.x UIButtonSound (Tasharen): keeps its clip; no sound is played.
using UnityEngine;

public class UIButtonSound : MonoBehaviour
{
    public AudioClip audioClip;
}
