/*
 * Animates the racer figure that sits two levels below a CarControl. Each frame, steering
 * direction and flagOut choose a left, right or idle clip, with or without the flag shown. This is
 * suspended while a gear change runs or while PlayTheAnimation holds stopUpdate. Start links the
 * car, registers with a Dragster and locates the flag. The showTheFlag overloads freeze the flag
 * at its midpoint pose, and the camera overload also moves the racer for a single frame.
 */
using System;
using System.Collections;
using UnityEngine;

public class PrepareRacer : MonoBehaviour {
	
	public string defaultFlagTexture = "uae_flag";
	
	private bool isChangingGear = false;
	
	public Transform flag;
	private CarControl carControl;
	private NetworkSystem netLobby;
	
	void Awake()
	{
	}
	
	void Start ()
	{
		
		// The grandparent transform must exist; if it lacks a CarControl, DoRacerAnimation and
		// showTheFlag return early.
		carControl = transform.parent.parent.gameObject.GetComponent<CarControl>() as CarControl;
		if(carControl!=null)
		{
			Dragster dragster=carControl.gameObject.GetComponent<Dragster>() as Dragster;
			if(dragster!=null)
			{
				// Gives the Dragster a back reference so it can reach this racer.
				dragster.racer = this;
			}
		}
		
		if(flag==null)
		{
			CreateOnAwake c = gameObject.GetComponentInChildren<CreateOnAwake>() as CreateOnAwake;
			if(c!=null)
			{
				// The flag is taken to be the first child of the CreateOnAwake object, and its
				// default clip is made to play three times faster.
				flag = c.transform.GetChild(0);
				flag.animation[flag.animation.clip.name].speed*=3f;
			}
		}
	}
	
	// it is a remote connection only , no need for taking local opinion on it
	[RPC]
	public void Init(string c_body_t,string c_face_t,string c_helmet_t,string c_flag_t)
	{
        Debug.LogError("fix this");
    }
	
	/// <summary>
	/// Set by PlayTheAnimation and cleared only by the enableUpdate coroutine once the clip length
	/// has elapsed.
	/// </summary>
	private bool stopUpdate;
	
	// Update is called once per frame
	void Update ()
	{
		if(!stopUpdate)
		{
			DoRacerAnimation();
		}
	}
	
	public void StartGearChangeAnimation(float animationSpeed)
	{
		string aName = "ShiftGear";
		if(animation[aName])
		{
			isChangingGear = true;
			if(animation.clip ==null)
			{
				Debug.LogError("Animation clip is null");
				return;
			}
			animation.clip.name = aName;
			animation[aName].speed = animationSpeed;
			animation.CrossFade(aName);
			// The delay is the clip length multiplied by animationSpeed; for example, a 0.5 s clip
			// at speed 2 waits 1 s before gear animations give way to steering clips.
			Invoke("EndGearChangeAnimation",animation[aName].length*animationSpeed);
		}
	}
	
	public void EndGearChangeAnimation()
	{
		// Cancelling lets a direct call also drop the scheduled call, so isChangingGear is not
		// reset twice.
		CancelInvoke("EndGearChangeAnimation");
		isChangingGear = false;
	}
	
	/// <summary>
	/// Positive steerInput maps to right, negative to left and zero to idle. flagOut switches to
	/// the Flag variant and shows the flag object, and otherwise hides it.
	/// </summary>
	void DoRacerAnimation()
	{
		CarControl CarController = carControl;
		
		if(CarController == null || isChangingGear)
		{ return; }
		string aName = "idle";
		if(CarController.steerInput>0f)
		{
			if(CarController.flagOut)
			{
				if(flag!=null)
				{
					flag.gameObject.SetActive(true);
				}
				aName = "rightFlag";
			}
			else
			{
				if(flag!=null)
				{
					flag.gameObject.SetActive(false);
				}
				aName = "right";
			}
		}
		else if(CarController.steerInput<0f)
		{
			if(CarController.flagOut)
			{
				if(flag!=null)
				{
					flag.gameObject.SetActive(true);
				}
				aName = "leftFlag";
			}
			else
			{
				if(flag!=null)
				{
					flag.gameObject.SetActive(false);
				}
				aName = "left";
			}
		}
		else
		{
			if(CarController.flagOut)
			{
				if(flag!=null)
				{
					flag.gameObject.SetActive(true);
				}
				aName = "idleFlag";
			}
			else
			{
				if(flag!=null)
				{
					flag.gameObject.SetActive(false);
				}
				aName = "idle";
			}
		}
		
		if(animation[aName])
		{
			if(animation.clip ==null)
			{
				Debug.LogError("Animation clip is null");
				return;
			}
			animation.clip.name = aName;
			animation.CrossFade(aName);
		}
	}
	
	
	
