// Stand-in of NGUI 2.x UIButtonOffset (Tasharen): the game only looks for it on an object; it keeps no state.
using UnityEngine;

public class UIButtonOffset : MonoBehaviour
{
}
