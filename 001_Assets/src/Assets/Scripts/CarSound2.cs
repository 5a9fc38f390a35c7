/*
 * Plays a car's engine, skid, rev and siren audio and drives engine, brake-heat and fire effects
 * from the car's inputs and speed. DoStartup sets the Startup state and enables the component.
 * Update then advances a state machine through Startup, Idle, Accelerate, Slowing and Max each
 * frame. It fades AudioSource volumes at rates scaled by profile.SFXVolume and switches state
 * through the do* methods. calculateRPM derives a gear and a smoothed engine RPM from wheel spin
 * rates. DoStop sets None, which makes the next Update disable the component until DoStartup runs
 * again.
 */
using UnityEngine;
using System.Collections;

public class CarSound2 : MonoBehaviour 
{
	/// <summary>
	/// Stop is an alias of None, so both names compare equal. state holds the engine phases, while
	/// statetyre holds VelocityIncreasing or VelocityDecreasing.
	/// </summary>
	public enum SoundState
	{
		None,
		Startup,
		Idle,
		Accelerate,
		Max,
		Slowing,
		Skid,
		Rev,
		Quickstop,
		Reverse,
		VelocityIncreasing,
		VelocityDecreasing,
		Stop = None
	}
	
	public SoundState state;
	/// <summary>
	/// Updated in Update only while motorInput is exactly 1, by comparing the current speed with
	/// previousvelocity. An unchanged speed leaves it as it was.
	/// </summary>
	public SoundState statetyre;
	
	private CarControl control;
	private CarSettings carSettings;
	private CarVisuals carVisual;
	private Booster bs;
	private PrepareRacer racer;
	private Upgrade upd;
	
	public AudioClip  Startup;
	public AudioSource Idle;
	public AudioSource Accelerate;
	public float gearAnimationSpeed = 1.0f;
	/// <summary>
	/// When this array is non-empty, the Accelerate state steps through these clips in order. doMax
	/// then returns to Accelerate on one of them instead of entering Max.
	/// </summary>
	public AudioClip[] AcceleratesClip;
	public AudioClip[] ReverseClips;
	public float DownshiftSpeed = 30.0f;
	public int CurrentAccelerate;
	public int CurrentReverse;
	public float lowstartvelocity = 15.0f;
	public AudioClip AlternateGear2;
	public float quickstopvelocity = 20.0f;
	public AudioClip Downshift;
	public AudioClip Nosboost;
	private float previousvelocity;
	public bool  goreverse;
	public float idlePitchTime = 1.0f;
	public float idlePitchMin = 1.0f;
	public float idlePitchMax = 1.1f;
	public float deaccelerateTime = 5;
	public AudioSource Max;
	public AudioSource Deaccelerate;
	public AudioSource Skid;
	public AudioSource Rev;
	public AudioSource Quickstop;
	
	public GameObject fire;
	public GameObject StartupObjects;
	public AudioClip BodyImpact;
	public bool SirenIsPlaying;
	public AudioSource PoliceSiren;
	public AudioClip Shutdown;
	public AudioClip Sirensound;
	public AudioClip SirenNOS;
	public AudioClip Sirenstop;
	
	/// <summary>
	/// Set to 1 by NOSaudio when the boost clip starts.
	/// </summary>
	public int Nosboostcheck = 0;
	private float handbraketime = 0;
	/// <summary>
	/// True after two handbrake presses less than 0.2 s apart. It is cleared as soon as the
	/// handbrake input returns to 0.
	/// </summary>
	public bool doublehandbrake = false;
 
	private int oldGear = 0;
	private float oldVel = 0;
	private float idlePitch = 0.0f;
	private float deaccelerateVolume = 0.0f;
	private float skidvolume = 0.0f;
	private float accelerateTime = 0.0f;
	/// <summary>
	/// Grows at SFXVolume per second in Slowing, so its comparisons in that branch depend on the
	/// volume setting.
	/// </summary>
	private float deaccelerateLength = 0.0f;
	private float maxTime  = 0.0f;
	private float maxPlayTime = 0;
	/// <summary>
	/// inputtime counts throttle time in Max. inputfinish is 1 while a rev may still fire; it is
	/// set to 0 after one fires and back to 1 by doSlowing.
	/// </summary>
	private float inputtime = 0.0f;
	private float inputfinish = 1.0f;
	private float oldHandBrake = 1.0f;
	private float velocity;
	private float startupTime;
	/// <summary>
	/// Counts rev opportunities in Max since the last doIdle. Count 0 plays no rev.
	/// </summary>
	private int revCount;
	/// <summary>
	/// Set by OnCollisionEnter and consumed by Update, so collisions arriving within one frame
	/// produce one impact sound.
	/// </summary>
	private bool bodyImpactPending = false;
	public float MaxVelocity = 50.0f;
	
	private Transform Engineobject;
	public GameObject brakeburnLR;
	public GameObject brakeburnRR;
	public GameObject brakeburnLF;
	public GameObject brakeburnRF;
	
	private GameObject Siren;
	
	public float MaxPichMin = 0.85f;
	public float MaxPichMax = 1.0f;
	public float MaxPitchTime = 2.0f;
	private float maxPitch = 0;
		
