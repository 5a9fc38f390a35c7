/*
 * Drives the object's default animation clip through one cached AnimationState, so Awake must run
 * before any property or method is used. Play, Pause and backAnim set its speed and time, and the
 * slider in SilderShutter writes position directly. While timeScale is zero, Update advances the
 * clip by real time. Once the clip reaches its end in the direction it plays, Update marks
 * animFinished and, unless back_Anim is set, destroys the whole root hierarchy.
 */
using UnityEngine;


/// <summary>
/// This script controls the sliding door shutter.
/// </summary>

public class ShutterClass : MonoBehaviour
{
    
    private AnimationState shutterState;
    public bool animFinished = false;
    float lastRealTime;

    public float animSpeed = 1;
    public bool back_Anim = false;
    float lastSpeed = 1;
    public bool isPaused
    {
        get
        {
            return shutterState.speed == 0f;
        }
        set
        {
            // Skipping unchanged values stops a second pause from storing 0 in lastSpeed, so
            // pausing twice at speed 2 still resumes at 2.
            if (value != isPaused)
            {
                if (value)
                {
                    lastSpeed = shutterState.speed;
                    shutterState.speed = 0.0f;
                }
                else
                {
                    shutterState.speed = lastSpeed;
                }
            }
        }
    }


    // This is the position of the shutter as a time value.
    public float position
    {
        get
        {
            return shutterState.time;
        }
        set
        {
            shutterState.time = value;
        }
    }


    void Awake()
    {
        animFinished = false;
        shutterState = animation[animation.clip.name];
        shutterState.speed = animSpeed;
        lastRealTime = Time.realtimeSinceStartup;
    }

    public void backAnim()
    {
        animFinished = false;
        shutterState.speed = -animSpeed;
        // Starting at normalizedTime 1 with negative speed plays the clip from its end back to its
        // start, and Update finishes it at 0.
        shutterState.normalizedTime = 1;
        shutterState.enabled = true;
        shutterState.weight = 1;
        lastRealTime = Time.realtimeSinceStartup;
    }
    
    public void Play()
    {
        shutterState.enabled = true;
        shutterState.weight = 1;
        // Clamping at 0 resumes from the current point but never before the clip's start.
        shutterState.normalizedTime = Mathf.Max(0, shutterState.normalizedTime);
        shutterState.speed = 1.0f;
    }

    public void Pause()
    {
        shutterState.enabled = true;
        shutterState.weight = 1;
        shutterState.speed = 0.0f;
    }



    void Update()
    {

        // The shutter can prepare itself while stopped by using the 'fake realtime' code.
        // If the speed is zero or close to it then code will still work.
        if (Time.timeScale == 0.0f)
        {
            // Unity does not advance the state while timeScale is 0, so elapsed real time times
            // speed is added here; 0.1 s at speed 1 adds 0.1 s.
            float deltaTime = Time.realtimeSinceStartup - lastRealTime;
            shutterState.time += deltaTime * shutterState.speed;
            lastRealTime = Time.realtimeSinceStartup;
        }
        else
        {
            // Keeping this current avoids a large jump when timeScale later drops to 0.
            lastRealTime = Time.realtimeSinceStartup;
        }

        // && binds tighter than ||, so this reads as at the start while reversing, or at the end
        // while going forward; a paused state with speed 0 never finishes.
        if (shutterState.normalizedTime <= 0f && shutterState.speed < 0.0f || shutterState.normalizedTime >= 1.0f && shutterState.speed > 0.0f)
        {
            animFinished = true;
            if (!back_Anim)
            {
                DestroyRoot();
            }
        }
    }

    public void DestroyRoot()
    {
        if (Application.isPlaying)
        {
            Destroy(gameObject.transform.root.gameObject);
        }
    }

    private void StartLoading()
    {
        if (Application.isPlaying)
        {
            // Only the root object is searched; if it lacks the component, nothing happens.
            LoadSceneOnAnimTime loadscene = gameObject.transform.root.GetComponent<LoadSceneOnAnimTime>();
            if (loadscene)
            {
                loadscene.LoadTheLevel();
                isPaused = true;
            }
        }
    }
}
