using UnityEngine;
using LorleMex;

// The AI of a car driven by Edy's Vehicle Physics: the driver (AI) is picked from the race's logic
// when the car is made, and its steering, throttle, brake and hand brake go to the car's CarControl.
public class AI4EdyVehiclePhysics : CarAI
{
    public static class DragAppllayType
    {
        public const int BURNOUTS_GRIP = 1;
    }

    public AICarItem AI;

    // How a drag race is driven; the drag driver starts its launch with it.
    public int DrageRaceMode;

    CarControl car;

    public override AICarItem GetAI()
    {
        return AI;
    }

    void Awake()
    {
        car = GetComponent<CarControl>();
        if (AI != null)
        {
            return;
        }
        GameLogic logic = GameLogic.FirstXCones;
        if (GameSessionManager.Current != null && GameSessionManager.Current.Property != null)
        {
            logic = GameSessionManager.Current.Property.ToLastVersion().Logic;
        }
        if (logic == GameLogic.DragRace)
        {
            AI = new DragRaceAI();
        }
        else if (logic == GameLogic.GuardedCones)
        {
            AI = new ConeProtectAI();
        }
        else
        {
            AI = new ConeCollectingAI();
        }
    }

    protected override void Update()
    {
        if (AI != null && AI.RaceMode == 0)
        {
            AI.RaceMode = DrageRaceMode;
        }
        base.Update();
    }

    protected override void ApplyInput(AICarItem.InputParameters input)
    {
        if (car == null)
        {
            return;
        }
        car.steerInput = input.steering;
        car.motorInput = input.throttle;
        car.brakeInput = input.brake;
        car.handbrakeInput = input.handBrake;
    }
}
