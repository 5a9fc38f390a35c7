/*
 * Lists the profile's battle logs as rows cloned from a hidden template. Unless isComingSoon is
 * set, Start builds the list and registers fillBattleLogs on WizardManager's OnApplyDiff, so each
 * applied diff rebuilds it, and OnDestroy removes that handler. A rebuild destroys the old rows
 * and drops offline logs the server already has. It then fills one row per remaining log and wires
 * that row's replay and revenge buttons. Revenge may pass through a shield warning dialog before a
 * WizardManager coroutine calls onDone, which opens the TeamVSTeam screen.
 */
using UnityEngine;
using System.Collections.Generic;

public class battleLogsGui : MonoBehaviour {

	/// <summary>
	/// Template row: clones copy its parent and scale, the top clone takes its local position, and
	/// Start hides it so only clones show.
	/// </summary>
	public Transform dummyBattleLog;
	public GameObject NoBattleLog;
	/// <summary>
	/// Added to y for each next row: with -0.2 the second row sits 0.2 local units below the first
	/// and the third 0.4 below.
	/// </summary>
	public float offsetY=-0.2f;
	
	public bool isComingSoon=true;
	
	public Action fightButton;
	public List<battleLogRow> logs;
	
	bool ApplicationIsQuiting=false;
	
	/// <summary>
	/// Kept between onRevengeClicked and revenge, because the dialog's OK callback does not carry
	/// the log.
	/// </summary>
	LorleMex.BattleLog revengeLog;
	// Use this for initialization
	void Awake(){
	}
	
	void Start () {
		if(isComingSoon){
			utiles.enableChildrenByName(transform,false,"Panel");
			utiles.enableChildrenByName(transform,true,"Panel(comingsoon)");
		
			return;
		}
		utiles.enableChildrenByName(transform,false,"Panel(comingsoon)");
		dummyBattleLog.gameObject.SetActive(false);
		
		fightButton.OnClicked+=new Action.OnClickedHandler(onFightClicked);
		fillBattleLogs();
		WizardManager.Current.OnApplyDiff+=new System.Action(fillBattleLogs);
		

		WizardManager.Current.Profile.BattleLogsNotificationsCount=WizardManager.Current.Profile.GetDefenceBattleCount();
		PdaGUI pda=FindObjectOfType(typeof(PdaGUI)) as PdaGUI;
		if(pda)
			pda.UpdateBattleNotificationCount();
	}
	
	void OnDestroy(){
		if(!ApplicationIsQuiting)
			WizardManager.Current.OnApplyDiff-=new System.Action(fillBattleLogs);
	}
	
	void OnApplicationQuit(){
		ApplicationIsQuiting=true;
	}
	
	/// <summary>
	/// Builds a two-player session. Player 0 is this profile's snapshot at WinPercentage 0, and
	/// player 1, the main player, is the first area's first garage boss at 1. The session is passed
	/// to AddOnlineAttackResult with -1 and the current UTC time.
	/// </summary>
	public void AddFakeBattle(){
		LorleMex.ProfileV0 profile=WizardManager.Current.Profile;
		
		LorleMex.GameSessionSnapshot session=new LorleMex.GameSessionSnapshot();
		
		LorleMex.GamePropertySnapshotV0 property=session.Property.ToLastVersion();
		
		property=new LorleMex.GamePropertySnapshotV0();
		property.Scene	="AirportDrifting";
		property.Logic=LorleMex.GameLogic.TimeBased;
		
		session.profile=profile;
		session.Players=new LorleMex.PlayerDataSnapshot[2];
		session.Players[0]=new LorleMex.PlayerDataSnapshot();
		session.Players[0].Profile=profile.Snapshot;
		session.Players[0].WinPercentage=0;
		session.Players[1]=new LorleMex.PlayerDataSnapshot();
		session.Players[1].Profile=profile.Areas[0].Garages[0].Boss;
		session.Players[1].WinPercentage=1;
		
		session.MainPlayerIndex=1;

		WizardManager.Current.AddOnlineAttackResult(session,-1,System.DateTime.UtcNow);
	}
	
