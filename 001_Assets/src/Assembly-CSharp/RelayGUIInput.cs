/*
 * Turns player input from one of several schemes into steer, motor, brake and handbrake values on
 * the selected CarControl. The schemes are keyboard axes, an on-screen stick, on-screen buttons,
 * device tilt, a steering wheel widget or motionsStick components. callStart caches the positions
 * of the on-screen widgets, then UpdateControlSettings reads the player profile and calls
 * SetControlType to pick a scheme. switchControl hides every widget, shows only the chosen
 * scheme's widgets and mirrors the layout if the profile asks for it. Each frame Update reads the
 * chosen scheme into shared fields such as steerValue, forwardValue and the side flags, applies
 * auto-accelerate and hands the result to updateCarControl. The public do methods write into the
 * same fields, so on-screen widgets and device readings meet there, and the flags decide which one
 * wins.
 */
using UnityEngine;
using PelriVio;
using LorleMex; using GameLogic = LorleMex.GameLogic;

public class RelayGUIInput : MonoBehaviour
{
    // Diversos
    private bool showControls;

    public enum ControlType { Keyboard, Joystick, Accelerometer, Joypad, Steering, MotionsStick, None };
    /// <summary>
    /// Starts at None. Until SetControlType runs, Update falls to its default branch and logs a
    /// message every frame.
    /// </summary>
    public ControlType currentControl = ControlType.None;

    public enum BaseOrientation { Portrait, LandscapeLeft, LandscapeRight };
    public DeviceOrientation deviceOrientation = DeviceOrientation.LandscapeLeft;
    /// <summary>
    /// Holds the last vector read by the accelerometer, stick or steering wheel mode. rotateCamera
    /// reads its y value.
    /// </summary>
    public Vector3 filteredVector;

    // Controls Variables
    public float accToRevFactor;
    public float accToTurnFactor;
    public float revToTurnFactor;

    public UIImageButton accelerateButton;
    public UIImageButton reverseButton;
    public UIImageButton leftButton;
    public UIImageButton rightButton;
    public Action handbrakeButton;
    public GameObject boostButton;

    public UISlider accelerateSlider;
    public UIJoystick nguiStick;
    public UISteering nguiSteering;
    public UISlider steeringSlider;

    /// <summary>
    /// Original local positions, plus the handbrake scale, captured by callStart. flipControls
    /// mirrors from these cached values rather than from the current positions, so flipping twice
    /// does not drift. Before callStart runs they hold Vector3.zero.
    /// </summary>
    private Vector3 CACHEaccelerateButton;
    private Vector3 CACHEreverseButton;
    private Vector3 CACHEleftButton;
    private Vector3 CACHErightButton;
    private Vector3 CACHEhandbrakeButton;
    private Vector3 CACHEhandbrakeButtonScale;
    private Vector3 CACHEboostButton;
    private Vector3 CACHEaccelerateSlider;
    private Vector3 CACHEnguiStick;
    private Vector3 CACHEnguiSteering;
    private Vector3 CACHEsteeringSlider;

    private float cacheAccelerometerSensitivity;
    private float cacheSteeringSensitivity;
    private float accelerometerSensitivity;
    private float steeringSensitivity;
    private float joypadSensitivity;
    private bool controlFlip;
    /// <summary>
    /// autoAccelerate is the profile setting. m_autoAccelerate is a working copy: reverse and
    /// handbrake clear it while held and restore it from autoAccelerate on release. Update feeds it
    /// to doAccelerate every frame.
    /// </summary>
    [HideInInspector] public bool autoAccelerate;
    [HideInInspector] public bool m_autoAccelerate;

    /// <summary>
    /// Current input values that updateCarControl passes on. The flags mark input coming from
    /// on-screen widgets; while a flag is set, the matching keyboard or accelerometer reading is
    /// not taken.
    /// </summary>
    private float steerValue;
    private float forwardValue;
    private float reverseValue;
    private float handbrakeValue;
    private bool someLeftBool;
    private bool someRightBool;
    [HideInInspector] public bool someForwardBool;
    private bool someHandbrakeBool;
    private bool someBoostBool;

    private CarMain carMain;
    private CarControl currentCarControl;
    private GameObject currentCarObject;
    public GameObject mainCamera;

    /// <summary>
    /// Every motionsStick component on this GameObject, collected in callStart.
    /// </summary>
    private motionsStick[] mStick;

    /// <summary>
    /// Hiding disables every scheme and, through enableAllButtons, clears all inputs. Showing
    /// re-reads the profile. showControls must be assigned before UpdateControlSettings is called,
    /// because that method returns early while the field is false.
    /// </summary>
    public bool ShowControls
    {
        get { return showControls; }
        set
        {
            showControls = value;
            if (!value)
            {
                this.enableAllButtons(false);
                this.enableKeyboard(false);
                this.enableJoypad(false);
                this.enableJoystick(false);
                this.enableAccelerometer(false);
                this.enableMotionsStick(false);
                this.enableSteering(false);
            }
            else
            {
                UpdateControlSettings();
            }
        }
    }