	public void showTheFlag()
	{
        CarControl CarController=carControl;
		if(CarController == null)
		{ return; }
		
		string aName = "idleFlag";
		if(animation[aName]==null)
		{ return; }
		animation.Play(aName);
		
		if(flag != null)
		{
			flag.gameObject.SetActive(true);
			
			Animation flaganim = flag.gameObject.GetComponent<Animation>();
			// Enabled at full weight with speed 0 and normalized time 0.5, the clip holds its
			// middle frame. Sample applies that pose immediately instead of waiting for the next
			// animation update.
			flaganim[flaganim.clip.name].enabled = true;
			flaganim[flaganim.clip.name].weight=1;
			flaganim[flaganim.clip.name].speed=0;
			flaganim[flaganim.clip.name].normalizedTime=0.5f;
			
			flaganim.Sample();
		}
		
		Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>() as Renderer[];
		foreach(Renderer ren in renderers)
		{
				ren.enabled = false;
				ren.enabled = true;
		}
	}
	
	public void showTheFlag(Camera cam)
	{
        CarControl carControl = this.carControl;

        if (carControl == null)
		{ return; }
		
		// Midpoint between the camera and the car; for example, a camera at (0,0,10) and a car at
		// the origin give (0,0,5).
		Vector3 moveUp = ((cam.transform.position - carControl.gameObject.transform.position)*0.5f)+carControl.gameObject.transform.position;
		Vector3 posBack = transform.localPosition;
		
		Quaternion rotBack = transform.localRotation;
		//Forward rot
		
		transform.position = moveUp;
		moveUp = transform.position - cam.transform.position;
		moveUp.Normalize();
		// The racer's right axis points away from the camera, and then up is forced to world up.
		transform.right = moveUp;
		transform.up = Vector3.up;
		
		string aName = "selectIdle";
		animation.Play(aName);
		
		if(flag != null)
		{
			flag.gameObject.SetActive(true);
			
			Animation flaganim = flag.gameObject.GetComponent<Animation>();
			flaganim[flaganim.clip.name].enabled = true;
			flaganim[flaganim.clip.name].weight=1;
			flaganim[flaganim.clip.name].speed=0;
			flaganim[flaganim.clip.name].normalizedTime=0.5f;
			
			flaganim.Sample();
		}
		
		Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>() as Renderer[];
		foreach(Renderer ren in renderers)
		{
			ren.enabled = false;
			ren.enabled = true;
		}
		
		// The original local pose is restored after the frame has rendered, so the moved placement
		// shows for one frame.
		StartCoroutine(hideTheFlag(posBack,rotBack));
	}
	
	IEnumerator hideTheFlag(Vector3 pos,Quaternion forward)
	{
		yield return new WaitForEndOfFrame();

        transform.localPosition = pos;
		transform.localRotation = forward;
	}
	
	
	public void PlayTheAnimation(string anim,float speed)
	{
		if(animation[anim]==null)
		{ return; }
		
		// Suspends steering animation for the clip's length. If the object is inactive, no
		// coroutine starts and stopUpdate stays true.
		stopUpdate = true;
		animation.Play(anim);
		animation[anim].speed = speed;
		if(this.gameObject.activeInHierarchy)
		{
			StartCoroutine("enableUpdate",animation[anim].length);
		}
	}
	
	IEnumerator enableUpdate(float t)
	{
		yield return new WaitForSeconds(t);
		stopUpdate = false;
	}
}