	private AudioSource mainAudio;
	/// <summary>
	/// Its SFXVolume scales the volume targets and fade rates used below.
	/// </summary>
	private LorleMex.ProfileV0 profile;
	
  void Start()
  {
  	control = gameObject.GetComponent<CarControl>();
	carSettings = gameObject.GetComponent<CarSettings>();
	carVisual = gameObject.GetComponent<CarVisuals>();
	
    // Starts smoothing at the gear-up rate before any shift has happened.
    engineDamp = engineGearUpSpeed;
    
    // Plays the one-shot clips: startup, shutdown and NOS boost.
    mainAudio = utiles.findChildByName<AudioSource>(gameObject, "Audio");
    carVisual = gameObject.GetComponent<CarVisuals>();
    racer = gameObject.GetComponentInChildren<PrepareRacer>();
	
	Engineobject = transform.FindChild("Enginebody");
	// Plays the tyre-heat animations backwards so the brakes start cool.
	doBrakeCool();
	
	profile = WizardManager.Current.Profile;
  }

  public int currentGear;
  private int lastGear;
  public float engineRPM;
  
  public float engineMaxRPM = 6000;
  
  /// <summary>
  /// First gear spans engineIdleRPM to engineGearUpRPM, and each later gear spans engineGearDownRPM
  /// to engineGearUpRPM. The two speed fields are Lerp rates used after a shift up or down.
  /// </summary>
  private int gearCount = 5;
  private float transmissionRatio = 13.6f;
  private float engineIdleRPM = 600;
  private float engineGearDownRPM = 3000;
  private float engineGearUpRPM = 5000;
  private float engineGearUpSpeed = 5;
  private float engineGearDownSpeed = 20;
  private float engineDamp;
  
  private float enginerotateRPM;
  
  /// <summary>
  /// Averages the spin rates of the wheels chosen by tractionAxle (0 front, 1 rear, otherwise all
  /// four) and scales the result to an engine speed. It then picks currentGear and moves engineRPM
  /// toward the gear's RPM.
  /// </summary>
  private void calculateRPM()
  {
  	float averageWheelSpeedRpm = 0.0f;
    int axle = carSettings.tractionAxle;
    if (axle == 0) {
      averageWheelSpeedRpm = (carVisual.spinRateFL + carVisual.spinRateFR) * 0.5f;
    } else if (axle == 1) {
      averageWheelSpeedRpm = (carVisual.spinRateRL + carVisual.spinRateRR) * 0.5f;
    } else {
      averageWheelSpeedRpm = (carVisual.spinRateFL + carVisual.spinRateFR + carVisual.spinRateRL + carVisual.spinRateRR) * 0.25f;
    }
    
    // Multiplies by 360/(2π), divides by 6, then applies transmissionRatio. For example, an
    // average of 10 gives about 95.5, then about 1299.
    float speed = averageWheelSpeedRpm * (360f/2.0f/Mathf.PI) / 6f;
    speed *= transmissionRatio;
    
    float eRPM;
    // An average spin under 1 counts as stationary in gear 0. A negative speed above that gives
    // gear -1, with RPM rising from idle with reverse speed.
    if (Mathf.Abs(averageWheelSpeedRpm) < 1.0) { // stationary
      currentGear = 0;
      eRPM = engineIdleRPM + Mathf.Abs(speed);
    } else { /// normal driving
      if (speed >= 0.0f) {
        // With the defaults, first gear covers speeds 0 to 4400, giving 600 to 5000 RPM.
        float maxOneGearSpeed = (engineGearUpRPM - engineIdleRPM);
        if (speed < maxOneGearSpeed) {// first gear only
          currentGear = 1;
          eRPM = speed + engineIdleRPM;
        } else {
          float gearRatioRPM = engineGearUpRPM - engineGearDownRPM;
          // Each further gear covers 2000 of speed. For example, speed 9000 gives gear int(2 +
          // 4600/2000) = 4 and RPM Repeat(4600, 2000) + 3000 = 3600.
          currentGear = (int) (2.0f + (speed - maxOneGearSpeed) / gearRatioRPM);
          if (currentGear > gearCount) {
            currentGear = gearCount;
            // Past the top gear, RPM climbs linearly instead of wrapping. Speed 14000 gives 14000
            // - 4400 - 3*2000 + 3000 = 6600, which the clamp cuts to 6000.
            eRPM = speed - maxOneGearSpeed - (gearCount - 2) * gearRatioRPM + engineGearDownRPM;
          } else {
            eRPM = Mathf.Repeat(speed - maxOneGearSpeed, gearRatioRPM) + engineGearDownRPM;
          }
        }
      } else { // back up
        currentGear = -1;
        eRPM = Mathf.Abs(speed) + engineIdleRPM;
      }
    }
    
    eRPM = Mathf.Clamp(eRPM, 10, engineMaxRPM);
    
    
	// A shift up smooths at rate 5 and a shift down at 20. At 60 fps the Lerp closes 5/60 or 20/60
	// of the gap each frame.
	if (currentGear != lastGear)
	{
		if (currentGear > lastGear)
		{
			engineDamp = engineGearUpSpeed;
		}
		else
		{
			engineDamp = engineGearDownSpeed;
		}
		lastGear = currentGear;
	}
	engineRPM = Mathf.Lerp(engineRPM, eRPM, engineDamp * Time.deltaTime);
  }
  
  
  /// <summary>
  /// Only flags the impact, and only while enabled; Update plays the sound.
  /// </summary>
  void OnCollisionEnter(Collision collision)
  {
  	if (enabled)
  	{
  		bodyImpactPending = true;
  	}
  }
  
