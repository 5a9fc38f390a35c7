/*
 * Runs a settings panel with eight tabs, control-type and handedness pickers, sensitivity and
 * volume sliders, language choice, social and share buttons, and countdowns until the next SMS and
 * email reward. Start reads the profile from WizardManager.Current and wires the buttons'
 * OnClicked handlers. It then restores selection markers, slider values and toggle icons from that
 * profile, and finally opens the controls tab. Handlers write each change straight into the
 * profile, and OnClose persists it through SaveSettings and SaveToLocal. The fields lastSelected
 * and lastSelected2 remember which control-type button and which hand button currently show their
 * "selected" child, so that a new pick can hide the old marker. Update refreshes the two countdown
 * labels about once per second.
 */
using System;



using UnityEngine;
using LorleMex;


/// <summary>
/// A MonoBehaviour whose public fields are assigned in the scene; Start dereferences most of them
/// without null checks, so each one must be set before the panel starts.
/// </summary>
public class SettingsUI : MonoBehaviour {
	/*------------------
	btns
	------------------*/
	public Action aboutButton;
	public Action controlsButton;
	public Action audioButton;
	public Action privacyButton;
	public Action helpButton;
	public Action creditButton;
	public Action accountsButton;
	public Action  languagesButton;
	/*------------------
	tabs
	------------------*/
	public GameObject aboutTab;
	public GameObject controlsTab;
	public GameObject audioTab;
	public GameObject privacyTab;
	public GameObject helpTab;
	public GameObject creditTab;
	public GameObject accountsTab;
	public GameObject languagesTab;
	/*------------------
	btns
	------------------*/
    public Action backButton;
    public Action FbButton;
	public Action TwitterButton;
	public Action YoutubeButton;
	public Action InstagramButton;
	public Action SMSButton;
	public Action EmailButton;
	public Action RateButton;
    public Action SendLogNow;
    public Action PrivacyPolicy1;
    public Action PrivacyPolicy2;

	/*------------------
	controls
	------------------*/
	public Action LeftHandControl;
	public Action RightHandControl;
	public Action SteeringControl;
	public Action TiltControl;
	public Action SplitScreenControl;
	/*------------------
	facebook login
	------------------*/
    public Action FacebookLoginButton;
    public UILabel FacebookLoginLabel;
	/*------------------
	private vars
	------------------*/
	private Action lastSelected;
	/// <summary>
	/// lastSelected2 holds the hand button (LeftHandControl or RightHandControl) that shows its
	/// "selected" marker, and lastSelected holds the control-type button. Each handler hides the
	/// marker of the stored button before showing its own, which keeps one highlighted per group.
	/// </summary>
	private Action lastSelected2;
	

	/*------------------
	sensitivity
	------------------*/
	public GameObject JoypadBar;
    public GameObject SteeringBar;
	public GameObject TiltBar;

    /// <summary>
    /// These are found in Start as the "percentLabel" child of each bar. Each may be null, and
    /// every use checks for that first.
    /// </summary>
    private UILabel joypadPercentLabel;
    private UILabel steeringPercentLabel;
    private UILabel tiltPercentLabel;

	/*------------------
	volumes
	------------------*/
	public UISlider sfxSlider;
	public UISlider musicSlider;

	/*------------------
	countdowns
	------------------*/
    public UILabel smsTimerLabel;
    public UILabel emailTimerLabel;
	
    /// <summary>
    /// Each expiry is the last reward time plus the profile's reward days. For example, a reward
    /// given at 10:00 with 2 reward days expires two days later at 10:00; Update counts down to
    /// that moment.
    /// </summary>
    private DateTime smsTimerExpireAt;
    private DateTime emailTimerExpireAt;
	
	/*------------------
	audio volume control
	------------------*/
	private ControlAudioVolume[] allAudioVolumes;
	/// <summary>
	/// Both arrays are filled in Start and again in OnLevelWasLoaded, so that volume changes reach
	/// the audio components of a newly loaded scene as well.
	/// </summary>
	private ControlAudioVolumeJava[] allAudioVolumesJava;

	/*------------------
	language
	------------------*/
	public Action EnglishLanguageButton;
	public Action ArabicLanguageButton;
	public Action RussianLanguageButton;
	public Action SpanishLanguageButton;
	
	/// <summary>
	/// This is the language button whose "selected" marker is shown; it is null until the first
	/// language handler runs.
	/// </summary>
	private Action lastLanguageSelected;

	/// <summary>
	/// This accumulates frame time so that Update only does its work once at least a second has
	/// passed.
	/// </summary>
	private float elapsedTime;

    public SettingsUI() {
    }

