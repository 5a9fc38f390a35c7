/*
 * Holds the state of one match and records it as a list of GameAction objects. Each public game
 * step builds an action, appends it through AddAction, then calls its Apply with this session. A
 * recorded gameActions list can therefore be applied again on a session whose IsReplay is set,
 * where the recording methods return early. In a multiplayer match, many steps run only when
 * networking is off or this peer is the server, and the server also sends the action to the other
 * peers. The class also picks cone positions, tracks paused time while freezing cars and audio,
 * fills the in-game score board, ranks cars, and turns the match into snapshot objects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;
using ProtoBuf;
using LorleMex;
using LitJson;

namespace PelriVio
{ using Action = System.Action;
    /// <summary>
    /// protobuf-net serializes only the members tagged with ProtoMember, keyed by their numbers (1
    /// to 12 here). Sessions written earlier are read back by those numbers, so an existing tag
    /// must keep its number and member type. GameSession has no base class, so it is not a
    /// MonoBehaviour; that is why coroutines at the end of the class are forwarded to manager.
    /// </summary>
    [ProtoContract]
    public class GameSession
    {
        /// <summary>
        /// Public parameterless constructor, as protobuf-net uses by default to create instances.
        /// The field initializers, including the Resources.Load calls, still run on every
        /// construction.
        /// </summary>
        public GameSession()
        {
        }
        [ProtoMember(12)]
        public int RevengeOfMatch=-1;
        /// <summary>
        /// randomConeCount sizes both random point arrays. updateRandomConePoints writes a point
        /// and its surface normal at the same index i in each, so the two arrays stay paired by
        /// index. With a count of 1, LocateNewConeCone's Random.Range(0, 1) always yields index 0.
        /// </summary>
        public const int randomConeCount = 1;
        public Vector3[] randomConePoints = new Vector3[randomConeCount];
        public Vector3[] randomConePointsUp = new Vector3[randomConeCount];
        public ConePlacesGenrator conePlaces;
        public Transform coneSpawnPoint;
        public PlayerData LastPlayerCollectCone;
        public UILabelDynamic countLabel;
        public UILabelDynamic timeLabel;
        public Transform Bonus;
        public int MaxPoles;
        public PlayerData LastPlayerCollectPole;
        /// <summary>
        /// TimeSinceGameStarted reads this once GameFinished is true, and Snapshot reads it as
        /// TotalTimeOfSession (gameFinishTime minus gameStartTime). This class only reads it and
        /// never assigns it.
        /// </summary>
        public float gameFinishTime = 0;
        /// <summary>
        /// While true, CollectCone, CollectPole, ReachEnd, FinishGame, PreFinishGame and
        /// updateRankLabel return early, and AddAction logs a warning but still records.
        /// </summary>
        bool gameFinished = false;
        public bool CanceledByUser = false;
        public bool PrefinishIsShowing = false;
        public bool PrefinishIsShowed = false;

        public GameObject EndObject;
        public RelayGUIInput rlInput;
        public AIDebugController aiDebugController;
        public Camera mainCamera;
        public Camera lastMyCamera;
        public Camera lastOppCamera;
        /// <summary>
        /// SaveMeCount drives the price tiers in GetSaveMeGoldPrice and the limit test in
        /// IsSaveMeEnabled. TotalSaveMePaid is added into GetGemsUsedInGame, Snapshot and
        /// GetCareerSession. Neither is changed in this class.
        /// </summary>
        public int SaveMeCount = 0;
        public int TotalSaveMePaid = 0;
        public SaveMeMessage SaveMeObject;
        public GameObject LastSpawnedCone;
        public int CreatedConeCount = 0;
        public GameObject KillerCone;
        public float gameStartTime = 0;
        /// <summary>
        /// Backs GameStarted. StartGame refuses to record a second time once this is true, and
        /// TimeSinceGameStarted returns 0 until it is true.
        /// </summary>
        bool gameStarted = false;
        [ProtoMember(1)]
        public GameProperty property = null;
        public GameSessionManager manager = null;
        public ProfileV0 profile = null;
        [ProtoMember(2)]
        public List<GameAction> gameActions = new List<GameAction>();
        /// <summary>
        /// pauseTime accumulates the length of finished pauses. lastPauseTime holds the
        /// Time.timeSinceLevelLoad value at which the current pause began, with 0 meaning no pause
        /// is pending. Only the Paused setter writes them.
        /// </summary>
        float pauseTime = 0; 
        float lastPauseTime = 0; 
        public bool paused = false;
        public bool replayPaused = false;
        public bool IsReplay = false;
        public bool IsRecording = false;
        /// <summary>
        /// Clock that TimeSinceGameStarted subtracts from. This class reads it but never advances
        /// it.
        /// </summary>
        public float GameTime = 0;
        public float GameTimeSpeed = 1.0f;
        public List<CarData> CollectHistory = new List<CarData>();
        public PlayerData MainPlayer;
        /// <summary>
        /// These initializers load the named clips from a Resources folder on every construction;
        /// Resources.Load returns null when no asset has that name.
        /// </summary>
        public AudioClip collectDingClip = (AudioClip)UnityEngine.Resources.Load("collectDing", typeof(AudioClip));
        public AudioClip driverwin1Clip = (AudioClip)UnityEngine.Resources.Load("driverwin1", typeof(AudioClip));
        public AudioClip driverlose1Clip = (AudioClip)UnityEngine.Resources.Load("driverlose1", typeof(AudioClip));
        /// <summary>
        /// Filled while pausing with the components of every non-music AudioSource, then replayed
        /// and left in place on resume. An entry can be null when a source lacks that component,
        /// which is why the resume loops skip nulls.
        /// </summary>
        public List<ControlAudioVolume> allPlayedAudio = new List<ControlAudioVolume>();
        public List<ControlAudioVolumeJava> allPlayedAudioJava = new List<ControlAudioVolumeJava>();
        public AudioClip stopClip = (AudioClip)UnityEngine.Resources.Load("stop", typeof(AudioClip));

        public List<LorleMex.SnapshotV0> LeaderBoard = new List<LorleMex.SnapshotV0>();

        [ProtoMember(3)]
        public DateTime Date;
        [ProtoMember(4)]
        public int MarketID = 0;
        [ProtoMember(5)]
        public string UserData;

        public List<PlayerData> Players = new List<PlayerData>();
        [ProtoMember(6)]
        public string[] LogScenes;

        [ProtoMember(7)]
        public List<InGameLog.Log> Logs;
        [ProtoMember(8)]
        public int MatchId;
        [ProtoMember(9)]

        public bool IsRevenge = false;
        [ProtoMember(10)]

        public string Viewer;
        [ProtoMember(11)]

        public string Attacker;

        public GameLogic Logic;
        public ConeCamera camLookAt;
        public UITextureDynamic[] CountSprite;
        public AudioClip[] CountClip;
        public UIWidget[] allWidgets;
        public InGameGui inGameGui;
        bool gamePaused;

        /// <summary>
        /// Handler signature for OnConeCollected: the player index and the car index within that
        /// player.
        /// </summary>
        public delegate void PlayerEvent(int userId, int carIndex);
        public event PlayerEvent OnConeCollected;
        public event Action OnPoleCollected;
        public event Action OnGameFinished;
        public event Action OnGamePause;
        public event Action OnGameResume;
        public event Action OnGameStart;
        public event Action OnStartDrive;

        /// <summary>
        /// Unlike the other Fire methods except the gear ones, this one catches and logs anything a
        /// handler throws, so a failing subscriber never reaches the caller. A throwing handler
        /// still stops the multicast delegate from calling any handlers after it.
        /// </summary>
        public void OnConeCollectedFire(int userId, int carIndex)
        {
            try
            {
                if (OnConeCollected != null)
                        OnConeCollected(userId, carIndex);
            }
            catch (System.Exception ex)
            {
                Debug.LogException(ex);
            }
        }
        /// <summary>
        /// No try/catch here, so an exception from a subscriber propagates into whatever called
        /// this method.
        /// </summary>
        public void OnPoleCollectedFire()
        {
            if (OnPoleCollected != null)
                OnPoleCollected();
        }
        public void OnGameFinishedFire()
        {
            if (OnGameFinished != null)
                OnGameFinished();
        }
        public void OnGamePauseFire()
        {
            if (OnGamePause != null)
                OnGamePause();
        }
        public void OnGameResumeFire()
        {
            if (OnGameResume != null)
                OnGameResume();
        }
        public void OnGameStartFire()
        {
            if (OnGameStart != null)
                OnGameStart();
        }
        public void OnStartDriveFire()
        {
            if (OnStartDrive != null)
                OnStartDrive();
        }

        /// <summary>
        /// OnEventHandler takes a single object payload. Exceptions from subscribers are logged
        /// rather than rethrown, as in OnGearUpFire below.
        /// </summary>
        public event OnEventHandler OnGearDown;
        public void OnGearDownFire(object data)
        {
            try
            {
                if (OnGearDown != null)
                    OnGearDown(data);
            }
            catch (System.Exception ex)
            {
                Debug.LogException(ex);
            }

        }
        public event OnEventHandler OnGearUp;
        public void OnGearUpFire(object data)
        {
            try
            {
                if (OnGearUp != null)
                    OnGearUp(data);
            }
            catch (System.Exception ex)
            {
                Debug.LogException(ex);
            }

        }

        /// <summary>
        /// Returns false in a replay or when building or applying the action throws, and true
        /// otherwise. Count defaults to 1.
        /// </summary>
        public bool AchievementCompleted(int userIndex, int carIndex, string key, int count = 1)
        {
            if (IsReplay)
                return false;

            try
            {
                // The byte casts keep only the low 8 bits in C#'s default unchecked context, so
                // user and car indices must stay within 0–255 to be recorded correctly.
                AchievmentCompleted action = new AchievmentCompleted { UserId = (byte)userIndex , CarIndex = (byte) carIndex,  Time = Time.timeSinceLevelLoad, Key = key , Count = count };
                // Apply takes the session by ref, and C# does not allow passing `this` of a class
                // by ref, so a local copy of the reference is passed instead. Every recording
                // method below uses the same local for this reason.
                GameSession thisSession = this;
                thisSession.AddAction(action);
                action.Apply(ref thisSession);
            }
            catch (System.Exception ex)
            {
                Debug.LogException(ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Records the player's snapshot profile. Only non-replay sessions record; errors are
        /// logged and swallowed.
        /// </summary>
        public void AddPlayer(LorleMex.SnapshotV0 profile)
        {
            if (IsReplay)
                return;

            try
            {
                GameSession session = this;
                AddPlayer action = new AddPlayer { Time = Time.timeSinceLevelLoad, Profile = profile };
                session.AddAction(action);
                action.Apply(ref session);
            }
            catch (System.Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        /// <summary>
        /// Flattens the Vector3 and Quaternion into separate floats on the action. It returns the
        /// new action's index in gameActions, taken right after the append: with 10 actions already
        /// recorded it returns 10. In a replay, or when anything throws, it returns -1. Unlike most
        /// methods, the timestamp comes from the caller's t rather than Time.timeSinceLevelLoad.
        /// </summary>
        public int AddSample(float t, int userIndex, int carIndex, Vector3 position, Quaternion rotation, float steering, float throttle, float brake, float handBreak)
        {
            if (this.IsReplay)
                return -1;

            try
            {
                GameSession session = this;
                AddSample action = new AddSample { Time = t, UserIndex = (byte)userIndex, CarIndex = carIndex, PositionX = position.x, PositionY = position.y, PositionZ = position.z, RotationX = rotation.x, RotationY = rotation.y, RotationZ = rotation.z, RotationW = rotation.w, Steering = steering, Throttle = throttle, Brake = brake , HandBreak  = handBreak};
                session.AddAction(action);
                action.Apply(ref session);

                return (GameActionsCount - 1);
            }
            catch (System.Exception ex)
            {
                Debug.LogException(ex);
            }
            return -1;
        }
        /// <summary>
        /// Same as the overload above, but records an AddSample the caller has already filled in,
        /// and returns its index or -1 in the same way.
        /// </summary>
        public int AddSample(AddSample action )
        {
            if (this.IsReplay)
                return -1;

            try
            {
                GameSession session = this;
                session.AddAction(action);
                action.Apply(ref session);

                return (GameActionsCount - 1);
            }
            catch (System.Exception ex)
            {
                Debug.LogException(ex);
            }
            return -1;
        }

        /// <summary>
        /// Boost and CancelBoost below record the same fields (player, car, value) under different
        /// action types. Neither checks the network role, so each peer records its own.
        /// </summary>
        public void Boost(int userId, int carIndex, float value)
        {
            if (this.IsReplay)
                return;

            try
            {
                GameSession session = this;
                Boost action = new Boost { Time = Time.timeSinceLevelLoad, UserId = (byte)userId, CarIndex = (byte)carIndex, Value = value };
                session.AddAction(action);
                action.Apply(ref session);
            }
            catch (System.Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        public void CancelBoost(int userId, int carIndex, float value)
        {
            if (this.IsReplay)
                return;

            try
            {
                GameSession session = this;
                CancelBoost action = new CancelBoost { Time = Time.timeSinceLevelLoad, UserId = (byte)userId, CarIndex = (byte)carIndex, Value = value };
                session.AddAction(action);
                action.Apply(ref session);
            }
            catch (System.Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        /// <summary>
        /// After applying, the action is sent to the other peers only when it concerns MainPlayer
        /// and that player has exactly one car in CarsData. Changes to other players are recorded
        /// locally only.
        /// </summary>
        public void ChangeCar(string userId, int carIndexOfSession , int carIndex)
        {
            if (this.IsReplay)
                return;

            try
            {
                GameSession session = this;
                ChangeCar action = new ChangeCar { Time = Time.timeSinceLevelLoad, UserId = userId ,  CarIndexOfSession = carIndexOfSession , CarIndex = carIndex };
                session.AddAction(action);
                action.Apply(ref session);
                PlayerData p = GetPlayerData(userId);
                if (p == MainPlayer && p.CarsData.Count == 1)
                {
                    Logic.SendGameAction(action, RPCMode.OthersBuffered);
                }
            }
            catch (System.Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        /// <summary>
        /// In multiplayer only the server records a cone collection; clients do nothing here. The
        /// server sends the action to the other peers before recording and applying it locally.
        /// </summary>
        public void CollectCone(int userId, int carIndex)
        {
            if (gameFinished)
                return;
            if (this.IsReplay)
                return;

            try
            {
                if (!NetworkSystem.IsMultiplayer() || Network.isServer)
                {
                    GameSession session = this;
                    if (session.IsReplay)
                    {
                        Debug.LogError("game is replay disable this please");
                        return;
                    }

                    CollectCone action = new CollectCone { Time = Time.timeSinceLevelLoad, UserId = userId , CarIndex = carIndex};
                    if (Network.isServer)
                    {
                        if (Logic != null)
                                Logic.SendGameAction(action, RPCMode.OthersBuffered);
                    }
                    session.AddAction(action);
                    action.Apply(ref session);
                }
            }
            catch (System.Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        /// <summary>
        /// The cone's position and up vector are split into separate float fields on the action. As
        /// with CollectCone, only single player or the server records it, and the server sends it
        /// out before applying.
        /// </summary>
        public void SpawnCone(Vector3 position,Vector3 up , string prefab)
        {
            if (this.IsReplay)
                return;
            try
            {
                if (!NetworkSystem.IsMultiplayer() || Network.isServer)
                {
                    SpawnCone action = new SpawnCone
                    {
                        Time = Time.timeSinceLevelLoad,
                        PositionX = position.x,
                        PositionY = position.y,
                        PositionZ = position.z,
                        UpX = up.x,
                        UpY = up.y,
                        UpZ = up.z,
                        Prefab = prefab
                    };
                    if (Network.isServer)
                    {
                        if (Logic != null)
                                Logic.SendGameAction(action, RPCMode.OthersBuffered);
                    }
                    GameSession session = this;
                    session.AddAction(action);
                    action.Apply(ref session);
                }
            }
            catch (System.Exception ex)
            {
                Debug.LogException(ex);
            }
        }
        /// <summary>
        /// Resets pos and up to zero and world up, then asks ConesLocator for the next cone. A
        /// position still at zero afterwards means no point was supplied, and the random search
        /// runs instead. If GetPointOnMesh throws inside that search, the exception is logged here
        /// and pos keeps the last value tried.
        /// </summary>
        public void LocateNewConeCone(ref Vector3 pos, ref Vector3 up)
        {
            try
            {
                pos = Vector3.zero;
                up = Vector3.up;
                if (ConesLocator.instance != null && !ConesLocator.instance.getNextCone(ref pos, ref up))
                {
                    Debug.LogError("Error in ConesLocator serializing !!!");
                }

                if (pos == Vector3.zero)
                {
                    // This loop ends only when conePosIsValid accepts a point, and each pass
                    // refreshes the random points first. Because the check starts on zero, the
                    // first pass always runs.
                    while (!conePosIsValid(pos))
                    {
                        updateRandomConePoints();
                        int randomLoc = UnityEngine.Random.Range(0, randomConePoints.Length);
                        pos = randomConePoints[randomLoc];
                        up = randomConePointsUp[randomLoc];
                    }
                }
            }
            catch (System.Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        /// <summary>
        /// Rejects the zero vector, which the callers use for "no point", and any point closer than
        /// 7 units to a car of any player. For example, a car at (0,0,0) rules out (3,0,4), which
        /// is 5 units away. Cars with no Obj are logged and ignored rather than rejecting the
        /// point.
        /// </summary>
        bool conePosIsValid(Vector3 pos)
        {
            if (pos == Vector3.zero) return false;

            for (int p = 0; p < Players.Count; p++)
            {
                for (int c = 0; c < Players[p].CarsData.Count; c++)
                {
                    if (Players[p].CarsData[c].Obj == null)
                        Debug.LogError("car obj is null");
                    else if ((Players[p].CarsData[c].Obj.transform.position - pos).magnitude < 7)
                        {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Takes the ConesLocator point when there is one. Otherwise it sphere casts (radius 1)
        /// straight down from coneSpawnPoint, stopping once the hit collider is on the
        /// ConeSpawnArea layer or after 100 casts. pos and up take the last hit's point and normal,
        /// which stay at the RaycastHit defaults when nothing was hit.
        /// </summary>
        public void LocateFirstCone(ref Vector3 pos , ref Vector3 up )
        {
            pos = Vector3.zero;
            up = Vector3.up;
            if (ConesLocator.instance != null && !ConesLocator.instance.getNextCone(ref pos, ref up))
            {
                Debug.LogError("Error in ConesLocator serializing !!!");
            }

            if (pos == Vector3.zero)
            {
                RaycastHit hit= new RaycastHit();
                for (int i = 0; i < 100 && (hit.collider == null || (hit.collider.gameObject.layer != LayerMask.NameToLayer("ConeSpawnArea"))) ; i++)
                {
                    Ray ray = new Ray(coneSpawnPoint.transform.position, -Vector3.up);
                    Physics.SphereCast(ray,1, out hit);
                }

                pos = hit.point;
                up = hit.normal;
            }
        }
        /// <summary>
        /// The boolean result of GetPointOnMesh is not needed here, because its last fallback
        /// throws instead of returning false.
        /// </summary>
        public void updateRandomConePoints()
        {
            for (int i = 0; i < randomConeCount; i++)
            {
                Vector3 pointOnMesh = new Vector3();
                Vector3 pointOnMeshNormal = new Vector3();
                GetPointOnMesh(ref pointOnMesh, ref pointOnMeshNormal);


                // Raises the point 0.1 units above the hit surface. The normal is stored
                // unchanged.
                pointOnMesh.y += 0.1f;

                randomConePoints[i] = pointOnMesh;
                randomConePointsUp[i] = pointOnMeshNormal;
            }
        }


        /// <summary>
        /// Tries three sources in order: ConesLocator, then GetMagnitePointOnMesh, then a random
        /// downward sphere cast around coneSpawnPoint. A ConesLocator failure is only logged and
        /// falls through to the next source.
        /// </summary>
        bool GetPointOnMesh(ref Vector3 pointOnMesh, ref Vector3 pointOnMeshNormal)
        {
            if (ConesLocator.instance)
            {
                if (!ConesLocator.instance.getNextCone(ref pointOnMesh, ref pointOnMeshNormal))
                {
                    Debug.LogError("Error in ConesLocator serializing !!!");
                }
                else
                {
                    return true;
                }
            }


            if (GetMagnitePointOnMesh(ref pointOnMesh, ref pointOnMeshNormal))
            {
                return true;
            }

            // Up to 100 rays are offset randomly by up to ±200 units on x and z from
            // coneSpawnPoint. Only a hit on the ConeSpawnArea layer counts.
            float coneSpawnRadius = 200;
            RaycastHit hit = new RaycastHit();
            int i = 0;
            bool hasHit = false;
            for (; (i < 100 && !hasHit); i++)
            {
                Ray ray = new Ray(coneSpawnPoint.transform.position + new Vector3(UnityEngine.Random.Range(-coneSpawnRadius, coneSpawnRadius),coneSpawnPoint.transform.position.y, UnityEngine.Random.Range(-coneSpawnRadius, coneSpawnRadius)), -Vector3.up);
                UnityEngine.Physics.SphereCast(ray,1, out hit);
                if (hit.collider != null
                   && hit.collider.gameObject.layer == LayerMask.NameToLayer("ConeSpawnArea"))
                {
                    hasHit = true;
                }
            }
            if (hasHit)
            {
                pointOnMesh = hit.point;
                pointOnMeshNormal = hit.normal;
            }
            else
            {
                // When all 100 casts miss, the method throws rather than returning false. Callers
                // such as LocateNewConeCone rely on their own try/catch to absorb this.
                Debug.LogError("fix GetPointOnMesh");
                throw (new Exception("fix GetPointOnMesh"));
            }
            return hasHit;
        }

        /// <summary>
        /// Searches for a cone point relative to the main player's car, steered by
        /// FollowCone.playerSpawnMagnitePower read as a percentage. It returns false on a power of
        /// 0 or after 100 misses, so GetPointOnMesh can fall back to its random search. The car is
        /// read through GameSessionManager.Current rather than this session.
        /// </summary>
        bool GetMagnitePointOnMesh(ref Vector3 pointOnMesh, ref Vector3 pointOnMeshNormal)
        {
            if (FollowCone.playerSpawnMagnitePower == 0)
                return false;

            Transform car = GameSessionManager.Current.MainPlayer.MainCar.Obj.transform;
            float f = FollowCone.playerSpawnMagnitePower * .01f;

            // The search centre moves from the spawn point toward the car by f, with negative f
            // clamped to 0. A power of 50 gives f 0.5 and a centre halfway between them, while a
            // power of 100 centres the search on the car.
            Vector3 centerPoint = Vector3.Lerp(coneSpawnPoint.transform.position, car.position, Mathf.Max(0, f));
            float coneSpawnRadius = 100;
            // Width of the arc of allowed directions, in degrees. For f 0.5 it is (1.1 − 0.5) ×
            // 180 = 108, and for f 1 it shrinks to 18.
            float ang = (1.1f - f) * 180;
            float speedDistance = car.rigidbody.velocity.magnitude;
            // The base direction is the car's velocity, or its forward axis when it is standing
            // still.
            Vector3 speedTargetNormal = ((speedDistance) > 0 ? car.rigidbody.velocity.normalized : car.transform.forward.normalized);
            // A negative power turns the base direction around. The arc uses the mirrored formula:
            // f −0.5 gives (−1.1 + 0.5) × −180 = 108 degrees.
            if (f < 0)
            {
                ang = (-1.1f - f) * -180;
                speedTargetNormal = speedTargetNormal * -1;
                speedTargetNormal.Normalize();

            }
            RaycastHit hit = new RaycastHit();
            int i = 0;
            bool hasHit = false;
            // Each try rotates the base direction about world up by a random angle in the arc. It
            // then scales it by a random length between the car's speed (velocity magnitude) and
            // 100, and adds it to the centre.
            for (; (i < 100 && !hasHit); i++)
            {
                float frontAngle = UnityEngine.Random.Range(0, ang);
                Vector3 nextPos = Quaternion.AngleAxis(frontAngle, Vector3.up) * speedTargetNormal * UnityEngine.Random.Range(speedDistance, coneSpawnRadius);
                nextPos += centerPoint;

                // Candidates closer to the car than its current speed value are discarded. With
                // the car at 20 units per second, a point 15 units away is skipped without
                // casting.
                if (Vector3.Distance(car.position, nextPos) < speedDistance)
                    continue;

                // The ray starts 10 units above the candidate so that the downward sphere cast can
                // find the surface below it.
                nextPos.y = nextPos.y + 10;
                Ray ray = new Ray(nextPos, -Vector3.up);
                UnityEngine.Physics.SphereCast(ray,1, out hit);
                if (hit.collider != null
                   && hit.collider.gameObject.layer == LayerMask.NameToLayer("ConeSpawnArea"))
                {
                    hasHit = true;
                }
            }
            if (hasHit)
            {
                pointOnMesh = hit.point;
                pointOnMeshNormal = hit.normal;
            }

            return hasHit;
        }
        /// <summary>
        /// Same flow as SpawnCone — single player or server only, sent first on the server — but
        /// recorded as a SpawnKillerCone action.
        /// </summary>
        public void SpawnKillerCone(Vector3 position,Vector3 up, string prefab)
        {
            if (this.IsReplay)
                return;

            try
            {
                if (!NetworkSystem.IsMultiplayer() || Network.isServer)
                {
                    SpawnKillerCone action = new SpawnKillerCone
                    {
                        Time = Time.timeSinceLevelLoad,
                        PositionX = position.x,
                        PositionY = position.y,
                        PositionZ = position.z,
                        UpX = up.x,
                        UpY = up.y,
                        UpZ = up.z,
                        Prefab = prefab
                    };

                    if (Network.isServer)
                    {
                        if (Logic != null)
                                Logic.SendGameAction(action, RPCMode.OthersBuffered);
                    }
                    GameSession session = this;
                    session.AddAction(action);
                    action.Apply(ref session);
                }
            }
            catch (System.Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        /// <summary>
        /// Unlike CollectCone, this records in every network role with no server check and sends
        /// nothing to other peers.
        /// </summary>
        public void CollectPole(int userId, int carIndex,int count)
        {
            if (gameFinished)
                return;
            if (this.IsReplay)
                return;

            GameSession session = this;
            if (session.IsReplay)
            {
                Debug.LogError("game is replay disable this please");
                return;
            }

            try
            {
                CollectPole action = new CollectPole { Time = Time.timeSinceLevelLoad, UserId = (byte)userId , CarIndex = (byte)carIndex , Count = count };
                session.AddAction(action);
                action.Apply(ref session);
            }
            catch (System.Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        /// <summary>
        /// Records a car by its index plus a driver index and a start pose. As in ChangeCar, the
        /// action is sent to other peers only for MainPlayer's first car, with CarsData holding
        /// exactly one entry after Apply.
        /// </summary>
        public void CreateCar(string userId, int carIndex, int driverIndex ,Vector3 position, Quaternion rotation)
        {
            if (this.IsReplay)
                return;

            try
            {
                GameSession session = this;
                CreateCar action = new CreateCar { Time = Time.timeSinceLevelLoad, UserId = userId ,  CarIndex = carIndex , DriverIndex = driverIndex , PositionX = position.x, PositionY = position.y, PositionZ = position.z, RotationX = rotation.x, RotationY = rotation.y, RotationZ = rotation.z, RotationW = rotation.w };
                session.AddAction(action);
                action.Apply(ref session);
                PlayerData p = GetPlayerData(userId);
                if (p == MainPlayer && p.CarsData.Count == 1)
                {
                    Logic.SendGameAction(action, RPCMode.OthersBuffered);
                }
            }
            catch (System.Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        /// <summary>
        /// Variant for a car given as a full LorleMex.Car object rather than an index. It has no
        /// replay check and no network send.
        /// </summary>
        public void CreateDailyEventCar(string userId, LorleMex.Car car , int driverIndex, Vector3 position, Quaternion rotation)
        {
            try
            {
                GameSession session = this;
                CreateCar action = new CreateCar
                {
                    Time = Time.timeSinceLevelLoad,
                    UserId = userId,
                    CarProperty = car,
                    DriverIndex = driverIndex,
                    PositionX = position.x,
                    PositionY = position.y,
                    PositionZ = position.z,
                    RotationX = rotation.x,
                    RotationY = rotation.y,
                    RotationZ = rotation.z,
                    RotationW = rotation.w
                };
                session.AddAction(action);
                action.Apply(ref session);
            }
            catch (System.Exception ex)
            {
                Debug.LogException(ex);
            }
        }

		/// <summary>
		/// Tutorial cars carry both a car and a driver object, so DriverIndex is set to −1. The
		/// profile field must be set when the car has no body colors.
		/// </summary>
		public void CreateTutorialCar(string userId, LorleMex.CarV0 car , LorleMex.DriverItemV0 driver, Vector3 position, Quaternion rotation)
		{
			try
			{
				// A car without body colors gets every Color item from the profile's market place,
				// skipping null items. The cast assumes each item's Data is a ColorItem.
				if (car.BodyColors == null || car.BodyColors.Count == 0)
				{
					var items = profile.MarketPlace.GetAllItemsByCategory(LorleMex.ProfileV0.Market.Category .Color);
					car.BodyColors = new List<LorleMex.ColorItem>();
					for (int i = 0; i < items.Count; i++)
					{
						LorleMex.ProfileV0.Market.Item item = items[i];
						if ( item == null)
							continue;
						LorleMex.ColorItem color = (LorleMex.ColorItem)item.Data;
						car.BodyColors.Add(color);
					}
				}
				// The primary color is stored as an index into BodyColors, chosen with
				// UnityEngine.Random.Range.
				car.PrimaryColor = UnityEngine .Random.Range( 0 , car.BodyColors.Count -1);

                GameSession session = this;
				CreateCar action = new CreateCar
				{
					Time = Time.timeSinceLevelLoad,
					UserId = userId,
					CarProperty = car,
					DriverProperty = driver,
					DriverIndex = -1,
					PositionX = position.x,
					PositionY = position.y,
					PositionZ = position.z,
					RotationX = rotation.x,
					RotationY = rotation.y,
					RotationZ = rotation.z,
					RotationW = rotation.w
				};
				session.AddAction(action);
				action.Apply(ref session);
			}
			catch (System.Exception ex)
			{
				Debug.LogException(ex);
			}
		}

        /// <summary>
        /// Records the elimination, then checks whether the eliminated car is MainPlayer's current
        /// main car. If so and the player has no other car left to use, the game is finished.
        /// </summary>
        public void EliminateCar(int playerIndex, int carIndex)
        {
            if (this.IsReplay)
                return;

            try
            {
                GameSession session = this;
                EliminateCar action = new EliminateCar { Time = Time.timeSinceLevelLoad, PlayerIndex = (byte)playerIndex, CarIndex = (byte)carIndex };
                session.AddAction(action);
                action.Apply(ref session);

                if (playerIndex == MainPlayer.Index && carIndex == MainPlayer.MainCar.Index)
                {
                    CarData bestUnEliminatedCar = MainPlayer.GetBestUnEliminatedCar();
                    if (bestUnEliminatedCar == null)
                    {
                        FinishGame();
                    }
                }
            }
            catch (System.Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        public bool GameFinished
        {
            get { return gameFinished; }
            set { gameFinished = value; }
        }
        /// <summary>
        /// Returns early in a replay or once finished. The finish is recorded only in single player
        /// or on the server, and here it is applied before it is sent to the other peers.
        /// canceledByUser is carried on the action.
        /// </summary>
        public void FinishGame(bool canceledByUser=false)
        {
            if (IsReplay)
                return;
            if (gameFinished) return;
            try
            {
                if (!NetworkSystem.IsMultiplayer() || Network.isServer)
                {
                    FinishGame action = new FinishGame { CanceledByUser = canceledByUser, Time = Time.timeSinceLevelLoad };
                    GameSession session = this;
                    session.AddAction(action);
                    action.Apply(ref session);

                    if (Logic != null && Network.isServer)
                    {
                        Logic.SendGameAction(action, RPCMode.OthersBuffered);
                    }
                }
            }
            catch (System.Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        /// <summary>
        /// GearDown and GearUp record a gear change for one car in every network role and send
        /// nothing to other peers.
        /// </summary>
        public void GearDown(int userId, int carIndex)
        {
            if (this.IsReplay)
                return;

            try
            {
                GameSession session = this;
                GearDown action = new GearDown { Time = Time.timeSinceLevelLoad, UserId = (byte)userId, CarIndex = (byte)carIndex };
                session.AddAction(action);
                action.Apply(ref session);
            }
            catch (System.Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        public void GearUp(int userId, int carIndex)
        {
            if (this.IsReplay)
                return;

            try
            {
                GameSession session = this;
                GearUp action = new GearUp { Time = Time.timeSinceLevelLoad, UserId = (byte)userId, CarIndex = (byte)carIndex };
                session.AddAction(action);
                action.Apply(ref session);
            }
            catch (System.Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        /// <summary>
        /// Records extra time for a player. When the server adds time to its own MainPlayer, it
        /// sends a SetPlayerTime action to each other player, addressed to that player's
        /// NetworkPlayerOwner. This carries MainPlayer.Time as read after Apply.
        /// </summary>
        public void IncreasePlayerTime(int user, float t)
        {
            if (this.IsReplay)
                return;
            
            try
            {
                IncreasePlayerTime action = new IncreasePlayerTime { Time = Time.timeSinceLevelLoad, UserId = (byte)user, IncTime = t };
                GameSession session = this;
                session.AddAction(action);
                action.Apply(ref session);

                //send new time to players
                if (Logic != null && NetworkSystem.IsMultiplayer() && Network.isServer && user == MainPlayer.Index)
                {
                    // One SetPlayerTime object is reused for every recipient. Its UserId is
                    // overwritten before each send.
                    SetPlayerTime setPlayerTimeAction = new SetPlayerTime();
                    for (int i = 0; i < Players.Count; i++)
                    {
                        if (Players[i].Index == user) continue;
                            setPlayerTimeAction.UserId = Players[i].Index;
                        setPlayerTimeAction.PlayerTime = MainPlayer.Time;
                        Logic.SendGameAction(setPlayerTimeAction, RPCMode.OthersBuffered, Players[i].NetworkPlayerOwner);
                    }
                }
            }
            catch (System.Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        /// <summary>
        /// Unlike the recording methods, this also works in a replay. There it sets replayPaused
        /// and applies the pause without recording it. In both cases the action is sent to other
        /// peers whenever Logic is set, with no server check.
        /// </summary>
        public void PauseGame(byte userIndex)
        {
            try
            {

                if (IsReplay)
                    replayPaused = true;
                GameSession session = this;
                PauseGame action = new PauseGame { Time = Time.timeSinceLevelLoad , UserIndex = userIndex };
                if (!IsReplay)
                    session.AddAction(action);
                action.Apply(ref session);
                if (session.Logic != null)
                {
                    Logic.SendGameAction(action, RPCMode.OthersBuffered);
                }
            }
            catch (System.Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        /// <summary>
        /// Same guards and order as FinishGame — replay, already finished, then single player or
        /// server only — but recording PreFinishGame.
        /// </summary>
        public void PreFinishGame()
        {
            if (IsReplay)
                return;
            if (gameFinished) return;
            try
            {
                if (!NetworkSystem.IsMultiplayer() || Network.isServer)
                {
                    PreFinishGame action = new PreFinishGame { Time = Time.timeSinceLevelLoad };
                    GameSession session = this;
                    session.AddAction(action);
                    action.Apply(ref session);

                    if (Logic != null && Network.isServer)
                    {
                        Logic.SendGameAction(action, RPCMode.OthersBuffered);
                    }
                }
            }
            catch (System.Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        /// <summary>
        /// The end point is recorded only in single player or on the server, which sends it before
        /// applying, as in CollectCone.
        /// </summary>
        public void ReachEnd(int userId, int carIndex)
        {
            if (gameFinished)
                return;

            if ( this.IsReplay )
                return;

            try
            {
                if (!NetworkSystem.IsMultiplayer() || Network.isServer)
                {
                    GameSession session = this;
                    if (session.IsReplay)
                    {
                        Debug.LogError("game is replay disable this please");
                        return;
                    }

                    ReachEnd action = new ReachEnd { Time = Time.timeSinceLevelLoad, UserId = (byte)userId , CarIndex = (byte) carIndex};
                    if (Network.isServer)
                    {
                        if (Logic != null)
                                Logic.SendGameAction(action, RPCMode.OthersBuffered);
                    }
                    session.AddAction(action);
                    action.Apply(ref session);
                }
            }
            catch (System.Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        /// <summary>
        /// Here the server applies the removal first and only then sends it to the other peers.
        /// </summary>
        public void RemovePlayer(string userId)
        {
            if (IsReplay)
                return;

            try
            {
                if (!NetworkSystem.IsMultiplayer() || Network.isServer)
                {
                    GameSession session = this;
                    RemovePlayer action = new RemovePlayer { Time = Time.timeSinceLevelLoad, UserId = userId };
                    session.AddAction(action);
                    action.Apply(ref session);

                    if (Network.isServer)
                    {
                        if (Logic != null)
                                Logic.SendGameAction(action, RPCMode.OthersBuffered);
                    }
                }
            }
            catch (System.Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        /// <summary>
        /// Mirror of PauseGame: clears replayPaused in a replay, records only outside one, and
        /// always applies, sending whenever Logic is set.
        /// </summary>
        public void ResumeGame(byte userIndex)
        {
            try
            {
                if (IsReplay)
                    replayPaused = false;
                GameSession session = this;
                ResumeGame action = new ResumeGame { Time = Time.timeSinceLevelLoad , UserIndex = userIndex };
                if (!IsReplay)
                    session.AddAction(action);
                action.Apply(ref session);
                if (session.Logic != null)
                {
                    Logic.SendGameAction(action, RPCMode.OthersBuffered);
                }
            }
            catch (System.Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        /// <summary>
        /// Records an absolute player time. This is the action type that IncreasePlayerTime sends
        /// to the other players.
        /// </summary>
        public void SetPlayerTime(int user, float t)
        {
            if (this.IsReplay)
                return;

            try
            {
                SetPlayerTime action = new SetPlayerTime { Time = Time.timeSinceLevelLoad, UserId = (byte)user, PlayerTime = t };
                GameSession session = this;
                session.AddAction(action);
                action.Apply(ref session);
            }
            catch (System.Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        public void SetupGame()
        {
            if (this.IsReplay)
                return;

            try
            {
                GameSession session = this;
                SetupGame action = new SetupGame { Time = Time.timeSinceLevelLoad };
                session.AddAction(action);
                action.Apply(ref session);
            }
            catch (System.Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        /// <summary>
        /// Returns the recorded ShowCount action so the caller can use it, or null in a replay or
        /// on error. The count is stored as a byte.
        /// </summary>
        public ShowCount ShowCount(int count)
        {
            if (IsReplay)
                return null;

            try
            {
                ShowCount action = new ShowCount { Time = Time.timeSinceLevelLoad, Count = (byte)count };
                GameSession session = this;
                session.AddAction(action);
                action.Apply(ref session);
                return action;
            }
            catch (System.Exception ex)
            {
                Debug.LogException(ex);
            }
            return null;
        }
        /// <summary>
        /// Gold price of the next save-me, chosen by how many have been used. A SaveMeCount of 0 or
        /// 1 costs 1, then 2, 4, 6, 8, 10, 15 and 30 for counts 2 to 8, and 50 for any count of 9
        /// or more.
        /// </summary>
        public int GetSaveMeGoldPrice()
        {
            if (SaveMeCount <= 1)
                return 1;
            else if (SaveMeCount <= 2)
                return 2;
            else if (SaveMeCount <= 3)
                return 4;
            else if (SaveMeCount <= 4)
                return 6;
            else if (SaveMeCount <= 5)
                return 8;
            else if (SaveMeCount <= 6)
                return 10;
            else if (SaveMeCount <= 7)
                return 15;
            else if (SaveMeCount <= 8)
                return 30;
            else
                return 50;
        }

        /// <summary>
        /// Must run before ShowSaveMeMessage, which reads SaveMeObject. The resource name depends
        /// on two choices: the FirstXCones logic picks the cone variant, and an iPhone aspect adds
        /// the _iphone suffix, giving four possible prefabs. The instance is renamed, its
        /// SaveMeMessage component cached, and then it is hidden.
        /// </summary>
        public void InitializeSaveMe()
        {
            string saveMeMessage = "SaveMeMessage";
			if (UILayout.IsIphoneAspect())
				saveMeMessage = "SaveMeMessage_iphone";
            if (Property.Logic == LorleMex.GameLogic.FirstXCones)
            {
                saveMeMessage = "SaveMecone";
				if (UILayout.IsIphoneAspect())
					saveMeMessage = "SaveMecone_iphone";
            }
            UnityEngine.GameObject saveMeObj = (UnityEngine.GameObject)UnityEngine.Resources.Load(saveMeMessage, typeof(GameObject));
            if (!saveMeObj)
            {
                Debug.LogError("cannot find SaveMeMessage");
            }
            UnityEngine.GameObject saveMeGO = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(saveMeObj);
            saveMeGO.name = ("SaveMeMessage");
            SaveMeObject = saveMeGO.GetComponent<SaveMeMessage>();
            SaveMeObject.gameObject.SetActive(false);
        }
        /// <summary>
        /// How much a save-me adds. FirstXCones gives a third of StartConeNumber, truncated and at
        /// least 3: 20 cones gives 6, and 5 cones gives 1, raised to 3. Elimination gives the full
        /// Time. Every other logic gives half the Time, at least 30: 90 gives 45, and 40 gives 20,
        /// raised to 30.
        /// </summary>
        public int GetSaveMeAddAmount()
        {
            int retVal = 0;
            GamePropertyV0 property = Property.ToLastVersion();
            if (property.Logic == LorleMex.GameLogic.FirstXCones)
            {
                retVal = (int)(property.StartConeNumber * 0.33);
                retVal = Mathf.Max(retVal, 3);
                return retVal;
            }
            else if (property.Logic == LorleMex.GameLogic.Elimination) {
                retVal = property.Time;
                return retVal;
            }
            else
            {
                retVal = (int)(property.Time * .5);
                retVal = Mathf.Max(retVal, 30);
                return retVal;
            }
        }
        /// <summary>
        /// Puts GetSaveMeAddAmount between the "_s +" and "s_" markers. The unit is Cones for
        /// FirstXCones and Seconds for every other logic.
        /// </summary>
        public string GetSaveMeMessage()
        {
            GamePropertyV0 property = Property.ToLastVersion();
            int amount = GetSaveMeAddAmount();
            if (property.Logic == LorleMex.GameLogic.FirstXCones)
            {
                return "Add _s + " + amount + " s_ Cones";
            }
            else
            {
                return "Add _s + " + amount + " s_ Seconds";
            }
        }
        /// <summary>
        /// Checks run in this order: an already visible prompt is logged and ignored; the simulator
        /// wizard finishes the game; a replay returns; and a disabled save-me also finishes the
        /// game. Only then is ShowSaveMe recorded and applied.
        /// </summary>
        public void ShowSaveMeMessage(int userId, int carIndex)
        {
            if (SaveMeObject.gameObject.activeSelf)
            {
                Debug.LogError("Save Me is already visible");
                return;
            }

            GamePropertyV0 property = Property.ToLastVersion();

            if (WizardManager.SimulatorWizard)
            {
                FinishGame();
                return;
            }
            if (IsReplay)
                return;

            if (!IsSaveMeEnabled)
            {
                FinishGame();
                return;
            }


            try
            {
                GameSession session = this;
                ShowSaveMe action = new ShowSaveMe { Time = Time.timeSinceLevelLoad, UserId = (byte)userId, CarIndex = (byte)carIndex };
                session.AddAction(action);
                action.Apply(ref session);
            }
            catch (System.Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        /// <summary>
        /// save is carried on the HideSaveMe action. What Apply does with it is not decided here.
        /// </summary>
        public void HideSaveMeMessage(bool save)
        {
            if (IsReplay)
                return;

            try
            {
                GameSession session = this;
                HideSaveMe action = new HideSaveMe { Time = Time.timeSinceLevelLoad, Save = save };
                session.AddAction(action);
                action.Apply(ref session);
            }
            catch (System.Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        /// <summary>
        /// Enabled only when the game property allows save-me and the count is within the limit. A
        /// MaxSaveMeCount of −1 means unlimited. With a limit of 2, counts 0, 1 and 2 pass and a
        /// count of 3 fails.
        /// </summary>
        public bool IsSaveMeEnabled
        {
            get
            {
                bool retVal = Property.EnableSaveMe && ((Property.MaxSaveMeCount == -1) || !(SaveMeCount > Property.MaxSaveMeCount));
                return retVal;
            }
        }

        /// <summary>
        /// Returns the recorded action, or null in a replay or on error.
        /// </summary>
        public StartDrive StartDrive()
        {
            if (IsReplay)
                return null;

            try
            {
                StartDrive action = new StartDrive { Time = Time.timeSinceLevelLoad };
                GameSession session = this;
                session.AddAction(action);
                action.Apply(ref session);
                return action;
            }
            catch (System.Exception ex)
            {
                Debug.LogException(ex);
            }
            return null;
        }
        /// <summary>
        /// Elapsed play time minus paused time. Before start it is 0, and after finish it is fixed
        /// at gameFinishTime − gameStartTime. Otherwise, with GameTime 100, start 10 and 5 s of
        /// finished pauses, it gives 85; if a pause began at 95 and is still on, 5 more is
        /// subtracted, giving 80.
        /// </summary>
        public float TimeSinceGameStarted
        {
            get
            {
                if (!GameStarted)
                    return 0;
                if (GameFinished)
                    return gameFinishTime - gameStartTime;

                float time = GameTime - gameStartTime - pauseTime;
                if (paused)
                {
                    time -= GameTime - lastPauseTime;
                }
                return time;
            }
        }


        public bool GameStarted
        {
            get { return gameStarted; }
            set { gameStarted = value; }
        }
        /// <summary>
        /// Returns null and records nothing when the game has already started or this is a replay.
        /// </summary>
        public StartGame StartGame()
        {
            if (gameStarted)
                return null;

            if (this.IsReplay)
                return null;

            try
            {
                StartGame action = new StartGame { Time = Time.timeSinceLevelLoad };
                GameSession session = this;
                session.AddAction(action);
                action.Apply(ref session);
                return action;
            }
            catch (System.Exception ex)
            {
                Debug.LogException(ex);
            }
            return null;
        }

        /// <summary>
        /// Hands a player's control from their current car to the car at carIndex. userId is used
        /// directly as an index into Players. The car left behind is given to its follow-cone
        /// component, aimed at the last spawned cone, with AI input applied only outside a replay.
        /// Extra setup below runs only for MainPlayer.
        /// </summary>
        public void SwitchToCar(int userId, int carIndex, bool enableControl)
        {
            try
            {
                   GameSession session = this;
                    byte userId0 = (byte)userId;
            byte carIndex0 = (byte)carIndex;
            bool enableControl0 = enableControl;
            GamePropertyV0 property = session.Property.ToLastVersion();
            var play = session.Players[userId0];
            if (play.CurrentCarIndex != -1)
            {
                if (play.CarsData[play.CurrentCarIndex].ai)
                    play.CarsData[play.CurrentCarIndex].ai.applyInput = !session.IsReplay;

                play.CarsData[play.CurrentCarIndex].fc.enabled = true;
                if (session.LastSpawnedCone)
                    play.CarsData[play.CurrentCarIndex].fc.GotoCone(session.LastSpawnedCone);

                session.rlInput.enabled = false;
            }
            // CurrentCarIndex is assigned before the range check. A carIndex of −1 becomes 255
            // after the byte cast and is rejected by the check, with only the error logged.
            play.CurrentCarIndex = carIndex0;

            if (carIndex0 == 255 || carIndex0 >= play.CarsData.Count)
            {
                Debug.LogError("CarIndex is out of range " + carIndex0 + " out of " + play.CarsData.Count);
                return;
            }
            if (carIndex0 != 255 && carIndex0 < play.CarsData.Count)
                play.MainCar = play.CarsData[(int)carIndex0];
            else
            {
                Debug.LogError(" wrong CarIndex "+ carIndex0);
            }
            // For MainPlayer, the new car's CarControl replaces slot 0 of the scene's CarMain,
            // which is then passed to DisableCar and SelectCar in that order. Input is relayed
            // only when the player's first car (index 0) is selected.
            if (play == session.MainPlayer && play.MainCar != null)
            {
                CarControl plCar = play.MainCar.carControl;
                CarMain cm = (CarMain)UnityEngine.Object.FindObjectOfType(typeof(CarMain));
                cm.Cars[0] = plCar;

                cm.DisableCar(cm.Cars[0]);
                cm.SelectCar(cm.Cars[0]);
                
                if (play.CurrentCarIndex == 0)
                {
                    if (session.rlInput == null)
                        session.rlInput = (RelayGUIInput)UnityEngine.Object.FindObjectOfType(typeof(RelayGUIInput));
                    session.rlInput.CarObject = session.MainPlayer.MainCar.Obj;
                }
                // Controls are never enabled in a replay. The on-screen controls are shown only
                // after the game has started.
                if (session.IsReplay)
                    enableControl0 = false;

                play.CarsData[play.CurrentCarIndex].EnableControl = enableControl0;
                if (session.GameStarted)
                   session.  rlInput.ShowControls = enableControl0;

                
                
                if (session.LastSpawnedCone)
                {
                    session.camLookAt.pos = play.MainCar.Obj.transform;
                    session.camLookAt.target = session.LastSpawnedCone.transform;
                    session.  camLookAt.positionY = session.MainPlayer.MainCar.carCameras.viewHeight;
                }

                GameObject mainCar = plCar.gameObject;

                AirTime airTime = mainCar.GetComponent<AirTime>();
                if (airTime == null) airTime = mainCar.AddComponent<AirTime>();

                Flipping flipping = mainCar.GetComponent<Flipping>();
                if (flipping == null) flipping = mainCar.AddComponent<Flipping>();

                // CheckCloseShave is kept only on the selected car: it is added there when missing
                // and removed immediately from every other car of the player.
                for (int i = 0; i < play.CarsData.Count; i++)
                {
                    CheckCloseShave checkCloseShave = play.CarsData[i].Obj.GetComponent<CheckCloseShave>();
                    if (i == carIndex0)
                    {
                        if (checkCloseShave == null) checkCloseShave = mainCar.AddComponent<CheckCloseShave>();
                    }
                    else
                    {
                        if (checkCloseShave != null) UnityEngine.Object.DestroyImmediate(checkCloseShave, true);
                    }
                }

                DriftMadness driftMadness = (DriftMadness)UnityEngine.Object.FindObjectOfType(typeof(DriftMadness));
                if (driftMadness != null) driftMadness.CarObject = session.MainPlayer.MainCar.Obj;

                // In the FearFactor logic a Passenger prefab is placed under the car's
                // PassengerSeatPosition child. The prefab's own position, rotation and scale are
                // reused as its local offset inside the seat. FearManager.Init is called whether
                // or not the seat was found.
                if (property.Logic == LorleMex.GameLogic.FearFactor)
                {
                    Transform passengerSeatPos = mainCar.transform.FindChild("PassengerSeatPosition");
                    if (passengerSeatPos == null)
                    {
                        Debug.LogError("passengerSeat position not found.");
                    }
                    else
                    {
                        UnityEngine.GameObject passenger = null;
                        UnityEngine.GameObject passengerObj = (UnityEngine.GameObject)UnityEngine.Resources.Load("Passenger");
                        if (passengerObj != null && passengerSeatPos != null)
                            passenger = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(passengerObj, passengerObj.transform.position, passengerObj.transform.rotation);
                        passenger.transform.parent = passengerSeatPos.transform;
                        passenger.transform.localPosition = passengerObj.transform.position;
                        passenger.transform.localRotation = passengerObj.transform.rotation;
                        passenger.transform.localScale = passengerObj.transform.localScale;
                    }
                    FearManager fearManager = (FearManager)UnityEngine.Object.FindObjectOfType(typeof(FearManager));
                    if (fearManager != null) fearManager.Init();
                }

                session.updateRankLabel();
                if (session.IsReplay)
                {
                    session.rlInput.ShowControls = false;
                }
            }

                }
                            catch (System.Exception ex)
                {
                    Debug.LogException(ex);
                }    
        }

        /// <summary>
        /// Records and applies an UpdateConeFocus action. Nothing is recorded in a replay.
        /// </summary>
        public void UpdateConeFocus()
        {
            if (this.IsReplay)
                return;
            try
            {
                GameSession session = this;
                UpdateConeFocus action = new UpdateConeFocus { Time = Time.timeSinceLevelLoad };
                session.AddAction(action);
                action.Apply(ref session);
            }
            catch (System.Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        /// <summary>
        /// Converts the serialized property to its latest version on every read. Code below that
        /// calls ToLastVersion again on the result does so on an already converted value.
        /// </summary>
        public GamePropertyV0 Property { get { return property.ToLastVersion(); } }



        /// <summary>
        /// Setting true freezes the match. It records the pause start, freezes each player, and
        /// saves each car's local pose and AI input state. It disables sound, booster and visuals,
        /// hides the controls, zeroes MainPlayer's motor and steer input, and pauses every
        /// non-music audio source. Setting false reverses this: it adds the pause length to
        /// pauseTime and restores the AI input saved while pausing.
        /// </summary>
        public bool Paused
        {
            get
            {
                return paused;
            }
            set
            {
                paused = value;

                if (!paused)
                {
                    // The lastPauseTime guard means a resume with no pending pause adds nothing.
                    // Resetting it to 0 stops a second resume from counting the same pause twice.
                    if (lastPauseTime != 0)
                    {
                        pauseTime += Time.timeSinceLevelLoad - lastPauseTime;
                        lastPauseTime = 0;
                    }
                    for (int i = 0; i < Players.Count; i++)
                    {
                        PlayerData p = Players[i];
                        p.Freez = false;
                        for (int c = 0; c < p.CarsData.Count; c++)
                        {
                            CarData cd = p.CarsData[c];
                            cd.sound.enabled = true;
                            cd.booster.enabled = true;
                            if (cd.carVisual != null)
                                cd.carVisual.enabled = true;
                            if (cd.ai)
                            {
                                // AIEnabled holds the value saved while pausing, so a resume
                                // without a prior pause restores whatever AIEnabled already held.
                                cd.ai.applyInput = cd.AIEnabled;
                            }
                            if (cd.sound)
                            {
                                cd.sound.RefreshSound();
                            }
                        }
                    }

                    // Controls come back only if MainPlayer's main car still has control enabled.
                    rlInput.ShowControls = MainPlayer.MainCar.EnableControl;


                    foreach (ControlAudioVolume redo in allPlayedAudio)
                    {
                        if (redo == null)
                            continue;
                        if (redo.audio == null)
                            continue;
                        redo.audio.Play();
                    }

                    foreach (ControlAudioVolumeJava redo in allPlayedAudioJava)
                    {
                        if (redo == null)
                            continue;
                        if (redo.audio == null)
                            continue;
                        redo.audio.Play();
                    }
                }
                else
                {
                    // Cars without an Obj are logged and skipped while pausing. Their sound,
                    // booster and AI are left running.
                    lastPauseTime = Time.timeSinceLevelLoad;
                    for (int i = 0; i < Players.Count; i++)
                    {
                        PlayerData p = Players[i];
                        p.Freez = true;
                        for (int c = 0; c < p.CarsData.Count; c++)
                        {
                            CarData cd = p.CarsData[c];
                            if (cd.Obj == null)
                            {
                                Debug.LogError("car obj is null");
                                continue;
                            }
                            cd.freezPos = cd.Obj.transform.localPosition;
                            cd.freezRot = cd.Obj.transform.localRotation;
                            cd.sound.enabled = false;
                            cd.booster.enabled = false;
                            if (cd.ai)
                            {
                                cd.AIEnabled = cd.ai.applyInput;
                                cd.ai.applyInput = false;
                            }
                            if (cd.carVisual != null)
                                cd.carVisual.enabled = false;
                        }
                    }
                    rlInput.ShowControls = false;

                    if (MainPlayer != null && MainPlayer.MainCar != null)
                    {
                        MainPlayer.MainCar.carControl.motorInput = 0;
                        MainPlayer.MainCar.carControl.steerInput = 0;
                    }


                    allPlayedAudio.Clear();
                    allPlayedAudioJava.Clear();
                    // All AudioSources in the scene are scanned. A source tagged as Music by
                    // either volume component hits `continue`, so it is neither listed nor paused
                    // and keeps playing through the pause.
                    AudioSource[] sources = (UnityEngine.Object.FindObjectsOfType(typeof(AudioSource)) as AudioSource[]);
                    foreach (AudioSource so in sources)
                    {
                        ControlAudioVolume cav = so.GetComponent<ControlAudioVolume>();
                        if (cav != null)
                        {
                            if (cav.audioType == ControlAudioVolume.AudioType.Music)
                                continue;
                        }
                        allPlayedAudio.Add(cav);

                        ControlAudioVolumeJava cavj = so.GetComponent<ControlAudioVolumeJava>();
                        if (cavj != null)
                        {
                            if (cavj.audioType == AudioTypeJava.Music)
                                continue;
                        }
                        allPlayedAudioJava.Add(cavj);
                        so.Pause();
                    }

                    inGameGui.continousAward.enabled = false;
                }
            }
        }
        /// <summary>
        /// Finds the player's position in Players by matching Profile.Name, or returns −1 when no
        /// player matches.
        /// </summary>
        public int GetIndexOf(string userId)
        {
            for (int i = 0; i < Players.Count; i++)
            {
                if (Players[i].Profile.Name == userId)
                    return i;
            }
            return -1;
        }
        /// <summary>
        /// Gives the car's index within its own player's CarsData, not across all players, or −1
        /// when it is not found.
        /// </summary>
        public int GetIndexOf(CarData car)
        {
            for (int i = 0; i < car.player.CarsData.Count; i++)
            {
                if (car.player.CarsData[i] == car)
                    return i;
            }
            return -1;
        }
        /// <summary>
        /// The finished and replay checks only log a warning; the action is appended in every case.
        /// </summary>
        public void AddAction( GameAction action )
        {
            if (this.gameFinished)
            {
                Debug.LogWarning("Game Finished Please Stop Recording Actions , action is " + action.GetType().ToString());
            }
            if (this.IsReplay)
            {
                Debug.LogWarning("game is replay you can not record in replay , action is " + action.GetType().ToString());
            }
            this.gameActions.Add(action);
        }
        public int GameActionsCount { get { return gameActions.Count; } }
        public GameAction GetAction(int index)
        {
            return gameActions[index];
        }

        /// <summary>
        /// Gems spent in this game: nitro bought times the profile's nitro price, plus the save-me
        /// total. With 3 nitros at 5 and 4 paid for save-me, the result is 19.
        /// </summary>
        public int GetGemsUsedInGame()
        {
            ProfileV0 profile = WizardManager.Current.Profile;
            int usedGem = MainPlayer.BoughtNitro * profile.NitroPrice + TotalSaveMePaid;
            return usedGem;
        }

        /// <summary>
        /// A plain flag, separate from Paused: setting it does not run the freeze or audio logic.
        /// </summary>
        public bool GamePaused
        {
            get { return gamePaused; }
            set { gamePaused = value; }
        }

        public PlayerData GetPlayerData(string name)
        {
            foreach (PlayerData p in Players)
            {
                if (p.Profile.Name == name)
                    return p;
            }
            return null;
        }
        /// <summary>
        /// Returns the first player whose name differs from the one given, or null. In a two-player
        /// match this is the opponent; with more players only the first such player is returned.
        /// </summary>
        public PlayerData GetPlayerDataNot(string name)
        {
            foreach (PlayerData p in Players)
            {
                if (p.Profile.Name != name)
                    return p;
            }
            return null;
        }
        public PlayerData GetPlayerDataNot(int id)
        {
            foreach (PlayerData p in Players)
            {
                if (p.Index != id)
                    return p;
            }
            return null;
        }
        /// <summary>
        /// Returns the car object at index for the first player with that name, or null when no
        /// player matches.
        /// </summary>
        public GameObject GetCarObject(string name, int index)
        {
            foreach (PlayerData p in Players)
            {
                if (p.Profile.Name == name)
                    return p.CarsData[index].Obj;
            }
            return null;
        }

        public GarageBoard scoreBoard;
        public GarageBoard multiplayerScoreBoard;

        void Restart()
        {
        }

        /// <summary>
        /// Counts players with at least one car still in play; the inner loop stops at the first
        /// live car. With player A having 2 live cars and player B none, the result is 1, while
        /// NotEliminatedCarsCount below gives 2.
        /// </summary>
        public int NotEliminatedPlayersCount
        {
            get
            {
                int c = 0;
                for (int i = 0; i < Players.Count; i++)
                {
                    PlayerData p = Players[i];
                    for (int k = 0; k < p.CarsData.Count; k++)
                    {
                        if (!p.CarsData[k].eliminated)
                        {
                            c++;
                            break;
                        }
                    }
                }
                return c;
            }
        }

        public int NotEliminatedCarsCount
        {
            get
            {
                int c = 0;
                for (int i = 0; i < Players.Count; i++)
                {
                    PlayerData p = Players[i];
                    for (int k = 0; k < p.CarsData.Count; k++)
                    {
                        if (!p.CarsData[k].eliminated)
                        {
                            c++;
                        }
                    }
                }
                return c;
            }
        }

        /// <summary>
        /// True when every car of the first non-main player is eliminated, which includes the case
        /// where that player has no cars.
        /// </summary>
        public bool EnemyEliminated
        {
            get
            {
                PlayerData enemy = GetPlayerDataNot((int)MainPlayer.Index);
                for (int i = 0; i < enemy.CarsData.Count; i++)
                {
                    if (!enemy.CarsData[i].eliminated)
                        return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Serializes the session through TelvabexSerializer.serialize into a memory stream and
        /// returns the stream's bytes.
        /// </summary>
        public byte[] SerializeToBytes()
        {
            MemoryStream str = new MemoryStream();
            TelvabexSerializer.serialize(str, this);
            return str.ToArray();
        }

        /// <summary>
        /// Builds a result snapshot from each player's Snapshot and the session totals, with the
        /// profile taken from the current wizard. Each player's WinPercentage and BonusPercentage
        /// are then filled from the x and y of CalculateWinPercentage. This happens after
        /// construction because that method runs on the assembled snapshot.
        /// </summary>
        public LorleMex.GameSessionSnapshot Snapshot
        {
            get
            {
                PlayerDataSnapshot[] pds = new PlayerDataSnapshot[Players.Count];
                for (int i = 0; i < Players.Count; i++)
                {
                    pds[i] = Players[i].Snapshot;
                }
                LorleMex.GameSessionSnapshot retVal = new LorleMex.GameSessionSnapshot 
                {
                    Players = pds,
                    MainPlayerIndex = MainPlayer.Index,
                    Property = Property.ToLastVersion().Snapshot,
                    TotalTimeOfSession = gameFinishTime - gameStartTime,
                    MaxPoles = MaxPoles,
                    SaveMeCount = SaveMeCount,
                    TotalSaveMePaid = TotalSaveMePaid,
                    CanceledByUser = CanceledByUser,
                    Date = Date,
                    MarketID = MarketID,
                    UserData = UserData
                };
                retVal.profile = WizardManager.Current.Profile;
                retVal.Attacker = Attacker;
                for (int k = 0; k < pds.Length; k++)
                {
                    PBVector2 r = retVal.CalculateWinPercentage(retVal.Players[k].Profile.Name);
                    retVal.Players[k].WinPercentage = r.x;
                    retVal.Players[k].BonusPercentage = r.y;
                }
                retVal.MatchId = MatchId;
                retVal.IsRevenge = IsRevenge;
                retVal.FindMatch = retVal.profile.FindMatch;
                return retVal;
            }
        }

        /// <summary>
        /// Every car of every player, sorted by cones collected, most first. List.Sort is not
        /// stable, so cars with equal counts may come out in any order.
        /// </summary>
        public List<CarData> GetCarBasedScoreRanking()
        {
            List<CarData> carMix = new List<CarData>();
            foreach (PlayerData p in Players)
            {
                foreach (CarData d in p.CarsData)
                {
                    carMix.Add(d);
                }
            }
            carMix.Sort((CarData x, CarData y) => { return y.ConeCollected.Count.CompareTo(x.ConeCollected.Count); });
            return carMix;
        }

        /// <summary>
        /// Players sorted by Score, highest first, with ties in no guaranteed order.
        /// </summary>
        public List<PlayerData> GetGarageBasedRanking()
        {
            List<PlayerData> carMix = new List<PlayerData>();
            foreach (PlayerData p in Players)
            {
                carMix.Add(p);
            }
            carMix.Sort((PlayerData x, PlayerData y) => { return y.Score.CompareTo(x.Score); });
            return carMix;
        }

        /// <summary>
        /// Refreshes the in-game score board: one garage row per player and one score entry per
        /// car. It returns early once the game is finished or the rank GUI is missing. Any
        /// exception is logged rather than thrown.
        /// </summary>
        public void updateRankLabel()
        {
            try
            {
                GamePropertyV0 property = Property.ToLastVersion();
                if (gameFinished)
                    return;
                if (inGameGui == null || inGameGui.rankObject == null)
                    return;

                // The board is chosen on first use and kept: the multiplayer board for DeathMatch,
                // the regular board otherwise.
                if (this.scoreBoard == null)
                {
                    if (property.Mode == GameMode.DeathMatch)
                    {
                        this.scoreBoard = this.inGameGui.multiplayerScoreBoards;
                    }
                    else
                    {
                        this.scoreBoard = this.inGameGui.scoreBoards;
                    }
                }



                List<PlayerData> carMix = new List<PlayerData>();
                serverUtiles.AddRange(carMix, Players);
                // MainPlayer is moved to slot 0 by swapping with whoever was there, so the first
                // garage is always the local player. Players [A, B, Main] become [Main, B, A].
                for (int i = 1; i < carMix.Count; i++)
                {
                    if (carMix[i] == MainPlayer)
                    {
                        carMix[i] = carMix[0];
                        carMix[0] = MainPlayer;
                        break;
                    }
                }

                for (int g = 0; g < this.scoreBoard.Garages.Count; g++)
                {
                    GarageScore garage = this.scoreBoard.Garages[g];


                    // A garage is hidden when there is no player for its slot, or when a non-main
                    // player's profile lists no cars. A hidden slot that still has a player keeps
                    // being updated below.
                    if (g >= carMix.Count || (carMix[g].Profile.Name != MainPlayer.Profile.Name && (carMix[g].Profile.Cars == null || carMix[g].Profile.Cars.Length == 0)))
                    {
                        if (garage.gameObject.activeSelf)
                            garage.gameObject.SetActive(false);
                        if (g >= carMix.Count)
                            continue;
                    }
                    else
                    {
                        if (!garage.gameObject.activeSelf)
                            garage.gameObject.SetActive(true);

                    }
                    if (carMix[g] == MainPlayer)
                    {
                        garage.garageLabel.text = "";
                        garage.garageLabel.text = WizardManager.Current.Profile.NickName;
                    }
                    else
                    {
                        garage.garageLabel.text = "";
                        garage.garageLabel.text = carMix[g].Profile.NickName;
                    }
                    // The cone logics show "collected/target", for example "3/10". Elimination
                    // hides the score label the first time through. Other logics show the plain
                    // count.
                    if (property.Logic == LorleMex.GameLogic.FirstXCones || property.Logic == LorleMex.GameLogic.ConeTime)
                    {
                        garage.garageScoreLabel.text = carMix[g].ConeCollected.Count.ToString() + "/" + property.ConeNumber;
                    }
                    else if (property.Logic == LorleMex.GameLogic.Elimination && garage.garageScoreLabel.gameObject.activeSelf) 
                    {
                            garage.garageScoreLabel.gameObject.SetActive (false);
                    }
                    else
                    {
                        garage.garageScoreLabel.text = carMix[g].ConeCollected.Count.ToString();
                    }

                    // Each player's photo is set once. GuiPhotoIsSeted stops later refreshes from
                    // reloading it. Photo strings containing the checked substring go through
                    // Profile.SetPhotoTo; others are used as a file path.
                    if (!carMix[g].GuiPhotoIsSeted)
                    {
                        if (carMix[g].Profile.Photo != null)
                        {
                            if (carMix[g].Profile.Photo.Contains("facebook"))
                            {
                                carMix[g].Profile.SetPhotoTo(garage.photo);

                            }
                            else
                            {
                                garage.photo.File = carMix[g].Profile.Photo;
                            }
                            carMix[g].GuiPhotoIsSeted = true;
                        }
                    }
                    // Score entries beyond the player's car count are hidden. Each visible entry
                    // is linked back to its car through playerScore, and shows "x" plus the car's
                    // cone count and the driver icon, or a blank placeholder when the car has no
                    // driver.
                    for (int c = 0; c < garage.Players.Count; c++)
                    {
                        PlayerScore ps = garage.Players[c];
                        if (c >= carMix[g].CarsData.Count)
                        {
                            if (ps.gameObject.activeSelf)
                                ps.gameObject.SetActive(false);
                            continue;
                        }
                        if (!ps.gameObject.activeSelf)
                            ps.gameObject.SetActive(true);
                        carMix[g].CarsData[c].playerScore = ps;
                        ps.scoreLabel.text = "x" + carMix[g].CarsData[c].ConeCollected.Count.ToString();

                        DriverItemV0 driverItem = carMix[g].CarsData[c].driver;
                        if (driverItem != null)
                        {
                            ps.face.File = driverItem.GetIcon();
                        }
                        else
                        {
                            ps.face.File = "team_creation/driver_blank";

                        }
                        // The eliminated marker's animation plays only when the marker is first
                        // switched on. Later refreshes see it already active and leave it alone.
                        if (carMix[g].CarsData[c].eliminated)
                        {
                            if (!ps.eliminated.gameObject.activeSelf)
                            {
                                ps.eliminated.gameObject.SetActive(true);
                                ps.eliminated.enabled = true;
                                ps.animation.Play();
                            }
                        }

                    }
                }

            }
            catch (System.Exception ex)
            {
                Debug.LogException(ex);
            }
        }
        /// <summary>
        /// Picks the car to drop in an elimination round from among the cars still in play. The
        /// ranking is sorted with most cones first, so the tail holds the fewest. All cars tied on
        /// that lowest count are collected, and the one farthest from LastSpawnedCone is chosen.
        /// The result is (player index, car index), or (−1, −1) when no car is in play.
        /// </summary>
        public Vector2 CalculateLastNotEliminatedCar()
        {
            List<CarData> rank = GetRankingOfNotEliminated();
            if (rank == null || rank.Count == 0)
            {
                Debug.LogError("rank is empty ");
                return new Vector2(-1, -1);
            }

            List<CarData> sameScore = new List<CarData>();
            CarData lastCar = rank[rank.Count - 1];
            int k = rank.Count - 1;
            // Walks back from the last entry while the cone count matches. Cone counts [5, 3, 2,
            // 2] give the two cars with 2. The k < 0 check stops the walk when every car is tied.
            while (rank[k].ConeCollected.Count == lastCar.ConeCollected.Count)
            {
                sameScore.Add(rank[k]);
                k--;
                if (k < 0)
                    break;
            }

            int playerIndex = -1;
            int carindex = -1;

            float maxDistance = 0;
            CarData maxDistanceCar = null;
            // maxDistance starts at 0 and the comparison is strict, so a car exactly on the cone
            // is never chosen. If every tied car is at distance 0 the result stays (−1, −1).
            for (int i = 0; i < sameScore.Count; i++)
            {
                CarData c = sameScore[i];
                float distanceFromCone = (LastSpawnedCone.transform.position - c.Obj.transform.position).magnitude;
                if (distanceFromCone > maxDistance)
                {
                    maxDistanceCar = sameScore[i];
                    maxDistance = distanceFromCone;
                    playerIndex = GetIndexOf(c.player.Profile.Name);
                    carindex = GetIndexOf(maxDistanceCar);
                }
            }

            return new Vector2(playerIndex, carindex);
        }

        /// <summary>
        /// Like GetCarBasedScoreRanking but without eliminated cars. CalculateLastNotEliminatedCar
        /// relies on its most-first order.
        /// </summary>
        public List<CarData> GetRankingOfNotEliminated()
        {
            List<CarData> carMix = new List<CarData>();
            foreach (PlayerData p in Players)
            {
                foreach (CarData d in p.CarsData)
                {
                    if (!d.eliminated)
                    {
                        carMix.Add(d);
                    }
                }
            }
            carMix.Sort((CarData x, CarData y) => { return y.ConeCollected.Count.CompareTo(x.ConeCollected.Count); });
            return carMix;
        }
        /// <summary>
        /// Career record for MainPlayer. The gains come from a fresh Snapshot, so the same snapshot
        /// rules and win percentage calculation apply. It also stores per-player cone totals and,
        /// per car, the cones collected and the elimination time.
        /// </summary>
        public LorleMex.CareerGameSessionSnapshotV0 GetCareerSession()
        {
            LorleMex.CareerGameSessionSnapshotV0 retVal = new LorleMex.CareerGameSessionSnapshotV0();
            LorleMex.GamePropertyV0 property = Property;
            LorleMex.GameSessionSnapshot h = Snapshot;
            retVal.Area = property.Hood;
            retVal.Garage = property.Garage;
            retVal.Game = property.Game;
            // WinPercentage on the career record is filled from the snapshot's BonusPercentage,
            // the y value of CalculateWinPercentage.
            retVal.WinPercentage = (float)h.GetPlayer(MainPlayer.Profile.Name).BonusPercentage;
            retVal.GainedXP = (int)h.GetXPGain(MainPlayer.Profile.Name);
            retVal.GainedCash = (int)h.GetMoneyGain(MainPlayer.Profile.Name);
            retVal.GainedGold = h.GetGoldGain(MainPlayer.Profile.Name);
            retVal.GainedTrophy = h.GetTrophyGain(MainPlayer.Profile.Name);
            retVal.Achieved = MainPlayer.Achievements.ToArray();
            // Special fuel used is always recorded as 1.
            retVal.UsedSpecialFuel = 1D;
            retVal.UsedNitro = MainPlayer.UsedNitro;
            retVal.BoughtNitro = MainPlayer.BoughtNitro;
            retVal.TotalSaveMePaid = TotalSaveMePaid;
            retVal.Time = Date;
            retVal.Players = new LorleMex.CareerPlayerDataSnapshotV0[Players.Count];
            for (int i = 0; i < Players.Count; i++)
            {
                retVal.Players[i] = new LorleMex.CareerPlayerDataSnapshotV0();
                retVal.Players[i].TotalCollectCone = Players[i].ConeCollected.Count;
                retVal.Players[i].Cars = new LorleMex.CareerCarDataSnapshotV0[Players[i].CarsData.Count];
                for (int k = 0; k < Players[i].CarsData.Count; k++)
                {
                    retVal.Players[i].Cars[k] = new LorleMex.CareerCarDataSnapshotV0();
                    retVal.Players[i].Cars[k].CollectedCone = Players[i].CarsData[k].ConeCollected.Count;
                    retVal.Players[i].Cars[k].EliminatedAt = Players[i].CarsData[k].eliminatedAt;
                }
            }
            return retVal;
        }
        /// <summary>
        /// Both coroutine methods forward to manager, which must be set before either is called.
        /// </summary>
        public void StopCoroutine(string routin)
        {
            manager.StopCoroutine(routin);
        }
        public void StartCoroutine(IEnumerator routin)
        {
            manager.StartCoroutine(routin);
        }

    }
}
