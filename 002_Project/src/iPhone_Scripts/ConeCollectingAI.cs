/*
 * Turns the car toward a destination transform (OvrideDest) using a list of preset input states,
 * each holding brake, throttle, handbrake and steering values read at the time since the state
 * began. Each input tick _GetInput calls _GetInputO, which either applies the active state or asks
 * InputStatesList for a new one. If no state is available, it stops the car with the handbrake.
 * Setting inputIndex is the single place where a state starts: it rebuilds CurrentState and
 * records the start time, position, rotation and cone distance that the state* properties measure
 * from. Stuck and circling checks clear the state or respawn the car, and Update separately
 * rotates the car in place toward the cone while lookAtTheCone is set.
 */
using UnityEngine;
using System;
 
[Serializable]
public class ConeCollectingAI : AICarItem 
{
	/// <summary>
	/// Backing field of inputIndex; the index is 1-based into InputStatesList.States, and 0 means
	/// no state is active.
	/// </summary>
	public int mInputIndex;
    /// <summary>
    /// Start-of-state snapshot, rewritten only by the inputIndex setter.
    /// </summary>
    public Vector3 stateStartPosition = Vector3.zero;
    public Quaternion stateStartRotation = Quaternion.identity;
	/// <summary>
	/// Time.time when the current state began; stateTime is measured from it.
	/// </summary>
	public float stateStartTime;
	/// <summary>
	/// Distance from the car to mOvrideDest when the state began, or 0 if there was no destination.
	/// </summary>
	public float stateStartConeDistance;
	
	/// <summary>
	/// Sign applied to manual (non-auto) steering curves; chosen when a state starts so the
	/// steering turns the car toward the target.
	/// </summary>
	private float steeringFactor = 1.0f;
	public float vehicleSize = 5.0f;
	public float marginOfError = 1.0f;
	/// <summary>
	/// Car position on the previous stuck check, used to measure how fast the car is closing on the
	/// target.
	/// </summary>
	protected Vector3 lastCarPostion = Vector3.zero;
	protected Vector3 originPosition = Vector3.zero;
	protected Vector3 currentNodePosition = Vector3.zero;
	protected Vector3 destinationPosition = Vector3.zero;
	protected Quaternion originRotation = Quaternion.identity;
	protected Quaternion currentNodeRotation = Quaternion.identity;
    /// <summary>
    /// Position recorded on the first input tick; _Respawn returns the car here.
    /// </summary>
    protected Vector3 orginalPosition = Vector3.zero;

	
	protected Rigidbody rigidbody;

    /// <summary>
    /// Seconds below the stuck speed; reset after each stuck trigger.
    /// </summary>
    protected float timeStuck;
    /// <summary>
    /// Seconds below the stuck speed that are not reset by a stuck trigger, so they can build up to
    /// the respawn threshold.
    /// </summary>
    protected float timeStillStuck;
    /// <summary>
    /// Seconds spent moving faster than the car closes on the target, as when circling around it.
    /// </summary>
    protected float timeRotateInPlace;
    protected float _driftingTime;
	
	public Transform mOvrideDest;
	public Transform mOvrideDest2;
	public Vector3 lastOvrideDest2Pos = Vector3.zero;

