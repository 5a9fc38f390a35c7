/*
 * Declares a component with no members and no behaviour.
 */
using UnityEngine;

public class swichShaders : MonoBehaviour {
	
}
