/*
 * Watches the car assigned through CarObject and moves through the madList tiers. To pass a tier,
 * the car's skid must stay at or above the tier's drift threshold for the tier's time. It advances
 * to the next tier only when the speed meter also exceeds the tier's velocity. While skidding, it
 * fills a slider and reports achievements for the car owned by the current profile. It also keeps
 * a 0 to 4 driftValue that FearManager reads. Reset, run through CheckDriftBreak once the skid
 * drops to 0.5 or below, sends it back to the first tier.
 */
using UnityEngine;

public class DriftMadness : MonoBehaviour {

	[System.Serializable]
	public class Madness
	{
		public string name = "Madness";
		public float mTime = 5.0f;
		public float mVelocity = 10.0f;
		public float mDrift = 1.0f;
		public int points = 1;
		public string message = "Amazing!";
	}

	public Madness[] madList;

	public int currentMadnessIndex;

	public int lastMadnessIndex;

	private float lastTime;

	public bool shouldStartMadness;

	public float driftValue;

	private GameObject currentCarObject;

	private CarControl currentCarControl;

	private CarVisuals currentCarVisual;


	public UILabelDynamic infoLabel;
	public speedMeterGUI speedMeter;
	public UISlider meter;


	/// <summary>
	/// Update stays idle until this is set, because currentCarVisual stays null.
	/// </summary>
	public GameObject CarObject 
	{
		set 
		{
			currentCarObject = value;
			currentCarControl = currentCarObject.GetComponent<CarControl>();
			currentCarVisual = currentCarObject.GetComponent<CarVisuals>();
		}
	}

	public float driftingTime;
	
	public float straightTime;
	

	void Start () 
	{
		speedMeter = FindObjectOfType(typeof(speedMeterGUI)) as speedMeterGUI;

		if(meter != null)
		{
			meter.sliderValue = 0;
		}

		// Starting at -1 makes the first skidding frame count as entering a tier, which starts
		// that tier's timer.
		lastMadnessIndex = -1;
		if(madList.Length >0)
		{
			currentMadnessIndex = 0;
		}

		achieved = new bool[3];
		achieved[0] = false;
		achieved[1] = false;
		achieved[2] = false;
	}
	
	float drifting = 0;
	
	bool[] achieved;
	