    #region calculate input parameters
    /// <summary>
    /// Set on the first tick with no valid state; until then no last input is reused and the stuck
    /// check only records orginalPosition.
    /// </summary>
    private bool firstInited = false;
    /// <summary>
    /// Seconds spent in a row without a valid state; reset whenever a state produces input.
    /// </summary>
    private float timDeltaStack = 0.0f;
    private float maxDirectionTime = 10.0f;
    private Vector3 mDestinationPos;
    private Vector3 mCurrentVelocity;
    private float mCurrentSpeed;
    private Vector3 mTargetDirection;
    private float mTargetDistance;
    private float mSteeringAngle;
    private float mSteeringAngle2;
    private float mAbsSteerAngle;
    private float mAbsSteerAngle2;
    private float mSteeringAngleSign;
    private float mVelocityAngle;
    private float mAbsVelocityAngle;
    private Vector3 mForwardDirection;
    private Vector3 mUpwardDirection;
    /// <summary>
    /// Throttles CalculateInputArgs to one run per 0.01 s of game time.
    /// </summary>
    private float lastCalcArgusTime;
    /// <summary>
    /// Speed in km/h above which the auto stabilizer starts cutting the pedals.
    /// </summary>
    private float stabilizerStartSpeed = 180.0f;
    /// <summary>
    /// Accumulated fixed-step time of the forced straight start in _GetInput.
    /// </summary>
    private float initForwardTimer;
    #endregion
    public override void showEnterParams()
    {
    }
	/// <summary>
	/// Builds a readable label from the active behaviour and its active state, with both indices
	/// treated as 1-based. If either is out of range, it falls back to the name of CurrentState.
	/// </summary>
	public string getDebugStateInfo()
	{
		string retStr = string.Empty;
		int idx = (InputStatesList.activeBehaviour - 1);
		if (utiles.ValidIndex(InputStatesList.Behaviours,idx))
		{
			retStr += "B: " + InputStatesList.Behaviours[idx].name;
			int idy = InputStatesList.Behaviours[idx].activeState - 1;
			if (utiles.ValidIndex(InputStatesList.Behaviours[idx].States, idy ))
			{
				AIInputParams.InputBehaviourState ibs = InputStatesList.Behaviours[idx].States[idy];
				if (utiles.ValidIndex(InputStatesList.States,ibs.InputStateIndex ) )
					retStr += "\n S: " + InputStatesList.States[ibs.InputStateIndex].name;
			}
				
		}
		if (retStr == string.Empty && CurrentState != null)
			retStr = " S: " + CurrentState.name;
		return retStr;
	}

    /// <summary>
    /// Converts the active behaviour's active state into inputIndex (InputStateIndex + 1). It then
    /// copies that behaviour state's enter and exit params and stabilizer onto CurrentState.
    /// Returns false and clears the state when either index is out of range.
    /// </summary>
    public override bool assignInputIndex()
    {
		int idx = InputStatesList.activeBehaviour - 1;
		if ( idx < 0 || idx >= InputStatesList.Behaviours.Count )
		{
			inputIndex = 0;
			return false;
		}
		int idy = InputStatesList.Behaviours[idx].activeState - 1;
		if (idy < 0 || idy >= InputStatesList.Behaviours[idx].States.Count)
		{
			inputIndex = 0;
			return false;
		}
		AIInputParams.InputBehaviourState stateJump = InputStatesList.Behaviours[idx].States[idy];
		inputIndex = stateJump.InputStateIndex + 1;
		if (CurrentState != null)
		{
        CurrentState.exitParams = stateJump.exitParams;
        CurrentState.enterParams = stateJump.enterParams;
        CurrentState.inputParams.autoStabilizer = stateJump.autoStabilizer;
			// Runs after the setter, so it also covers the case where inputIndex did not change
			// and the setter returned early.
			CurrentState.exitParams.stateLastConeDistance = stateStartConeDistance;
		}
		showEnterParams();
		return true;
    }
	
	
	public override float stateTime
	{
		get
		{
			return Time.time - stateStartTime;
		}
	}

	public override Vector3 statePosition
	{
		get
		{
			if (transform)
				return transform.position - stateStartPosition;
			return Vector3.zero;
		}
	}

	
	/// <summary>
	/// Rotation that takes the current orientation back to the one at state start.
	/// </summary>
	public override Quaternion stateRotation
	{
		get
		{
			if (transform)
				return Quaternion.Inverse(transform.rotation) * stateStartRotation;
			return Quaternion.identity;
		}
	}
	
	/// <summary>
	/// How far the car has closed on the destination since the state began: a start of 40 and a
	/// current distance of 25 give 15, and moving away gives a negative value.
	/// </summary>
	public float stateConeDistance
	{
		get
		{
			if (transform && mOvrideDest)
				return stateStartConeDistance - Vector3.Distance(mOvrideDest.position, transform.position);
			return 0.0f;
		}
	}
	
	public override float stateAngle
	{
		get
		{
            if (transform)
                return Quaternion.Angle(transform.rotation, stateStartRotation);
			return 0.0f;
		}
	}
	
	public float stateDistance
	{
		get
		{
			return statePosition.magnitude;
		}
	}

