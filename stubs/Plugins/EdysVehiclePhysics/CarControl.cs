// Stand-in of Edy's Vehicle Physics CarControl (with the game's additions): holds the car's inputs and settings; no simulation.
using System;
using UnityEngine;

public enum CarType
{
    FrontWheelDrive,
    RearWheelDrive
}

[Serializable]
public class CarFrictionCurve
{
    public float grip = 2000.0f;
    public float gripRange = 10.0f;
    public float drift = 1500.0f;
    public float driftSlope = 0.0f;
}

public class CarControl : MonoBehaviour
{
    public CarWheel WheelFL;
    public CarWheel WheelFR;
    public CarWheel WheelRL;
    public CarWheel WheelRR;

    public CarType carType = CarType.RearWheelDrive;
    public float motorMax = 1.0f;
    public float motorPerformancePeak = 5.0f;
    public float brakeForceFactor = 1.0f;
    public float airDrag = 3 * 2.2f;
    public float rollingFrictionSlip = 0.075f;
    public CarFrictionCurve ForwardWheelFriction = new CarFrictionCurve();
    public CarFrictionCurve SidewaysWheelFriction = new CarFrictionCurve();
    public float frontSidewaysGrip = 1.0f;
    public float rearSidewaysGrip = 1.0f;
    public float sidewaysDriftFriction = 1.0f;
    public bool enableStability;
    public float stableValue;
    public bool doBurnout;

    // The values motorMax and airDrag had when the car woke up.
    public float originalMotorMax;
    public float originalAirDrag;

    // No physics here: the car is taken to rest on its wheels.
    public bool isOnGround = true;

    public float steerInput;
    public int gearInput = 1;
    public bool flagOut;
    public float _motorInput;
    public float _brakeInput;
    public float _handbrakeInput;

    // While blocked, an input keeps its value and ignores what is written to it.
    public bool blockMotorInput;
    public bool blockBrakeInput;
    public bool blockHandbrakeInput;

    public float motorInput
    {
        get { return _motorInput; }
        set
        {
            if (!blockMotorInput)
            {
                _motorInput = value;
            }
        }
    }

    public float brakeInput
    {
        get { return _brakeInput; }
        set
        {
            if (!blockBrakeInput)
            {
                _brakeInput = value;
            }
        }
    }

    public float handbrakeInput
    {
        get { return _handbrakeInput; }
        set
        {
            if (!blockHandbrakeInput)
            {
                _handbrakeInput = value;
            }
        }
    }

    void Awake()
    {
        originalMotorMax = motorMax;
        originalAirDrag = airDrag;
    }
}