	void Update () 
	{
		if(madList.Length==0 || currentCarVisual==null)
		{
			return;
		}

		float driftReq = madList[currentMadnessIndex].mDrift;
		float velocityReq = madList[currentMadnessIndex].mVelocity;

		// straightTime grows while steering is centred. While steering, it shrinks by deltaTime
		// times the car's speed, so a fast car loses it quickly. driftingTime only accrues while
		// straightTime is 1 or less.
		if (currentCarControl.steerInput == 0)
		{
			straightTime += Time.deltaTime;
		}
		else
		{
			if(straightTime > 0)
			{
				straightTime -= Time.deltaTime * currentCarObject.rigidbody.velocity.magnitude;
			}
			else
			{
				straightTime = 0;
			}

		}
		
		
		if(currentCarVisual.skidSumValue >= driftReq && straightTime <= 1)
		{
			driftingTime += Time.deltaTime;
		}
		else
		{
			driftingTime = 0;
		}
		
		if(currentCarVisual.skidSumValue >= driftReq)
		{
			drifting += Time.deltaTime;
			
			// Each full second of skidding reports one unit to all four drifting achievements, but
			// only when the car's owner matches the current profile name.
			if(drifting >= 1.0f)
			{
				drifting = 0;
				
				CarOwner co = currentCarObject.GetComponent<CarOwner>();
				if(co.UserId == WizardManager.Current.Profile.Name)
				{
					PelriVio.GameSession session = GameSessionManager.Current;
					int theCarId = session.MainPlayer.Index;
					int theMainCarIndex = session.MainPlayer.MainCar.Index;
					
					session.AchievementCompleted(theCarId, theMainCarIndex, "Drifting", 1);
					session.AchievementCompleted(theCarId, theMainCarIndex, "DriftingAchievement1", 1);
					session.AchievementCompleted(theCarId, theMainCarIndex, "DriftingAchievement2", 1);
					session.AchievementCompleted(theCarId, theMainCarIndex, "DriftingAchievement3", 1);
				}
			}
			
			// Entering a new tier restarts its timer and empties the meter.
			if(currentMadnessIndex != lastMadnessIndex)
			{
				lastMadnessIndex = currentMadnessIndex;
				lastTime = Time.time;

				if(meter != null)
				{
					meter.sliderValue = 0;
				}
			}
			
			float madnessReq = madList[currentMadnessIndex].mTime;
			
			float backtimer = Time.time - lastTime;

			if(meter != null)
			{
				// The slider is elapsed time divided by mTime. For example, with an mTime of 5,
				// 2.5 s gives 0.5.
				float f = 1.0f/madnessReq;
				
				meter.sliderValue = f*backtimer;
			}
			
			if(backtimer >= madnessReq)
			{
				// The last tier never advances. The others advance only when speed beats
				// velocityReq. lastMadnessIndex still holds the finished tier, so its achievement
				// is reported below, and the next frame restarts the timer for the new tier.
				if(currentMadnessIndex < madList.Length-1)
				{
					if(speedMeter.speedValue > velocityReq)
					{
						currentMadnessIndex++;
					}

				}

				CarOwner co = currentCarObject.GetComponent<CarOwner>();
				// Tiers 0, 1 and 2 map to achievements 1, 2 and 3. Each is reported once until
				// Reset clears its flag.
				if(!achieved[lastMadnessIndex])
				{
					if(co.UserId == WizardManager.Current.Profile.Name)
					{
						PelriVio.GameSession session = GameSessionManager.Current;
						int theCarId = session.MainPlayer.Index;
						int theMainCarIndex = session.MainPlayer.MainCar.Index;
						
						if(lastMadnessIndex == 0)
						{
							session.AchievementCompleted(theCarId, theMainCarIndex, "DriftingAchievement1", 1);
						}
						else if(lastMadnessIndex == 1)
						{
							session.AchievementCompleted(theCarId, theMainCarIndex, "DriftingAchievement2", 1);
						}
						else if(lastMadnessIndex == 2)
						{
							session.AchievementCompleted(theCarId, theMainCarIndex, "DriftingAchievement3", 1);
						}
						
						achieved[lastMadnessIndex] = true;
					}
				}
			}
			
			
			
			// driftValue rises by skidSumValue × deltaTime / 25 and is capped at 4. For example, a
			// skid of 2 held for 1 s adds 0.08.
			if(driftValue < 4.0f)
			{
				driftValue += currentCarVisual.skidSumValue * (Time.deltaTime/25f);
			}
			else
			{
				driftValue = 4.0f;
			}

		}
		else
		{
			// Between 0.5 and the tier's threshold, nothing changes. At 0.5 or below, the tiers
			// reset and driftValue decays by 1 per second down to 0.
			if(currentCarVisual.skidSumValue <= 0.5)
			{
				CheckDriftBreak();

				if(driftValue > 0.0f)
				{
					driftValue -= Time.deltaTime * 1.0f;
				}
				else
				{
					driftValue = 0.0f;
				}
			}
		}
	}
	
	/// <summary>
	/// Returns to the first tier and clears the achievement flags, so the tiers can be earned and
	/// reported again.
	/// </summary>
	void Reset()
	{
		currentMadnessIndex = 0;
		
		lastMadnessIndex = -1;

		if(meter != null)
		{
			meter.sliderValue = 0;
		}
		
		achieved[0] = false;
		achieved[1] = false;
		achieved[2] = false;
	}
	
	void CheckDriftBreak()
	{
		Reset();
	}

}