  /// <summary>
  /// Brake heat, tyre trend, handbrake, skid volume and engine animation are handled before the
  /// None check. They run before velocity is refreshed, so they see the previous frame's speed.
  /// </summary>
  void Update()
  {
  
  	if (control.handbrakeInput > 0 && velocity > 10)
  	{
  		doBrakeBurn();
  	}
  	else
  	{
  		doBrakeCool();
  	}

	if(control.motorInput == 1)
	{
		if(velocity > previousvelocity)
		{
		  previousvelocity = velocity;
		  statetyre = SoundState.VelocityIncreasing;	
		}
		else if(velocity < previousvelocity)
		{
			previousvelocity = velocity;
		  statetyre = SoundState.VelocityDecreasing;	
		}
	}
	
	if (control.handbrakeInput == 1.0f && oldHandBrake == 0.0f)
	{
		// On a 0-to-exactly-1 handbrake edge, a press within 0.2 s of the previous press sets
		// doublehandbrake. Otherwise the flag keeps its value.
		doublehandbrake = (Time.time - handbraketime < 0.2f) ? true : doublehandbrake;
		handbraketime = Time.time;
	}
	doublehandbrake = control.handbrakeInput == 0.0f ? false : doublehandbrake;
	oldHandBrake = control.handbrakeInput;
	// Uses the skid sum read on the previous frame, divided by 4 and scaled by SFXVolume. A sum of
	// 2 at SFXVolume 1 gives 0.5.
	Skid.volume = (skidvolume / 4) * profile.SFXVolume;
	skidvolume = carVisual.skidSumValue;

	if(Engineobject)
	{
    	// Full throttle sets the engine animation speed to 1.2. After release, the speed is
    	// enginerotateRPM + 0.2 while enginerotateRPM drops by 1 per second, easing to about 0.2
    	// in one second.
    	if(control.motorInput == 1)
		{
			Engineobject.animation["Engine"].speed = control.motorInput + 0.2f;
			enginerotateRPM = control.motorInput;			
		}	
		
		
		if(control.motorInput == 0 && enginerotateRPM > 0.0f)
		{
			Engineobject.animation["Engine"].speed = enginerotateRPM + 0.2f;
			enginerotateRPM -= Time.deltaTime;
		}
	}
    // None disables the component and skips the sound logic. DoStartup sets enabled again.
    if (state == SoundState.None)
    {
    	enabled = false;
    	return; 
    }
    
    if(BodyImpact != null && bodyImpactPending)
    {
    	bodyImpactPending = false;
    	Manager.PlayOneShotSound(BodyImpact);				
    }
    
    // All listed sources and the fire object must be assigned; otherwise the component logs an
    // error and disables itself.
    if(Idle == null || Accelerate == null || Max == null || Deaccelerate == null || Skid == null || Rev == null || Quickstop == null || fire == null)
    {
    	Debug.LogError("fix audio sources and fire in car, it is null");
    	enabled = false;
    	return;
    }
    
    velocity = rigidbody.velocity.magnitude;
    
    calculateRPM();
    
    // Seconds cut from the end of a clip when deciding to leave Accelerate or Slowing. It is set
    // to 0 only when AcceleratesClip drives the Accelerate state.
    float multiPlayer = 1.0f;

	// Startup
	if (state == SoundState.Startup)
	{
	  startupTime += Time.deltaTime;
	  
		// Switches to Idle half a second before the Startup clip ends so the two overlap. With no
		// Startup clip it switches at once.
		if ((!Startup || startupTime > Startup.length - 0.5f) && Idle != null)
		{
			idlePitch = idlePitchMin;
			Idle.pitch = idlePitch;
			Idle.loop = true;
			doIdle();
		}
	}
	else if (state == SoundState.Idle)
	{
		accelerateTime = 0.0f;
		deaccelerateLength = 0.0f;
		// Idle fades in at SFXVolume per second.
		Idle.volume += Time.deltaTime * profile.SFXVolume;
		if (control.motorInput > 0)
		{
			// Throttle raises idle pitch from idlePitchMin to idlePitchMax over idlePitchTime
			// seconds (0.1 per second with the defaults) and enters Accelerate at the top.
			// Releasing the throttle lowers the pitch at the same rate.
			idlePitch += Time.deltaTime / idlePitchTime * (idlePitchMax - idlePitchMin);
			Idle.pitch = idlePitch;
			if (idlePitch >= idlePitchMax)
			{
			  doAccelerate();
			}
		}
		else
		{
		    if (idlePitch > idlePitchMin)
		    {
		      idlePitch -= Time.deltaTime / idlePitchTime * (idlePitchMax - idlePitchMin);
		    }
		    Idle.pitch = idlePitch;
		}
	}
	else if (state == SoundState.Accelerate)
	{
		accelerateTime += Time.deltaTime;
		deaccelerateLength = 0.0f;
		// Idle fades out at SFXVolume per second while Accelerate fades in at the same rate,
		// capped at SFXVolume.
		Idle.volume -= Time.deltaTime * profile.SFXVolume;
		float targetVolume = Accelerate.volume;
		targetVolume += Time.deltaTime * profile.SFXVolume;
		targetVolume = Mathf.Clamp(targetVolume, 0.0f, profile.SFXVolume);

		if (Accelerate != null)
		{
			Accelerate.volume = targetVolume;
			if(AcceleratesClip != null && AcceleratesClip.Length > 0)
			{
				multiPlayer = 0.0f;
				AudioClip clip = AcceleratesClip[CurrentAccelerate];
				// Once the current clip has run its length, the next clip starts, staying on the
				// last one once reached. The gear animation plays only when moving, with gear
				// input and a positive gearAnimationSpeed.
				if (accelerateTime > clip.length)
				{
				 	if (velocity > 1 && racer != null && gearAnimationSpeed > 0.0f && control.gearInput > 0)
				 	{
				 		racer.StartGearChangeAnimation(gearAnimationSpeed);				 		
				 	}
					accelerateTime = 0.0f;
					CurrentAccelerate++;
					CurrentAccelerate = Mathf.Min(CurrentAccelerate, AcceleratesClip.Length - 1);
					Accelerate.clip = AcceleratesClip[CurrentAccelerate];
					Accelerate.Play();
				}
				else if (control.motorInput <= 0)
				{
					if (state != SoundState.Idle)
					{
						// The Slowing target volume follows speed: velocity 25 with MaxVelocity 50
						// gives 0.5, clamped to at most SFXVolume.
						deaccelerateVolume = Mathf.Clamp(velocity / MaxVelocity, 0.0f, profile.SFXVolume);
						doSlowing();
					}
				}
			}
			else
			{
			  if (Accelerate.clip != null)
			  {
				// Without a clip array multiPlayer stays 1, so doMax runs one second before the
				// Accelerate clip ends.
				if (accelerateTime > Accelerate.clip.length - multiPlayer)
				{
					doMax();
				}
				else if (control.motorInput <= 0)
				{
					if (state != SoundState.Idle)
					{
						deaccelerateVolume = Mathf.Clamp(velocity / MaxVelocity, 0.0f, profile.SFXVolume);
						doSlowing();
					}
				}
			  }
			}
		}
		
		// A skid starts during Accelerate only while wheels skid and speed was last seen falling
		// under full throttle.
		if (carVisual.skidSumValue > 0 && statetyre == SoundState.VelocityDecreasing)
		{
			doSkid();
		}
	}
	else if (state == SoundState.Slowing)
	{
		accelerateTime = 0.0f;
		// Because deaccelerateLength grows at SFXVolume per second, the fade-in below lasts about
		// one second at any nonzero volume setting. It rises at 5 × SFXVolume per second up to
		// deaccelerateVolume.
		deaccelerateLength += Time.deltaTime * profile.SFXVolume;
	
	    float targetVolume = Deaccelerate.volume;

		if (deaccelerateLength < profile.SFXVolume)
		{
		  	targetVolume += Time.deltaTime * 5f * profile.SFXVolume;
		    targetVolume = Mathf.Clamp(targetVolume, 0, deaccelerateVolume);
		}

		Deaccelerate.volume = targetVolume;
		
		// fade out Max sound to keep Deaccelerate volume level
		float maxTargetVolume = Max.volume;
		maxTargetVolume -= Time.deltaTime * 0.5f * profile.SFXVolume;
		maxTargetVolume = Mathf.Clamp(maxTargetVolume, 0, profile.SFXVolume);
		Max.volume = maxTargetVolume;
		
	  	// multiPlayer is 1 here, so Idle returns once deaccelerateLength reaches the clip length
	  	// minus 1. At SFXVolume 0.5 that takes twice as many seconds.
	  	if (deaccelerateLength >= Deaccelerate.clip.length - multiPlayer)
	  	{
	  		doIdle();
	  	}
	  	else if (control.motorInput > 0)
	  	{
	  		// Throttle during Slowing calls doMax; with a clip array, that goes back to
	  		// Accelerate.
	  		doMax();
	  	} 
	  	else if(velocity < quickstopvelocity)
	  	{
			// Below quickstopvelocity, the quick-stop sound fades in at 4 × SFXVolume per second.
			// Deaccelerate falls at SFXVolume/deaccelerateTime per second (5 s from 1 with the
			// defaults), and Idle takes over at zero.
			Quickstop.volume += Time.deltaTime * 4.0f * profile.SFXVolume;
			playQuickstop();
			
			///Quickstop Fade out  
			targetVolume -= Time.deltaTime / deaccelerateTime * profile.SFXVolume;
			Deaccelerate.volume = targetVolume;
			if (targetVolume <= 0)
			{
				doIdle();
			}
	  	}
	}
	else if(state == SoundState.Max)
	{
		// Crossfades into Max: Max rises at 2 × SFXVolume per second, Accelerate falls at 1 × and
		// Deaccelerate at 5 ×, each clamped to 0..SFXVolume.
		maxPlayTime += Time.deltaTime;
		accelerateTime = 0.0f;
		deaccelerateLength = 0.0f;
		

		float maxTargetVolume = Max.volume;
		maxTargetVolume += Time.deltaTime * 2 * profile.SFXVolume;
		maxTargetVolume = Mathf.Clamp(maxTargetVolume, 0, profile.SFXVolume);
		Max.volume = maxTargetVolume;
				
		//fade out accelerate volume
		float targetVolume = Accelerate.volume;
		targetVolume -= Time.deltaTime * profile.SFXVolume;
		targetVolume = Mathf.Clamp(targetVolume, 0, profile.SFXVolume);
		Accelerate.volume = targetVolume;
		
		float deTargetVolume = Deaccelerate.volume;
		deTargetVolume -= Time.deltaTime * 5 * profile.SFXVolume;
		deTargetVolume = Mathf.Clamp(deTargetVolume, 0, profile.SFXVolume);
		Deaccelerate.volume = deTargetVolume;
		
		if (control.motorInput > 0)
		{
			inputtime += Time.deltaTime;
			// After 0.4 s of throttle in Max one rev opportunity is used. inputfinish stays 0
			// until doSlowing, so at most one rev fires per Max stretch.
			if (inputfinish == 1 && inputtime > 0.4f)
			{
				if (revCount != 0) // avoid first REV sound on NOS boost
				{
					doRev();
				}
				inputfinish = 0;
			  
				revCount++;
			}

			if (carVisual.skidSumValue > 0 && statetyre == SoundState.VelocityDecreasing)
			{
				doSkid();
			}

				
			if (carVisual.skidSumValue > 0)
			{
				
				// The pitch offset climbs to MaxPichMax - MaxPichMin over MaxPitchTime seconds,
				// twice as fast while skidding. The defaults take pitch from 0.85 to 1.0 in 2 s,
				// or 1 s when skidding.
				maxTime += Time.deltaTime / MaxPitchTime * 2.0f * (MaxPichMax - MaxPichMin);
			}
			else 
			{
				maxTime += Time.deltaTime / MaxPitchTime * (MaxPichMax - MaxPichMin);
			}
			
			maxTime = Mathf.Clamp(maxTime, 0, (MaxPichMax - MaxPichMin));
			Max.pitch = maxTime + MaxPichMin;

		}
		else
		{
			// Releasing the throttle enters Slowing, cancels any rev and fire, and restarts the
			// throttle timer.
			deaccelerateVolume = Mathf.Clamp(velocity / MaxVelocity, 0.0f, profile.SFXVolume);
			doSlowing();
			stopRev();
			inputtime = 0;
		}
	} 
  }

