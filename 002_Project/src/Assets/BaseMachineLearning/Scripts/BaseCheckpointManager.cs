using UnityEngine;
using System.Collections.Generic;

// Lap counting and timing for the vehicles of a race. The checkpoints are trigger colliders to pass in their
// order; the first one is the start and finish line. A vehicle's time starts when it first crosses the start
// line and a lap counts when it crosses it again after passing every other checkpoint.
public class BaseCheckpointManager : MonoBehaviour
{
	#region PUBLIC

	public int laps = 1;
	public List<Rigidbody> vehicles = new List<Rigidbody>();
	public List<Collider> checkpoints = new List<Collider>();

	#endregion

	#region PROTECTED

	protected class VehicleProgress
	{
		public int nextCheckpoint;
		public int lap;
		public float? startTime;
		public float? finishTime;
	}

	protected Dictionary<Rigidbody, VehicleProgress> progress = new Dictionary<Rigidbody, VehicleProgress>();

	#endregion

	#region PUBLIC METHODS

	// Every vehicle back to before the start.
	public void Reset()
	{
		progress.Clear();
	}

	// The laps the vehicle has completed, no more than laps.
	public int GetCurrentLap(Rigidbody vehicle)
	{
		VehicleProgress p;
		if (vehicle == null || !progress.TryGetValue(vehicle, out p))
		{
			return 0;
		}
		return Mathf.Min(p.lap, laps);
	}

	// When the vehicle crossed the start line; null before it did.
	public float? GetStartTime(Rigidbody vehicle)
	{
		VehicleProgress p;
		if (vehicle == null || !progress.TryGetValue(vehicle, out p))
		{
			return null;
		}
		return p.startTime;
	}

	// The time since the vehicle crossed the start line, or its race time once it has done all laps; null before the start.
	public float? GetTotalTime(Rigidbody vehicle)
	{
		VehicleProgress p;
		if (vehicle == null || !progress.TryGetValue(vehicle, out p) || p.startTime == null)
		{
			return null;
		}
		if (p.finishTime != null)
		{
			return p.finishTime - p.startTime;
		}
		return Time.time - p.startTime;
	}

	// A vehicle entered a checkpoint's trigger.
	public void OnCheckpoint(Collider checkpoint, Rigidbody vehicle)
	{
		int index = checkpoints.IndexOf(checkpoint);
		if (index < 0 || vehicle == null || !vehicles.Contains(vehicle))
		{
			return;
		}

		VehicleProgress p;
		if (!progress.TryGetValue(vehicle, out p))
		{
			p = new VehicleProgress();
			progress[vehicle] = p;
		}
		if (p.finishTime != null || index != p.nextCheckpoint)
		{
			return;
		}

		if (index == 0)
		{
			if (p.startTime == null)
			{
				p.startTime = Time.time;
			}
			else
			{
				p.lap++;
				if (p.lap >= laps)
				{
					p.finishTime = Time.time;
				}
			}
		}
		p.nextCheckpoint = (index + 1) % checkpoints.Count;
	}

	#endregion

	#region SINGLETON

	public static BaseCheckpointManager instance
	{
		get
		{
			if (_instance == null)
			{
				Init();
			}
			return _instance;
		}
	}
	private static BaseCheckpointManager _instance;

	private static bool isShuttingDown = false;

	private static string goName = "CheckpointManager";

	private static void Init()
	{
		if (!isShuttingDown)
		{
			_instance = FindObjectOfType(typeof(BaseCheckpointManager)) as BaseCheckpointManager;
			if (_instance == null)
			{
				GameObject go = new GameObject(goName);
				_instance = go.AddComponent<BaseCheckpointManager>();
			}
		}
	}

	protected void Awake()
	{
		if (_instance == null)
		{
			_instance = this;
		}
	}

	protected void OnApplicationQuit()
	{
		isShuttingDown = true;
	}

	#endregion
}
