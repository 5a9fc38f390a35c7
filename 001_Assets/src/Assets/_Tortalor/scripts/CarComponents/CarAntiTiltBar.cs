/*
 * Presses the car body down at each axle while it moves fast enough, scaling each push by how far
 * that axle's suspension is extended. Start takes the four wheel colliders and the motor peak from
 * the CarControl on the same object. Each FixedUpdate measures the front pair, then reuses the
 * same extension fields for the rear pair, maps the larger extension of each pair through Bias and
 * applies both forces. Once past the handbrake and speed exits, CarControl's motor peak is set to
 * half the stored value.
 */
using UnityEngine;
using System.Linq;

public class CarAntiTiltBar : MonoBehaviour
{
	public WheelCollider WheelFL;
	public WheelCollider WheelFR;
	public WheelCollider WheelRL;
	public WheelCollider WheelRR;

	public float AntiTilt = 50000f;
	public float AntiTiltFactor = 1f;
	public float AntiTiltBias = 0.5f;
	public float AntiTiltDuration = 1f;
	public float AntiTiltMinSpeed = 10f;


	public float currentSpeed;

	public float motorPerformancePeak = 5f;
	public int StrictMode;

	private float m_extensionL;
	private float m_extensionR;

	/// <summary>
	/// Starts at -1 so the first BiasRaw call with an in-range bias computes the exponent instead
	/// of reusing the zero default.
	/// </summary>
	private float m_lastBias = -1;

	private float m_antiTiltForce;
	private float m_antiTiltRatio;

	private float m_antiTiltForceFront = 0;
	private float m_antiTiltForceRare = 0;
	private CarControl cc;

	private float getExtensionL()
	{
		return m_extensionL;
	}

	private float getExtensionR()
	{
		return m_extensionR;
	}

	private float getAntiTiltForce()
	{
		return m_antiTiltForce;
	}

	private float getAntiTiltRatio()
	{
		return m_antiTiltRatio;
	}

	private float getAntiTiltTravel()
	{
		return m_extensionL - m_extensionR;
	}

	void Start()
	{
		cc = GetComponent<CarControl> ();
		WheelFL = cc.WheelFL.getWheelCollider ();
		WheelFR = cc.WheelFR.getWheelCollider ();
		WheelRL = cc.WheelRL.getWheelCollider ();
		WheelRR = cc.WheelRR.getWheelCollider ();
		motorPerformancePeak = cc.motorPerformancePeak;
	}

	void FixedUpdate()
	{
		if (cc.handbrakeInput > 0f) {
			cc.motorPerformancePeak = motorPerformancePeak;
			m_antiTiltForceRare = 0;
			m_antiTiltForceFront = 0;
			return;
		} 
				
		float speed = rigidbody.velocity.magnitude;
		
		currentSpeed = speed;
		
		if (speed < AntiTiltMinSpeed) {
			cc.motorPerformancePeak = motorPerformancePeak;
			m_antiTiltForceRare = 0;
			m_antiTiltForceFront = 0;
			return;
		}
		
		// Calculate anti-tilt force
		WheelHit hitL;
		WheelHit hitR;
		WheelHit hitRL;
		WheelHit hitRR;
		
		// Extension is the ground hit's depth below the wheel centre minus the radius, as a
		// fraction of suspensionDistance: a hit 0.45 below with radius 0.35 and distance 0.2 gives
		// 0.5. An airborne wheel counts as fully extended, 1.
		bool groundedL = WheelFL.GetGroundHit(out hitL);
		if (groundedL)
			m_extensionL = (-WheelFL.transform.InverseTransformPoint(hitL.point).y - WheelFL.radius) / WheelFL.suspensionDistance;
		else
			m_extensionL = 1.0f;
		
		
		bool groundedR = WheelFR.GetGroundHit(out hitR);
		if (groundedR)
			m_extensionR = (-WheelFR.transform.InverseTransformPoint(hitR.point).y - WheelFR.radius) / WheelFR.suspensionDistance;
		else
			m_extensionR = 1.0f;
		
		
		// The more extended side sets the axle's force; with the default bias of 0.5, Bias returns
		// its input unchanged, so 0.5 gives 0.5 * 50000 * 1 = 25000.
		m_antiTiltRatio = Bias (Mathf.Max (m_extensionL, m_extensionR), AntiTiltBias);
		m_antiTiltForce = m_antiTiltRatio * AntiTilt * AntiTiltFactor;
		
		m_antiTiltForceFront = m_antiTiltForce;
		
		
		bool groundedRL = WheelRL.GetGroundHit(out hitRL);
		if (groundedRL)
			m_extensionL = (-WheelRL.transform.InverseTransformPoint(hitRL.point).y - WheelRL.radius) / WheelRL.suspensionDistance;
		else
			m_extensionL = 1.0f;
		
		
		bool groundedRR = WheelRR.GetGroundHit(out hitRR);
		if (groundedRR)
			m_extensionR = (-WheelRR.transform.InverseTransformPoint(hitRR.point).y - WheelRR.radius) / WheelRR.suspensionDistance;
		else
			m_extensionR = 1.0f;
		
		
		m_antiTiltRatio = Bias (Mathf.Max (m_extensionL, m_extensionR), AntiTiltBias);
		m_antiTiltForce = m_antiTiltRatio * AntiTilt * AntiTiltFactor;
	
		m_antiTiltForceRare = m_antiTiltForce;
		// Apply anti-tilt force
		if (groundedL || groundedR ||
		    groundedRL || groundedRR ) {
		
						// Pushes along the body's negative up axis at the midpoint of each axle;
						// both pushes are skipped only when all four wheels are off the ground.
						rigidbody.AddForceAtPosition (transform.up * -m_antiTiltForceFront, (WheelFL.transform.position + WheelFR.transform.position) * 0.5f);
			
						rigidbody.AddForceAtPosition (transform.up * -m_antiTiltForceRare, (WheelRL.transform.position + WheelRR.transform.position) * 0.5f);
				}

	
		cc.motorPerformancePeak = motorPerformancePeak * 0.5f;
	}

	float m_lastExponent = 0;

	float BiasRaw(float x, float fBias)
	{
		if (x <= 0) return 0;
		if (x >= 1) return 1;
		// The exponent is cached per bias, and the early returns for 0, 1 and 0.5 leave the cache
		// untouched. A bias of 0.25 gives exponent 2, so x = 0.5 maps to 0.25.
		if (fBias != m_lastBias)
		{
			if (fBias <= 0)
			{
				return x < 1 ? 0 : 1;
			}
			if (fBias >= 1)
			{
				return x > 0 ? 1: 0;
			}
			if (fBias == 0.5f)
			{
				return x; // no bias
			}
			
			// the following line calculates:
			// exponent = log( bias ) / -log2 = log( bias ) * -1.4427
			// This is so that:
			// x ^ exponent = bias
			
			m_lastExponent = Mathf.Log(fBias) * -1.4427f;
			m_lastBias = fBias;
		}
		return Mathf.Pow(x, m_lastExponent);
	}  
	
	float Bias(float x, float fBias)
	{
		// Biases above 0.5 are mirrored: 0.75 becomes 1 - BiasRaw(1 - x, 0.25), so x = 0.5 gives
		// 0.75. The absolute value and the final sign make negative x give the negated result.
		float ret = fBias <= 0.5 ? BiasRaw(Mathf.Abs(x), fBias) : 1f - BiasRaw(1f - Mathf.Abs(x), 1f - fBias);
		
		return x < 0 ? -ret : ret;
	}
}
