/*
 * Each frame this reads CarControl inputs, switches the brake and reverse light children, and
 * adjusts wheel grip. While the handbrake is held, it moves the grips toward drift values;
 * otherwise it eases them back toward a tuning built in Start from the WizardManager profile. At
 * speed 7 or below, brake input runs a burnout setup that overrides the grips and clears brake
 * input. Above 7, didReset undoes those overrides once. Update does nothing until Start has
 * produced defaultTuning.
 */
using UnityEngine;

public class HandbrankeSlip : MonoBehaviour
{
	/// <summary>
	/// Floor for sidewaysDriftFriction, which drops by 1 per second toward it while the handbrake
	/// is held.
	/// </summary>
	public float Handbrakeslip = 0.5f;

	/// <summary>
	/// Handbrake target for rear sideways grip: rear-wheel drive cars are lowered to it,
	/// front-wheel drive cars raised to it.
	/// </summary>
	public float ReartyreDriftgrip = 2f;

	/// <summary>
	/// Grip range used while the handbrake is held and CarSound2.doublehandbrake is true; it goes
	/// back to 6 on release.
	/// </summary>
	public float DriftHandbrakegrip = 3f;

	private float velocity;
	
	private float inputtime = 0;
	
	private float driftleft = 0;
	
	private float driftright = 0;
	
	private float Handbrakeinputtime = 0;
	
	private bool goingright = false;
	
	private bool goingleft = false;
	
	private float Drifttime = 0;

	private CarControl control;

	private CarSound2 cs;

	private Booster bs;

	private float checkHandbrake;
	
	private float checkBrake;
	
	private float checkSteer;
	
	private int showburn = 0;
	
	public bool DriftHandbrake = false;

	private int inputfinish;	
	
	private int revCount = 0;
		
	public bool goreverse = false;
	
	public Transform Brakelight;
	
	private Transform Reverselight;
	
	LorleMex.CarV0 myCar = null;
	
	LorleMex.CarTuningsData defaultTuning;
	
	CarOwner owner;
	
	void Awake()
	{
		control = gameObject.GetComponent<CarControl>();
		cs = gameObject.GetComponent<CarSound2>();
	}

	// Use this for initialization
	void Start ()
	{
		DriftHandbrake = false;
		
        Brakelight = transform.FindChild("Carbrakelight");
        Reverselight = transform.FindChild("Carreverselight");
        
        owner = gameObject.GetComponent<CarOwner>();
        
        // Without a CarOwner a new CarV0 is made with Model set to the GameObject name, so
        // CreateTune still has a model to look up.
        if(owner != null)
        	myCar = owner.Car;
        else
        {
        	myCar = new LorleMex.CarV0();
        	myCar.Model = gameObject.name;
        }

		if( myCar == null )
		    Debug.LogError("myCar is null");
		else
		    defaultTuning = WizardManager.Current.Profile.CreateTune(myCar.Model);
	}
	
	private void DriftCam()
	{
	}
	
	private void brakeCam()
	{
	}
	
	private void NosCam()
	{
	}
	
	private void DriftCamstop()
	{
	}
	
	private void RestoreHandbrakeGrip()
	{
		if(control == null)
			return;
		
		// Raises friction by 0.1 per second until it reaches the default, then sets it to exactly
		// the default; a value above the default snaps down in one frame.
		if (control.sidewaysDriftFriction < defaultTuning.SidewaysDriftFriction) 
		{
			control.sidewaysDriftFriction += Time.deltaTime * 0.1f;
		} 
		else 
		{
			control.sidewaysDriftFriction = (float)(defaultTuning.SidewaysDriftFriction);
		}
	}
	
	
	private void RestoreBackWheelGrip()
	{
		if(control == null)
			return;
		
		// Moves grip toward the default at 0.2 per second from either side; from 1.0 to a default
		// of 2.0 takes about 5 seconds.
		if (control.rearSidewaysGrip < defaultTuning.RearSidewaysGrip) 
		{
			control.rearSidewaysGrip += Time.deltaTime * 0.2f;
		} 
		else if(control.rearSidewaysGrip > defaultTuning.RearSidewaysGrip)
		{
			control.rearSidewaysGrip -= Time.deltaTime * 0.2f;
		}
		else 
		{
			control.rearSidewaysGrip = (float)(defaultTuning.RearSidewaysGrip);
		}
	}
	
	/// <summary>
	/// True once the burnout overrides have been undone; runBurnout clears it so the next frame
	/// above speed 7 restores them once.
	/// </summary>
	bool didReset = true;
	
