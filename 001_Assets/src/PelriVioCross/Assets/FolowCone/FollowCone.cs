/*
 * Steers AI cars toward the current cone target and decides, frame by frame, where each car's AI
 * should drive. Every initialized instance registers in the static allInstances list, and NewCone
 * pushes a new cone to all of them through GotoCone. Each Update then sets the AI override
 * destination to one of four places: the cone itself, the path tester's next point, a point beside
 * a nearby enemy to attack, or a blocking point between an enemy and the cone when guarding.
 * Accessible and AvoidTheEdge raycast while the cars' own colliders are moved to the ignore layer,
 * then restore the layers. Recording calls are routed to the first listed instance, which feeds
 * car and cone transforms into one shared CarsRecordedData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LorleMex; using GameLogic = LorleMex.GameLogic;
using PelriVio;

public class FollowCone : MonoBehaviour
{
    private static FollowCone lastScored;
    /// <summary>
    /// Registry of initialized instances in Init order. Index 0 owns recording (numberOne), and
    /// OnDestroy removes entries and promotes the next one.
    /// </summary>
    public static List<FollowCone> allInstances = new List<FollowCone>();
    /// <summary>
    /// Radius around the cone inside which attack and guard logic runs in Update, and the circle
    /// drawn by ConeDebugDraw.
    /// </summary>
    public static float maxConeAttackDist = 100;
    private CarMain carMain;
    [HideInInspector]
    public LineRenderer lineRenderer;
    [HideInInspector]
    public float maxConeDist = 10000;
    /// <summary>
    /// Enemies within 2 plus this distance of the car become attack candidates in Update; zero or
    /// less turns attacking off.
    /// </summary>
    public float AttackEnemyMinDist = 100;
    [HideInInspector]
    public bool mAttackTheTop = true;
    public AI4EdyVehiclePhysics a4evp;
    /// <summary>
    /// Invisible, collider-less sphere that Update and the guard logic move around as a synthetic
    /// destination for the AI.
    /// </summary>
    private GameObject tempTarget;
    [HideInInspector]
    public GameObject coneTarget;
    /// <summary>
    /// Spacing used by getEmptySlot, both for the step between candidate slots and for the
    /// clearance each slot needs.
    /// </summary>
    private float gapeSize = 5;

    /// <summary>
    /// True for the instance at index 0 of allInstances; recording calls on any other instance are
    /// forwarded to it.
    /// </summary>
    private bool numberOne;
    public float AISpeed = 100;
    [HideInInspector]
    public int teamId;
    private PathTester pathFinder;
    public static float playerSpawnMagnitePower = 0f;
    [HideInInspector]
    public static bool TakeNextSnape = false;
    /// <summary>
    /// Layer given to every child transform while the car guards the cone.
    /// </summary>
    public static int ConeProtectorLayer = 22;
    bool mProtectTheCone;
    public bool ToProtectTheCone
    {
        get
        {
            return mProtectTheCone;
        }
        set
        {
            // Unchanged values return early so the child hierarchy is not walked again.
            if (value == mProtectTheCone) return;
            mProtectTheCone = value;
            // GetComponentsInChildren also returns this object's own transform, so the root
            // changes layer too.
            Transform[] detector = GetComponentsInChildren<Transform>();
            foreach (Transform child in detector)
                child.gameObject.layer = mProtectTheCone ? ConeProtectorLayer : AIInputParams.InputStates.carIgnoreLayer; //to ignore in the static decals collisions  
        }
    }

    bool mDrageRaceMode;
    public float DragLaunch = 100;
    public float DragShiftAccurecy = 100;
    public bool DrageRaceMode
    {
        get
        {
            return mDrageRaceMode;
        }
        set
        {
            if (value == mDrageRaceMode) return;
            mDrageRaceMode = value;
        }
    }

    void Start()
    {
        // Init may already have been called from outside; the inited flag keeps the car from
        // registering twice.
        if (!inited) Init();

    }
    bool inited = false;
    private Transform TargetEnemyCar;
    public float coneChance;
    /// <summary>
    /// Registers the car and sets up its helpers and mode flags. Without a game session it disables
    /// the component before inited is set, so a later call can still run.
    /// </summary>
    public void Init()
    {
        if (GameSessionManager.Current == null)
        {
            enabled = false;
            return;
        }
        if (inited) return;//because of some health bar creation
        inited = true;
        allInstances.Add(this);
        a4evp = GetComponent<AI4EdyVehiclePhysics>();
        // Only the first car to register becomes numberOne.
        numberOne = allInstances.Count == 1;
        carMain = FindObjectOfType(typeof(CarMain)) as CarMain;
        // If Cars[0] is this very object the result is false; any other car gets true.
        mAttackTheTop = carMain == null || carMain.Cars.Length == 0 || carMain.Cars[0] == null ? true : carMain.Cars[0].gameObject != gameObject;

        // The laser line is created even for objects without vehicle physics, before the early
        // return below, so the debug drawing in Update always has a renderer.
        lineRenderer = (Instantiate(Resources.Load("Laser")) as GameObject).GetComponent<LineRenderer>();
        if (a4evp == null) return;//not a car car

        //remove the flares of the car lights
        Light[] lights = gameObject.GetComponentsInChildren<Light>();
        foreach (Light item in lights)
        {
            item.flare = null;
        }
        // The sphere is hidden and loses its collider below, so it only marks a point for the AI
        // to drive to without being seen or hit.
        tempTarget = GameObject.CreatePrimitive(PrimitiveType.Sphere);
        tempTarget.transform.position = transform.position + transform.forward * 5;


        tempTarget.renderer.enabled = false;
        Destroy(tempTarget.collider);
        LorleMex.GamePropertyV0 gameProperty = GameSessionManager.Current.Property.ToLastVersion();
        pathFinder = gameObject.AddComponent<PathTester>();
        // Only attacking cars can become guards, and only in GuardedCones games.
        if (mAttackTheTop)
            ToProtectTheCone = gameProperty.Logic == GameLogic.GuardedCones;
        DrageRaceMode = gameProperty.Logic == GameLogic.DragRace;
        a4evp.DrageRaceMode = 1;
    }

    /// <summary>
    /// Looks for a free spot beside pos for rows i = 1..9. The right candidate sits half a gap
    /// further forward than the left; a candidate is free when no live instance is within gapeSize
    /// of it. Right is tried first (direction 1), then left (direction 2). If all rows are taken,
    /// pos is returned and direction is left as it was. Example with gapeSize 5, i = 1: right is
    /// 7.5 ahead and 5 right, left is 5 ahead and 5 left.
    /// </summary>
    Vector3 getEmptySlot(Vector3 pos, Vector3 forward, Vector3 right, ref int direction)
    {
        for (int i = 1; i < 10; i++)
        {
            Vector3 testR = pos + forward * (i + .5f) * gapeSize + right * gapeSize;
            Vector3 testL = pos + forward * i * gapeSize - right * gapeSize;
            bool r = true;
            bool l = true;

            foreach (FollowCone item in allInstances)
            {
                if (item)
                {
                    if (Vector3.Distance(testR, item.transform.position) < gapeSize) r = false;
                    if (Vector3.Distance(testL, item.transform.position) < gapeSize) l = false;
                }
            }
            if (r)
            {
                direction = 1;
                return testR;
            }

            if (l)
            {
                direction = 2;
                return testL;
            }

        }
        return pos;
    }

    /// <summary>
    /// Projects point onto the segment from linePoint1 to linePoint2. Returns true only when the
    /// projection lies strictly inside the segment, giving the perpendicular distance; otherwise
    /// distance is float.MaxValue. direction comes back normalized. Example: line (0,0,0) to
    /// (10,0,0) with point (4,0,3) gives pointOnLine (4,0,0), distance 3 and true. A point
    /// projecting onto linePoint1 itself gives a zero vector, a dot of 0, and false.
    /// </summary>
    public static bool pointInBetweenPoints(Vector3 linePoint1, Vector3 linePoint2, Vector3 point, out Vector3 direction, out Vector3 pointOnLine, out float distance)
    {
        Vector3 vect = direction = linePoint2 - linePoint1;
        Vector3 POL = Vector3.Project(point - linePoint1, vect);
        pointOnLine = POL + linePoint1;
        direction.Normalize();
        if (Vector3.Dot(direction, POL.normalized) > 0 && vect.magnitude > POL.magnitude)//if the ray cross this point and on the line
        {
            distance = Vector3.Distance(pointOnLine, point);
            return true;
        }
        distance = float.MaxValue;
        return false;
    }


    /// <summary>
    /// Takes a new cone unless it is null, already the target, or the object has no vehicle
    /// physics. A guarding car teleports next to the cone and faces the nearest enemy; other cars
    /// only turn to look at the cone when input is applied.
    /// </summary>
    public void GotoCone(GameObject go)
    {
        if (go != null && go != coneTarget && a4evp != null)
        {
            a4evp.AI.ConeColleted();
            a4evp.AI.OvrideDest = go.transform;
            coneTarget = go;
            if (ToProtectTheCone)
            {
                // coneTarget must be assigned first, because GetClosestEnemyToCone measures from
                // it.
                Transform me = GetClosestEnemyToCone();
                if (me == null)
                {
                    Debug.LogError("no enemy found");
                    // The cone and override destination are already set by now; only the respawn
                    // is skipped.
                    return;
                }
                transform.position = go.transform.position;
                float delta = Mathf.Atan2(me.forward.x, me.forward.z);
                transform.LookAt(me);
                int direction = 0;
                // The search starts one unit above the cone, along the facing set by LookAt.
                Vector3 dest = getEmptySlot(transform.position + Vector3.up, transform.forward, transform.right, ref direction);

                a4evp.AI.RespawnAtTransform(dest);
                // Turns about the up axis by the enemy heading, from Atan2(x, z), offset by a
                // quarter turn: minus for the right slot, plus for the left slot or when no slot
                // was found.
                transform.RotateAround(Vector3.up, delta + (direction == 1 ? -Mathf.PI / 2 : Mathf.PI / 2));

            }
            else if (a4evp.applyInput)
                a4evp.AI.lookAtTheCone = true;
        }
    }
    /// <summary>
    /// Broadcasts the cone to every live instance and, while recording, also logs it to the shared
    /// recording.
    /// </summary>
    public static void NewCone(GameObject go)
    {
        foreach (FollowCone item in allInstances)
        {
            if (item)
                item.GotoCone(go);
        }
        if (isRecording)
            inst.AddCone(go.transform);
    }
    /// <summary>
    /// Hands go to the first CamSmoothLookAtFromPos whose source is empty or currently a FollowCone
    /// car, then stops; cameras following anything else are left alone.
    /// </summary>
    public static void SetCameraSource(GameObject go)
    {
        CamSmoothLookAtFromPos[] cs = FindObjectsOfType(typeof(CamSmoothLookAtFromPos)) as CamSmoothLookAtFromPos[];
        foreach (CamSmoothLookAtFromPos item in cs)
        {
            if (item.pos == null)
            {
                item.pos = go.transform;
                return;
            }
            if (item.pos.GetComponent<FollowCone>() != null)
            {
                item.pos = go.transform;
                return;

            }
        }
    }
    /// <summary>
    /// Checks line of sight both ways between two objects, with rays 1.5 units up and as long as
    /// the gap. Both objects' colliders sit on the ignore layer meanwhile, so the rays do not hit
    /// the cars themselves. The reverse ray only runs if the forward one was clear. A trigger that
    /// is hit is moved onto the ignore layer for good, so later checks pass through it, but this
    /// call still reports blocked.
    /// </summary>
    public static bool Accessible(GameObject startPos, GameObject endPos)
    {
        bool noWall = true;

        int layerMask = AIInputParams.InputStates.carIgnoreLayerMask;
        // Inverting the mask makes the rays hit every layer except the ignore layer.
        layerMask = ~layerMask;
        int carLayer1 = startPos.layer;
        int carLayer2 = endPos.layer;
        AIInputParams.InputStates.SetLayerToColliders(startPos, AIInputParams.InputStates.carIgnoreLayer);
        AIInputParams.InputStates.SetLayerToColliders(endPos, AIInputParams.InputStates.carIgnoreLayer);
        Vector3 dir = endPos.transform.position - startPos.transform.position;
        RaycastHit hit;
        if (Physics.Raycast(startPos.transform.position + Vector3.up * 1.5f, dir.normalized, out hit, dir.magnitude, layerMask))
        {
            if (hit.collider.isTrigger)
                hit.collider.gameObject.layer = AIInputParams.InputStates.carIgnoreLayer;
            noWall = false;
        }
        if (noWall)
        {
            dir *= -1;
            if (Physics.Raycast(endPos.transform.position + Vector3.up * 1.5f, dir.normalized, out hit, dir.magnitude, layerMask))
            {
                if (hit.collider.isTrigger)
                    hit.collider.gameObject.layer = AIInputParams.InputStates.carIgnoreLayer;
                noWall = false;
            }
        }
        // Restores the layer read from each root object before the test.
        AIInputParams.InputStates.SetLayerToColliders(startPos, carLayer1);
        AIInputParams.InputStates.SetLayerToColliders(endPos, carLayer2);
        return noWall;
    }
    /// <summary>
    /// Casts a forward ray from upOffset height whose end is raised to the start height, so it
    /// never aims downward. On a hit it returns the hit distance and sets bouncePos to the
    /// reflection carried twice the hit distance away from the wall. On a miss it returns distance
    /// times 1.1 and leaves bouncePos unchanged. Example: a head-on hit at 4 units puts bouncePos 8
    /// units back from the wall.
    /// </summary>
    public static float AvoidTheEdge(GameObject startPos, float upOffset, float distance, ref Vector3 bouncePos)
    {

        int layerMask = AIInputParams.InputStates.carIgnoreLayerMask;
        layerMask = ~layerMask;

        int layer = startPos.layer;
        AIInputParams.InputStates.SetLayerToColliders(startPos, AIInputParams.InputStates.carIgnoreLayer);

        Vector3 start = startPos.transform.position + Vector3.up * upOffset;
        Vector3 end = (start + startPos.transform.forward);
        end.y = Mathf.Max(end.y, start.y);
        Ray ray = new Ray(start, end - start);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, distance, layerMask))
        {
            distance = hit.distance;
            Vector3 v3Reflect = Vector3.Reflect(ray.direction, hit.normal);
            bouncePos = hit.point + v3Reflect * hit.distance * 2;
        }
        else
            distance *= 1.1f;

        AIInputParams.InputStates.SetLayerToColliders(startPos, layer);
        return distance;
    }

    /// <summary>
    /// Among enemy cars roughly on this car's forward axis (ahead or behind, |cos| at least 0.8),
    /// heading toward the cone within 60 degrees of this car's direction, and in line of sight,
    /// keeps one that is nearer than the best so far and nearer the cone than the current bound.
    /// Both bounds tighten with each pick; the cone bound starts at this car's own distance to the
    /// cone.
    /// </summary>
    private Transform getClosestCar()
    {
        Transform outTrans = null;
        float minCarDist = maxConeDist;
        Vector3 mydirToCone = coneTarget.transform.position - transform.position;
        float myMagnitude = mydirToCone.magnitude;
        for (int i = 0; i < allInstances.Count; i++)
        {
            if (allInstances[i].teamId == teamId) continue;
            if (allInstances[i] == null || allInstances[i] == this) continue;
            Vector3 dir = allInstances[i].transform.position - transform.position;
            if (Mathf.Abs(Vector3.Dot(transform.forward, dir.normalized)) < .8f) continue;
            Vector3 dirToCone = coneTarget.transform.position - allInstances[i].transform.position;
            if (Vector3.Dot(mydirToCone.normalized, dirToCone.normalized) < .5f) continue;
            if (!Accessible(gameObject, allInstances[i].transform.gameObject)) continue;
            float dirConeM = dirToCone.magnitude;
            float dirM = dir.magnitude;
            if (minCarDist > dirM && myMagnitude > dirConeM)
            {
                minCarDist = dirM;
                myMagnitude = dirConeM;
                outTrans = allInstances[i].transform;
            }
        }
        return outTrans;
    }
    /// <summary>
    /// Sorts a copy of the list by distance to the cone. It returns the nearest car only when that
    /// car is another teammate facing the cone (cos at least 0.7) and some later teammate in the
    /// order is more than 10 units from it; otherwise it returns null.
    /// </summary>
    private Transform clearConeToMyMate()
    {
        List<FollowCone> cars = new List<FollowCone>();
        serverUtiles.AddRange(cars, allInstances);
        cars.Sort(delegate(FollowCone x, FollowCone y)
        {
            Vector3 dirx = coneTarget.transform.position - x.transform.position;
            Vector3 diry = coneTarget.transform.position - y.transform.position;
            return dirx.magnitude.CompareTo(diry.magnitude);
        });
        if (cars[0].teamId == teamId && cars[0] != this)
        {
            Transform trans = cars[0].transform;
            Vector3 directionToCone = coneTarget.transform.position - trans.position;
            if (Vector3.Dot(directionToCone.normalized, trans.forward) < 0.7f)
                return null;
            for (int i = 1; i < cars.Count; i++)//in a real game there are more than 2 car.. 
                if (cars[i].teamId == teamId && Vector3.Distance(trans.position, cars[i].transform.position) > 10)
                    return trans;
        }
        return null;
    }
    /// <summary>
    /// Scores from 0 to 100 how likely this car is to reach the cone. Alignment is max(0, cos -
    /// 0.5) * 2, from 0 to 1. The distance factor is 1 when distance minus speed is 0 or less and
    /// falls to 0 at 80. The speed factor ramps from 0 at 5 to 1 at 6. Example: driving straight at
    /// the cone at speed 10 from 50 away gives 1 * 2 * 0.5 * 50 = 50; a stopped car scores 0.
    /// </summary>
    private float getConeChance()
    {
        Vector3 myDirectionToCone = coneTarget.transform.position - transform.position;
        float velocity = rigidbody.velocity.magnitude;
        float rigidbodyVelocity = Mathf.Max(0, Vector3.Dot(myDirectionToCone.normalized, rigidbody.velocity.normalized) - .5f) * 2f;
        float dir = Mathf.Min(1f, Mathf.Max(0, 80 - (myDirectionToCone.magnitude - velocity)) / 80f);
        float vel = Mathf.Min(1, Mathf.Max(0, velocity - 5));
        return (rigidbodyVelocity + rigidbodyVelocity * vel) * dir * 50;

    }
    /// <summary>
    /// True when any other enemy's score, scaled by EnemyChance as a percent, beats this car's
    /// score. With the default 0 this can never happen, because scores from getConeChance are never
    /// negative.
    /// </summary>
    private bool checkEnemyChance()
    {
        float conecance = coneChance;
        for (int i = 0; i < allInstances.Count; i++)
        {
            if (allInstances[i] && allInstances[i] != this && allInstances[i].teamId != teamId && allInstances[i].coneChance * (EnemyChance / 100) > conecance)
                return true;
        }
        return false;
    }
    /// <summary>
    /// Same test as checkEnemyChance, for teammates scaled by TeamMateChance.
    /// </summary>
    private bool checkMateChance()
    {
        float conecance = coneChance;
        for (int i = 0; i < allInstances.Count; i++)
        {
            if (allInstances[i] && allInstances[i] != this && allInstances[i].teamId == teamId && allInstances[i].coneChance * (TeamMateChance / 100) > conecance)
                return true;
        }
        return false;
    }
    /// <summary>
    /// Returns the first enemy in list order within maxConeAttackDist of the cone, not the nearest
    /// one.
    /// </summary>
    private Transform AttackCloseEnemy()
    {
        for (int i = 0; i < allInstances.Count; i++)
        {
            if (allInstances[i].teamId != teamId && Vector3.Distance(coneTarget.transform.position, allInstances[i].transform.position) < maxConeAttackDist)
                return allInstances[i].transform;

        }
        return null;
    }
    /// <summary>
    /// Nearest car of another team to the cone, or null if every car shares this team.
    /// </summary>
    private Transform GetClosestEnemyToCone()
    {
        float dist = float.MaxValue;
        Transform outTrans = null;
        for (int i = 0; i < allInstances.Count; i++)
        {
            if (allInstances[i].teamId != teamId)
            {
                float newDist = Vector3.Distance(coneTarget.transform.position, allInstances[i].transform.position);
                if (newDist < dist)
                {
                    dist = newDist;
                    outTrans = allInstances[i].transform;
                }
            }
        }
        return outTrans;
    }
    /// <summary>
    /// Reads no distances. It counts the teammates listed before this car and returns true when
    /// that count is at least half the team. Example: four teammates listed A, B, C, D; for C the
    /// count is 2 against 4, so true, while A and B get false.
    /// </summary>
    private bool iAmTheClosestToEnemy(Transform eTrans)
    {
        int pos = 0;
        int total = 0;
        for (int i = 0; i < allInstances.Count; i++)
        {
            if (allInstances[i] == this)
                pos = total;
            if (allInstances[i].teamId == teamId)
                total++;
        }
        return pos >= (total) * 0.5;
    }
    void Update()
    {
        // Drag parameters are copied every frame, even when there is no cone.
        if (DrageRaceMode)
        {
            a4evp.AI.DragLaunch = DragLaunch;
            a4evp.AI.DragShiftAccurecy = DragShiftAccurecy;
        }
        if (coneTarget == null)
            return;
        // Stored each frame so other cars' checkEnemyChance and checkMateChance can compare
        // against it.
        coneChance = getConeChance();
        if (pathFinder != null)
            pathFinder.Target = coneTarget;
        // AISpeed is a percent, so 100 becomes 1.
        a4evp.AI.driverSpeed = AISpeed / 100;
        // The AI flags are cleared each frame so only this frame's decisions apply.
        a4evp.AI.mSlowDownForAwhile = false;
        a4evp.AI.mSteadyInPlace = false;
        // Cleared here, so cars that update later this frame see this frame's choice and earlier
        // cars see last frame's.
        TargetEnemyCar = null;
        Vector3 bouncePos = Vector3.zero;
        float distance = 100;
        Vector3 start = transform.position + Vector3.up * 1;
        Vector3 end = (start + transform.forward);
        end.y = Mathf.Max(end.y, start.y);

        a4evp.AI.slowdownWall = false;
        // coneVisibleDuration counts continuous seconds of line of sight and drops to zero the
        // moment the view is blocked.
        bool accessible = Accessible(gameObject, coneTarget);
        if (accessible)
            a4evp.AI.coneVisibleDuration += Time.deltaTime;
        else
            a4evp.AI.coneVisibleDuration = 0;
        if (distance < 1)//i need to avoid the wall
        {
            // Hard steering or a blocked cone sends the car to the bounce point; otherwise the AI
            // is only told to slow near the wall.
            if (Mathf.Abs(a4evp.AI.LastInputValue.steering) > 0.2 || !accessible)
            {
                tempTarget.transform.position = bouncePos;
                a4evp.AI.OvrideDest = tempTarget.transform;//point to tempTrans
            }
            else
                a4evp.AI.slowdownWall = true;//to dangerouse
        }
        else
        {
            Transform tempTrans = null;

            Vector3 dirToCone = coneTarget.transform.position - transform.position;
            float dirM = dirToCone.magnitude;

            if (tempTrans == null)
            {
                // Attacking only runs for attacking cars with a positive attack range, and only
                // while the cone is within maxConeAttackDist.
                if (mAttackTheTop && AttackEnemyMinDist > 0 && dirM < maxConeAttackDist)//if its my car do this
                {
                    PlayerData[] rk = GameSessionManager.Current.GetGarageBasedRanking().ToArray();
                    Transform tempTarget2 = null;
                    // Walks the garage ranking from last to first, skips cars already chasing
                    // someone, and takes the first enemy within 2 + AttackEnemyMinDist.
                    for (int k = rk.Length - 1; k >= 0; k--)
                    {
                        CarData car = rk[k].MainCar;
                        if (car != null)
                        {
                            FollowCone fc = car.Obj.GetComponent<FollowCone>();
                            if (fc.TargetEnemyCar) continue;
                            if (fc.teamId != teamId && fc.TargetEnemyCar != transform && Vector3.Distance(transform.position, fc.transform.position) < 2 + AttackEnemyMinDist)
                            {
                                tempTarget2 = fc.transform;
                                break;
                            }
                        }
                    }
                    if (tempTarget2 != null)
                    {
                        Vector3 enemyC = coneTarget.transform.position - tempTarget2.position;
                        // The enemy is attacked only if its heading to the cone is within 60
                        // degrees of this car's and it is no more than 1.2 times farther from the
                        // cone.
                        if (Vector3.Dot(enemyC.normalized, dirToCone.normalized) > 0.5f && enemyC.magnitude < dirM * 1.2f)
                            tempTrans = tempTarget2 == transform ? null : tempTarget2;
                    }
                    // A teammate already chasing the same enemy cancels this pick.
                    for (int i = 0; i < allInstances.Count; i++)
                    {
                        if (allInstances[i].teamId == teamId && allInstances[i] != this && allInstances[i].TargetEnemyCar == tempTrans)
                            tempTrans = null;
                    }
                }
            }
            if (tempTrans && !Accessible(gameObject, tempTrans.gameObject))
            {
                tempTrans = null;
            }
            if (tempTrans)
            {
                // Composing with LookRotation(Vector3.left) turns the away direction a quarter
                // turn, giving the two points 3 units to either side of the enemy; the side nearer
                // the cone is chosen.
                Vector3 aroundTargetA = transform.position - tempTrans.position;
                Quaternion toRotate = Quaternion.LookRotation(aroundTargetA.normalized) * Quaternion.LookRotation(Vector3.left);
                aroundTargetA = toRotate * Vector3.forward;
                Vector3 posOp = tempTrans.position + aroundTargetA * 3;
                Vector3 posOp2 = tempTrans.position - aroundTargetA * 3;
                TargetEnemyCar = tempTrans;

                if (Vector3.Distance(posOp, coneTarget.transform.position) < Vector3.Distance(posOp2, coneTarget.transform.position))
                    tempTarget.transform.position = posOp;
                else

                    tempTarget.transform.position = posOp2;
                a4evp.AI.OvrideDest = tempTarget.transform;
            }
            else
            {
                if (!ToProtectTheCone)
                    a4evp.AI.mSlowDownForAwhile = GameSessionManager.Current.Property.ToLastVersion().Logic == GameLogic.GuardedCones ? false : checkMateChance() || checkEnemyChance();
                // The car drives straight at a visible cone when within 30 units or after 0.2
                // seconds of sight; otherwise it follows the path tester, falling back to the cone
                // when there is no next point.
                if ((accessible && (dirM < 30 || a4evp.AI.coneVisibleDuration > 0.2f)) || pathFinder == null)
                {
                    a4evp.AI.OvrideDest = coneTarget.transform;
                }
                else
                {
                    a4evp.AI.OvrideDest = pathFinder.nextPoint != null ? pathFinder.nextPoint.transform : coneTarget.transform;
                }


                //from here i override destination
                if (dirM < maxConeAttackDist && ToProtectTheCone)
                {
                    // A guard near the cone goes for any enemy close to the cone in place of the
                    // route.
                    Transform enemy = AttackCloseEnemy();
                    a4evp.AI.OvrideDest = enemy ? enemy : a4evp.AI.OvrideDest;

                    if (enemy == null)
                    {
                        float conecance = getConeChance(); // too close to think about enemies
                        // A score between 50 and 90 slows the car; failing that, a guard within
                        // 20% of the radius (20 units at the default 100) holds still.
                        if (conecance > 50 && conecance < 90)
                            a4evp.AI.mSlowDownForAwhile = true;
                        else if (dirM < maxConeAttackDist * 0.2f)
                            a4evp.AI.mSteadyInPlace = true;

                    }
                    else if (!iAmTheClosestToEnemy(enemy))
                    {
                        // A guard not picked by iAmTheClosestToEnemy blocks instead, moving onto
                        // the line from the enemy to the cone.
                        float lambda;
                        Vector3 dir;
                        Vector3 pointOnLine;
                        if (pointInBetweenPoints(enemy.position, coneTarget.transform.position, transform.position, out dir, out pointOnLine, out lambda))
                        {
                            // Within 2 units of the line it holds still; otherwise it heads for
                            // the projected point, kept at least 3 units from the enemy toward the
                            // cone.
                            if (lambda < 2f)
                                a4evp.AI.mSteadyInPlace = true;
                            else
                            {
                                if (Vector3.Distance(enemy.position, pointOnLine) < 3)
                                    pointOnLine = enemy.position + dir * 3;
                                if (Vector3.Distance(transform.position, pointOnLine) < 3)
                                    a4evp.AI.mSlowDownForAwhile = true;
                                tempTarget.transform.position = pointOnLine;
                                a4evp.AI.OvrideDest = tempTarget.transform;
                            }
                        }
                        else if (dirM < 10)
                        {
                            // Off the segment but within 10 of the cone, it waits on the
                            // cone-to-enemy line at half the gap, capped at 3 units: an enemy 4
                            // away gives 2, one 20 away gives 3.
                            dir = enemy.position - coneTarget.transform.position;
                            pointOnLine = coneTarget.transform.position + dir.normalized * Mathf.Min(dir.magnitude / 2, 3);
                            if (Vector3.Distance(transform.position, pointOnLine) < 3)
                                a4evp.AI.mSlowDownForAwhile = true;
                            tempTarget.transform.position = pointOnLine;
                            a4evp.AI.OvrideDest = tempTarget.transform;
                        }
                    }
                }
            }
        }

        // The laser from car to destination is drawn one unit up only while the debug camera is
        // on; otherwise the line is emptied.
        if (AIDebugController.debugCamera && AIDebugController.debugCamera.camera.enabled && a4evp.AI.OvrideDest)
        {
            lineRenderer.SetVertexCount(2);
            lineRenderer.SetPosition(0, transform.position + Vector3.up);
            lineRenderer.SetPosition(1, a4evp.AI.OvrideDest.transform.position + Vector3.up);
        }
        else if (lineRenderer != null)
            lineRenderer.SetVertexCount(0);

    }


    /// <summary>
    /// Formats as h:m:s with one decimal and no zero padding; 3725.4 becomes 1:2:5.4.
    /// </summary>
    string SecondsToTime(float numOfSeconds)
    {
        int min, hour;
        hour = (int)(numOfSeconds / 3600);
        min = (int)(numOfSeconds / 60) % 60;
        float sec = numOfSeconds % 60;
        string str = sec.ToString("0.0");
        if (min > 0) str = min.ToString() + ":" + str;
        if (hour > 0) str = hour.ToString() + ":" + str;
        return str;
    }
    public static bool isRecording = false;
    /// <summary>
    /// Sampling rate handed to StartRecording.
    /// </summary>
    public static float frameRate = 15;
    /// <summary>
    /// Forwards to the first instance. It destroys any previous recording, takes
    /// CarsRecordedData.Instance, registers each live car's CarControl with its name, then the
    /// current cone; later cones arrive through NewCone.
    /// </summary>
    public void startRecording()
    {
        if (!numberOne) { allInstances[0].startRecording(); return; }
        isRecording = true;
        if (inst)
            DestroyImmediate(inst, true);
        inst = CarsRecordedData.Instance;
        inst.StartRecording(frameRate);
        for (int i = 0; i < allInstances.Count; i++)
        {
            if (allInstances[i])
                inst.AddCar(allInstances[i].GetComponent<CarControl>(), allInstances[i].name);
        }
        if (coneTarget)
            inst.AddCone(coneTarget.transform);

    }
    /// <summary>
    /// Forwarded like startRecording; inst must have been set by an earlier startRecording.
    /// </summary>
    public void stopRecording()
    {
        if (!numberOne) { allInstances[0].stopRecording(); return; }
        isRecording = false;
        inst.save();
    }
    public static CarsRecordedData inst;
    public static CarsRecordedData lastDrawnInst;

    /// <summary>
    /// Percent applied to enemy scores in checkEnemyChance; TeamMateChance does the same for
    /// teammates.
    /// </summary>
    public float EnemyChance = 0;
    public float TeamMateChance = 0;
    public void DebugDraw()
    {
        if (maxConeDist < 100)
            DrawGoCircle(gameObject, maxConeDist);
    }
    public void ConeDebugDraw()
    {
        DrawGoCircle(coneTarget, maxConeAttackDist);
    }
    /// <summary>
    /// Emits 36 points on a circle in the x-z plane one unit above go, measuring angles from +z
    /// toward +x. GL.Vertex3 only takes effect between GL.Begin and GL.End, so the caller must wrap
    /// the call.
    /// </summary>
    public void DrawGoCircle(GameObject go, float radius)
    {
        if (go)
        {
            for (int i = 0; i < 360; i += step)
            {
                float delta = Mathf.PI / 180 * i;
                Vector3 pos = go.transform.position + Vector3.up;
                pos.x += Mathf.Sin(delta) * radius;
                pos.z += Mathf.Cos(delta) * radius;
                GL.Vertex3(pos.x, pos.y, pos.z);
            }
        }
    }
    /// <summary>
    /// Degrees between circle points in DrawGoCircle.
    /// </summary>
    private static int step = 10;
    void OnDisable()
    {
    }

    /// <summary>
    /// When the first instance goes, the next one becomes numberOne so forwarded recording calls
    /// still reach a live car.
    /// </summary>
    void OnDestroy()
    {
        bool isFirst = allInstances.IndexOf(this) == 0;
        allInstances.Remove(this);
        if (isFirst && allInstances.Count > 0)
            allInstances[0].numberOne = true;
    }
    float lastCollisionTime = 0;
    void OnCollisionEnter(Collision collision)
    {
        // Collisions within 2 seconds of the last handled one are ignored.
        if (Time.time - lastCollisionTime < 2)
            return;
        lastCollisionTime = Time.time;
        if (a4evp != null)
        {
            // Resets the AI input index, drops the look-at-cone mode, and has the path tester
            // recalculate its route.
            a4evp.AI.inputIndex = 0;
            a4evp.AI.lookAtTheCone = false;//watch out to be in goal or resume at wall
        }

        if (pathFinder != null)
            pathFinder.calculatePath();
    }
}