    // Use this for initialization
    private void Start () {

		// For IOS: Always Use Default instead of this
		EtceteraAndroid.askForReview( 3, 5, 3, "Rate Us!", "Do u like this game, rate us!", false );

		// This profile is used throughout Start; the later handlers look it up again through
		// WizardManager.Current each time.
		LorleMex.ProfileV0 profile = WizardManager.Current.Profile;
		
		// These seed the countdowns; the SMS and email handlers recompute them after granting a
		// reward.
		smsTimerExpireAt = profile.LastSMSRewardGivenAt.AddDays(profile.SMSRewardDays);
		emailTimerExpireAt = profile.LastEmailRewardGivenAt.AddDays(profile.EmailRewardDays);

		// The cast with "as" yields the typed arrays that the volume handlers loop over.
		allAudioVolumes = FindObjectsOfType(typeof(ControlAudioVolume)) as ControlAudioVolume[];
		allAudioVolumesJava = FindObjectsOfType(typeof(ControlAudioVolumeJava)) as ControlAudioVolumeJava[];
		
		LeftHandControl.OnClicked += OnLeftHandControl;
		RightHandControl.OnClicked += OnRightHandControl;
		TiltControl.OnClicked += OnTiltControl;
		SteeringControl.OnClicked += OnSteeringControl;
		SplitScreenControl.OnClicked += OnSplitScreenControl;
		FbButton.OnClicked += OnFBClicked;
		TwitterButton.OnClicked += OnTwitterClicked;
		YoutubeButton.OnClicked += OnYoutubeClicked;
		InstagramButton.OnClicked += OnInstagramClicked;
		SMSButton.OnClicked += OnSMSClicked;
		EmailButton.OnClicked += OnEmailClicked;
		RateButton.OnClicked += OnRateUsClicked;
		backButton.OnClicked += OnClose;
        SendLogNow.OnClicked += HandleSendLogNowOnClicked;
        // The send-log button stays hidden unless the profile's DeveloperLog flag is set;
        // onDeveloperLogOn and onDeveloperLogOff toggle it later.
        SendLogNow.gameObject.SetActive(false);
        
        if(WizardManager.Current.Profile.DeveloperLog == true)

        {
            
            SendLogNow.gameObject.SetActive(true);
        }


		FacebookLoginButton.OnClicked += OnFacebookLoginClicked;
		// The label mirrors the current FB login state; OnFBLogInChanged keeps it in sync after
		// this point.
		if( FB.IsLoggedIn ){
			FacebookLoginLabel.text = "Logout";
		} else {
			FacebookLoginLabel.text = "Login";
		}

		lastSelected = null;
        lastSelected2 = null;
        
        // All three bars start hidden, and the control-type handler called below turns on the one
        // that matches.
        JoypadBar.SetActive(false);
        SteeringBar.SetActive(false);
		TiltBar.SetActive(false);
		
		// Each known ControlType string marks its button and calls that button's handler with null
		// arguments. The handler also calls WizardManager's controller method and shows the
		// matching bar. "Keyboard" only marks LeftHandControl and shows SteeringBar, without
		// calling a handler.
		if( !string.IsNullOrEmpty( profile.ControlType ) ){
			if( profile.ControlType.Equals("Steering")) { lastSelected = SteeringControl; OnSteeringControl(null, null);}
			else if( profile.ControlType.Equals("Accelerometer")) { lastSelected = TiltControl; OnTiltControl(null, null); }
			else if( profile.ControlType.Equals("Joypad")) { lastSelected = SplitScreenControl; OnSplitScreenControl(null, null);}
            else if (profile.ControlType.Equals("Keyboard")) { lastSelected = LeftHandControl; SteeringBar.SetActive(true); }
			

			// Handedness is restored the same way. ControlFlip true selects the right hand;
			// otherwise the left hand is chosen, which also sets the icons and the accelerate
			// children.
			if( profile.ControlFlip ){ lastSelected2 = RightHandControl; OnRightHandControl(null, null); }
			else { lastSelected2 = LeftHandControl; OnLeftHandControl(null, null); }

			// This shows the "selected" child of the control-type button chosen above.
			utiles.findChildByName<UITextureDynamic>( lastSelected, "selected" ).gameObject.SetActive(true);

		}

		// Joypad Sensitivity
		utiles.findChildByName< UISlider >(JoypadBar, "joypad_slider").sliderValue = profile.JoypadSensitivity;
        // The sliders start at the stored sensitivities; OnJoypadSensitivity and the other
        // sensitivity handlers write changes back.
        utiles.findChildByName<UISlider>(SteeringBar, "steering_slider").sliderValue = profile.SteeringSensitivity;
		utiles.findChildByName<UISlider>(TiltBar, "tilt_slider").sliderValue = profile.AccelerometerSensitivity;
        

        // The label shows the value times 100 with the "#,#" format, so 0.42 becomes "42". A value
        // of 0 gives an empty string because "#" digits drop a lone zero.
        joypadPercentLabel = utiles.findChildByName<UILabel>(JoypadBar, "percentLabel");
        if (joypadPercentLabel != null)
        {

            joypadPercentLabel.text = (profile.JoypadSensitivity * 100).ToString("#,#");
            GameObject thumb = utiles.findChildByName(JoypadBar, "Thumb");
            // Only x is copied from the slider's Thumb, so the percent text sits above the thumb
            // while keeping its own y and z.
            joypadPercentLabel.transform.localPosition = new Vector3(thumb.transform.localPosition.x,
                                                        joypadPercentLabel.transform.localPosition.y,
                                                        joypadPercentLabel.transform.localPosition.z);
        }

        steeringPercentLabel = utiles.findChildByName<UILabel>(SteeringBar, "percentLabel");
        if (steeringPercentLabel != null)
        {

            steeringPercentLabel.text = (profile.SteeringSensitivity * 100).ToString("#,#");
            GameObject thumb = utiles.findChildByName(SteeringBar, "Thumb");
            steeringPercentLabel.transform.localPosition = new Vector3(thumb.transform.localPosition.x,
                                                        steeringPercentLabel.transform.localPosition.y,
                                                        steeringPercentLabel.transform.localPosition.z);

        }

        tiltPercentLabel = utiles.findChildByName<UILabel>(TiltBar, "percentLabel");
        if (tiltPercentLabel != null)
        {

            tiltPercentLabel.text = (profile.AccelerometerSensitivity * 100).ToString("#,#");
            GameObject thumb = utiles.findChildByName(TiltBar, "Thumb");
            tiltPercentLabel.transform.localPosition = new Vector3(thumb.transform.localPosition.x,
                                                        tiltPercentLabel.transform.localPosition.y,
                                                        tiltPercentLabel.transform.localPosition.z);

        }


		// Auto Acceleration
		GameObject accContainer = utiles.findChildByName(this.gameObject, "AutoAccelerateButton");

		// The on/off icons are toggled by message. DontRequireReceiver means no error occurs if an
		// icon has no Activate or DeActivate method.
		if( accContainer != null ){
			GameObject iconOff = utiles.findChildByName(accContainer, "iconOff");
			GameObject iconOn = utiles.findChildByName( accContainer, "iconOn");
			
			if( iconOn != null && iconOff != null ){
				if( profile.AutoAccelerate ){
					iconOn.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
					iconOff.SendMessage("DeActivate", SendMessageOptions.DontRequireReceiver);
				} else {
					iconOn.SendMessage("DeActivate", SendMessageOptions.DontRequireReceiver);
					iconOff.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
				}
			}
		}

        //Developer Log
        GameObject devLogContainer = utiles.findChildByName(this.gameObject, "DeveloperLog");
        // Unlike the auto-acceleration block, this one has no null checks, so the "DeveloperLog"
        // child must exist with both "iconOn" and "iconOff" radio buttons under it.
        if (profile.DeveloperLog)
        {
            utiles.findChildByName<UIRadioButton>(devLogContainer, "iconOn").Activate();
            utiles.findChildByName<UIRadioButton>(devLogContainer, "iconOff").DeActivate();

        }
        else
        {
            utiles.findChildByName<UIRadioButton>(devLogContainer, "iconOn").DeActivate();
            utiles.findChildByName<UIRadioButton>(devLogContainer, "iconOff").Activate();
        }

		// These subscriptions on the long-lived profile are removed again in OnDestroy.
		profile.OnMusicVolumeChanged += OnMusicVolumeChanged;
		profile.OnSFXVolumeChanged += OnSFXVolumeChanged;
		profile.OnFacebookLogInStatusChanged += OnFBLogInChanged;
		
		// Audio Volume Setting
		sfxSlider.sliderValue = profile.SFXVolume;
		// The volume sliders start at the stored values; OnMusicVolumeChange and OnSFXVolumeChange
		// write new values back.
		musicSlider.sliderValue = profile.MusicVolume;

		EnglishLanguageButton.OnClicked += onEnglishLanguageClicked;
		ArabicLanguageButton.OnClicked += onArabicLanguageClicked;
		SpanishLanguageButton.OnClicked += onSpanishLanguageClicked;
		
		// The current language is marked through the same handler a click would use, which also
		// sets Translations.CurrentLanguage and refreshes the labels.
		if(Translations.CurrentLanguage == LanguageCode.EN){ onEnglishLanguageClicked(null,null);} 
		else if( Translations.CurrentLanguage == LanguageCode.AR ){ onArabicLanguageClicked(null,null);}
		else if( Translations.CurrentLanguage == LanguageCode.RU ){ onRussianLanguageClicked(null,null);}
		else { Debug.LogError("Language " + Translations.CurrentLanguage + " is not found"); }
        // Both privacy buttons share one handler, which reads the link from the label of the
        // button that was clicked.
        PrivacyPolicy1.OnClicked += onPrivacyPolicyClicked;
        PrivacyPolicy2.OnClicked += onPrivacyPolicyClicked;

		// The tab buttons are wired last. Then controlsButton.OnClick acts like a click, so the
		// panel opens on the controls tab.
		aboutButton.OnClicked += aboutButtonClicked;
        controlsButton.OnClicked += controlsButtonClicked;
        audioButton.OnClicked += audioButtonClicked;
        privacyButton.OnClicked += privacyButtonClicked;
        helpButton.OnClicked += helpButtonClicked;
        creditButton.OnClicked += creditButtonClicked;
        accountsButton.OnClicked += accountsButtonClicked;
        languagesButton.OnClicked += languagesButtonClicked;
		controlsButton.OnClick();
    }
	