  /// <summary>
  /// Looks up the Siren child, activates the startup objects and plays the engine start animation.
  /// Stopping startSiren before restarting it keeps a single siren start pending.
  /// </summary>
  void startupObjects()
  {
	Siren = utiles.findChildByName(gameObject, "Siren");  
  	
  	if (StartupObjects)
  	{
  		StartupObjects.SetActive(true);
  	}
  	if(Engineobject)
  	{
  		Engineobject.gameObject.animation.Play("EngineStart");
  	}
  	

	StopCoroutine("startSiren");
  	StartCoroutine("startSiren");
  }
  
  /// <summary>
  /// Starts the engine sound cycle. Update does nothing useful until this runs, since state None
  /// disables the component.
  /// </summary>
  public void DoStartup(bool insideArena)
  {
  	state = SoundState.Startup;
  	startupObjects();
	
	  	// enable car neon
		if(WizardManager.Current.Profile.Garage.PrimaryCar != -1)
		{
			// With a primary car, this turns on the neon projector children when one exists.
			// Otherwise it shows the shadow projector and applies the car's primary neon colour
			// temporarily.
			LorleMex.Car primaryCar = WizardManager.Current.Profile.Garage.Cars[WizardManager.Current.Profile.Garage.PrimaryCar];
			Transform projector = utiles.findChildByName<Transform>(transform, "Projector_Neon");

			
			if(projector != null)
			{
				utiles.enableChildrenByName(transform, true, "Projector_Neon");
				utiles.enableChildrenByName(transform, false, "projectorShadow");
			}
			else
			{
				utiles.enableChildrenByName(transform, true, "projectorShadow");
				LorleMex.NeonColorItem	neonColor = primaryCar.ToLastVersion().NeonColorItems[primaryCar.ToLastVersion().PrimaryNeonColor];
				GarageCar.SetTemporaryNeonColor(primaryCar.ToLastVersion(), neonColor);
			}
		}
		
	  	// toggle exhaust objects
	  	if(!insideArena)
	  	{
			// Children of StartupObjects whose lowercased name contains "exhaust" are shown
			// outside the arena and hidden inside it.
			if(StartupObjects != null)
			{
			  	foreach (Transform t in StartupObjects.transform)
			  	{
				        if (t.name.ToLower().Contains("exhaust"))
				            t.gameObject.SetActive(true);
			  	}
			}
		}
		else
		{
			if(StartupObjects != null)
			{
			  	foreach (Transform t in StartupObjects.transform)
			  	{
			        if (t.name.ToLower().Contains("exhaust"))
			            t.gameObject.SetActive(false);
				}
			}
		}
	
	// disable all audios 
	Accelerate.volume = 0;
	// The looping sources start silent; Startup and Idle bring them in later.
	Deaccelerate.volume = 0;
	Idle.volume = 0;
	Max.volume = 0;	
	
	if (mainAudio)
	{
		mainAudio.clip = Startup;
		mainAudio.volume = profile.SFXVolume;
		mainAudio.Play();
	}
	
	// set startup time
	startupTime = 0.0f;
	// enable engine sounds
	enabled = true;
  }
  
