/*
 * Checks the spline helpers against hand-worked values: a float spline on an open path and on a
 * closed loop, an integer spline, and angle interpolation that wraps across 360. Each case first
 * builds control points with GenerateControlPoints and then reads them with Interpolate or
 * GetDistance, passing the same closed flag both times.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
    public class SplineTests : Engine
    {
        [Fact]
        public void SplinesInterpolateThroughAnOpenAndAClosedPath()
        {
            FloatSpline floats = FloatSpline.instance;
            float[] open = floats.GenerateControlPoints(new[] { 0f, 1f, 2f, 3f }, false);
            // The four points are one apart, so half way along the open path (t = 0.5) lands at
            // 1.5, and t = 1 ends on the last point, 3.
            Assert.Equal(1.5f, floats.Interpolate(open, false, 0.5f), 4);
            Assert.Equal(3f, floats.Interpolate(open, false, 1f), 4);
            // The distance over the whole open path is the 3 units from 0 to 3.
            Assert.Equal(3f, floats.GetDistance(open, false, 0f, 1f), 3);

            float[] closed = floats.GenerateControlPoints(new[] { 0f, 4f, 0f, -4f }, true);
            // On the closed loop each of the four points takes a quarter of t, so t = 0.25 reaches
            // the second point, 4.
            Assert.Equal(4f, floats.Interpolate(closed, true, 0.25f), 4);
            // A closed path wraps, so t = 1.25 gives the same value as t = 0.25.
            Assert.Equal(floats.Interpolate(closed, true, 0.25f), floats.Interpolate(closed, true, 1.25f), 4);

            IntSpline ints = IntSpline.instance;
            // 0.12 of the way from 0 to 30 is 3.6, and the expected 4 shows the result is rounded
            // rather than truncated.
            Assert.Equal(4, ints.Interpolate(ints.GenerateControlPoints(new[] { 0, 10, 20, 30 }, false), false, 0.12f));

            // Angles blend the short way round between neighbours, across 360 as well.
            AngularInterpolation angles = AngularInterpolation.instance;
            float[] turn = angles.GenerateControlPoints(new[] { 350f, 10f }, false);
            // From 350 to 10 the short way is 20 degrees, so a quarter of it gives 355.
            Assert.Equal(355f, angles.Interpolate(turn, false, 0.25f), 3);
            // DeltaAngle is used because the result may come back as either 0 or 360.
            Assert.Equal(0f, Mathf.DeltaAngle(0f, angles.Interpolate(turn, false, 0.5f)), 3);
            Assert.Equal(0f, Mathf.DeltaAngle(10f, angles.Interpolate(turn, false, 1f)), 3);
            float[] round = angles.GenerateControlPoints(new[] { 0f, 90f, 180f, 270f }, true);
            // At t = 0.875 the loop is half way from 270 back round to 0, which is 315.
            Assert.Equal(315f, angles.Interpolate(round, true, 0.875f), 3);
        }
    }
}
