/*
 * Steers an AI car toward a target transform, turning each physics tick into throttle, brake,
 * steering and handbrake values. GetInput hands off to _GetInputO when a target is set; with no
 * target it drives a slow weave, but only after the first targeted tick has run. Init must run
 * first so the rigidbody and transform are assigned. The decision logic keeps state across ticks:
 * the last inputs, which are replayed for a number of steps set by driver accuracy; the forward or
 * reverse choice and its timer; stuck and drift timers; and the start position used for respawns.
 */
using UnityEngine;

[System.Serializable]
public class ConeProtectAI:AICarItem {
    #region vars
    protected Rigidbody rigidbody;
    protected float timeStuck;
    protected float timeRotateInPlace;
    /// <summary>
    /// Seconds spent in the current drift; reset to zero whenever the slip is below the threshold
    /// or speed is 4 or less.
    /// </summary>
    protected float _driftingTime;
    public float driftingTime{get{return _driftingTime;}}
    public Transform mOvrideDest;
    public Transform mOvrideDest2;
    
    public float vehicleSize=5f;
    public float marginOfError=1f;
    
    protected Vector3 lastCarPostion=Vector3.zero;
    protected Vector3 originPosition=Vector3.zero;
    protected Vector3 currentNodePosition=Vector3.zero;
    protected Vector3 destinationPosition=Vector3.zero;
    
    /// <summary>
    /// Seconds since the forward or reverse choice was last made; once it passes maxDirectionTime,
    /// the choice is made again.
    /// </summary>
    float directionTime=0;
    float maxDirectionTime=10f;
    
    protected Quaternion originRotation=Quaternion.identity;
    protected Quaternion currentNodeRotation=Quaternion.identity;
    