	public override int inputIndex
	{
		get
		{
			return mInputIndex;
		}
		set
		{
            // Assigning the same index neither restarts the state nor resets its timers.
            if (mInputIndex == value)
                return;
			
			mInputIndex = value;

            _driftingTime = 0.0f;

            // CurrentState is rebuilt before the snapshot below, so its exitParams can receive the
            // new start cone distance.
            assignCurrentState();
			
			stateStartTime = Time.time;
            if (transform)
            {
                stateStartPosition = transform.position;
                stateStartRotation = transform.rotation;

                if (mOvrideDest)
                    stateStartConeDistance = Vector3.Distance(mOvrideDest.position, transform.position);
                else
                    stateStartConeDistance = 0.0f;

				if (CurrentState != null)
				{
					// mSteeringAngleSign comes from the last CalculateInputArgs run: a target on
					// the positive side gives a factor of -1, otherwise +1.
					if (!CurrentState.inputParams.autoSteering)
				        steeringFactor = (mSteeringAngleSign > 0) ? -1 : 1;
					CurrentState.exitParams.stateLastConeDistance = stateStartConeDistance;
				}
            }
			showEnterParams();
		}
	}

    public float driftingTime
    {
        get
        {
            return _driftingTime;
        }
    }

    public float TimeStuck
    {
        get
        {
            return timeStuck;
        }
        set
        {
            timeStuck = value;
        }
    }
	
    public override void Draw()
    {
        _Draw();
    }

    public override void Init(Rigidbody r)
    {
        _Init(r);
    }

    public void Respawn()
    {
        _Respawn();
    }

    public override void GetInput(AICarItem.InputParameters input)
    {       
        _GetInput(input);
    }

    protected void _Draw()
    {
        if (OvrideDest)
        {
			Gizmos.color = Color.blue;
			Gizmos.DrawLine(transform.position, OvrideDest.position);
            return;
		}        
    }

    /// <summary>
    /// Must run before any input or respawn call, because every other method reads rigidbody and
    /// transform.
    /// </summary>
    protected void _Init(Rigidbody r)
    {
        rigidbody = r;
        transform = r.transform;
    }

    /// <summary>
    /// Teleports to the given point upright and clears all motion; only the stuck timer is reset.
    /// </summary>
    public override void RespawnAtTransform(Vector3 pos)
    {
        timeStuck = 0;
        transform.position = pos;
        transform.up = Vector3.up;
        rigidbody.velocity = Vector3.zero;
        rigidbody.angularVelocity = Vector3.zero;
        rigidbody.WakeUp();
    }

    /// <summary>
    /// Teleports the car to orginalPosition, sets it upright and clears its motion.
    /// </summary>
    protected void _Respawn()
    {
        Vector3 newPos = transform.position;
        GameObject arenaCenter = GameObject.Find("AreanaCenter");
        if (arenaCenter)
        {
            Vector3 dir = newPos - arenaCenter.transform.position;
            dir.y = 0;
            if (dir.magnitude > arenaCenter.transform.GetChild(0).localPosition.magnitude)
                newPos = arenaCenter.transform.position;
        }
        
        newPos.y += respawn.respawnHeightOffset;
        timeStuck = 0;
        transform.position = orginalPosition;
        transform.up = Vector3.up;
        rigidbody.velocity = Vector3.zero;
        rigidbody.angularVelocity = Vector3.zero;
        rigidbody.WakeUp();
    }

    /// <summary>
    /// Lifts the car by the respawn offset at its current spot. Its rotation is reset to identity,
    /// so it faces world forward, and both stuck timers are cleared.
    /// </summary>
    protected void _RespawnInPosition()
    {
        Vector3 pos = Vector3.zero;
        Quaternion rot = Quaternion.identity;
        
        pos = rigidbody.transform.position;

        timeStuck = 0;
        timeStillStuck = 0;
        pos.y = transform.position.y + respawn.respawnHeightOffset;
        transform.position = pos;
        transform.rotation = rot;
        rigidbody.velocity = Vector3.zero;
        rigidbody.angularVelocity = Vector3.zero;
        rigidbody.WakeUp();
    }

    public override Transform OvrideDest
    {
        get
        {
            return mOvrideDest;
        }
        set
        {
            // Choosing a new destination clears the active state, so the next tick selects a state
            // for the new target.
            if (mOvrideDest != value)
            {
                mOvrideDest = value;
				inputIndex = 0;
			}
        }
    }
	
	public Transform OvrideDest2
    {
        get
        {
            return mOvrideDest2;
        }
        set
        {
			mOvrideDest2 = value;
        }
    }
	
