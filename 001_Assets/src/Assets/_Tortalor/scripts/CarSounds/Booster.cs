/*
 * Runs the nitrous effects for one car: the particle children of "NOS", the "Trail" object,
 * CarSound2 audio, a boost effect on each main camera and the Upgrade NOS factor. Start hooks
 * OnBoost and CancelBoost to this car's data events, so it must run before those events fire.
 * OnBoost switches everything on and sets doBoost; CancelBoost switches it off. While doBoost is
 * false on a car not owned locally, Update first lets AIBoostUpdate steer car.fc.AISpeed, then
 * fires the effects itself once motorInput passes its threshold.
 */
using UnityEngine;
using System.Collections.Generic;
using PelriVio;
using LorleMex;

public class Booster : MonoBehaviour
{
	public float originalAirDrag;
	public float boostAirDrag;
	
	private Transform NOS;
	private List<Transform> NosChilds;
	private Transform Trail;
	
	public bool doBoost = false;
	
	public int debugTotalBoostCount = 0;
	public int debugBoostCount = 0;
	
	public bool debugBoosting = false;
	
	private List<Camera> cameras;
	private List< ApplyBoosteffect> effects;

	private Upgrade upg;
	
	private CarSound2 cs;
	private CarOwner owner;
	private GameSession session;
	private PlayerData player;
	private CarData car;
	private CarControl control;
	private bool isKeyDown;
	
	void Start ()
	{
		upg=gameObject.GetComponent<Upgrade>();
		Trail = transform.FindChild("Trail");
		NOS = transform.FindChild ("NOS");
		if (NOS) {
			NosChilds = new List<Transform>();
			foreach(Transform child in NOS)
				NosChilds.Add(child);
		}
		cs = gameObject.GetComponent<CarSound2> ();
		
		owner = gameObject.GetComponent<CarOwner>();
		session = GameSessionManager.Current;
		player = session.Players[owner.UserIndex];
		player.CarsData[owner.CarIndex].OnCarBoost += OnBoost;
		player.CarsData[owner.CarIndex].OnCarCancelBoost += CancelBoost;
		car = player.CarsData[owner.CarIndex];
		

		GameObject mainCamera = GameObject.Find("MainCamera");
		cameras = new List<Camera>();

		serverUtiles.AddRange(cameras, mainCamera.GetComponents<Camera>());
		serverUtiles.AddRange(cameras, mainCamera.GetComponentsInChildren<Camera>());

		effects = new List<ApplyBoosteffect>();
		ApplyBoosteffect boostEffect = null;
		
		if (cameras.Count > 0)
		{
			for(int i=0; i<cameras.Count; i++)
			{
				// Each camera gets an ApplyBoosteffect, added when missing, so OnBoost and
				// CancelBoost can drive all of them.
				boostEffect = cameras[i].GetComponent<ApplyBoosteffect>();
				if (boostEffect == null)
				{
					boostEffect = cameras[i].gameObject.AddComponent<ApplyBoosteffect>();
				}
				
				effects.Add(boostEffect);
			}
		}

		control = gameObject.GetComponent<CarControl> ();
	}

	void AIBoostUpdate()
	{
		if(session.IsReplay)
			return;
		if(!session.GameStarted)
			return;
		GamePropertyV0 config = session.Property.ToLastVersion();
		if( config.Mode == GameMode.FindMatch )
		{
			return;
		}
		// lastBoostTime is set only by a successful AI boost, so AI boosts are spaced at least
		// NOSDuration seconds apart.
		if( Time.time - lastBoostTime < config.Nos.NOSDuration )
		{
			return;
		}
		
		
		// The cap is NOSNumberOfCones percent of StartConeNumber, e.g. 20 cones at 50 give 10. Two
		// more are allowed when the main player's first driver slot is set, and that branch also
		// rebuilds car.cpi from the car's CPI, the main player's best driver CPI and
		// AIEnemeyCPI_Inc.
		int nosCount = (int)(config.StartConeNumber * config.Nos.NOSNumberOfCones / 100 + 0.5f);
				if( session.MainPlayer.Profile.PlayingDrivers!=null&&
session.MainPlayer.Profile.PlayingDrivers[0]!=-1)
{
    nosCount+= 2;
    float cpi = session.MainPlayer.GetMaxDriverCPI();
    car.driver.CPI = cpi;
    float v1 = (float)car.car.GetTotalCPI()+(float)car.driver.CPI;
    car.cpi = v1+config.Nos.AIEnemeyCPI_Inc;
    car.fc.AISpeed = car.cpi;
}
		debugTotalBoostCount = nosCount;
		
		// A boost is considered only while this car has at most one more cone than the main player
		// and is under both the total and the per-cone count; failing this resets AISpeed to
		// car.cpi.
		if( session.MainPlayer.ConeCollected.Count - player.ConeCollected.Count >= -1 &&
		    car.boostCount < nosCount &&
		    car.boostCountOfLastCone < config.Nos.NOSPerCone )
		{
			if( car.fc.coneChance < config.Nos.NOSChanceMax &&
			    car.fc.coneChance > config.Nos.NOSChanceMin )
			{
				if( rigidbody.velocity.magnitude > config.Nos.NOSVelocityToBoost )
				{
					debugBoosting = true;
					
				// Hood levels 0 to 5 raise AISpeed from 60 to 85 in steps of 5; any other value
				// keeps the current speed, though the boost time is still recorded.
				lastBoostTime = Time.time;
					if(config.Hood==0)
					    {
					    car.fc.AISpeed = 60f;
					    }
					else if(config.Hood==1)
					    {
					    car.fc.AISpeed = 65f;
					    }
					else if(config.Hood==2)
					    {
					    car.fc.AISpeed = 70f;
					    }
					else if(config.Hood==3)
					    {
					    car.fc.AISpeed = 75f;
					    }
					else if(config.Hood==4)
					    {
					    car.fc.AISpeed = 80f;
					    }
					else if(config.Hood==5)
					    {
					    car.fc.AISpeed = 85f;
					    }
					
				}
			}
		}
		else
			
		{
			debugBoosting = false;
			car.fc.AISpeed = car.cpi;
		}
	}