    /// <summary>
    /// Stores the object and its CarControl, then calls callStart. callStart reassigns both fields
    /// from CarMain's selected car and re-caches the widget layout.
    /// </summary>
    public GameObject CarObject
    {
        set
        {
            currentCarObject = value;
            currentCarControl = currentCarObject.GetComponent<CarControl>();
            callStart();
        }
    }

    private void OnEnable()
    {
        Debug.Log("onEnable input");
    }

    private void OnDisable()
    {
        Debug.Log("onDisable input");
    }

    /// <summary>
    /// Needs CarMain on this GameObject and non-null accelerateButton, reverseButton, leftButton,
    /// rightButton, handbrakeButton and nguiSteering, since these are used without a check.
    /// boostButton, accelerateSlider, nguiStick and steeringSlider are optional.
    /// </summary>
    public void callStart()
    {
        carMain = (CarMain)GetComponent("CarMain");
        currentCarControl = carMain.getSelectedCar();
        currentCarObject = currentCarControl.gameObject;

        mStick = gameObject.GetComponents<motionsStick>();

        // The positions must be cached before UpdateControlSettings runs, because that call ends
        // in flipControls, which reads the cache.
        CACHEaccelerateButton = accelerateButton.transform.localPosition;
        CACHEreverseButton = reverseButton.transform.localPosition;
        CACHEleftButton = leftButton.transform.localPosition;
        CACHErightButton = rightButton.transform.localPosition;
        CACHEhandbrakeButton = handbrakeButton.transform.localPosition;
        CACHEhandbrakeButtonScale = handbrakeButton.transform.localScale;
        if (boostButton != null)
        {
            CACHEboostButton = boostButton.transform.localPosition;
        }
        if (accelerateSlider != null)
        {
            CACHEaccelerateSlider = accelerateSlider.transform.localPosition;
        }
        if (nguiStick != null)
        {
            CACHEnguiStick = nguiStick.transform.localPosition;
        }
        CACHEnguiSteering = nguiSteering.transform.localPosition;
        if (steeringSlider != null)
        {
            CACHEsteeringSlider = steeringSlider.transform.localPosition;
        }

        UpdateControlSettings();
    }

    /// <summary>
    /// Profile values are read before ResetInputVariables and SetControlType. The reset then keeps
    /// or clears forward input according to the new autoAccelerate value, and the enable methods
    /// decide whether to show the accelerate button.
    /// </summary>
    public void UpdateControlSettings()
    {
        if (!showControls)
        {
            return;
        }

        controlFlip = WizardManager.Current.Profile.ControlFlip;
        autoAccelerate = WizardManager.Current.Profile.AutoAccelerate;
        m_autoAccelerate = autoAccelerate;
        accelerometerSensitivity = WizardManager.Current.Profile.AccelerometerSensitivity;
        steeringSensitivity = WizardManager.Current.Profile.SteeringSensitivity;
        joypadSensitivity = WizardManager.Current.Profile.JoypadSensitivity;

        ResetInputVariables();
        SetControlType(WizardManager.Current.Profile.ControlType);
    }

