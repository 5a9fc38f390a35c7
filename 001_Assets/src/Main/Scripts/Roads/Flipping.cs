using UnityEngine;

public class Flipping : MonoBehaviour
{
	private FearManager fearManager;

	//Total magnitude of the angular velocity of the car.
	//Only the component along the forward vector of the car
	//contributes to the motion of a degree of freemdom.
	//Also, only if this component is above a certain value,
	//is a degree of freemdom marked as activated.
	public float ln;

	//Component of the angular velocity along the forward vector of the car.
	public float dt;

	//The time for which the component has been.
	public float tt;

	private float lastTime;
	private bool rotating;
	//We rely on the angular velocity of the car for the rolling time accounting.

	private void Start()
	{
		ln = rigidbody.angularVelocity.magnitude;
		dt = Vector3.Dot(rigidbody.angularVelocity/ln, transform.forward);
		fearManager = (FearManager)FindObjectOfType(typeof(FearManager));
	}

	private void FixedUpdate()
	{

		ln = rigidbody.angularVelocity.magnitude;

		if (ln < 1.0f)
		{
			dt = 0.0f;
			tt = 0.0f;
			rotating = false;
			return;
		}

		dt = Vector3.Dot(rigidbody.angularVelocity / ln, transform.forward);

		if (Mathf.Abs(dt) < 0.5f)
		{
			tt = 0.0f;
			rotating = false;
		}
		else if(!rotating)
		{
			rotating = true;
			tt = 0.0f;
			lastTime = Time.time;
		}

		if (rotating)
		{
			tt = Time.time - lastTime;
		}
		if ( fearManager != null )
			fearManager.fliptime = tt;
	}
}
