/*
 * Spins a garage/menu camera rig around the vertical axis and lets finger input steer it through
 * FingerGestures events. A drag turns yaw and scrubs the child's "UpDownCamera" animation for
 * pitch, while a fast swipe adds a spin that `Update` decays. `Update` otherwise resumes a slow
 * auto-rotation after a pause. `DisableAll` and `EnableAll` lock and unlock input, GUI and the
 * main camera on behalf of an owner object. Handlers and `Update` share state through
 * `rotatingCamera`, `disableColliders`, `swipeVelocity`, `pauseMoveTime` and `rspeed`.
 */
using UnityEngine;

public class CameraRotate : MonoBehaviour {
	
	
	/// <summary>
	/// Indexed by finger index, so fingers 0–9 each keep their previous position for delta
	/// computation.
	/// </summary>
	Vector2[] lastFingersPos = new Vector2[10];
	
	public string numberPlateGUI = "/UI Root (2D)(Number plates)";
	public string tunningDevGUI = "/UI Root (2D)(Tunning Instrument)";
	
	public GameObject guiObject;
	
	
	public float rotateSpeed = 0.1f;
	public int mainMenuGroup; 
	
	public GameObject numberPlateObj;
	public GameObject tunningDevObj;
	
	float rspeed;
	
	public float timeToResumeMove = 1.0f;
	float pauseMoveTime;
	
	public float inOutAlphaTime = 0.5f;
	
	public bool enableRotating = true;
	
	float swipeVelocity;
	

	GameObject SelectedGUIObj;

	public static RaycastHit lastHit;
	/// <summary>
	/// Returns true when the UI element under the point carries any of the listed UI or button
	/// components, so taps on UI don't trigger the hide below.
	/// </summary>
	bool checkIfNGUI(Vector2 mPos)
	{		
		// Uses the UI hit if the raycast succeeds, else the fall-through object; the hit is kept
		// in the static `lastHit`.
		SelectedGUIObj = UICamera.Raycast(mPos, ref lastHit) ? lastHit.collider.gameObject : UICamera.fallThrough;
		if(SelectedGUIObj == null)
			return false;
			
		if(SelectedGUIObj.GetComponent<UIButtonMessage>() != null)
			return true;
		
		if(SelectedGUIObj.GetComponent<UIButtonMessageParam>() != null)
			return true;
		
		if(SelectedGUIObj.GetComponent<UIButtonScale>() != null)
			return true;
		
		if(SelectedGUIObj.GetComponent<UIButtonOffset>() != null)
			return true;
		
		if(SelectedGUIObj.GetComponent<UIButtonTween>() != null)
			return true;
		
		if(SelectedGUIObj.GetComponent<UIEventListener>() != null)
			return true;
		
		if(SelectedGUIObj.GetComponent<UIRadioButton>() != null)
			return true;
		
		if(SelectedGUIObj.GetComponent<NumberPlateSelect>() != null)
			return true;
		
		if(SelectedGUIObj.GetComponent<UIPanel>() != null)
			return true;
		
		if(SelectedGUIObj.GetComponent<UITexture>() != null)
			return true;
		
		if(SelectedGUIObj.GetComponent<UIWidget>() != null)
			return true;
		
		if(SelectedGUIObj.GetComponent<UIDragCamera>() != null)
			return true;
		
		if(SelectedGUIObj.GetComponent<CreatePrefabCommand>() != null)
			return true;
			
		if(SelectedGUIObj.GetComponent<GameButton>() != null)
			return true;
		
		if(SelectedGUIObj.GetComponent<MarketItemButton>() != null)
			return true;
		
		if(SelectedGUIObj.GetComponent<Action>() != null)
           return true;
		
		return false;
	}
	
