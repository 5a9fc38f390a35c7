/*
 * Swaps one wheel of a car for a burst-tyre model and drives its spark and heat effects.
 * carPuncher picks the wheel and its visual mesh by index and hides that mesh. It spawns the burst
 * prefab, taking the CarVisuals one if set or else one loaded from Resources, and scales the
 * collider radius and the visual by the prefab's radius factor. Update does nothing until
 * carPuncher has run; after that it sparks and heats the prefab while CarVisuals reports sparks
 * for that wheel, and cools it otherwise.
 */
using UnityEngine;

/*
<summary>
this class is made to visualize punchered tyres and alloys
the puncherTyres classes mantain the look and effect of  bursted alloy and tyre
</summary>
*/
public class carTyrePuncher : MonoBehaviour {
	public GameObject puncheredTyre;
	public GameObject carObject;
	public GameObject orginalObject;
	public GameObject burstedAlloyObject;
	public ParticleSystem sparksParticles;
	public ParticleEmitter roundParticles;
	public CarWheel orginalCarWheel;
	/// <summary>
	/// -1 means no wheel is punctured; carPuncher acts only while it is -1, so at most one wheel
	/// per car is burst.
	/// </summary>
	public int puncheredWheel = -1;
	public bool carFlipped;
	public float flipDownTimmer = 5.0f;
	public sparkMesh sparks;
	private CarControl cc;
	private CarVisuals cv;
	private puncherTyre pt;
	
	void Start () 
	{
		if(puncheredTyre == null)
		{
			puncheredTyre = Resources.Load("tyreBurst") as GameObject;
		}
		hideFlags = HideFlags.HideInInspector;
		
	}
	
	void Update () 
	{
		if(puncheredTyre==null || pt == null)
			return;
		
		sparksParticles.enableEmission = false;
		roundParticles.emit = false;
		
		if(cv.wheelSparks[puncheredWheel]>0)
		{
			// Heat rises by heatUpSpeed per second and is capped at 255, which puncherTyre maps to
			// animation time; at a speed of 5 it takes 51 seconds to go from 0 to 255.
			pt.heat.heatValue = Mathf.Min(255, pt.heat.heatValue + Time.deltaTime*pt.heat.heatUpSpeed);			
			
			// Each sparking frame takes 0.1 from the wheel's spark counter, so sparking ends when
			// CarVisuals stops raising it.
			cv.wheelSparks[puncheredWheel] -= .1f;
			sparksParticles.enableEmission = true;
			roundParticles.emit = sparksParticles.enableEmission;
			sparksParticles.transform.parent.position = sparks.transform.position;
			
			// The emitter faces along the car for zero or negative gear input and is turned 180
			// degrees otherwise.
			if(cc.gearInput<=0)
				sparksParticles.transform.parent.rotation = transform.rotation;
			else
				sparksParticles.transform.parent.rotation = transform.rotation * Quaternion.Euler(0,-180,0);
			
		}
		else
		{
			pt.heat.heatValue = Mathf.Max(0, pt.heat.heatValue - Time.deltaTime*pt.heat.coolDownSpeed);
		}
	}
	
	public void carPuncher (int wheelIndex) 
	{
		
		if(puncheredWheel!=-1)
			return;
		
		if(puncheredTyre == null)
			Start();
		
		puncheredWheel = wheelIndex;
		
		Debug.Log("asdasdasd  aDSDS " + puncheredWheel);
		
		carObject = gameObject;
		
		cc = carObject.GetComponent<CarControl>();
		cv = carObject.GetComponent<CarVisuals>();
		
		
		CarWheel wheel = cc.WheelFL;
		
		Transform meshPart = cv.MeshFL;
		
		// Indices 0 to 3 are front-left, front-right, rear-left and rear-right; any other index
		// keeps the front-left defaults set above.
		switch(puncheredWheel)
		{
			case 0:
				wheel = cc.WheelFL;
				meshPart = cv.MeshFL;
			break;
			
			case 1:
				wheel = cc.WheelFR;
				meshPart = cv.MeshFR;
			break;
			
			case 2:
				wheel = cc.WheelRL;
				meshPart = cv.MeshRL;
			break;
			
			case 3:
				wheel = cc.WheelRR;
				meshPart = cv.MeshRR;
			break;
		}
			
		Debug.Log("wheel   : " + wheel + "   " + wheelIndex);
		
		// puncheredWheel is already set by this point, so later calls also return early.
		if(meshPart.GetComponent<MeshRenderer>().enabled == false)
			return;
		
		orginalCarWheel = wheel;;
		
		meshPart.GetComponent<MeshRenderer>().enabled = false;
		orginalObject = meshPart.gameObject;
		
		
		burstedAlloyObject = Instantiate((cv.puncheredTyre)?cv.puncheredTyre : (puncheredTyre)) as GameObject;
		pt = burstedAlloyObject.GetComponent<puncherTyre>();
		pt.tyre.transform.localScale*= pt.radius;
		WheelCollider wc = wheel.getWheelCollider();
		
		// Example: with a radius factor of 0.85, a 0.4 collider radius becomes 0.34; the visual
		// scale shrinks by the same factor below.
		wc.radius*= pt.radius;
		
		JointSpring spring = wc.suspensionSpring;
		// A stiffness of 1 leaves the wheel with almost no spring force.
		spring.spring = 1f;

		wc.suspensionSpring =spring;
		
		
		cc.ForwardWheelFriction.drift = pt.drift;

		meshPart.localScale *= pt.radius;
		
		pt.wheel = meshPart;
		
		sparks = pt.sparks;
		sparksParticles = pt.sparksParticles;
		roundParticles = pt.roundParticles;
	}

	private void tyreSparks()
	{
	}

	/// <summary>
	/// Does nothing when no wheel is punctured; otherwise it shows the original mesh again, doubles
	/// its scale and collider radius, removes the burst model and disables this component.
	/// </summary>
	private void ToDestroy()
	{
		if(puncheredWheel < 0)
			return;
		
		puncheredWheel = -1;
		
		orginalObject.transform.localScale *= 2f;
		
		orginalObject.GetComponent<MeshRenderer>().enabled = true;
		orginalCarWheel.getWheelCollider().radius *=2f;
		
		DestroyObject(burstedAlloyObject);
		
		enabled = false;
	}
}
