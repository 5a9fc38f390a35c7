/*
 * Turns a needle by an angle proportional to the car's absolute forward speed in km/h, about one
 * axis, with the car supplied through Car. Start finds the nearest UIPanel on this object or its
 * parents and sets its UpdateEverySec to 0.
 */
using UnityEngine;

public class SpeedoPointer : MonoBehaviour {
	
	private GameObject _car;
	public ConstraintAxis rotationAxis;
	public int maxAngle;
	public int maxSpeed ;
	
	
	private UIPanel panel;
	
	private Vector3 startRotation;
	
	public GameObject Car {
        get { return _car; }
        set { _car = value; }
    }
	
	// Use this for initialization
	void Start () {
	
		startRotation = transform.localEulerAngles;
        // Walks up the parents until a UIPanel is found; the next line needs one to exist on this
        // object or an ancestor.
        for (Transform obj = transform; panel == null && obj != null; obj = obj.parent)
            panel = obj.GetComponent<UIPanel>();
        panel.UpdateEverySec = 0;
	}
	
	// Update is called once per frame
	void Update () {
		
		// With no car, the component logs once and disables itself, so it stops updating until it
		// is enabled again.
		if(_car == null)
		{
			enabled = false;
			Debug.LogError("_car is null");
			return ;
		}
		
	   // Abs makes reversing move the needle just as driving forward does; sideways motion is
	   // ignored.
	   float speed = Mathf.Abs(Vector3.Dot(_car.rigidbody.velocity,_car.transform.forward)) * 3.6f; 
		
		float angle = maxAngle * (speed/maxSpeed);
				
		// Rebuilt from startRotation each frame, so the angle never accumulates.
		Vector3 rotate = startRotation;
			
			switch (rotationAxis) {
				case ConstraintAxis.X:
					rotate.x+=angle;
					transform.localEulerAngles = rotate;
					break;
				case ConstraintAxis.Y:
					rotate.y+=angle;
					transform.localEulerAngles = rotate;
					break;
				case ConstraintAxis.Z:
					rotate.z+=angle;
					transform.localEulerAngles = rotate;
					break;
			}
	}
}