	// Use this for initialization
	void Start () {
		
		rspeed = rotateSpeed;
		
		// Pitch is driven by scrubbing this animation: speed 0 stops it playing, and
		// normalizedTime 0.5 starts midway.
		animstate = transform.GetChild(0).animation["UpDownCamera"];
		animstate.enabled = true;
		animstate.weight = 1; 
        animstate.speed = 0;
        animstate.normalizedTime = 0.5f;
        cameraObject = gameObject.GetComponentInChildren<Camera>().gameObject;
        cameraDOFS = cameraObject.GetComponent<DepthOfFieldScatter>();

        if (cameraDOFS)
            cameraDOFS.enabled = false;

        // Requires `changeCarButtons` to be assigned before Start.
        EnableChangeCarButton();
	}

	void OnEnable()
	{
		// Handlers are added and removed according to `inputEnabled` at enable and disable time.
		if(inputEnabled)
			RegisterInput();
	}
	
	void OnDisable()
	{
		if(inputEnabled)
			UnregisterInput();
	}
	
	public void DisableTap()
	{
		FingerGestures.OnFingerTap -= FingerGestures_OnFingerTap;
	}
	
	public void EnableTap()
	{
		FingerGestures.OnFingerTap += FingerGestures_OnFingerTap;		
	}

    GameObject cameraObject;
    DepthOfFieldScatter cameraDOFS;
    public GameObject changeCarButtons;
    AnimationState animstate;


    void showHidWidgets(bool inOut)
    { 
        if (gameObject == null)
        {
            Debug.LogError("gameObject is null");
            return;
        }
    }
    public void EnableGUI()
    {
    }

    public void ShowNumberPlateGUI()
    {
    }
    void ShowTuningDevice()
    {
    }
		
	public void DisableGUI()
	{
        hideMainGUI();
	}

    public void DisableChangeCarButton()
    {
        changeCarButtons.SetActive(false);
    }

    public void EnableChangeCarButton()
    {
        changeCarButtons.SetActive(true);
    }


    public bool disableColliders = false;
    public bool inputEnabled;
	
	void RegisterInput()
	{	
		FingerGestures.OnFingerDown += FingerGestures_OnFingerDown;
		FingerGestures.OnFingerUp += FingerGestures_OnFingerUp;
		
		FingerGestures.OnFingerMoveBegin += FingerGestures_OnFingerMoveBegin;
		FingerGestures.OnFingerMove += FingerGestures_OnFingerMove;
		FingerGestures.OnFingerMoveEnd += FingerGestures_OnFingerMoveEnd;
		
		FingerGestures.OnFingerSwipe += FingerGestures_OnFingerSwipe;
		
		FingerGestures.OnFingerTap += FingerGestures_OnFingerTap;
	}
	void UnregisterInput()
	{	
		FingerGestures.OnFingerDown -= FingerGestures_OnFingerDown;
		FingerGestures.OnFingerUp -= FingerGestures_OnFingerUp;
		
		FingerGestures.OnFingerMoveBegin -= FingerGestures_OnFingerMoveBegin;
		FingerGestures.OnFingerMove -= FingerGestures_OnFingerMove;
		FingerGestures.OnFingerMoveEnd -= FingerGestures_OnFingerMoveEnd;
		
		FingerGestures.OnFingerSwipe -= FingerGestures_OnFingerSwipe;
		
		FingerGestures.OnFingerTap -= FingerGestures_OnFingerTap;
	}
	
	public void EnableFingerRotation()
	{
		FingerGestures.OnFingerMoveBegin += FingerGestures_OnFingerMoveBegin;
		FingerGestures.OnFingerMove += FingerGestures_OnFingerMove;
		FingerGestures.OnFingerMoveEnd += FingerGestures_OnFingerMoveEnd;
		
		FingerGestures.OnFingerSwipe += FingerGestures_OnFingerSwipe;
	}
	
	public void DisableFingerRotation()
	{
		FingerGestures.OnFingerMoveBegin -= FingerGestures_OnFingerMoveBegin;
		FingerGestures.OnFingerMove -= FingerGestures_OnFingerMove;
		FingerGestures.OnFingerMoveEnd -= FingerGestures_OnFingerMoveEnd;
		
		FingerGestures.OnFingerSwipe -= FingerGestures_OnFingerSwipe;
	}
	
