/*
 * MonoBehaviour that holds an array of plate entries editable in the inspector.
 */
using UnityEngine;

public class PlateList : MonoBehaviour {

	public PlateData[] plates;
}
