/*
 * Turns a needle away from its starting local rotation by an angle proportional to the car's
 * horizontal speed in km/h, about one chosen axis, each frame while a car is set.
 */
using UnityEngine;

public class SpeedoMeter : MonoBehaviour {

	public enum Axis
	{
		X,
		Y,
		Z
	}
	
	public GameObject car;
	public int maxAngle;
	public int maxSpeed ;
	public Axis axis;
	private Vector2 vel ;
	
	public Vector3 angles;
	public Vector3 startAngle;
	public GameObject Car {
	    set { car = value; }
	}
	
	// Use this for initialization
	void Start () {
		angles = Vector3.zero;
		startAngle = transform.localEulerAngles;
	
	}
	
	// Update is called once per frame
	void Update () {

		if (car == null )
			return;

		// Only the forward and sideways parts of the velocity are used, so vertical motion does
		// not move the needle.
		vel.x = Vector3.Dot(car.rigidbody.velocity,car.transform.forward);
		vel.y = Vector3.Dot(car.rigidbody.velocity,car.transform.right);
		
		// 3.6 converts m/s to km/h; for example, 10 m/s reads as 36 km/h.
		float speed = vel.magnitude * 3.6f; 

		switch (axis) {
		case Axis.X:
			angles.x = maxAngle * (speed/ maxSpeed);
			break;
		case Axis.Y:
			angles.y = maxAngle * (speed/ maxSpeed);
			break;
		case Axis.Z:
			angles.z = maxAngle * (speed/ maxSpeed);
			break;
		}
		
		// Only the chosen component of angles is written, so the other two stay zero from Start.
		transform.localEulerAngles = startAngle+angles;
	}
}
