/*
 * Checks that the machine-learning trainer tunes a track sector toward the values that give the
 * shortest lap. It writes a circular eight-node racing line with one sector to a file, builds a
 * bare car, types the trainer panel's fields and taps "Start Trial". It then fakes each lap with
 * checkpoint triggers, timed so that a lap gets shorter as the sector nears grip 1.3. Once the
 * trainer quits the loop, the saved file must hold the best values and the backup must hold the
 * earlier grip.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class MachineLearningTests : Engine
    {
        [Fact]
        public void TuningKeepsTheSectorChangeThatShortensTheLap()
        {
            BaseRacingLine track = new GameObject("track").AddComponent<BaseRacingLine>();
            for (int i = 0; i < 8; i++)
            {
                // Nodes sit 45° apart on a radius-50 circle; for example i = 2 gives (0, 0, 50).
                float a = i * Mathf.PI / 4f;
                track.path.Add(new RacingLineNode { position = new Vector3(50f * Mathf.Cos(a), 0f, 50f * Mathf.Sin(a)) });
            }
            track.sectors.Add(new TrackSector { gripModifier = 1f, decelerationModifier = 1f, lookAheadDistance = 0.05f });
            string open = Path.Combine(DataPath, "line.json"), save = Path.Combine(DataPath, "tuned.json");
            File.WriteAllText(open, BaseRacingLine.ToJson(track));
            // The track object is destroyed, so the trainer can only get the line from the file.
            Object.DestroyImmediate(track.gameObject);

            GameObject car = new GameObject("car");
            new GameObject("ColliderWheels").transform.parent = car.transform;
            car.AddComponent<Rigidbody>();
            Collider carCollider = car.AddComponent<BoxCollider>();
            car.AddComponent<CarControl>();
            car.AddComponent<AI4EdyVehiclePhysics>().AI = new ProRacingAI();
            BaseMachineLearning trainer = new GameObject("BaseMachineLearning").AddComponent<BaseMachineLearning>();
            trainer.constraints = new MachineLearningConstraints();
            PlayerLoop.Step();

            // the panel's fields typed in, then "Start Trial" tapped
            foreach (string[] field in new[] { new[] { "Step Value: ", "0.1" }, new[] { "Track Information File: ", open }, new[] { "Save Changes to File: ", save } })
            {
                GUIInput.Type(field[0], field[1]);
                PlayerLoop.Step();
            }
            GUIInput.Tap("Start Trial");
            PlayerLoop.Step();
            BaseCheckpointManager checkpoints = BaseCheckpointManager.instance;
            BaseRacingLine line = trainer.GetComponent<BaseRacingLine>();
            Assert.NotNull(line);
            bool wasActive = false;
            int lapFrames = 0;
            // 5000 frames cap the run; the loop ends earlier once the trainer quits the player
            // loop.
            for (int frame = 0; frame < 5000 && !PlayerLoop.HasQuit; frame++)
            {
                PlayerLoop.Step();
                // The car turning active marks the start of a new trial.
                if (car.activeSelf && !wasActive)
                {
                    // A trial puts the car on the start line: it crosses it, and (as the absent physics would)
                    // laps faster the nearer the sector's values are to grip 1.3, deceleration 1, look-ahead 0.05.
                    checkpoints.checkpoints[0].SendMessage("OnTriggerEnter", carCollider);
                    TrackSector s = line.sectors[0];
                    // Starting values give 20 + round(100 × 0.3) = 50 frames; at grip 1.3 the lap
                    // takes 20 frames.
                    lapFrames = 20 + Mathf.RoundToInt(100f * (Mathf.Abs(s.gripModifier - 1.3f) + Mathf.Abs(s.decelerationModifier - 1f) + Mathf.Abs(s.lookAheadDistance - 0.05f)));
                }
                else if (car.activeSelf && --lapFrames == 0)
                {
                    // After the lap time the car passes checkpoints 1 and 2, then 0 again, which
                    // closes the lap.
                    foreach (int i in new[] { 1, 2, 0 })
                        checkpoints.checkpoints[i].SendMessage("OnTriggerEnter", carCollider);
                }
                wasActive = car.activeSelf;
            }

            Assert.True(PlayerLoop.HasQuit);
            TrackSector tuned = BaseRacingLine.FromJson(File.ReadAllText(save), new GameObject()).sectors[0];
            // Values are compared to four decimal places.
            Assert.Equal(1.3f, tuned.gripModifier, 4);
            Assert.Equal(1f, tuned.decelerationModifier, 4);
            Assert.Equal(0.05f, tuned.lookAheadDistance, 4);
            // The backup holds grip 1.2, one 0.1 step short of the tuned 1.3.
            Assert.Equal(1.2f, BaseRacingLine.FromJson(File.ReadAllText(save + ".BAK"), new GameObject()).sectors[0].gripModifier, 4);
        }
    }
}