	public void ResetRigid()
	{
		timeStuck = 0;
		rigidbody.velocity = Vector3.zero;
        rigidbody.angularVelocity = Vector3.zero;
        rigidbody.WakeUp();
	}

	/// <summary>
	/// Copies the state template through the InputState constructor, so edits to CurrentState
	/// params do not reach InputStatesList.States.
	/// </summary>
	private bool assignCurrentState()
	{
		if (utiles.ValidIndex(InputStatesList.States,inputIndex - 1))
		{
			CurrentState = new AIInputParams.InputState(InputStatesList.States [inputIndex - 1]);
			return true;
		}
		CurrentState = null;
		return false;
	}
	
	/// <summary>
	/// Takes the first state whose name matches exactly; when no name matches, the current index is
	/// kept.
	/// </summary>
	private bool assignStateByName(string state_name)
	{
		for (int i = 0; i < InputStatesList.States.Count; ++i)
			if (InputStatesList.States[i].name.Equals(state_name))
			{
				inputIndex = i + 1;
				return true;
			}
		return false;
	}

	/// <summary>
	/// Restarts the cone visibility timer and checks the state with the cone-collected flag, which
	/// may end it.
	/// </summary>
	public override void ConeColleted()
	{
		coneVisibleDuration = 0.0f;
		checkCurrentState(true);		
	}

	/// <summary>
	/// Returns true while CurrentState may keep driving, and returns false once it has been
	/// cleared. mTargetDistance here is the value from the last CalculateInputArgs run.
	/// </summary>
	public bool checkCurrentState(bool newConeCollected)
	{
        if (CurrentState == null || inputIndex == 0)
            return false;

		int idx = InputStatesList.activeBehaviour - 1;
		if (idx >= 0 && idx < InputStatesList.Behaviours.Count)
		{
			int idy = InputStatesList.Behaviours[idx].activeState - 1;
			if (idy >= 0 && idy < InputStatesList.Behaviours[idx].States.Count)
			{
				// Exit conditions always come from the behaviour's active state when one is in
				// range.
				CurrentState.exitParams = InputStatesList.Behaviours[idx].States [idy].exitParams;
			}
		}
		bool DisableAI = false;
        if (CurrentState.isInvalid(stateAngle, stateTime, mTargetDistance, newConeCollected, ref DisableAI))
        {
			// The state can ask for the AI to stop, which also clears the behaviour sequence.
			if (DisableAI)
			{
				inputIndex = 0;
				InputStatesList.activeBehaviour = 0;
				return false;
			}
            if (newConeCollected)
            {
                // The behaviour gets a chance to advance on a collected cone before the state is
                // cleared below.
                CheckForBahiourNextState(newConeCollected);
            }

            inputIndex = 0;
			return false;
        }
		return true;
	}
	
	public override string GetAIStatues()
	{
		if (inputIndex == 0)
			return string.Empty;
		return string.Format(" [Time : {0} position : {1} angle : {2}] {3} {4}", 
		                     stateTime.ToString("0.0"), statePosition, stateAngle.ToString("0.0"), LastInputValue.ToString(), mVelocityAngle.ToString("0.0"));
	}

	/// <summary>
	/// Caches the car-to-target geometry that steering and state selection use. Speed is the
	/// absolute forward velocity in km/h: 10 m/s forward gives 36.
	/// </summary>
	private void CalculateInputArgs()
	{
        if (Time.time - lastCalcArgusTime < 0.01f)
            return;
        lastCalcArgusTime = Time.time;

		mDestinationPos = OvrideDest.position;
		mCurrentVelocity = rigidbody.velocity;
		mCurrentSpeed = Mathf.Abs(Vector3.Dot(mCurrentVelocity, transform.forward) * 3.6f);
		
		mTargetDirection = mDestinationPos - transform.position;
		mTargetDistance = mTargetDirection.magnitude;
		
		mSteeringAngle = MathHelper.GetAngle(transform.forward, mTargetDirection, transform.up);
		// Angle to the point behind the car, away from the target; used for steering while
		// reversing.
		mSteeringAngle2 = MathHelper.GetAngle(transform.forward, -mTargetDirection, transform.up);
	    mVelocityAngle = MathHelper.GetAngle(transform.forward, mCurrentVelocity, transform.up);
		mAbsVelocityAngle = Mathf.Abs(mVelocityAngle);
		mSteeringAngleSign = Mathf.Sign(mSteeringAngle);
		
		mAbsSteerAngle = Mathf.Abs(mSteeringAngle);
		mAbsSteerAngle2 = Mathf.Abs(mSteeringAngle2);
		mForwardDirection = transform.forward;
		mUpwardDirection = transform.up;
	}
	
