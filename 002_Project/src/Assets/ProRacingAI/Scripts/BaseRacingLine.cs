using UnityEngine;
using System;
using System.Collections.Generic;

// The line an AI follows round a track: a Catmull-Rom spline through the path's points, with the track
// borders, the walls and the speed limit along it, and the track cut into sectors of equal length, each with
// the driving parameters of the AI there. Places on the line are given as a fraction t of the track (0..1).
public class BaseRacingLine : MonoBehaviour
{
	// Speed limit standing for "no limit" on the spline, so that a limit next to none is eased out.
	private const float NO_SPEED_LIMIT = 1000.0f;
	private const float TANGENT_STEP = 0.001f;

	public bool closedPath = true;
	public List<RacingLineNode> path = new List<RacingLineNode>();
	public List<TrackSector> sectors = new List<TrackSector>();

	[HideInInspector]
	public Vector3[] racingLinePositionControlPoints;

	private float[] leftBorderControlPoints;
	private float[] rightBorderControlPoints;
	private float[] leftWallControlPoints;
	private float[] rightWallControlPoints;
	private float[] maxSpeedControlPoints;

	#region MONOBEHAVIOR

	protected void Awake()
	{
		if (path != null && path.Count >= 2)
		{
			UpdateControlPoints();
		}
	}

	#endregion

	#region PUBLIC

	// Builds the splines from the path; call again after changing the path.
	public void UpdateControlPoints()
	{
		int count = path.Count;
		Vector3[] positions = new Vector3[count];
		float[] leftBorders = new float[count];
		float[] rightBorders = new float[count];
		float[] leftWalls = new float[count];
		float[] rightWalls = new float[count];
		float[] maxSpeeds = new float[count];
		for (int i = 0; i < count; ++i)
		{
			RacingLineNode node = path[i];
			positions[i] = node.position;
			leftBorders[i] = node.leftBorderDistance;
			rightBorders[i] = node.rightBorderDistance;
			leftWalls[i] = node.leftWallDistance;
			rightWalls[i] = node.rightWallDistance;
			maxSpeeds[i] = node.maxSpeed > 0.0f ? node.maxSpeed : NO_SPEED_LIMIT;
		}

		racingLinePositionControlPoints = Vector3Spline.instance.GenerateControlPoints(positions, closedPath);
		leftBorderControlPoints = FloatSpline.instance.GenerateControlPoints(leftBorders, closedPath);
		rightBorderControlPoints = FloatSpline.instance.GenerateControlPoints(rightBorders, closedPath);
		leftWallControlPoints = FloatSpline.instance.GenerateControlPoints(leftWalls, closedPath);
		rightWallControlPoints = FloatSpline.instance.GenerateControlPoints(rightWalls, closedPath);
		maxSpeedControlPoints = FloatSpline.instance.GenerateControlPoints(maxSpeeds, closedPath);
	}

	// The point of the line at t: on a closed line t goes round, on an open one it stops at the ends.
	public RacingLineNode GetNode(float t)
	{
		if (racingLinePositionControlPoints == null || racingLinePositionControlPoints.Length < 4)
		{
			UpdateControlPoints();
		}
		t = GetPathPosition(t);

		RacingLineNode node = new RacingLineNode();
		node.position = Vector3Spline.instance.Interpolate(racingLinePositionControlPoints, closedPath, t);

		Vector3 ahead = Vector3Spline.instance.Interpolate(racingLinePositionControlPoints, closedPath, GetPathPosition(t + TANGENT_STEP));
		Vector3 behind = Vector3Spline.instance.Interpolate(racingLinePositionControlPoints, closedPath, GetPathPosition(t - TANGENT_STEP));
		Vector3 direction = ahead - behind;
		if (direction.sqrMagnitude > 1e-10f)
		{
			node.rotation = Quaternion.LookRotation(direction, Vector3.up);
		}

		node.leftBorderDistance = Mathf.Max(0.0f, FloatSpline.instance.Interpolate(leftBorderControlPoints, closedPath, t));
		node.rightBorderDistance = Mathf.Max(0.0f, FloatSpline.instance.Interpolate(rightBorderControlPoints, closedPath, t));
		node.leftWallDistance = Mathf.Max(0.0f, FloatSpline.instance.Interpolate(leftWallControlPoints, closedPath, t));
		node.rightWallDistance = Mathf.Max(0.0f, FloatSpline.instance.Interpolate(rightWallControlPoints, closedPath, t));
		node.maxSpeed = Mathf.Max(0.0f, FloatSpline.instance.Interpolate(maxSpeedControlPoints, closedPath, t));
		return node;
	}

	// The sector at t; -1 when the line has no sectors.
	public int GetSectorIndex(float t)
	{
		int sectorCount = sectors.Count;
		if (sectorCount == 0)
		{
			return -1;
		}
		t = GetPathPosition(t);
		return Mathf.Clamp(Mathf.FloorToInt(t * sectorCount), 0, sectorCount - 1);
	}

