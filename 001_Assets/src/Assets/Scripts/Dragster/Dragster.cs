/*
 * Simulates a gearbox for a drag-racing car on top of CarControl. Each entry in speedList caps the
 * car's speed in one gear, and rpm comes from how close the speed meter's value is to that cap.
 * Shift requests arrive through the session's OnGearUp/OnGearDown events, whose handlers rate the
 * shift from the displayed rpm and then change cGear. Each frame, Update reads that rating to
 * scale air drag and motor power, then pushes rpm to the speed meter, the HUD rpm meter, the shift
 * dots and the engine pitch. cGear is -1 before launch, and the HUD gear label shows cGear+1.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using PelriVio;

public class Dragster : MonoBehaviour
{
	/// <summary>
	/// Quality of the last upshift, as rated by detectShift. It stays NA until the first upshift,
	/// and while it is NA, Update leaves air drag and motor power unchanged.
	/// </summary>
	public enum GearShifting
	{
		NA,
		EarlyShift,
		LateShift,
		GoodShift,
		PerfectShift
	}
	
	// Speed
	public int[] speedList = {
		50,
		100,
		150,
		200,
		250,
		300
	};
	
	/// <summary>
	/// When set, an upshift out of a gear is accepted only once that gear's cGearReached flag is
	/// true; an upshift out of neutral needs no flag.
	/// </summary>
	public bool gearAssist = false;
	
	// Specials
	public int cGear = -1;
	private CarControl carControl;
	
	//Multiplayer
	private CarMain carMain;
	
	private DragManager dragManager;
	/// <summary>
	/// Amount subtracted from originalAirDrag while boosting; it is also passed to the session's
	/// Boost call on the B key.
	/// </summary>
	public float boostAirDrag;
	public int idleRpm = 15;
	public int maxRpm = 100;
	/// <summary>
	/// Target rpm for shifting: within ±10 rates as a good shift and within ±5 as perfect. The same
	/// ±10 band turns the fourth HUD dot green, and anything above it turns the dot red.
	/// </summary>
	public int shiftRpm = 80;
	public float rpmSmoothRange = 5;
	/// <summary>
	/// A lerp factor per frame, not a time in seconds: each Update moves rpm 5% of the remaining
	/// gap toward its target. fluctuateRpm also uses it to scale the idle jitter.
	/// </summary>
	public float rpmSmoothTime = 0.05f;
	public float startRpmSmoothTime = 0.025f;
	public float originalAirDrag;
	public float originalMotorMax;
	/// <summary>
	/// One flag per speedList entry. A flag is set when speed sits at its gear's cap and under
	/// cap+10. It is cleared when speed drops below cap-10, on a downshift, or whenever speed is
	/// under the first gear's cap.
	/// </summary>
	public List<bool> cGearReached;
	private speedMeterGUI speedMeter;
	private RelayGUIInput relay;
	/// <summary>
	/// rpm plus idle padding and jitter; the HUD, the engine pitch and the shift rating use this
	/// value, not rpm.
	/// </summary>
	public float rpmToShow;
	public float rpm;
	private float lastRpmError;
	
	private AudioSource engineRevAudio;
	private AudioSource engineAudio;
	private AudioSource engineNosAudio;
	
	private bool doBoost = false;
	
	public GearShifting gearShifting = GearShifting.NA;
	
	public PrepareRacer racer;
	
	void Start()
	{
		carControl = GetComponent<CarControl>();
		// The car's drag and motor values are cached here as the baseline that Update scales after
		// each shift, so they must already be set on CarControl before Start runs.
		originalAirDrag = (float)carControl.originalAirDrag;
		originalMotorMax = carControl.originalMotorMax;
		speedMeter = (speedMeterGUI) FindObjectOfType(typeof(speedMeterGUI));
		
		cGearReached = new List<bool>();
		for (int i=0; i<speedList.Length; i++)
		{
			cGearReached.Add(false);
		}
		
		dragManager = (DragManager)FindObjectOfType(typeof(DragManager));
		
		carMain = (CarMain) FindObjectOfType(typeof(CarMain));
		
		Transform e = transform.FindChild("Audio/Engine");
		if (e != null)
		{
			engineAudio = e.gameObject.GetComponent<AudioSource>();
			engineAudio.enabled = false;
		}
		
		Transform e2 = transform.FindChild("Audio/EngineRev");
		if (e2 != null)
		{
			engineRevAudio = e2.gameObject.GetComponent<AudioSource>();
			engineRevAudio.playOnAwake = false;
			engineRevAudio.loop = true;
			engineRevAudio.Play();
		}
		
		Transform e3 = transform.FindChild("Audio/EngineNos");
		if (e3 != null)
		{
			engineNosAudio = e3.gameObject.GetComponent<AudioSource>();
			engineNosAudio.Stop();
			engineNosAudio.playOnAwake = false;
			engineNosAudio.loop = false;
		}
		
		// The drag HUD is linked and updated only when this is the locally selected car.
		if (carMain != null && carMain.getSelectedCar() == carControl &&
			dragManager != null)
		{
			dragManager.dragster = this;
			dragManager.StopBlinking();
			dragManager.SetGear((cGear+1).ToString());
		}
		
		GameSessionManager.Current.OnGearUp += OnGearUp;
		GameSessionManager.Current.OnGearDown += OnGearDown;
	}
	
	void OnApplicationQuit()
	{
	}
	
	void OnDestroy()
	{
	}
	
	public void OnGearUp(object data)
	{
		if (cGearReached == null || speedList.Length == 0)
			return;
		
		var session = GameSessionManager.Current;
		
		// Leaving neutral hides the accelerate button and switches input to auto-accelerate.
		if (cGear < 0)
		{
			session.rlInput.accelerateButton.gameObject.SetActive(false);
			session.rlInput.autoAccelerate = true;
			session.rlInput.m_autoAccelerate = true;
		}
		
		// In top gear no shift or rating happens, but the audio and achievement checks below still
		// run using the previous rating.
		if (cGear+1 < speedList.Length)
		{
			detectShift();
			
			if (racer != null)
				racer.StartGearChangeAnimation(1f);
			
			if (gearAssist)
			{
				// cGear < 0 is tested first so that cGearReached is never indexed with -1.
				if (cGear < 0 || cGearReached[cGear])
				{
					cGear++;
				}
			}
			else
			{
				cGear++;
			}
			
			if (carMain != null && carMain.getSelectedCar() == carControl && 
				dragManager != null)
			{
				dragManager.StopBlinking();
				dragManager.SetGear((cGear+1).ToString());
			}
		}
		
		if (engineAudio != null)
		{
			if (!engineAudio.enabled)
				engineAudio.enabled = true;
		}
		
		int myPlayerIndex = session.MainPlayer.Index;
		int myCarIndex = session.MainPlayer.MainCar.Index;
		
		// Time since the race started; a perfect rating on the shift from neutral into first
		// within 2 seconds counts as a perfect launch.
		TimeSpan t = TimeSpan.FromSeconds(Time.timeSinceLevelLoad - GameSessionManager.Current.gameStartTime);
		if (cGear == 0 && t.TotalSeconds < 2 && gearShifting == GearShifting.PerfectShift)
		{
			session.AchievementCompleted(myPlayerIndex, myCarIndex, "PerfectLaunch", 0);
		}
		if (gearShifting == GearShifting.PerfectShift)
		{
			session.AchievementCompleted(myPlayerIndex, myCarIndex, "PerfectShift", 0);
		}
	}
	
	public void OnGearDown(object data)
	{
		if (cGearReached == null || speedList.Length == 0)
			return;
		
		// This holds only for cGear >= 0, so a downshift can reach neutral (-1) but nothing lower.
		// The current gear's reached flag is cleared before leaving that gear.
		if (cGear-1 > -2)
		{
			
			if (racer != null)
				racer.StartGearChangeAnimation(1f);
			
			cGearReached[cGear] = false;
			cGear--;
			
			if (carMain != null && carMain.getSelectedCar() == carControl && 
				dragManager != null)
			{
				dragManager.StopBlinking();
				dragManager.SetGear((cGear+1).ToString());
			}
		}
		
		if (engineAudio != null)
		{
			if (!engineAudio.enabled)
				engineAudio.enabled = true;
		}
	}
	
	void Update()
	{
		if (cGearReached == null || speedList.Length == 0 || speedMeter == null)
			return;
		
		// Keyboard shortcuts go through the session with the main player's indices rather than
		// calling the handlers directly.
		if (Input.GetKeyUp(KeyCode.Z)) 
		{
			var player = GameSessionManager.Current.MainPlayer;
			GameSessionManager.Current.GearUp(player.Index, player.MainCar.Index);
		}
		else if (Input.GetKeyUp(KeyCode.X))
		{
			var player = GameSessionManager.Current.MainPlayer;
			GameSessionManager.Current.GearDown(player.Index, player.MainCar.Index);
		}
		
		if (Input.GetKeyUp(KeyCode.B))
		{
			var player = GameSessionManager.Current.MainPlayer;
			GameSessionManager.Current.Boost(player.Index, player.MainCar.Index, boostAirDrag);
		}
		
		// before first gear
		if (cGear < 0)
		{
			// In neutral the motor is held at zero and only the displayed rpm moves. Holding
			// forward eases rpm toward 100 by 2.5% of the gap each frame; otherwise rpm eases
			// toward 0.
			carControl.blockMotorInput = true;
			carControl._motorInput = 0;
			
			if (Input.GetKey(KeyCode.UpArrow) || GameSessionManager.Current.rlInput.someForwardBool)
			{
				if (rpm < 100)
				{
					rpm = Mathf.Lerp(rpm, 100, startRpmSmoothTime);
				}
				else
				{
					rpm = 100;
				}
			}
			else if (rpm > 0)
			{
				rpm = Mathf.Lerp(rpm, 0, startRpmSmoothTime);
			}
			else
			{
				rpm = 0;
			}
			
			float rpmError = 0;
			float error = 0;
			// Below idleRpm, the shown value becomes rpm + (idleRpm - rpm) + jitter, which is
			// idleRpm plus jitter. For example, rpm 4 with idle 15 shows about 15.
			if (rpm < idleRpm)
			{
				rpmError = fluctuateRpm();
				error = idleRpm - rpm;
			}
			rpmToShow = rpm + error + rpmError;
			
			speedMeter.rpmValue = (int) rpmToShow;
			dragManager.rpmMeter.currentRPM = rpmToShow;
			if (engineRevAudio != null)
				engineRevAudio.pitch = Mathf.Lerp(engineRevAudio.pitch, rpmToShow/maxRpm, 1);
			
			updateDots();
			
			return;
		}
		
		
		// check for limit
		if (speedMeter.speedValue < speedList[cGear])
		{
			// Below the gear's cap the motor drives; at or above it, motor input is cut, so speed
			// settles near speedList[cGear].
			carControl.blockMotorInput = false;
			
			if (speedMeter.speedValue < speedList[cGear]-10)
			{
				cGearReached[cGear] = false;
			}
		}
		else
		{
			// The reached flag is set only at or above the cap and under cap+10. Between cap-10
			// and the cap, the flag keeps its previous value.
			carControl.blockMotorInput = true;
			carControl._motorInput = 0;
			
			if (speedMeter.speedValue > speedList[cGear]-10 &&
				speedMeter.speedValue < speedList[cGear]+10)
			{
				cGearReached[cGear] = true;
			}
		}
		
		// set the air drag
		if (cGear > -1)
		{
			if (!doBoost && (gearShifting == GearShifting.EarlyShift || gearShifting == GearShifting.LateShift))
			{
				// Early or late shift: drag grows and power shrinks with the gear number. For
				// example, a late shift into cGear 2 gives drag ×3 and motorMax ÷3.
				carControl.airDrag = (originalAirDrag * (cGear+1));
    			carControl.motorMax = originalMotorMax/(cGear+1);
			}
			else if (!doBoost && gearShifting == GearShifting.GoodShift)
			{
				carControl.airDrag = originalAirDrag;
    			carControl.motorMax = originalMotorMax;
			}
			else if (!doBoost && gearShifting == GearShifting.PerfectShift)
			{
				// Perfect shift: drag is divided by the gear number and motorMax is raised by
				// cGear. For example, cGear 2 gives drag ÷3 and motorMax +2.
				carControl.airDrag = originalAirDrag/(cGear+1);
    			carControl.motorMax = originalMotorMax + cGear;
			}
			
			if (doBoost)
			{
				// Boost overrides the shift rating: drag drops by boostAirDrag, but only when the
				// original drag is positive.
				float minus = originalAirDrag - boostAirDrag;
				if (originalAirDrag > 0)
				{
					carControl.airDrag = minus;
				}
				carControl.motorMax = originalMotorMax + cGear;
			}
			
			// Zero motor power stops the car by disabling CarControl.
			if (carControl.motorMax == 0)
			{
				Debug.LogError("dragster motormax is zero");
				carControl.enabled = false;
			}
		}
		
		// Any speed under the first gear's cap resets every gear's reached flag.
		if (speedMeter.speedValue < speedList[0])
		{
			for (int i=0; i<cGearReached.Count; i++)
			{
				cGearReached[i] = false;
			}
		}
		
		// Speed as a percentage of the current gear's cap. For example, speed 80 under a cap of
		// 100 gives 80, which equals the default shiftRpm.
		float _rpm = ((float)speedMeter.speedValue / (float)speedList[cGear]) * 100;
		rpm = Mathf.Lerp(rpm, _rpm, rpmSmoothTime);
		
		float _rpmError = 0;
		float _error = 0;
		if (rpm < idleRpm)
		{
			_rpmError = fluctuateRpm();
			_error = idleRpm - rpm;
		}
		rpmToShow = rpm + _error + _rpmError;
		
		speedMeter.rpmValue = (int) rpmToShow;
		dragManager.rpmMeter.currentRPM = rpmToShow;
		
		if (engineAudio != null)
			engineAudio.pitch = Mathf.Lerp(engineAudio.pitch, rpmToShow/maxRpm, 1);
		
		updateDots();
	}
	
	private float fluctuateRpm()
	{
		float result = 0;
		// Only the sign of the random draw is used, so the result is ±deltaTime*rpmSmoothTime,
		// about ±0.0008 at 60 fps with 0.05. The clamp to ±rpmSmoothRange matters only for very
		// long frames.
		float rand = UnityEngine.Random.Range(-rpmSmoothRange, rpmSmoothRange);
		if (rand > 0)
		{
			result += Time.deltaTime * rpmSmoothTime;
		}
		else
		{
			result -= Time.deltaTime * rpmSmoothTime;
		}
		
		if (result > rpmSmoothRange)
		{
			result = rpmSmoothRange;
		}
		else if (result < -rpmSmoothRange)
		{
			result = -rpmSmoothRange;
		}
		
		return result;
	}
	
	// Show indicator on HUD
	private void updateDots()
	{
		// Lights 0 to 3 dots at thresholds of 25, 40, 55 and 70. If shiftRpm is above 80, values
		// between 70 and shiftRpm-10 match no branch and leave the dots as they were.
		if (rpmToShow < 25)
		{
			dragManager.dots[0].enabled = false;
			dragManager.dots[1].enabled = false;
			dragManager.dots[2].enabled = false;
			dragManager.dots[3].enabled = false;
		}
		else if (rpmToShow < 40)
		{
			dragManager.dots[0].enabled = true;
			dragManager.dots[1].enabled = false;
			dragManager.dots[2].enabled = false;
			dragManager.dots[3].enabled = false;
		}
		else if (rpmToShow < 55)
		{
			dragManager.dots[0].enabled = true;
			dragManager.dots[1].enabled = true;
			dragManager.dots[2].enabled = false;
			dragManager.dots[3].enabled = false;
		}
		else if (rpmToShow < 70)
		{
			dragManager.dots[0].enabled = true;
			dragManager.dots[1].enabled = true;
			dragManager.dots[2].enabled = true;
			dragManager.dots[3].enabled = false;
		}
		else if (rpmToShow >= shiftRpm-10 && rpmToShow <= shiftRpm+10)
		{
			dragManager.dots[0].enabled = true;
			dragManager.dots[1].enabled = true;
			dragManager.dots[2].enabled = true;
			dragManager.dots[3].File = "InGame_gui/Drag_mode/green_dot";
			dragManager.dots[3].enabled = true;
		}
		else if (rpmToShow > shiftRpm+10)
		{
			dragManager.dots[0].enabled = true;
			dragManager.dots[1].enabled = true;
			dragManager.dots[2].enabled = true;
			dragManager.dots[3].File = "InGame_gui/Drag_mode/red_dot";
			dragManager.dots[3].enabled = true;
		}
	}
	
	private void detectShift()
	{
		// The checks run in order and later matches overwrite earlier ones, so a value within ±5
		// of shiftRpm ends as Perfect. Values exactly at shiftRpm±10 match none and keep the
		// previous rating; with the default of 80, a value of 90 keeps the last shift's rating.
		if (rpmToShow > shiftRpm+10)
		{
			gearShifting = GearShifting.LateShift;
		}
		if (rpmToShow < shiftRpm-10)
		{
			gearShifting = GearShifting.EarlyShift;
		}
		if (rpmToShow > shiftRpm-10 && rpmToShow < shiftRpm+10)
		{
			gearShifting = GearShifting.GoodShift;
		}
		if (rpmToShow > shiftRpm-5 && rpmToShow < shiftRpm+5)
		{
			gearShifting = GearShifting.PerfectShift;
		}
		
		if (dragManager != null)
		{
			var session = GameSessionManager.Current;
			switch (gearShifting)
			{
			case GearShifting.EarlyShift:
				session.inGameGui.ShowEffect("InGame_gui/Drag_mode/earlyshift");
				break;
			case GearShifting.GoodShift:
				session.inGameGui.ShowEffect("InGame_gui/Drag_mode/goodshift");
				break;
			case GearShifting.LateShift:
				session.inGameGui.ShowEffect("InGame_gui/Drag_mode/lateshift");
				break;
			case GearShifting.PerfectShift:
				int myPlayerIndex = session.MainPlayer.Index;
				int myCarIndex = session.MainPlayer.MainCar.Index;
				
				// cGear is still the gear before the shift, so a perfect shift from neutral or
				// from first reports PerfectLaunch. This report uses the value 1, separate from
				// OnGearUp's reports with 0.
				if (cGear > 0)
					session.AchievementCompleted(myPlayerIndex, myCarIndex, "PerfectShift", 1);
				else
					session.AchievementCompleted(myPlayerIndex, myCarIndex, "PerfectLaunch", 1);
				break;
			}
		}
	}
	
}