	protected void CheckForBahiourNextState(bool coneCollected = false)
	{
		if (!utiles.ValidIndex(InputStatesList.Behaviours, InputStatesList.activeBehaviour - 1))
			return;
		if (!coneCollected) // If cone was collected , member values are from old cone
		{
			CalculateInputArgs();
		}
		// A result of 0 leaves the state unchanged, and 5000 adopts the behaviour's active state.
		// Any other value changes nothing here.
		int Coloring = InputStatesList.CheckForNextState(mAbsSteerAngle , mTargetDistance, mCurrentSpeed,
		                                                 rigidbody.angularVelocity.y, coneCollected, transform);
		if (Coloring == 0)
		{
			if (coneCollected)
			{
			
				InputStatesList.activeBehaviour = 0; // stop any sequence
			}
			return;
		}
		if (Coloring == 5000)
		{
			assignInputIndex();
		}
	}


	
	/// <summary>
	/// Lets the behaviour advance, checks that the state is still valid, then reads each pedal
	/// curve at stateTime. Returns false when no state is active, and the caller then picks a new
	/// one.
	/// </summary>
	protected bool _GetInputIndex(AICarItem.InputParameters input)
	{
		CheckForBahiourNextState();
		if (checkCurrentState(false))
		{
			CalculateInputArgs();
			
			AIInputParams.InputStateInputParams inp = CurrentState.inputParams;
			input.brake = inp.brake.GetValue(stateTime);
			input.throttle = inp.throttle.GetValue(stateTime);
			input.handBrake = inp.handBreak.GetValue(stateTime);

			if (inp.autoSteering)
			{
				float currentAngle = mAbsSteerAngle;
				bool isThrottlePedal = true;
				// More brake than throttle counts as reversing, so the car steers by the angle to
				// the point behind it.
				if (input.brake > input.throttle)
				{
					isThrottlePedal = false;
					// Steering is the sine of the angle clamped to ±90°, so 30° gives 0.5 and any
					// angle of 90° or more gives full lock.
					input.steering = Mathf.Sign(mSteeringAngle2) * Mathf.Pow(Mathf.Abs(Mathf.Sin( Mathf.Clamp(mSteeringAngle2,-90.0f,90.0f)*Mathf.Deg2Rad)), 1.0f);
					currentAngle = mAbsSteerAngle2;
					// While the car still moves forward (velocity within 90° of facing), the
					// reverse steering is mirrored.
					if (mAbsVelocityAngle < 90.0f)
						input.steering = -input.steering;
				}
				else
				{
					input.steering = mSteeringAngleSign * Mathf.Pow(Mathf.Abs(Mathf.Sin( Mathf.Clamp(mSteeringAngle,-90.0f,90.0f)*Mathf.Deg2Rad)), 1.0f);
				}

				input.steering *= inp.steering.GetValue(stateTime);

				// Dead zone for far targets: beyond 30 m, errors under 3° going forward or under
				// 1° reversing drive straight.
				if (isThrottlePedal)
				{
					if (currentAngle < 3.0f && mTargetDistance > 30.0f)
					{
						input.steering = 0.0f;
						currentAngle = 0.0f;
					}
				}
				else
				{
					if (currentAngle < 1.0f && mTargetDistance > 30.0f)
					{
						input.steering = 0.0f;
						currentAngle = 0.0f;
					}
				}

                if (inp.autoStabilizer > 0.0f)
                {
                    // Simplifies to 1 - s * min(1, (max(speed - 180, 0) / 10 + angle) / 10). With
                    // s = 0.5, speed 100 and angle 5 this gives 0.75, and with s = 1 the pedals
                    // are cut fully at 10° of error.
                    float factor = 1.0f - inp.autoStabilizer + (inp.autoStabilizer - Mathf.Min(1.0f, ((Mathf.Max(mCurrentSpeed - stabilizerStartSpeed, 0) / 10.0f) + currentAngle) / 10.0f) * inp.autoStabilizer);
                    input.brake *= factor;
                    input.throttle *= factor;
                }
				else
				{
					// Without the stabilizer, auto steering is softened to a fifth.
					input.steering *= 0.2f;	
				}
			}
			else
				input.steering = inp.steering.GetValue(stateTime) * steeringFactor;
			
			// driverSpeed scales the pedals only when steering is nearly straight (under 0.2).
			float inaccur = driverSpeed;
			if (Mathf.Abs(input.steering) < 0.2f)
			{
				input.throttle *= inaccur;
				input.brake *= inaccur;
			}

            // Slow-down mode cuts every pedal, including the handbrake, to a fifth.
            if (mSlowDownForAwhile)
            {
                input.throttle *= 0.2f;
                input.brake *= 0.2f;
                input.handBrake *= 0.2f;
            }
			return true;
		}
		else
		{
			return false;
		}
	}