	/// <summary>
	/// Hides the PDA, then opens the area view from the garage or map state on top of the GUI
	/// stack; any other state only hides the PDA.
	/// </summary>
	void onFightClicked(Action self,object data){
		TelvabexGuiObj mainGui=TelvabexGUI.MainGui;
		mainGui.pdaGui.Hide();
		TelvabexGuiObj.State current=TelvabexGUI.MainGui.stack.Peek();
		if(current==TelvabexGuiObj.State.ShowGarage){
			TelvabexGUI.MainGui.ShowAreaFromGarage();
		}else if(current==TelvabexGuiObj.State.ShowMap){
			TelvabexGUI.MainGui.ShowAreaFromMap(null,null);
		}
	}
	/// <summary>
	/// Drops each offline log whose MatchId is already in BattleLogs, so a server-confirmed match
	/// gets one row. The break right after Remove ends the inner loop once the list has changed, so
	/// at most one offline entry goes per server log.
	/// </summary>
	void checkOfflineBattle(){
		LorleMex.ProfileV0 profile=WizardManager.Current.Profile;
		
		for(int i=0;i<profile.BattleLogs.Count;i++){
			LorleMex.BattleLog onlinelog=profile.BattleLogs[i];
			for(int j=0;j<profile.OfflineBattleLogs.Count;j++){
				LorleMex.BattleLog offlinelog=profile.OfflineBattleLogs[j];
				if(offlinelog.MatchId==onlinelog.MatchId){
					profile.OfflineBattleLogs.Remove(offlinelog);
					break;
				}
			}
		}

	}
	private bool offlineBattleHasMatch(int match_id){
		LorleMex.ProfileV0 profile=WizardManager.Current.Profile;
		for(int i=0;i<profile.OfflineBattleLogs.Count;i++){
			if(profile.OfflineBattleLogs[i].MatchId==match_id)
				return true;
		}
		return false;
	}
	/// <summary>
	/// Old rows are destroyed immediately first, so repeated calls from OnApplyDiff do not stack
	/// duplicate rows.
	/// </summary>
	public void fillBattleLogs(){		
		if(logs.Count>0){
			for(int i=0;i<logs.Count;i++){
				if(logs[i]!=null&&logs[i].gameObject!=null){
					GameObject.DestroyImmediate(logs[i].gameObject);
				}
			}
		}
		logs.Clear();
		LorleMex.ProfileV0 profile=WizardManager.Current.Profile;
		Vector3 startPos=dummyBattleLog.localPosition;
		
		checkOfflineBattle();

		// Server logs come first, then offline logs; null entries and those with MatchId -1 get no
		// row.
		List<LorleMex.BattleLog> LogsToFill=new List<LorleMex.BattleLog>();
		if(profile.BattleLogs.Count>0){
			for(int i=0;i<profile.BattleLogs.Count;i++){
				if(profile.BattleLogs[i]!=null&&profile.BattleLogs[i].MatchId!=-1)
					LogsToFill.Add(profile.BattleLogs[i]);
			}
		}
		if(profile.OfflineBattleLogs.Count>0){
			for(int i=0;i<profile.OfflineBattleLogs.Count;i++){
				if(profile.OfflineBattleLogs[i]!=null&&profile.OfflineBattleLogs[i].MatchId!=-1)
					LogsToFill.Add(profile.OfflineBattleLogs[i]);
			}
		}
		for(int li=0;li<LogsToFill.Count;li++){
			
			// Walks the collected list backwards, so the last entry takes startPos. With logs A,
			// B, C, row C is at the top, B is one offsetY lower and A is two lower.
			int i=LogsToFill.Count-li-1;

			LorleMex.BattleLog log=LogsToFill[i];

				
			GameObject obj=(GameObject)GameObject.Instantiate(dummyBattleLog.gameObject);
			battleLogRow blog=obj.GetComponent<battleLogRow>();
			blog.log=log;
			obj.transform.parent=dummyBattleLog.parent;
			obj.collider.enabled=true;
			obj.transform.localPosition=startPos;
			obj.transform.localScale=dummyBattleLog.localScale;
			startPos.y+=offsetY;
			obj.SetActive(true);

			Action action=obj.GetComponent<Action>();
			action.OnDraged+=new Action.OnDragedHandler(onBattleLogDraged);
			LorleMex.PlayerDataSnapshot me=log.Session.GetPlayer(profile.Name);
			LorleMex.PlayerDataSnapshot others=log.Session.GetPlayerNot(profile.Name);
			// A missing Attacker is logged and replaced by the main player's name, which is
			// written back into the session.
			if(string.IsNullOrEmpty(log.Session.Attacker)){
				Debug.LogError("battle.Session.Attacker is null");
				log.Session.Attacker=log.Session.GetMainPlayer().Profile.Name;
			}
			LorleMex.PlayerDataSnapshot att=log.Session.GetPlayer(log.Session.Attacker);
			LorleMex.PlayerDataSnapshot def=log.Session.GetPlayerNot(att.Profile.Name);
			blog.enemyGarageName.text=others.Profile.NickName;
			fillMyDriversCarsInfo(blog,me.Profile);
			fillEnemyDriversCarsInfo(blog,others.Profile);
			LorleMex.GamePropertySnapshotV0 property=log.Session.Property.ToLastVersion();
			
			// The attacker's WinPercentage decides the result at 0.5. A value of exactly 0.5
			// counts as an attack win, so for a defender the same value reads as a defence loss.
			double per=att.WinPercentage;
			
			bool ofprofile=offlineBattleHasMatch(log.MatchId);
			if(ofprofile){
				blog.dateLabel.text="waiting server approve";
			}else if(!Manager.FinalRelease){
				blog.dateLabel.text=log.Time.ToLocalTime().ToString()+" id: "+log.MatchId;
			}else{
				blog.dateLabel.text=log.Time.ToLocalTime().ToString();
			}
			
			if(me==att){
				if(per>=0.5){
					blog.resultLabel.text="Your attack [00ff00]won";
				}else{
					blog.resultLabel.text="Your attack [ff0000]lost";
				}
			}else{
				if(per>=0.5){
					blog.resultLabel.text="Your defence [ff0000]lost";
				}else{
					blog.resultLabel.text="Your defence [00ff00]won";
				}
			}
			
			int trophy=log.Session.GetTrophyGain(me.Profile.Name);
			blog.trophyLabel.text=trophy.ToString();
			if(trophy<0){
				blog.trophyLabel.color=Color.red;
			}
			
			int cash=(int)log.Session.GetMoneyGain(me.Profile.Name);
			blog.cashLabel.text=cash.ToString();
			if(cash<0){
				blog.cashLabel.color=Color.red;
			}
			
			if(property!=null){
				blog.logicLabel.text=LorleMex.EnumNames.Name(property.Logic);
			}else{
				Debug.LogError("property is null");
			}
			blog.sessionTimeLabel.text="total time is_s "+(int)log.Session.TotalTimeOfSession+" s_sec";
			
			blog.viewReplayButton.Data=log;
			blog.viewReplayButton.OnClicked+=new Action.OnClickedHandler(onViewBattleReplayClicked);
			
			// Revenge is offered only when this profile defended and lost (its own WinPercentage
			// below 0.5), has not revenged yet, and the session was not cancelled by the user;
			// otherwise the button is hidden.
			if(me==def && !log.Revenged && me.WinPercentage<0.5f&& !log.Session.CanceledByUser){
				blog.revengeButton.Data=log;
				blog.revengeButton.OnClicked+=new Action.OnClickedHandler(onRevengeClicked);
			}else{
				blog.revengeButton.gameObject.SetActive(false);
			}

			logs.Add(blog);
		}

		if(LogsToFill.Count==0){
			NoBattleLog.SetActive(true);
		}else{
			NoBattleLog.SetActive(false);
		}
	}
	void onFightOnline(){
	}
	/// <summary>
	/// Fills the two driver icons and car images for this side. A null PlayingCars hides both slots
	/// and logs an error unless the match id is -1, and slots past the array's end are hidden. A
	/// driver index of -1 falls back to the profile's own driver icon.
	/// </summary>
	void fillMyDriversCarsInfo(battleLogRow log,LorleMex.SnapshotV0 profile){

		int[] Cars=profile.PlayingCars;
		if(profile.PlayingCars==null){
			if(log.log.MatchId!=-1)
				Debug.LogError("profile.PlayingCars is null for match "+log.log.MatchId+" of date "+log.log.Session.Date);
			for(int i=0;i<2;i++){
				log.myDrivers[i].enabled=false;
				log.myCars[i].renderer.enabled=false;
			}
			return;
		}
		for(int i=0;i<2;i++){
			if(i>=Cars.Length){
				log.myDrivers[i].enabled=false;
				log.myCars[i].renderer.enabled=false;
				continue;
			}
			
			int carIndex=Cars[i];
			int DriverIndex=profile.PlayingDrivers[i];
			if(DriverIndex!=-1){
				LorleMex.DriverItemV0 driverItem=profile.Drivers[DriverIndex].ToLastVersion();
				log.myDrivers[i].File=driverItem.GetIcon();
			}else{
				LorleMex.DriverItemV0 driverItem=profile.GetMeDriverItem();
				log.myDrivers[i].File=driverItem.GetIcon();
			}
			if(carIndex!=-1){
				LorleMex.CarV0 carv0=profile.Cars[carIndex].ToLastVersion();
				carv0.SetCarImageTo(log.myCars[i].renderer);
			}else{
				Debug.LogError("car index is -1");
			}
			
		}

	}
	/// <summary>
	/// Works like fillMyDriversCarsInfo for the opponent, except that a driver index of -1 only
	/// logs and leaves that slot's icon as cloned from the template.
	/// </summary>
	void fillEnemyDriversCarsInfo(battleLogRow log,LorleMex.SnapshotV0 profile){
		int[] Cars=profile.PlayingCars;
		if(profile.PlayingCars==null){
			for(int i=0;i<2;i++){
				log.enemyDrivers[i].enabled=false;
				log.enemyCars[i].renderer.enabled=false;
			}
			if(log.log.MatchId!=-1)
				Debug.LogError("profile.PlayingCars is null for match "+log.log.MatchId+" of date "+log.log.Session.Date);
			return;
		}
		for(int i=0;i<2;i++){
			if(i>=Cars.Length){
				log.enemyDrivers[i].enabled=false;
				log.enemyCars[i].renderer.enabled=false;
				continue;
			}
			
			int carIndex=Cars[i];
			int DriverIndex=profile.PlayingDrivers[i];
			if(DriverIndex!=-1){
				LorleMex.DriverItemV0 driverItem=profile.Drivers[DriverIndex].ToLastVersion();
				log.enemyDrivers[i].File=driverItem.GetIcon();
			}else{
				Debug.Log("Driver index is -1");
			}
			if(carIndex!=-1){
				LorleMex.CarV0 carv0=profile.Cars[carIndex].ToLastVersion();
				carv0.SetCarImageTo(log.enemyCars[i].renderer);
			}else{
				Debug.LogError("car index is -1");
			}
			
		}
	}
	void onBattleLogDraged(Action self,object data,Vector2 offset){
	}
	/// <summary>
	/// An offline replay wins even when the log has a server id: it becomes the profile's
	/// ReplaySession with this profile as viewer, and its scene is loaded. Otherwise a server id
	/// starts WizardManager's replay coroutine, and id -1 only shows a red message.
	/// </summary>
	void onViewBattleReplayClicked(Action self,object data){
		LorleMex.BattleLog log=(LorleMex.BattleLog)data;
		if(log.MatchId==-1&&log.OfflineReplay==null){
			GuiManager._ShowMessage("replay of this tutorial is still not fixed",4,Color.red);
		}else if(log.OfflineReplay!=null){
			WizardManager.Current.Profile.ReplaySession=log.OfflineReplay;
			log.OfflineReplay.Viewer=WizardManager.Current.Profile.Name;
			LoadingGui.Load(log.OfflineReplay.Property.ToLastVersion().Scene);
			return;
		}else{
			WizardManager.Instance.StartCoroutine(WizardManager.Instance.replay(log.MatchId));
		}
	}
	/// <summary>
	/// Remembers the log. Id -1 shows a message, and an active shield (UTC now before
	/// ShieldExpireAt) asks for confirmation first; otherwise revenge starts at once.
	/// </summary>
	void onRevengeClicked(Action self,object data){
		revengeLog=(LorleMex.BattleLog)data;
			
		if(revengeLog.MatchId==-1){
			GuiManager._ShowMessage("revenge of tutorial is still not fixed",4,Color.red);
		}else if(System.DateTime.UtcNow<WizardManager.Current.Profile.ShieldExpireAt){
			GuiManager.ShowMessageTwoButtons2("Warning", "If you attack, you lose your shield. Are you sure you want to attack ?","Later","OK",new Action.OnClickedHandler(close),new Action.OnClickedHandler(revenge),"Generic/dialogues/pr_manager");
		}else{
			revenge(null,null);
		}
	}
	/// <summary>
	/// self is null when called from onRevengeClicked; when called from the dialog, the dialog's
	/// root object is destroyed before the revenge coroutine starts with onDone as its callback.
	/// </summary>
	void revenge(Action self,object data){
		if(self)
			DestroyImmediate(self.transform.root.gameObject,true);
		WizardManager.Instance.StartCoroutine(WizardManager.Instance.revenge(revengeLog,new Action.OnClickedHandler(onDone)));
	}
	void close(Action self,object data){
		GameObject.DestroyImmediate(self.transform.root.gameObject,true);
	}
	/// <summary>
	/// Expects the revenge coroutine to pass a GamePropertyV0. It instantiates the TeamVSTeam
	/// prefab from Resources, uses that property's first profile as the enemy, hooks closing to
	/// onCloseRevengeTeamVSTeam and hides the top menu's PDA.
	/// </summary>
	void onDone(Action self,object data){
		LorleMex.GamePropertyV0 prop=(LorleMex.GamePropertyV0)data;
		GameObject teamVSTeamObj=(GameObject)Resources.Load("TeamVSTeam",typeof(GameObject));
		GameObject teamVSTeam=(GameObject)GameObject.Instantiate(teamVSTeamObj);
		teamVSTeam.name="TeamVSTeam";
		TeamVSTeam tvt=teamVSTeam.GetComponentInChildren<TeamVSTeam>();
		tvt.overrideGame=prop;
		tvt.Enemy=prop.Profiles[0];
		tvt.guiHood=WizardManager.Current.Profile.GetLastUnlockedHood();
		tvt.OnCloseClicked+=new Action.OnClickedHandler(onCloseRevengeTeamVSTeam);
		top_menu_gui tmGui=FindObjectOfType(typeof(top_menu_gui)) as top_menu_gui;
		if(tmGui)
			tmGui.pdaGui.Hide();
	}
	/// <summary>
	/// Re-enables camera rotation and the main camera when the TeamVSTeam screen closes; each is
	/// skipped if not found.
	/// </summary>
	void onCloseRevengeTeamVSTeam(object sender,object data){
		CameraRotate rotator=FindObjectOfType(typeof(CameraRotate)) as CameraRotate;
		if(rotator)
			rotator.ForceEnableAll();
		GameObject camera=GameObject.Find("Main Camera");
		if(camera && camera.camera)
			camera.camera.enabled=true;
	}
}