	/// <summary>
	/// Shows aboutTab and hides the other seven. Each of the eight tab handlers repeats this
	/// pattern, so adding a tab means adding a SetActive line to every handler.
	/// </summary>
	void aboutButtonClicked(Action self, object data)
	{
		aboutTab.SetActive(true);
		controlsTab.SetActive(false);
        audioTab.SetActive(false);
        privacyTab.SetActive(false);
        helpTab.SetActive(false);
        creditTab.SetActive(false);
        accountsTab.SetActive(false);
        languagesTab.SetActive(false);
    }
	void controlsButtonClicked(Action self, object data)
	{
		aboutTab.SetActive(false);
		controlsTab.SetActive(true);
        audioTab.SetActive(false);
        privacyTab.SetActive(false);
        helpTab.SetActive(false);
        creditTab.SetActive(false);
        accountsTab.SetActive(false);
        languagesTab.SetActive(false);
    }
	void audioButtonClicked(Action self, object data)
	{
		aboutTab.SetActive(false);
		controlsTab.SetActive(false);
        audioTab.SetActive(true);
        privacyTab.SetActive(false);
        helpTab.SetActive(false);
        creditTab.SetActive(false);
        accountsTab.SetActive(false);
        languagesTab.SetActive(false);
    }
	void privacyButtonClicked(Action self, object data)
	{
		aboutTab.SetActive(false);
		controlsTab.SetActive(false);
        audioTab.SetActive(false);
        privacyTab.SetActive(true);
        helpTab.SetActive(false);
        creditTab.SetActive(false);
        accountsTab.SetActive(false);
        languagesTab.SetActive(false);
    }
	void helpButtonClicked(Action self, object data)
	{
		aboutTab.SetActive(false);
		controlsTab.SetActive(false);
        audioTab.SetActive(false);
        privacyTab.SetActive(false);
        helpTab.SetActive(true);
        creditTab.SetActive(false);
        accountsTab.SetActive(false);
        languagesTab.SetActive(false);
    }
	void creditButtonClicked(Action self, object data)
	{
		aboutTab.SetActive(false);
		controlsTab.SetActive(false);
        audioTab.SetActive(false);
        privacyTab.SetActive(false);
        helpTab.SetActive(false);
        creditTab.SetActive(true);
        accountsTab.SetActive(false);
        languagesTab.SetActive(false);
    }
	void accountsButtonClicked(Action self, object data)
	{
		aboutTab.SetActive(false);
		controlsTab.SetActive(false);
        audioTab.SetActive(false);
        privacyTab.SetActive(false);
        helpTab.SetActive(false);
        creditTab.SetActive(false);
        accountsTab.SetActive(true);
        languagesTab.SetActive(false);
    }
	void languagesButtonClicked(Action self, object data)
	{
		aboutTab.SetActive(false);
		controlsTab.SetActive(false);
        audioTab.SetActive(false);
        privacyTab.SetActive(false);
        helpTab.SetActive(false);
        creditTab.SetActive(false);
        accountsTab.SetActive(false);
        languagesTab.SetActive(true);
    }