    /// <summary>
    /// Speeds below 1.3 km/h count as stuck. Each 0.5 s trigger clears the state and tries the
    /// Turn180 state, and timeStillStuck keeps counting. Triggers at about 0.5 s and 1.0 s do not
    /// respawn, but the one near 1.5 s does.
    /// </summary>
    private bool checkForStuck()
    {
        if (!firstInited)
        {
            orginalPosition = transform.position;
            return true;
        }
        // Uses the cached km/h speed, so it relies on CalculateInputArgs having run this tick.
        if (Mathf.Abs(mCurrentSpeed) < 1.3f)
        {
            timeStuck += Time.fixedDeltaTime;
            timeStillStuck += Time.fixedDeltaTime;
        }
        else
        {
            timeStuck = 0.0f;
            timeStillStuck = 0.0f;
        }
        

        if (timeStuck > 0.5)
        {
            timeStuck = 0.0f;
            InputStatesList.activeBehaviour = 0;
            inputIndex = 0;
            if (!assignStateByName("Turn180"))
            {
                coneVisibleDuration = 0.0f;
            }

            if (timeStillStuck > 1.5)
            {
                _RespawnInPosition();
            }

            return false;
        }
		// Closing speed toward the target in m/s, times 7.2 (twice 3.6), so it is compared against
		// twice the closing rate in km/h. At 36 km/h with 4 m/s of closing the limit is 28.8, so
		// the circling timer grows.
		float relativeVelocity = Vector3.Distance(lastCarPostion, OvrideDest.position) - 
			Vector3.Distance(transform.position, OvrideDest.position) ;
		relativeVelocity = relativeVelocity / Time.fixedDeltaTime;
		relativeVelocity *= 7.2f;
		lastCarPostion = transform.position;
        if (Mathf.Abs(mCurrentSpeed) > relativeVelocity)
        {
            timeRotateInPlace += Time.fixedDeltaTime;
        }
        else
        {
            timeRotateInPlace = 0.0f;
        }

        // After 3 s of moving without closing on the target, the state and behaviour are dropped
        // so a new state is picked.
        if (timeRotateInPlace > 3.0f)
        {
            timeRotateInPlace = 0.0f;
            InputStatesList.activeBehaviour = 0;
            inputIndex = 0;
            coneVisibleDuration = 0.0f;
            return false;
        }
        return true;
    }

    /// <summary>
    /// Counts time spent above 15 km/h with velocity more than 10° off the car's facing. After 1 s
    /// it clears an auto-steering state.
    /// </summary>
    private bool checkForDrift()
    {
        float sinVelocityThreshold = Mathf.Sin(10.0f * Mathf.Deg2Rad);
        if (mCurrentSpeed > 15.0f)
        {
            float sinCurrentVelocity = Mathf.Sin(Mathf.Deg2Rad * MathHelper.GetAngle(mForwardDirection, mCurrentVelocity, mUpwardDirection));
            if (Mathf.Abs(sinCurrentVelocity) > sinVelocityThreshold)
            {
                _driftingTime += Time.fixedDeltaTime;
            }
            else
            {
                _driftingTime = 0.0f;
            }
        }
        else
        {
            _driftingTime = 0.0f;
        }

        if (_driftingTime > 1.0f && CurrentState.AutoSteering)
        {
            inputIndex = 0;
            _driftingTime = 0.0f;
            return true;
        }
        return true;
    }
	
