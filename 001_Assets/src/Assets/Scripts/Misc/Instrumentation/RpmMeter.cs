/*
 * Turns a gauge needle away from its starting local rotation by an angle proportional to
 * currentRPM over maxRPM, about one chosen axis. It also runs in edit mode, and it skips the write
 * for any frame whose result falls outside minAngle to maxAngle.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RpmMeter : MonoBehaviour {
	
	private GameObject _car;
	public ConstraintAxis rotationAxis;
	public float minAngle;
	public float maxAngle;
	public float currentRPM;
	public float maxRPM;
	public Vector3 startRotation;
	
	public GameObject Car {
        get { return _car; }
        set { _car = value; }
    }
	
	void Start () {
		// Captured once, so every frame offsets from the pose the needle had at start.
		startRotation  = transform.localEulerAngles;
	}
	
	void Update () {
		
		// Example: maxAngle 270, currentRPM 3000 and maxRPM 6000 give 135 degrees.
		float angle = maxAngle * (currentRPM / maxRPM);
		Vector3 rotate = startRotation;
			
		switch (rotationAxis) {
		case ConstraintAxis.X:
			rotate.x += angle;
			// LerpAngle clamps t to 1, so this returns the target angle expressed near the current
			// angle, with no gradual easing.
			rotate.x = Mathf.LerpAngle( transform.localEulerAngles.x, rotate.x, 50f);
			if(rotate.x < minAngle || rotate.x > maxAngle)
				return;
			break;
		case ConstraintAxis.Y:
			rotate.y += angle;
			rotate.y = Mathf.LerpAngle( transform.localEulerAngles.y, rotate.y, 50f);
			if(rotate.y < minAngle || rotate.y > maxAngle)
				return;
			break;
		case ConstraintAxis.Z:
			rotate.z += angle;
			rotate.z = Mathf.LerpAngle( transform.localEulerAngles.z, rotate.z, 50f);
			if(rotate.z < minAngle || rotate.z > maxAngle)
				return;
			break;
		}
			
		transform.localEulerAngles = rotate;
	}
}
