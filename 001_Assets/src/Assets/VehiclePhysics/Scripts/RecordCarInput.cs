/*
 * Records the car's control input on each physics step into a data asset created at runtime and
 * plays it back in a loop. While reading, the AI component is disabled, or the scene's GUI relay
 * if there is no AI, so it does not overwrite the replayed input. FixedUpdate advances one
 * recorded sample per physics step. Update blends between the current and next sample according to
 * the time elapsed since that step.
 */
using UnityEngine;

public class RecordCarInput : MonoBehaviour
{

    public CarInputRecordedData CarInputDatas;
    public bool writing = false;
    public bool reading = false;

    public int readIndex;

    private CarControl m_CarControl;
    private RelayGUIInput m_CarRelay;
    private AI4EdyVehiclePhysics m_CarAI;

    private float lastUpdateTime;
    // Use this for initialization
    void Start()
    {
        m_CarControl = GetComponent<CarControl>();
        m_CarAI = GetComponent<AI4EdyVehiclePhysics>();
        m_CarRelay = FindObjectOfType(typeof(RelayGUIInput)) as RelayGUIInput;

        // A fresh instance is created on Start, which replaces any data assigned in the inspector.
        CarInputDatas = (CarInputRecordedData)ScriptableObject.CreateInstance(typeof(CarInputRecordedData));
    }

    void FixedUpdate()
    {
        if (m_CarAI != null)
        {
            m_CarAI.enabled = !reading;
        }
        else
        {
            m_CarRelay.enabled = !reading;
        }
        if (writing)
        {
            CarInputDatas.Add(m_CarControl);
        }
        else if (reading && CarInputDatas.Count > 0)
        {
            readIndex++;
            lastUpdateTime = Time.time;
            // The modulo makes playback loop; for example, with 10 samples, index 12 replays
            // sample 2.
            int _iReadIndex = readIndex % CarInputDatas.Count;
            CarInputDatas[_iReadIndex].applyInput(m_CarControl, false);

        }
    }
    void Update()
    {
        if (m_CarAI != null)
        {
            m_CarAI.enabled = !reading;
        }
        else
        {
            m_CarRelay.enabled = !reading;
        }

        if (reading && CarInputDatas.Count > 0)
        {
            int _iReadIndex = readIndex % CarInputDatas.Count;
            if (_iReadIndex < CarInputDatas.Count - 1)
            {
                // This is the fraction of a fixed step since the last advance; for example, 0.01 s
                // later with a 0.02 s step gives 0.5.
                float alpha = (Time.time - lastUpdateTime) / (Time.fixedDeltaTime);
                CarInputDatas[_iReadIndex].BlendInput(m_CarControl, CarInputDatas[_iReadIndex + 1], alpha);
            }
            else
            {
                // The last sample has no successor to blend toward, so it is applied directly.
                CarInputDatas[_iReadIndex].applyInput(m_CarControl, true);
            }
        }
    }

    void OnGUI()
    {

    }
}