	/// <summary>
	/// Fills input from the active state, or else selects a new state and loops once more so the
	/// new state drives this same tick.
	/// </summary>
	protected void _GetInputO(AICarItem.InputParameters input)
    {
		// Steady or disabled cars hold the handbrake with every other input at zero.
		if (mSteadyInPlace || disableStates)
		{
			input.handBrake = 1.0f;
	        input.throttle = 0.0f;
	        input.brake = 0.0f;
	        input.steering = 0.0f;
			return;
		}
		bool startOver = true;
		while (startOver)
		{
			startOver = false;
			if (_GetInputIndex(input))
			{
				checkForStuck();
				LastInputValue.throttle = input.throttle;
				LastInputValue.brake = input.brake;
				LastInputValue.steering = input.steering;
				LastInputValue.handBrake = input.handBrake;
				timDeltaStack = 0.0f;
			}
			else
			{
				// Measures how long the car has had no state; the last input may be replayed for a
				// number of frames set by driverAccuracy.
				timDeltaStack += Time.fixedDeltaTime;
				driverAccuracy = 100.0f;
	            // driverAccuracy is set to 100 just above, so the limit is 0 frames. After one
	            // increment the ratio is 1, and the replay branch is skipped.
	            float maxTimDeltaStack = ((100.0f - driverAccuracy) * 0.2f);
	            if (firstInited)
	            {
	                if (timDeltaStack / Time.fixedDeltaTime <= maxTimDeltaStack)
	                {
	                    input.throttle = LastInputValue.throttle;
	                    input.brake = LastInputValue.brake;
	                    input.steering = LastInputValue.steering;
	                    input.handBrake = LastInputValue.handBrake;
	                    return;
	                }
	            }
	            else
	            {
	                // The first stateless tick records the spawn point used by _Respawn.
	                orginalPosition = transform.position;
	            }
	            firstInited = true;
				
				// These locals shadow the fields, and the steering angle passed on is signed and
				// freshly computed rather than the cached absolute one.
				Vector3 mDestinationPos = OvrideDest.position;
				Vector3 mTargetDirection = mDestinationPos - transform.position;
				float mTargetDistance = mTargetDirection.magnitude;
				float mSteeringAngle = MathHelper.GetAngle(transform.forward, mTargetDirection, transform.up);
			    
				if (!disableStates)
				{
					CalculateInputArgs();
	                
					int newIndex = InputStatesList.CheckForValidState(mSteeringAngle, mTargetDistance, mCurrentSpeed,
					                                                 rigidbody.angularVelocity.y, transform, this);
					if (newIndex != 0)
					{
						// 5000 adopts the behaviour's active state. Any other nonzero value is
						// used directly as the 1-based state index.
						if (newIndex == 5000)
						{
							assignInputIndex();
						}
						else
						{
							inputIndex = newIndex;
						}
						if (checkCurrentState(false))
						{
							startOver = true;
							continue;
						}
					}
				}

				// When no state is found, the car brakes in place with the handbrake until one
				// becomes valid.
				input.handBrake = 1.0f;
				input.throttle = 0.0f;
				input.brake = 0.0f;
				input.steering = 0.0f;
			}
		}
    }


	protected void _GetInput(AICarItem.InputParameters input)
	{
	  // While the look-at turn runs in Update, all driving input is zero so it does not fight the
	  // forced rotation.
	  if(lookAtTheCone)
	  {
		  input.steering = 0.0f;
			input.throttle = 0.0f;
			input.brake = 0.0f;
			input.handBrake = 0.0f;
			return;
	  }

      if (OvrideDest)
      {
          _GetInputO(input);
         
			// For the first second of accumulated fixed time, the state output is replaced by full
			// throttle straight ahead.
			if (initForwardTimer < 1.0f)
	         {
		         initForwardTimer += Time.fixedDeltaTime;
		         input.steering = 0.0f;
		         input.throttle = 1.0f;
		         input.brake = 0.0f;
		         input.handBrake = 0.0f;
	         }

            return;
        }

        // Without a destination, after the first init the car crawls at 0.2 throttle, with
        // steering swinging between -1 and 1 along sin(Time.time).
        if (firstInited)
        {
            input.throttle = 0.2f;
            input.brake = 0.0f;
            input.steering = Mathf.Sin(Time.time);
            input.handBrake = 0.0f;
            LastInputValue.throttle = input.throttle;
            LastInputValue.brake = input.brake;
            LastInputValue.steering = input.steering;
            LastInputValue.handBrake = input.handBrake;
            return;
        }
	}
	