	public TrackSector GetTrackInformation(float t)
	{
		int index = GetSectorIndex(t);
		if (index < 0)
		{
			return new TrackSector();
		}
		return sectors[index];
	}

	// What holds from t1 to t2 (t2 after t1): the least grip, deceleration and look-ahead of the sectors in between.
	public TrackSector GetTrackInformation(float t1, float t2)
	{
		int sectorCount = sectors.Count;
		if (sectorCount == 0)
		{
			return new TrackSector();
		}
		int first = Mathf.FloorToInt(t1 * sectorCount);
		int last = Mathf.FloorToInt(t2 * sectorCount);
		if (last < first)
		{
			last = first;
		}
		last = Mathf.Min(last, first + sectorCount - 1);

		TrackSector information = new TrackSector(GetTrackInformation(t1));
		for (int i = first + 1; i <= last; ++i)
		{
			TrackSector sector = GetTrackInformation((i + 0.5f) / sectorCount);
			information.gripModifier = Mathf.Min(information.gripModifier, sector.gripModifier);
			information.decelerationModifier = Mathf.Min(information.decelerationModifier, sector.decelerationModifier);
			information.lookAheadDistance = Mathf.Min(information.lookAheadDistance, sector.lookAheadDistance);
		}
		return information;
	}

	public static string ToJson(BaseRacingLine racingLine)
	{
		RacingLineData data = new RacingLineData();
		data.closedPath = racingLine.closedPath;
		foreach (RacingLineNode node in racingLine.path)
		{
			RacingLinePointData point = new RacingLinePointData();
			point.x = node.position.x;
			point.y = node.position.y;
			point.z = node.position.z;
			point.leftBorderDistance = node.leftBorderDistance;
			point.rightBorderDistance = node.rightBorderDistance;
			point.leftWallDistance = node.leftWallDistance;
			point.rightWallDistance = node.rightWallDistance;
			point.maxSpeed = node.maxSpeed;
			data.points.Add(point);
		}
		foreach (TrackSector sector in racingLine.sectors)
		{
			TrackSectorData sectorData = new TrackSectorData();
			sectorData.gripModifier = sector.gripModifier;
			sectorData.decelerationModifier = sector.decelerationModifier;
			sectorData.lookAheadDistance = sector.lookAheadDistance;
			data.sectors.Add(sectorData);
		}
		return LitJson.JsonMapper.ToJson(data);
	}

	// Adds a racing line read from JSON (as ToJson writes it) to the game object; null if the text is no racing line.
	public static BaseRacingLine FromJson(string json, GameObject gameObject)
	{
		RacingLineData data;
		try
		{
			data = LitJson.JsonMapper.ToObject<RacingLineData>(json);
		}
		catch (Exception e)
		{
			Debug.LogError("Racing line cannot be read: " + e.Message);
			return null;
		}
		if (data == null || data.points == null || data.points.Count < 2)
		{
			Debug.LogError("Racing line has less than two points.");
			return null;
		}

		BaseRacingLine racingLine = gameObject.AddComponent<BaseRacingLine>();
		racingLine.closedPath = data.closedPath;
		racingLine.path = new List<RacingLineNode>();
		foreach (RacingLinePointData point in data.points)
		{
			RacingLineNode node = new RacingLineNode();
			node.position = new Vector3((float)point.x, (float)point.y, (float)point.z);
			node.leftBorderDistance = (float)point.leftBorderDistance;
			node.rightBorderDistance = (float)point.rightBorderDistance;
			node.leftWallDistance = (float)point.leftWallDistance;
			node.rightWallDistance = (float)point.rightWallDistance;
			node.maxSpeed = (float)point.maxSpeed;
			racingLine.path.Add(node);
		}
		racingLine.sectors = new List<TrackSector>();
		if (data.sectors != null)
		{
			foreach (TrackSectorData sectorData in data.sectors)
			{
				TrackSector sector = new TrackSector();
				sector.gripModifier = (float)sectorData.gripModifier;
				sector.decelerationModifier = (float)sectorData.decelerationModifier;
				sector.lookAheadDistance = (float)sectorData.lookAheadDistance;
				racingLine.sectors.Add(sector);
			}
		}
		racingLine.UpdateControlPoints();
		return racingLine;
	}

	#endregion

	#region PRIVATE

	private float GetPathPosition(float t)
	{
		if (closedPath)
		{
			return t - Mathf.Floor(t);
		}
		return Mathf.Clamp01(t);
	}

	private class RacingLineData
	{
		public bool closedPath;
		public List<RacingLinePointData> points = new List<RacingLinePointData>();
		public List<TrackSectorData> sectors = new List<TrackSectorData>();
	}

	private class RacingLinePointData
	{
		public double x;
		public double y;
		public double z;
		public double leftBorderDistance;
		public double rightBorderDistance;
		public double leftWallDistance;
		public double rightWallDistance;
		public double maxSpeed;
	}

	private class TrackSectorData
	{
		public double gripModifier;
		public double decelerationModifier;
		public double lookAheadDistance;
	}

	#endregion
}
