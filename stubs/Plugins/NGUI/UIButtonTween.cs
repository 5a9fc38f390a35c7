// Stand-in of NGUI 2.x UIButtonTween (Tasharen): the game only looks for it on an object; there are no tweens.
using UnityEngine;

public class UIButtonTween : MonoBehaviour
{
}