  /// <summary>
  /// Stops the loops and plays the Shutdown clip, or the Quickstop source's clip when there is
  /// none. It hides startup objects and restores the neon using a copy of the "neon_Black" market
  /// item's colour.
  /// </summary>
  public void DoStop()
  {
  	if(Engineobject)
  	{
  		Engineobject.gameObject.animation.Play("EngineStop");
  	}
  	
  	state = SoundState.None;
  	Idle.Stop();
	Accelerate.Stop();
	Deaccelerate.Stop();
	Max.Stop();	
	
	if (Shutdown)
	{
		mainAudio.clip = Shutdown;
		mainAudio.Play();
	}
	else
	{
		mainAudio.clip = Quickstop.clip;
		mainAudio.Play();
	}
	
	if (StartupObjects)
  	{
  		StartupObjects.SetActive(false);
  	}
  	
  	
  		// reset car neon
		if(WizardManager.Current.Profile.Garage.PrimaryCar != -1)
		{
			LorleMex.Car primaryCar = WizardManager.Current.Profile.Garage.Cars[WizardManager.Current.Profile.Garage.PrimaryCar];
			utiles.enableChildrenByName(transform, false, "Projector_Neon");
			utiles.enableChildrenByName(transform, true, "projectorShadow");
			
			LorleMex.ProfileV0.Market.Item neonToGetColorFrom = WizardManager.Current.Profile.MarketPlace.GetItem("neon_Black").CreateCopy();
			GarageCar.SetTemporaryNeonColor(primaryCar.ToLastVersion(), (LorleMex.NeonColorItem)neonToGetColorFrom.Data);
		}
  }
  
