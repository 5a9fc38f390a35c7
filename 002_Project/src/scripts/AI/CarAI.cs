using UnityEngine;

// The AI component of a car. Every physics step, while applyInput is on, it asks the car's driver
// (GetAI) for steering, throttle, brake and hand brake and hands them to the car (ApplyInput);
// the component for a given vehicle kind says which driver runs and how the input reaches the car.
public class CarAI : MonoBehaviour
{
    public bool applyInput = true;

    protected AICarItem.InputParameters aiInput = new AICarItem.InputParameters();

    public virtual AICarItem GetAI()
    {
        return null;
    }

    protected virtual void ApplyInput(AICarItem.InputParameters input)
    {
    }

    protected virtual void Start()
    {
        AICarItem ai = GetAI();
        if (ai != null && rigidbody)
        {
            ai.Init(rigidbody);
        }
    }

    protected virtual void Update()
    {
        AICarItem ai = GetAI();
        if (applyInput && ai != null && ai.transform)
        {
            ai.Update();
        }
    }

    protected virtual void FixedUpdate()
    {
        if (!applyInput)
        {
            return;
        }
        AICarItem ai = GetAI();
        if (ai == null || !ai.transform)
        {
            return;
        }
        ai.GetInput(aiInput);
        ApplyInput(aiInput);
    }

    protected virtual void OnDrawGizmos()
    {
        AICarItem ai = GetAI();
        if (ai != null && ai.transform)
        {
            ai.Draw();
        }
    }
}
