using UnityEngine;
using System;

// A point of the racing line: where it is, which way the line goes, how far the track borders and the
// walls are on each side (metres, along the node's left and right) and the highest speed there (m/s, 0 for no limit).
[Serializable]
public class RacingLineNode
{
	public Vector3 position = Vector3.zero;
	public Quaternion rotation = Quaternion.identity;
	public float leftBorderDistance = 5.0f;
	public float rightBorderDistance = 5.0f;
	public float leftWallDistance = 8.0f;
	public float rightWallDistance = 8.0f;
	public float maxSpeed = 0.0f;

	public Vector3 GetLeftBorderPosition()
	{
		return position + rotation * Vector3.left * leftBorderDistance;
	}

	public Vector3 GetRightBorderPosition()
	{
		return position + rotation * Vector3.right * rightBorderDistance;
	}

	public Vector3 GetLeftWallPosition()
	{
		return position + rotation * Vector3.left * leftWallDistance;
	}

	public Vector3 GetRightWallPosition()
	{
		return position + rotation * Vector3.right * rightWallDistance;
	}
}