	// Update is called once per frame
	void Update ()
	{
		checkHandbrake = control.handbrakeInput;

		checkBrake = control.brakeInput;
		
		checkSteer = control.steerInput;
	
		control.blockMotorInput = false;
		
		velocity = rigidbody.velocity.magnitude;
		
		// Skips all grip and light handling when any block flag is set or Start created no tuning.
		if( control == null || 
		   control.blockHandbrakeInput || 
		   control.blockMotorInput || 
		   control.blockBrakeInput || 
		   defaultTuning == null )  return;

		// Count seconds of continuous throttle and handbrake input, going back to 0 on any frame
		// without that input.
		if (control.motorInput > 0)
		{
			inputtime += Time.deltaTime;
		}
		else
		{
			inputtime = 0;
		}
		if (control.handbrakeInput > 0)
		{
			Handbrakeinputtime += Time.deltaTime;
		}
		else
		{
			Handbrakeinputtime = 0;
		}
		
		if(Reverselight)
		{
			
			// A negative dot product means moving against the car's forward axis; below -0.5
			// counts as rolling backward. The reverse lamp needs that and gearInput -1.
			float isReverse = Vector3.Dot(rigidbody.velocity, transform.forward);
			if(isReverse < -0.5)
			{
				goreverse = true;
			}
			else
			{
				goreverse = false;
			}
			if(goreverse && control.gearInput == -1)
			{
				// activeSelf is checked first so SetActive is only called when the state actually
				// changes.
				if(!Reverselight.gameObject.activeSelf)
				{
					Reverselight.gameObject.SetActive(true);
				}
			}
			else
			{
				if(Reverselight.gameObject.activeSelf)
				{
					Reverselight.gameObject.SetActive(false);
				}
			}
		}
			
		if(Brakelight)
		{
			// Lit by brake input, or by throttle in a negative gear before the car is moving
			// backward.
			if(control.brakeInput > 0 || (control.motorInput > 0 && control.gearInput<0 && !goreverse && control.motorInput >0))
			{
				if(!Brakelight.gameObject.activeSelf)
				{
					Brakelight.gameObject.SetActive(true);
				}
			}
			else
			{
				if(Brakelight.gameObject.activeSelf)
				{
					Brakelight.gameObject.SetActive(false);
				}
			}
		}
	
		if (checkHandbrake > 0)
		{
			if(control.carType == CarType.RearWheelDrive)
	        {
	            // Rear-wheel drive lowers rear grip by 2 per second to ReartyreDriftgrip; from 4
	            // with the default 2 that takes one second.
	            if (control.rearSidewaysGrip > ReartyreDriftgrip)
	            {
	                control.rearSidewaysGrip -= Time.deltaTime * 2;
	            }
	            else
	            {
	                control.rearSidewaysGrip = ReartyreDriftgrip;
	            }
	            
	            if (control.sidewaysDriftFriction > Handbrakeslip)
	            {
	                control.sidewaysDriftFriction -= Time.deltaTime;
	            }
	            else
	            {
	                control.sidewaysDriftFriction = Handbrakeslip;
	            }
				
				if(cs != null && cs.doublehandbrake == true)		
				{
		            control.SidewaysWheelFriction.gripRange = DriftHandbrakegrip;
		            DriftCam();
		         }
	        }
	        else if(control.carType == CarType.FrontWheelDrive)
	        {
	            // Front-wheel drive raises rear grip instead, by 3 per second up to
	            // ReartyreDriftgrip.
	            if (control.rearSidewaysGrip < ReartyreDriftgrip)
	            {
	                control.rearSidewaysGrip += Time.deltaTime * 3;
	            }
	            else
	            {
	                control.rearSidewaysGrip = ReartyreDriftgrip;
	            }
	            
	            if (control.sidewaysDriftFriction > Handbrakeslip)
	            {
	                control.sidewaysDriftFriction -= Time.deltaTime;
	            }
	            else
	            {
	                control.sidewaysDriftFriction = Handbrakeslip;
	            }
	            
				if(cs != null && cs.doublehandbrake == true)
				{
		                DriftCam();
		                control.SidewaysWheelFriction.gripRange = DriftHandbrakegrip;
		        }
	        }
	        else
	        {
	        }
	        
			// Without double handbrake, holding the handbrake zeroes throttle and sets
			// blockMotorInput for the rest of this frame.
			if(cs != null && cs.doublehandbrake == false)
			{
				control.motorInput = 0;
				control.blockMotorInput = true;
			}
		}
		else
		{
		        // On release, grip range goes back to 6 and both sideways grips ease toward the
		        // tuning values each frame.
		        control.SidewaysWheelFriction.gripRange = 6;
			
				RestoreBackWheelGrip();
			RestoreHandbrakeGrip();
		}

		if(cs != null && cs.doublehandbrake == false && DriftHandbrake == true)
		{
			DriftCamstop();
		}
	
		// Above speed 7 no burnout runs; the first such frame after one restores front grip,
		// forward grip 900 and doBurnout.
		if(velocity > 7)
		{
			if(!didReset)
			{
				control.frontSidewaysGrip = (float)(defaultTuning.FrontSidewaysGrip);
				control.ForwardWheelFriction.grip = 900;
				control.doBurnout = false;
				didReset = true;
			}
			return;
		}


		// At speed 7 or below, brake input sets up the burnout again every frame; without it the
		// overrides are undone.
		if(checkBrake > 0)
		{
			runBurnout();
			
		}
		else
		{
			cancelBurnout();
		}
	}
	
	public void runBurnout()
	{
		didReset = false;
		
		control.frontSidewaysGrip = 10;
        control.rearSidewaysGrip = 1;
        control.sidewaysDriftFriction = 0.1f;
		
		// Any steering gives forward grip 1100; with the wheel centred it is 10000.
		if(checkSteer < 0 || checkSteer > 0)
		{
				control.ForwardWheelFriction.grip = 1100;
		}
		else
		{
			control.ForwardWheelFriction.grip = 10000;
		}
		
		// Between speed 5 and 7, front grip goes from 10 to 3 and rear grip from 1 to 2.
		if(velocity > 5)
		{
			control.frontSidewaysGrip = 3;
		    control.rearSidewaysGrip = 2;
		}
		
		// checkBrake was already sampled at the top of Update, so zeroing brake input here does
		// not change this frame's burnout decision.
		control.brakeInput = 0;
		
		control.doBurnout = true;
	}
	
	/// <summary>
	/// Called each low-speed frame without brake: eases drift friction and rear grip back and sets
	/// forward and front grip to fixed or default values.
	/// </summary>
	private void cancelBurnout()
	{
		RestoreHandbrakeGrip();
		control.ForwardWheelFriction.grip = 900;
		RestoreBackWheelGrip();
		control.frontSidewaysGrip = (float)(defaultTuning.FrontSidewaysGrip);
		
		
		control.brakeInput = 0;
		
		control.doBurnout = false;
	}
}