  /// <summary>
  /// Unmutes only Idle, resets revCount so the next Max skips its first rev, and stops the siren.
  /// </summary>
  private void doIdle()
  {
  	if(Engineobject)
  	{
  		Engineobject.gameObject.animation.Play("Engine");
  	}
  		
    state = SoundState.Idle;
    Accelerate.volume = 0;
    Deaccelerate.volume = 0;
    Idle.volume = profile.SFXVolume;
    Max.volume = 0;
    
    Idle.Play();
    revCount = 0;
    
    StopSiren();
  }
  
  /// <summary>
  /// Starts the skid loop at volume 0; Update then sets its volume from the skid sum each frame.
  /// </summary>
  private void doSkid()
  {
	if (!Skid.isPlaying)
	{
		Skid.volume = 0;
		Skid.Play();
	}
  }
  
  /// <summary>
  /// Plays the rev if it is silent and shows the fire object. It then restarts the stopFire timer
  /// for the rev clip's length (1 s without a clip), so repeated revs extend a single timer.
  /// </summary>
  private void doRev()
  {   
    if (Rev == null)
    {
      return;
    }

    if (!Rev.isPlaying)
    {

      Rev.volume = profile.SFXVolume;
      Rev.Play();
      	
    }
	fire.SetActive(true);
    			
    StopCoroutine("stopFire");
    
			float length = 1.0f;
			if (Rev.clip != null)
			{
				length = Rev.clip.length;
			}
			
    		StartCoroutine("stopFire", length);
  }
  
  
  private IEnumerator stopFire(float length)
  {
  	if (fire == null)
  	{ 		
  		yield break;
  	}
  	
	yield return new WaitForSeconds(length);
	fire.SetActive(false);
  }
  
  /// <summary>
  /// Clears SirenIsPlaying at once. After 2 s it plays the siren-off animation, stops the siren
  /// loop and plays the Sirenstop one-shot.
  /// </summary>
  private IEnumerator stopSiren()
  {
  	SirenIsPlaying = false;
  	
  	if (Siren == null)
  	{
  		yield break;
  	}
    yield return new WaitForSeconds(2.0f);
    Siren.gameObject.animation.Play("Sirenoff");
    if(PoliceSiren.isPlaying)
    {
   
      PoliceSiren.Stop();
    }
    
      if(!PoliceSiren.isPlaying)
      {
      	PoliceSiren.PlayOneShot(Sirenstop);
	  }
  }
  
