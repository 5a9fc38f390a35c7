using UnityEngine;
using System.Collections.Generic;
using PelriVio;

// Records a car of the race for its replay: SamplePerSecond times a second the car's place and its driver's
// input go into the game session (GameSession.AddSample), which keeps them in Samples. In a replay the
// samples come back the same way and the car follows them.
public class RecordCarData : MonoBehaviour
{
    public float SamplePerSecond = 4.0f;
    public string userId;
    public int carIndex;
    public List<PlayerSample> Samples = new List<PlayerSample>();

    bool recording = true;
    float lastSampleTime = -1.0f;
    CarControl carControl;

    void Start()
    {
        carControl = GetComponent<CarControl>();
    }

    public void Stop()
    {
        recording = false;
    }

    void FixedUpdate()
    {
        GameSession session = GameSessionManager.Current;
        if (session == null)
        {
            return;
        }
        if (session.IsReplay)
        {
            followSamples();
            return;
        }
        if (!recording || !session.GameStarted || session.GameFinished || SamplePerSecond <= 0.0f)
        {
            return;
        }

        float now = Time.timeSinceLevelLoad;
        if (lastSampleTime >= 0.0f && now - lastSampleTime < 1.0f / SamplePerSecond)
        {
            return;
        }
        int userIndex = session.GetIndexOf(userId);
        if (userIndex < 0)
        {
            return;
        }
        lastSampleTime = now;

        float steering = 0.0f;
        float throttle = 0.0f;
        float brake = 0.0f;
        float handBrake = 0.0f;
        if (carControl != null)
        {
            steering = carControl.steerInput;
            throttle = carControl.motorInput;
            brake = carControl.brakeInput;
            handBrake = carControl.handbrakeInput;
        }
        session.AddSample(now, userIndex, carIndex, transform.position, transform.rotation, steering, throttle, brake, handBrake);
    }

    // In a replay: the car where the samples put it at this time, between the two samples around it.
    void followSamples()
    {
        if (Samples.Count == 0)
        {
            return;
        }
        float now = Time.timeSinceLevelLoad;
        int next = 0;
        while (next < Samples.Count && Samples[next].Time <= now)
        {
            next++;
        }

        PlayerSample sample;
        if (next == 0)
        {
            sample = Samples[0];
            transform.position = sample.Position;
            transform.rotation = sample.Rotation;
        }
        else if (next == Samples.Count)
        {
            sample = Samples[next - 1];
            transform.position = sample.Position;
            transform.rotation = sample.Rotation;
        }
        else
        {
            PlayerSample previous = Samples[next - 1];
            sample = Samples[next];
            float t = Mathf.InverseLerp(previous.Time, sample.Time, now);
            transform.position = Vector3.Lerp(previous.Position, sample.Position, t);
            transform.rotation = Quaternion.Slerp(previous.Rotation, sample.Rotation, t);
            sample = previous;
        }

        if (carControl != null)
        {
            carControl.steerInput = sample.Steering;
            carControl.motorInput = sample.Throttle;
            carControl.brakeInput = sample.Brake;
            carControl.handbrakeInput = sample.HandBreak;
        }
    }
}
