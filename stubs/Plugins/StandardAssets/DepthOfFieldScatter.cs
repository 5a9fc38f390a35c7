// Stand-in of DepthOfFieldScatter, the Unity 4 "Standard Assets (Pro) Image Effects" script: an image effect
// on a camera that the game switches on and off; nothing is rendered, so it has no effect.
using UnityEngine;

public class DepthOfFieldScatter : MonoBehaviour
{
}