    /// <summary>
    /// With flag set, steering widgets move to the bottom-right anchor and pedal widgets to the
    /// bottom-left, each at the negated cached x. Example: a cached steering x of 120 becomes -120.
    /// The left and right buttons take each other's negated x, so they also swap sides. Without
    /// flag, every widget goes back to its cached position and the anchors are restored.
    /// </summary>
    public void flipControls(bool flag)
    {
        Debug.Log("flip flag: " + flag);
        if (flag)
        {
            // Both anchor lookups assume each widget sits two levels below a GameObject that has a
            // UIAnchor component.
            UIAnchor guiAuxA = nguiSteering.transform.parent.parent.GetComponent<UIAnchor>();
            guiAuxA.side = UIAnchor.Side.BottomRight;
            nguiSteering.transform.localPosition = new Vector3(-CACHEnguiSteering.x, nguiSteering.transform.localPosition.y, nguiSteering.transform.localPosition.z);
            if ( nguiStick != null )
            {
                nguiStick.transform.localPosition = new Vector3(-CACHEnguiStick.x, nguiStick.transform.localPosition.y, nguiStick.transform.localPosition.z);
            }
            leftButton.transform.localPosition = new Vector3(-CACHErightButton.x, leftButton.transform.localPosition.y, leftButton.transform.localPosition.z);
            rightButton.transform.localPosition = new Vector3(-CACHEleftButton.x, rightButton.transform.localPosition.y, rightButton.transform.localPosition.z);
            if (steeringSlider != null)
            {
                // The slider's full width is also subtracted, since mirroring only its x would
                // leave it extending the wrong way from the new anchor.
                steeringSlider.transform.localPosition = new Vector3(-CACHEsteeringSlider.x - steeringSlider.fullSize.x, steeringSlider.transform.localPosition.y, steeringSlider.transform.localPosition.z);
            }

            UIAnchor guiAuxB = accelerateButton.transform.parent.parent.GetComponent<UIAnchor>();
            guiAuxB.side = UIAnchor.Side.BottomLeft;
            accelerateButton.transform.localPosition = new Vector3(-CACHEaccelerateButton.x, accelerateButton.transform.localPosition.y, accelerateButton.transform.localPosition.z);
            reverseButton.transform.localPosition = new Vector3(-CACHEreverseButton.x, reverseButton.transform.localPosition.y, reverseButton.transform.localPosition.z);
            if (accelerateSlider != null)
            {
                accelerateSlider.transform.localPosition = new Vector3(-CACHEaccelerateSlider.x, accelerateSlider.transform.localPosition.y, accelerateSlider.transform.localPosition.z);
            }
            if (boostButton != null)
            {
                boostButton.transform.localPosition = new Vector3(-CACHEboostButton.x, boostButton.transform.localPosition.y, boostButton.transform.localPosition.z);
            }
            handbrakeButton.transform.localPosition = new Vector3(-CACHEhandbrakeButton.x, handbrakeButton.transform.localPosition.y, handbrakeButton.transform.localPosition.z);
            // Negating the x scale mirrors the handbrake graphic itself as well as moving it.
            handbrakeButton.transform.localScale = new Vector3(-CACHEhandbrakeButtonScale.x, handbrakeButton.transform.localScale.y, handbrakeButton.transform.localScale.z);
        }
        else
        {
            UIAnchor guiAuxA = nguiSteering.transform.parent.parent.GetComponent<UIAnchor>();
            guiAuxA.side = UIAnchor.Side.BottomLeft;
            nguiSteering.transform.localPosition = CACHEnguiSteering;
            if ( nguiStick != null )
            {
                nguiStick.transform.localPosition = CACHEnguiStick;
            }
            leftButton.transform.localPosition = CACHEleftButton;
            rightButton.transform.localPosition = CACHErightButton;
            if (steeringSlider != null)
            {
                steeringSlider.transform.localPosition = CACHEsteeringSlider;
            }

            UIAnchor guiAuxB = accelerateButton.transform.parent.parent.GetComponent<UIAnchor>();
            guiAuxB.side = UIAnchor.Side.BottomRight;
            accelerateButton.transform.localPosition = CACHEaccelerateButton;
            reverseButton.transform.localPosition = CACHEreverseButton;
            if (accelerateSlider != null)
            {
                accelerateSlider.transform.localPosition = CACHEaccelerateSlider;
            }
            if (boostButton != null)
            {
                boostButton.transform.localPosition = CACHEboostButton;
            }
            handbrakeButton.transform.localPosition = CACHEhandbrakeButton;
            handbrakeButton.transform.localScale = CACHEhandbrakeButtonScale;
        }
    }

    // Use this for initialization
    private void Start()
    {
        // Camera Com Rotação
        mainCamera = GameObject.Find("MainCamera");
        if (mainCamera == null)
        {
            Debug.Log("MainCamera not found.");
        }
    }

    
    private void rotateCamera()
    {
        Vector3 euler = new Vector3(0,0, filteredVector.y);
        // Used only on the camera. It sets the z euler angle from filteredVector.y and multiplies
        // every component of the result by 45.
        mainCamera.transform.localEulerAngles = Quaternion.Euler(euler).eulerAngles * 45;
    }

    private void resetCamera()
    {
        mainCamera.transform.localEulerAngles = Vector3.zero;
    }
    
    /// <summary>
    /// The check is case-sensitive. Null, "None" and any unknown string all fall back to Keyboard,
    /// so after this call currentControl is never None.
    /// </summary>
    public void SetControlType(string ctString)
    {
        if (ctString == "Keyboard")
        {
            currentControl = ControlType.Keyboard;
        }
        else if (ctString == "Accelerometer")
        {
            currentControl = ControlType.Accelerometer;
        }
        else if (ctString == "Joypad")
        {
            currentControl = ControlType.Joypad;
        }
        else if (ctString == "Joystick")
        {
            currentControl = ControlType.Joystick;
        }
        else if (ctString == "MotionsStick")
        {
            currentControl = ControlType.MotionsStick;
        }
        else if (ctString == "Steering")
        {
            currentControl = ControlType.Steering;
        }
        else
        {
            currentControl = ControlType.Keyboard;
        }

        this.switchControl(currentControl);
    }

