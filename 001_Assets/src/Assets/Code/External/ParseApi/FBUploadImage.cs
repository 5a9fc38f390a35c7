/*
 * Lets the player share gameplay from the garage or an in-game screen, either as a video recorded
 * through Everyplay or as a screenshot posted to the player's Facebook photos. Start wires the
 * button click events to handlers and stores the component in the static Instance, which the
 * static StopRecording relies on. For recording, the video button starts and stops Everyplay, and
 * Update counts elapsed time for the timer label. For photos, the post button checks the
 * connection and login, then UploadImage grabs the screen as PNG bytes in screenshot and asks for
 * confirmation. PostNow sends those bytes, and UploadImageCallback reports the result. In-game,
 * the session is paused while each dialog is open and resumed by its button handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FBUploadImage : MonoBehaviour
{
    public Action VideoButton;
    public Action EveryplayButton;
    public Action CameraButton;
    public Action SnapshotButton;
    public Action CancelButton;
    public Action Slider;
    public UILabel VideoTimer;
    private bool _pause = false;

 	 public static FBUploadImage Instance = null;
 	
 	 /// <summary>
 	 /// Setting this also pauses or resumes an active Everyplay recording. While it is true, Update
 	 /// returns early, so the timer stops counting.
 	 /// </summary>
 	 public bool pause
	 {
	 	 get
	 	 {
	 	 	 return _pause;
	 	 }
	 	 set
	 	 {
	 	 	 _pause = value;

	 	 	 if (_pause)
	 	 	 {
	 	 	 	 if (Everyplay.IsRecording())
	 	 	 	 	 Everyplay.PauseRecording();
	 	 	 }
	 	 	 else
	 	 	 {
	 	 	 	 if (Everyplay.IsPaused())
	 	 	 	 	 Everyplay.ResumeRecording();
	 	 	 }
	 	 }
	 }

    public enum Type
    {
        Garage,
        InGame,
    };

    public Type AreaType = Type.Garage;
    public Camera[] ExcludedCamerasForGarage;

    /// <summary>
    /// Changed cameras are not only enabled cameras before upload. There can be Ortographic cameras, the other cameras..
    /// </summary>
    private List<Camera> ChangedCameras;

    private bool recording = false;							// Whether the recording is in progress.
    private bool recordingDone = false;						// Whether recording has been completed.
																/// <summary>
																/// How long the last performed (stopped) video recording should be at most.
																/// </summary>
    public int MaxRecordingLength = 3;
    /// <summary>
    /// Static, so the static StopRecording can reset it. DateTime.MinValue marks that no recording
    /// is running, and Update only counts while it holds another value.
    /// </summary>
    private static DateTime StartTime = DateTime.MinValue;

    private bool isActive;
    private Camera[] cameras;

    // Use this for initialization
    void Start()
    {
    	 Instance = this;
        screenshot = null;
        VideoButton.OnClicked += new Action.OnClickedHandler(HandleVideoButtonOnClicked);
        CameraButton.OnClicked += new Action.OnClickedHandler(HandlePostButtonOnClicked);
        SnapshotButton.OnClicked += new Action.OnClickedHandler(HandleSnapshotButtonOnClicked);
        CancelButton.OnClicked += new Action.OnClickedHandler(HandleCancelButtonOnClicked);
        EveryplayButton.OnClicked += new Action.OnClickedHandler(HandleEveryplayButtonOnClicked);

        SnapshotButton.gameObject.SetActive(false);
        CancelButton.gameObject.SetActive(false);

        Slider.OnClicked += new Action.OnClickedHandler(HandleSliderOnClicked);

        if (AreaType == Type.Garage)
        {
            utiles.findChildByName<UITextureDynamic>(Slider, "image").transform.localPosition = new Vector3(-0.8182615f, 0, 0);
            // Every camera in the scene is gathered once here, so cameras created later are not
            // hidden by ToggleGarageCameras.
            cameras = FindObjectsOfType(typeof(Camera)) as Camera[];
        }
        else
        {
            UITextureDynamic image = utiles.findChildByName<UITextureDynamic>(Slider, "image");
            if (image)
            {
                image.transform.localPosition = Vector3.zero;
            }
        }
        ChangedCameras = new List<Camera>();
        VideoTimer.gameObject.SetActive(false);


        if (GameSessionManager.Current != null && GameSessionManager.Current.IsReplay && GameSessionManager.Current.IsRecording)
        {
            CameraButton.gameObject.SetActive(false);
        }
        // The video button is shown only when Everyplay is supported and can record on this
        // device.
        VideoButton.gameObject.SetActive(Everyplay.IsSupported() && Everyplay.IsRecordingSupported());

    }

    void OnDestroy()
    {
        if (!WizardManager.ApplicationIsQuiting)
        {
            // Delegate equality compares target and method, so this removes a handler added by
            // HandlePostButtonOnClicked if one is still attached.
            WizardManager.Current.Profile.OnFacebookLogInStatusChanged -= new System.Action(OnFBLogInChanged);
        }
    }

    void OnEnable()
    {
        isActive = true;
    }

    void OnDisable()
    {
        isActive = false;
    }

    void HandleSliderOnClicked(Action self, object data)
    {
    }

    void HandleEveryplayButtonOnClicked(Action self, object data)
    {
        if (AreaType == Type.Garage)
        {
            AdManager.ShowAfterSocialInteractionAds();
        }
        Everyplay.ShowSharingModal();
    }
    void Update()
    {
        if (!recording)
        {
            // Resetting here means every new recording's timer starts from zero.
            elapsed = 0;
            return;
        }
        if(pause)
            return;

        if (recording && !recordingDone && StartTime != DateTime.MinValue)
        {
            elapsed += Time.deltaTime;
            // The cast applies before the division. For elapsed = 125.7, the whole seconds are
            // 125, giving minutes 2 and seconds 5, shown as "02:05".
            int minutes = (int)elapsed / 60;
            int seconds = (int)elapsed % 60;
            VideoTimer.text = minutes.ToString("00") + ":" + seconds.ToString("00");
            // Only garage recordings are capped. With MaxRecordingLength = 3, the recording stops
            // once elapsed reaches 180 seconds.
            if (AreaType == Type.Garage && minutes >= MaxRecordingLength)
            {
                recordingDone = true;
                StopRecording();
            }
        }
    }

    /// <summary>
    /// Static so other code can end the recording through Instance. It needs Start to have run
    /// first and does nothing when no recording is in progress.
    /// </summary>
    public static void StopRecording()
    {
        if (Instance == null)
            throw new ArgumentNullException("Instance");

        if (Instance.recording)
        {
            Everyplay.StopRecording();
            Instance.VideoTimer.gameObject.SetActive(false);
            Instance.recording = false;
            Instance.recordingDone = true;
            StartTime = DateTime.MinValue;
            utiles.findChildByName<UITextureDynamic>(Instance.VideoButton, "image").File = "InGame_gui/video";
            // The sharing dialog opens right after each stop, whether it came from the button or
            // from the garage time limit.
            Everyplay.ShowSharingModal();
        }
     }
     
    void HandleVideoButtonOnClicked(Action self, object data)
    {
        if (!CheckInternetConnection())
        {
            GuiManager.ShowOKMessage(gameObject, "No Internet", "Generic/dialogues/pr_manager", "Please connect to internet and try again", "Ok", string.Empty, string.Empty, string.Empty);
            return;
        }
        if (AreaType == Type.Garage)
        {
            AdManager.ShowAfterSocialInteractionAds();
        }

        // The same button toggles recording, and its icon shows which state it is in.
        if (recording)
        {
            StopRecording();
        }
        else if (!recording)
        {
            Everyplay.StartRecording();
            StartTime = System.DateTime.Now;
            VideoTimer.gameObject.SetActive(true);
            recording = true;
            recordingDone = false;

            utiles.findChildByName<UITextureDynamic>(VideoButton, "image").File = "InGame_gui/video_rec";
            Debug.Log("The video recording is not available in the Unity editor. Please compile and run on a device.");

        }

    }
    /// <summary>
    /// Leaves garage capture mode: restores the cameras that were hidden and the post button, and
    /// drops the record of which cameras changed.
    /// </summary>
    void HandleCancelButtonOnClicked(Action self, object data)
    {
        ToggleGarageCameras(true);
        ChangedCameras = new List<Camera>();
    }
    void HandleSnapshotButtonOnClicked(Action self, object data)
    {
        // The child named "Camera" is turned off before the capture, which UploadImage takes at
        // the end of the frame, and PostNow or Cancel turns it back on.
        utiles.findChildByName<Camera>(this, "Camera").enabled = false;
        // The collider is turned off so the snapshot cannot be triggered again while one is
        // pending. Cancel and UploadImageCallback turn it back on.
        SnapshotButton.collider.enabled = false;

        utiles.findChildByName<UILabelDynamic>(SnapshotButton, "label").TextKey = "Uploading...";
        if (gameObject.activeSelf)
            StartCoroutine(UploadImage());
    }

    void HandlePostButtonOnClicked(Action self, object data)
    {
        if (!CheckInternetConnection())
        {
            GuiManager.ShowOKMessage(gameObject, "No Internet", "Generic/dialogues/pr_manager", "Please connect to internet and try again", "Ok", string.Empty, string.Empty, string.Empty);
            return;
        }
        if (AreaType == Type.Garage)
        {
            AdManager.ShowAfterSocialInteractionAds();
        }
        if (FB.IsLoggedIn)
        {
            // In the garage, this only hides the scene cameras and shows the snapshot and cancel
            // buttons; the picture is taken later by the snapshot button. In-game, the picture is
            // taken at once.
            if (AreaType == Type.Garage)
            {
                ToggleGarageCameras(false);
            }
            else if (AreaType == Type.InGame)
            {
                utiles.findChildByName<Camera>(this, "Camera").enabled = false;
                CameraButton.gameObject.SetActive(false);
                if (gameObject.activeSelf)
                    StartCoroutine(UploadImage());
            }
            else
            {
                if (gameObject.activeSelf)
                    StartCoroutine(UploadImage());
            }
        }
        else
        {
            // Removing the handler before adding it keeps a single subscription, even when the
            // button is pressed again before login finishes.
            WizardManager.Current.Profile.OnFacebookLogInStatusChanged -= new System.Action(OnFBLogInChanged);
            WizardManager.Current.Profile.OnFacebookLogInStatusChanged += new System.Action(OnFBLogInChanged);
            FacebookManager.Instance.LogIn();
        }
    }

    void OnFBLogInChanged()
    {

        // The handler unsubscribes itself, so it handles only the first login change after the
        // request.
        WizardManager.Current.Profile.OnFacebookLogInStatusChanged -= new System.Action(OnFBLogInChanged);

        // The post is retried automatically only in the garage, and only while this component is
        // enabled.
        if (FB.IsLoggedIn && AreaType == Type.Garage && isActive)
        {
            HandlePostButtonOnClicked(null, null);
        }
    }

    private byte[] screenshot;

    public IEnumerator UploadImage()
    {
        // ReadPixels must run after rendering has finished, so the capture waits for the end of
        // the frame and holds the fully drawn screen.
        yield return new WaitForEndOfFrame();
        int width = Screen.width;
        int height = Screen.height;
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();
        // Only the PNG bytes are kept. The texture is destroyed at once so it does not hold a
        // full-screen image in memory.
        screenshot = tex.EncodeToPNG();
        Destroy(tex);
        GuiManager.ShowMessageTwoButtons2("Facebook", "Do you want to post it to facebook?", "No", "Sure!", new Action.OnClickedHandler(Cancel), new Action.OnClickedHandler(PostNow), "Generic/dialogues/pr_manager");
        if (AreaType == Type.InGame && GameSessionManager.Current != null)
        {
            GameSessionManager.Current.Paused = true;
        }
    }

    public void PostNow(Action self, object data)
    {
        // self is the dialog's button, so destroying its root removes the whole confirmation
        // dialog.
        DestroyImmediate(self.transform.root.gameObject, true);
        MemoryManager.DoCleanup();

        if (AreaType == Type.InGame && GameSessionManager.Current != null)
        {
            GameSessionManager.Current.Paused = false;
        }
        if (screenshot != null)
        {
            var wwwForm = new WWWForm();
            // The PNG bytes go as a multipart form field named "image" in a POST to the Graph
            // "me/photos" endpoint. The result arrives later in UploadImageCallback.
            wwwForm.AddBinaryData("image", screenshot);
            FB.API("me/photos", Facebook.HttpMethod.POST, UploadImageCallback, wwwForm);

        }
        else
        {
            Debug.LogError("Screenshot is null");
        }
        // The bytes can be dropped here because the form has already received them.
        screenshot = null;
        System.GC.Collect();
        utiles.findChildByName<Camera>(this, "Camera").enabled = true;
    }
    public void Cancel(Action self, object data)
    {
        DestroyImmediate(self.transform.root.gameObject, true);
        if (AreaType == Type.InGame && GameSessionManager.Current != null)
        {
            GameSessionManager.Current.Paused = false;
        }
        utiles.findChildByName<Camera>(this, "Camera").enabled = true;
        screenshot = null;
        SnapshotButton.collider.enabled = true;
        utiles.findChildByName<UILabelDynamic>(SnapshotButton, "label").TextKey = "Take Snapshot";
        CameraButton.gameObject.SetActive(true);

    }

    void UploadImageCallback(FBResult response)
    {
        // A null Error counts as success. Otherwise the error text itself is shown to the player.
        string responseStr = response.Error == null ? "Uploaded Image successfully!" : response.Error;
        screenshot = null;
        if (AreaType == Type.InGame && GameSessionManager.Current != null)
        {
            // In-game, the session is paused again while the result dialog is open, and Ok resumes
            // it.
            GameSessionManager.Current.Paused = true;
        }
        GuiManager.ShowOKMessage2("Facebook", responseStr, "Ok", Ok, "Generic/dialogues/pr_manager");
        if (AreaType == Type.Garage)
        {
            SnapshotButton.collider.enabled = true;
            utiles.findChildByName<UILabelDynamic>(SnapshotButton, "label").TextKey = "Take Snapshot";
        }
        CameraButton.gameObject.SetActive(true);
    }

    private void Ok(Action self, object data)
    {
        if (AreaType == Type.InGame && GameSessionManager.Current != null)
        {
            GameSessionManager.Current.Paused = false;
        }
        GuiManager.DestroyShowOkMessage();

    }

    private float elapsed = 0f;

    /// <summary>
    /// Passing false hides every enabled scene camera and its UICamera, and records them. Passing
    /// true re-enables only the cameras that were recorded. In both cases the cameras in
    /// ExcludedCamerasForGarage end up enabled.
    /// </summary>
    private void ToggleGarageCameras(bool state)
    {
        if (state)
        {
            foreach (Camera camera in ChangedCameras)
            {
                if (camera != null)
                {
                    camera.enabled = true;
                    UICamera uicam = camera.GetComponent<UICamera>();
                    if (uicam != null)
                    {
                        uicam.enabled = true;
                    }
                }
            }
        }
        else
        {
            foreach (Camera camera in cameras)
            {
                if (camera != null && camera.enabled)
                {
                    camera.enabled = false;
                    UICamera uicam = camera.GetComponent<UICamera>();
                    if (uicam != null)
                    {
                        uicam.enabled = false;
                    }
                    ChangedCameras.Add(camera);
                }
            }
        }
        foreach (Camera camera in ExcludedCamerasForGarage)
        {
            if (camera != null)
            {
                camera.enabled = true;
                UICamera uicam = camera.GetComponent<UICamera>();
                if (uicam != null)
                {
                    uicam.enabled = true;
                }
            }
        }
        // The post button takes the value of state. After that, the snapshot and cancel buttons
        // are set to the opposite, so capture mode shows them instead of the post button.
        if (CameraButton.gameObject.activeSelf != state)
            CameraButton.gameObject.SetActive(state);

        if (CameraButton.gameObject.activeSelf != !state)
            SnapshotButton.gameObject.SetActive(!state);
        if (CameraButton.gameObject.activeSelf != !state)
            CancelButton.gameObject.SetActive(!state);

    }

    public bool CheckInternetConnection()
    {
        // Any carrier or local-network reachability counts as online. NotReachable, and any value
        // not listed, counts as offline.
        switch (Application.internetReachability)
        {
            case NetworkReachability.NotReachable:
                return false;
            case NetworkReachability.ReachableViaCarrierDataNetwork:
                return true;
            case NetworkReachability.ReachableViaLocalAreaNetwork:
                return true;
        }
        return false;
    }
}