	void FingerGestures_OnFingerDown(int fingerIndex, Vector2 fingerPos)
	{
		swipeVelocity = 0;
	}
	
	void FingerGestures_OnFingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
	{
	}

    void hideMainGUI()
    {
        // Clears the "MainMenuView" pool only when a `Manager` instance exists.
        if (Manager.Instance)
            Manager.Instance.ClearPool("MainMenuView", false);
    }
    public void ForceEnableAll()
    {
        // Passes the stored owner, so the owner check in `EnableAll` always matches.
        EnableAll(lastOwner);
    }
	
	public void EnableAll(UnityEngine.Object newOwner)
	{
        // Enabling proceeds only for the same object that last called `DisableAll`. After
        // `DisableAll(A)`, calling `EnableAll(B)` returns here and `EnableAll(A)` restores
        // everything.
        if (lastOwner == newOwner)
        {
            lastOwner = null;
        }
        else if (lastOwner != newOwner)
        {
            return;
        }
        System.Type ownerType = (object)newOwner != null ? newOwner.GetType() : null;
        // For the listed owner types, the main camera and garage block are left as they were; the
        // same list appears in `DisableAll`.
        if (ownerType != typeof(MechanicGUI) && 
            ownerType != typeof(DriverManager) && 
            ownerType != typeof(PRManagerGUI) && 
            ownerType != typeof(ChatGui) && 
            ownerType != typeof(Badges)) 
        {
            Camera mainC = utiles.findChildByName<Camera>(transform, "Main Camera");
            if (mainC)
                mainC.enabled = true;
		  GarageCar.blockGarage = false;
        }
		disableColliders = false;
		
		rotatingCamera = false;
		
		EnableTap();		
		EnableFingerRotation();
	
		EnableGUI();
        EnableChangeCarButton();
	}

    Object lastOwner;
    bool rotateToPoint;
    float rotatePointAngle;
	
	public void DisableAll(UnityEngine.Object newOwner)
	{
		// Both branches store `newOwner`, so the most recent caller becomes the owner.
		if(lastOwner == null)
        {
            lastOwner = newOwner;
        }
		else if(lastOwner != newOwner)
        {
            lastOwner = newOwner;
        }
        
		disableColliders = true;
		
		rotatingCamera = true;
		
		DisableTap();
		
		DisableFingerRotation();
		
	
		DisableGUI();
        DisableChangeCarButton();

        // `newOwner` must be non-null here.
        System.Type ownerType = newOwner.GetType();
        if (ownerType != typeof(MechanicGUI) &&
            ownerType != typeof(DriverManager) &&
            ownerType != typeof(PRManagerGUI) &&
            ownerType != typeof(ChatGui) &&
            ownerType != typeof(Badges))
        {
            GarageCar.blockGarage = true;
            Camera mainC = utiles.findChildByName<Camera>(transform, "Main Camera");
            if (mainC)
                mainC.enabled = false;
        }
	}
	
	void FingerGestures_OnFingerTap(int fingerIndex, Vector2 fingerPos)
	{
		// Taps are handled only while `inputEnabled` is false.
		if(inputEnabled)
			return;
		
		if(checkIfNGUI(fingerPos))
		{  
			return;
		}
		else
		{
            hideMainGUI();
		}
	}
	
	public bool rotatingCamera = false;
	
	void FingerGestures_OnFingerMoveBegin(int fingerIndex, Vector2 fingerPos)
	{
		if(numberPlateObj && numberPlateObj.activeSelf)
			return;
		
		if(tunningDevObj && tunningDevObj.activeSelf)
			return;
		
		rotatingCamera = true;
		
		// Delays auto-rotation by `timeToResumeMove` seconds once `Update` resumes its countdown.
		pauseMoveTime = timeToResumeMove;
		
		lastFingersPos[fingerIndex] = fingerPos;
	}
	
