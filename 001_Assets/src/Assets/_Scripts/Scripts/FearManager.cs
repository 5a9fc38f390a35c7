/*
 * Builds a fear level from five parts: speed, drift, close shave, air time and flip time. Each
 * part rises from its source, decays at its cooldown rate and is clamped to its range. Their sum
 * is shown as a percentage on a slider, a label and one texture per part. Init must be called
 * first: it finds the sources and the audio source, then plays a random start sound. Update stays
 * idle until the session has started and while it is finished. PlayScreams plays the sound band
 * that matches the current level. finishGame, subscribed to OnGameFinished, plays the end sound
 * for the highest level reached.
 */
using UnityEngine;

public class FearManager : MonoBehaviour {


	[System.Serializable]
	public class FearSound
	{
		public int minLevel;
		public int maxLevel;
		public float delay;
		/// <summary>
		/// Clip names, loaded with Resources.Load when played.
		/// </summary>
		public string[] fearsound;
	}	

	public bool debug;

	public bool repeatSound;

	public FearSound[] startSounds;

	public FearSound[] endSounds;

	public FearSound[] fearSounds;

	public float speedRange = 25;
	public float driftRange = 25;
	public float closeRange = 25;
	public float airRange = 25;
	public float flipRange = 25;

	public float cooldownRateSpeed = 5;
	public float cooldownRateDrift = 2.5f;
	public float cooldownRateClose = 1;
	public float cooldownRateAir = 0.5f;
	public float cooldownRateFlip = 0.5f;

	[HideInInspector]
	public float speed;

	[HideInInspector]
	public float drift;

	[HideInInspector]
	public float close;

	/// <summary>
	/// Seconds of the current jump. AirTime writes it every frame and sets it to 0 while the car is
	/// on the ground.
	/// </summary>
	[HideInInspector]
	public float airtime;

	[HideInInspector]
	public float air;

	[HideInInspector]
	public float fliptime;

	[HideInInspector]
	public float flip;

	public float fearLevel;

	public UISlider fearSlider;

	public UILabelDynamic fealLevelLabel;

	public UITexture speedSlider;
	public UITexture driftSlider;
	public UITexture airSlider;
	public UITexture flipSlider;
	public UITexture closeSlider;

	[HideInInspector]
	public AudioSource thisSource;

	speedMeterGUI speedMeter;

	CloseShaveManager closeShaveManager;

	DriftMadness driftMadness;

	FearSound finalSound;

	public string _______________________________ = "_______________________________";

	bool fearTimerStarted;

	FearSound lastFS = null;

	float lastFearTime;

	float maxFearLevelReached = 0;

	PelriVio.GameSession session;

	void OnApplicationQuit()
	{
		ApplicationIsQuiting = true;
	}

	/// <summary>
	/// Set on quit so that OnDestroy skips unsubscribing during shutdown.
	/// </summary>
	bool ApplicationIsQuiting = false;

	void Start () 
	{
		session = GameSessionManager.Current;
		
		// OnDestroy removes this handler again when the object is destroyed outside a quit.
		session.OnGameFinished += finishGame;
	}

	
	void OnDestroy()
	{
		if (!ApplicationIsQuiting && session != null)
		{
			session.OnGameFinished -= finishGame;
		}
	}

	void startGame()
	{
		if(startSounds.Length == 0)
		{
			return;
		}

		// The int overload of Random.Range excludes its upper bound, so any entry can be picked.
		finalSound = startSounds[Random.Range(0, startSounds.Length)];

		if(finalSound != null)
		{
			float delay = finalSound.delay;
			Invoke("playFinalSound", delay);
		}
		
	}

	void finishGame()
	{
		// The first band that contains the peak level wins. If none matches, finalSound keeps its
		// earlier value, such as the start sound.
		foreach (FearSound fs in endSounds)
		{
			if(maxFearLevelReached >= fs.minLevel && maxFearLevelReached <= fs.maxLevel)
			{
				finalSound = fs;
				break;
			}
		}
		
		
		if(finalSound != null)
		{
			float delay = finalSound.delay;
			Invoke("playFinalSound", delay);
		}
		
		if(fealLevelLabel != null)
		{
			fealLevelLabel.TextKey = ((int)maxFearLevelReached).ToString()+"%";
		}
		
	}