    // Update is called once per frame
    private void Update()
    {
        // The read methods only write the shared input fields. The car is updated once, at the end
        // of the frame, in updateCarControl.
        switch (currentControl)
        {
            case ControlType.Keyboard:
                this.getKeyboardInput();
                break;
            case ControlType.Joystick:
                this.getJoystickInput();
                break;
            case ControlType.Joypad:
                this.getJoypadInput();
                break;
            case ControlType.Accelerometer:
                this.getAccelerometerInput();
                break;
            case ControlType.MotionsStick:
                this.getMotionsStickInput();
                break;
            case ControlType.Steering:
                this.getSteeringInput();
                break;
            default:
                Debug.Log("RelayInput::Update() -> Unidentified control type.");
                break;
        }

        // With auto-accelerate on, this overrides forwardValue each frame: 1 normally, 0 while
        // reverse or handbrake has cleared m_autoAccelerate.
        if( autoAccelerate ) { doAccelerate( m_autoAccelerate ); }

        updateCarControl();
    }

    public void switchToKeyboard()
    {
        this.switchControl(ControlType.Keyboard);
    }

    public void switchToJoystick()
    {
        this.switchControl(ControlType.Joystick);
    }

    public void switchToJoypad()
    {
        this.switchControl(ControlType.Joypad);
    }

    public void switchToAccelerometer()
    {
        this.switchControl(ControlType.Accelerometer);
    }

    public void switchToSteering()
    {
        this.switchControl(ControlType.Steering);
    }

    public void switchToMotionsStick()
    {
        this.switchControl(ControlType.MotionsStick);
    }

    // Cerebro das variaveis de entrada.
    private void switchControl(ControlType ct)
    {
        resetCamera();
        currentControl = ct;

        this.enableAllButtons(false);
        this.enableKeyboard(false);
        this.enableJoypad(false);
        this.enableJoystick(false);
        this.enableAccelerometer(false);
        this.enableMotionsStick(false);
        this.enableSteering(false);

        switch (currentControl)
        {
            case ControlType.Keyboard:
                this.enableKeyboard(true);
                break;

            case ControlType.Joystick:
                this.enableJoystick(true);
                break;

            case ControlType.Accelerometer:
                this.enableAccelerometer(true);
                break;

            case ControlType.Joypad:
                this.enableJoypad(true);
                break;

            case ControlType.MotionsStick:
                this.enableMotionsStick(true);
                break;

            case ControlType.Steering:
                this.enableSteering(true);
                break;

            default:
                Debug.Log("RelayInput::switchControl() -> Unidentified control type.");
                break;
        }

        flipControls(controlFlip);
    }

    // Mantidos para legibilidade e expansão futura.
    private void enableKeyboard(bool flag)
    {
        return;
    }

    /// <summary>
    /// Shows the stick plus the reverse and handbrake buttons. It does not touch the accelerate
    /// button, which stays as the earlier disable pass left it.
    /// </summary>
    private void enableJoystick(bool flag)
    {
        reverseButton.gameObject.SetActive(flag);
        handbrakeButton.gameObject.SetActive(flag);
        if (nguiStick == null)
        {
            return;
        }
        if (nguiStick != null)
        {
            nguiStick.gameObject.SetActive(flag);
        }
    }

    private void enableJoypad(bool flag)
    {
        // With auto-accelerate the accelerate button is skipped, so it stays hidden from the
        // earlier disable pass. The steering and accelerometer methods follow the same rule.
        if( ! autoAccelerate ) { accelerateButton.gameObject.SetActive(flag); }
        reverseButton.gameObject.SetActive(flag);
        leftButton.gameObject.SetActive(flag);
        rightButton.gameObject.SetActive(flag);
        handbrakeButton.gameObject.SetActive(flag);
    }

    private void enableSteering(bool flag)
    {
        if( ! autoAccelerate ) { accelerateButton.gameObject.SetActive(flag); }
        reverseButton.gameObject.SetActive(flag);
        handbrakeButton.gameObject.SetActive(flag);

        if (nguiSteering == null)
        {
            return;
        }

        // The wheel is hidden for DragRace sessions even when flag is set. Without a current
        // session the wheel is left as it was, which after switchControl's disable pass means
        // hidden.
        GameSession session = GameSessionManager.Current;
        
        if ( session != null  )
        {
            var detailedProperty = session.Property.ToLastVersion();
            if ( detailedProperty.Logic == GameLogic.DragRace )
            {
                nguiSteering.gameObject.SetActive(false);
            }
            else
            {
                nguiSteering.gameObject.SetActive(flag);
            }
        }
    }