	private Transform lastAITarget = null;
	private float LookAtTimer = 0.0f;
	private Vector3 LookAtVelocity = Vector3.zero;
	 public float LookAtSpeed = 0.3f;
	 public float LookAtZeroVal = 0.1f;
	/// <summary>
	/// A new destination resets the look-at timer, ends any look-at turn and captures the current
	/// velocity. While lookAtTheCone is set, the car is rotated about world up toward the cone, or
	/// turned so its rear faces it if the cone is behind.
	/// </summary>
	public override void Update() 
	{
		if(lastAITarget != OvrideDest && OvrideDest != null)
		{
			lastAITarget = OvrideDest;
            LookAtTimer = 0;
			lookAtTheCone = false;
			LookAtVelocity = rigidbody.velocity;
		}
		if (lookAtTheCone)
		{
			LookAtTimer = mathUtiles.MoveTowards(LookAtTimer, 50.0f, 10f);
            // rotationDelta caps the angle used per frame, and it grows with LookAtTimer and with
            // speed above 10 m/s.
            float rotationDelta = LookAtTimer * Time.deltaTime * Mathf.Max(1.0f, LookAtVelocity.magnitude / 10.0f) * 5;
            float rotationSpeed = LookAtSpeed * Time.deltaTime * LookAtTimer;
            Vector3 target = OvrideDest.transform.position - transform.position;
            // Spin is damped toward zero so the forced rotation is not fought by leftover angular
            // velocity.
            rigidbody.angularVelocity = Vector3.MoveTowards(rigidbody.angularVelocity, Vector3.zero, rotationSpeed);
            float angleChange = MathHelper.GetAngle(transform.forward, target, transform.up);
            float angleChangeBack = MathHelper.GetAngle(transform.forward, -target, transform.up);
            float signedAngle = Mathf.Clamp(angleChange, -rotationDelta, rotationDelta);
            float signedAngleBack = Mathf.Clamp(angleChangeBack, -rotationDelta, rotationDelta);
            float velocityAngle = Mathf.Abs(MathHelper.GetAngle(LookAtVelocity, target, transform.up));
            bool isChanged = true;
            // If the car moves more than 20° off the cone direction and faster than LookAtZeroVal
            // * 100 (10 m/s at 0.1), its speed eases toward LookAtZeroVal * 90 while keeping its
            // direction.
            if (velocityAngle > 20 && (LookAtVelocity.magnitude > LookAtZeroVal * 100))
            {
                Vector3 vel = LookAtVelocity.normalized * LookAtZeroVal * 90;
                LookAtVelocity = Vector3.MoveTowards(LookAtVelocity, vel, rotationSpeed * 10);
                rigidbody.velocity = LookAtVelocity;
            }

            // The captured velocity is reapplied every frame, so the car keeps sliding at that
            // velocity throughout the turn.
            rigidbody.velocity = LookAtVelocity;
			target.Normalize();
           
            bool LookAtWritten = true;
			// A cone within 90° of the nose is faced directly, and errors under 1° are not
			// rotated.
			if(Mathf.Abs(angleChange) < 90)
			{
                if (Mathf.Abs(angleChange) > 10)
                {
                    LookAtWritten = false;
                }
				if(Mathf.Abs(angleChange) >= 1.0f)
			      transform.rotation *= Quaternion.AngleAxis(signedAngle * rotationSpeed, Vector3.up);
			}
			else
			{
                // A cone behind the car is put directly behind, using the angle to the opposite
                // direction.
                if (Mathf.Abs(angleChangeBack) > 10)
                {
                    LookAtWritten = false;
                }

                if (Mathf.Abs(angleChangeBack) >= 1.0f)
					transform.rotation *= Quaternion.AngleAxis(signedAngleBack * rotationSpeed, Vector3.up);
			}
			if (isChanged)
			{
                // The turn ends once the remaining angle is within 10° and the spin is below
                // LookAtZeroVal.
                if (rigidbody.angularVelocity.magnitude < LookAtZeroVal && LookAtWritten)
                {
                    lookAtTheCone = false;
                }
			}
		}
	}
}
