/*
 * Checks how four AI drivers (drag race, cone collecting, cone protecting and racing line) turn
 * the scene into CarControl inputs. Each test builds a car with Car, gives the driver its target,
 * advances the player loop with PlayerLoop.Run or Step, and then reads the motor, brake, handbrake
 * and steer inputs. Between steps a test changes the car's velocity or the target's position,
 * which moves the driver into its next case.
 */
using AIInputParams;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class AIDriverTests : Engine
    {
        // A car as the game builds it: rigidbody, Edy's CarControl and the AI component, driven by the given driver.
        static CarControl Car(AICarItem driver, Vector3 velocity)
        {
            GameObject go = new GameObject("car");
            go.AddComponent<Rigidbody>().velocity = velocity;
            CarControl control = go.AddComponent<CarControl>();
            // The driver is handed to the AI component before any frame runs, so the first loop
            // step already uses it.
            go.AddComponent<AI4EdyVehiclePhysics>().AI = driver;
            return control;
        }

        /// <summary>
        /// A bare transform on the ground plane (y = 0) that serves as a target position; it has no
        /// collider unless a test adds one.
        /// </summary>
        static Transform Cone(float x, float z)
        {
            Transform cone = new GameObject("cone").transform;
            cone.position = new Vector3(x, 0f, z);
            return cone;
        }

        [Fact]
        public void DragRaceLaunchesToItsShiftSpeedThenHoldsTheHandbrakeAfterItsCones()
        {
            // With these settings the test expects full throttle at a forward speed of 10 and none
            // at 20.
            DragRaceAI drag = new DragRaceAI { DragShiftAccurecy = 20f, DragLaunch = 0f };
            CarControl car = Car(drag, new Vector3(0f, 0f, 10f));
            car.GetComponent<AI4EdyVehiclePhysics>().DrageRaceMode = AI4EdyVehiclePhysics.DragAppllayType.BURNOUTS_GRIP;

            // Two frames run before the first check, so RaceMode 1 and the launch inputs are read
            // after the driver has updated.
            PlayerLoop.Run(2);
            Assert.Equal(1, drag.RaceMode);
            Assert.Equal(new[] { 1f, 0f, 0f }, new[] { car.motorInput, car.brakeInput, car.handbrakeInput });

            // Raising the forward speed from 10 to 20 is what makes the driver lift off the
            // throttle in the next step.
            car.rigidbody.velocity = new Vector3(0f, 0f, 20f);
            PlayerLoop.Step();
            Assert.Equal(0f, car.motorInput);

            // Two collected cones move the race on to mode 2, where the throttle is off and the
            // handbrake is on.
            drag.ConeColleted();
            drag.ConeColleted();
            PlayerLoop.Step();
            Assert.Equal(2, drag.RaceMode);
            Assert.Equal(new[] { 0f, 1f }, new[] { car.motorInput, car.handbrakeInput });
        }

        [Fact]
        public void ConeCollectingDrivesOffStraightThenSteersTowardsTheCone()
        {
            ConeCollectingAI chaser = new ConeCollectingAI();
            InputState chase = new InputState { name = "Chase" };
            chase.inputParams.throttle = new InputStateValue(1f);
            chase.inputParams.steering = new InputStateValue(1f);
            chaser.InputStatesList.States.Add(chase);
            chaser.OvrideDest = Cone(-10f, 10f);
            CarControl car = Car(chaser, new Vector3(0f, 0f, 10f));

            // After 30 frames the car still drives straight at full throttle, although the Chase
            // state asks for full steering.
            PlayerLoop.Run(30);
            Assert.Equal(new[] { 0f, 1f }, new[] { car.steerInput, car.motorInput });

            PlayerLoop.Run(30);
            // The cone at (-10, 10), seen from the car at the origin facing +z, lies 45 degrees to
            // the left, so the expected steer is -0.2 × sin 45°, about -0.1414, to four decimal
            // places.
            Assert.Equal(-0.2f * Mathf.Sin(45f * Mathf.Deg2Rad), car.steerInput, 4);
            Assert.Equal(1f, car.motorInput);
        }

        [Fact]
        public void ConeProtectHeadsForTheConeAndCirclesItWhenClose()
        {
            ConeProtectAI guard = new ConeProtectAI();
            Transform cone = Cone(10f, 10f);
            // This cone gets a BoxCollider, unlike the chaser test's cone.
            cone.gameObject.AddComponent<BoxCollider>();
            guard.OvrideDest = cone;
            CarControl car = Car(guard, Vector3.zero);

            PlayerLoop.Run(2);
            // The cone at (10, 10) is 45 degrees to the right of the car at the origin, so sin
            // 45°, about 0.7071, is expected.
            Assert.Equal(Mathf.Sin(45f * Mathf.Deg2Rad), car.steerInput, 4);
            Assert.Equal(new[] { 1f, 0f }, new[] { car.motorInput, car.handbrakeInput });

            // Moving the cone close ahead to (0.5, 0, 5) switches the driver to circling it, with
            // full right steer and the handbrake on.
            cone.position = new Vector3(0.5f, 0f, 5f);
            PlayerLoop.Step();
            Assert.Equal(new[] { 1f, 1f }, new[] { car.steerInput, car.handbrakeInput });
        }

        [Fact]
        public void ProRacingFollowsTheRacingLineIntoALeftBend()
        {
            BaseRacingLine line = new GameObject("line").AddComponent<BaseRacingLine>();
            for (int i = 0; i < 12; i++)
            {
                // Twelve nodes 30 degrees apart on a circle of radius 50 around the origin,
                // running counter-clockwise seen from above: node 0 is at (50, 0, 0) and node 3 at
                // (0, 0, 50).
                float a = i * Mathf.PI / 6f;
                line.path.Add(new RacingLineNode { position = new Vector3(50f * Mathf.Cos(a), 0f, 50f * Mathf.Sin(a)) });
            }
            line.sectors.Add(new TrackSector());
            line.UpdateControlPoints();
            ProRacingAI racer = new ProRacingAI();
            CarControl car = Car(racer, Vector3.zero);
            // The car starts on node 0 facing +z, the line's direction there, so the bend ahead
            // turns left and the steer is negative.
            car.transform.position = new Vector3(50f, 0f, 0f);

            PlayerLoop.Run(2);
            Assert.InRange(car.steerInput, -0.2f, -0.1f);
            Assert.Equal(new[] { 1f, 0f }, new[] { car.motorInput, car.brakeInput });
            Assert.False(racer.isOutOfTrack);

            // At a speed of 40 into the bend the driver brakes fully, cuts the throttle and steers
            // fully left.
            car.rigidbody.velocity = new Vector3(0f, 0f, 40f);
            PlayerLoop.Step();
            Assert.Equal(new[] { -1f, 0f, 1f }, new[] { car.steerInput, car.motorInput, car.brakeInput });
        }
    }
}