    private void enableAccelerometer(bool flag)
    {
        if( ! autoAccelerate ) { accelerateButton.gameObject.SetActive(flag); }
        reverseButton.gameObject.SetActive(flag);
        handbrakeButton.gameObject.SetActive(flag);
    }

    private void enableMotionsStick(bool flag)
    {
        // Toggles the enabled state of each collected component rather than activating
        // GameObjects. It returns quietly if callStart found none.
        if (mStick == null || mStick.Length == 0)
        {
            return;
        }
        foreach (motionsStick touchStick in mStick)
        {
            touchStick.enabled = flag;
        }
    }

    private void enableAllButtons(bool flag)
    {
        accelerateButton.gameObject.SetActive(flag);
        reverseButton.gameObject.SetActive(flag);
        leftButton.gameObject.SetActive(flag);
        rightButton.gameObject.SetActive(flag);
        handbrakeButton.gameObject.SetActive(flag);

        if (accelerateSlider != null)
        {
            accelerateSlider.gameObject.SetActive(flag);
        }
        if (steeringSlider != null)
        {
            steeringSlider.gameObject.SetActive(flag);
        }

        if (nguiStick != null)
        {
            nguiStick.gameObject.SetActive(flag);
        }
        nguiSteering.gameObject.SetActive(flag);
        
        this.enableMotionsStick(flag);

        // Hiding everything also clears input so that no value stays latched from a widget that
        // can no longer be released.
        if (flag == false)
        {
            ResetInputVariables();
        }
    }

    /// <summary>
    /// With auto-accelerate on, forwardValue and someForwardBool are left untouched so the car
    /// keeps driving through a reset. Every other value and flag goes to zero or false, and the
    /// button and wheel visuals are reset too.
    /// </summary>
    public void ResetInputVariables()
    {
        steerValue = 0;
        if( ! autoAccelerate )
        {
            forwardValue = 0;
        }
        reverseValue = 0;
        handbrakeValue = 0;
        someLeftBool = false;
        someRightBool = false;
        if( ! autoAccelerate )
        {
            someForwardBool = false;
        }
        someHandbrakeBool = false;
        someBoostBool = false;
        // handbrakeButton is reset through its UIImageButton component, fetched here; the other
        // buttons are already typed as UIImageButton.
        handbrakeButton.gameObject.GetComponent<UIImageButton>().Reset();
        accelerateButton.Reset();
        reverseButton.Reset();
        leftButton.Reset();
        rightButton.Reset();
        nguiSteering.ResetJoystick();
    }

    // Capta a entrada de dados do teclado.
    private void getKeyboardInput()
    {
        // Input from an on-screen widget takes precedence: the axis is read only when no side flag
        // is set. The same holds for forward while boosting or auto-accelerating, and for
        // handbrake while its flag is set.
        if (!someLeftBool && !someRightBool)
        {
            steerValue = Mathf.Clamp(Input.GetAxis("Horizontal"), -1, 1);
        }
        if (!someBoostBool && !m_autoAccelerate)
        {
            // The clamp to 0..1 means a negative Vertical value gives no forward input. Reverse
            // comes only from the VerticalBack axis.
            forwardValue = Mathf.Clamp(Input.GetAxis("Vertical"), 0, 1);
        }
        reverseValue = Mathf.Clamp(Input.GetAxis("VerticalBack"), 0, 1);
        if (!someHandbrakeBool)
        {
            handbrakeValue = Mathf.Clamp(Input.GetAxis("Jump"), 0, 1);
        }

        // Holding handbrake or reverse suspends auto-accelerate for this frame. Releasing both
        // restores it from the profile value.
        if (handbrakeValue > 0 || reverseValue > 0)
        {
            m_autoAccelerate = false;
        }
        else
        {
            m_autoAccelerate = autoAccelerate;
        }

        // Flag out.
        if (Input.GetKeyUp(KeyCode.O) && currentCarControl != null)
        {
            currentCarControl.flagOut = !currentCarControl.flagOut;
        }
    }

    // Capta a entrada do Acelerometro.
    private void getAccelerometerInput()
    {
        Vector3 dir = new Vector3(Input.acceleration.x, Input.acceleration.y, Input.acceleration.z);
        filteredVector = lowPassFilter(dir, 0.5f);

        // Sensitivity has a floor of 0.1, so the tilt is never scaled to zero.
        if (accelerometerSensitivity < 0.1)
        {
            accelerometerSensitivity = 0.1f;
        }

        if (!someLeftBool && !someRightBool)
        {
            // Example: x = 0.3 with sensitivity 0.5 gives 0.3; with sensitivity 1 it gives 0.6; x
            // = 0.6 with sensitivity 1 gives 1.2, clamped to 1. This mode sets only steering, so
            // forward and reverse come from the buttons.
            steerValue = Mathf.Clamp(filteredVector.x * (accelerometerSensitivity * 2), -1, 1);
        }
    }

