// Stand-in of NGUI 2.x UIEventListener (Tasharen): the game only looks for it on an object and sets no delegates.
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
}