    /// <summary>
    /// The three profile subscriptions made in Start are removed here. This is skipped while the
    /// application is quitting, so WizardManager.Current is not touched at that point.
    /// </summary>
    void OnDestroy(){
		if( !WizardManager.ApplicationIsQuiting ){
			WizardManager.Current.Profile.OnMusicVolumeChanged -= OnMusicVolumeChanged;
			WizardManager.Current.Profile.OnSFXVolumeChanged -= OnSFXVolumeChanged;
			WizardManager.Current.Profile.OnFacebookLogInStatusChanged -= OnFBLogInChanged;
		}
	}

	/// <summary>
	/// This saves the profile first, before either exit path runs. Outside the garage scene,
	/// including its "_IPhone" variant, the panel is destroyed at once. Inside it, the panel is
	/// only hidden, after camera rotation is re-enabled through EnableAll.
	/// </summary>
	void OnClose(Action self, object data){
		WizardManager.Current.Profile.SaveSettings();
		WizardManager.Current.Profile.SaveToLocal();

        if (Application.loadedLevelName != WizardManager.Current.Profile.GarageScene &&
            Application.loadedLevelName != (WizardManager.Current.Profile.GarageScene + "_IPhone"))
        {
			DestroyImmediate(this.gameObject);
			return;
		}
		
		if( TelvabexGUI.MainGui && TelvabexGUI.MainGui.cameraRotate != null ){
			TelvabexGUI.MainGui.cameraRotate.EnableAll( this );
		}
		
		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// This only asks FacebookManager to log in or out; the label changes later, when the profile
	/// raises OnFacebookLogInStatusChanged.
	/// </summary>
	void OnFacebookLoginClicked( Action self, object data ){
		if( FB.IsLoggedIn ){
			FacebookManager.Instance.LogOut();
		} else {
			FacebookManager.Instance.LogIn();
		}
	}

	/// <summary>
	/// This handles the profile's login-status event. On logout it also opens a confirmation dialog
	/// owned by this panel.
	/// </summary>
	void OnFBLogInChanged(){
		if( FB.IsLoggedIn ){
			FacebookLoginLabel.text = "Logout";
		} else {
			FacebookLoginLabel.text = "Login";
            GuiManager.ShowOKMessage(this.gameObject, "Logout", "Generic/dialogues/pr_manager", "You are successfully logged out from Facebook!, however, we recommend you to stay connected", "Ok", string.Empty, string.Empty, string.Empty  );
		}
	}

	/// <summary>
	/// The reward is recorded with the current UTC time before the page is opened. The Twitter and
	/// YouTube handlers below follow the same order.
	/// </summary>
	void OnFBClicked(Action self, object data){
		// Do FB Like
		WizardManager.Current.SocialReward( V0_SocialReward.SocialRewardTypes.LikeFacebook, DateTime.UtcNow );

		Application.OpenURL( Config.FBLikeUrl );
	}

	void OnTwitterClicked(Action self, object data){
		// Do Twitter Follow
		
		WizardManager.Current.SocialReward( V0_SocialReward.SocialRewardTypes.FollowTwitter, DateTime.UtcNow );

		Application.OpenURL( Config.TwitterFollowUrl );
	}
	void OnYoutubeClicked(Action self, object data){
        WizardManager.Current.SocialReward(V0_SocialReward.SocialRewardTypes.Youtube, DateTime.UtcNow);
        Application.OpenURL( Config.YouTubeUrl );
	}
	void OnInstagramClicked(Action self, object data){
		
	}
	void OnAddFriendClicked(Action self, object data){
		
	}
	/// <summary>
	/// When the composer is available, the reward is recorded and the composer opens. The expiry is
	/// then recomputed from the profile, so the countdown picks up whatever LastSMSRewardGivenAt
	/// the reward call left. Otherwise a two-button dialog offers email, and its second button is
	/// bound to the method named "OnEmail".
	/// </summary>
	void OnSMSClicked(Action self, object data){
		if(EtceteraAndroid.isSMSComposerAvailable()){
			WizardManager.Current.SocialReward( V0_SocialReward.SocialRewardTypes.SMS, DateTime.UtcNow );

			EtceteraAndroid.showSMSComposer( Config.SMSText );

			smsTimerExpireAt = WizardManager.Current.Profile.LastSMSRewardGivenAt.AddDays( WizardManager.Current.Profile.SMSRewardDays );

		} else {
            GuiManager.ShowMessageTwoButtons(this.gameObject, "Not supported", "Unfortunately, this device doesn't support SMS. How about try Email instead?", "Cancel", "Email", string.Empty, "OnEmail", string.Empty);
		}
	}

	/// <summary>
	/// This takes no parameters and is the callback named in the dialog from OnSMSClicked; it
	/// forwards to the email click handler.
	/// </summary>
	void OnEmail( ) {
		OnEmailClicked(null, null);
	}

	void OnEmailClicked(Action self, object data){

		// The subject is the translation of the key "Play " plus the app name, in the current
		// language.
		string subject = Translations.Get( "Play " + Config.AppName, Translations.CurrentLanguage );

 		WizardManager.Current.SocialReward( V0_SocialReward.SocialRewardTypes.Email, DateTime.UtcNow );
		EtceteraAndroid.showEmailComposer( string.Empty, subject, Config.EmailText, false );

		// As with SMS, this is recomputed after the reward call so the countdown reflects the
		// profile's latest email reward time.
		emailTimerExpireAt = WizardManager.Current.Profile.LastEmailRewardGivenAt.AddDays( WizardManager.Current.Profile.EmailRewardDays);
	}

	/// <summary>
	/// This records the RateUs reward, then requests the review prompt. Memory is freed first, as
	/// the comment below requires.
	/// </summary>
	void OnRateUsClicked(Action self, object data){
		Debug.Log("Already reviewed : " + ( WizardManager.Current.Profile.RateUs ? "true" : "false" ) );
		// Do Rate Us Message

		MemoryManager.DoCleanup(); // always free up before rate else it crashes, perhaps..
		WizardManager.Current.SocialReward( V0_SocialReward.SocialRewardTypes.RateUs, DateTime.UtcNow );
		// First Param: Title
		// Second Param: Message
		// Third Param: Show Now. HAnDling
		// False: We r handling the show part
		// True: dialog would be shown automatically, 1st, 3rd, fifth, seventh,... time it would be shown
		EtceteraAndroid.askForReviewNow( "Rate Us!", Config.RateUsText, false );
	}

	/// <summary>
	/// This is static so that other code can trigger the prompt without a panel instance. It reads
	/// the profile through WizardManager.Current directly.
	/// </summary>
	public static void RateNow(){
		Debug.Log("Already reviewed : " + ( WizardManager.Current.Profile.RateUs ? "true" : "false" ) );
		// Do Rate Us Message
		
		MemoryManager.DoCleanup(); // always free up before rate else it crashes, perhaps..
		WizardManager.Current.SocialReward( V0_SocialReward.SocialRewardTypes.RateUs, DateTime.UtcNow );
		EtceteraAndroid.askForReview( 1, 1, 1, "Rate Us!", Config.RateUsText, false );
	}


	/// <summary>
	/// Selects left-handed play: it tells WizardManager, then moves the hand marker from
	/// lastSelected2 to this button. On all three control-type buttons it swaps in the left-hand
	/// icon files and shows "accel" while hiding "accel_L". OnRightHandControl is the mirror image.
	/// </summary>
	void OnLeftHandControl(Action self, object data){
        WizardManager.Current.LeftHandController();

		if( lastSelected2 != null ){
			utiles.findChildByName<UITextureDynamic>( lastSelected2 , "selected").gameObject.SetActive(false);
		}
		
		utiles.findChildByName<UITextureDynamic>( LeftHandControl , "selected").gameObject.SetActive(true);
		
		lastSelected2 = LeftHandControl;

        // Change SteeringControl Icon 
		utiles.findChildByName<UITextureDynamic>( SteeringControl, "icon").File = "settings/control_type01";
        utiles.findChildByName<UITextureDynamic>(SteeringControl, "accel").gameObject.SetActive(true);
        utiles.findChildByName<UITextureDynamic>(SteeringControl, "accel_L").gameObject.SetActive(false);

        // Change TiltControl Icon 
		utiles.findChildByName<UITextureDynamic>( TiltControl, "icon").File = "settings/control_type03";
        utiles.findChildByName<UITextureDynamic>(TiltControl, "accel").gameObject.SetActive(true);
        utiles.findChildByName<UITextureDynamic>(TiltControl, "accel_L").gameObject.SetActive(false);

        // Change SplitScreenControl Icon 
		utiles.findChildByName<UITextureDynamic>( SplitScreenControl, "icon").File = "settings/control_type05";
        utiles.findChildByName<UITextureDynamic>(SplitScreenControl, "accel").gameObject.SetActive(true);
        utiles.findChildByName<UITextureDynamic>(SplitScreenControl, "accel_L").gameObject.SetActive(false);
    }
	
	void OnRightHandControl(Action self, object data){
        WizardManager.Current.RightHandController();

        if (lastSelected2 != null )
		{
			utiles.findChildByName<UITextureDynamic>( lastSelected2, "selected" ).gameObject.SetActive(false);
		}
		utiles.findChildByName<UITextureDynamic>( RightHandControl, "selected" ).gameObject.SetActive(true);
		
		lastSelected2 = RightHandControl;

        // Change SteeringControl Icon 
		utiles.findChildByName<UITextureDynamic>( SteeringControl, "icon").File = "settings/control_type02";
        utiles.findChildByName<UITextureDynamic>(SteeringControl, "accel").gameObject.SetActive(false);
        utiles.findChildByName<UITextureDynamic>(SteeringControl, "accel_L").gameObject.SetActive(true);

        // Change TiltControl Icon 
		utiles.findChildByName<UITextureDynamic>( TiltControl, "icon" ).File = "settings/control_type04";
        utiles.findChildByName<UITextureDynamic>(TiltControl, "accel").gameObject.SetActive(false);
        utiles.findChildByName<UITextureDynamic>(TiltControl, "accel_L").gameObject.SetActive(true);

        // Change SplitScreenControl Icon 
		utiles.findChildByName<UITextureDynamic>( SplitScreenControl, "icon").File = "settings/control_type06";

        utiles.findChildByName<UITextureDynamic>(SplitScreenControl, "accel").gameObject.SetActive(false);
        utiles.findChildByName<UITextureDynamic>(SplitScreenControl, "accel_L").gameObject.SetActive(true);
    }
	/// <summary>
	/// Switches to tilt: it tells WizardManager, moves the control-type marker from lastSelected to
	/// this button, and shows only the tilt sensitivity bar.
	/// </summary>
	void OnTiltControl(Action self, object data)
	{
        WizardManager.Current.TiltController();

        if ( lastSelected != null)
		{
			utiles.findChildByName<UITextureDynamic>( lastSelected, "selected").gameObject.SetActive(false);
		}
		utiles.findChildByName<UITextureDynamic>( TiltControl, "selected").gameObject.SetActive(true);
		
		lastSelected = TiltControl;
		
		TiltBar.SetActive(true);
		JoypadBar.SetActive(false);
        SteeringBar.SetActive(false);


	}
	/// <summary>
	/// The split-screen choice shows the joypad sensitivity bar; the marker hand-off is the same as
	/// for tilt.
	/// </summary>
	void OnSplitScreenControl(Action self, object data)
	{
        WizardManager.Current.SplitScreenController();

        if( lastSelected != null )
		{
			utiles.findChildByName<UITextureDynamic>( lastSelected, "selected" ).gameObject.SetActive(false);
		}
		utiles.findChildByName<UITextureDynamic>( SplitScreenControl, "selected" ).gameObject.SetActive(true);
		
		lastSelected = SplitScreenControl;
		
		JoypadBar.SetActive(true);
        SteeringBar.SetActive(false);
		TiltBar.SetActive(false);
	}

	/// <summary>
	/// The steering choice shows only the steering bar and moves the marker from lastSelected the
	/// same way.
	/// </summary>
	void OnSteeringControl(Action self, object data)
	{
        WizardManager.Current.SteeringController();

        if ( lastSelected != null)
		{
			utiles.findChildByName<UITextureDynamic>( lastSelected, "selected").gameObject.SetActive(false);
		}
		utiles.findChildByName<UITextureDynamic>( SteeringControl, "selected").gameObject.SetActive(true);
		
		lastSelected = SteeringControl;

        SteeringBar.SetActive(true);
        JoypadBar.SetActive(false);
        TiltBar.SetActive(false);
    }

	/// <summary>
	/// This stores the new music volume in the profile, then pushes it to the audio components at
	/// once.
	/// </summary>
	void OnMusicVolumeChange( float val ){
		WizardManager.Current.Profile.MusicVolume = val;
		OnMusicVolumeChanged();
	}

	void OnSFXVolumeChange( float val ){
		WizardManager.Current.Profile.SFXVolume = val;
		OnSFXVolumeChanged();
	}

	/// <summary>
	/// This pushes the profile's music volume to every collected component whose type is Music, in
	/// both the ControlAudioVolume and ControlAudioVolumeJava arrays.
	/// </summary>
	void OnMusicVolumeChanged(){
		if( allAudioVolumes != null && allAudioVolumes.Length > 0 ){
			foreach( ControlAudioVolume tmpAudioVolume in allAudioVolumes ){
				if( tmpAudioVolume.audioType ==  ControlAudioVolume.AudioType.Music){
					tmpAudioVolume.SetVolume( WizardManager.Current.Profile.MusicVolume );
				}
			}
		}
		
		if( allAudioVolumesJava != null && allAudioVolumesJava.Length > 0 ){
			foreach( ControlAudioVolumeJava tmpAudioVolume in allAudioVolumesJava ){
				if( tmpAudioVolume.audioType ==  AudioTypeJava.Music){
					tmpAudioVolume.SetVolume( WizardManager.Current.Profile.MusicVolume );
				}
			}
		}
	}

	/// <summary>
	/// This does the same for SFX, but skips entries that compare equal to null, as Unity
	/// components do once they are destroyed.
	/// </summary>
	void OnSFXVolumeChanged(){
		
		if( allAudioVolumes  != null && allAudioVolumes.Length > 0 ){
			foreach( ControlAudioVolume tmpAudioVolume in allAudioVolumes ){
					if( tmpAudioVolume == null ) { continue; }
					if( tmpAudioVolume.audioType ==  ControlAudioVolume.AudioType.SFX){
						tmpAudioVolume.SetVolume( WizardManager.Current.Profile.SFXVolume );
					}
			}
		}
		
		if( allAudioVolumesJava  != null && allAudioVolumesJava.Length > 0 ){
			foreach( ControlAudioVolumeJava tmpAudioVolume in allAudioVolumesJava ){
					if( tmpAudioVolume == null ) { continue; }
					if( tmpAudioVolume.audioType ==  AudioTypeJava.SFX){
						tmpAudioVolume.SetVolume( WizardManager.Current.Profile.SFXVolume );
					}
			}
		}
	}

	/// <summary>
	/// This stores the new joypad sensitivity, then updates and repositions the percent label the
	/// same way Start does. The steering and tilt handlers below follow this pattern.
	/// </summary>
	void OnJoypadSensitivity(float val){
		WizardManager.Current.Profile.JoypadSensitivity = val;

        if (joypadPercentLabel != null)
        {

            joypadPercentLabel.text = (val * 100).ToString("#,#");
            GameObject thumb = utiles.findChildByName(JoypadBar, "Thumb");
            joypadPercentLabel.transform.localPosition = new Vector3( thumb.transform.localPosition.x,
                                                        joypadPercentLabel.transform.localPosition.y,
                                                        joypadPercentLabel.transform.localPosition.z);
        }
	}
	
	void OnSteeringSensitivity(float val){

        WizardManager.Current.Profile.SteeringSensitivity = val;

        if (steeringPercentLabel != null)
        {

            steeringPercentLabel.text = (val * 100).ToString("#,#");
            GameObject thumb = utiles.findChildByName(SteeringBar, "Thumb");
            steeringPercentLabel.transform.localPosition = new Vector3(thumb.transform.localPosition.x,
                                                        steeringPercentLabel.transform.localPosition.y,
                                                        steeringPercentLabel.transform.localPosition.z);

        }
    }

	void OnTiltSensitivity(float val){
		WizardManager.Current.Profile.AccelerometerSensitivity = val;

        if (tiltPercentLabel != null)
        {

            tiltPercentLabel.text = (val * 100).ToString("#,#");
            GameObject thumb = utiles.findChildByName(TiltBar, "Thumb");
            tiltPercentLabel.transform.localPosition = new Vector3(thumb.transform.localPosition.x,
                                                        tiltPercentLabel.transform.localPosition.y,
                                                        tiltPercentLabel.transform.localPosition.z);

        }
	}

	/// <summary>
	/// This clears the flag, then reruns the current hand's handler to bring back the matching
	/// accelerate children. That handler also re-applies the controller and the hand marker.
	/// </summary>
	void onAutoAccelerationOff(){
		WizardManager.Current.Profile.AutoAccelerate = false;

		// Restore the accelerate buttons for the current hand
		if( WizardManager.Current.Profile.ControlFlip ){
			OnRightHandControl(null, null);
		} else {
			OnLeftHandControl(null, null);
		}
	}

	/// <summary>
	/// This hides both accelerate variants on all three control-type buttons, whichever hand is
	/// selected.
	/// </summary>
	void onAutoAccelerationOn(){
		WizardManager.Current.Profile.AutoAccelerate = true;

        // Remove right or Left Accelerate Buttons
        utiles.findChildByName<UITextureDynamic>(SteeringControl, "accel").gameObject.SetActive(false);
        utiles.findChildByName<UITextureDynamic>(SteeringControl, "accel_L").gameObject.SetActive(false);

        // Remove right or Left Accelerate Buttons
        utiles.findChildByName<UITextureDynamic>(TiltControl, "accel").gameObject.SetActive(false);
        utiles.findChildByName<UITextureDynamic>(TiltControl, "accel_L").gameObject.SetActive(false);

        // Remove right or Left Accelerate Buttons
        utiles.findChildByName<UITextureDynamic>(SplitScreenControl, "accel").gameObject.SetActive(false);
        utiles.findChildByName<UITextureDynamic>(SplitScreenControl, "accel_L").gameObject.SetActive(false);
	}

	/// <summary>
	/// This resumes the pause menu, so a PauseMenu must exist in the scene. It then uses Destroy,
	/// which takes effect at the end of the frame, unlike the DestroyImmediate call in OnClose.
	/// </summary>
	void OnTuneClicked(Action self , object data){
		// Closes pause menu
		PauseMenu pauseMenu = FindObjectOfType(typeof(PauseMenu)) as PauseMenu;
		
		pauseMenu.OnResume(null, null);
		
		// destroys this
		Destroy( this.gameObject );
	}

	/// <summary>
	/// This sets the language, moves the "selected" marker from lastLanguageSelected to this
	/// button, then calls UILabelDynamic.Refresh so the labels redraw. The Arabic and Spanish
	/// handlers repeat this pattern with their own code.
	/// </summary>
	void onEnglishLanguageClicked(Action self, object data){
		
		Translations.CurrentLanguage = LanguageCode.EN;
		
		// Remove Last
		if( lastLanguageSelected != null ){
			utiles.findChildByName<UITextureDynamic>( lastLanguageSelected , "selected").gameObject.SetActive(false);
		}
		
		// set This
		utiles.findChildByName<UITextureDynamic>( EnglishLanguageButton , "selected").gameObject.SetActive(true);
		
		lastLanguageSelected = EnglishLanguageButton;

        UILabelDynamic.Refresh();
	}

	void onArabicLanguageClicked(Action self, object data){
		
		Translations.CurrentLanguage = LanguageCode.AR;
		
		// Remove Last
		if( lastLanguageSelected != null ){
			utiles.findChildByName< UITextureDynamic >( lastLanguageSelected , "selected").gameObject.SetActive(false);
		}
		
		// set This
		utiles.findChildByName< UITextureDynamic >( ArabicLanguageButton , "selected").gameObject.SetActive(true);
		
		lastLanguageSelected = ArabicLanguageButton;

        UILabelDynamic.Refresh();
    }
	
	/// <summary>
	/// This delegates entirely to the English handler, so it sets English and marks the English
	/// button.
	/// </summary>
	void onRussianLanguageClicked(Action self, object data){
		onEnglishLanguageClicked( null, null );
	}

	void onSpanishLanguageClicked(Action self, object data){

		Translations.CurrentLanguage = LanguageCode.ES;
		
		// Remove Last
		if( lastLanguageSelected != null ){
			utiles.findChildByName< UITextureDynamic >( lastLanguageSelected , "selected").gameObject.SetActive(false);
		}
		
		// set This
		utiles.findChildByName< UITextureDynamic >( SpanishLanguageButton , "selected").gameObject.SetActive(true);
		
		lastLanguageSelected = SpanishLanguageButton;

        UILabelDynamic.Refresh();
    }

	/// <summary>
	/// This opens the TextKey of the first UILabelDynamic under the clicked button as a URL. It
	/// needs a non-null self, so it works through a real click, not through a call with null
	/// arguments.
	/// </summary>
	void onPrivacyPolicyClicked(Action self, object data){

        string link = self.GetComponentInChildren<UILabelDynamic>().TextKey;
        Application.OpenURL(link);
    }

	// Update is called once per frame
	void Update() {
		// This is a throttle. Frames of 0.4 s reach 0.4, then 0.8, then 1.2, at which point the
		// labels update and the total resets to 0, dropping the extra 0.2.
		elapsedTime += Time.deltaTime;

		if( elapsedTime < 1.0f ) return;

		elapsedTime = 0.0f; // reset

		if( smsTimerExpireAt <= DateTime.UtcNow ){
            smsTimerLabel.text = string.Empty;
		} else {
			TimeSpan timeSpan = smsTimerExpireAt - DateTime.UtcNow;
			// Hours come from TotalHours cut to an int, while minutes and seconds come from the
			// component fields. For example, 26 h 5 min 9 s left shows "T : 26H : 5M : 9S", with
			// no zero padding.
			smsTimerLabel.text = "T : " + ((int)timeSpan.TotalHours).ToString() + "H : " + timeSpan.Minutes.ToString() + "M : " + timeSpan.Seconds.ToString() + "S";
		}

		// The email countdown works the same way as SMS: it shows empty text once expired, and
		// hours, minutes and seconds before that.
		if( emailTimerExpireAt <= DateTime.UtcNow ){
			emailTimerLabel.text = string.Empty;
		} else {
			TimeSpan timeSpan = emailTimerExpireAt - DateTime.UtcNow;
			emailTimerLabel.text = "T : " + ((int)timeSpan.TotalHours).ToString() + "H : " + timeSpan.Minutes.ToString() + "M : " + timeSpan.Seconds.ToString() + "S";
		}
	}

	/// <summary>
	/// Unity calls this after a scene loads. The arrays are rebuilt so that volume changes reach
	/// the new scene's audio components.
	/// </summary>
	void OnLevelWasLoaded(){
		allAudioVolumes = FindObjectsOfType(typeof(ControlAudioVolume)) as ControlAudioVolume[];
		allAudioVolumesJava = FindObjectsOfType(typeof(ControlAudioVolumeJava)) as ControlAudioVolumeJava[];
	}


    /// <summary>
    /// This sends the crash log through the first CrashReport found; nothing happens if the scene
    /// has none.
    /// </summary>
    private void HandleSendLogNowOnClicked(Action self, object data)
    {
        CrashReport crashReport = FindObjectOfType(typeof(CrashReport)) as CrashReport;
        if (crashReport != null)
        {
            crashReport.SendCrashLogFileToServer();

        }
    }

    /// <summary>
    /// This clears the profile flag and hides the send-log button that Start showed only for this
    /// flag.
    /// </summary>
    private void onDeveloperLogOff()
    {
        WizardManager.Current.Profile.DeveloperLog = false;
        SendLogNow.gameObject.SetActive(false);
    }
    /// <summary>
    /// Besides setting the flag, this records the current session count and UTC time when logging
    /// was enabled, then shows the send-log button.
    /// </summary>
    private void onDeveloperLogOn()
    {
        WizardManager.Current.Profile.DeveloperLog = true;
        WizardManager.Current.Profile.LastDeveloperLogEnabledAtSessionNo = WizardManager.Current.Profile.GameSessionHistory.Count;
        WizardManager.Current.Profile.LastDeveloperLogEnabledAt = DateTime.UtcNow;
        SendLogNow.gameObject.SetActive(true);

    }

}
