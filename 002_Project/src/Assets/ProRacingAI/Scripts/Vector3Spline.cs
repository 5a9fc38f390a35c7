/*
 * Builds and evaluates Catmull-Rom splines through 3D points, using one shared instance made on
 * first use. GenerateControlPoints pads the path with extra points at the ends, which Interpolate
 * needs so that every segment has four control points. GetDistance measures a stretch of the curve
 * by sampling Interpolate along t.
 */
using UnityEngine;

public class Vector3Spline : AbstractSpline<Vector3> 
{
	#region SINGLETON

	public static Vector3Spline instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new Vector3Spline();
			}
			return _instance;
		}
	}
	private static Vector3Spline _instance = null;
	private Vector3Spline() {}

	#endregion

	#region PUBLIC

	public override Vector3[] GenerateControlPoints(Vector3[] path, bool closedPath)
	{
		Vector3[] controlPoints;

		int pathLength = path.Length;
		if (closedPath)
		{
			// Wrapped ends close the loop: path A,B,C gives C,A,B,C,A,B, so the segments are A-B,
			// B-C and C-A.
			controlPoints = new Vector3[pathLength + 3];
			for (int i = 0; i < pathLength; ++i)
			{
				controlPoints[i + 1] = path[i];
			}
			controlPoints[0] = controlPoints[pathLength];
			controlPoints[pathLength + 1] = controlPoints[1];
			controlPoints[pathLength + 2] = controlPoints[2];
		}
		else
		{
			controlPoints = new Vector3[pathLength + 2];
			for (int i = 0; i < pathLength; ++i)
			{
				controlPoints[i + 1] = path[i];
			}
			// Mirrored end points make the curve start and end exactly on the first and last path
			// points.
			controlPoints[0] = 2.0f * controlPoints[1] - controlPoints[2];
			controlPoints[pathLength + 1] = 2.0f * controlPoints[pathLength] - controlPoints[pathLength - 1];
		}

		return controlPoints;
	}

	public override float GetDistance(Vector3[] controlPoints, bool closedPath, float t1, float t2, int subdivisions)
	{
		if (subdivisions <= 0)
		{
			return Vector3.Distance(Interpolate(controlPoints, closedPath, t1), Interpolate(controlPoints, closedPath, t2));
		}

		float step = (t2 - t1) / subdivisions;
		float distance = 0.0f;
		int i = 0;

		// Sums straight chords between samples, so the length comes out slightly under the
		// curve's.
		while (t1 < t2 && i < subdivisions)
		{
			distance += Vector3.Distance(Interpolate(controlPoints, closedPath, t1), Interpolate(controlPoints, closedPath, t1 + step));
			t1 += step;
			++i;
		}

		return distance;
	}

	public override Vector3 Interpolate(Vector3[] controlPoints, bool closedPath, float t)
	{
		if (closedPath)
		{
			if (t > 1.0f || t < 0.0f)
			{
				t -= Mathf.Floor(t);
			}
		}

		int segmentCount = controlPoints.Length - 3;

		// A t of 1 would give index segmentCount, so it stays on the last segment at local t 1.
		// With 3 segments, t 0.5 gives index 1 and local t 0.5.
		int index = Mathf.Min(Mathf.FloorToInt(t * segmentCount), segmentCount - 1);
		index = Mathf.Clamp(index, 0, segmentCount - 1);

		float tempT = t * segmentCount - index;
		float tempT2 = tempT * tempT;
		float tempT3 = tempT2 * tempT;

		Vector3 p0 = controlPoints[index];
		Vector3 p1 = controlPoints[index + 1];
		Vector3 p2 = controlPoints[index + 2];
		Vector3 p3 = controlPoints[index + 3];

		return 0.5f * (((-p0 + 3.0f * p1 - 3.0f * p2 + p3) * (tempT3)) + ((2.0f * p0 - 5.0f * p1 + 4.0f * p2 - p3) * tempT2) + ((-p0 + p2) * tempT) + 2.0f * p1);
	}

	#endregion
}
