/*
 * Draws a red unit cube at the object while selected.
 */
using UnityEngine;

public class DrawGizmo : MonoBehaviour {

	void OnDrawGizmosSelected() 
	{
	    Gizmos.color = new Color(1, 0, 0, 1f );
	    Gizmos.DrawCube( transform.position, new Vector3( 1, 1, 1 ));
	}
}