    // Continuos Roll
    private float lastZAngle;
    public bool oppositeRoll;
    /// <summary>
    /// Rolls the camera around z to follow the device tilt. Orientations other than the two
    /// landscape ones leave the angle at 0.
    /// </summary>
    private void DoGetDeviceRoll()
    {
        float maxAngle = 45;
        float signedAngle = 0;
        
        float x = Input.acceleration.x;
        float y = Input.acceleration.y;
        
        switch(deviceOrientation)
        {
            case DeviceOrientation.LandscapeLeft :
                signedAngle = Mathf.Atan2(x, y);
                break;
            case DeviceOrientation.LandscapeRight :
                signedAngle = -Mathf.Atan2(x, y);
                break;
        }
        
        // Converts radians to degrees (360 / 2 / PI is about 57.3) and clamps to ±45. Example: x =
        // y = 0.5 gives atan2 = 0.785 rad, which is 45 degrees.
        signedAngle = Mathf.Clamp((360.0f / 2 / Mathf.PI) * signedAngle, -maxAngle, maxAngle);

        float speed = 1f;
        // With t = deltaTime, each frame moves only that fraction of the way. At 60 fps that is
        // about 1.7 percent toward the target.
        signedAngle = Mathf.LerpAngle(lastZAngle, signedAngle, speed * Time.deltaTime);

        lastZAngle = signedAngle;
        
        var vector = new Vector3(0, 0, oppositeRoll ? -signedAngle : signedAngle);
        mainCamera.transform.localRotation = Quaternion.Euler(vector);
    }
    
    // Captar a entrada do joystick NGUI.
    private void getJoystickInput()
    {
        if (nguiStick == null)
        {
            return;
        }

        filteredVector = lowPassFilter(nguiStick.position, 0.1f);

        // Example with accToRevFactor 0: y = 0.4 and x = 0.2 first set forward to 0.4, then the
        // nonzero x sets it to 1 through doAccelerate(true), and steer becomes 0.2 ×
        // accToTurnFactor. With x = 0, forward stays at 0.4.
        if (filteredVector.y > accToRevFactor)
        {
            doReverse(false);

            doAccelerate(filteredVector.y);

            if (filteredVector.x > 0)
            {
                doTurn(filteredVector.x * accToTurnFactor);
                doAccelerate(true);
            }
            else if (filteredVector.x < 0)
            {
                doTurn(filteredVector.x * accToTurnFactor);
                doAccelerate(true);
            }
            else
            {
                doTurn(filteredVector.x * accToTurnFactor);
            }
        }
        else if (filteredVector.y < accToRevFactor)
        {
            doAccelerate(false);

            doReverse(Mathf.Abs(filteredVector.y));
            if (filteredVector.x > 0)
            {
                doTurn(filteredVector.x * revToTurnFactor);
            }
            else if (filteredVector.x < 0)
            {
                doTurn(filteredVector.x * revToTurnFactor);
            }
            else
            {
                doTurn(filteredVector.x * revToTurnFactor);
            }
        }
        else
        {
            doTurn(0);
            doAccelerate(false);
            doReverse(false);
        }
    }

    private void getJoypadInput()
    {
        if (joypadSensitivity < 0.1)
        {
            joypadSensitivity = 0.1f;
        }

        // Steering ramps at 5 × sensitivity per second while a side button is held. Example:
        // sensitivity 0.5 gives 2.5 per second, so full lock takes about 0.4 s from centre. The
        // step can pass ±1 and is set to ±1 on the next frame. With no button held, steering
        // returns to 0 at once.
        if (someLeftBool)
        {
            if (steerValue > -1)
            {
                steerValue -= Time.deltaTime * 5 * joypadSensitivity;
            }
            else
            {
                steerValue = -1;
            }
        }
        else if (someRightBool)
        {
            if (steerValue < 1)
            {
                steerValue += Time.deltaTime * 5 * joypadSensitivity;
            }
            else
            {
                steerValue = 1;
            }
        }
        else
        {
            steerValue = 0;
        }
    }

    private void getSteeringInput()
    {
        if (nguiSteering == null)
        {
            return;
        }

        if (steeringSensitivity < 0.1)
        {
            steeringSensitivity = 0.1f;
        }

        filteredVector = nguiSteering.position;
        // Eases steering toward the wheel's x by the sensitivity fraction each frame. Example:
        // sensitivity 0.1 covers 10 percent of the gap per frame; 1 follows the wheel exactly.
        // Mathf.Lerp clamps t, so values above 1 act as 1.
        steerValue = Mathf.Lerp(steerValue, filteredVector.x, steeringSensitivity);
    }

