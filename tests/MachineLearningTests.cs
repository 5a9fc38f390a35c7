using System.IO;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class MachineLearningTests : Engine
    {
        // What the "Start Trial" button of its OnGUI does with the two file fields filled in.
        class Trainer : BaseMachineLearning
        {
            public void StartTrial(string open, string save)
            {
                openFile = open;
                saveFile = save;
                racingLine = BaseRacingLine.FromJson(File.ReadAllText(openFile), gameObject);
                Time.timeScale = simulationSpeedMultiplier;
                StartCoroutine(ExecuteBaseMachineLearning());
            }
        }

        [Fact]
        public void TuningKeepsTheSectorChangeThatShortensTheLap()
        {
            BaseRacingLine track = new GameObject("track").AddComponent<BaseRacingLine>();
            for (int i = 0; i < 8; i++)
            {
                float a = i * Mathf.PI / 4f;
                track.path.Add(new RacingLineNode { position = new Vector3(50f * Mathf.Cos(a), 0f, 50f * Mathf.Sin(a)) });
            }
            track.sectors.Add(new TrackSector { gripModifier = 1f, decelerationModifier = 1f, lookAheadDistance = 0.05f });
            string open = Path.Combine(DataPath, "line.json"), save = Path.Combine(DataPath, "tuned.json");
            File.WriteAllText(open, BaseRacingLine.ToJson(track));
            Object.DestroyImmediate(track.gameObject);

            BaseCheckpointManager checkpoints = new GameObject("CheckpointManager").AddComponent<BaseCheckpointManager>();
            GameObject car = new GameObject("car");
            new GameObject("ColliderWheels").transform.parent = car.transform;
            Rigidbody body = car.AddComponent<Rigidbody>();
            Collider carCollider = car.AddComponent<BoxCollider>();
            car.AddComponent<CarControl>();
            car.AddComponent<AI4EdyVehiclePhysics>().AI = new ProRacingAI();
            Trainer trainer = new GameObject("BaseMachineLearning").AddComponent<Trainer>();
            trainer.AIRigidbody = body;
            trainer.constraints = new MachineLearningConstraints();
            trainer.stepValue = 0.1f;
            PlayerLoop.Step();

            trainer.StartTrial(open, save);
            BaseRacingLine line = trainer.GetComponent<BaseRacingLine>();
            bool wasActive = false;
            int lapFrames = 0;
            for (int frame = 0; frame < 5000 && !PlayerLoop.HasQuit; frame++)
            {
                PlayerLoop.Step();
                if (car.activeSelf && !wasActive)
                {
                    // A trial puts the car on the start line: it crosses it, and (as the absent physics would)
                    // laps faster the nearer the sector's values are to grip 1.3, deceleration 1, look-ahead 0.05.
                    checkpoints.checkpoints[0].SendMessage("OnTriggerEnter", carCollider);
                    TrackSector s = line.sectors[0];
                    lapFrames = 20 + Mathf.RoundToInt(100f * (Mathf.Abs(s.gripModifier - 1.3f) + Mathf.Abs(s.decelerationModifier - 1f) + Mathf.Abs(s.lookAheadDistance - 0.05f)));
                }
                else if (car.activeSelf && --lapFrames == 0)
                {
                    foreach (int i in new[] { 1, 2, 0 })
                        checkpoints.checkpoints[i].SendMessage("OnTriggerEnter", carCollider);
                }
                wasActive = car.activeSelf;
            }

            Assert.True(PlayerLoop.HasQuit);
            TrackSector tuned = BaseRacingLine.FromJson(File.ReadAllText(save), new GameObject()).sectors[0];
            Assert.Equal(1.3f, tuned.gripModifier, 4);
            Assert.Equal(1f, tuned.decelerationModifier, 4);
            Assert.Equal(0.05f, tuned.lookAheadDistance, 4);
            Assert.Equal(1.2f, BaseRacingLine.FromJson(File.ReadAllText(save + ".BAK"), new GameObject()).sectors[0].gripModifier, 4);
        }
    }
}