  /// <summary>
  /// After 1 s, plays the Siren2 animation at 0.9 speed. Unless the siren source is already
  /// playing, it also starts Sirensound at the SFX volume.
  /// </summary>
  private IEnumerator startSiren()
  {
  	if (Siren == null)
  	{
  		yield break;
  	}
  	
  	SirenIsPlaying = true;
    yield return new WaitForSeconds(1.0f);
    Siren.gameObject.animation["Siren2"].speed = 0.9f;
    Siren.gameObject.animation.Play("Siren2");
    if(PoliceSiren.isPlaying == false)
    {
      PoliceSiren.clip = Sirensound;
      PoliceSiren.volume = profile.SFXVolume;
      PoliceSiren.Play();
    }
  }
  
  public void stopRev()
  {
  	if (Rev == null)
  	{
  		return;
  	}
  	
  	Rev.Stop();
    StopCoroutine("stopFire");
    fire.SetActive(false);
  }
  
  /// <summary>
  /// Restarts the quick-stop sound at volume 0 only when it is not already playing, so the Slowing
  /// fade-in continues across frames.
  /// </summary>
  private void playQuickstop()
  {
  	if (Quickstop == null)
  	{
  		return;
  	}
  	
  	if (!Quickstop.isPlaying)
  	{
		Quickstop.Stop();
		Quickstop.volume = 0.0f;
		Quickstop.Play();
  	}
  }
  
  /// <summary>
  /// Resets to the first accelerate clip and restarts the Accelerate source while stopping
  /// Deaccelerate and Max.
  /// </summary>
  private void doAccelerate()
  {
    CurrentAccelerate = 0;
    
    if (AcceleratesClip != null && AcceleratesClip.Length > 0)
    {
    	Accelerate.clip = AcceleratesClip[0];
    }
    
    state = SoundState.Accelerate;
    
    Accelerate.Stop();
    Accelerate.Play();
    Deaccelerate.Stop();
    Max.Stop();
  }
  
    
  /// <summary>
  /// Starts Deaccelerate from silence for the Slowing fade and re-arms the single Max rev. It also
  /// puts Idle back at the volume setting and stops Accelerate.
  /// </summary>
  private void doSlowing()
  {
    state = SoundState.Slowing;
    Deaccelerate.volume = 0;
    Deaccelerate.Stop();
    Deaccelerate.Play();
    inputfinish = 1;
    Idle.volume = profile.SFXVolume;
    Accelerate.Stop();
  }
  
  /// <summary>
  /// Cuts an active rev and its fire effect.
  /// </summary>
  public void boostcounter()
  {
    if(Rev.isPlaying)
    {
    	Rev.Stop();
		StopCoroutine("stopFire");
		if(fire)
		{
    		fire.SetActive(false);
    	}
    }
  }
 
  /// <summary>
  /// Plays the boost clip only when mainAudio is idle, so a startup or shutdown clip is not cut. It
  /// also switches the siren to its NOS clip and faster animation.
  /// </summary>
  public void NOSaudio()
  {
    if(Nosboost && mainAudio != null)
    {
      	if (mainAudio.isPlaying == false)
      	{
      		mainAudio.clip = Nosboost;
      		mainAudio.volume = profile.SFXVolume;
      		mainAudio.Play();
      		Nosboostcheck = 1;
      	}
    }
    
    if(Siren)
    {
      SirenIsPlaying = true;
      Siren.gameObject.animation["Siren"].speed = 1.8f;
      Siren.gameObject.animation.Play("Siren");
      PoliceSiren.clip = SirenNOS;
      PoliceSiren.volume = profile.SFXVolume;
      PoliceSiren.Play();
    }
  }
  
  /// <summary>
  /// True only while mainAudio is playing the boost clip itself.
  /// </summary>
  public bool NOSIsPlaying()
  {
  	return mainAudio.isPlaying && mainAudio.clip == Nosboost;
  }
  
  /// <summary>
  /// The SirenIsPlaying guard keeps repeated doIdle calls from restarting the 2 s stop sequence.
  /// </summary>
  public void StopSiren()
  {
    if (SirenIsPlaying)
    {
      SirenIsPlaying = false ;
      StopCoroutine("stopSiren");
      StartCoroutine("stopSiren");
    }
  }
  
  /// <summary>
  /// At speed 5 or less with throttle, swaps the Accelerate clip to AlternateGear2 and starts it if
  /// silent.
  /// </summary>
  private void onStuckAccelerate()
  {
    if ((rigidbody.velocity.magnitude <= 5) && control.motorInput > 0)
    {
      if (AlternateGear2)
      {
        Accelerate.clip = AlternateGear2;
        if(!Accelerate.isPlaying)
        {
         	Accelerate.Play();
        }
      }
      return;
    }
  
  }
  
  private float lasInputTime = 0.0f;
  