    private void getMotionsStickInput()
    {
        Vector2 forceVector;
        forceVector = new Vector2();
        // The query is static, so it does not depend on the mStick array. Checks run in the order
        // Right, Left, Up, Down; the first active one wins. Up and Down only log and leave the
        // side flags unchanged. These branches set only the side flags, not steerValue.
        if (motionsStick.getForceActive("Right", ref forceVector))
        {
            Debug.Log("Motions Stick Right force: " + forceVector);
            doTurnLeft(false);
            doTurnRight(true);
        }
        else if (motionsStick.getForceActive("Left", ref forceVector))
        {
            Debug.Log("Motions Stick Left force: " + forceVector);
            doTurnRight(false);
            doTurnLeft(true);
        }
        else if (motionsStick.getForceActive("Up", ref forceVector))
        {
            Debug.Log("Motions Stick Up force: " + forceVector);
        }
        else if (motionsStick.getForceActive("Down", ref forceVector))
        {
            Debug.Log("Motions Stick Down force: " + forceVector);
        }
        else
        {
            doTurnLeft(false);
            doTurnRight(false);
        }

        // Only one pedal is active per frame, with priority Accelerate, Reverse, Boost, Handbrake.
        // doAccelerate(true) must come after doBoost(false), because doBoost also calls
        // doAccelerate and would otherwise reset forward to 0.
        if (motionsStick.getForceActive("Accelerate", ref forceVector))
        {
            doReverse(false);
            doBoost(false);
            doHandbrake(false);
            doAccelerate(true);
        }
        else if (motionsStick.getForceActive("Reverse", ref forceVector))
        {
            doAccelerate(false);
            doBoost(false);
            doHandbrake(false);
            doReverse(true);
        }
        else if (motionsStick.getForceActive("Boost", ref forceVector))
        {
            doAccelerate(false);
            doReverse(false);
            doHandbrake(false);
            doBoost(true);
        }
        else if (motionsStick.getForceActive("Handbrake", ref forceVector))
        {
            doAccelerate(false);
            doReverse(false);
            doBoost(false);
            doHandbrake(true);
        }
        else
        {
            doAccelerate(false);
            doReverse(false);
            doBoost(false);
            doHandbrake(false);
        }
    }

    private Vector3 lowPassFilter(Vector3 v3, float filteringFactor)
    {
        Vector3 newV3 = new Vector3(v3.x, v3.y, v3.z);

        newV3.x = v3.x * filteringFactor + newV3.x * (1.0f - filteringFactor);
        newV3.y = v3.y * filteringFactor + newV3.y * (1.0f - filteringFactor);
        newV3.z = v3.z * filteringFactor + newV3.z * (1.0f - filteringFactor);

        return newV3;
    }
    
    /// <summary>
    /// Copies the profile's stability sensitivity into the car before switching the feature on or
    /// off.
    /// </summary>
    public void EnableStability(bool c)
    {
        currentCarControl.stableValue = WizardManager.Current.Profile.StableSensitivity;
        currentCarControl.enableStability = c;
    }
    
    
    // Aplica as variaveis de entrada ao CarControl corrente.
    private void updateCarControl()
    {
        if (currentCarControl == null)
        {
            return;
       }
        
        // While stability is enabled and the car is off the ground, every input is zeroed for this
        // frame.
        if (currentCarControl.enableStability && !currentCarControl.isOnGround)
        {
            currentCarControl.steerInput = 0;
            currentCarControl.motorInput = 0;
            currentCarControl.brakeInput = 0;
            currentCarControl.handbrakeInput = 0;
            
            return;
        }
        
        float driftVal = Vector3.Dot(currentCarControl.GetComponent<Rigidbody>().velocity, currentCarControl.transform.right);
        driftVal = driftVal * driftVal;

        float motorInput = 0;
        float brakeInput = 0;

        // switch the brake and drive motor when the player wants to reverse
        if (forwardValue == 0 && reverseValue > 0 && currentCarControl.gearInput > 0)
        {
            currentCarControl.gearInput = -1;
        }
        else if (forwardValue > 0 && reverseValue == 0 && currentCarControl.gearInput < 0)
        {
            currentCarControl.gearInput = 1;
        }

        // set the input vars accordingly for either moving forwards or reverse
        if (currentCarControl.gearInput > 0)
        {
            motorInput = forwardValue;
            brakeInput = reverseValue;
        }
        else if (currentCarControl.gearInput < 0)
        {
            motorInput = reverseValue;
            brakeInput = forwardValue;
        }

        // send the inputs to the public control script variables
        currentCarControl.steerInput = steerValue;
        currentCarControl.motorInput = motorInput;
        currentCarControl.brakeInput = brakeInput;
        currentCarControl.handbrakeInput = handbrakeValue;
    }

