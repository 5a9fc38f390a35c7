/*
 * Each Update, and again in LateUpdate, resets the object's world position and Euler rotation to
 * the stored values, overriding other changes; Reset captures the current pose and turns both
 * locks on.
 */
using UnityEngine;

public class FixTranformation : MonoBehaviour
{
	public Vector3 position;
	public Vector3 rotation;
	
	public bool fixPosition;
	public bool fixRotation;
	
	void Reset()
	{
		position = transform.position;
		rotation = transform.eulerAngles;
		
		fixPosition = true;
		fixRotation = true;
	}
	
	void Start ()
	{

	}
	
	void Update ()
	{
		if (fixPosition)
			transform.position = position;
	
		if (fixRotation)
			transform.eulerAngles = rotation;
	}
	
	void LateUpdate()
	{
		Update();
	}
}