  /// <summary>
  /// With a clip array, this returns to Accelerate on a clip chosen by speed. Only without clips
  /// does it enter the looping Max state.
  /// </summary>
  private void doMax()
  {
    if (control.motorInput > 0)
    {
    	// Two throttle calls within 0.2 s of real time count as a quick re-press and trigger a
    	// rev.
    	if (Time.realtimeSinceStartup - lasInputTime < 0.2f)
    	{
    		CurrentAccelerate++;
    		doRev();
    	}
    	lasInputTime = Time.realtimeSinceStartup;
    }

    
	Idle.volume = 0;
	
    maxTime = 0.0f;
    maxPlayTime = 0.0f;
    Deaccelerate.volume = 0;
       
    if(AcceleratesClip != null && AcceleratesClip.Length > 0)
    {
    	  CurrentAccelerate--;
    	  
    	  CurrentAccelerate = Mathf.Max(CurrentAccelerate, 1);
    	  	state = SoundState.Accelerate;
    	  	
    	  	
			// Thresholds are tested in order. With the defaults and all clips set, speed 35 picks
			// Downshift, 25 picks AlternateGear2, 10 picks clip 0, and 17 picks clip 1 (clip 0 for
			// a one-clip array).
			if (Downshift && velocity > DownshiftSpeed)
			{
			 	if (racer != null && gearAnimationSpeed > 0.0f && control.gearInput > 0)
			 	{
			 		racer.StartGearChangeAnimation(gearAnimationSpeed);				 		
			 	}
				CurrentAccelerate = Mathf.Min(1, AcceleratesClip.Length - 1);
				Accelerate.clip = Downshift;
			}
			else if(AlternateGear2 && velocity > quickstopvelocity)
			{
				if (racer != null && gearAnimationSpeed > 0.0f && control.gearInput > 0)
			 	{
			 		racer.StartGearChangeAnimation(gearAnimationSpeed);				 		
			 	}
				CurrentAccelerate = Mathf.Min(1, AcceleratesClip.Length - 1);
				Accelerate.clip = AlternateGear2;
			}
			else if(velocity < lowstartvelocity)
			{
			 	if (racer != null && gearAnimationSpeed > 0.0f && control.gearInput > 0)
			 	{
			 		racer.StartGearChangeAnimation(gearAnimationSpeed);				 		
			 	}
				CurrentAccelerate = 0;
				Accelerate.clip = AcceleratesClip[CurrentAccelerate];
			}
			else
			{
				CurrentAccelerate = Mathf.Min(1, AcceleratesClip.Length - 1);
				Accelerate.clip = AcceleratesClip[CurrentAccelerate];
			}
			
			Accelerate.Play();
			return;
    }
    
    
    

     state = SoundState.Max;
     Max.loop = true;
     Max.volume = 0;
     Max.Stop();
     Max.Play();

  }
  
  /// <summary>
  /// Plays each assigned tyre-heat animation at speed -10, running it backwards.
  /// </summary>
  private void doBrakeCool()
  {
  		if(brakeburnLR)
		{
			brakeburnLR.gameObject.animation["tyreHeat"].speed = -10; 
	 		brakeburnLR.gameObject.animation.Play("tyreHeat");
		}
		if(brakeburnRR)
		{
			brakeburnRR.gameObject.animation["tyreHeat"].speed = -10; 
	 		brakeburnRR.gameObject.animation.Play("tyreHeat");
		}
		if(brakeburnLF)
		{
			brakeburnLF.gameObject.animation["tyreHeat"].speed = -10; 
	 		brakeburnLF.gameObject.animation.Play("tyreHeat");
		}
		if(brakeburnRF)
		{
			brakeburnRF.gameObject.animation["tyreHeat"].speed = -10; 
	 		brakeburnRF.gameObject.animation.Play("tyreHeat");
		}
  }
    /// <summary>
    /// Plays the tyre-heat animations forward at 20 + 10 × brakeForceFactor; a factor of 0.5 gives
    /// 25.
    /// </summary>
    private void doBrakeBurn()
  {
  		if(brakeburnLR)
		{
			brakeburnLR.gameObject.animation["tyreHeat"].speed = 20 + control.brakeForceFactor * 10;
	 		brakeburnLR.gameObject.animation.Play("tyreHeat");
		}
		if(brakeburnRR)
		{
			brakeburnRR.gameObject.animation["tyreHeat"].speed = 20 + control.brakeForceFactor * 10;
	 		brakeburnRR.gameObject.animation.Play("tyreHeat");
		}
		if(brakeburnLF)
		{
			brakeburnLF.gameObject.animation["tyreHeat"].speed = 20 + control.brakeForceFactor * 10;
	 		brakeburnLF.gameObject.animation.Play("tyreHeat");
		}
		if(brakeburnRF)
		{
			brakeburnRF.gameObject.animation["tyreHeat"].speed = 20 + control.brakeForceFactor * 10;
	 		brakeburnRF.gameObject.animation.Play("tyreHeat");
		}
  }
  
  
  /// <summary>
  /// Replays the source for the current state; in Startup or None it plays nothing.
  /// </summary>
  public void RefreshSound()
  {
  	if(state == SoundState.Idle)
  	{
  		Idle.Play();
	}
	else if(state == SoundState.Slowing)
	{
		Deaccelerate.Play();;
	}
	else if(state == SoundState.Accelerate)
	{
		Accelerate.Play();
	}
	else if(state == SoundState.Max)
	{
		Max.Play();
	}
		
  } 
}