    // Settes das variaveis de entrada.
    public void doAccelerate(float aValue)
    {
        if (aValue > 0)
        {
            someForwardBool = true;
        }
        else
        {
            someForwardBool = false;
        }

        forwardValue = aValue;
    }

    /// <summary>
    /// Full or no throttle. The value is mirrored to the accelerate slider when one exists.
    /// </summary>
    public void doAccelerate(bool flag)
    {
        someForwardBool = flag;

        if (flag)
        {
            forwardValue = 1;
        }
        else
        {
            forwardValue = 0;
        }

        if (accelerateSlider != null)
        {
            accelerateSlider.sliderValue = forwardValue;
        }
    }


    /// <summary>
    /// Any positive reverse suspends auto-accelerate, and zero or less restores it. The accelerate
    /// slider is set back to 0 so it does not show throttle while reversing.
    /// </summary>
    public void doReverse(float aValue)
    {
        if (aValue > 0)
        {
            m_autoAccelerate = false;
        }
        else
        {
            m_autoAccelerate = autoAccelerate;
        }
        reverseValue = aValue;
        if (accelerateSlider != null)
        {
            accelerateSlider.sliderValue = 0;
        }
    }

    public void doReverse(bool flag)
    {
        if (flag)
        {
            m_autoAccelerate = false;
        }
        else
        {
            m_autoAccelerate = autoAccelerate;
        }
        
        if (flag)
        {
            reverseValue = 1;
        }
        else
        {
            reverseValue = 0;
        }

        if (accelerateSlider != null)
        {
            accelerateSlider.sliderValue = 0;
        }
    }

    public void doTurnLeft(bool flag)
    {
        someLeftBool = flag;
    }

    /// <summary>
    /// The sign picks which side flag is set; zero clears both. While a flag is set, keyboard and
    /// tilt steering are ignored, so a nonzero value holds until doTurn(0) is called.
    /// </summary>
    public void doTurn(float aValue)
    {
        if (aValue > 0)
        {
            someLeftBool = false;
            someRightBool = true;
        }
        else if (aValue < 0)
        {
            someRightBool = false;
            someLeftBool = true;
        }
        else
        {
            someRightBool = false;
            someLeftBool = false;
        }
        steerValue = aValue;
    }

    public void doTurnRight(bool flag)
    {
        someRightBool = flag;
    }

    public void doSliderTurn(float aValue)
    {
        // Maps a 0..1 slider to -1..1 steering. Example: 0.25 gives -0.5 and sets the left flag;
        // 0.5 gives 0 and clears both flags.
        float newValue = (aValue - 0.5f) * 2;

        if (newValue < 0)
        {
            someLeftBool = true;
        }
        else if (newValue > 0)
        {
            someRightBool = true;
        }
        else
        {
            someLeftBool = false;
            someRightBool = false;
        }
        steerValue = newValue;
    }

    /// <summary>
    /// Centres the slider widget and the steering value together so the two agree.
    /// </summary>
    public void doResetSteering()
    {
        if (steeringSlider != null)
        {
            steeringSlider.sliderValue = 0.5f;
        }
        this.doSliderTurn(0.5f);
    }

    /// <summary>
    /// Uses the same auto-accelerate rule as doReverse. The flag also stops keyboard Jump input
    /// from overwriting handbrakeValue.
    /// </summary>
    public void doHandbrake(bool flag)
    {
        if (flag)
        {
            m_autoAccelerate = false;
        }
        else
        {
            m_autoAccelerate = autoAccelerate;
        }
        
        someHandbrakeBool = flag;

        if (flag)
        {
            handbrakeValue = 1;
        }
        else
        {
            handbrakeValue = 0;
        }
    }

    /// <summary>
    /// The message is sent to the current car object. DontRequireReceiver means nothing fails if no
    /// script handles applyBoost. Boost also sets full forward, so releasing it clears forward.
    /// </summary>
    public void doBoost(bool flag)
    {
        someBoostBool = flag;
        currentCarObject.SendMessage("applyBoost", flag, SendMessageOptions.DontRequireReceiver);
        this.doAccelerate(flag);
    }

    /// <summary>
    /// When the save-me object is active, its own Pause flag is toggled instead of the session
    /// pause. Otherwise the session pauses or resumes for the main player's index.
    /// </summary>
    public void PauseGame()
    {
        GameSession gameSession = GameSessionManager.Current;

        if (gameSession.SaveMeObject.gameObject.activeInHierarchy)
        {
            gameSession.SaveMeObject.Pause = ! gameSession.SaveMeObject.Pause;
        }
        else
        {
            if (!GameSessionManager.Current.Paused)
            {
                GameSessionManager.Current.PauseGame(GameSessionManager.Current.MainPlayer.Index);
            }
            else
            {
                GameSessionManager.Current.ResumeGame(GameSessionManager.Current.MainPlayer.Index);
            }
        }
    }
}