	void FingerGestures_OnFingerMove(int fingerIndex, Vector2 fingerPos)
	{
		if(this == null)
		    return;
		
		if(!rotatingCamera)
			return;
		
		if(!enableRotating)
			return;
		
		if(animstate == null)
		{
			// Re-fetches the animation state if it is lost after Start, using the same setup.
			animstate = transform.GetChild(0).animation["UpDownCamera"];
			animstate.enabled = true;
			animstate.weight = 1; 
	        animstate.speed = 0;
	        animstate.normalizedTime = 0.5f;
		}
		
		Vector2 dif = fingerPos - lastFingersPos[fingerIndex];
		// 10 pixels of horizontal drag give 1 degree of yaw, so a 50-pixel drag turns 5°.
		transform.rotation *= Quaternion.Euler(0, dif.x / 10f, 0);
		
		// 1000 pixels of vertical drag span the whole pitch animation, and the result is clamped
		// to 0–1; a 100-pixel drag moves 0.1.
		animstate.normalizedTime = Mathf.Clamp(animstate.normalizedTime + dif.y / 1000f, 0, 1);
		
		lastFingersPos[fingerIndex] = fingerPos;
	}
	
	void FingerGestures_OnFingerMoveEnd(int fingerIndex, Vector2 fingerPos)
	{
		rotatingCamera = false;
	}

	void FingerGestures_OnFingerSwipe(int fingerIndex,Vector2 startPos,FingerGestures.SwipeDirection direction,float velocity)
	{
		
		// Only swipes faster than 1000 set a spin, with left swipes giving a negative value.
		if(velocity > 1000)
		{
			if(direction == FingerGestures.SwipeDirection.Left)
			{
				swipeVelocity = -velocity;
			}
			else if(direction == FingerGestures.SwipeDirection.Right)
			{
				swipeVelocity = velocity;
			}
		}
	}
	
	public void RotateToAngle(float ang,bool smooth)
	{
        // Requests made while a turn is still in progress are ignored.
        if (rotateToPoint == true) return;

		rotatePointAngle = ang;
		rotateToPoint = true;
	}

    void Update()
    {
        // The turn-to-angle mode runs only while controls are disabled, stepping the local yaw
        // until it is within ±1 degree of the target.
        if (disableColliders && rotateToPoint)
        {
            if (transform.localRotation.eulerAngles.y < rotatePointAngle - 1)
            {
                transform.RotateAround(Vector3.up, 1 * Time.deltaTime);
            }
            else if (transform.localRotation.eulerAngles.y > rotatePointAngle + 1)
            {
                transform.RotateAround(Vector3.up, -1 * Time.deltaTime);
            }
            else
            {
                // Rebuilds the rotation from its own components and ends the turn-to-angle mode.
                transform.localRotation = new Quaternion(
                     transform.localRotation.x,
                     transform.localRotation.y,
                     transform.localRotation.z,
                     transform.localRotation.w);
                rotateToPoint = false;
            }
            return;
        }

        // An assigned number-plate or tuning object stops auto-rotation even when inactive;
        // `rspeed` resets so rotation ramps up again from zero.
        if (rotatingCamera
            || numberPlateObj != null
            || tunningDevObj != null
            || disableColliders)
        {
            rspeed = 0;            
            return;
        }

        if (Mathf.Abs(swipeVelocity) > 0)
        {
            // Spin decays at 4000 per second and turns swipeVelocity/4000 degrees each frame. A
            // 2000 swipe starts at about 0.5° per frame and stops after 0.5 s.
            swipeVelocity = Mathf.MoveTowards(swipeVelocity, 0, 4000 * Time.deltaTime);

            transform.rotation *= Quaternion.Euler(0, swipeVelocity / 4000f, 0);
            return;
        }
        if (pauseMoveTime > 0)
        {
            pauseMoveTime -= Time.deltaTime;
            return;
        }
        if (rspeed < rotateSpeed)
        {
            // Speed ramps up by 0.01 per second until it reaches `rotateSpeed`.
            rspeed += 0.01f * Time.deltaTime;
        }
        transform.RotateAround(Vector3.up, rspeed * Time.deltaTime);
    }
}