    /// <summary>
    /// True while driving forward toward the target and false while reversing; reversing swaps the
    /// pedal bands and flips steering.
    /// </summary>
    bool currentDirection=false;
    /// <summary>
    /// Position captured on the first targeted tick; it is both the reference for the fall check
    /// and where _Respawn puts the car.
    /// </summary>
    protected Vector3 orginalPosition=Vector3.zero;
    public Vector3 lastOvrideDest2Pos=Vector3.zero;
    bool firstInited=false;
    public float TimeStuck
    {
        get
        {
            return timeStuck;
        }
        set
        {
            timeStuck=value;
        }
    }
    /// <summary>
    /// True when the current target has no collider; such targets skip the cornering speed limits
    /// and may be approached in reverse.
    /// </summary>
    bool tempTarget=false;
    /// <summary>
    /// Seconds accumulated since inputs were last computed; it is cleared only at the end of a full
    /// computation, so replayed ticks keep adding to it.
    /// </summary>
    float timDeltaStack =0;
    /// <summary>
    /// Remaining seconds of forced reversing after getting stuck; it is counted down by the elapsed
    /// time of each computed tick.
    /// </summary>
    float _goBackDirection;
    #endregion
    #region utils
    public override void Draw (){
        _Draw();
    }
    public override void Init (Rigidbody r) {
        _Init(r);
    }
    public void Respawn () {
        _Respawn();
    }
    public override void GetInput (AICarItem.InputParameters input) {
        _GetInput (input);
    }
    #endregion
    #region methods
    protected void _Draw () {
        // Draws a blue editor gizmo line from the car to its current target.
        if(OvrideDest) {
            Gizmos.color = Color.blue;
            Gizmos.DrawLine(transform.position,OvrideDest.position);
        }
    }
    protected void _Init (Rigidbody r) {
        rigidbody  = r;
        transform = r.transform;
    }
    public override void RespawnAtTransform(Vector3 pos)
    {
        // Clears the stuck timer and all motion before the rigidbody is woken, so the car restarts
        // at rest and upright.
        timeStuck=0f;
        transform.position=pos;
        transform.up=Vector3.up;
        rigidbody.velocity        = Vector3.zero;
        rigidbody.angularVelocity = Vector3.zero;
        rigidbody.WakeUp();
    }
    protected void _Respawn () {
        Vector3 pos= transform.position;
        GameObject arenaCenter = GameObject.Find("AreanaCenter");

        if(arenaCenter) {
            Vector3 vectorFromCenter = pos - arenaCenter.transform.position;
            vectorFromCenter.y = 0;
            if(vectorFromCenter.magnitude > arenaCenter.transform.GetChild(0).localPosition.magnitude) {
                pos = arenaCenter.transform.position;
            }
        }
        pos.y+=respawn.respawnHeightOffset;
        timeStuck=0f;
        // The car always returns to the position recorded on the first targeted tick, with its
        // stuck timer cleared and velocities zeroed.
        transform.position=orginalPosition;
        transform.up=Vector3.up;
        rigidbody.velocity        = Vector3.zero;
        rigidbody.angularVelocity = Vector3.zero;
        rigidbody.WakeUp();
    }
    #endregion
    #region get/setters
    public override Transform OvrideDest {
        get { return mOvrideDest; }
        set {
            if (mOvrideDest != value) {
                mOvrideDest = value;
                
                tempTarget = false;
                // A target without a collider counts as a temporary waypoint.
                if(value != null)
                   tempTarget = value.collider == null;
                
                // Pushing the timer far past maxDirectionTime makes the next tick choose forward
                // or reverse again for the new target.
                directionTime = maxDirectionTime*10f;
            }
        }
    }
    public Transform OvrideDest2 {
        get { return mOvrideDest2; }
        set {
                mOvrideDest2=value;
        }
    }
    public void ResetRigid () {
        timeStuck=0f;
        rigidbody.velocity        = Vector3.zero;
        rigidbody.angularVelocity = Vector3.zero;
        rigidbody.WakeUp();
    }
    #endregion
    #region updater
    protected void _GetInputO (AICarItem.InputParameters input) {
        // Holding still or disabled: handbrake on, every other input zero.
        if(mSteadyInPlace || disableStates) {
            input.handBrake = 1;
            input.throttle = 0;
            input.brake    = 0;
            input.steering = 0;
            return;
        }
        
        timDeltaStack+= Time.fixedDeltaTime;
        driverAccuracy = Mathf.Clamp(driverAccuracy,0,100f);
        // Number of fixed steps the previous input is replayed: accuracy 100 gives 0, so every
        // tick computes fresh input; accuracy 50 gives 10, and accuracy 0 gives 20.
        float timeDelta= (100f-driverAccuracy)*0.2f;
        
        if(firstInited) {
            if(timDeltaStack/Time.fixedDeltaTime <=timeDelta) {
                input.throttle = LastInputValue.throttle;
                input.brake = LastInputValue.brake;
                input.steering = LastInputValue.steering;
                input.handBrake = LastInputValue.handBrake;
                return;
            }
        }else {
            orginalPosition = transform.position;
        }
        
        // Falling more than 100 units below the start position counts as leaving the map, so the
        // car respawns.
        if(orginalPosition.y-transform.position.y>100f) {
            _Respawn();
            return;
        }
        
        firstInited = true;
        //calculation as if we only see the cone's transform only
        Vector3 OvrideDestPos= OvrideDest.position;
        Vector3 forward      = rigidbody.velocity;
        float  speedM = forward.magnitude;

        Vector3 distanceVec = OvrideDestPos - transform.position;
        float distanceF  = distanceVec.magnitude;
        
        Vector3 transformForward= transform.forward;
        Vector3 transformUp = transform.up;

        // Signed angle in degrees from the car's facing to the target, measured about the car's up
        // axis; its sign picks the steering side.
        float angleDiff = MathHelper.GetAngle(transform.forward, distanceVec, transform.up);
        
        float angleDiffSign = Mathf.Sign(angleDiff);
        
        // Slip beyond this sine counts as a drift; a driftThreshold of 1 degree gives about 0.017.
        float counterWeight = Mathf.Sin(Mathf.Deg2Rad*traits.driftThreshold);
        float brakeAmount   = 0.5f * (1f + traits.driftBraking);
        float cntrAmount    = 0.5f * (1f + traits.driftCounterSteering);
        
        float angleDiffFabs= Mathf.Abs(angleDiff);
        float nearestTargetSpeed = 100f;
        // For collider targets, the speed cap drops to 7 when the target is more than 20 degrees
        // off, and to 5 when it is also closer than 10 units.
        if(!tempTarget) {
            if(angleDiffFabs > 20f) {
                nearestTargetSpeed = 7f;
            }
            if(distanceF<10 && angleDiffFabs> 20f) {
                nearestTargetSpeed=5f;
            }
        }
        
        if(mSlowDownForAwhile) {
            nearestTargetSpeed = 5;
        }
        
        // A driverSpeed of 1 leaves the cap unchanged, and 3 doubles it.
        nearestTargetSpeed *= 0.5f*(driverSpeed+1);
        
        //adjust for more curvieness
        float exponent = 0.5f*(1f + 1f/traits.steeringSensibility);
        
        bool sameDir = true;
        if (speedM > 1f) {
            // The test holds while the angle between facing and velocity stays under 120 degrees
            // (cos above -0.5); beyond that the car is moving backward, so its speed is treated as
            // negative.
            sameDir = 1f + Mathf.Cos(Mathf.Deg2Rad*MathHelper.GetAngle(transformForward, forward, transformUp)) > 0.5;
        }
        if (!sameDir) {
            speedM = -speedM;
        }
        

        // The direction is re-evaluated after the timer runs out, and on every tick while
        // reversing. Reverse is chosen only for a temporary target more than 45 degrees off.
        if(directionTime>maxDirectionTime || !currentDirection ) {
            if(angleDiffFabs>45f&&tempTarget)
            currentDirection =false;
            else
            currentDirection =true;
            directionTime =0f;
        }
        //force move backward when stuck to avoid shooting up in the air
        if(_goBackDirection>0) {
            currentDirection=false;
            _goBackDirection-=timDeltaStack;
        }
        if(slowdownWall) {
            nearestTargetSpeed =5;
        }
        directionTime+= timDeltaStack;
        
        float ns5= 0.9f*nearestTargetSpeed;
        float ns6= 1.05f* nearestTargetSpeed;
        float ns7= 1.1f * nearestTargetSpeed;
        // With a cap of 10: below 9 full throttle; throttle fades to 0 between 9 and 10.5 (0.5 at
        // 9.75); brake rises to 1 between 10.5 and 11; above 11 full brake.
        if(currentDirection) {
            if(speedM<ns5) {
                input.throttle = 1f;
                input.brake=0;
            }else if(ns5<= speedM && speedM <ns6) {
                input.throttle = Mathf.Lerp(1f,0,Mathf.InverseLerp(ns5,ns6,speedM));
                input.brake = 0;
            }else if(ns6<= speedM && speedM <ns7) {
                input.throttle = 0;
                input.brake = Mathf.Lerp(0f,1f,Mathf.InverseLerp(ns6,ns7,speedM));
            }else {
                input.throttle = 0;
                input.brake = 1f;
            }
        }else {
            if(speedM<ns5) {
                input.throttle = 0f;
                input.brake=1;
            }else if(ns5<= speedM && speedM <ns6) {
                input.brake = Mathf.Lerp(1f,0,Mathf.InverseLerp(ns5,ns6,speedM));
                input.throttle = 0;
            }else if(ns6<= speedM && speedM <ns7) {
                input.brake = 0;
                input.throttle = Mathf.Lerp(0f,1f,Mathf.InverseLerp(ns6,ns7,speedM));
            }else {
                input.throttle=1f;
                input.brake  =0;
            }
            angleDiffSign = -angleDiffSign;
            input.throttle*=0.2f;
            input.brake  *=0.2f;
        }
        
        
        // Steering strength is |sin(angle)| raised to the exponent: with exponent 1, 30 degrees
        // gives 0.5 and 90 degrees gives 1.
        input.steering = angleDiffSign * Mathf.Pow(Mathf.Abs(Mathf.Sin(angleDiff*Mathf.Deg2Rad)), exponent);
        
        //drift calculations
        input.handBrake = 0f;
        
        // Close and nearly aligned, or a collider target more than 90 degrees behind: full right
        // lock with the handbrake on, whatever the angle's sign.
        if (distanceF < 10f && angleDiffFabs < 10f||
            angleDiffFabs>90f && !tempTarget) {
        	input.steering = 1;
            input.handBrake = 1f;
        }
        
        // Only forward speed above 4 is checked for drifting. With driftBraking 1 and 30 degrees
        // of slip, direction is 0.5, so throttle is capped at 0.25, brake is at least 0.25, and
        // steering gains 0.5 of countersteer.
        if (speedM > 4f) {
            float deltaSine = Mathf.Sin(Mathf.Deg2Rad*MathHelper.GetAngle(transformForward, forward, transformUp));
            if (Mathf.Abs(deltaSine) > counterWeight) {
                float direction = brakeAmount * deltaSine;
                input.throttle = Mathf.Min(input.throttle, 0.5f*Mathf.Abs(1f - direction));
                input.brake    = Mathf.Max(input.brake   , 0.5f*Mathf.Abs(direction));
                input.steering += cntrAmount * deltaSine;
                _driftingTime+=Time.fixedDeltaTime;
            }
            else {
                _driftingTime=0f;
            }
        }
        else {
            _driftingTime=0f;
        }

        // maxRespawnSpeed is divided by 3.6 to compare it in the same units as the rigidbody
        // speed.
        if (Mathf.Abs(speedM) < respawn.maxRespawnSpeed / 3.6f) {
            timeStuck += Time.fixedDeltaTime;
        }
        else {
            timeStuck = 0f;
        }
        
        // After half the respawn time, a forward-driving car backs up for 2 minus its speed over
        // 10, with that term capped at 1; a car already reversing is respawned and braked.
        if (timeStuck > respawn.timeStuckTillRespawn*0.5f) {
            if(currentDirection) {
                timeStuck=0f;
                _goBackDirection = 2f - Mathf.Min(1f,speedM/10f);
            }else {
                _Respawn();
                input.throttle = 0f;
                input.brake = 1f;
                input.steering= 0f;
            }
        }
        
        // Yaw spin above 1 radian per second cancels steering so the car does not spin further.
        if( Mathf.Abs(rigidbody.angularVelocity.y) > 1f ) {
            input.steering = 0f;
        }
        // These values are what later ticks replay while within the accuracy delay.
        LastInputValue.throttle = input.throttle;
        LastInputValue.brake    = input.brake;
        LastInputValue.steering = input.steering;
        LastInputValue.handBrake= input.handBrake;
        timDeltaStack =0;
    }
    protected void _GetInput (AICarItem.InputParameters input) {
        if(OvrideDest) {
            _GetInputO (input);
        }else {
            // With no target, and only after a targeted tick has run, the car creeps at 0.2
            // throttle while steering follows a sine wave over time.
            if(firstInited) {
                input.throttle = 0.2f;
                input.brake = 0;
                input.steering = Mathf.Sin(Time.time);
                input.handBrake = 0;
                LastInputValue.throttle = input.throttle;
                LastInputValue.brake    = input.brake;
                LastInputValue.steering = input.steering;
                LastInputValue.handBrake= input.handBrake;
            }
        }
    }
    #endregion

}
