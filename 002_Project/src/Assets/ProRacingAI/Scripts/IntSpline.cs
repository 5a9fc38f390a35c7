/*
 * Evaluates the same uniform Catmull-Rom spline over integer values and rounds each interpolated
 * result to a whole number. GenerateControlPoints pads the integer path first. Interpolate and
 * GetDistance then read that padded array with the same closedPath flag, and work in float before
 * rounding.
 */
using UnityEngine;

public class IntSpline : AbstractSpline<int> 
{
	#region SINGLETON

	public static IntSpline instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new IntSpline();
			}
			return _instance;
		}
	}
	private static IntSpline _instance = null;
	private IntSpline() {}

	#endregion

	#region PUBLIC

	public override int[] GenerateControlPoints(int[] path, bool closedPath)
	{
		int[] controlPoints;

		int pathLength = path.Length;
		if (closedPath)
		{
			controlPoints = new int[pathLength + 3];
			for (int i = 0; i < pathLength; ++i)
			{
				controlPoints[i + 1] = path[i];
			}
			// Slot 0 copies the last path point and the two tail slots copy the first two, so the
			// segment count Interpolate derives equals path.Length.
			controlPoints[0] = controlPoints[pathLength];
			controlPoints[pathLength + 1] = controlPoints[1];
			controlPoints[pathLength + 2] = controlPoints[2];
		}
		else
		{
			controlPoints = new int[pathLength + 2];
			for (int i = 0; i < pathLength; ++i)
			{
				controlPoints[i + 1] = path[i];
			}
			// Integer reflection at each end: path [2,5] becomes [-1,2,5,8], which is one segment.
			controlPoints[0] = 2 * controlPoints[1] - controlPoints[2];
			controlPoints[pathLength + 1] = 2 * controlPoints[pathLength] - controlPoints[pathLength - 1];
		}

		return controlPoints;
	}

	public override float GetDistance(int[] controlPoints, bool closedPath, float t1, float t2, int subdivisions)
	{
		if (subdivisions <= 0)
		{
			return Mathf.Abs(Interpolate(controlPoints, closedPath, t1) - Interpolate(controlPoints, closedPath, t2));
		}

		float step = (t2 - t1) / subdivisions;
		float distance = 0.0f;
		int i = 0;

		while (t1 < t2 && i < subdivisions)
		{
			// Each difference is between already rounded Interpolate results, so the total is a
			// sum of whole-number changes.
			distance += Mathf.Abs(Interpolate(controlPoints, closedPath, t1) - Interpolate(controlPoints, closedPath, t1 + step));
			t1 += step;
			++i;
		}

		return distance;
	}

	public override int Interpolate(int[] controlPoints, bool closedPath, float t)
	{
		if (closedPath)
		{
			if (t > 1.0f || t < 0.0f)
			{
				// Only closed paths wrap t to its fractional part, so -0.25 becomes 0.75.
				t -= Mathf.Floor(t);
			}
		}

		int segmentCount = controlPoints.Length - 3;

		int index = Mathf.Min(Mathf.FloorToInt(t * segmentCount), segmentCount - 1);
		index = Mathf.Clamp(index, 0, segmentCount - 1);

		float tempT = t * segmentCount - index;
		float tempT2 = tempT * tempT;
		float tempT3 = tempT2 * tempT;

		float p0 = controlPoints[index];
		float p1 = controlPoints[index + 1];
		float p2 = controlPoints[index + 2];
		float p3 = controlPoints[index + 3];

		// Mathf.RoundToInt sends halves to the even integer, so path [0,1] at t 0.5 evaluates to
		// 0.5 and returns 0.
		return Mathf.RoundToInt(0.5f * (((-p0 + 3.0f * p1 - 3.0f * p2 + p3) * (tempT3)) + ((2.0f * p0 - 5.0f * p1 + 4.0f * p2 - p3) * tempT2) + ((-p0 + p2) * tempT) + 2.0f * p1));
	}

	#endregion
}
