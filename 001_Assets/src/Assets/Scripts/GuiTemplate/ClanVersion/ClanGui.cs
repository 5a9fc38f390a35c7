/*
 * Drives the clan screen. Start wires the button callbacks, hides the page and most sub-panels,
 * and starts GetMyClan and GetTopClans against the profile server. When GetMyClan gets a positive
 * clan id it chains into ReloadMyClan, which fetches the clan and restarts two self-repeating
 * polls for clan chat and private chat every 20 seconds. Each poll rebuilds its panel's message
 * list, keeps local pending messages created by AddClanMessage or AddPrivateMessage, and counts
 * open gift or rent requests into static counters. UpdateNotificationGui turns those counters,
 * plus any unclaimed clan reward, into badge numbers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LitJson;
using LorleMex;
using static LorleMex.Wizard;

public class ClanGui : MonoBehaviour
{
	/// <summary>
	/// Cached by the Instanse getter on first access.
	/// </summary>
	static ClanGui instanse;
	
	public static ClanGui Instanse{
		get{
			// The scene is searched only while the cache is null, so when no ClanGui exists every
			// access searches again and returns null.
			if(ClanGui.instanse == null){
				ClanGui.instanse = FindObjectOfType (typeof(ClanGui)) as ClanGui;
			}
			return ClanGui.instanse;
		}
	}
	
	public ClanWidget widget;
	
	public GameObject page;
	
	public Action clanCloseButton;
	public Action clanChatButton;
	public Action clanGiftButton;
	public Action myClanButton;
	public Action clanLeaderboardButton;
	public Action clanSearchButton;
	
	public GiftClanGui giftGui;
	public ClanPrivateChatGui privateChatGui;
    public CreateClanGui createGui;
	public ClanLeaderboardGui leaderBoardGui;
    public SearchClanGui searchGui;
	public ClanPlayerProfileGui profileGui;
	public ClanOfferPopup clanOfferPopup;
	public ClanRequestPopup clanRequestPopup;
	public ClanReportPopup reportPopup;
	public ClanMemberPopup player_Popup;
	
	public ClanChatGui chatGui;
	public ClanMembersGui membersGui;
	public UIDraggableRoot topClansList;
	
	public OfferDriver offerDriver;
	public OfferCar offerCar;
	public BuyGiftingCar buyGiftingCar;
	

    public GameObject clanChatNotification;
    public UILabelDynamic clanChatNotificationLabel;

	public GameObject clanGiftingInboxNotification;
	public UILabelDynamic clanGiftingInboxNotificationLabel;
	
	public GameObject clanLeaderboardNotification;
	public UILabelDynamic clanLeaderboardNotificationLabel;
	
	public Action rightSide;
	public Action leftSide;

	top_menu_gui top_gui;
	TelvabexGuiObj gui;
	/// <summary>
	/// Source of RequestId for locally built messages. It is post-decremented, so successive local
	/// messages get -1, -2, -3 and so on, each distinct within this instance.
	/// </summary>
	int offlineMessageId = -1;
	/// <summary>
	/// Stays -1 until GetMyClan succeeds; onMyClanClicked, GetMyClan and ReloadMyClan all treat any
	/// value &lt;= 0 as having no clan.
	/// </summary>
	public int myClanId = -1;
	public ViewClanReply myClan;
	public bool GotMyClanIdFromServer = false;
	public bool GotMyClanFromServer = false;
	int lastClanChatID = 0;
	/// <summary>
	/// Static, so the counts are shared by all instances; the poll loops write them and
	/// UpdateNotificationGui reads them.
	/// </summary>
	public static int activeClanRequestCount = 0;
	/// <summary>
	/// One-off extra delay before the next clan chat request. Each poll resets it to 0, so it
	/// postpones only the request that follows it being set.
	/// </summary>
	public float LoadClanChatRoutine_invokeAfter = 0.0f;

	int lastPrivateChatID = 0;
	public static int activePrivateRequestCount = 0;
	public float LoadClanPrivateChatRoutine_invokeAfter = 0.0f;
	
	void Start()
	{
		System.Diagnostics.Stopwatch watch = new System.Diagnostics.Stopwatch();
		watch.Start();

		clanCloseButton.OnClicked += onClosePage;
		clanChatButton.OnClicked += onClanChatClicked;
		clanGiftButton.OnClicked += onClanGiftClicked;
		myClanButton.OnClicked += onMyClanClicked;
		clanLeaderboardButton.OnClicked += onClanLeaderboardClicked;
		clanSearchButton.OnClicked += onSearchClanClicked;

		rightSide.OnClicked += onRightSideClicked;
		leftSide.OnClicked += onLeftSideClicked;
		
		page.SetActive(false);
		
		top_gui = FindObjectOfType<top_menu_gui>();
		gui = TelvabexGUI.MainGui;
		
		StartCoroutine(GetMyClan());
		StartCoroutine(GetTopClans());
	
		membersGui.gameObject.SetActive(false);
		
		createGui.gameObject.SetActive(false);
		leaderBoardGui.gameObject.SetActive(false);
		searchGui.gameObject.SetActive(false);
		profileGui.gameObject.SetActive(false);
		profileGui.gameObject.SetActive(false);
		player_Popup.gameObject.SetActive(false);
		
		clanOfferPopup.gameObject.SetActive(false);
		clanRequestPopup.gameObject.SetActive(false);
		reportPopup.gameObject.SetActive(false);

		offerDriver.gameObject.SetActive(false);
		offerCar.gameObject.SetActive(false);
		buyGiftingCar.gameObject.SetActive(false);

		ProfileV0 profile = WizardManager.Current.Profile;
		// Subscribed here and removed in OnDestroy; the direct call that follows syncs the badge
		// with the current reward value.
		profile.OnClanRewardNitro += onClanRewardsChanged;

		onClanRewardsChanged();
		watch.Stop();
		Debug.Log("ClanGui:Start " + watch.ElapsedMilliseconds);
	}
	
	/// <summary>
	/// The leaderboard badge always reads "1" whatever the reward amount; only the claim text
	/// carries the amount. With ClanRewardNitro 50, the text ends in "_s 50 s_ NOS".
	/// </summary>
	void onClanRewardsChanged(){
		ProfileV0 profile = WizardManager.Current.Profile;
		if(profile.ClanRewardNitro > 0){
			clanLeaderboardNotification.SetActive(true);
			clanLeaderboardNotificationLabel.TextKey = "1";
			
			leaderBoardGui.claimObject.SetActive(true);
			leaderBoardGui.claimLabel.TextKey = "Clan season has ended. Click on the claim button to claim _s " + profile.ClanRewardNitro + " s_ NOS";
		}else{
			leaderBoardGui.claimObject.SetActive(false);
			clanLeaderboardNotification.SetActive(false);
		}
	}
	
	void OnEnable(){
		// Unity calls OnEnable before Start on first activation, so both may start GetTopClans.
		// Later activations refetch only while the list is null or empty.
		if(topClansList.Items == null || topClansList.Items.Count <= 0){
			StartCoroutine(GetTopClans());
		}
	}
	
	void OnDestroy(){
		// While the application is quitting, the profile is not touched.
		if(!WizardManager.ApplicationIsQuiting)
		{
			ProfileV0 profile = WizardManager.Current.Profile;
        	profile.OnClanRewardNitro -= onClanRewardsChanged;
		}
	}
	
	/// <summary>
	/// Hides the clan page and shows the entry widget and the main gui's overlays again.
	/// </summary>
	void onClosePage(Action self, object data)
	{
		widget.gameObject.SetActive(true);
		page.SetActive(false);
		
		gui.postImageToFacebook.SetActive(true);
		gui.rewardGui.gameObject.SetActive(true);
		gui.chatGui.SetActive(true);
	}
	
	/// <summary>
	/// Chat and gift tabs swap chatGui and privateChatGui and close any open offer, request or
	/// report popup.
	/// </summary>
	void onClanChatClicked(Action self, object data)
	{
		chatGui.gameObject.SetActive (true);
		privateChatGui.gameObject.SetActive (false);
		clanOfferPopup.gameObject.SetActive (false);
		clanRequestPopup.gameObject.SetActive (false);
		reportPopup.gameObject.SetActive (false);
	}
	
	void onClanGiftClicked(Action self, object data)
	{
		chatGui.gameObject.SetActive (false);
		privateChatGui.gameObject.SetActive (true);
		clanOfferPopup.gameObject.SetActive (false);
		clanRequestPopup.gameObject.SetActive (false);
		reportPopup.gameObject.SetActive (false);
	}
	
	/// <summary>
	/// With no clan, the create panel opens. Otherwise the cached clan is shown at once, and
	/// ReloadMyClan refreshes it and shows it again if the my-clan button is still active.
	/// </summary>
	void onMyClanClicked(Action self, object data)
	{
		
		if(myClanId <= 0)
		{
			createGui.gameObject.SetActive(true);
			membersGui.gameObject.SetActive (false);
		}
		else
		{
			if(myClan != null)
				membersGui.ViewClan(myClan);
			StartCoroutine(ReloadMyClan());
		}
		
		leaderBoardGui.gameObject.SetActive(false);
		searchGui.gameObject.SetActive(false);
		profileGui.gameObject.SetActive(false);
	}
	
	void onClanLeaderboardClicked(Action self, object data)
	{
		membersGui.gameObject.SetActive (false);
		createGui.gameObject.SetActive(false);
		leaderBoardGui.gameObject.SetActive(true);
		searchGui.gameObject.SetActive(false);
		profileGui.gameObject.SetActive(false);
		
		topClansList.Drag(Vector2.zero);
	}
	
	void onSearchClanClicked(Action self, object data)
	{
		membersGui.gameObject.SetActive (false);
		createGui.gameObject.SetActive(false);
		leaderBoardGui.gameObject.SetActive(false);
		searchGui.gameObject.SetActive(true);
		profileGui.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Both side areas simply close the popups through hide.
	/// </summary>
	void onRightSideClicked(Action self, object data)
	{
		hide();
	}
	
	void onLeftSideClicked(Action self, object data)
	{
		hide();
	}
	
	void hide(){
		player_Popup.gameObject.SetActive(false);
		
		clanOfferPopup.gameObject.SetActive(false);
		clanRequestPopup.gameObject.SetActive(false);
		reportPopup.gameObject.SetActive(false);
	}
	
	public IEnumerator GetMyClan()
	{		
		WWWForm form = new WWWForm ();
		// The player's profile name is the only identifier sent.
		form.AddField ("name", WizardManager.Current.Profile.Name);
		WWW www = new WWW (Config.ProfileServerUrl + "/Api/MyClan", form);
		
		yield return www;
		
		// Only a transport error triggers the 5-second retry. A reply whose error is set leaves
		// myClanId at -1 and does not retry.
		if (www.error == null) {
			MyClanReply reply = null;
			reply = JsonMapper.ToObject<MyClanReply> (www.text);
			if (reply != null && reply.error == null) {
				myClanId = reply.clan_id;
				GotMyClanIdFromServer = true;
				
				// A player without a clan sees a join prompt in chat, and the send button is
				// relabelled "Join".
				if (myClanId <= 0) {
					chatGui.errorLabel.TextKey = "Please join any clan!";
					chatGui.errorLabel.gameObject.SetActive (true);
					utiles.findChildByName<UILabelDynamic> (chatGui.chatSendButton, "label").TextKey = "Join";
				} else {
					StartCoroutine (ReloadMyClan ());
				}
			}
		} else {
			yield return new WaitForSeconds (5);
			StartCoroutine (GetMyClan ());
		}
	}
	
	IEnumerator GetTopClans()
	{
		GameObject progress = null;
		// The progress popup appears only when the leaderboard is visible. It is destroyed as soon
		// as the response arrives, before parsing.
		if(leaderBoardGui.gameObject.activeSelf){
			progress = ShowProgress();
		}
		
		WWW www = new WWW (Config.ProfileServerUrl + "/Api/GetTop");
		
		yield return www;
		
		if(progress != null){
			Destroy(progress);
		}
		
		if(www.error == null){
			// Parse failures are caught and shown as red messages; a transport error is only
			// logged, with no retry.
			try {
				GetClansReply reply = JsonMapper.ToObject<GetClansReply> (www.text);
				if (reply.error == null) {
					Debug.Log(reply.message);
		            GuiManager._ShowMessage(reply.message, 5, Color.green);  
					List<ClanRecord> clans = new List<ClanRecord>();
					serverUtiles.AddRange(clans, reply.clans);
					topClansList.Items = clans;
				} else {
					GuiManager._ShowMessage(reply.error, 5, Color.red);
				}
			}catch(Exception e){
				Debug.LogError(e.Message);
				GuiManager._ShowMessage(e.Message, 5, Color.red);
			}
		}else{
			Debug.LogError(www.error);
		}
		yield break;
	}

	/// <summary>
	/// Fetches the member's snapshot, then hands it to the SnapshotV0 overload, which swaps the
	/// members panel for the profile panel.
	/// </summary>
	public void ViewProfile(ClanMemberReply member)
	{
		StartCoroutine (OpenProfileView(member));
	}
	
	IEnumerator OpenProfileView(ClanMemberReply member)
	{
		GameObject progress = null;			
		// The popup is always shown here and removed once the response arrives. A reply with Error
		// set leaves the current panel unchanged.
		progress = ShowProgress();
		
		WWWForm form = new WWWForm();
		form.AddField("name", WizardManager.Current.Profile.Name);
		form.AddField("who", member.name);
	
		WWW www = new WWW(Config.ProfileServerUrl + "/Api/GetProfileSnapshot", form);
		
		yield return www;
		
		if(progress != null){
			Destroy(progress);
		}
		if(www.error == null)
		{
			GetProfileSnapshotReply reply = JsonMapper.ToObject<GetProfileSnapshotReply>(www.text);
			if(reply.Error == null)
			{
				ViewProfile(reply.Snapshot);
			}
		}else{
			Debug.LogError(www.error);
		}
	}
	
	public void ViewProfile(SnapshotV0 profile)
	{
		membersGui.gameObject.SetActive(false);
		profileGui.gameObject.SetActive(true);
		profileGui.FillWith(profile);
	}
	
	public IEnumerator ReloadMyClan()
	{
		// Guards against being started before a positive clan id is known.
		if(myClanId <= 0){
			Debug.LogError("Invalid clan id " + myClanId);
			yield break;
		}
		WWWForm form = new WWWForm ();
		form.AddField ("name", WizardManager.Current.Profile.Name);
		form.AddField ("clan_id", myClanId);
		WWW www = new WWW (Config.ProfileServerUrl + "/Api/ViewClan", form);
		
		yield return www;
		if (www.error == null) {
			myClan = JsonMapper.ToObject<ViewClanReply>(www.text);
			GotMyClanFromServer = true;
			// ViewClan runs before the error check, so it receives the reply even when error is
			// set.
			if(myClanButton.gameObject.activeInHierarchy && myClanButton.IsActive){
				membersGui.ViewClan(myClan);
			}
			
			if(myClan.error != null)
			{
				Debug.LogError(myClan.error);
				myClan = null;
				GotMyClanFromServer = false;
			}else{
				// The polls are stopped and started by name because StopCoroutine(string) only
				// stops coroutines started by string. Each loop also restarts itself by name, so
				// every link of the chain stays stoppable, and only one loop per chat runs after
				// each reload.
				StopCoroutine ("LoadClanChatRoutine");
				StartCoroutine ("LoadClanChatRoutine", 20.0f);

				StopCoroutine("LoadClanPrivateChatRoutine");
				StartCoroutine("LoadClanPrivateChatRoutine", 20.0f);
			}
		} else {
			yield return new WaitForSeconds (5);
			StartCoroutine (ReloadMyClan ());
		}
	}

	/// <summary>
	/// Only messages carrying a gift or rent payload count. One that is accepted, rejected or
	/// canceled does not count, for example a gift with Accepted true.
	/// </summary>
	bool isActiveMessage(MessageReply item)
	{
		ProfileV0 Profile = WizardManager.Current.Profile;
		if (item.Payload != null) {
			if (item.Payload.Gift != null || item.Payload.Rent != null) {
				return !item.Payload.Accepted && !item.Payload.Rejected && !item.Payload.Canceled;
			}
		}
		return false;
	}
	IEnumerator LoadClanChatRoutine(float repeatTime)
	{
		if(LoadClanChatRoutine_invokeAfter > 0.0f){
			yield return new WaitForSeconds(LoadClanChatRoutine_invokeAfter);
		}
		GetMessagesRequest req = new GetMessagesRequest ();
		// Asks for up to 25 clan messages after LastID.
		req.Limit = 25;
		req.Clan = true;
		req.LastID = lastClanChatID;
		
	  	WWWForm form = new WWWForm ();
	  	form.AddField ("name", WizardManager.Current.Profile.Name);
	  	form.AddField ("req", JsonMapper.ToJson (req));
	  	
	   	WWW www = new WWW (Config.ProfileServerUrl + "/Api/GetMessage", form); 
	   	yield return www;
		
		if (www.error == null) {
			try {
				GetMessagesReply reply = JsonMapper.ToObject<GetMessagesReply> (www.text);
				if (reply.Error == null) 
				{
					var oldMessages = chatGui.Messages;
					chatGui.Messages = new List<MessageReply>();
					// A muted sender's first message in the reply is kept, and later ones are
					// dropped. For a reply [A, B, A] with A muted, the list becomes [A, B].
					for(int i = 0; i < reply.Messages.Length; i++)
					{
						if(!WizardManager.Current.Profile.MutedFriends.Contains(reply.Messages[i].Name))
							chatGui.Messages.Add(reply.Messages[i]);
						else if(chatGui.Messages.FirstOrDefault(x => x.Name == reply.Messages[i].Name) == null)
							chatGui.Messages.Add(reply.Messages[i]);
					}
					// Old messages stamped with the profile's current ServerRevision are local
					// pending ones. If the new list has the same RequestId, that copy is marked
					// inProgress; otherwise the old one is reinserted. Walking backwards with
					// Insert(0) keeps pending [p1, p2] in that order at the head.
					for(int i = oldMessages.Count - 1; i >= 0; i--)
					{
		   				if (oldMessages [i].serverRevision > 0 && oldMessages[i].serverRevision == WizardManager.Current.Profile.ServerRevision) {
							var m = chatGui.Messages.FirstOrDefault(x => x.Payload != null && x.Payload.RequestId == oldMessages [i].Payload.RequestId);
							if(m != null)
							{
								m.serverRevision = oldMessages[i].serverRevision;
								m.inProgress = true;
							}else{
								chatGui.Messages.Insert(0, oldMessages [i]);
							}
						} 
					}
					Debug.Log ("==============new clan message came");        
					chatGui.chatList.Items = chatGui.Messages;
                    
					int activeCount = 0;
					for (int i = 0; i < chatGui.Messages.Count; i++) 
					{
						var item = chatGui.Messages [i];
						if (isActiveMessage(item)) 
						{
							activeCount++;
						}
					}
					
					// Counted over the merged list, so reinserted local messages also count.
					activeClanRequestCount = activeCount;
					UpdateNotificationGui ();

				} 
				else 
				{
					Debug.LogError (reply.Error);
				}
			} 
			catch (Exception e) 
			{
				Debug.LogException(e);
				Debug.LogError("request result is : " + www.text);
			}
		} 
		else 
		{
			Debug.LogError(www.error);
		}
		// The loop never ends on failure: it waits repeatTime and starts a fresh named copy
		// whether the poll succeeded or not.
		LoadClanChatRoutine_invokeAfter = 0.0f;    
		yield return new WaitForSeconds (repeatTime);
		StartCoroutine ("LoadClanChatRoutine", repeatTime);
	}

	IEnumerator LoadClanPrivateChatRoutine(float repeatTime)
	{
		if(LoadClanPrivateChatRoutine_invokeAfter > 0.0f){
			yield return new WaitForSeconds(LoadClanPrivateChatRoutine_invokeAfter);
		}
		GetMessagesRequest req = new GetMessagesRequest ();
		req.Limit = 25;
		// Same protocol as the clan loop, but the Private flag is set and results go to
		// privateChatGui.
		req.Private = true;
		req.LastID = lastPrivateChatID;
		
	  	WWWForm form = new WWWForm ();
	  	form.AddField ("name", WizardManager.Current.Profile.Name);
	  	form.AddField ("req", JsonMapper.ToJson (req));
	  	
	   	WWW www = new WWW (Config.ProfileServerUrl + "/Api/GetMessage", form); 
	   	yield return www;
		
		if (www.error == null) {
			try {
				GetMessagesReply reply = JsonMapper.ToObject<GetMessagesReply> (www.text);
				// Same mute filter and pending-message merge as in LoadClanChatRoutine.
				var oldMessages = privateChatGui.Messages;
				privateChatGui.Messages = new List<MessageReply>();
				for(int i = 0; i < reply.Messages.Length; i++)
				{
					if(!WizardManager.Current.Profile.MutedFriends.Contains(reply.Messages[i].Name))
						privateChatGui.Messages.Add(reply.Messages[i]);
					else if(privateChatGui.Messages.FirstOrDefault(x => x.Name == reply.Messages[i].Name) == null)
						privateChatGui.Messages.Add(reply.Messages[i]);
				}
				for(int i = oldMessages.Count - 1; i >= 0; i--)
				{
	   				if (oldMessages [i].serverRevision > 0 && oldMessages[i].serverRevision == WizardManager.Current.Profile.ServerRevision) {
						var m = privateChatGui.Messages.FirstOrDefault(x => x.Payload != null && x.Payload.RequestId == oldMessages [i].Payload.RequestId);
						if(m != null)
						{
							m.serverRevision = oldMessages[i].serverRevision;
							m.inProgress = true;
						}else{
							privateChatGui.Messages.Insert(0, oldMessages [i]);
						}
					} 
				}
				privateChatGui.chatList.Items = privateChatGui.Messages;
				Debug.Log("==============new private message came");
				int activeCount = 0;
				for (int i = 0; i < privateChatGui.Messages.Count; i++) 
				{
					var item = privateChatGui.Messages [i];
					if (isActiveMessage(item)) {
						activeCount++;
					}
				}
				
				activePrivateRequestCount = activeCount;
				UpdateNotificationGui ();
				
			} 
			catch (Exception e) 
			{
				Debug.LogException(e);
				Debug.LogError("request result is : " + www.text);
			}
		} 
		else 
		{
			Debug.LogError(www.error);
		}
		// The one-off delay is cleared, and the loop repeats by name as the clan loop does.
		LoadClanPrivateChatRoutine_invokeAfter = 0.0f;    
		yield return new WaitForSeconds (repeatTime);
		StartCoroutine ("LoadClanPrivateChatRoutine", repeatTime);
	}
	
	public void UpdateNotificationGui()
	{
		if(activeClanRequestCount > 0){
			clanChatNotification.SetActive(true);
			clanChatNotificationLabel.TextKey = activeClanRequestCount.ToString();
		}else{
			clanChatNotification.SetActive(false);				
		}
		if(activePrivateRequestCount > 0){
			clanGiftingInboxNotification.SetActive(true);
			clanGiftingInboxNotificationLabel.TextKey = activePrivateRequestCount.ToString();
		}else{
			clanGiftingInboxNotification.SetActive(false);
		}
		// The main widget badge sums both counters and adds 1 for an unclaimed reward. Clan 2,
		// private 1 and reward 50 give 3 + 1 = 4.
		int count = activeClanRequestCount + activePrivateRequestCount;		
		if(WizardManager.Current.Profile.ClanRewardNitro > 0){
			count += 1;
		}
		if(count > 0){
			widget.notificationObject.SetActive(true);
			widget.notificationLabel.TextKey = count.ToString();
		}else{
			widget.notificationObject.SetActive(false);				
		}
	}
	
	/// <summary>
	/// offer false makes it a request. A null list fills the view with all cars, and hood is passed
	/// through with -1 as its default.
	/// </summary>
	public void ShowCarsSelection(bool offer, bool gifting, ClanMemberReply member, List<CarV0> cars, bool showAdd, int hood = -1)
	{
		offerCar.IsGifting = gifting;
		offerCar.IsRequest = !offer;
		offerCar.showAddButton = showAdd;
		offerCar.gameObject.SetActive(true);
		if(cars == null){
			offerCar.FillWithAllCars(hood);
		}else{
			offerCar.FillWith(cars, hood);
		}
		offerCar.Member = member;
	}
	
	public void ShowDriversSelection(bool offer, ClanMemberReply member, List<DriverItemV0> drivers)
	{
		offerDriver.IsRequest = !offer;
		offerDriver.gameObject.SetActive(true);
		// A null list fills the view with all drivers.
		if(drivers == null){
			offerDriver.FillWithAllDrivers();
		}else{
			offerDriver.FillWith(drivers);
		}
		offerDriver.Member = member;
	}
	
	/// <summary>
	/// Loads and instantiates the prefab on every call; the caller owns the returned object and
	/// must Destroy it.
	/// </summary>
	public static GameObject ShowProgress()
	{
		var res = Resources.Load("PopupMessage", typeof(GameObject)) as GameObject;
		var popup = (GameObject)Instantiate (res);
		var progressGui = popup.GetComponent<ProgressGui> ();
		progressGui.message.TextKey = "Loading ...";
		return popup;
	}
	
	/// <summary>
	/// Builds a pending clan message from the player's current profile. Stamping ServerRevision and
	/// inProgress lets the chat polls keep it at the head of the list. It stays until a polled
	/// message has the same RequestId or the profile's ServerRevision changes.
	/// </summary>
	public void AddClanMessage (int clanId, Gift gift, Rent rent, DateTime expiresAt, RequestType reqType)
	{
		ProfileV0 Profile = WizardManager.Current.Profile;
		var msg = new MessageReply();
		msg.serverRevision = WizardManager.Current.Profile.ServerRevision;
		msg.inProgress = true;
		msg.ClanID = clanId;
		msg.ExpiresAt = expiresAt;
		msg.FacebookID = FB.UserId;
		msg.Gems = Profile.Gems;
		msg.League = Profile.League;
		msg.Money = (int)Profile.Money;
		msg.Name = Profile.Name;
		msg.Nickname = Profile.NickName;
		msg.Photo = Profile.PhotoPath;
		msg.Trophies = (int)Profile.Trophy;
		msg.Xp = (int)Profile.XP;
		msg.Time = DateTime.UtcNow;

		msg.Payload = new MessagePayload();
		msg.Payload.Gift = gift;
		msg.Payload.Rent = rent;
		msg.Payload.RequestType = reqType;
		// Post-decrement: the first local message gets -1 and the next gets -2.
		msg.Payload.RequestId = offlineMessageId --;
		chatGui.Messages.Insert(0, msg); 
		chatGui.chatList.Items = chatGui.Messages;
	}

	/// <summary>
	/// Same as AddClanMessage, but the message is addressed through RequestTo and has no ClanID.
	/// </summary>
	public void AddPrivateMessage (string name, Gift gift, Rent rent, DateTime expiresAt, RequestType reqType)
	{
		var Profile = WizardManager.Current.Profile;
		var msg = new MessageReply();
		msg.serverRevision = WizardManager.Current.Profile.ServerRevision;
		msg.inProgress = true;
		msg.ExpiresAt = expiresAt;
		msg.FacebookID = FB.UserId;
		msg.Gems = Profile.Gems;
		msg.League = Profile.League;
		msg.Money = (int)Profile.Money;
		msg.Name = Profile.Name;
		msg.Nickname = Profile.NickName;
		msg.Photo = Profile.PhotoPath;
		msg.Trophies = (int)Profile.Trophy;
		msg.Xp = (int)Profile.XP;
		msg.Time = DateTime.UtcNow;
		
		msg.Payload = new MessagePayload();
		msg.Payload.Gift = gift;
		msg.Payload.Rent = rent;
		msg.Payload.RequestTo = name;
		msg.Payload.RequestType = reqType;
		msg.Payload.RequestId = offlineMessageId --;
		privateChatGui.Messages.Insert(0, msg); 
		privateChatGui.chatList.Items = privateChatGui.Messages;
	}
}
