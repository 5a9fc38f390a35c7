/*
 * Drives an AI car in one of two modes, chosen on every input request. When an override
 * destination transform is set, inputs come from a state machine: the active behaviour in
 * InputStatesList selects an input state, and that state's throttle, brake, handbrake and steering
 * curves are evaluated over the time since the state began, with optional automatic steering
 * toward the destination. Without an override, and only until the override path has first run, the
 * car follows a racing line. Each racing line is sampled into evenly spaced nodes indexed by a
 * KD-tree, so the nearest node index times the sample step gives the car's track fraction. Init
 * must run first, since it supplies the rigidbody and transform that every other path uses.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class ProRacingAI : AICarItem
{
    /// <summary>
    /// Cached sampling of one racing line. The nodes are taken at parameter values 0, step, 2·step
    /// and so on, and nodeTree is built from their positions in the same order, so an index from
    /// FindNearest maps straight into nodes.
    /// </summary>
    protected class RacingLineInformation
    {
        public BaseRacingLine racingLine;
        public List<RacingLineNode> nodes;
        public KDTree nodeTree;
        /// <summary>
        /// trackLength is the spline length from parameter 0 to 1. step is marginOfError divided by
        /// that length, so nodes lie about marginOfError world units apart; for example, 1 / 500 =
        /// 0.002 gives about 500 nodes.
        /// </summary>
        public float trackLength;
        public float step;
    }
    /// <summary>
    /// When this is null or empty, Init falls back to every BaseRacingLine found in the scene.
    /// </summary>
    public TextAsset[] racingLineFiles;

    /// <summary>
    /// Distance2D flattens node, border and target heights onto the car's own height for steering,
    /// drawing and respawn; Distance3D keeps the node heights.
    /// </summary>
    public enum Distance
    {
        Distance2D, 
        Distance3D
    }
    //AI目标状态控制 相关属性字段
    public int mInputIndex;
    /// <summary>
    /// Captured in the inputIndex setter whenever the state changes; stateTime, statePosition,
    /// stateRotation, stateAngle and stateConeDistance are all measured against these values.
    /// </summary>
    public Vector3 stateStartPosition = Vector3.zero;
    public Quaternion stateStartRotation = Quaternion.identity;
    public float stateStartTime;
    public float stateStartConeDistance;

    //AI路径点 相关属性字段
    [UnityEngine.SerializeField]
    protected int _currentRacingLine;

    public Distance distance;

    /// <summary>
    /// Stays null until Init or SetRacingLine runs; the accessors below return null or 0 while it
    /// is missing.
    /// </summary>
    protected List<RacingLineInformation> racingLineInformation;
    protected Rigidbody rigidbody;
    /// <summary>
    /// Seconds, accumulated in fixed-timestep units while the stuck or circling condition holds,
    /// and reset once it clears.
    /// </summary>
    protected float timeStuck = 0.0F;
    protected float timeRotateInPlace = 0.0F;
    /// <summary>
    /// Seconds spent with the look-ahead point more than 90 degrees off the nose. A zero value
    /// marks the start of a new episode, which is the moment _wrongWayCount is incremented.
    /// </summary>
    [HideInInspector]
    public float timeWrongWay = 0.0F;

    /// <summary>
    /// Used only for the quarter-size distance below which track-limit avoidance is skipped.
    /// </summary>
    public float vehicleSize = 5.0F;
    /// <summary>
    /// Spacing between sampled racing-line nodes, in world units; it sets step and therefore the
    /// resolution of trackPercentage.
    /// </summary>
    public float marginOfError = 1.0F;

    /// <summary>
    /// Position from the previous checkForStuck call, used to measure progress toward OvrideDest
    /// between fixed steps.
    /// </summary>
    protected Vector3 lastCarPostion = Vector3.zero;
    protected bool _isOutOfTrack = false;
    protected float _racingLineDistance = 0.0F;
    protected float _driftingTime = 0.0F;
    /// <summary>
    /// _oldTrackPercentage holds the previous frame's progress for lap counting.
    /// previousTrackPercentage is -1 when there is no prior sample; it is reset whenever the racing
    /// line changes, so the shortcut check never compares fractions from different lines.
    /// </summary>
    protected float _oldTrackPercentage = 0.0F;
    protected float _trackPercentage = 0.0F;
    protected int _lapNumber = 0;
    protected float previousTrackPercentage = -1.0F;
    public float _goBackDirection;
    protected int _wrongWayCount;

    //AI路径点 相关属性字段

    protected Vector3 originPosition = Vector3.zero;
    /// <summary>
    /// Written by the racing-line branch of _GetInput and read by _Draw and the 2D flattening, so
    /// the gizmos show the last computed frame.
    /// </summary>
    protected Vector3 currentNodePosition = Vector3.zero;
    protected Vector3 destinationPosition = Vector3.zero;
    protected Quaternion originRotation = Quaternion.identity;
    protected Quaternion currentNodeRotation = Quaternion.identity;

    /// <summary>
    /// While mOvrideDest is set, _GetInput uses the state-machine path and steers toward it.
    /// mOvrideDest2 is only stored and read through its property here.
    /// </summary>
    public Transform mOvrideDest = null;
    public Transform mOvrideDest2 = null;

    /// <summary>
    /// Stays false until the first fallback pass of _GetInputO. Until then, that pass and
    /// checkForStuck keep refreshing orginalPosition; once it is true, the racing-line branch of
    /// _GetInput is replaced by fixed inputs.
    /// </summary>
    private bool firstInited;
    /// <summary>
    /// Height reference; a car more than 100 units below it is respawned.
    /// </summary>
    private Vector3 orginalPosition = Vector3.zero;
    public Vector3 lastOvrideDest2Pos = Vector3.zero;
    /// <summary>
    /// Forward speed in km/h above which autoStabilizer begins cutting throttle and brake.
    /// </summary>
    private float stabilizerStartSpeed = 180f;
    
    public override void  showEnterParams ()
    {
    }

    /// <summary>
    /// Builds a label such as "B: name S: name" from the active behaviour and its active state.
    /// Both are stored one-based, hence the -1. If either lookup fails, it falls back to
    /// CurrentState's name, and it returns an empty string when neither is available.
    /// </summary>
    public string getDebugStateInfo() 
    {
        string name = string.Empty;

        int curBehaviour = InputStatesList.activeBehaviour - 1;

        if (utiles.ValidIndex (InputStatesList.Behaviours, curBehaviour))
        {
            name += "B: " + InputStatesList.Behaviours[curBehaviour].name;

            int curState = InputStatesList.Behaviours[curBehaviour].activeState - 1;
        
            if (utiles.ValidIndex (InputStatesList.Behaviours[curBehaviour].States, curState)) 
            {
                AIInputParams.InputBehaviourState state = InputStatesList.Behaviours[curBehaviour].States[curState];

                if (utiles.ValidIndex (InputStatesList.States, state.InputStateIndex)) 
                {
                    name += " S: " + InputStatesList.States[state.InputStateIndex].name;
                }
            }
        }

        if (name == string.Empty && CurrentState != null)
        {
            name = " S: " + CurrentState.name;
        }

        return name;
    }

    /// <summary>
    /// Resolves the active behaviour's active state into inputIndex, stored as InputStateIndex + 1
    /// so that 0 still means none. Assigning inputIndex runs its setter, which rebuilds
    /// CurrentState and restarts the state clocks; afterwards the behaviour state's enter and exit
    /// params and autoStabilizer are copied onto that fresh state. If either index is out of range,
    /// inputIndex is cleared and false is returned.
    /// </summary>
    public override bool assignInputIndex() 
    {
        int curBehaviour = InputStatesList.activeBehaviour - 1;
        if (curBehaviour < 0 || curBehaviour >= InputStatesList.Behaviours.Count)
        {
            inputIndex = 0;
            return false;
        }

        int curState = InputStatesList.Behaviours[curBehaviour].activeState - 1;
        
        if (curState < 0 || curState >= InputStatesList.Behaviours[curBehaviour].States.Count) 
        {
            inputIndex = 0;
            return false;
        }
        AIInputParams.InputBehaviourState state = InputStatesList.Behaviours[curBehaviour].States [curState];
        inputIndex = state.InputStateIndex + 1;

        if (CurrentState != null) 
        {
            CurrentState.exitParams = state.exitParams;
            CurrentState.enterParams = state.enterParams;
            CurrentState.inputParams.autoStabilizer = state.autoStabilizer;
            // The setter has already stored the cone distance on the earlier exitParams object, so
            // it is written again after exitParams is replaced from the behaviour state.
            CurrentState.exitParams.stateLastConeDistance = stateStartConeDistance;
        }

        showEnterParams ();

        return true;
    }

    //获取状态时间
    public override float stateTime
    {
        get 
        {
            // Seconds since the last inputIndex change.
            return Time.time - stateStartTime;
        }
    }
    //获取状态的坐标 相对当前坐标
    public override Vector3 statePosition 
    {
        get 
        {
            if (this.transform) 
            {
                // World-space offset from where the current state began; zero if there is no
                // transform.
                return transform.position - stateStartPosition;
            }
            return Vector3.zero;
        }
    }
    //获取状态的旋转角 相对当前坐标
    public override Quaternion stateRotation 
    {
        get 
        {
            if (this.transform) 
            {
                // Rotation that takes the current orientation back to the orientation at state
                // start.
                return Quaternion.Inverse(transform.rotation) * stateStartRotation;
            }
            return Quaternion.identity;
        }
    }

    /// <summary>
    /// How much closer the car has come to mOvrideDest since the state began; for example, a start
    /// distance of 40 and a current distance of 25 gives 15. The value is negative if the car has
    /// moved away, and 0 without a destination.
    /// </summary>
    public float  stateConeDistance
    {
        get 
        {
            if (this.transform && mOvrideDest) 
            {
                return stateStartConeDistance - Vector3.Distance(mOvrideDest.position , transform.position);
            }
            return 0;
        }
    }
        //获取状态角度偏差
        public override float stateAngle 
        {
            // Unsigned angle between the current and starting rotations, from 0 to 180 degrees.
            get 
            {
                if (this.transform) 
                {
                    return Quaternion.Angle(transform.rotation, stateStartRotation);
                }
                return 0;
            }
        }
        //获取状态开始的距离
        public float stateDistance
        {
            get 
            {
                // Straight-line distance from the state's start position.
                return statePosition.magnitude;
            }
        }

        /// <summary>
        /// The setter ignores repeated values. Otherwise it clears the drift timer, rebuilds
        /// CurrentState from the new index, and restarts the time, position, rotation and
        /// cone-distance baselines. assignCurrentState must run before stateLastConeDistance is
        /// written, because it replaces CurrentState.
        /// </summary>
        public override int inputIndex 
        {
            get {
                return mInputIndex;
            }
            set 
            {
                if (mInputIndex == value) { return; }
                mInputIndex = value;
                _driftingTime = 0;
                assignCurrentState();
                //状态切换 同时设置出生点
                stateStartTime = Time.time;
                if (transform) 
                {
                    stateStartPosition = transform.position;
                    stateStartRotation = transform.rotation;
                    if (mOvrideDest) 
                    {
                        stateStartConeDistance = Vector3.Distance(mOvrideDest.position , transform.position);
                    }
                    else 
                    {
                        stateStartConeDistance = 0;
                    }
                    if (CurrentState != null) 
                    {
                        CurrentState.exitParams.stateLastConeDistance = stateStartConeDistance;
                    }
                }
                
                showEnterParams ();
            }
        }
    /// <summary>
    /// Clamps the requested index into the loaded lines; for example, 5 with 3 lines becomes 2. It
    /// becomes -1 when no lines are loaded, and every assignment resets previousTrackPercentage.
    /// </summary>
    public int currentRacingLine 
    {
        get 
        {
            return _currentRacingLine;
        }
        set 
        {
            _currentRacingLine = -1;
            if (racingLineInformation != null && racingLineInformation.Count > 0)
            {
                _currentRacingLine = Mathf.Clamp(value,0,racingLineInformation.Count-1);
            }
            previousTrackPercentage = -1.0F;
        }
    }

        /// <summary>
        /// This and the following accessors read from the current line's cached information and
        /// yield null or 0 when no valid line is selected; the racing-line code guards on nodeTree
        /// being null.
        /// </summary>
        protected BaseRacingLine racingLine {
            get {
                if(racingLineInformation!=null&&currentRacingLine>=0&&currentRacingLine<racingLineInformation.Count)
                {
                    return racingLineInformation[currentRacingLine].racingLine;
                }
                return null;
            }
        }

        protected List<RacingLineNode> nodes {
            get {
                if(racingLineInformation!=null&&currentRacingLine>=0&&currentRacingLine<racingLineInformation.Count)
                {
                    return racingLineInformation[currentRacingLine].nodes;
                }
                return null;
            }
        }
        protected KDTree nodeTree
        {
            get 
            {
                if(racingLineInformation!=null&&currentRacingLine>=0&&currentRacingLine<racingLineInformation.Count)
                {
                    return racingLineInformation[currentRacingLine].nodeTree;
                }
                return null;
            }
        }
        protected float step 
        {
            get 
            {
                if(racingLineInformation!=null&&currentRacingLine>=0&&currentRacingLine<racingLineInformation.Count)
                {
                    return racingLineInformation[currentRacingLine].step;
                }
                return 0;
            }
        }
        protected float trackLength {
            get {
                if(racingLineInformation!=null&&currentRacingLine>=0&&currentRacingLine<racingLineInformation.Count)
                {
                    return racingLineInformation[currentRacingLine].trackLength;
                }
                return 0;
            }
        }

        public float driftingTime 
        {
            get {
                return _driftingTime;
            }
        }
        public bool isOutOfTrack 
        {
            get {
                return _isOutOfTrack;
            }
        }
        public float racingLineDistance 
        {
            get {
                return _racingLineDistance;
            }
        }

        /// <summary>
        /// Normalized progress along the current line, from 0 to 1. It is set to -1 after an
        /// end-of-path respawn on open lines and by SetRacingLine.
        /// </summary>
        public float trackPercentage 
        {
            get {
                return _trackPercentage;
            }
        }

        /// <summary>
        /// Incremented when progress wraps from above 0.9 to below 0.1; any other jump larger than
        /// 0.1 decrements it.
        /// </summary>
        public int lapNumber 
        {
            get {
                return _lapNumber;
            }
        }

        public float TimeStuck 
        {
            get 
            {
                return timeStuck;
            }
            set 
            {
                timeStuck = value;
            }
        }

        public int wrongWayCount
        {
            get 
            {
                return _wrongWayCount;
            }
        }

        /// <summary>
        /// The public overrides delegate to the protected underscore methods, which hold the logic.
        /// </summary>
        public override void Draw()
        {
            _Draw();
        }

        /// <summary>
        /// Must be called before GetInput, Respawn or ResetRigid, because it assigns the rigidbody
        /// and transform they use.
        /// </summary>
        public override void Init(Rigidbody r)
        {
            _Init(r);
        }

        public void Respawn()
        {
            _Respawn();
        }

        public override void GetInput(InputParameters input)
        {
            _GetInput(input);
        }

    /// <summary>
    /// Draws gizmos. With an override destination, it draws only a line to that target. Otherwise
    /// it draws the sampled nodes as a polyline, flattened to the last origin height in 2D mode,
    /// plus red to the look-ahead point and blue to the current node. The polyline does not join
    /// the last node back to the first.
    /// </summary>
    protected void _Draw()
    {
        if (OvrideDest) 
        {
            Gizmos.color = Color.blue;
            Gizmos.DrawLine(transform.position,OvrideDest.position);
            return;
        }
        if(racingLine != null&&nodes!=null && nodes.Count > 0)
        {
            int nodeCount = nodes.Count;
            Gizmos.color = Color.cyan;
            if (distance == Distance.Distance3D) 
            {
                for(int i = 0; i < nodeCount - 1; i++)
                {
                    Gizmos.DrawLine(nodes[i].position,nodes[i+1].position);
                }
            }
            else 
            {
                Vector3 p1;
                Vector3 p = nodes[0].position;
                p.y = originPosition.y;
                for(int i = 1; i < nodeCount; i++)
                {
                    p1 = p;
                    p = nodes[i].position;
                    p.y = originPosition.y;
                    Gizmos.DrawLine(p1,p);
                }
            }
            Gizmos.color = Color.red;
            Gizmos.DrawLine(originPosition,destinationPosition);
            Gizmos.color = Color.blue;
            Gizmos.DrawLine(originPosition,currentNodePosition);
        }
    }
    /// <summary>
    /// Collects racing lines from the JSON assets or the scene, then samples and indexes each one.
    /// It finishes by pushing the serialized index through the currentRacingLine setter.
    /// </summary>
    protected void _Init(Rigidbody r)
    {
        this.rigidbody = r;
        this.transform = r.transform;
        racingLineInformation = new List<RacingLineInformation>();
        if(racingLineFiles == null ||racingLineFiles.Length == 0)
        {
            // Scene lines are added in the order FindObjectsOfType returns them, and
            // currentRacingLine indexes into that order.
            BaseRacingLine[] racingLines = FindObjectsOfType(typeof(BaseRacingLine)) as BaseRacingLine[];
            foreach ( BaseRacingLine rl in racingLines)
            {
                RacingLineInformation racingLineInfo = new RacingLineInformation();
                racingLineInfo.racingLine = rl;
                racingLineInformation.Add(racingLineInfo);
            }
        }
        else
        {
            foreach(TextAsset  textAsset in racingLineFiles)
            {
                RacingLineInformation racingLineInfo = new RacingLineInformation(); 
                // Each JSON asset gets its own new GameObject, named after the asset, to host the
                // parsed racing line.
                racingLineInfo.racingLine = BaseRacingLine.FromJson(textAsset.text,new GameObject(textAsset.name));
                racingLineInformation.Add(racingLineInfo);
            }
        }
        
        foreach(RacingLineInformation rl in racingLineInformation)
        {
            // Entries without a racing line keep null nodes and nodeTree.
            if (rl == null||rl.racingLine==null) continue;
            rl.trackLength = Vector3Spline.instance.GetDistance(rl.racingLine.racingLinePositionControlPoints, rl.racingLine.closedPath, 0, 1);
            // The sampling loop only ends if step is positive, so marginOfError must be above
            // zero.
            rl.step = marginOfError / rl.trackLength;
            rl.nodes = new List<RacingLineNode>();
            float p = 0.0F;
            // Node i sits at parameter i·step, which is why FindNearest's index times step
            // recovers the track fraction later.
            while(p < 1.0F)
            {
                rl.nodes.Add(rl.racingLine.GetNode(p));
                p += rl.step;
            }
            List<Vector3> vNodes = new List<Vector3>();
            foreach(RacingLineNode node in rl.nodes) 
            {
                vNodes.Add(node.position);
            }
            // The tree is built from positions in node order, so tree indices and node indices
            // agree.
            rl.nodeTree = KDTree.MakeFromPoints(vNodes.ToArray());
        }
        // The self-assignment routes the serialized value through the setter, which clamps it to
        // the loaded lines and clears previousTrackPercentage.
        currentRacingLine = currentRacingLine;
    }


    /// <summary>
    /// Places the car at pos and sets its up axis to world up. It clears both velocities and the
    /// stuck timer, then wakes the body so physics resumes at once.
    /// </summary>
    public override void RespawnAtTransform(Vector3 pos)
    {
        timeStuck = 0.0f;
        transform.position = pos;
        transform.up = Vector3.up;
        rigidbody.velocity = Vector3.zero;
        rigidbody.angularVelocity = Vector3.zero;
        rigidbody.WakeUp();
    }

    /// <summary>
    /// Respawns at the node for the last recorded track fraction, or at the node nearest the car
    /// when there is none. Without a racing line, the car stays in place and its rotation resets to
    /// identity. Both timers are cleared and motion is zeroed.
    /// </summary>
    protected void _Respawn()
    {
        RacingLineNode node;
        Vector3 pos = Vector3.zero;
        Quaternion rotation = Quaternion.identity;

        if (nodeTree != null) 
        {
            // A non-negative previousTrackPercentage means the racing-line branch has recorded
            // progress this run.
            if (previousTrackPercentage >= 0) 
            {
                node = racingLine.GetNode(previousTrackPercentage);
            } else 
            {
                int currentIndex = nodeTree.FindNearest(this.transform.position);
                node = nodes[currentIndex];
            }
            pos = node.position;
            rotation = node.rotation;
        }
                
        else
        {
            pos = rigidbody.transform.position;
        }
        timeStuck = 0.0F;
        timeWrongWay = 0.0F;
        // In 3D the offset is added to the node's height; in 2D the car keeps its current height
        // plus the offset.
        if (distance == Distance.Distance3D) 
        {
            pos.y += respawn.respawnHeightOffset;
        } else 
        {
            pos.y = this.transform.position.y + respawn.respawnHeightOffset;
        }
        transform.position = pos;
        transform.rotation = rotation;
        rigidbody.velocity = Vector3.zero;
        rigidbody.angularVelocity = Vector3.zero;
        rigidbody.WakeUp();
    }

    /// <summary>
    /// Changing the destination clears inputIndex, which drops the current state so a new one is
    /// chosen for the new target.
    /// </summary>
    public override Transform OvrideDest 
    {
        get 
        {
            return mOvrideDest;
        }
        set 
        {
            if (mOvrideDest != value) 
            {
                mOvrideDest = value;
                inputIndex = 0;
            }
        }
    }

    public Transform OvrideDest2
    {
        get 
        {
            return mOvrideDest2;
        }
        set 
        {
            mOvrideDest2 = value;
        }
    }
        /// <summary>
        /// Same placement as _Respawn, but it keeps the car's current rotation and has no fallback
        /// for a missing racing line.
        /// </summary>
        public void ResetRigid()
        {
            RacingLineNode node;

            if (previousTrackPercentage >= 0) 
            {
                node = racingLine.GetNode (previousTrackPercentage);
            } else 
            {
                int currentIndex = nodeTree.FindNearest (this.transform.position);
                node = nodes [currentIndex];
                
            }
            timeStuck = 0.0F;
            timeWrongWay = 0.0F;
            Vector3 newPos = node.position;
            if (distance == Distance.Distance3D) 
            {
                newPos.y += respawn.respawnHeightOffset;
            } else 
            {
                newPos.y = this.transform.position.y + respawn.respawnHeightOffset;
            }
            transform.position = newPos;
            rigidbody.velocity = Vector3.zero;
            rigidbody.angularVelocity = Vector3.zero;
            rigidbody.WakeUp();
        }

    //分配状态
    private bool assignCurrentState()
    {
        // Builds a new InputState from the template at inputIndex - 1. With inputIndex 0, or any
        // index outside the list, CurrentState becomes null.
        if (utiles.ValidIndex<AIInputParams.InputState> (InputStatesList.States, inputIndex - 1))
        {
            CurrentState = new AIInputParams.InputState(InputStatesList.States[inputIndex - 1]);
            return true;
        }
        CurrentState = null;
        return false;
    }

    /// <summary>
    /// A collected cone re-checks the current state with newConeCollected set, which can end the
    /// state and advance the behaviour.
    /// </summary>
    public override void ConeColleted()
    {
        checkCurrentState(true);
    }

    /// <summary>
    /// Returns true while the current state stays valid. It first refreshes exitParams from the
    /// active behaviour state, then asks isInvalid using angle, time and the mTargetDistance cached
    /// by the last CalculateInputArgs. On invalidity it either ends the whole behaviour, or, for a
    /// cone, lets the behaviour pick its next state, and in both cases it clears inputIndex.
    /// </summary>
    public bool checkCurrentState(bool newConeCollected)
    {
        if (CurrentState == null || inputIndex == 0)
        {
            return false;
        }
        int curBehaviour = InputStatesList.activeBehaviour - 1;
        if (curBehaviour >= 0 && curBehaviour < InputStatesList.Behaviours.Count)
        {
            int curState = InputStatesList.Behaviours[curBehaviour].activeState - 1;

            if (curState >= 0 && curState < InputStatesList.Behaviours[curBehaviour].States.Count)
            {
                CurrentState.exitParams = InputStatesList.Behaviours[curBehaviour].States[curState].exitParams;
            }
        }
        
        bool needExitBehaviour = false;
        if (CurrentState.isInvalid (stateAngle, stateTime, mTargetDistance, newConeCollected,ref needExitBehaviour))
        {
            if (needExitBehaviour) 
            {
                inputIndex = 0;
                InputStatesList.activeBehaviour = 0;
                return false;
            }

            if(newConeCollected) 
            {
                CheckForBahiourNextState(newConeCollected);
            }
            inputIndex = 0;
            return false;
        }
        return true;
    }
    /// <summary>
    /// Empty while no state is active; otherwise it reports state time, offset, angle, last input
    /// and velocity angle.
    /// </summary>
    public override string GetAIStatues()
    {
        return inputIndex == 0 ? string.Empty : string.Format (" [Time : {0} position : {1} angle : {2}] {3} {4}", stateTime.ToString ("0.0"), statePosition, stateAngle.ToString ("0.0"),LastInputValue.ToString (),mVelocityAngle.ToString("0.0"));
    }

    /// <summary>
    /// Cached steering inputs, recomputed by CalculateInputArgs at most once per 0.01 seconds of
    /// game time.
    /// </summary>
    private float lastCalcArgusTime = 0.0f;
    private Vector3 mDestinationPos = Vector3.zero;
    private Vector3 mCurrentVelocity = Vector3.zero;
    private float mCurrentSpeed = 0.0f;
    private Vector3 mTargetDirection = Vector3.zero;
    private float mTargetDistance = 0.0f;
    private float mSteeringAngle = 0.0f;
    private float mSteeringAngle2 = 0.0f;
    private float mAbsSteerAngle = 0.0f;
    private float mAbsSteerAngle2 = 0.0f;
    private float mSteeringAngleSign = 0.0f;
    private float mVelocityAngle = 0.0f;
    private float mAbsVelocityAngle = 0.0f;
    Vector3 mForwardDirection = Vector3.zero ;
    Vector3 mUpwardDirection = Vector3.zero ;

    private void CalculateInputArgs() 
    {
        // Calls in quick succession reuse the cached values instead of recomputing them.
        if (Time.time - lastCalcArgusTime < 0.01f) { return; }
        lastCalcArgusTime = Time.time;
        mDestinationPos = OvrideDest.position;
        mCurrentVelocity = rigidbody.velocity;
        // Signed forward speed in km/h: velocity along the nose in m/s times 3.6, so 20 m/s gives
        // 72. It is negative when rolling backward.
        mCurrentSpeed = Vector3.Dot (mCurrentVelocity, transform.forward) * 3.6F;
        mTargetDirection = mDestinationPos - transform.position;
        mTargetDistance =  mTargetDirection.magnitude;

        // The angles are treated as signed degrees about the car's up axis. The second aims at the
        // opposite of the target direction and is used when the car is driven in reverse.
        mSteeringAngle = MathHelper.GetAngle(transform.forward, mTargetDirection, transform.up);
        mSteeringAngle2 = MathHelper.GetAngle(transform.forward, -mTargetDirection, transform.up);
        mVelocityAngle = MathHelper.GetAngle(transform.forward, mCurrentVelocity, transform.up);
        mAbsVelocityAngle = Mathf.Abs (mVelocityAngle);
        mSteeringAngleSign = Mathf.Sign(mSteeringAngle);
        mAbsSteerAngle = Mathf.Abs(mSteeringAngle);
        mAbsSteerAngle2 = Mathf.Abs (mSteeringAngle2);
        mForwardDirection = transform.forward;
        mUpwardDirection = transform.up;  
    }

    /// <summary>
    /// Does nothing without a valid active behaviour. For a cone event it keeps the cached
    /// arguments instead of recomputing them. CheckForNextState returning 0 ends the behaviour on a
    /// cone event, 5000 leads to assignInputIndex, and other values change nothing here.
    /// </summary>
    protected void CheckForBahiourNextState(bool coneCollected = false) 
    {
        if (!utiles.ValidIndex (InputStatesList.Behaviours, InputStatesList.activeBehaviour - 1)) { return; }
        if (!coneCollected)
        {
            CalculateInputArgs();
        }
        int curState = InputStatesList.CheckForNextState (mAbsSteerAngle, mTargetDistance, mCurrentSpeed, rigidbody.angularVelocity.y, coneCollected, this.transform);
        if (curState == 0) 
        {
            if(coneCollected) 
            {
                InputStatesList.activeBehaviour = 0;
            }
            
        } else if (curState == 5000 )
        {
            //第一次切换状态时 设置输入
            assignInputIndex ();
        }
    }

    /// <summary>
    /// Fills the input from the current state's curves, evaluated at stateTime, and returns false
    /// when no state is valid.
    /// </summary>
    protected bool _GetInputIndex (InputParameters input)
    {
        CheckForBahiourNextState();

        if (checkCurrentState(false)) 
        {
            CalculateInputArgs();
            AIInputParams.InputStateInputParams inputParams = CurrentState.inputParams;
            
            input.brake = inputParams.brake.GetValue (stateTime);

            input.throttle = inputParams.throttle.GetValue (stateTime);
            input.handBrake = inputParams.handBreak.GetValue (stateTime);

            if (inputParams.autoSteering) 
            {
                // Steering is the sign of the angle times the absolute sine of the angle clamped
                // to ±90°, so 30° gives 0.5 and 90° or more gives full lock. When brake exceeds
                // throttle, the rear aims at the target using the reverse angle, and the sign
                // flips while the velocity is still within 90° of the nose.
                float tmpSteerAngle = mAbsSteerAngle; 
                bool flag1 = true;
                if (input.brake > input.throttle)
                {//反向
                    flag1 = false;
                    input.steering = Mathf.Sign(mSteeringAngle2) * Mathf.Pow(System.Math.Abs(Mathf.Sin(Mathf.Clamp(mSteeringAngle2, -90f, 90f) * Mathf.Deg2Rad)), 1f);
                    tmpSteerAngle = mAbsSteerAngle2;
                    if (mAbsVelocityAngle < 90.0f)
                    {
                        input.steering = -input.steering;
                    }           
                } else 
                {
                    input.steering = mSteeringAngleSign * Mathf.Pow(System.Math.Abs(Mathf.Sin(Mathf.Clamp(mSteeringAngle, -90f, 90f) * Mathf.Deg2Rad)), 1f);
                }
                // The state's steering curve then scales the automatic value.
                input.steering *= inputParams.steering.GetValue (stateTime);
                if (inputParams.autoStabilizer > 0)
                {
                    // This simplifies to 1 - autoStabilizer · min(1, (max(speed - 180, 0)/10 +
                    // angle)/10). For example, a stabilizer of 1 at 200 km/h and 3° gives (2 +
                    // 3)/10 = 0.5, halving throttle and brake; any angle of 10° or more applies
                    // the full cut.
                    float reverseStabilizer = 1.0f - inputParams.autoStabilizer + (inputParams.autoStabilizer - Mathf.Min(1.0f, (Mathf.Max(mCurrentSpeed - stabilizerStartSpeed, 0.0f) / 10.0f + tmpSteerAngle) / 10.0f) * inputParams.autoStabilizer);
                    input.brake *= reverseStabilizer;
                    input.throttle *= reverseStabilizer;     
                }  else 
                {
                    // Without a stabilizer, automatic steering is reduced to 20%.
                    input.steering *= 0.2f;
                }

                // Dead zone when the target is more than 30 units away: under 3° going forward, or
                // under 1° in reverse, steering is zeroed.
                if (flag1)
                {
                    if (tmpSteerAngle < 3 && mTargetDistance > 30)
                    {
                        input.steering = 0;
                    }
                }
                else 
                {
                    if (tmpSteerAngle < 1 && mTargetDistance > 30)
                    {
                        input.steering = 0;
                    }
                }
            } else 
            {
                // With autoSteering off, steering comes straight from the state's curve.
                input.steering = inputParams.steering.GetValue (stateTime);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Seconds of consecutive fixed steps without a valid state; cleared whenever a state supplies
    /// input.
    /// </summary>
    float timDeltaStack = 0.0f;
    /// <summary>
    /// Runs after a state has supplied input. Returns false when it respawned the car or dropped
    /// the state and behaviour, and true otherwise.
    /// </summary>
    private bool checkForStuck() 
    {
        if (!firstInited) 
        {
            orginalPosition = transform.position;
            return true;
        }
        // A fall of more than 100 units below the reference height is treated as leaving the
        // world.
        if (orginalPosition.y - transform.position.y > 100.0F) 
        {
            _Respawn ();
            return false;
        }
        if(Mathf.Abs(mCurrentSpeed) < respawn.maxRespawnSpeed / 3.6f)
        {
            timeStuck += Time.fixedDeltaTime;
        }
        else 
        {
            timeStuck = 0.0F;
        }

        // After 1 second below the respawn speed, the behaviour and state are cleared so
        // _GetInputO picks a new one.
        if(timeStuck>1f)
        {
            Debug.LogError("Stuck In Place");
            timeStuck = 0.0F;
            InputStatesList.activeBehaviour = 0;
            inputIndex = 0;

            return false;
        }
        
        // Closing speed toward the destination: distance gained this step, divided by the step,
        // times 7.2. For example, 0.1 units in 0.02 s gives 36. Moving faster than that for 3
        // seconds means the car is circling rather than approaching, so the state is dropped.
        float adjustSpeed = (Vector3.Distance(lastCarPostion, OvrideDest.position) - Vector3.Distance(transform.position, OvrideDest.position)) / Time.fixedDeltaTime * 7.2f;
        lastCarPostion = transform.position;
        if (Mathf.Abs(mCurrentSpeed) > adjustSpeed) 
        {
            timeRotateInPlace += Time.fixedDeltaTime;
        } else 
        {
            timeRotateInPlace = 0.0f;
        }
        if(timeRotateInPlace>3f)
        {
            Debug.LogError("Rotate In Place");
            timeRotateInPlace = 0.0F;
            InputStatesList.activeBehaviour = 0;
            inputIndex = 0;
            return false;
        }

        return true;
    }
    /// <summary>
    /// Above 15 km/h, a sideslip over 10° accumulates drift time. After 1 second under an
    /// auto-steering state, that state is cleared.
    /// </summary>
    private bool checkForDrift()
    {
        float minDriftAngle = Mathf.Sin(10 * Mathf.Deg2Rad);
        if (mCurrentSpeed > 15.0f)
        {
            float currentDriftAngle = Mathf.Sin(Mathf.Deg2Rad * MathHelper.GetAngle(mForwardDirection, mCurrentVelocity, mUpwardDirection));
            if (Mathf.Abs (currentDriftAngle) > minDriftAngle) 
            {
                _driftingTime += Time.fixedDeltaTime;
            } else 
            {
                _driftingTime = 0;
            }
        } else 
        {
            _driftingTime = 0;
        }
        if (_driftingTime > 1 && CurrentState.AutoSteering)
        {
            Debug.LogError("Too Much Drifting By [" + CurrentState.name + "]");
            inputIndex = 0;
            _driftingTime = 0;
            return true;
        }
        return true;
    }

    /// <summary>
    /// Override-destination driver. A steady or disabled car just holds the handbrake. Otherwise it
    /// tries the current state. If no state is valid, it repeats the last input for a grace period;
    /// after that it asks for a new valid state and, if one is found, loops to apply it in the same
    /// step. If nothing applies, it holds the handbrake.
    /// </summary>
    protected void  _GetInputO(InputParameters input)
    {
        if (mSteadyInPlace || disableStates)
        {
            input.handBrake = 1;
            input.throttle = 0;
            input.brake = 0;
            input.steering = 0;
            return;
        }

        while (true)
        {
            if (_GetInputIndex (input))
            {
                checkForStuck();        
                LastInputValue.throttle = input.throttle;
                LastInputValue.brake = input.brake;
                LastInputValue.steering = input.steering;
                LastInputValue.handBrake = input.handBrake;
                timDeltaStack = 0.0f;
                return;
            }

            timDeltaStack += Time.fixedDeltaTime;
            
            // Clamping writes back to driverAccuracy itself.
            driverAccuracy = Mathf.Clamp(driverAccuracy,0,100f);
            
            // The grace period is counted in fixed steps: accuracy 90 allows (100 - 90)·0.2 = 2
            // steps, and accuracy 100 allows none.
            float delayTimeDelta = (100f - driverAccuracy) * 0.2f;

            if (firstInited) 
            {
                if (timDeltaStack / Time.fixedDeltaTime <= delayTimeDelta)
                {
                    input.throttle = LastInputValue.throttle;
                    input.brake = LastInputValue.brake;
                    input.steering = LastInputValue.steering;
                    input.handBrake = LastInputValue.handBrake;
                    return;
                }
            } else
            {
                // Before the first fallback pass, the current height becomes the fall reference.
                orginalPosition = transform.position;
            }

            if (orginalPosition.y - transform.position.y > 100.0F) 
            {
                _Respawn ();
                return;
            }
            // Set here, after the first failed attempt; from then on, the racing-line branch of
            // _GetInput is bypassed.
            firstInited = true;

            Vector3 targetPoint = OvrideDest.position;
            Vector3 targetDirection = targetPoint - transform.position;
            float targetDistance = targetDirection.magnitude;
            float targetSteeringAngle = MathHelper.GetAngle(transform.forward, targetDirection, transform.up);

            if (!disableStates) {
                CalculateInputArgs ();
                int curState = InputStatesList.CheckForValidState (targetSteeringAngle, targetDistance, mCurrentSpeed, rigidbody.angularVelocity.y, this.transform, this);
                if (curState != 0) {
                    if (curState == 5000) {
                        //第一次切换状态时 设置输入
                        assignInputIndex ();
                    } else {
                        inputIndex = curState;
                    }

                    if (checkCurrentState (false)) {
                        // Loops back so _GetInputIndex applies the newly chosen state in this same
                        // call.
                        continue;
                    }
                    Debug.LogError (string.Format ("[{0}]Error Enter & Exit Params Conflect!.", getDebugStateInfo ()));
                }
            }
            break;
        }
        
        // No usable state: the car is held still.
        input.handBrake = 1;
        input.throttle = 0;
        input.brake = 0;
        input.steering = 0;
        return;
    }
        //获取input 基本算法
    protected void _GetInput(InputParameters input)
    {
        // The velocity is read before branching; the racing-line branch flattens it in 2D mode.
        Vector3 velocity = rigidbody.velocity;
        float carVelocity = velocity.magnitude;

        if (OvrideDest) 
        {
            _GetInputO(input);
            return;
        }

        // Reached only after the override path has run once: a fixed 0.2 throttle with steering
        // sin(Time.time), which sweeps left and right over about 6.3 seconds.
        if (firstInited) 
		{
			input.throttle = 0.2f;
			input.brake = 0;
			input.steering = Mathf.Sin(Time.time);
			input.handBrake = 0;
			
			LastInputValue.throttle = input.throttle;
			LastInputValue.brake = input.brake;
			LastInputValue.steering = input.steering;
			LastInputValue.handBrake	 = input.handBrake;
			return;
		}



        if(nodeTree==null) return;
        int currentIndex = nodeTree.FindNearest(this.transform.position);
        // For example, node index 250 with a step of 0.002 gives 0.5 of the track.
        float trackPercentage = currentIndex * step;
        
        if(previousTrackPercentage >= 0)
        {
            // The jump is measured both ways round the loop: from 0.95 to 0.02 the raw difference
            // is 0.93, but the wrapped distance is 0.07, so it is accepted. Without shortcuts, a
            // jump above 0.1 is replaced by the distance driven this step divided by track length.
            float wrapAround = Mathf.Abs(trackPercentage - previousTrackPercentage);
            if(!respawn.allowShortcuts && Mathf.Min(wrapAround,1 - wrapAround) > 0.1F)
            {
                trackPercentage = previousTrackPercentage + rigidbody.velocity.magnitude * Time.fixedDeltaTime / trackLength;
            }

            
        }
        previousTrackPercentage = trackPercentage;
        
        
        // Current path node to follow and the track sector information.
        RacingLineNode racingLineNodeParams = racingLine.GetNode(trackPercentage);
        // This first sector lookup only provides the lookAheadDistance that sizes the range for
        // the second lookup.
        TrackSector trackSectorParams = racingLine.GetTrackInformation(trackPercentage);
        
        // Look-ahead node and track sector information.
        trackSectorParams = racingLine.GetTrackInformation(trackPercentage,trackPercentage + Mathf.Max(0.0001F,0.5F * trackSectorParams.lookAheadDistance * (1 + traits.anticipation)));
       
        // Scaled driving traits.
        float carGrip = 0.5F * trackSectorParams.gripModifier * (1 + traits.speed);
        // Each trait is shifted by 1 and halved, so a trait of 0 gives ×0.5 and a trait of 1 gives
        // ×1. Results are floored at 0.0001 to stay positive.
        carGrip = Mathf.Max(0.0001F,carGrip);
        
        float carDeceleration = 0.5F * trackSectorParams.decelerationModifier * (1 + traits.aggressiveness);
        carDeceleration = Mathf.Max(0.0001F,carDeceleration);
        
        // Expressed as a track fraction, since it is added to trackPercentage below.
        float lookAheadDistance = 0.5F * trackSectorParams.lookAheadDistance * (1 + traits.anticipation);
        lookAheadDistance = Mathf.Max(0.0001F,lookAheadDistance);
        
        
        // The drift threshold is compared against the sine of the slip angle. steeringSensitivity
        // is used as an exponent: a sensibility of 1 gives 1, and 2 gives 0.75.
        float driftThreshold = Mathf.Sin(Mathf.Deg2Rad * traits.driftThreshold);
        float driftBraking = 0.5F * (1 + traits.driftBraking);
        float driftCounterSteering = 0.5F * (1 + traits.driftCounterSteering);
        float steeringSensitivity = 0.5F * (1 + 1 / traits.steeringSensibility);
        float gravitationalAcceleration = Physics.gravity.magnitude;
        
        // Update look-ahead path progress.
        float lookAheadTrackPercentage = trackPercentage + lookAheadDistance;
        RacingLineNode lookAheadRacingLineNodeParams = racingLine.GetNode(lookAheadTrackPercentage);
        
        originPosition = transform.position;
        originRotation = transform.rotation;
        destinationPosition = lookAheadRacingLineNodeParams.position;
        currentNodePosition = racingLineNodeParams.position;
        currentNodeRotation = racingLineNodeParams.rotation;
        
        // Borders mark the drivable edges and walls the outer limits, both taken at the current
        // node.
        Vector3 trackPosition = racingLineNodeParams.GetLeftBorderPosition();
        Vector3 trackLimitPosition = racingLineNodeParams.GetRightBorderPosition();
        Vector3 wallPosition = racingLineNodeParams.GetLeftWallPosition();
        Vector3 wallLimitPosition = racingLineNodeParams.GetRightWallPosition();
        
        // Flattening puts every point at the car's height and keeps only yaw in the rotations, so
        // slopes do not distort the angles and distances below.
        if (distance == Distance.Distance2D) 
        {
            velocity.y = 0;
            destinationPosition.y = originPosition.y;
            currentNodePosition.y = originPosition.y;
            trackPosition.y = originPosition.y;
            trackLimitPosition.y = originPosition.y;
            wallPosition.y = originPosition.y;
            wallLimitPosition.y = originPosition.y;

            // Flatten out the rotations.
            Vector3 localForward = transform.forward;
            originRotation = Quaternion.LookRotation(new Vector3(localForward.x,0,localForward.z));
            localForward = currentNodeRotation * Vector3.forward;
            currentNodeRotation = Quaternion.LookRotation(new Vector3(localForward.x,0,localForward.z));
        }
        
        // Calculate braking distance.
        float brakingDistance = MathHelper.GetMaxSpeed(originPosition,originRotation,destinationPosition,lookAheadRacingLineNodeParams.maxSpeed,carGrip,carDeceleration,gravitationalAcceleration);
        
        // Get the turning circle radii of the look-ahead.
        float lookAheadCircleRadius = MathHelper.GetCircleRadius(originPosition,originRotation,destinationPosition);
        // brakingDistance holds GetMaxSpeed's result and is compared against carVelocity in m/s.
        // When the turning radius possible at the current speed exceeds the radius needed to reach
        // the look-ahead point, steering goes to full lock.
        float frontCircleRadius = MathHelper.GetCircleRadius(carVelocity, carGrip, gravitationalAcceleration);
        
        // Get the steering input.
        Vector3 lookAheadDirection = destinationPosition - originPosition;
        
        // Taken from originRotation, so in 2D mode these are the flattened axes.
        Vector3 currentForward = originRotation * Vector3.forward;
        Vector3 currentUpward = originRotation * Vector3.up;

        float lookAheadAngle = MathHelper.GetAngle(currentForward,lookAheadDirection,currentUpward);
        float sign = Mathf.Sign(lookAheadAngle);
        
        // Next path node to follow.
        Vector3 nextNodeForward = currentNodeRotation * Vector3.forward;
        Vector3 nextNodeUpward = currentNodeRotation * Vector3.up;
        Vector3 nextNodeVector = currentNodePosition - originPosition;
        Vector3 leftBorderVector = trackPosition - currentNodePosition;
        Vector3 rightBorderVector = trackLimitPosition - currentNodePosition;
        Vector3 leftWallVector = wallPosition - currentNodePosition;
        Vector3 rightWallVector = wallLimitPosition - currentNodePosition;
        // The sign of nextNodeAngle tells which side of the racing line the car is on. The four
        // distances run from the node centre to the left border, right border, left wall and right
        // wall respectively.
        float nextNodeAngle = MathHelper.GetAngle(nextNodeForward,-nextNodeVector,nextNodeUpward);
        float nextNodeDistance = nextNodeVector.magnitude;            
        float boundsDistance = leftBorderVector.magnitude;
        float forwardBoundsDistance = rightBorderVector.magnitude;            
        float backwardBoundsDistance = leftWallVector.magnitude;
        float forwardBackwardBoundsDistance = rightWallVector.magnitude;            
        
        // Steer towards destination node.
        if(Mathf.Abs(lookAheadAngle) < 90 || carVelocity * 3.6 > 10)
        {
            // Taken when the target is within 90° or the car is above 10 km/h. Speed bands around
            // the target: below 0.9× full throttle, 0.9–1.05× throttle fades out, 1.05–1.1× brake
            // fades in, and above that full brake. For a target of 30, a speed of 29 gives
            // throttle ≈ 0.56.
            float adjustedBrakingDistance = 0.9F * brakingDistance;
            float adjustedBrakingDistance2 = 1.05F * brakingDistance;
            float adjustedBrakingDistance3 = 1.1F * brakingDistance;
            
            if(carVelocity < adjustedBrakingDistance)
            {
                input.throttle = 1.0F;
                input.brake = 0.0F;
            }
            else if(adjustedBrakingDistance <= carVelocity && carVelocity < adjustedBrakingDistance2)
            {
                input.throttle = Mathf.Lerp(1,0,Mathf.InverseLerp(adjustedBrakingDistance,adjustedBrakingDistance2,carVelocity));
                input.brake = 0.0F;
            }
            else if(adjustedBrakingDistance2 <= carVelocity && carVelocity < adjustedBrakingDistance3)
            {
                input.throttle = 0.0F;
                input.brake = Mathf.Lerp(0,1,Mathf.InverseLerp(adjustedBrakingDistance2,adjustedBrakingDistance3,carVelocity));
            }
            else 
            {
                input.throttle = 0.0F;
                input.brake = 1.0F;
            }
            if(frontCircleRadius > lookAheadCircleRadius)
            {
                input.steering = Mathf.Sign(lookAheadAngle);
            }
            else
            {
                // For example, 30° with a sensitivity of 0.75 gives 0.5^0.75 ≈ 0.59.
                input.steering = sign * Mathf.Pow(Mathf.Abs(Mathf.Sin(lookAheadAngle * Mathf.Deg2Rad)), steeringSensitivity);
            }
            
            // Avoid track limits.
            if(traits.avoidTrackLimits && nextNodeDistance > vehicleSize/4)
            {
                // Beyond 75% of the border distance, a 0-to-1 modifier ramps toward 75% of the
                // wall distance. It cuts throttle by up to 10% of trackLimitsBraking, raises brake
                // by the same fraction, and nudges steering back toward the line by up to
                // trackLimitsSteering.
                float factor = 0.1F * traits.trackLimitsBraking;
                float factor2 = traits.trackLimitsSteering;
                if(nextNodeAngle < 0 && nextNodeDistance > boundsDistance * 0.75F)
                {
                    float modifier = Mathf.InverseLerp(boundsDistance * 0.75F,backwardBoundsDistance * 0.75F,nextNodeDistance);
                    input.throttle *= Mathf.Lerp(1,1 - factor,modifier);
                    input.brake *= Mathf.Lerp(1,1 + factor,modifier);
                    input.steering += Mathf.Lerp(0,factor2,modifier);
                }
                else if(nextNodeAngle > 0 && nextNodeDistance > forwardBoundsDistance * 0.75F)
                {
                    float modifier = Mathf.InverseLerp(forwardBoundsDistance * 0.75F,forwardBackwardBoundsDistance * 0.75F,nextNodeDistance);
                    input.throttle *= Mathf.Lerp(1,1 - factor,modifier);
                    input.brake *= Mathf.Lerp(1,1 + factor,modifier);
                    input.steering -= Mathf.Lerp(0,factor2,modifier);
                }
            }
        }
        else if(lookAheadAngle < -float.Epsilon)
        {
            // Slow and facing away from the look-ahead point: if the current node is within 40° of
            // the nose, the car drives forward at full lock; otherwise it brakes with opposite
            // lock.
            if(Mathf.Abs(MathHelper.GetAngle(currentForward,nextNodeVector,currentUpward)) < 40)
            {
                input.throttle = 1f;
                input.brake = 0f;
                input.steering = -1.0F;
            }
            else
            {
                input.throttle = 0f;
                input.brake = 1F;
                input.steering = 1.0F;
            }
        }
        else if(lookAheadAngle > float.Epsilon)
        {
            if(Mathf.Abs(MathHelper.GetAngle(currentForward,nextNodeVector,currentUpward)) < 40)
            {
                input.throttle = 1f;
                input.brake = 0f;
                input.steering += 1;
            }
            else
            {
                input.throttle = 0f;
                input.brake = 1f;
                input.steering -= -1;
            }
        }
        
        // Slippery staff.
        if(carVelocity > 4)
        {
            // Sine of the slip angle. For example, with driftBraking 1 and 30° of slip, the
            // modifier is 0.5, so throttle is capped at 0.25, brake is raised to at least 0.25,
            // and counter-steer proportional to the slip is added.
            float driftAngle = Mathf.Sin(Mathf.Deg2Rad * MathHelper.GetAngle(currentForward,velocity,currentUpward));
            
            if(Mathf.Abs(driftAngle) > driftThreshold)
            {
                float modifier = driftBraking * driftAngle;
                
                input.throttle = Mathf.Min(input.throttle,0.5F * Mathf.Abs(1 - modifier));
                input.brake = Mathf.Max(input.brake,0.5F * Mathf.Abs(modifier));
                input.steering += driftCounterSteering * driftAngle;
                _driftingTime += Time.fixedDeltaTime;
            } 
            else 
            {
                _driftingTime = 0;
            }
        } else 
        {
            _driftingTime = 0;
        }
        
        // Here the comparison is in m/s; the stuck timer only runs when respawnOnStuck is enabled.
        if(respawn.respawnOnStuck && carVelocity < respawn.maxRespawnSpeed / 3.6f) 
        {
            timeStuck += Time.fixedDeltaTime;
        }
        else 
        {
            timeStuck = 0.0F;
        }
        
        if(respawn.respawnOnStuck && Mathf.Abs(lookAheadAngle) > 90)
        {
            // Counted once per wrong-way episode, at its first step.
            if(timeWrongWay == 0) {
                _wrongWayCount++;
            }
            timeWrongWay += Time.fixedDeltaTime;
        }
        else 
        {
            timeWrongWay = 0.0F;
        }
        
        // Respawns when stuck too long, facing the wrong way too long, or beyond a wall on either
        // side.
        if( 
           (respawn.respawnOnStuck && timeStuck > respawn.timeStuckTillRespawn) || 
           (respawn.respawnOnWrongWay && timeWrongWay > respawn.timeWrongWayTillRespawn) ||
           (respawn.respawnOutOfLimits && 
            ((nextNodeAngle < 0 && nextNodeDistance > backwardBoundsDistance) || 
             (nextNodeAngle > 0 && nextNodeDistance > forwardBackwardBoundsDistance))))
        {
            _Respawn();
        }
        
        // Mark stats of the track.
        _trackPercentage = trackPercentage;
        _racingLineDistance = nextNodeDistance;
        // Out of track means past a border, which is a smaller margin than the wall limits that
        // trigger respawn.
        _isOutOfTrack = (nextNodeAngle < 0 && nextNodeDistance > boundsDistance) || (nextNodeAngle > 0 && nextNodeDistance > forwardBoundsDistance);

        // On an open line, reaching 98% resets progress to the start: previousTrackPercentage 0
        // makes _Respawn use the first node. With the old value near 0.98 and the new one -1, the
        // check below counts one lap.
        if (_trackPercentage >= 0.98f && ! racingLine.closedPath)
        {
            Debug.Log ("Respawn Respawn Respawn");
            previousTrackPercentage = 0f;
            _trackPercentage = -1;
            _Respawn();
        }
        
            // Only jumps larger than 0.1 are considered: 0.99 to 0.01 counts a lap, while 0.5 to
            // 0.3 decrements it.
            if(Mathf.Abs(_trackPercentage - _oldTrackPercentage) > 0.1F)
            {
            
            if(_oldTrackPercentage > 0.9F && _trackPercentage < 0.1F) 
            {
                _lapNumber++;
            } 
            else 
            {
                _lapNumber--;
                Debug.LogWarning("There is wrong : may be you did not start driving car from start point or you drive in wrong way");
            }
        }
        
        // Kept for next frame's lap check.
        _oldTrackPercentage = _trackPercentage;

        
    }

    /// <summary>
    /// Replaces all loaded lines with this single one and samples and indexes it exactly as Init
    /// does. It then clears progress and the stuck and wrong-way timers, and clamps
    /// currentRacingLine to 0.
    /// </summary>
    public void SetRacingLine(BaseRacingLine racingLine)
    {
         racingLineInformation = new List<RacingLineInformation>();
        RacingLineInformation racingLineInfo = new RacingLineInformation(); 
        racingLineInfo.racingLine = racingLine;
        racingLineInformation.Add(racingLineInfo);
        foreach(RacingLineInformation rl in racingLineInformation)
        {
            if (rl == null||rl.racingLine==null) continue;
            rl.trackLength = Vector3Spline.instance.GetDistance(rl.racingLine.racingLinePositionControlPoints, rl.racingLine.closedPath, 0, 1);
            rl.step = marginOfError / rl.trackLength;
            rl.nodes = new List<RacingLineNode>();
            float p = 0.0F;
            while(p < 1.0F)
            {
                rl.nodes.Add(rl.racingLine.GetNode(p));
                p += rl.step;
            }
            List<Vector3> vNodes = new List<Vector3>();
            foreach(RacingLineNode node in rl.nodes) 
            {
                vNodes.Add(node.position);
            }
            rl.nodeTree = KDTree.MakeFromPoints(vNodes.ToArray());
        }
        previousTrackPercentage = -1f;
        _trackPercentage = -1;
        timeStuck = 0.0F;
        timeWrongWay = 0.0F;
        currentRacingLine = currentRacingLine;
        Debug.Log("Current Racing Line is : " + currentRacingLine+"  "+racingLineInformation.Count);
    }
}