	void playFinalSound()
	{
		string soundClip = finalSound.fearsound[Random.Range(0, finalSound.fearsound.Length)];

		AudioClip ac = Resources.Load(soundClip, typeof(AudioClip)) as AudioClip;
		
		thisSource.Stop();
		thisSource.clip = ac;
		thisSource.Play();
	}

	public void Init()
	{
		thisSource = GetComponent<AudioSource>();
		
		if(thisSource != null)
		{
			thisSource.Stop();
			thisSource.clip = null;
			thisSource.loop = false;
		}
		
		
		speedMeter = FindObjectOfType(typeof(speedMeterGUI)) as speedMeterGUI;
		closeShaveManager = FindObjectOfType(typeof(CloseShaveManager)) as CloseShaveManager;
		driftMadness = FindObjectOfType(typeof(DriftMadness)) as DriftMadness;

		startGame();
	}

	void Update () 
	{
		// This requires Init to have found all three sources and the game to be in progress.
		if(speedMeter == null || closeShaveManager == null || driftMadness == null || session.GameFinished || session.GameStarted==false)
		{
			return;
		}
		
		// The gain per second is speedValue / 300 × speedRange. For example, a speed of 150 with a
		// range of 25 adds 12.5 per second. At a speed of 25 or below, it decays at
		// cooldownRateSpeed.
		if(speedMeter.speedValue > 25)
		{
			speed += (speedMeter.speedValue/300) * speedRange * Time.deltaTime;
		}
		else
		{
			speed -= Time.deltaTime * cooldownRateSpeed;
		}
		if(driftMadness.driftValue > 0.1f)
		{
			// driftValue tops out at 4, so dividing by 4 gives a 0 to 1 fraction. For example, a
			// driftValue of 2 adds 12.5 per second.
			drift += (driftMadness.driftValue/4) * Time.deltaTime * driftRange;
		}
		else
		{
			drift -= Time.deltaTime * cooldownRateDrift;
		}
		if(closeShaveManager.didCloseShaved == true)
		{
			close += closeShaveManager.meter.sliderValue * closeRange * Time.deltaTime;
		}
		else
		{
			close -= Time.deltaTime * cooldownRateClose;
		}
		if(airtime > 0.25f)
		{
			// airtime keeps growing during a jump, so the gain speeds up. At 1 s in the air it
			// adds 25 per second.
			air += airtime * airRange * Time.deltaTime;
		}
		else
		{
			air -= Time.deltaTime * cooldownRateAir;
		}
		if(fliptime > 0.25f)
		{
			flip += fliptime * flipRange * Time.deltaTime;
		}
		else
		{
			flip -= Time.deltaTime * cooldownRateFlip;
		}		
		
		// Each part stays in the range 0 to its range. With the default ranges of 25 the sum can
		// reach 125, which is why the percentage is clamped below.
		if(speed > speedRange)
		{
			speed = speedRange;
		}
		else if(speed < 0)
		{
			speed = 0;
		}
		if(drift > driftRange)
		{
			drift = driftRange;
		}
		else if(drift < 0)
		{
			drift = 0;
		}
		if(close > closeRange)
		{
			close = closeRange;
		}
		else if(close < 0)
		{
			close = 0;
		}
		if(air > airRange)
		{
			air = airRange;
		}
		else if(air < 0)
		{
			air = 0;
		}
		if(flip > flipRange)
		{
			flip = flipRange;
		}
		else if(flip < 0)
		{
			flip = 0;
		}

		// With debug on, fearLevel is not recomputed, so a value set by hand is kept.
		if(debug == false)
		{
			fearLevel = speed + drift + close + air + flip;
		}
		// fear level in percent: 100 max
		float fLNP = fearLevel / 100;
		fLNP = Mathf.Clamp(fLNP, 0, 1);
		
		if (fearSlider != null)
		{
			fearSlider.sliderValue = fLNP;
		}
		
		if (fealLevelLabel != null)
		{
			int fLI = (int)(fLNP * 100);
			fealLevelLabel.TextKey = fLI.ToString()+"%";
		}
		
		if(speedSlider!=null)
		{
			// The shader gets each part as a value from 0 to 100.
			speedSlider.material.SetFloat("_Percentage", (speed/speedRange)*100);
		}
		if(driftSlider!=null)
		{
			driftSlider.material.SetFloat("_Percentage", (drift/driftRange)*100);
		}
		if(airSlider!=null)
		{
			airSlider.material.SetFloat("_Percentage", (air/airRange)*100);
		}
		if(closeSlider!=null)
		{
			closeSlider.material.SetFloat("_Percentage", (close/closeRange)*100);
		}
		if(flipSlider!=null)
		{
			flipSlider.material.SetFloat("_Percentage", (flip/flipRange)*100);
		}
		
		
		PlayScreams();
		
		// The peak level feeds the end sound and the final label. It is capped at 100.
		if(fearLevel > maxFearLevelReached)
		{
			maxFearLevelReached = fearLevel;
		}
		
		maxFearLevelReached = Mathf.Clamp(maxFearLevelReached, 0, 100);
	}
	
