/*
 * Runs the end-of-match result screen in stages. ShowResultTitle pauses the session, silences
 * audio, uploads FindMatch results, picks music and the title banner from the viewer's
 * WinPercentage, and caches the snapshot and the static viewerId that later steps read, so it must
 * run first. Show wires the buttons and starts fillInfo, which fills photos, cars, cone counts,
 * rankings and cash bonuses. Update animates the XP bar once onShowXPGain sets showingXp, and
 * OnShowAchievments reveals reward rows one at a time through showNextBonus until OnFinish runs
 * ads, handles appointments and calls the static registerResult, which writes the outcome into the
 * profile. Button handlers then restart, exit, replay or open social dialogs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
#region TelvabexGUI using
using TelvabexGUI_NS;
using LorleMex;
using PelriVio;
#endregion
using UnityEngine;

public class result_gui : MonoBehaviour {

	/// <summary>
	/// Captured in ShowResultTitle; Update turns the component off while this is still null, so the
	/// XP animation cannot run before the title phase has set it.
	/// </summary>
	LorleMex.GameSessionSnapshot sessionSnap;

	/// <summary>
	/// Parent UIPanel. ShowResultTitle enables it, hidePanel turns it off 0.1s after the title
	/// animation ends, and Show turns it back on.
	/// </summary>
	UIPanel panel;
	
	public MeshRenderer bg_image;

	public UITextureDynamic victory_bg;
	
	public UILabel victory_label;
	
	public UISlider xpSlider;
	public UILabel xpLabel;
	public UILabel levelLabel;
	
	public UITextureDynamic myPhoto;	
	public UITextureDynamic oppPhoto;
	
	public UITextureDynamic myLeague;	
	public UITextureDynamic oppLeague;
	
	public UILabel myName;
	public UILabel oppName;

	public GameObject[] myCars;
	public UITextureDynamic[] myDrivers;
	public UILabel[] myConeCollect;
	public UITextureDynamic[] myConeIcon;

	public GameObject[] oppCars;
	public UITextureDynamic[] oppDrivers;
	public UILabel[] oppConeCollect;
	public UITextureDynamic[] oppConeIcon;
	
	/// <summary>
	/// fillInfo writes row 0 (Race) and row 1 (League, or hides it), so these arrays need at least
	/// two entries.
	/// </summary>
	public UITextureDynamic[] bonusIcon;
	public UILabel[] bonusLabel;
	public UILabel[] bonusReward;
	public UILabel trophyGain;
	
	public UILabel totalLabel;
	public UILabel _myTotalConesLabel;
	public UILabel myTotalConesLabel;
	public UILabel _oppTotalConesLabel;
	public UILabel oppTotalConesLabel;
	
	public Animation BottomButtons;
		
	public AudioClip bonusClip;
	public AudioClip errorClip;
	public AudioClip windClip;
	public AudioClip ringClip;
	public AudioClip xpGain;		
	public AudioClip anvilClip;
	public AudioClip specClip;
	public AudioClip collectClip;
	
	/// <summary>
	/// Row widgets for in-game rewards. ShowResultTitle hides the first twelve, OnShowAchievments
	/// reveals them by achievement index, and fixAchievemntScroller destroys rows past the
	/// achievement count.
	/// </summary>
	public UITextureDynamic[] achievmentIcons;	
	public UITextureDynamic[] achievmentGlows;
	public UILabel[] achievmentNames;
	public UILabel[] achievmentValue;
	public UILabel[] achievmentFactor;

	public Action restartButton;
	public Action viewReplayButton;
	public Action rateUsButton;
	public Action nextButton;
	public Action imageButton;	
	public Action fbChallengeButton;
	
	public PRManagerListener PRManagerButton;
	/// <summary>
	/// Static so the static registerResult can read it; set in ShowResultTitle and used by
	/// onRestartClick to block restarting with a rented team.
	/// </summary>
	static bool playingWithRented = false;
	
	bool titleIsShowed = false;
	float showingXpElapsed = 0;
	
	/// <summary>
	/// Name of the player whose results are shown. It is static for registerResult, and set in
	/// ShowResultTitle to the local profile or, if that name is not in the snapshot, to the main
	/// player.
	/// </summary>
	static string viewerId = string.Empty;
	
	/// <summary>
	/// Friend ids picked by FBChallenge; FBChallengeCallBack reuses them to record the sent
	/// requests.
	/// </summary>
	List<string> selectedIds;
	
	/// <summary>
	/// Shown both in the PR notification tab (OnFinish) and in the PR dialog (_onExitClick).
	/// </summary>
	string appointmentMessage = "Congratulations! This will help your reputation.";

	bool showingXp = false;
	/// <summary>
	/// Index of the next reward row to reveal; showNextBonus advances it after each reveal.
	/// </summary>
	int currentAchievment;
	/// <summary>
	/// Parents of destroyed achievement rows, checked again one frame later so any that end up
	/// empty are destroyed too.
	/// </summary>
	List<Transform> groups = new List<Transform>();
	List<LorleMex.Achievement> achievements;
	
	public GameObject towGarageScore;
	public GameObject multiGarageScore;
	/// <summary>
	/// Six ranking rows, filled only when the session does not have exactly two players.
	/// </summary>
	public resultGarageScore[] garageScores;
    /// <summary>
    /// Running cash total shown in totalLabel: reset in fillInfo, increased by race, league and
    /// each achievement's Money times Count, then scaled by the event reward factor in
    /// increaseScore.
    /// </summary>
    public int gainedCash;
    public int gainedGold;
    public int gainedTrophy;
    
	/// <summary>
	/// First phase of the result screen; Show, fillInfo, Update and registerResult all depend on
	/// sessionSnap and viewerId set here.
	/// </summary>
	public void ShowResultTitle() {

		PelriVio.GameSession mySession = GameSessionManager.Current;
		
		GameSessionManager.Current.Paused = true;

		// Stops every AudioSource that is playing, so only the win or lose music started below is
		// heard.
		AudioSource[] allAudio = GameObject.FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
		foreach (AudioSource obj in allAudio)
		{
			if(obj.isPlaying){
				obj.Stop();
			}
		}
		
		sessionSnap = GameSessionManager.Current.Snapshot;
		// Only a live FindMatch game uploads. The packet holds both the snapshot and the session,
		// and _onExitClick later waits on uploadingFindMatch before leaving the scene.
		if (!mySession.IsReplay &&
			mySession.Property.Mode == LorleMex.GameMode.FindMatch){
			WizardManager wizard = (WizardManager)FindObjectOfType(typeof(WizardManager));
			FindMatchUploadData data = new FindMatchUploadData();
			data.sessionSnap = sessionSnap;
			data.replay = GameSessionManager.Current;
			data.Save();
			wizard.UploadFindMatchResult(data);
		}

		MusicManager music = GameObject.FindObjectOfType(typeof(MusicManager)) as MusicManager;

		viewerId = WizardManager.Current.Profile.Name;
		if (sessionSnap.GetPlayer(viewerId) == null){
			viewerId = mySession.MainPlayer.Profile.Name;
		}

		// WinPercentage of 0.5 or more plays win music; anything lower, including the -1 draw
		// value, plays lose music.
		if(music==null){
			Debug.LogError("MusicManager not found");
		}
		else if(sessionSnap.GetPlayer(viewerId).WinPercentage>=0.5){
			music.Play(MusicManager.MusicType.WinMusic);
		}
		else{
			music.Play(MusicManager.MusicType.LoseMusic);
		}

		panel = transform.parent.GetComponent<UIPanel>();
		panel.enabled = true;
		// Activates the object four levels up so the whole result hierarchy becomes visible; the
		// background stays hidden until Show.
		transform.parent.parent.parent.parent.gameObject.SetActive(true);
		bg_image.enabled = false;
		
		if (GameSessionManager.Current!=null){
			// The animation runs at the session's time speed, so a session at speed 2 plays the
			// title twice as fast.
			this.animation["resultPage"].speed = GameSessionManager.Current.GameTimeSpeed;
		}
		this.animation.Play( "resultPage" );
		
		// The -1 check must come first: -1 is below 0.5 and would otherwise fall into the "You
		// Lost" branch.
		if(sessionSnap.GetPlayer(viewerId).WinPercentage==-1){
			victory_bg.File = "end_game/victory/victory_bg";
			victory_label.text = "Draw";
			UILabel BlurLabel = utiles.findChildByName<UILabel>(gameObject,"WinBlur");
            if (BlurLabel)
                BlurLabel.text = "Draw";
		}else if(sessionSnap.GetPlayer(viewerId).WinPercentage>=0.5){
			victory_bg.File = "end_game/victory/victory_bg";
			victory_label.text = "You Won";
			UILabel BlurLabel = utiles.findChildByName<UILabel>(gameObject,"WinBlur");
            if (BlurLabel)
                BlurLabel.text = "You Won";
		} else {
			victory_bg.File = "end_game/victory/lose_bg";
			victory_label.text = "You Lost";
			UILabel BlurLabel = utiles.findChildByName<UILabel>(gameObject,"WinBlur");
            if (BlurLabel)
                BlurLabel.text = "You Lost";
		}
		
		// Hides the first twelve reward rows so OnShowAchievments can reveal them one by one.
		for (int i = 0; i < 12; i++)
			achievmentIcons[i].transform.parent.gameObject.SetActive(false);
		
		PRManagerButton.gameObject.SetActive(false);
		
		playingWithRented = WizardManager.Current.Profile.Garage.PlayingWithRented();
	}
	
	/// <summary>
	/// The titleIsShowed guard makes the stop-and-hide step run once, and skips it if Show already
	/// ran. It also disables the object named MainCamera.
	/// </summary>
	void onShowResultTitleDone(){
		if (!titleIsShowed){
			animation.Stop();
			titleIsShowed = true;
			StartCoroutine("hidePanel");
		}
		multiGarageScore.SetActive(false);
		GameObject camobj = GameObject.Find("MainCamera");
		if (camobj != null && camobj.camera != null) camobj.camera.enabled = false;
	}
	
	/// <summary>
	/// The 0.1s delay lets Show cancel this by name with StopCoroutine before the panel is turned
	/// off.
	/// </summary>
	IEnumerator hidePanel(){
		yield return new WaitForSeconds(0.1f);
		if (panel)		
			panel.enabled = false;
	}

	/// <summary>
	/// Second phase: cancels any pending hidePanel, re-enables the panel and background, sets up
	/// buttons and starts fillInfo.
	/// </summary>
	public void Show() {
		PelriVio.GameSession session = GameSessionManager.Current;

		titleIsShowed = true;
		StopCoroutine("hidePanel");		
		panel.enabled = true;
		bg_image.enabled = true;
		
		// The property snapshot is converted to the newest version and then to a GamePropertyV0
		// with the profile attached, so IsBossGame can be checked.
		LorleMex.GamePropertySnapshotV0 gamePropSnapshotV0 = sessionSnap.Property.ToLastVersion();
		LorleMex.GamePropertyV0 gameProperty = gamePropSnapshotV0.ToGamePropertyV0();
		gameProperty.profile = WizardManager.Current.Profile;
		bool isBossGame = gameProperty.IsBossGame();

		// Restart is hidden for multiplayer clients, event modes, FindMatch and career boss games;
		// everywhere else it is hooked to onRestartClick.
		if ((NetworkSystem.IsMultiplayer() && Network.isClient)
			|| (gamePropSnapshotV0.Mode == LorleMex.GameMode.DailyEvent
				|| gamePropSnapshotV0.Mode == LorleMex.GameMode.Mystery
				|| gamePropSnapshotV0.Mode == LorleMex.GameMode.Sponsor
				|| gamePropSnapshotV0.Mode == LorleMex.GameMode.CalendarEvent
				|| gamePropSnapshotV0.Mode == LorleMex.GameMode.FindMatch
				|| (gamePropSnapshotV0.Mode == LorleMex.GameMode.Career && isBossGame)
			)
		){
			restartButton.gameObject.SetActive (false);
		} else {
			// Handlers are added with +=, so each call to Show adds one more subscription to each
			// button.
			restartButton.OnClicked += onRestartClick;
		}
		
		viewReplayButton.OnClicked += onViewReplayClicked;
		rateUsButton.OnClicked += onRateUsClicked;
		nextButton.OnClicked += onExitClick;
		imageButton.OnClicked += onImageClick;
		
		fbChallengeButton.gameObject.SetActive(true);
		fbChallengeButton.OnClicked += onFbLoginClick;		

		// The challenge button is shown first, then hidden again until the tutorial is finished.
		if (!WizardManager.Current.Profile.TutorialFinished)
			fbChallengeButton.gameObject.SetActive(false);
		
		if (GameSessionManager.Current!=null){
			this.animation["resultPage"].speed = GameSessionManager.Current.GameTimeSpeed;
		}

		this.animation.Play( "resultPage" );
		
		// Same banner logic as ShowResultTitle, except that the -1 case reads "Finished" instead
		// of "Draw".
		if(sessionSnap.GetPlayer(viewerId).WinPercentage==-1){
			victory_bg.File = "end_game/victory/victory_bg";
			victory_label.text = "Finished";
			UILabel BlurLabel = utiles.findChildByName<UILabel>(gameObject,"WinBlur");
            if (BlurLabel)
                BlurLabel.text = "Finished";
		}else if(sessionSnap.GetPlayer(viewerId).WinPercentage>=0.5){
			victory_bg.File = "end_game/victory/victory_bg";
			victory_label.text = "You Won";
			UILabel BlurLabel = utiles.findChildByName<UILabel>(gameObject,"WinBlur");
            if (BlurLabel)
                BlurLabel.text ="You Won";
		} else {
			victory_bg.File = "end_game/victory/lose_bg";
			victory_label.text = "You Lost";
			UILabel BlurLabel = utiles.findChildByName<UILabel>(gameObject,"WinBlur");
            if (BlurLabel)
                BlurLabel.text = "You Lost";
		}
		
		// CompletedTutorial of 1 or 2 hides the enemy widgets; a value of 2 also leaves only the
		// Next button among these three.
		if (WizardManager.Current.Profile.CompletedTutorial > 0 && WizardManager.Current.Profile.CompletedTutorial < 3)
		{
			utiles.enableChildrenByName(transform, false, "EnemyIcon1");
			utiles.enableChildrenByName(transform, false, "EnemyType");
			utiles.enableChildrenByName(transform, false, "EnemyCrew");
			utiles.enableChildrenByName(transform, false, "EnemyScore");
			utiles.enableChildrenByName(transform, false, "EnemyNameLabel");
		}
		
		if (WizardManager.Current.Profile.CompletedTutorial > 1 && WizardManager.Current.Profile.CompletedTutorial < 3)
		{
			viewReplayButton.gameObject.SetActive(false);
			nextButton.gameObject.SetActive(true);
			restartButton.gameObject.SetActive(false);
		}
		
		StartCoroutine(fillInfo());
	}
	
	void Awake()
	{
	}
	
	void Start()
	{
		if (fbChallengeButton == null)
			fbChallengeButton = utiles.findChildByName<Action>(gameObject, "fbChallenge");
	}
	
	
	/// <summary>
	/// Waits until end of frame before filling, then reads the session, the snapshot and viewerId
	/// set by the title phase.
	/// </summary>
	IEnumerator fillInfo() {
		yield return new WaitForEndOfFrame();

		// The XP meter is hidden in event and tutorial modes.
		if (sessionSnap.Property.ToLastVersion().Mode == LorleMex.GameMode.DailyEvent
			|| sessionSnap.Property.ToLastVersion().Mode == LorleMex.GameMode.Mystery
			|| sessionSnap.Property.ToLastVersion().Mode == LorleMex.GameMode.Sponsor
			|| sessionSnap.Property.ToLastVersion().Mode == LorleMex.GameMode.CalendarEvent
			|| sessionSnap.Property.ToLastVersion().Mode == LorleMex.GameMode.Tutorial
		){
			GameObject go= utiles.findChildByName<Transform>(gameObject, "XP_meter").gameObject;
			if(go!=null)
				go.SetActive(false);
		}
		
        // The totals are reset here, so each fillInfo run starts counting from zero.
        gainedCash = 0;
        gainedGold = 0;
        gainedTrophy = 0;
		PelriVio.GameSession session = GameSessionManager.Current;
		LorleMex.GamePropertyV0 property = session.Property;

		if (session==null){
			yield break;
		}
		
		
		// me is the viewer's data, and the run stops if it is missing. opp is the other player's
		// data; when it is null, every opponent widget below is hidden.
		PelriVio.PlayerData me = session.GetPlayerData(viewerId);
		if (me==null){
			yield break;
		}
		PelriVio.PlayerData opp = session.GetPlayerDataNot(viewerId);

		levelLabel.text = me.Profile.GetLevel().ToString();
		
		// Shows current trophies, then the gain in green with a plus sign, or in red otherwise.
		// For example, with 120 trophies, a gain of 15 shows "120+15" and a gain of -8 shows
		// "120-8"; a gain of 0 shows a red "0".
		if (sessionSnap.Property.ToLastVersion().Mode == LorleMex.GameMode.FindMatch){
			int gain = sessionSnap.GetTrophyGain(viewerId);
			if (gain > 0){
				trophyGain.text = "[ffffff]" + me.Profile.Trophy + "[00ff00]" + "+" +  gain.ToString();
			} else{
				trophyGain.text = "[ffffff]" + me.Profile.Trophy + "[ff0000]" +  gain.ToString();
			}
			
			UITextureDynamic drift_icon = utiles.findChildByName<UITextureDynamic>(trophyGain.transform.parent, "drift_icon1");
		}
		else{
			trophyGain.transform.parent.gameObject.SetActive(false);
		}

		// Photo and league come from session.MainPlayer, while the name comes from me, the
		// viewer's data.
		session.MainPlayer.Profile.SetPhotoTo(myPhoto);
		myLeague.File = session.MainPlayer.Profile.GetLeauge().Icon;
		myName.text = me.Profile.NickName;
				
		if (opp!=null){
			opp.Profile.SetPhotoTo(oppPhoto);
			// The opponent's league is derived from their trophy count and last attack time
			// through GameRules.
			oppLeague.File = GameRules.GetLeauge((int)opp.Profile.Trophy, opp.Profile.LastAttackAt).Icon;
			oppName.text = opp.Profile.NickName;
		} else {
			oppPhoto.gameObject.SetActive(false);
			oppName.gameObject.SetActive(false);
		}
		

		// Three car slots per side; a slot past the player's car count is hidden. For example,
		// with two cars, slot 2 is switched off.
		for (int i = 0; i < 3; i++){
			if (me.CarsData.Count <= i){
				myCars[i].SetActive(false);
				myDrivers[i].gameObject.SetActive(false);
				myConeCollect[i].gameObject.SetActive(false);
				myConeIcon[i].gameObject.SetActive(false);
			} else {
				me.CarsData[i].car.SetCarImageTo(utiles.findChildByName<Renderer>(myCars[i], "carmesh"));
				if (me.CarsData[i].driver != null){
					myDrivers[i].File = me.CarsData[i].driver.GetIcon();
				} else {
					Debug.LogError("No Driver Found");
				}
				myConeCollect[i].text = me.CarsData[i].ConeCollected.Count.ToString();
			}
		
			if (opp!=null){
				if (opp.CarsData.Count <= i){
					oppCars[i].SetActive(false);
					oppDrivers[i].gameObject.SetActive(false);
					oppConeCollect[i].gameObject.SetActive(false);
					oppConeIcon[i].gameObject.SetActive(false);
				} else {
					opp.CarsData[i].car.SetCarImageTo(utiles.findChildByName<Renderer>(oppCars[i], "carmesh"));
					if (opp.CarsData[i].driver != null)
					{
						oppDrivers[i].File = opp.CarsData[i].driver.GetIcon();
					} else {
						Debug.LogError("driver is null for opp " +  opp.Profile.NickName);
					}
					oppConeCollect[i].text = opp.CarsData[i].ConeCollected.Count.ToString();
				}
			} else {
				oppCars[i].SetActive(false);
				oppDrivers[i].gameObject.SetActive(false);
				oppConeCollect[i].gameObject.SetActive(false);
				oppConeIcon[i].gameObject.SetActive(false);
			}
			
		}
		
		// Any session without exactly two players gets the garage ranking: up to six rows from
		// GetGarageBasedRanking, with unused rows hidden through their parent.
		if (session.Players.Count != 2){
			towGarageScore.SetActive(false);
			if (garageScores == null || garageScores.Length == 0){
				Debug.LogError("garageScores is empty ");
			} else {
				List<LorleMex.PlayerDataSnapshot> sorted = sessionSnap.GetGarageBasedRanking();
				
				for (int i = 0; i < 6; i++){
	         		if (sorted.Count <= i){
						garageScores[i].name.transform.parent.gameObject.SetActive(false);
	         		} else {
	         			garageScores[i].name.text = sorted[i].Profile.NickName;
	         			garageScores[i].score.text = sorted[i].ConeCollected.Length.ToString();
						garageScores[i].time.text = sorted[i].Profile.Name;
	         		}
				}
			}
		}

		//Race----------------------------

		int raceMoney = sessionSnap.GetOnlyRaceMoneyGain(me.Profile.Name);
		
		// count is the bonus row cursor: race money always goes in row 0, and row 1 is League in
		// FindMatch or hidden otherwise.
		int count = 0;
		bonusLabel[count].text = "Race";
		bonusReward[count++].text = raceMoney.ToString();
        gainedCash += raceMoney;
		
		//League..................
	
		if (property.Mode == LorleMex.GameMode.FindMatch){
			bonusLabel[count].text = "League";
			int bonusLeage = 0;
			// League money is added only when the viewer's WinPercentage is 0.5 or more; otherwise
			// the row shows 0.
			if(sessionSnap.GetPlayer(me.Profile.Name).WinPercentage>=0.5)
				bonusLeage = sessionSnap.GetOnlyLeageMoneyGain(me.Profile.Name);
			
			bonusReward[count++].text = bonusLeage.ToString();
            gainedCash += bonusLeage;
		} else {
			bonusIcon[count].gameObject.SetActive(false);
			bonusLabel[count].gameObject.SetActive(false);
			bonusReward[count].gameObject.SetActive(false);
		}
		
		totalLabel.text = (gainedCash).ToString();
		
		// Elimination games hide both cone total labels, since cone counts are not shown for that
		// logic.
		if(property.Logic==LorleMex.GameLogic.Elimination){
			myTotalConesLabel.gameObject.SetActive(false);
			_myTotalConesLabel.gameObject.SetActive(false);
		}else{
			myTotalConesLabel.text = me.ConeCollected.Count.ToString();
		}
		
		if (opp!=null){
			if(property.Logic==LorleMex.GameLogic.Elimination){
				oppTotalConesLabel.gameObject.SetActive(false);
				_oppTotalConesLabel.gameObject.SetActive(false);
			}else{
				oppTotalConesLabel.text = opp.ConeCollected.Count.ToString();
			}
		} else {
			oppTotalConesLabel.text = string.Empty;
		}
		
		// Removes the exit-battle message held by the root InGameGui, if there is one.
		GameObject exit = transform.root.GetComponent<InGameGui>().exitbattleMessage;
		if (exit)
			Destroy(exit);
	}
	
	/// <summary>
	/// Drives the XP bar animation. It also turns itself off if ShowResultTitle has not set
	/// sessionSnap yet.
	/// </summary>
	void Update() {
		if (sessionSnap == null) {
			Debug.LogError("session is not found");
			enabled = false;
			return;
		}
		PelriVio.GameSession session = GameSessionManager.Current;

		if (showingXp){
			// This local shadows the static field with the same value.
			string viewerId = result_gui.viewerId;
			// Elapsed time is scaled by GameTimeSpeed and the animation ends once it passes 1. The
			// bar moves to elapsed × BonusPercentage and the label shows floor(elapsed × race XP)
			// plus the achievement XP. For example, with BonusPercentage 0.8, race XP 200 and
			// achievement XP 30, at 0.5 the bar is at 0.4 and the label reads "100 + 30".
			this.showingXpElapsed += Time.deltaTime*session.GameTimeSpeed;
			float gainXPPercentage = (float)(sessionSnap.GetPlayer(viewerId).BonusPercentage);
			double xpGainValue = sessionSnap.GetOnlyRaceXPGain(viewerId);
			double xpGainValueAchievemnt = sessionSnap.GetXPGainAchievementOnly(viewerId);
			if (sessionSnap.Property.Mode != LorleMex.GameMode.Tutorial){
				xpSlider.sliderValue = showingXpElapsed * gainXPPercentage;
				xpLabel.text = ((int)(showingXpElapsed*xpGainValue)).ToString() + " + " + xpGainValueAchievemnt;
			}
			else{
				xpSlider.sliderValue = 0;
				xpLabel.text = "0";
			}
			
			// After one scaled second, the bar and label snap to their final values, so
			// overshooting elapsed never shows a value above the full gain.
			if (showingXpElapsed > 1f){
				showingXp = false;
				if (sessionSnap.Property.Mode != LorleMex.GameMode.Tutorial){
					xpSlider.sliderValue = gainXPPercentage;
					xpLabel.text = ((int)(xpGainValue)).ToString() + " + " + xpGainValueAchievemnt;
				}
			}
		}
	}
	
	/// <summary>
	/// Blocks a restart when the team is rented or fuel is below the game's FuelConsumption; both
	/// dialogs route OK to onExitClick. Otherwise it clears the profile's ReplaySession, then sends
	/// a restart RPC in multiplayer or reloads the current level.
	/// </summary>
	void onRestartClick(Action self, object data) {
		LorleMex.ProfileV0 profile = WizardManager.Current.Profile;
		
		if (playingWithRented){
			GuiManager.ShowOKMessage2("OOPS", "Rented team is only for one event. Please go back to garage and select a different team.", "OK", new Action.OnClickedHandler(onExitClick), "Generic/dialogues/dialouge_03", "OKmessageButton");
			return;
		} else if(WizardManager.Current.Profile.Fuel<GameSessionManager.Current.Property.FuelConsumption){
			GuiManager.ShowOKMessage2("No Fuel", "You don't have enough fuel, please go to garage and fill your tank", "OK", new Action.OnClickedHandler(onExitClick), "Generic/dialogues/dialouge_03", "OKmessageButton");
			return;
		}
        
        profile.ReplaySession = null;

		if (NetworkSystem.IsMultiplayer() && GameSessionManager.Current.Logic!=null){
			GameSessionManager.Current.Logic.sendRestartGameRPC();
		} else {
			LoadingGui.Load(Application.loadedLevelName);
		}
	}
	
	/// <summary>
	/// Closes the dialog that owns the clicked button by destroying its root object.
	/// </summary>
	void Wait(Action self, object data){
		Destroy(self.transform.root.gameObject);
	}
	
	/// <summary>
	/// Refill cost in gems is MaxFuel - Fuel, truncated to an int, and the gems must be strictly
	/// greater than that. For example, MaxFuel 10 and Fuel 7 cost 3, and exactly 3 gems leads to
	/// the "Not Enough Gold" dialog. The calling dialog is destroyed on both paths.
	/// </summary>
	void DeliverNow(Action self, object data) {
		LorleMex.ProfileV0 profile = WizardManager.Current.Profile;
		int GemsToHeal = (int)(profile.MaxFuel - profile.Fuel);
        if (profile.Gems > GemsToHeal)
        {
            WizardManager.Current.HealFuel(GemsToHeal, DateTime.UtcNow, GemsToHeal, "Heal Fuel Amount  : ");
            Destroy(self.transform.root.gameObject);

        }
        else
        {
            GuiManager.ShowMessageTwoButtons2("Not Enough Gold", "You don't have enough gold to deliver this upgrade.\nWould you like to buy some?", "Cancel", "Shop", cancel, shop, "Generic/dialogues/pr_manager");
            Destroy(self.transform.root.gameObject);
            
        }
	}
	
	/// <summary>
	/// Closes the dialog immediately, with allowDestroyingAssets set to true.
	/// </summary>
	void cancel(Action self, object data) {
		DestroyImmediate(self.transform.root.gameObject, true);
	}
	
	/// <summary>
	/// Closes the dialog first, then opens the shop through MainGui.
	/// </summary>
	void shop(Action self, object data){
		DestroyImmediate(self.transform.root.gameObject, true);
		TelvabexGUI.MainGui.OnShopButton(null, null);
	}
	
	void WatchVideo(Action self, object data) {
		AdManager.ShowVideoAd(LorleMex.V0_WatchVideoReward.VideoRewardType.None);
		Destroy(self.transform.root.gameObject);
	}
	
	/// <summary>
	/// Forwards the click to the camera button of the first FBUploadImage found; does nothing if
	/// there is none.
	/// </summary>
	void onImageClick(Action self, object data){
		FBUploadImage fbuploadimage = (FBUploadImage)FindObjectOfType(typeof(FBUploadImage)) as FBUploadImage;
		if (fbuploadimage!=null){
			fbuploadimage.CameraButton.OnClick();
		}
	}
	
	/// <summary>
	/// Logged-in users go straight to FBChallenge; everyone else gets a login prompt that routes to
	/// LoginNow or CancelLogin.
	/// </summary>
	void onFbLoginClick(Action self, object data){

		if(!FB.IsLoggedIn){
			GuiManager.ShowMessageTwoButtons2("Login", "Login with your facebook account and earn extra rewards!", "Not now", "Sure!", CancelLogin, LoginNow, "Generic/dialogues/pr_manager");
		} else {
			FBChallenge();
		}

	}
	
	/// <summary>
	/// Subscribes before calling LogIn so the status change reaches OnFBLogInChanged, which also
	/// removes the "Loading..." message shown here.
	/// </summary>
	void LoginNow(Action self, object data){
		Destroy(self.transform.root.gameObject);
		WizardManager.Current.Profile.OnFacebookLogInStatusChanged += OnFBLogInChanged;
		FacebookManager.Instance.LogIn();
		GuiManager.ShowMessage(gameObject, "Loading...");
	}
	
	void CancelLogin(Action self, object data){
		Destroy(self.transform.root.gameObject);
		GuiManager.DestroyMessage();
	}
	
	/// <summary>
	/// Unsubscribes first, so each login attempt triggers at most one challenge.
	/// </summary>
	public void OnFBLogInChanged(){
		GuiManager.DestroyMessage();
		WizardManager.Current.Profile.OnFacebookLogInStatusChanged -= OnFBLogInChanged;
		
		if (FB.IsLoggedIn)
		{
			FBChallenge();
		} else {
			Debug.Log("	Result page challenge : Login Failed! "	);
		}
	}
	
	/// <summary>
	/// Up to 50 friends receive the challenge. Larger lists are sampled at random, and each picked
	/// id is removed from the pool so it cannot be chosen twice.
	/// </summary>
	void FBChallenge() {
		selectedIds = new List<string>();
		List<string> allIds = new List<string>();

		serverUtiles.AddRange<string>(allIds, ProfileUtility.GetIds(WizardManager.Current.Profile.FacebookFriends));
		if (allIds.Count > 50){ 
			for (int i = 0; i < 50; i++){
				int index = UnityEngine.Random.Range(0, allIds.Count - 1);
				string id = allIds[index];
				selectedIds.Add(id);
				allIds.RemoveAt(index);
			}
		}else{
			serverUtiles.AddRange<string>(selectedIds, allIds);
		}
		
		
		string message = "I've just played " + Config.AppName + ". I bet you can't beat me. I dare you to accept my challenge.";
		// Sends the app request with selectedIds, a limit of 100 and the "Challenge" title;
		// FBChallengeCallBack handles the result.
		FB.AppRequest(message, selectedIds.ToArray(), null, null, 100, string.Empty, "Challenge", FBChallengeCallBack);		
	}

	/// <summary>
	/// Response text containing an error_code or a cancelled flag does nothing; any other response
	/// shows a confirmation and records the request for selectedIds.
	/// </summary>
	public void FBChallengeCallBack (FBResult response){
		if (response.Text.ToLower().Contains("error_code")){
			
		}
		else if (response.Text.ToLower().Contains("{\"cancelled\":true}")){
			
		} else {
			GuiManager.ShowOKMessage(gameObject, "Sent", "Generic/dialogues/pr_manager", "Your request has been sent!", "Ok", string.Empty, string.Empty, string.Empty);
			WizardExtender.RequestFriends(WizardManager.Current, FB.UserId, selectedIds.ToArray(), 2, "Challenge a Friend");
		}
	}

	/// <summary>
	/// Disables the clicked button's collider so repeated taps cannot start the exit coroutine
	/// twice.
	/// </summary>
	void onExitClick(Action self, object data) {
        self.collider.enabled = false;
        StartCoroutine(_onExitClick());
	}
    /// <summary>
    /// In FindMatch it first polls the upload flag every 0.5s behind an "Uploading ..." popup. Then
    /// a win with an appointment opens the PR dialog, multiplayer disconnects, and everything else
    /// loads a scene.
    /// </summary>
    IEnumerator _onExitClick()
    {
        LorleMex.ProfileV0 profile = WizardManager.Current.Profile;
        PelriVio.GameSession session = GameSessionManager.Current;
        LorleMex.GameSessionSnapshot sessionSnap = session.Snapshot;
        GameObject inst = null;
        while(session.Property.Mode == LorleMex.GameMode.FindMatch
            &&  WizardManager.Instance.uploadingFindMatch == true)
        {
            if (inst == null)
            {
                GameObject PopupMessage = (GameObject)Resources.Load("PopupMessage", typeof(GameObject));
                inst = (GameObject)GameObject.Instantiate(PopupMessage);
                ProgressGui progress = inst.GetComponent<ProgressGui>();
                progress.message.TextKey = "Uploading ...";
            }
            yield return new WaitForSeconds(0.5f);
        }
        if (inst != null)
        {
            DestroyImmediate(inst);
        }
        
        if (sessionSnap.GetPlayer(viewerId).WinPercentage >= 0.5 && profile.HasAppointment())
        {
            transform.root.GetComponent<InGameGui>().prGui.gameObject.SetActive(true);
            transform.root.GetComponent<InGameGui>().prGui.Show(appointmentMessage);
            transform.parent.parent.parent.parent.gameObject.SetActive(false);
        }
        else if (NetworkSystem.IsMultiplayer())
        {
            Network.Disconnect();
        }
        else
        {
            if (sessionSnap.Property.Mode == LorleMex.GameMode.Career)
            {
                LorleMex.GamePropertyV0 lcg = profile.LocalCurrentGame;
                // A career game with BonusPercentage above 0.30 and a final boss game goes to
                // CareerEnd; every other case loads the garage.
                if (sessionSnap.GetPlayer(viewerId).BonusPercentage > 0.30 && lcg.IsFinalBossGame())
                    LoadingGui.Load("CareerEnd");
                else 
                    LoadingGui.Load(LoadingGui.Type.GarageLoading);
            }
            else
                LoadingGui.Load(LoadingGui.Type.GarageLoading);
        }
	}
	
	/// <summary>
	/// Both recording choices set IsRecording on the replay session stored by onViewReplayClicked,
	/// then load that session's scene.
	/// </summary>
	void DisableRecording(Action self, object data)
	{
		PelriVio.GameSession session = ((PelriVio.GameSession)WizardManager.Current.Profile.ReplaySession);
		session.IsRecording = false;
		LoadingGui.Load(session.Property.Scene);
	}
	
	void EnableRecording(Action self, object data)
	{
		PelriVio.GameSession session =  ((PelriVio.GameSession)WizardManager.Current.Profile.ReplaySession);
		session.IsRecording = true;
		LoadingGui.Load(session.Property.Scene);
	}
	
	/// <summary>
	/// Built by CalculateReplaySession during OnFinish; until then the replay button only shows an
	/// error.
	/// </summary>
	PelriVio.GameSession replaySession;
	byte[] sessionBytes;
	void onViewReplayClicked(Action self, object data) {
		if (replaySession == null){
			Debug.LogError("replay is null");
			GuiManager._ShowMessage("replay is null", 5, Color.red);
			return;
		}
		// The replay is stored on the profile before the prompt, because both dialog answers load
		// it from there.
		WizardManager.Current.Profile.ReplaySession = replaySession;
		GuiManager.ShowMessageTwoButtons2("Record", "Do you want to record this replay?\nNote : You can always do recording manually", "Not now", "Sure", DisableRecording, EnableRecording, "Generic/dialogues/pr_manager");	
	}
	
	/// <summary>
	/// Grants the RateUs social reward, then opens the Android review prompt.
	/// </summary>
	void onRateUsClicked(Action self, object data) {
		Debug.Log("Already reviewed : " + (WizardManager.Current.Profile.RateUs ? "true" : "false"));
		WizardManager.Current.SocialReward(LorleMex.V0_SocialReward.SocialRewardTypes.RateUs, DateTime.UtcNow);
        EtceteraAndroid.askForReviewNow("Rate Us!", Config.RateUsText, false);
	}
	
	/// <summary>
	/// Turns on the XP bar animation in Update and plays the XP sound.
	/// </summary>
	void onShowXPGain(){
		showingXp = true;
		Manager.PlayOneShotSound(xpGain);
	}
	
	void PlayWindSound(){
		Manager.PlayOneShotSound(windClip);
	}
	
	void PlayResultSound(){
		Manager.PlayOneShotSound(anvilClip);
	}
	
	void PlaySpecSound(){
		Manager.PlayOneShotSound(specClip);
	}
	
	/// <summary>
	/// Only the first bonus step shows the cash total; the later steps clear the label while
	/// playing the same wind sound.
	/// </summary>
	void ShowBonus1(){
		PlayWindSound();
		totalLabel.text = gainedCash.ToString();
	}
	
	void ShowBonus2(){
		PlayWindSound();
		totalLabel.text = string.Empty;
	}
	
	void ShowBonus3(){
		PlayWindSound();
		totalLabel.text = string.Empty;
	}
	void ShowBonus4(){
		PlayWindSound();
		totalLabel.text = string.Empty;
		
	}
	void ShowBonus5(){
		PlayWindSound();
		totalLabel.text = string.Empty;
		
	}
	void ShowBonus6(){
		PlayWindSound();
		totalLabel.text = string.Empty;
	}
	
	void ShowBonus7(){
		PlayWindSound();
		totalLabel.text = string.Empty;
		
	}
	
	void ShowBonus8(){
		PlayWindSound();
		totalLabel.text = string.Empty;
	}
	
	/// <summary>
	/// Reveals one reward row per call and chains itself through showNextBonus. Once the index
	/// reaches the reward count, it stops the grid scrolling, shows the garage score outside
	/// two-player games, and calls OnFinish, which therefore runs even when there are no rewards.
	/// </summary>
	void OnShowAchievments()
	{		
		PelriVio.GameSession session = GameSessionManager.Current;
		
		if (session == null)
			return;

		achievements = sessionSnap.GetPlayer(viewerId).GetInGameRewards();
		if (currentAchievment >= achievements.Count){
        	GameObject achievementsPapa =  achievmentIcons[0].transform.parent.parent.parent.gameObject;
			achievementsPapa.GetComponent<UIDragCamera>().draggableCamera.GetComponent<UIGridSelected>().doScroll = false;
			if(session.Players.Count!=2)
				towGarageScore.SetActive(true);
			
			OnFinish();
			return;
		}
		
		int index = currentAchievment;
		GameObject papa =  achievmentIcons[index].transform.parent.parent.parent.gameObject;
		GameObject father =  achievmentIcons[index].transform.parent.gameObject;
		father.SetActive(true);
		UIDragCamera dragPapa = papa.GetComponent<UIDragCamera>();
		
		// The last row passes null to ForceSelected; earlier rows pass their own group object.
		if (currentAchievment == (achievements.Count-1))
			dragPapa.draggableCamera.GetComponent<UIGridSelected>().ForceSelected(null);
		else
			dragPapa.draggableCamera.GetComponent<UIGridSelected>().ForceSelected(papa);
		
		// With four or fewer rewards, dragging the list is disabled.
		if (achievements.Count <= 4){
			dragPapa.enabled = false;
		}
		
		achievmentNames[index].text = achievements[index].InGameDesc;
		achievmentValue[index].text = achievements[index].Money.ToString();
		achievmentFactor[index].text = achievements[index].Count.ToString();
		
		achievmentIcons[index].transform.parent.animation.Stop();
		achievmentIcons[index].transform.parent.animation.Play("ResultAchievements");
		
		achievmentIcons[index].File = achievements[index].image;
		// Both factors are truncated to int before multiplying; for example, Money 25 and Count 3
		// add 75 to the total.
		gainedCash += ((int)achievements[index].Money) * ((int)achievements[index].Count);
		totalLabel.text = gainedCash.ToString();
		Manager.PlayOneShotSound(collectClip);
		
		// Only checks that the profile knows this achievement key, logging an error if it does
		// not.
		LorleMex.Achievement realAchiev = WizardManager.Current.Profile.GetAchievement(achievements[index].Key);
		if (realAchiev == null){
			Debug.LogError("Can not find achievement " + achievements[index].Key);
		} else {
		}
		StartCoroutine(showNextBonus());
	}
	
	/// <summary>
	/// The delay is divided by GameTimeSpeed, so at speed 2 each row appears 0.1s after the
	/// previous one.
	/// </summary>
	IEnumerator showNextBonus(){
		PelriVio.GameSession session = GameSessionManager.Current;
		yield return new WaitForSeconds(0.2f / session.GameTimeSpeed);
		currentAchievment ++;
		OnShowAchievments();		
	}
	
	/// <summary>
	/// Builds the replay copy first so the replay button works. Ads run inside a try so an ad
	/// failure cannot skip appointment handling, registerResult or the button slide-up.
	/// </summary>
	void OnFinish() {
		CalculateReplaySession();
		LorleMex.ProfileV0 profile = WizardManager.Current.Profile;
		PelriVio.GameSession session = GameSessionManager.Current;
		LorleMex.GameSessionSnapshot sessionSnap = session.Snapshot;
				
		try{
			if(session.IsReplay){
				AdManager.ShowAfterWatchingReplayAds();
			}
			// A win in a boss game at an odd career garage index asks for a rating instead of
			// showing win ads; a draw (-1) shows no result ad.
			if(sessionSnap.GetPlayer(viewerId).WinPercentage >= 0.5)
			{
				int garageIndex = session.Property.GetCareerIndexOfGarage();
				if(garageIndex % 2 != 0 && session.Property.IsBossGame())
				{
					SettingsUI.RateNow();
					Debug.Log("ask for rate, after Every 2nd career garage boss win");
				}
				else
					AdManager.ShowResultScreenAdsForWinning();
			}
			else if(sessionSnap.GetPlayer(viewerId).WinPercentage != -1){
				AdManager.ShowResultScreenAdsForFailure();
			}
		} catch (Exception e){
			Debug.LogError("Exception in AdManager");
			Debug.LogException(e);
		}
		
		// With an appointment, it is marked played. On a win, the PR button and event feed are set
		// up and increaseScore calls registerResult; on a loss, registerResult is called directly.
		// Without an appointment, registerResult is called directly.
		if (profile.HasAppointment()) {
			string eventKey = Enum.GetName(typeof(LorleMex.ProfileV0.AppointmentsType), profile.CurrentAppointment.Type);
			if (!string.IsNullOrEmpty(eventKey)) {
				ProfileV0.Appointment appointment = profile.GetScheduledAppointment(eventKey);
				appointment.Played = true;
				WizardManager.Current.UpdateAppointment(appointment.Type, appointment.Denied, appointment.Played);
				if (sessionSnap.GetPlayer(viewerId).WinPercentage >= 0.5) {
					PRManagerButton.gameObject.SetActive(true);
					utiles.findChildByName<PRNotification>(PRManagerButton, "NotifTab").Text.TextKey = appointmentMessage;
					LorleMex.ProfileV0.CalendarEvent _event = profile.AllCalendarEvents[eventKey];
					string eventTitle = _event.Action;
					string eventMessage = "You have accomplished the deal";
					string eventImage = string.Empty;
					// Default feed values used for calendar appointments other than the two
					// sponsor/mystery types checked below.
					int eventWins = (int)AchievementType.SponsorWins;
					
					if ( appointment.Type == ProfileV0.AppointmentsType.AppointmentEvent35 ) {
						eventTitle = "Sponsor Event";
						eventMessage = profile.GetMyFacebookName() + " just finished sponsored matches. Sponsor events pay you good. Here's 1 FREE fuel to play sponsor event.";
						eventImage = Config.SponsorFBImage;
						eventWins = (int)AchievementType.SponsorWins;
						NotificationManager.CancelNotification(NotificationManager.NotificationType.SponsoredEvent, null);
					} else if ( appointment.Type == ProfileV0.AppointmentsType.AppointmentEvent40 ) {
						eventTitle = "Mystery Event";
						eventMessage = profile.GetMyFacebookName() + " just finished mystery matches. Mystery events are the most elite matches,with only high-end cars. Here's 1 FREE fuel to play mystery event";
						eventImage = Config.MysteryFBImage;
						eventWins = (int)AchievementType.MysteryWins;
						NotificationManager.CancelNotification(NotificationManager.NotificationType.MysteryDriver, null);
					} else {
						eventTitle = "Calendar Event";
					}
					
					StartCoroutine(increaseScore(_event));
					if ( appointment.Type == ProfileV0.AppointmentsType.AppointmentEvent35 ||
						appointment.Type == ProfileV0.AppointmentsType.AppointmentEvent40 ) {
						string link = GoogleURLShortener.GetShortener(Config.FBGameUrl);
						Debug.Log("Feed for result_gui");
						if (FB.IsLoggedIn)
							FB.Feed(FB.UserId, link,
					            Config.AppName, eventTitle, eventMessage, GoogleURLShortener.GetShortener(eventImage), string.Empty, string.Empty, string.Empty, string.Empty, null, null);						
					}
					
					PRManagerButton.PRManagerNotification(false);
				} else {
					registerResult();
				}
			}
		} else {
			registerResult();
		}

		// A failure while stopping recording is swallowed so the steps after it still run.
		try{
			FBUploadImage.StopRecording();
		}
		catch{
		}

		// Cleared only after the branch above has read its Type.
		profile.CurrentAppointment = null;
		BottomButtons.Play("ButtonSlideUp");
		
		StartCoroutine(fixAchievemntScroller());
	}
	
	/// <summary>
	/// Removes the row panels for unused reward slots; for example, with 5 rewards and 12 icons,
	/// slots 5 to 11 go. Destroy takes effect at end of frame, so the empty-group check waits a
	/// frame before reading childCount.
	/// </summary>
	IEnumerator fixAchievemntScroller(){
		for (int i = achievements.Count; i < achievmentIcons.Length; i++) {
			GameObject panel = achievmentIcons[i].transform.parent.parent.gameObject;
			Destroy(panel);
			Transform group = achievmentIcons[i].transform.parent.parent.parent;
			if (groups.Contains(group) == false)
				groups.Add(group);
		}

		yield return new WaitForEndOfFrame();

		for (int i = 0; i < groups.Count; i++) {
			if (groups[i].childCount == 0)
				Destroy(groups[i].gameObject);
		}
		
	}

	/// <summary>
	/// On a win, cash and gold are multiplied by the event's GP reward factors (for example, 300
	/// cash with factor 2 becomes 600). registerResult runs whether or not the viewer won.
	/// </summary>
	IEnumerator increaseScore(ProfileV0.CalendarEvent MyEvent)
	{
		if (MyEvent == null) {
			Debug.LogError("CalendarEvent is null");
			yield break;
		}
		
		PelriVio.GameSession session = GameSessionManager.Current;
		LorleMex.GameSessionSnapshot sessionSnap = session.Snapshot;
		
		if(sessionSnap.GetPlayer(viewerId).WinPercentage >= 0.5) {
            if (MyEvent.GP != null)
            {
                gainedCash *= MyEvent.GP.RewardCashFactor;
                gainedGold *= MyEvent.GP.RewardGoldFactor;
            }
			totalLabel.text = (gainedCash).ToString();
		}

		registerResult();
		yield break;
	}

	/// <summary>
	/// Serializes the profile's ReplaySession if there is one, otherwise the current session, and
	/// deserializes the bytes into a fresh GameSession for the replay button. Any exception is
	/// logged and the steps already done stay in place.
	/// </summary>
	void CalculateReplaySession(){
		try{
			PelriVio.GameSession session = GameSessionManager.Current;
			LorleMex.ProfileV0 profile = WizardManager.Current.Profile;
			
			InGameLog inGameLog = FindObjectOfType(typeof(InGameLog)) as InGameLog;
			if (inGameLog != null){
			}
			
			float start = Time.realtimeSinceStartup;
			replaySession = (PelriVio.GameSession)WizardManager.Current.Profile.ReplaySession;
			sessionBytes = null;
			if (replaySession != null){
				sessionBytes = replaySession.SerializeToBytes();
			} else {
				sessionBytes = session.SerializeToBytes();
			}
			
			// Size is logged in whole kilobytes through integer division, along with the
			// serialization time.
			Debug.Log("size of replay is : " + (sessionBytes.Length/1024) + " kb , created in " + (Time.realtimeSinceStartup-start) + " second ");
			
			using(System.IO.MemoryStream stream = new System.IO.MemoryStream(sessionBytes))
			{
				replaySession = TelvabexSerializer.deserialize<PelriVio.GameSession>(stream);
			}
					
		}catch(Exception e){
			Debug.LogException(e);
		}
	}
    
	/// <summary>
	/// Static so it can be called from both OnFinish and increaseScore; it does nothing for
	/// replays. It reads the static viewerId and playingWithRented set in ShowResultTitle.
	/// </summary>
	public static void registerResult() {
		PelriVio.GameSession session = GameSessionManager.Current;
		LorleMex.GameSessionSnapshot sessionSnap = session.Snapshot;
		LorleMex.GamePropertyV0 sessionProperty = session.Property;
		LorleMex.ProfileV0 profile = WizardManager.Current.Profile;
		
		if (! session.IsReplay) {
			
			try{
				//Lose Message
                string key;
				if (sessionProperty.Mode == LorleMex.GameMode.Career
                    && sessionProperty.Mode == LorleMex.GameMode.Career
                    && sessionSnap.GetPlayer(viewerId).BonusPercentage < 0.30f && (!playingWithRented) &&
                    profile.TutorialFinished && !session.CanceledByUser
                    && !profile.LocalCurrentGame.IsRestricted(out key)
				    ) {
					WizardManager.Current.Profile.ShowLoseMessage(session);
				}

				// A boss win is the last game of a garage, with Performance under 30 and
				// BonusPercentage above 0.30. A garage that is not the hood's last posts a garage
				// feed; the last garage posts a hood feed.
				if (sessionProperty.Mode == LorleMex.GameMode.Career
					&& sessionProperty.Garage != profile.Areas[sessionProperty.Hood].Garages.Count - 1
					&& sessionProperty.Game == profile.Areas[sessionProperty.Hood].Garages[sessionProperty.Garage].Games.Count - 1
					&& sessionProperty.Performance < 30
					&& sessionSnap.GetPlayer(viewerId).BonusPercentage > 0.30f) {
						//Garage Win Message
						string eventMessage = profile.GetMyFacebookName() + " just defeated " + profile.Areas[sessionProperty.Hood].Garages[sessionProperty.Garage].Name + " in a boss match!! And to celebrate the victory, " +
							profile.GetMyFacebookName() + " is sharing 1 FREE fuel.";
						string eventUrl = Config.FBGameUrl;
						// Image names use a one-based hood number, so Hood 1 gives "hood02.png".
						string eventImage = Config.DefeatedGarageBossFBImage + "hood0" + (sessionProperty.Hood + 1).ToString() + ".png";
						Debug.Log("Feed for garage win");
						if(FB.IsLoggedIn)
			                FB.Feed(FB.UserId, GoogleURLShortener.GetShortener(eventUrl),
			                    Config.AppName, profile.Areas[sessionProperty.Hood].Garages[sessionProperty.Garage].Name, 
				                eventMessage, GoogleURLShortener.GetShortener(eventImage), string.Empty, string.Empty, string.Empty, string.Empty, null, null);

				}else if (sessionProperty.Mode == LorleMex.GameMode.Career
					&& sessionProperty.Garage == profile.Areas[sessionProperty.Hood].Garages.Count - 1
					&& sessionProperty.Game == profile.Areas[sessionProperty.Hood].Garages[sessionProperty.Garage].Games.Count - 1
					&& sessionProperty.Performance < 30
					&& sessionSnap.GetPlayer(viewerId).BonusPercentage > 0.30f) {
						//Hood Win Message
						string eventTitle = profile.Areas[sessionProperty.Hood].Name;
						string eventCarName = profile.MarketPlace.GetItem(sessionProperty.CareerAI[0].Car).Name;
						string eventMessage = profile.GetMyFacebookName() + " just defeated " + eventTitle + " in a boss match!! As a result got a boss car," + 
							eventCarName + "!! And to celebrate the victory," +
							profile.GetMyFacebookName() + " is sharing 1 FREE fuel.";
						string eventUrl = Config.FBGameUrl;
						string eventImage = Config.DefeatedHoodBossFBImage + "hood0" + (sessionProperty.Hood + 1).ToString() + ".png";
						Debug.Log("Feed for hood win");
						if(FB.IsLoggedIn)
			                FB.Feed(FB.UserId, GoogleURLShortener.GetShortener(eventUrl),
			                    Config.AppName, eventTitle, 
				                eventMessage, GoogleURLShortener.GetShortener(eventImage), string.Empty, string.Empty, string.Empty, string.Empty, null, null);
				}
					
			}
			catch (Exception e){
				// Failures in the lose-message and feed section are only logged, so result
				// registration below still runs.
				Debug.LogError(e.Message+e.StackTrace);
			}
			
			// oldLevel is compared with the level after recording, to decide whether a level-up
			// message is due.
			int oldLevel = profile.Level;
			int currentLevel = oldLevel;
			bool showMessage = false;
			if (sessionProperty.Mode == LorleMex.GameMode.Career
				|| sessionProperty.Mode == LorleMex.GameMode.DailyEvent
				|| sessionProperty.Mode == LorleMex.GameMode.Sponsor
				|| sessionProperty.Mode == LorleMex.GameMode.Mystery
				|| sessionProperty.Mode == LorleMex.GameMode.CalendarEvent
				|| sessionProperty.Mode == LorleMex.GameMode.Tutorial) {
				
				int playerGameIndex = session.MainPlayer.Index;
				int carId = session.MainPlayer.MainCar.Index;
				int hoodIndex = sessionProperty.Hood;
				
				// Hood progress of 100 or more awards the leader achievement and 50 or more the
				// halfway one; for example, hood index 0 gives "Hood1Leader".
				if (WizardManager.Current.Profile.Areas[hoodIndex].Progress >= 100f) {
					session.AchievementCompleted(playerGameIndex, carId, "Hood" + (hoodIndex + 1) + "Leader", 1);
				} else if (WizardManager.Current.Profile.Areas[hoodIndex].Progress >= 50f) {
					session.AchievementCompleted(playerGameIndex, carId, "HalfWayHood" + (hoodIndex + 1), 1);
				}
				
				if (sessionProperty.Mode == LorleMex.GameMode.Career ||
					sessionProperty.Mode == LorleMex.GameMode.Sponsor ||
					sessionProperty.Mode == LorleMex.GameMode.Mystery ||
					sessionProperty.Mode == LorleMex.GameMode.CalendarEvent ||
					sessionProperty.Mode == LorleMex.GameMode.Tutorial) {
					
					if (sessionProperty.Mode == LorleMex.GameMode.Mystery)
						NotificationManager.CancelNotification(NotificationManager.NotificationType.MysteryDriver, null);
					else if (sessionProperty.Mode == LorleMex.GameMode.Sponsor)
						NotificationManager.CancelNotification(NotificationManager.NotificationType.SponsoredEvent, null);

					// Career-like modes record a career result. When gold was gained, one message
					// is shown: the level-up variant displays GainedGold + 1 (2 gold reads as 3),
					// the other displays GainedGold.
					LorleMex.CareerGameSessionSnapshotV0 careerResult = session.GetCareerSession();
					WizardManager.Current.AddCareerResult(careerResult);
					
					if (careerResult.GainedGold > 0){
						currentLevel = profile.Level;
						if (currentLevel > oldLevel) {
							showMessage = true;
							GuiManager.ShowLevelUpMessage("Congratulations !", "You've won_s " + (careerResult.GainedGold+1) + " s_gold for your boss defeat and level up", WizardManager.Current.Profile.Level.ToString());
						} 
						else {
                            GuiManager.ShowBossMessage("Congratulations!", "You've won_s " + careerResult.GainedGold + " s_gold for your boss defeat");
						}
					}
				} else if (sessionProperty.Mode == LorleMex.GameMode.DailyEvent) {
					// Daily events pass the snapshot's XP, money, gold and trophy gains, along
					// with nitro and save-me data, to AddDailyMatchResult.
					int gainedXP = (int)(sessionSnap.GetXPGain(viewerId));
					int gainedMoney = (int)(sessionSnap.GetMoneyGain(viewerId));
					int gainedGold = sessionSnap.GetGoldGain(viewerId);
					int gainedTrophy = sessionSnap.GetTrophyGain(viewerId);					
					NotificationManager.CancelNotification(NotificationManager.NotificationType.DailyEvent, null);
					WizardManager.Current.AddDailyMatchResult(sessionProperty.Hood, sessionProperty.Garage, sessionProperty.Game, (float)sessionSnap.GetPlayer(profile.Name).BonusPercentage,
						gainedXP, gainedMoney, gainedGold, gainedTrophy, session.MainPlayer.Achievements.ToArray(), 1f, session.MainPlayer.UsedNitro, session.MainPlayer.BoughtNitro, session.TotalSaveMePaid, DateTime.UtcNow);
				}
			} else if (sessionProperty.Mode == LorleMex.GameMode.Practice) {
				// Practice and DeathMatch both record the snapshot as an event result; FindMatch
				// records nothing here because ShowResultTitle already uploaded it.
				WizardManager.Current.AddEventResult(session.Snapshot, DateTime.UtcNow);
			} else if (sessionProperty.Mode == LorleMex.GameMode.FindMatch) {
                    //ui scripts will generate upload packet and call WizardManager to upload data
			}
			else if (sessionProperty.Mode == LorleMex.GameMode.DeathMatch)
			{
				WizardManager.Current.AddEventResult(session.Snapshot, DateTime.UtcNow);
			}
			else{
				Debug.LogError("unknown game mode " + sessionProperty.Mode.Name());
			} 
			// The generic promotion message is shown only if the career branch above did not
			// already show a level-up.
			currentLevel = profile.Level;
			if (!showMessage && currentLevel > oldLevel)
            {   
				GuiManager.ShowLevelUpMessage("Congratulations !", "You have been promoted to next level and won 1 gold for your hard work. Keep it up!", WizardManager.Current.Profile.Level.ToString());
            }
            
		}
	}
	
}
