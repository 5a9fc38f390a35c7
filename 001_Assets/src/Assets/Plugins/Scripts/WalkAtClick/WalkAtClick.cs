// Click on screen to move

using UnityEngine;
using System.Collections.Generic;

public class WalkAtClick : MonoBehaviour {
    /// <summary>
    /// Found or added in Start; Update stops it and toggles its position and rotation updates.
    /// </summary>
    NavMeshAgent agent = null;

    public GameObject pointObject;

    public GameObject locomotionObject;

    private Animation anim_;

    /// <summary>
    /// Distance to pointObject below which the agent is stopped and idle plays; the locomotion
    /// state also switches at this distance.
    /// </summary>
    public float reachDist = 1.1f;
    public float rayLength = 100;

    //blend mix
    private string locoState_ = "Locomotion_Stand";
    private Vector3 linkStart_;
    private Vector3 linkEnd_;
    private Quaternion linkRot_;

    /// <summary>
    /// Set by AnimationSetup to "walk" or "Walk", whichever clip exists, or to empty when neither
    /// does.
    /// </summary>
    private string walkAnim;
    private string idleAnim;

    /// <summary>
    /// Component type names; a click whose hit collider has any of these components is ignored.
    /// </summary>
    public string[] excludeObjectsHasComponent;

	// Use this for initialization
	void Start () 
    {
        agent = gameObject.GetComponent<NavMeshAgent>();
        if (agent == null)
        {
            agent = gameObject.AddComponent<NavMeshAgent>();
        }
        // The agent does not cross off-mesh links on its own.
        agent.autoTraverseOffMeshLink = false;
        agent.enabled = true;
        agent.updateRotation = true;
        agent.updatePosition = true;
        AnimationSetup();
	}

    static Dictionary<string, int> abx = null;

    private void Update () {
        if (Input.GetMouseButtonDown(0))
        {
            // Casts from the main camera through the cursor, reaching at most rayLength units.
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, rayLength))
            {
                bool validHit = true;
                foreach (string nameComp in excludeObjectsHasComponent)
                {
                    if (hit.collider.GetComponent(nameComp))
                    {
                        validHit = false;
                        break;
                    }
                }
                if (validHit)
                {
                    // The marker moves to the hit point and becomes the destination; position and
                    // rotation updates are turned back on because reaching the target turns them
                    // off.
                    pointObject.transform.position = hit.point;
                    agent.updateRotation = true;
                    agent.updatePosition = true;
                    agent.SetDestination(pointObject.transform.position);
                }
            }
        }
        // This runs every frame, not only on clicks: with reachDist 1.1 and a distance of 1.0,
        // idle is crossfaded and the agent stopped on each frame it stays this close.
        float dist = (gameObject.transform.position - pointObject.transform.position).magnitude;
        if (dist < reachDist)
        {
            if (anim_ && idleAnim != string.Empty)
            {
                anim_.CrossFade(idleAnim, 0.10f, PlayMode.StopAll);
            }
            if (agent != null)
            {
                // We are near the end of path, so just stop the agent!
                agent.Stop();
                // With updates off, the agent stops moving the transform until the next valid
                // click turns them back on.
                agent.updateRotation = false;
                agent.updatePosition = false;
            }
        }

        if (anim_ != null)
        {
            UpdateLocomotin();
        }
    }

    void UpdateLocomotin()
    {
        if (anim_ == null)
        {
            return;
        }

        float dist = (gameObject.transform.position - pointObject.transform.position).magnitude;
        // Both states refresh the blend, so the state only records whether the character is
        // farther than reachDist.
        switch (locoState_)
        {
            case "Locomotion_Stand":
                UpdateAnimationBlend();
                if (dist > reachDist)
                {
                    locoState_ = "Locomotion_Move";
                }
                break;
            case "Locomotion_Move":
                UpdateAnimationBlend();
                if (dist <= reachDist)
                {
                    locoState_ = "Locomotion_Stand";
                }
                break;
            default:
                break;
        }
    }

    void UpdateAnimationBlend()
    {
        if (agent == null)
        {
            Debug.Log("No agent found");
            return;
        }

        float animSpeedMuliplier = 0.3f;
        float minAnimationSpeed = 0.10f;
        // Only horizontal velocity counts, so vertical motion does not drive the walk cycle.
        Vector3 newVel = new Vector3(agent.velocity.x, 0, agent.velocity.z);

        float speed = newVel.magnitude;
        // Blend animations
        if (walkAnim != string.Empty)
        {
            // Walk playback speed scales with ground speed: at speed 2 it plays at 0.6, and at or
            // below 0.1 idle is crossfaded instead.
            anim_[walkAnim].speed = (speed * animSpeedMuliplier);
            if (speed > minAnimationSpeed)
            {
                anim_.CrossFade(walkAnim);
            }
            else
            {
                if (idleAnim != string.Empty)
                {
                    anim_.CrossFade(idleAnim, 0.10f, PlayMode.StopAll);
                }
            }
        }
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {

    }

    void AnimationSetup()
    {
        if (locomotionObject == null)
        {
            Debug.Log("GoTo : locomation object is null");
            return;
        }
        // Without an Animation component, anim_ stays null and Update skips all animation
        // blending.
        anim_ = locomotionObject.GetComponent<Animation>();
        if (anim_ == null)
        {
            Debug.Log("GoTo : no animation found : try to fix locomation object");
            return;
        }
        // Clip names are tried lowercase first and then capitalised; a missing clip leaves an
        // empty name that later steps skip.
        if (anim_["walk"] != null)
        {
            walkAnim = "walk";
        }
        else
        {
            if (anim_["Walk"] != null)
            {
                walkAnim = "Walk";
            }else
            {
                walkAnim = string.Empty;
            }
        }
        if (anim_["idle"] != null)
        {
            idleAnim = "idle";
        }
        else
        {
            if (anim_["Idle"] != null)
            {
                idleAnim = "Idle";
            }else
            {
                idleAnim = string.Empty;
            }
        }
        if (walkAnim != string.Empty)
        {
            // Walk is put on layer 1, and clips on that layer are then synced.
            anim_[walkAnim].layer = 1;
        }
        anim_.SyncLayer(1);

        if (idleAnim != string.Empty)
        {
            // The character starts in idle, matching the initial "Locomotion_Stand" state.
            anim_.CrossFade(idleAnim, 0.10f, PlayMode.StopAll);
        }
    }
}
