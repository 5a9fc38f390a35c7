/*
 * Applies upgrade levels to the object's CarControl. Each tuned value is the stock figure from the
 * profile's default tune plus the level times a per-part add factor, and NOSfactor shifts engine,
 * transmission and drag. Start copies the owner's car, or builds one named after the object, then
 * applies every setter. Update copies the level fields into that car and reapplies all setters
 * each frame, so inspector edits take effect live.
 */
using UnityEngine;
using LorleMex;


public class Upgrade : MonoBehaviour {

	public int Engine;
	public int Transmision;
	public int NOS;
	public int Wheel;
	public int Brake;
	public int Body;
	
	
	
	public float Engine_add = 1.0f;
	public float Transmision_add = 1.0f;
	public float NOSfactor;
	public float NOSvar = 10.0f;
	
	public float Wheel_add = 0.05f;
	public float Brake_add = 1.0f;
	public float Body_add = 1.0f;
	
	public float Engineaudio;
	public float Transmissionaudio;//Read-Only
	public float Carsoundpitch;//Read-Only
	
	private CarControl control;
	
	private ButtonMessageParam press;
	private CarTuningsData defaultTuning;
	private CarV0 myCar;
		
	void Awake()
	{
	}
		
	void Start ()  {
		// Computed once in Start; for example, Engine 2 and Transmision 3 give 0.9 + 0.02 + 0.03 =
		// 0.95.
		Carsoundpitch = (0.9f+(Engine*0.01f)+(Transmision*0.01f));
		control = this.gameObject.GetComponent<CarControl>();
		
		CarOwner owner = this.gameObject.GetComponent<CarOwner>();
		if(owner != null) {
			myCar = owner.Car.CreateCopy();
		} else {
			myCar = new CarV0();
			myCar.Model = this.gameObject.name;
		}
		defaultTuning = WizardManager.Current.Profile.CreateTune(myCar.Model);
		
		SetEngineTune(myCar);
		SetTransmissionTune(myCar);
		SetWheelTune(myCar);
		SetBrakeTune(myCar);
		SetExhaustTune(myCar);
	}
	
	
	void Update () {	
		if(myCar!=null && control != null && defaultTuning!=null) {
			myCar.PrimaryEngine = this.Engine;
			SetEngineTune(myCar);
			myCar.PrimaryTransmission = this.Transmision;
			SetTransmissionTune(myCar);
			myCar.PrimaryWheel = this.Wheel;
			SetWheelTune(myCar);
			myCar.PrimaryBrake = this.Brake;
			SetBrakeTune(myCar);
			myCar.PrimaryExhaust = this.Body;
			SetExhaustTune(myCar);
			//No NOS
		}
	}
	
	/// <summary>
	/// The car argument is only null-checked; every value comes from this component's fields. For
	/// example, stock 100, Engine_add 1, Engine 3 and NOSfactor 0 give a motorMax of 103.
	/// </summary>
	public void SetEngineTune(CarV0 myCar) {
		if(myCar!=null && control != null && defaultTuning!=null) {
			control.motorMax = (float)defaultTuning.StockMotorMax+(this.Engine_add*this.Engine)+this.NOSfactor;
		}
	}
	
	public void SetTransmissionTune(CarV0 myCar) {
		if(myCar!=null && control != null && defaultTuning!=null) {
			// NOSfactor counts at a quarter here.
			control.motorPerformancePeak = (float)defaultTuning.StockMotorPerformance+(this.Transmision_add*this.Transmision)+(this.NOSfactor/(4f));
		}
	}
	
	public void SetWheelTune(CarV0 myCar) {
		if(myCar!=null && control != null && defaultTuning!=null) {
			control.ForwardWheelFriction.driftSlope = (float)defaultTuning.DriftStock+(this.Wheel_add*this.Wheel);
		}
	}
	
	public void SetBrakeTune(CarV0 myCar) {
		if(myCar!=null && control != null && defaultTuning!=null) {
			control.brakeForceFactor = (float)defaultTuning.BrakingStock+(this.Brake_add*this.Brake);
		}
	}
	
	public void SetExhaustTune(CarV0 myCar) {
		if(myCar!=null && control != null && defaultTuning!=null) {
			// Body levels and NOSfactor / 1.2 both lower drag below stock; for example, stock 1,
			// Body_add 0.1, Body 2 and NOSfactor 0 give 0.8.
			control.airDrag = (float)defaultTuning.AirDragStock-(this.Body_add*this.Body)-(this.NOSfactor/(1.2f));
		}
	}
}
