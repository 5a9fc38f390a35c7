/*
 * An empty subclass of Prime31's MonoBehaviourGUI, adding no members.
 */
using UnityEngine;

public class SKManager : Prime31.MonoBehaviourGUI {
}
