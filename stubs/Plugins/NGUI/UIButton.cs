// Stand-in of NGUI 2.x UIButton (Tasharen): the game only holds and finds it; its colour tweens are not kept.
using UnityEngine;

public class UIButton : MonoBehaviour
{
}