	// Update is called once per frame
	void Update ()
	{
		if( cs == null )
			return;
		
		if( session == null )
			session = GameSessionManager.Current;
		if( session.IsReplay && session.Property.Mode == GameMode.FindMatch)
			return;
			
		if (doBoost)
		{
			cs.boostcounter ();
		}
		else
		{
			// A null owner falls through, so the car is handled as AI-driven.
			if( owner != null && owner.IsMine)
				return;
			
			AIBoostUpdate();

			if (control.motorInput > 1.62f) {
				if(!cs.NOSIsPlaying())
				{
					// Counted only while no NOS sound is playing; these counts feed the caps
					// checked in AIBoostUpdate.
					car.boostCount ++;
					car.boostCountOfLastCone ++;
					debugBoostCount = car.boostCount;
					if (NOS != null) {
						foreach (Transform child in NosChilds) {
							if (!child.particleSystem.isPlaying)
							{
								child.particleSystem.Play();
							}
							
							child.particleSystem.enableEmission = true;
						}
					}
					cs.NOSaudio ();	
					if (Trail != null) {
						Trail.gameObject.SetActive(true);
					}	
				}
			}
			else
			{
				// Effects are switched off only after the NOS sound has finished.
				if(!cs.NOSIsPlaying())
				{
					if (NOS != null) {
						foreach (Transform child in NosChilds) {
							child.particleSystem.enableEmission = false;
						}
					}
					if(cs.SirenIsPlaying)
					{
						cs.StopSiren();
					}
					if (Trail != null)
					{
						if(Trail.gameObject.activeSelf)
						{
							Trail.gameObject.SetActive(false);
						}
					}
				}
			}
		}
	}
	
	public void OnBoost(object data)
	{
		if( doBoost )
		{
			return;
		}
		
		if (NOS != null) {
			foreach (Transform child in NOS) {
				child.particleSystem.Play ();
			}
		}
		cs.NOSaudio ();	
		if (Trail != null) {
			Trail.gameObject.SetActive(true);
		}	
		doBoost = true;
		
			for(int i=0; i<effects.Count; i++)
			{
				effects[i].Boost(effects[i].camera);
			}
		
		// NOSfactor grows by 2 per NOS level from a base of 5, e.g. level 3 gives 11; CancelBoost
		// puts it back to 0.
		upg.NOSfactor=5f+(upg.NOS*2);
	}
	private float lastBoostTime = 0;
	/// <summary>
	/// Has no doBoost check, so it also runs when no boost is active, stopping the NOS particles
	/// and resetting the sound's boost check.
	/// </summary>
	void CancelBoost(object data)
	{
		if (NOS != null) {
			foreach (Transform child in NOS) {
				child.particleSystem.Stop ();
			}
		}
		cs.Nosboostcheck = 0;
		if (cs.SirenIsPlaying) {
			cs.StopSiren();
		}
		upg.NOSfactor=0f;
		for(int i=0; i<effects.Count; i++)
		{
			effects[i].Booststop();
		}
		
		if (Trail != null) {
			Trail.gameObject.SetActive(false);
		}	
		doBoost = false;
	}
}
