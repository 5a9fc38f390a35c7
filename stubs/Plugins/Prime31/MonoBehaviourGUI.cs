// Stand-in of Prime31.MonoBehaviourGUI (the Prime31 demo base class): a plain MonoBehaviour.
using UnityEngine;

namespace Prime31
{
    public class MonoBehaviourGUI : MonoBehaviour
    {
    }
}
