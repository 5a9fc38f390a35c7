/*
 * Blends angles in degrees along a path through one shared instance created on first access;
 * GenerateControlPoints pads the path and Interpolate samples the padded array.
 */
using UnityEngine;

public class AngularInterpolation 
{
	#region SINGLETON

	public static AngularInterpolation instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new AngularInterpolation();
			}
			return _instance;
		}
	}
	private static AngularInterpolation _instance = null;
	private AngularInterpolation() {}

	#endregion

	#region PUBLIC

	/// <summary>
	/// A closed path gets a wrap-around value before it and two after it, e.g. [a,b,c] becomes
	/// [c,a,b,c,a,b]. An open path gets one mirrored value at each end, e.g. [a,b,c] becomes
	/// [2a-b,a,b,c,2c-b].
	/// </summary>
	public float[] GenerateControlPoints(float[] path, bool closedPath)
	{
		float[] controlPoints;

		int pathLength = path.Length;
		if (closedPath)
		{
			controlPoints = new float[pathLength + 3];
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
			controlPoints = new float[pathLength + 2];
			for (int i = 0; i < pathLength; ++i)
			{
				controlPoints[i + 1] = path[i];
			}
			controlPoints[0] = 2.0f * controlPoints[1] - controlPoints[2];
			controlPoints[pathLength + 1] = 2.0f * controlPoints[pathLength] - controlPoints[pathLength - 1];
		}

		return controlPoints;
	}

	/// <summary>
	/// Closed paths wrap t into 0–1. Example: 6 control points give 3 segments; t=0.5 selects index
	/// 2 and blends points 2 and 3 halfway, taking the shortest way round.
	/// </summary>
	public float Interpolate(float[] controlPoints, bool closedPath, float t)
	{
		if (closedPath)
		{
			if (t > 1.0f || t < 0.0f)
			{
				t -= Mathf.Floor(t);
			}
		}

		int segmentCount = controlPoints.Length - 3;

		float step = 1.0f / segmentCount;
		int index = 1 + Mathf.Min(Mathf.FloorToInt(t * segmentCount), segmentCount - 1);

		return Mathf.LerpAngle(controlPoints[index], controlPoints[index + 1], Mathf.InverseLerp(step * (index - 1), step * index, t));
	}

	#endregion
}