	private void PlayScreams()
	{
		bool willPlay = false;
		// The first band containing fearLevel is chosen. A band that differs from lastFS restarts
		// its delay timer. The same band restarts the timer only if it is stopped. If it is the
		// same band and the timer is running, the scan goes on, so a later overlapping band can
		// take over.
		foreach (FearSound fs in fearSounds)
		{
			if(fearLevel >= fs.minLevel && fearLevel <= fs.maxLevel)
			{
				willPlay = true;
				if (fs != lastFS)
				{
					fearTimerStarted = true;
					lastFearTime = Time.time;
					lastFS = fs;
					break;
				}
				else if(!fearTimerStarted)
				{
					fearTimerStarted = true;
					lastFearTime = Time.time;
					lastFS = fs;
					break;					
				}
			}
		}

		// If no band matches, the timer stops.
		if(lastFS == null || willPlay == false)
		{
			fearTimerStarted = false;
			return;
		}
		
		
		if(fearTimerStarted)
		{
			float fearTime = Time.time - lastFearTime;
		
			// Once the delay has passed, a clip plays only if the source is idle. The timer is
			// cleared either way, so the next frame restarts it, and the same band plays at most
			// once per delay.
			if (fearTime >= lastFS.delay)
			{
				if (thisSource != null && !thisSource.isPlaying)
				{
					AudioClip ac = null;
					if(repeatSound)
					{
						ac = Resources.Load(lastFS.fearsound[Random.Range(0, lastFS.fearsound.Length)], 
	                                        typeof(AudioClip)) as AudioClip;
					}
					else
					{
						// Steps to the clip after the one just played, wrapping around. If no
						// match is found, -1 becomes 0. For example, with three clips and index 2
						// playing, the next is 0.
						int currentIndex = -1;
						for(int i=0; i<lastFS.fearsound.Length; i++)
						{
							if(thisSource.clip != null && lastFS.fearsound[i] == thisSource.clip.name)
							{
								currentIndex = i;
								break;
							}
						}
						
						
						if(currentIndex < lastFS.fearsound.Length-1)
						{
							currentIndex++;
						}
						else
						{
							currentIndex = 0;
						}
						ac = Resources.Load(lastFS.fearsound[currentIndex], 
						                    typeof(AudioClip)) as AudioClip;
					}

					
					
					thisSource.clip = ac;
					thisSource.Play();
				}
				
				lastFearTime = Time.time;
				
				fearTimerStarted = false;
			}
		}
		
	}
}
