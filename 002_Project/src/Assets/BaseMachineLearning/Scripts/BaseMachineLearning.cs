/*
 * Tunes a racing line's per-sector grip, deceleration and look-ahead values by driving an AI car
 * round the track again and again, keeping each change that does not make the lap slower. The
 * on-screen panel collects the settings and two file paths. Pressing start loads the line from
 * JSON, raises the time scale and starts the coroutine chain. Initialisation runs a reference
 * trial and, if that trial fails, shrinks the values near the failure point until a trial
 * finishes. Each pass then walks every sector and tests each of the three values through
 * TestParameter, which runs ExecuteTrial for each candidate. currentTime and previousTime are
 * shared by all these coroutines as the latest result and the time to beat. A trial that completes
 * the full lap count saves the line, and the application quits after the first pass in which
 * nothing improves.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

public class BaseMachineLearning : MonoBehaviour
{
	#region PUBLIC

	public Rigidbody AIRigidbody;
	public MachineLearningConstraints constraints;
	public float stepValue = 0.01f;
	public float simulationSpeedMultiplier = 10.0f;

	#endregion

	#region PROTECTED

	/// <summary>
	/// Formats as name, eight-digit zero-padded number and extension, e.g. "track", 42, "json"
	/// gives "track_00000042.json".
	/// </summary>
	protected static string PATH_FORMAT = "{0}_{1:00000000}.{2}";

	protected ProRacingAI AI;
	protected BaseRacingLine racingLine;

	/// <summary>
	/// Number of improving trials in the latest TestParameter direction; the pass loop reads a
	/// nonzero value as "this parameter changed".
	/// </summary>
	protected int consecutiveGoodLaps;
	/// <summary>
	/// Result of the latest trial in seconds; Mathf.Infinity marks a failed trial or a missing AI.
	/// </summary>
	protected float currentTime;
	/// <summary>
	/// Best time so far; ExecuteTrial aborts as soon as currentTime exceeds it.
	/// </summary>
	protected float previousTime ;
	/// <summary>
	/// Per-parameter step sizes, each divided by ten after a pass in which that parameter improved
	/// in no sector.
	/// </summary>
	protected float gripStep;
	protected float decelerationStep;
	protected float lookAheadStep;
	/// <summary>
	/// Seconds accumulated while the car moves slower than 1 unit per second, reset whenever it is
	/// faster.
	/// </summary>
	protected float stuckTime;
	/// <summary>
	/// Start pose for every trial, captured in InitBaseMachineLearning one unit above the car's
	/// initial position.
	/// </summary>
	protected Vector3 originalPosition;
	protected Quaternion originalRotation;
	protected int iterationCounter;
	protected string openFile = string.Empty;
	protected string saveFile = string.Empty;
	/// <summary>
	/// Stays -1 during the reference trial so the panel shows "Reference Lap" instead of sector
	/// values.
	/// </summary>
	protected int currentSector = -1;

	protected enum Parameter { Grip, Deceleration, LookAhead }

    /// <summary>
    /// Uses reflection to find a public instance method named GetAI on any component of the body,
    /// calls it with no arguments and casts the result; if several components have one, the last
    /// one wins. Returns null for a null body or when no component has the method.
    /// </summary>
    protected ProRacingAI GetAI(Rigidbody rigidbody)
    {
        ProRacingAI ai = null;
        if (rigidbody != null)
        {
            Component[] components = rigidbody.GetComponents<Component>();
            foreach (Component component in components)
            {
                Type type = component.GetType();
                if (type != null)
                {
                    MethodInfo GetAI = type.GetMethod("GetAI", BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod);
                    if (GetAI != null)
                    {
                        ai = ((ProRacingAI)GetAI.Invoke(component, null));
                    }
                }
            }
        }
        return ai;
    }

    /// <summary>
    /// Sets every step to stepValue; the min and max it scans over the sectors do not feed into the
    /// result.
    /// </summary>
    protected void GetInitialStep(out float gripStep, out float decelerationStep, out float lookAheadStep)
    {
        float maxGripModifier = Mathf.NegativeInfinity;
        float minGripModifier = Mathf.Infinity;
        float maxDecelerationModifier = Mathf.NegativeInfinity;
        float minDecelerationModifier = Mathf.Infinity;
        float maxLookAheadModifier = Mathf.NegativeInfinity;
        float minLookAheadModifier = Mathf.Infinity;

        int sectorCount = racingLine.sectors.Count;
        for (int i = 0; i < sectorCount; ++i)
        {
            float gripModifier = racingLine.sectors[i].gripModifier;
            float decelerationModifier = racingLine.sectors[i].decelerationModifier;
            float lookAheadDistance = racingLine.sectors[i].lookAheadDistance;

            if (gripModifier > maxGripModifier)
            {
                maxGripModifier = gripModifier;
            }
            if (gripModifier < minGripModifier)
            {
                minGripModifier = gripModifier;
            }

            if (decelerationModifier > maxDecelerationModifier)
            {
                maxDecelerationModifier = decelerationModifier;
            }
            if (decelerationModifier < minDecelerationModifier)
            {
                minDecelerationModifier = decelerationModifier;
            }

            if (lookAheadDistance > maxLookAheadModifier)
            {
                maxLookAheadModifier = lookAheadDistance;
            }
            if (lookAheadDistance < minLookAheadModifier)
            {
                minLookAheadModifier = lookAheadDistance;
            }
        }

        gripStep = stepValue;
        decelerationStep = stepValue;
        lookAheadStep = stepValue;
    }

    /// <summary>
    /// Saves only when the car has reached the configured lap count. Before saving, the previous
    /// save file is copied to a ".BAK" file. If that copy fails, for example because no save exists
    /// yet, the empty catch skips the backup. The main write itself is not guarded.
    /// </summary>
    protected void FinalizeTrial()
    {
        BaseCheckpointManager CheckpointManager = BaseCheckpointManager.instance;
        int currentLap = CheckpointManager.GetCurrentLap(AIRigidbody);
        if (currentLap == CheckpointManager.laps)
        {
            try
            {
                File.WriteAllText(saveFile + ".BAK", File.ReadAllText(saveFile));
            }
            catch (Exception)
            {
            }
            File.WriteAllText(saveFile, BaseRacingLine.ToJson(racingLine));
        }
    }

    /// <summary>
    /// Puts the car back at its start pose with zero linear and angular velocity. Respawn is
    /// disabled unless the constraints allow it, and racingLineFiles is cleared to an empty array
    /// before Init and Respawn.
    /// </summary>
    protected void PrepareTrial()
    {
        AIRigidbody.transform.position = originalPosition;
        AIRigidbody.transform.rotation = originalRotation;
        AIRigidbody.velocity = Vector3.zero;
        AIRigidbody.angularVelocity = Vector3.zero;

        if (!constraints.allowRespawn)
        {
            AI.respawn.respawnOutOfLimits = false;
            AI.respawn.respawnOnStuck = false;
        }

        AI.racingLineFiles = new TextAsset[0];
        AI.Init(AIRigidbody);
        AI.Respawn();
    }

    /// <summary>
    /// Runs one lap attempt and leaves its result in currentTime. With no AI the result is Infinity
    /// at once. Otherwise the car is disabled, reset, held for one second of scaled time and then
    /// re-enabled. The loop polls once per physics step until the lap count is reached. It stops
    /// early when the running time passes previousTime or a constraint fails.
    /// </summary>
    protected IEnumerator ExecuteTrial()
    {
		BaseCheckpointManager CheckpointManager = BaseCheckpointManager.instance;
		if (AI == null)
		{
			currentTime = Mathf.Infinity;
			yield break;
		}

		ActivateRigidBody(false);
		PrepareTrial();
		yield return new WaitForSeconds(1.0f);

		ActivateRigidBody(true);
		CheckpointManager.Reset();
        // -1 can never exceed previousTime, so the early exit cannot fire before the checkpoint
        // manager reports a total time.
        currentTime = -1.0f;
		stuckTime = 0.0f;

		while (CheckpointManager.GetCurrentLap(AIRigidbody) < CheckpointManager.laps)
		{
			yield return new WaitForFixedUpdate();

			float? t = CheckpointManager.GetTotalTime(AIRigidbody);
			if (t != null)
			{
				currentTime = (float)t;
			}

			// Running time only grows, so once it passes the best (e.g. 80.02 s against 80.00 s)
			// the trial cannot win; it exits with currentTime above previousTime, which callers
			// read as "worse".
			if (currentTime > previousTime)
			{
				yield break;
			}

			if (AIRigidbody.velocity.magnitude < 1.0f)
			{
				stuckTime += Time.fixedDeltaTime;
			}
			else
			{
				stuckTime = 0.0f;
			}

			// Failure checks start only 10 s after this vehicle's start time. After that a trial
			// fails on more than 10 s stuck, on leaving the track when that is not allowed, or on
			// exceeding the enabled racing-line distance or drifting-time limits.
			float? startTime = CheckpointManager.GetStartTime(AIRigidbody);
			if (startTime != null)
			{
				float? timeout = startTime + 10.0f;
				if (timeout != null && timeout < Time.fixedTime)
				{
					if (stuckTime > 10.0f || (!constraints.allowOutOfTrack && AI.isOutOfTrack) || (constraints.maxRacingLineDistance && constraints.maxDistance < AI.racingLineDistance) || (constraints.maxDriftingTime && constraints.maxTime < AI.driftingTime))
					{
						currentTime = Mathf.Infinity;
						yield break;
					}
				}
			}
		}

		// Reached only when the lap loop ends normally, never after an early exit.
		FinalizeTrial();
    }

    /// <summary>
    /// Drives the whole search. Each pass runs TestParameter for grip, deceleration and look-ahead
    /// in every sector. Steps start at stepValue and only shrink here, so once a pass has no
    /// improvement at all every step drops below stepValue and the loop ends. Example with
    /// stepValue 0.01: a pass where nothing improves cuts all steps to 0.001, and no condition
    /// holds.
    /// </summary>
    protected IEnumerator ExecuteBaseMachineLearning()
    {
        yield return StartCoroutine(InitBaseMachineLearning());

        int sectorCount = racingLine.sectors.Count;
        bool gripChanged, decelerationChanged, lookAheadChanged;
        do
        {
            gripChanged = false;
            decelerationChanged = false;
            lookAheadChanged = false;

            for (int i = 0; i < sectorCount; ++i)
            {
				// Published for the panel, which shows this sector's live values.
				currentSector = i;

				yield return StartCoroutine(TestParameter(i, Parameter.Grip));
                if (consecutiveGoodLaps > 0)
                {
                    gripChanged = true;
                }

                yield return StartCoroutine(TestParameter(i, Parameter.Deceleration));
                if (consecutiveGoodLaps > 0)
                {
                    decelerationChanged = true;
                }

                yield return StartCoroutine(TestParameter(i, Parameter.LookAhead));
                if (consecutiveGoodLaps > 0)
                {
                    lookAheadChanged = true;
                }
            }

            if (!gripChanged)
            {
                gripStep /= 10.0f;
            }
            if (!decelerationChanged)
            {
                decelerationStep /= 10.0f;
            }
            if (!lookAheadChanged)
            {
                lookAheadStep /= 10.0f;
            }

            iterationCounter++;
        } while (gripChanged || gripStep >= stepValue - float.Epsilon ||
                 decelerationChanged || decelerationStep >= stepValue - float.Epsilon ||
                 lookAheadChanged || lookAheadStep >= stepValue - float.Epsilon);

        // After the search, the loaded racing line is destroyed, one frame passes, and the AI is
        // re-initialised with no racing line files before quitting.
        Destroy(racingLine);
        yield return 0;
        AI.racingLineFiles = new TextAsset[0];
        AI.Init(AIRigidbody);
        Application.Quit();
    }

    /// <summary>
    /// Registers the car with the checkpoint manager and makes sure there are at least three
    /// checkpoints. It runs a reference lap with no time to beat, recovers from a failed reference,
    /// and then sets the initial steps.
    /// </summary>
    protected IEnumerator InitBaseMachineLearning()
    {
        originalPosition = AIRigidbody.transform.position + Vector3.up;
        originalRotation = AIRigidbody.transform.rotation;

        BaseCheckpointManager CheckpointManager = BaseCheckpointManager.instance;
        if (CheckpointManager.vehicles == null)
        {
            CheckpointManager.vehicles = new List<Rigidbody>();
        }
        if (!CheckpointManager.vehicles.Contains(AIRigidbody))
        {
            CheckpointManager.vehicles.Add(AIRigidbody);
        }

        if (CheckpointManager.checkpoints == null)
        {
            CheckpointManager.checkpoints = new List<Collider>();
        }
        // When fewer than three exist, three more are added on top, so one existing checkpoint
        // gives four.
        if (CheckpointManager.checkpoints.Count < 3)
        {
            for (int i = 0; i < 3; ++i)
            {
                GameObject checkpointGameObject = new GameObject();
                BaseCheckpoint checkpoint = (BaseCheckpoint) checkpointGameObject.AddComponent("Checkpoint");
                BoxCollider checkpointCollider = checkpointGameObject.AddComponent<BoxCollider>();
                Transform checkpointTransform = checkpointGameObject.transform;
                checkpointTransform.parent = CheckpointManager.transform;

				// Places the checkpoints at 0, one third and two thirds of the racing line.
				RacingLineNode node = racingLine.GetNode(0.33333f * i);
				checkpointTransform.position = node.position;
				checkpointTransform.rotation = node.rotation;
				// Box width spans both walls and the center shifts it so it covers -left to +right
				// on local x; e.g. left 3, right 5 gives width 8, center x = 4 - 3 = 1, spanning
				// -3 to 5.
				checkpointCollider.size = new Vector3(node.leftWallDistance + node.rightWallDistance, 4.0f, 0.5f);
				checkpointCollider.center = Vector3.zero + new Vector3(0.5f * checkpointCollider.size.x - node.leftWallDistance, 0, 0);

				checkpointCollider.isTrigger = true;
                checkpoint.vehicles = CheckpointManager.vehicles;

                CheckpointManager.checkpoints.Add(checkpointCollider);
            }
        }

        CheckpointManager.Reset();

        // Both at Infinity so the reference trial cannot abort for being slower; if it fails,
        // currentTime stays Infinity and RecoverGoodModifiers starts.
        currentTime = Mathf.Infinity;
        previousTime = Mathf.Infinity;

        yield return StartCoroutine(ExecuteTrial());
        yield return StartCoroutine(RecoverGoodModifiers());
        GetInitialStep(out gripStep, out decelerationStep, out lookAheadStep);
    }

    protected IEnumerator TestParameter(int sector, Parameter parameter)
    {
        yield return StartCoroutine(TestParameter(sector, parameter, false));
    }

    /// <summary>
    /// Hill-climbs one value of one sector. Each round records the current best, adds the signed
    /// step and runs a trial. The loop stops on a slower or failed trial, or when grip or
    /// look-ahead is no longer positive. An equal time counts as an improvement. Ten improvements
    /// in a row multiply the step by ten and reset the count to 1, so it stays nonzero. Afterwards
    /// the last step is undone and currentTime is restored to the best. Example: grip 1.00, step
    /// 0.01; 1.01 is faster, 1.02 is slower, so the value ends at 1.01.
    /// </summary>
    protected IEnumerator TestParameter(int sector, Parameter parameter, bool backwards)
    {
        consecutiveGoodLaps = 0;
        int sign = backwards ? -1 : 1;
        float step = sign * stepValue;
        if (parameter == Parameter.Grip)
        {
            step = sign * gripStep;
        }
        else if (parameter == Parameter.Deceleration)
        {
            step = sign * decelerationStep;
        }
        else if (parameter == Parameter.LookAhead)
        {
            step = sign * lookAheadStep;
        }

        while (true)
        {
            previousTime = currentTime;
            if (parameter == Parameter.Grip)
            {
                racingLine.sectors[sector].gripModifier += step;
            }
            else if (parameter == Parameter.Deceleration)
            {
                racingLine.sectors[sector].decelerationModifier += step;
            }
            else if (parameter == Parameter.LookAhead)
            {
                racingLine.sectors[sector].lookAheadDistance += step;
            }

            // Checked before the trial, so no lap is spent on a non-positive grip or look-ahead;
            // deceleration has no such bound.
            if (racingLine.sectors[sector].gripModifier < float.Epsilon || racingLine.sectors[sector].lookAheadDistance < float.Epsilon)
            {
                break;
            }

            yield return StartCoroutine(ExecuteTrial());

            if (currentTime > previousTime)
            {
                break;
            }

            consecutiveGoodLaps++;
            if (consecutiveGoodLaps == 10)
            {
                consecutiveGoodLaps = 1;
                step *= 10.0f;
            }
        }

        currentTime = previousTime;
        if (parameter == Parameter.Grip)
        {
            racingLine.sectors[sector].gripModifier -= step;
        }
        else if (parameter == Parameter.Deceleration)
        {
            racingLine.sectors[sector].decelerationModifier -= step;
        }
        else if (parameter == Parameter.LookAhead)
        {
            racingLine.sectors[sector].lookAheadDistance -= step;
        }

        // Only a forward run with no improvement tries the opposite direction, and only once,
        // because the backward call passes true.
        if (!backwards && consecutiveGoodLaps == 0)
        {
            yield return StartCoroutine(TestParameter(sector, parameter, true));
        }
    }

    /// <summary>
    /// While the last trial failed, scales down all three values around the sector where the AI
    /// stopped: ×0.8 there, ×0.82 one sector away, ×0.88 two sectors away, wrapping round the lap.
    /// Adding sectorCount keeps the index non-negative, e.g. with 10 sectors, index 0 has
    /// neighbours 9 and 8. With fewer than five sectors some indices coincide, and those sectors
    /// are scaled more than once. Each round runs a new trial.
    /// </summary>
    protected IEnumerator RecoverGoodModifiers()
    {
        int sectorCount = racingLine.sectors.Count;
		while (currentTime == Mathf.Infinity)
        {
            int sectorIndex = racingLine.GetSectorIndex(AI.trackPercentage);
            racingLine.sectors[sectorIndex].gripModifier *= 0.8f;
            racingLine.sectors[sectorIndex].decelerationModifier *= 0.8f;
            racingLine.sectors[sectorIndex].lookAheadDistance *= 0.8f;
            racingLine.sectors[(sectorIndex + sectorCount - 1) % sectorCount].gripModifier *= 0.82f;
            racingLine.sectors[(sectorIndex + sectorCount - 1) % sectorCount].decelerationModifier *= 0.82f;
            racingLine.sectors[(sectorIndex + sectorCount - 1) % sectorCount].lookAheadDistance *= 0.82f;
            racingLine.sectors[(sectorIndex + 1) % sectorCount].gripModifier *= 0.82f;
            racingLine.sectors[(sectorIndex + 1) % sectorCount].decelerationModifier *= 0.82f;
            racingLine.sectors[(sectorIndex + 1) % sectorCount].lookAheadDistance *= 0.82f;
            racingLine.sectors[(sectorIndex + sectorCount - 2) % sectorCount].gripModifier *= 0.88f;
            racingLine.sectors[(sectorIndex + sectorCount - 2) % sectorCount].decelerationModifier *= 0.88f;
            racingLine.sectors[(sectorIndex + sectorCount - 2) % sectorCount].lookAheadDistance *= 0.88f;
            racingLine.sectors[(sectorIndex + 2) % sectorCount].gripModifier *= 0.88f;
            racingLine.sectors[(sectorIndex + 2) % sectorCount].decelerationModifier *= 0.88f;
            racingLine.sectors[(sectorIndex + 2) % sectorCount].lookAheadDistance *= 0.88f;

            yield return StartCoroutine(ExecuteTrial());
        }

        yield return 0;
    }

	#endregion

	#region SINGLETON

	/// <summary>
	/// Lazily creates a GameObject carrying this component when no instance exists; after shutdown
	/// has begun Init does nothing, so the getter may return null.
	/// </summary>
	public static BaseMachineLearning instance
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
	private static BaseMachineLearning _instance;

	private static bool isShuttingDown = false;

	private static void Init()
	{
		if (!isShuttingDown)
		{
			if (_instance != null)
			{
				Destroy(_instance.gameObject);
			}

			GameObject go = new GameObject(goName);
			_instance = (BaseMachineLearning) go.AddComponent("BaseMachineLearning");
		}
	}

	protected void Awake()
	{
		_Awake();
	}

	/// <summary>
	/// The first instance to wake claims the singleton. Any later wake destroys every object
	/// holding this component except the one owning the current instance.
	/// </summary>
	protected void _Awake()
	{
		Application.backgroundLoadingPriority = ThreadPriority.BelowNormal;

		if (_instance == null)
		{
			_instance = this;
		}
		else
		{
			UnityEngine.Object[] components = FindObjectsOfType(typeof(BaseMachineLearning));
			foreach (BaseMachineLearning component in components)
			{
				if (_instance.gameObject != component.gameObject)
				{
					Destroy(component.gameObject);
				}
			}
		}
	}

	private static string goName = "BaseMachineLearning";

	protected void OnApplicationQuit()
	{
		_OnApplicationQuit();
	}

	protected void _OnApplicationQuit()
	{
		isShuttingDown = true;
	}

	#endregion

	#region MONOBEHAVIOR

	protected void Start()
	{
		_Start();
	}

	/// <summary>
	/// Expects a child named "ColliderWheels". Enabling turns the body on before its wheel
	/// children; disabling turns the wheels off before the body.
	/// </summary>
	protected void ActivateRigidBody(bool state)
	{
		if (state)
		{
			AIRigidbody.gameObject.SetActive(state);
			GameObject wheelColliders = AIRigidbody.transform.FindChild("ColliderWheels").gameObject;
			for (int i = 0; i < wheelColliders.transform.childCount; ++i)
			{
				GameObject wheel = wheelColliders.transform.GetChild(i).gameObject;
				wheel.SetActive(state);
			}
		}
		else
		{
			GameObject wheelColliders = AIRigidbody.transform.FindChild("ColliderWheels").gameObject;
			for (int i = 0; i < wheelColliders.transform.childCount; ++i)
			{
				GameObject wheel = wheelColliders.transform.GetChild(i).gameObject;
				wheel.SetActive(state);
			}
			AIRigidbody.gameObject.SetActive(state);
		}
	}

	/// <summary>
	/// Runs in the background at the lowest quality level. If the assigned body has no AI, the
	/// first body in the scene that has one is used and replaces AIRigidbody. The car then stays
	/// inactive until a trial starts.
	/// </summary>
	protected void _Start()
	{
		Application.runInBackground = true;
		QualitySettings.SetQualityLevel(0);

		AI = GetAI(AIRigidbody);
		if (AI == null)
		{
			Rigidbody[] rigidbodies = FindObjectsOfType(typeof(Rigidbody)) as Rigidbody[];
			foreach (Rigidbody rigidbody in rigidbodies)
			{
				AI = GetAI(rigidbody);
				if (AI != null)
				{
					AIRigidbody = rigidbody;
					break;
				}
			}
		}

		ActivateRigidBody(false);
	}

	protected void OnGUI()
	{
		_OnGUI();
	}

	protected void _OnGUI()
	{
		const float LABEL_HEIGHT = 30.0f;

		// Eleven rows of 30 pixels, with label and value columns each half the panel width minus
		// one row height.
		Rect panelRect = new Rect(10.0f, 100.0f, 400.0f, 11.0f * LABEL_HEIGHT);
		Rect boxLabelRect = new Rect(panelRect.x + LABEL_HEIGHT, panelRect.y + LABEL_HEIGHT, panelRect.width / 2.0f - LABEL_HEIGHT, LABEL_HEIGHT);
		Rect boxTextRect = new Rect(boxLabelRect.x + boxLabelRect.width, boxLabelRect.y, boxLabelRect.width, LABEL_HEIGHT);

		GUI.Box(panelRect, string.Empty);

		// With no racing line loaded the panel is a settings form; afterwards it shows progress.
		if (racingLine == null)
		{
			GUI.Label(boxLabelRect, "Number of Laps: ");

			int laps;
			string guiLaps = GUI.TextField(boxTextRect, BaseCheckpointManager.instance.laps.ToString());
			if (int.TryParse(guiLaps, out laps))
			{
				BaseCheckpointManager.instance.laps = laps;
			}

			boxLabelRect.y += LABEL_HEIGHT;
			boxTextRect.y += LABEL_HEIGHT;
			GUI.Label(boxLabelRect, "Simulation Speed: ");
			string guiSimulationSpeedMultiplier = GUI.TextField(boxTextRect, simulationSpeedMultiplier.ToString());
			float newSimulationSpeedMultiplier;
			if (float.TryParse(guiSimulationSpeedMultiplier, out newSimulationSpeedMultiplier))
			{
				// Simulation speed is clamped to 1–99.99999; step value is not clamped.
				simulationSpeedMultiplier = Mathf.Clamp(newSimulationSpeedMultiplier, 1.0f, 99.99999f);
			}

			boxLabelRect.y += LABEL_HEIGHT;
			boxTextRect.y += LABEL_HEIGHT;
			GUI.Label(boxLabelRect, "Step Value: ");
			string guiStepValue = GUI.TextField(boxTextRect, stepValue.ToString());
			float newStepValue;
			if (float.TryParse(guiStepValue, out newStepValue))
			{
				stepValue = newStepValue;
			}

			boxLabelRect.y += LABEL_HEIGHT;
			boxTextRect.y += LABEL_HEIGHT;
			constraints.maxRacingLineDistance = GUI.Toggle(boxLabelRect, constraints.maxRacingLineDistance, "Max Racing Line Distance: ");
			string guiMaxRacingLineDistance = GUI.TextField(boxTextRect, constraints.maxDistance.ToString());
			float newMaxRacingLineDistance;
			if (float.TryParse(guiMaxRacingLineDistance, out newMaxRacingLineDistance))
			{
				constraints.maxDistance = Mathf.Clamp(newMaxRacingLineDistance, 1.0f, 100.0f);
			}

			boxLabelRect.y += LABEL_HEIGHT;
			boxTextRect.y += LABEL_HEIGHT;
			constraints.maxDriftingTime = GUI.Toggle(boxLabelRect, constraints.maxDriftingTime, "Max Drifting Time: ");
			string guiMaxDriftingTime = GUI.TextField(boxTextRect, constraints.maxTime.ToString());
			float newMaxDriftingTime;
			if (float.TryParse(guiMaxDriftingTime, out newMaxDriftingTime))
			{
				constraints.maxTime = Mathf.Clamp(newMaxDriftingTime, 1.0f, 100.0f);
			}

			boxLabelRect.y += LABEL_HEIGHT;
			boxTextRect.y += LABEL_HEIGHT;
			constraints.allowRespawn = GUI.Toggle(boxLabelRect, constraints.allowRespawn, "Allow Respawn");
			constraints.allowOutOfTrack = GUI.Toggle(boxTextRect, constraints.allowOutOfTrack, "Allow Out of Track");

			boxLabelRect.y += LABEL_HEIGHT;
			boxTextRect.y += LABEL_HEIGHT;
			GUI.Label(boxLabelRect, "Track Information File: ");
			openFile = GUI.TextField(boxTextRect, openFile);

			boxLabelRect.y += LABEL_HEIGHT;
			boxTextRect.y += LABEL_HEIGHT;
			GUI.Label(boxLabelRect, "Save Changes to File: ");
			saveFile = GUI.TextField(boxTextRect, saveFile);

			boxLabelRect.y += LABEL_HEIGHT;
			boxTextRect.y += LABEL_HEIGHT;

			// The button appears only when both paths are filled in. Read and parse errors are
			// swallowed, so nothing starts and the form stays visible.
			if (openFile != string.Empty && saveFile != string.Empty && GUI.Button(boxTextRect, "Start Trial"))
			{
				try
				{
					string json = File.ReadAllText(openFile);
					if (json != null && json.Length > 0)
					{
						racingLine = BaseRacingLine.FromJson(json, gameObject);
						if (racingLine != null)
						{
							// Time.timeScale speeds up physics and scaled waits, including the
							// one-second hold in ExecuteTrial.
							Time.timeScale = simulationSpeedMultiplier;
							StartCoroutine(ExecuteBaseMachineLearning());
						}
					}
				}
				catch (System.Exception)
				{
				}
			}
		}
		else
		{
			if (currentSector < 0)
			{
				GUI.Label(boxLabelRect, "Reference Lap");

				// Skips six rows, the same as the five sector rows plus the gap below them, so
				// "Best Time" sits on the same row in both views.
				boxLabelRect.y += 6.0f * LABEL_HEIGHT;
				boxTextRect.y += 6.0f * LABEL_HEIGHT;
			}
			else
			{
				GUI.Label(boxLabelRect, "Iterations: ");
				GUI.Label(boxTextRect, iterationCounter.ToString());

				boxLabelRect.y += LABEL_HEIGHT;
				boxTextRect.y += LABEL_HEIGHT;

				GUI.Label(boxLabelRect, "Current Sector: ");
				GUI.Label(boxTextRect, (currentSector + 1) + " / " + racingLine.sectors.Count);

				boxLabelRect.y += LABEL_HEIGHT;
				boxTextRect.y += LABEL_HEIGHT;

				GUI.Label(boxLabelRect, "Sector Grip: ");
				GUI.Label(boxTextRect, racingLine.sectors[currentSector].gripModifier.ToString());

				boxLabelRect.y += LABEL_HEIGHT;
				boxTextRect.y += LABEL_HEIGHT;

				GUI.Label(boxLabelRect, "Sector Deceleration: ");
				GUI.Label(boxTextRect, racingLine.sectors[currentSector].decelerationModifier.ToString());

				boxLabelRect.y += LABEL_HEIGHT;
				boxTextRect.y += LABEL_HEIGHT;

				GUI.Label(boxLabelRect, "Sector Look Ahead: ");
				GUI.Label(boxTextRect, racingLine.sectors[currentSector].lookAheadDistance.ToString());

				boxLabelRect.y += 2.0f * LABEL_HEIGHT;
				boxTextRect.y += 2.0f * LABEL_HEIGHT;
			}

			GUI.Label(boxLabelRect, "Best Time (seconds): ");
			GUI.Label(boxTextRect, previousTime.ToString());

			boxLabelRect.y += LABEL_HEIGHT;
			boxTextRect.y += LABEL_HEIGHT;

			GUI.Label(boxLabelRect, "Current Time: ");
			GUI.Label(boxTextRect, currentTime.ToString());

			boxLabelRect.y += LABEL_HEIGHT;
			boxTextRect.y += LABEL_HEIGHT;
		}
	}

	#endregion
}
