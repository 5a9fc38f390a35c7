using UnityEngine;
using System;
using System.Collections.Generic;

// The driver of an AI car: a car component (CarAI) asks it every physics step for the
// steering, throttle, brake and hand brake to apply (GetInput). The drivers (ConeCollectingAI,
// ConeProtectAI, DragRaceAI, ProRacingAI) fill in the input; the settings they share are here.
[Serializable]
public class AICarItem
{
    [Serializable]
    public class InputParameters
    {
        public float steering;
        public float throttle;
        public float brake;
        public float handBrake;

        public override string ToString()
        {
            return string.Format("[steering : {0} throttle : {1} brake : {2} handBrake : {3}]",
                                 steering.ToString("0.00"), throttle.ToString("0.00"), brake.ToString("0.00"), handBrake.ToString("0.00"));
        }
    }

    // When and how the car is put back on the road. Speeds in km/h, times in seconds, height in metres.
    [Serializable]
    public class RespawnSettings
    {
        public bool respawnOutOfLimits = true;
        public bool respawnOnStuck = true;
        public bool respawnOnWrongWay = true;
        public float respawnHeightOffset = 1.0f;
        public float maxRespawnSpeed = 5.0f;
        public float timeStuckTillRespawn = 5.0f;
        public float timeWrongWayTillRespawn = 5.0f;
        public bool allowShortcuts = false;
    }

    #region vars
    public Transform transform;

    public RespawnSettings respawn = new RespawnSettings();
    public DriverTraits traits = new DriverTraits();

    // Drag race: 0 not racing, 1 launch, 2 stop.
    public int RaceMode = 0;
    public float DragShiftAccurecy = 100.0f;
    public float DragLaunch = 100.0f;

    // 0..100: the lower, the longer the driver keeps its last input before thinking again.
    public float driverAccuracy = 100.0f;
    // Scales throttle and brake while driving straight (1 = as the state says).
    public float driverSpeed = 1.0f;

    public bool mSteadyInPlace = false;
    public bool mSlowDownForAwhile = false;
    public bool disableStates = false;
    public bool slowdownWall = false;
    public bool lookAtTheCone = false;
    public float coneVisibleDuration = 0.0f;

    public AIInputParams.InputStates InputStatesList = new AIInputParams.InputStates();
    public List<AIInputParams.AIDriverBehaviour> AIDriversList = new List<AIInputParams.AIDriverBehaviour>();

    [NonSerialized]
    public AIInputParams.InputState CurrentState;
    public InputParameters LastInputValue = new InputParameters();

    string mCurrentAIDriverName = string.Empty;
    Transform mOvrideDest;
    int mInputIndex;
    #endregion

    #region driver
    // The driver category of the car; when the car has a behaviour for that driver, the car drives with its states.
    public string CurrentAIDriverName
    {
        get { return mCurrentAIDriverName; }
        set
        {
            mCurrentAIDriverName = value;
            if (AIDriversList == null)
            {
                return;
            }
            foreach (AIInputParams.AIDriverBehaviour driver in AIDriversList)
            {
                if (driver != null && driver.name == value && driver.InputStatesList != null)
                {
                    InputStatesList = driver.InputStatesList;
                    CurrentState = null;
                    inputIndex = 0;
                    return;
                }
            }
        }
    }
    #endregion

    #region virtual
    public virtual void Init(Rigidbody r)
    {
        transform = r.transform;
    }

    public virtual void GetInput(InputParameters input)
    {
        input.steering = 0.0f;
        input.throttle = 0.0f;
        input.brake = 0.0f;
        input.handBrake = 0.0f;
    }

    public virtual void Update()
    {
    }

    public virtual void Draw()
    {
    }

    public virtual void ConeColleted()
    {
    }

    public virtual void Respawn()
    {
        if (transform)
        {
            RespawnAtTransform(transform.position + Vector3.up * respawn.respawnHeightOffset);
        }
    }

    public virtual void RespawnAtTransform(Vector3 pos)
    {
        transform.position = pos;
        transform.up = Vector3.up;
    }

    public virtual Transform OvrideDest
    {
        get { return mOvrideDest; }
        set { mOvrideDest = value; }
    }

    public virtual int inputIndex
    {
        get { return mInputIndex; }
        set { mInputIndex = value; }
    }

    public virtual bool assignInputIndex()
    {
        return false;
    }

    public virtual float stateTime
    {
        get { return 0.0f; }
    }

    public virtual float stateAngle
    {
        get { return 0.0f; }
    }

    public virtual Vector3 statePosition
    {
        get { return Vector3.zero; }
    }

    public virtual Quaternion stateRotation
    {
        get { return Quaternion.identity; }
    }

    public virtual void showEnterParams()
    {
    }

    public virtual string GetAIStatues()
    {
        return string.Empty;
    }
    #endregion

    #region utils
    protected static UnityEngine.Object[] FindObjectsOfType(Type type)
    {
        return UnityEngine.Object.FindObjectsOfType(type);
    }
    #endregion
}
