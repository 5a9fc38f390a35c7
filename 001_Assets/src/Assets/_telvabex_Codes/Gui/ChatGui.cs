/*
 * Runs an in-game chat panel with four channels (global, clan, friends, support) that talks to a
 * profile server through HTTP form posts and shows the replies as chat bubbles in an NGUI table.
 * Each tab handler sets one of four channel flags, empties the table, resets lastID and restarts
 * the matching load coroutine. That coroutine sends lastID, renames the bubbles already shown,
 * adds new ones and starts itself again by name after a delay. The slider handler opens and closes
 * the panel by toggling isActive, which the loaders read to decide whether to fetch, draw, or only
 * watch for support replies. A user-info popup filled by SetupUserInfo drives the mute, report,
 * clan-invite and friend actions against CurrentMessage.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using LitJson;

/// <summary>
/// Channel state lives in four bool flags plus isActive, lastID and myClan. Coroutines are started
/// and stopped by method name, so the string-based StopCoroutine calls throughout can cancel them.
/// </summary>
public class ChatGui : MonoBehaviour
{
	public UITable Table;
	public UIDraggableCamera DragCamera;
	public UIDraggableCamera CameraForUserInfo;
	public GameObject ChatBubblePrefab;
	public Action Global;
	public Action Clan;
	public Action Friends;
	public Action Support;
	public Action Send;
	public Action Help;
	public Action Slider;
	public Action Close;
	public Action JoinClan;
	public GameObject UserInfo;
	public UILabel UserInfoName;
	public Action Mute;
	public Action ReportUser;
	public Action AddToClan;
	public Action AddAsFriend;
	public UIInput UserInput;
	public UITextureDynamic SliderIcon;
	public UILabelDynamic MuteLabel;
	public UILabel GarageLabel;
	public UILabel ErrorLabel;
	public UITextureDynamic Status;
	public GameObject NotificationIcon;

	/// <summary>
	/// The message whose sender the user-info popup shows. SetupUserInfo sets it, and every popup
	/// action and GetClanName read it, so those need SetupUserInfo to have run first.
	/// </summary>
	private LorleMex.Wizard.MessageReply CurrentMessage;

	// Use this for initialization
	void Start()
	{
		// Falls back to the ChatBubble prefab in a Resources folder when the inspector slot is
		// empty; both load routines instantiate this prefab for every bubble.
		if (ChatBubblePrefab == null) {
			ChatBubblePrefab = Resources.Load ("ChatBubble") as GameObject;
		}
		// Every Action field subscribed here must be assigned before Start runs, or the
		// subscription throws a NullReferenceException.
		Global.OnClicked += HandleGlobalOnClicked;
		Clan.OnClicked += HandleClanOnClicked;
		Friends.OnClicked += HandleFriendsOnClicked;
		Support.OnClicked += HandleSupportOnClicked;
		Send.OnClicked += HandleSendOnClicked;
		Help.OnClicked += HandleHelpOnClicked;
		Slider.OnClicked += HandleSliderOnClicked;
		Close.OnClicked += HandleCloseOnClicked;
		JoinClan.OnClicked += HandleJoinClanOnClicked;
		Mute.OnClicked += HandleMuteOnClicked;
		ReportUser.OnClicked += HandleReportUserOnClicked;
		AddToClan.OnClicked += HandleAddToClanOnClicked;
		AddAsFriend.OnClicked += HandleAddAsFriendOnClicked;
		
		// Invoked by name after half a second; StartSelection picks the starting tab and begins
		// support polling.
		Invoke ("StartSelection", 0.5f);
        
		// The panel starts closed: the slider shows the open icon, and the info popup and
		// unread-support badge are hidden.
		SliderIcon.File = "chat/open_chat";
		UserInfo.SetActive (false);
		NotificationIcon.SetActive (false);

		// With no label assigned, it is found as the child named label under the Mute button
		// inside UserInfo. HandleMuteOnClicked treats its TextKey as the mute state.
		if (MuteLabel == null) {
			MuteLabel = utiles.findChildByName<UILabelDynamic>(utiles.findChildByName<Action>(UserInfo, "Mute"), "label");
		}
		// Sorted makes the table order its bubbles by object name, which the load routines rely on
		// when they rename bubbles.
		Table.sorted = true;
	}
	
	public void HideChat()
	{
		// Turns off the child UICamera so the panel stops rendering. If the panel was open, it is
		// also slid shut through the slider handler, which stops chat polling and restarts
		// background support polling.
		utiles.findChildByName<UICamera> (this, "Camera").gameObject.SetActive (false);
		if (isActive)
			HandleSliderOnClicked (null, null);
	}

	public void ShowChat()
	{
		// Only re-enables the camera; the panel keeps whatever open or closed state it had.
		utiles.findChildByName<UICamera> (this, "Camera").gameObject.SetActive (true);
	}

	private void HandleJoinClanOnClicked(Action self, object data)
	{
		Debug.Log ("Join a clan");
		// Hands off to the main GUI with the clan key. Only HandleClanOnClicked makes this button
		// visible, and only when myClan is not positive.
		TelvabexGUI.MainGui.onPlayerNameButtonClicked (null, "clan");
	}

	private void HandleAddAsFriendOnClicked(Action self, object data)
	{
		// Needs a Facebook ID on the selected message; without one, the user gets a dialog instead
		// of a browser page.
		if (!string.IsNullOrEmpty (CurrentMessage.FacebookID)) {
			Application.OpenURL("http://www.facebook.com/addfriend.php?id="+CurrentMessage.FacebookID);
		} else {
			GuiManager.ShowOKMessage2("No Facebook", "Unfortunately this person is not logged in with facebook account yet. Try later!", "Ok", null, "Generic/dialogues/pr_manager", "OKmessageButton", false, null);
		}
    }

	private void HandleAddToClanOnClicked(Action self, object data)
	{
		// There are three outcomes. If the selected sender is in a clan, the panel is toggled shut
		// and the main GUI opens that clan. If the local player has no clan (myClan zero or less),
		// a dialog asks them to join one. Otherwise, an invite for the player's own clan is sent.
		if (CurrentMessage.ClanID > 0)
		{
			// Toggles the panel through the same path as a slider click before leaving for the
			// clan view.
			HandleSliderOnClicked(Slider, Slider.Data);
			TelvabexGUI.MainGui.GoToClan(CurrentMessage.ClanID);
		}
		else if (myClan <= 0)
		{
			GuiManager.ShowOKMessage2("No Clan", "Please join a Clan", "Ok", null, "Generic/dialogues/pr_manager", "OKmessageButton", false, null);
		}
		else
		{
			StartCoroutine(InviteToMyClan());
		}
	}

	/// <summary>
	/// Runs two posts in sequence. The first asks the server to invite the sender, by Name rather
	/// than Nickname, to the local player's clan and reports the result in a dialog. Then, when the
	/// sender has a Facebook ID, it reads the clan through ViewClan and, on success, sends a
	/// request with the number 7 and myClan as text.
	/// </summary>
	private IEnumerator InviteToMyClan()
	{
		string url = Config.ProfileServerUrl + "/Api/InviteToMyClan";

		WWWForm form = new WWWForm();
		form.AddField("name", WizardManager.Current.Profile.Name);
		form.AddField("invite_to", CurrentMessage.Name);
		var www = new WWW(url, form);
		yield return www;
		// A transport error and a reply carrying an error end in the same failure dialog; only a
		// parsed reply with a null error counts as sent.
		if (www.error == null)
		{
			LorleMex.Wizard.InviteClanReply reply = null;
			reply = JsonMapper.ToObject<LorleMex.Wizard.InviteClanReply>(www.text);

			if (reply != null && reply.error == null)
			{
				GuiManager.ShowOKMessage2("Invite", "Invitation to join the clan is sent.", "Ok", null, "Generic/dialogues/pr_manager", "OKmessageButton", false, null);
			}
			else
			{
				GuiManager.ShowOKMessage2("Invite", "Invitation failed.", "Ok", null, "Generic/dialogues/pr_manager", "OKmessageButton", false, null);
			}
		}
		else
		{
			GuiManager.ShowOKMessage2("Invite", "Invitation failed.", "Ok", null, "Generic/dialogues/pr_manager", "OKmessageButton", false, null);
		}

		// This second step runs whatever the invite's outcome was.
		if (!string.IsNullOrEmpty(CurrentMessage.FacebookID))
		{
			url = Config.ProfileServerUrl + "/Api/ViewClan";

			form = new WWWForm();
			form.AddField("name", WizardManager.Current.Profile.Name);
			form.AddField("clan_id", myClan);
			www = new WWW(url, form);
			yield return www;
			if (www.error == null)
			{
				LorleMex.Wizard.ViewClanReply reply = null;
				reply = JsonMapper.ToObject<LorleMex.Wizard.ViewClanReply>(www.text);

				if (reply != null && reply.error == null)
				{
					string clanName = reply.name;

					if (!string.IsNullOrEmpty(CurrentMessage.FacebookID))
					{
						// RequestFriends addresses the sender's Facebook ID from the local
						// Facebook user; RequestAny addresses the in-game name instead.
						WizardExtender.RequestFriends(WizardManager.Current, FB.UserId, new string[1] { CurrentMessage.FacebookID }, 7, myClan.ToString());
						Debug.Log("Feed for clan");
					}
					else
					{
						WizardExtender.RequestAny(WizardManager.Current, new string[0], new string[1] { CurrentMessage.Name }, 7, myClan.ToString());
					}

					GuiManager.ShowOKMessage2("Sent", "Your request has been sent to _s " + CurrentMessage.Nickname + "s_", "Ok", null, "Generic/dialogues/pr_manager", "OKmessageButton", false, null);
				}
				else
				{
					GuiManager.ShowOKMessage2("Error", reply.error, "Ok", null, "Generic/dialogues/pr_manager", "OKmessageButton", false, null);
				}
			}
			else
			{
				GuiManager.ShowOKMessage2("Error", www.error, "Ok", null, "Generic/dialogues/pr_manager", "OKmessageButton", false, null);
			}
		}
	}

	/// <summary>
	/// Fills the popup for one message. It shows the nickname, sets the mute button text from
	/// whether the sender's name is in MutedFriends, re-enables both invite colliders and positions
	/// the popup camera. The add-to-clan label is blanked here and then set by InitUserInfo.
	/// </summary>
	public void SetupUserInfo(LorleMex.Wizard.MessageReply ms)
	{
		CurrentMessage = ms;
		UserInfoName.text = CurrentMessage.Nickname;
		if (WizardManager.Current.Profile.MutedFriends.Contains(CurrentMessage.Name))
		{
			MuteLabel.TextKey = "UnMute";
		}
		else
		{
			MuteLabel.TextKey = "Mute";
		}

		UserInfo.SetActive (true);
		utiles.findChildByName<Action> (UserInfo, "InviteToFB").GetComponent<Collider>().enabled = true;
		utiles.findChildByName<Action> (UserInfo, "InviteToClan").GetComponent<Collider>().enabled = true;
		// Keeps the popup camera's x and z and copies only the chat camera's height plus 0.1, so
		// the popup tracks how far the chat has been scrolled.
		CameraForUserInfo.transform.localPosition = new Vector3(CameraForUserInfo.transform.localPosition.x, DragCamera.transform.localPosition.y+0.1f, CameraForUserInfo.transform.localPosition.z);
		UILabelDynamic addToClanLabel = AddToClan.gameObject.GetComponentInChildren<UILabelDynamic>();

		if (addToClanLabel)
		{
			addToClanLabel.TextKey = string.Empty;
		}
		
		StopCoroutine("InitUserInfo");
		StartCoroutine(InitUserInfo(ms));
	}

	/// <summary>
	/// Sets the label to Invite before its first yield, so the blank label left by SetupUserInfo is
	/// replaced in the same frame. After a good MyClan reply, it stores the local player's clan in
	/// myClan and switches to View clan when the selected sender has a positive ClanID. A failed
	/// request leaves myClan unchanged and the label on Invite.
	/// </summary>
	private IEnumerator InitUserInfo(LorleMex.Wizard.MessageReply ms)
	{
		UILabelDynamic addToClanLabel = AddToClan.gameObject.GetComponentInChildren<UILabelDynamic>();
		if (addToClanLabel)
		{
			addToClanLabel.TextKey = "Invite";
		}

		string url = Config.ProfileServerUrl + "/Api/MyClan";

		WWWForm form = new WWWForm();
		form.AddField("name", WizardManager.Current.Profile.Name);
		var www = new WWW(url, form);
		yield return www;
		if (www.error == null)
		{
			LorleMex.Wizard.MyClanReply reply = null;
			reply = JsonMapper.ToObject<LorleMex.Wizard.MyClanReply>(www.text);

			if (reply != null && reply.error == null)
			{
				myClan = reply.clan_id;
				if (ms.ClanID > 0 && addToClanLabel)
				{
					addToClanLabel.TextKey = "View clan";
				}
			}
		}
	}

	private void HandleReportUserOnClicked(Action self, object data)
	{
		// Passes the whole selected message to the report dialog.
		GuiManager.ShowReportUser (CurrentMessage);
	}

	private void HandleMuteOnClicked(Action self, object data)
	{
		// The label's text key doubles as the mute state: Mute, in any letter case, means the
		// sender is currently unmuted. The label flips only when WizardExtender reports success,
		// so a failed call leaves the button as it was.
		if (MuteLabel.TextKey.ToLower().CompareTo("mute") == 0)
		{
			if (WizardExtender.MuteFriend(WizardManager.Current, CurrentMessage.Name))
			{
				MuteLabel.TextKey = "UnMute";
			}
        }
		else
		{
			if (WizardExtender.UnMuteFriend(WizardManager.Current, CurrentMessage.Name))
			{
				MuteLabel.TextKey = "Mute";
			}
        }
	}

	/// <summary>
	/// Asks the Global button to click, which sets the starting tab, then begins support polling.
	/// Support polling keeps running while the panel is closed, because LoadSupportChatRoutine only
	/// exits early when the panel is open on another tab.
	/// </summary>
	private void StartSelection()
	{
        Global.OnClick();
        StartCoroutine("LoadSupportChatRoutine");
	}

    /// <summary>
    /// True while the panel is slid in. Chat loading fetches only while it is true. Support loading
    /// fetches in both states but draws bubbles only while it is true, and polls every 15 seconds
    /// while it is false.
    /// </summary>
    private bool isActive = false;

    /// <summary>
    /// Seconds between polls while the panel is open, used by both loaders.
    /// </summary>
    private float pingTime = 4f;
    /// <summary>
    /// Sent as the Limit of each fetch, and also caps how many bubbles one reply may add.
    /// </summary>
    private int MaxMessages = 25;
    /// <summary>
    /// Highest ID among the bubbles added so far. Mathf.Max raises it as each bubble is built, and
    /// it is sent as LastID on every fetch. Each place that empties the table sets it back to 0 at
    /// the same time.
    /// </summary>
    private int lastID = 0;
    /// <summary>
    /// LoadChatRoutine clears this on a transport error and sets it again on the next successful
    /// fetch. It decides whether that routine's normal reschedule runs.
    /// </summary>
    public bool isInternet = true;

    /// <summary>
    /// Channel flags. Each tab handler sets its own flag, clears the other three, and returns at
    /// once if its flag is already set. The friends handler clears its flag again when there is no
    /// Facebook login, leaving all four false; opening the panel then starts neither load routine.
    /// </summary>
    private bool isGlobal = false;
    private bool isClan = false;
    private bool isFriends = false;
    private bool isSupport = false;

    /// <summary>
    /// Toggles the panel. Every call first refreshes the online status, stops every coroutine,
    /// empties the table, resets lastID and the scroll camera, and clicks Support when the unread
    /// badge is showing. Opening plays the slide-in, calls DisableAll on the main GUI's
    /// cameraRotate, and restarts the loader for the current tab. Closing plays the slide-out,
    /// calls EnableAll, and restarts support polling so replies can raise the badge. The reward GUI
    /// is hidden on every call.
    /// </summary>
    public void HandleSliderOnClicked(Action self, object data)
    {
		
		Debug.Log("HandleSliderOnClicked");
		GarageLabel.text = WizardManager.Current.Profile.GetMyFacebookName();
		// CheckInternetConnection decides whether sending is allowed. When offline, the send icon
		// is swapped for the disabled one, and both the button and the input lose their colliders.
		if (TelvabexGUI.MainGui.CheckInternetConnection())
		{
			Status.File = "team_creation/ready_sign";
			ErrorLabel.gameObject.SetActive(false);
			utiles.findChildByName<UITextureDynamic>(Send.gameObject, "icon").File = "chat/send_button";
			Send.collider.enabled = true;
			UserInput.collider.enabled = true;
		}
		else
		{
			Status.File = "team_creation/offline";
			ErrorLabel.text = "You are offline!";
			ErrorLabel.gameObject.SetActive(true);
			utiles.findChildByName<UITextureDynamic>(Send.gameObject, "icon").File = "chat/chat_button_disable";
			Send.collider.enabled = false;
			UserInput.collider.enabled = false;
		}

        // Stopping everything before the table is cleared keeps a pending loader from resuming and
        // adding bubbles after the reset.
        StopAllCoroutines();
        // Removing each bubble from Table.children, as well as destroying it, matters because
        // Destroy takes effect only at the end of the frame, and the load routines index
        // Table.children when renaming.
        foreach (Transform child in Table.transform)
        {
            Table.children.Remove(child);
            GameObject.Destroy(child.gameObject);
        }
        lastID = 0;
		// Every place that empties the table returns the scroll camera to this same y value,
		// keeping its x and z.
		DragCamera.transform.localPosition = new Vector3(DragCamera.transform.localPosition.x, -0.6605225f, DragCamera.transform.localPosition.z);

		if (NotificationIcon.activeSelf)
			Support.OnClick();

        Animation anim = GetComponent<Animation>();
        UserInfo.gameObject.SetActive(false);

		NotificationIcon.SetActive(false);

        isActive = !isActive;

        // A second stop clears anything started during the steps above, such as by the Support
        // click, before the tab's routines are restarted.
        StopAllCoroutines();
        if (isActive)
        {
			if (TelvabexGUI.MainGui.cameraRotate != null){
				TelvabexGUI.MainGui.cameraRotate.DisableAll (this);
			}

            // PlayMode.StopAll cuts off a slide that is still playing in the other direction.
            anim.Play("ChatGUI_SlideIn", PlayMode.StopAll);
            SliderIcon.File = "chat/close_chat";
            if (isGlobal || isClan || isFriends)
            {
                StartCoroutine("MyClan");
				StartCoroutine("LoadChatRoutine");
            }
            else if (isSupport)
            {
				NotificationIcon.SetActive (false);
                StartCoroutine("LoadSupportChatRoutine");
            }
			UserInput.selected = true;
            if (isGlobal)
            {
				Global.OnClick();
            }
            else if (isFriends)
            {
				Friends.OnClick();
            }
            else if (isSupport)
            {
				Support.OnClick();
            }
        }
        else
        {
            anim.Play("ChatGUI_SlideOut", PlayMode.StopAll);
            SliderIcon.File = "chat/open_chat";

			if (TelvabexGUI.MainGui.cameraRotate != null){
				TelvabexGUI.MainGui.cameraRotate.EnableAll (this);
			}
            
			
            // Polling continues while the panel is closed. LoadSupportChatRoutine then waits 15
            // seconds between fetches and only checks for an answered post to light
            // NotificationIcon.
            StopCoroutine("LoadSupportChatRoutine");
            StartCoroutine("LoadSupportChatRoutine");
        }
	
		TelvabexGUI.MainGui.rewardGui.gameObject.SetActive(false);
    }


    /// <summary>
    /// Toggles the panel like the slider does, then shows the reward GUI that the toggle just hid.
    /// </summary>
    public void HandleCloseOnClicked(Action self, object data)
    {
        HandleSliderOnClicked(self, data);
		TelvabexGUI.MainGui.rewardGui.gameObject.SetActive(true);
    }

    private void HandleHelpOnClicked(Action self, object data)
    {
    }

    private void HandleSendOnClicked(Action self, object data)
    {
		// Empty input is ignored outright. Input made only of whitespace is passed on, and the
		// post routines clear it.
		if (UserInput.text.Length <= 0)
			return;

        UserInfo.gameObject.SetActive(false);
        if (isGlobal || isClan || isFriends)
        {
			// Posting to the clan needs a known clan. myClan comes from MyClan or InitUserInfo and
			// stays 0 until one of them succeeds.
			if (isClan)
			{
				if (myClan <= 0)
				{
					ErrorLabel.text = "Become a clan member!";
					ErrorLabel.gameObject.SetActive(true);
					return;
				}
			}
            // The poll is stopped before posting; PostMessageRoutine restarts it once the server
            // replies, so the new message arrives with the next fetch.
            StopCoroutine("LoadChatRoutine");
            StopCoroutine("PostMessageRoutine");
            StartCoroutine("PostMessageRoutine");
        }
        else if (isSupport)
        {
            StopCoroutine("LoadSupportChatRoutine");
            StopCoroutine("PostSupportMessageRoutine");
            StartCoroutine("PostSupportMessageRoutine");
        }
    }

    /// <summary>
    /// The local player's clan ID, 0 until a MyClan reply sets it. The clan tab, the send handler
    /// and the add-to-clan action all treat zero or less as having no clan.
    /// </summary>
    int myClan = 0;

    private void HandleSupportOnClicked(Action self, object data)
    {
        // Unlike the other tabs, switching to support also hides the unread badge and stops every
        // coroutine, so a running chat poll ends here. Support loading then restarts from lastID
        // 0.
        if (isSupport) return;

        isGlobal = false;
        isClan = false;
        isFriends = false;
        isSupport = true;
        
		UserInfo.gameObject.SetActive(false);
		NotificationIcon.SetActive (false);

        ErrorLabel.gameObject.SetActive(false);
        JoinClan.gameObject.SetActive(false);
        UserInput.enabled = true;
        Send.gameObject.SetActive(true);

        foreach (Transform child in Table.transform)
        {
            Table.children.Remove(child);
            GameObject.Destroy(child.gameObject);
        }
		DragCamera.transform.localPosition = new Vector3(DragCamera.transform.localPosition.x, -0.6605225f, DragCamera.transform.localPosition.z);
        StopAllCoroutines();
        StopCoroutine("LoadSupportChatRoutine");
        lastID = 0;
        StartCoroutine("LoadSupportChatRoutine");
        if (isActive) UserInput.selected = true;
    }

    private void HandleFriendsOnClicked(Action self, object data)
    {
        if (isFriends) return;

        isGlobal = false;
        isClan = false;
        isFriends = true;
        isSupport = false;

        UserInfo.gameObject.SetActive(false);
        ErrorLabel.gameObject.SetActive(false);
        JoinClan.gameObject.SetActive(false);
        UserInput.enabled = true;
        Send.gameObject.SetActive(true);

        foreach (Transform child in Table.transform)
        {
            Table.children.Remove(child);
            GameObject.Destroy(child.gameObject);
        }
		DragCamera.transform.localPosition = new Vector3(DragCamera.transform.localPosition.x, -0.6605225f, DragCamera.transform.localPosition.z);

        StopCoroutine("LoadChatRoutine");
        lastID = 0;
        // Friends chat needs a Facebook login. Without one, the flag is cleared again, input and
        // sending are disabled and no loader starts, so a later Friends click runs this check
        // again.
        if ((WizardManager.Current.Profile.FacebookMe == null) ||
            ( string.IsNullOrEmpty(WizardManager.Current.Profile.FacebookMe.FBId)))
        {
            isFriends = false;
            ErrorLabel.text = "Please Login with facebook";
            ErrorLabel.gameObject.SetActive(true);
            UserInput.enabled = false;
            Send.gameObject.SetActive(false);
            return;
        }
        StartCoroutine("LoadChatRoutine");
        if (isActive) UserInput.selected = true;
    }

    private void HandleClanOnClicked(Action self, object data)
    {
        // Here the table is emptied before the flags change. Without a known clan, the tab stays
        // selected but shows the join prompt and the JoinClan button, disables sending, and starts
        // no loader.
        if (isClan) return;

        foreach (Transform child in Table.transform)
        {
            Table.children.Remove(child);
            GameObject.Destroy(child.gameObject);
        }

        isGlobal = false;
        isClan = true;
        isFriends = false;
        isSupport = false;
        
		UserInfo.gameObject.SetActive(false);
        ErrorLabel.gameObject.SetActive(false);
        JoinClan.gameObject.SetActive(false);
        UserInput.enabled = true;
        Send.gameObject.SetActive(true);
		DragCamera.transform.localPosition = new Vector3(DragCamera.transform.localPosition.x, -0.6605225f, DragCamera.transform.localPosition.z);

        StopCoroutine("LoadChatRoutine");
        lastID = 0;
        if (myClan <= 0)
        {
            ErrorLabel.text = "Please join any clan!";
            ErrorLabel.gameObject.SetActive(true);
            JoinClan.gameObject.SetActive(true);
            UserInput.enabled = false;
            Send.gameObject.SetActive(false);
        }
        else
        {
            StartCoroutine("LoadChatRoutine");
        }
        if (isActive) UserInput.selected = true;
    }

	private void HandleGlobalOnClicked(Action self, object data)
    {
        // Clears the table and restarts LoadChatRoutine from lastID 0. The loader exits at once
        // while the panel is closed, so this costs no request until the panel opens.
        if (isGlobal) return;

        isGlobal = true;
        isClan = false;
        isFriends = false;
        isSupport = false;

        UserInfo.gameObject.SetActive(false);
        ErrorLabel.gameObject.SetActive(false);
        JoinClan.gameObject.SetActive(false);
        UserInput.enabled = true;
        Send.gameObject.SetActive(true);

        foreach (Transform child in Table.transform)
        {
            Table.children.Remove(child);
            GameObject.Destroy(child.gameObject);
        }
		DragCamera.transform.localPosition = new Vector3(DragCamera.transform.localPosition.x, -0.6605225f, DragCamera.transform.localPosition.z);

        StopCoroutine("LoadChatRoutine");
        lastID = 0;
        StartCoroutine("LoadChatRoutine");
        if (isActive) UserInput.selected = true;
    }

    /// <summary>
    /// Posts a PostMessageRequest as JSON in the req field, along with the player's name. Every
    /// outcome of the request restarts LoadChatRoutine: success, a server error, a parse exception,
    /// or a transport error. Only a transport error shows the connection message, and only success
    /// reselects the input.
    /// </summary>
    private IEnumerator PostMessageRoutine()
    {
        if (UserInput.text.Trim().Length > 0)
        {
            LorleMex.Wizard.PostMessageRequest req = new LorleMex.Wizard.PostMessageRequest();
            req.ToClan = isClan;
            req.Message = UserInput.text;
            // Cleared before the request is sent, so the typed text is not kept if the post fails.
            UserInput.text = string.Empty;
            if (isFriends)
            {
                var p = WizardManager.Current.Profile;
                // The recipient list is the player's own name followed by each Facebook game
                // player's ProfileId. With 2 such players, the array has 3 entries, and index 0
                // holds the player.
                req.Friends = new string[p.FacebookGamePlayers.Count+1];
                req.Friends[0] = WizardManager.Current.Profile.Name;
                for (int i = 0; i < p.FacebookGamePlayers.Count; i++)
                {
                    req.Friends[i+1] = p.FacebookGamePlayers[i].ProfileId;
                }
            }
            Debug.Log("Client  : post message req " + JsonMapper.ToJson(req));

			string url = Config.ProfileServerUrl + "/Api/PostMessage";

            WWWForm form = new WWWForm();
            form.AddField("name", WizardManager.Current.Profile.Name);
            form.AddField("req", JsonMapper.ToJson(req));
            var www = new WWW(url, form);
            yield return www;
            Debug.Log("Server : post message reply " + www.text);
            if (www.error == null)
            {
                ErrorLabel.gameObject.SetActive(false);
                try
                {
                    var reply = JsonMapper.ToObject<LorleMex.Wizard.PostMessageReply>(www.text);
                    if (reply.Error == null)
                    {
                        UserInput.text = string.Empty;
                        StopCoroutine("LoadChatRoutine");
                        StartCoroutine("LoadChatRoutine");
						if (isActive)
							UserInput.selected = true;
                    }
                    else
                    {
                        Debug.LogError(reply.Error);
                        StopCoroutine("LoadChatRoutine");
                        StartCoroutine("LoadChatRoutine");
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError(e.Message + "request result is : " + www.text);
                    StopCoroutine("LoadChatRoutine");
                    StartCoroutine("LoadChatRoutine");
                    yield break;
                }
            }
            else
            {
                Debug.LogError(www.error);
                ErrorLabel.text = "Recheck your internet connection";
                ErrorLabel.gameObject.SetActive(true);
                StopCoroutine("LoadChatRoutine");
                StartCoroutine("LoadChatRoutine");
            }
        }
        else
        {
            UserInput.text = string.Empty;
        }
    }

    /// <summary>
    /// Handles one fetch-and-reschedule step for the three chat tabs, and does nothing for support
    /// or while the panel is closed. It sends a GetMessagesRequest with the limit, the clan and
    /// global flags, the friends list on the friends tab, and lastID. It then filters muted
    /// senders, adds bubbles, and starts itself again by name after pingTime seconds.
    /// </summary>
    private IEnumerator LoadChatRoutine()
    {
        if ((isGlobal || isClan || isFriends))
        {
            if (!isActive) yield break;
            LorleMex.Wizard.GetMessagesRequest req = new LorleMex.Wizard.GetMessagesRequest();
            req.Limit = MaxMessages;
            req.Clan = isClan;
            req.Global = isGlobal;
            if (isFriends)
            {
                var p = WizardManager.Current.Profile;
                req.Friends = new string[p.FacebookGamePlayers.Count+1];
                req.Friends[0] = WizardManager.Current.Profile.Name;
                for (int i = 0; i < p.FacebookGamePlayers.Count; i++)
                {
                    req.Friends[i+1] = p.FacebookGamePlayers[i].ProfileId;
                }
            }
            req.LastID = lastID;

			string url = Config.ProfileServerUrl + "/Api/GetMessage";
		
            WWWForm form = new WWWForm();
            form.AddField("name", WizardManager.Current.Profile.Name);
            form.AddField("req", JsonMapper.ToJson(req));
            var www = new WWW(url, form);
            yield return www;
            if (www.error == null)
            {
                isInternet = true;
                try
                {
                    var reply = JsonMapper.ToObject<LorleMex.Wizard.GetMessagesReply>(www.text);
                    List<LorleMex.Wizard.MessageReply> msgs = new List<LorleMex.Wizard.MessageReply>();
                    for (int i = 0; i < reply.Messages.Length; i++)
                    {
                        // Messages from senders in MutedFriends are normally dropped. One is still
                        // kept when no bubble in the table carries that name on its label, and, if
                        // the table is empty, no message already collected in this batch has that
                        // name.
                        if (!WizardManager.Current.Profile.MutedFriends.Contains(reply.Messages[i].Name))
                        {
                            msgs.Add(reply.Messages[i]);
                        }
                        else
                        {

                            bool success = true;
                            for (int j = 0; j < Table.transform.childCount; j++)
                            {
                                ChatBubble ch = Table.transform.GetChild(j).GetComponent<ChatBubble>();

                                if (reply.Messages[i].Name.Equals(ch.Name.text))
                                {
                                    success = false;
                                    break;
                                }
                            }

                            if (Table.transform.childCount == 0)
                            {
                                foreach (LorleMex.Wizard.MessageReply m in msgs)
                                {
                                    if (m.Name.Equals(reply.Messages[i].Name))
                                    {
                                        success = false;
                                        break;
                                    }
                                }

                            }

                            if (success)
                            {
                                msgs.Add(reply.Messages[i]);
                            }
                        }
                    }

                    // Existing bubbles are renamed to follow the new ones. With 3 on screen and 2
                    // new messages, the old ones become 02, 03 and 04 and the new ones 00 and 01,
                    // so the sorted table puts the new batch ahead of the old. Two-digit zero
                    // padding keeps name order equal to number order for indexes below 100.
                    if ((reply.Error == null) && (msgs != null) && (msgs.Count > 0))
                    {
                        Table.sorted = true;
                        for (int i = 0; i < Table.children.Count; i++)
                        {
                            var index = msgs.Count + i;
                            if (index < 10)
                            {
                                Table.children[i].name = "0"+index;
                            }
                            else
                            {
                                Table.children[i].name = index.ToString();
                            }
                        }
                        for (int i = 0; i < msgs.Count; i++)
                        {
                            // Messages beyond MaxMessages in one reply are not drawn, and their
                            // IDs do not raise lastID.
                            if (i >= MaxMessages)
                            {
                                break;
                            }
                            var go = Instantiate(ChatBubblePrefab) as GameObject;
                            if (i < 10)
                            {
                                go.name = "0" + i;
                            }
                            else
                            {
                                go.name = i.ToString();
                            }
                            go.transform.parent = Table.transform;
                            go.transform.localPosition = Vector3.zero;
                            go.transform.localScale = new Vector3(1f, 1f, 1f);
                            go.GetComponent<ChatBubble>().Setup(msgs[i]);
                            go.GetComponent<UIDragCamera>().draggableCamera = DragCamera;
                            // Any UIPanel on the prefab copy is removed, so the bubble is not
                            // drawn as a separate panel.
                            UIPanel p = go.GetComponent<UIPanel>();
                            if (p != null)
                            {
                                Destroy(p);
                            }
                            lastID = Mathf.Max(lastID, msgs[i].ID);
                            Table.repositionNow = true;
                        }
                        Table.repositionNow = true;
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
                // On a transport error, isInternet is cleared and the routine retries once after
                // pingTime. Because isInternet is then false, the reschedule below is skipped and
                // only this retry runs.
                Debug.LogError(www.error);
                isInternet = false;
                yield return new WaitForSeconds(pingTime);
                StartCoroutine("LoadChatRoutine");
            }
            // On the normal path, one new instance starts per cycle, by name, so
            // StopCoroutine("LoadChatRoutine") elsewhere can cancel it.
            if (isInternet)
            {
                yield return new WaitForSeconds(pingTime);
                StartCoroutine("LoadChatRoutine");
            }
        }
    }


    void Reposition()
    {
        Table.Reposition();
    }

    /// <summary>
    /// The support version of PostMessageRoutine: it posts a PostPostRequest holding only the
    /// message text, and each outcome of the request starts LoadSupportChatRoutine again.
    /// </summary>
    private IEnumerator PostSupportMessageRoutine()
    {
        if (UserInput.text.Trim().Length > 0)
        {
            LorleMex.Wizard.PostPostRequest req = new LorleMex.Wizard.PostPostRequest();
            req.Message = UserInput.text;
            UserInput.text = string.Empty;

            WWWForm form = new WWWForm();
            form.AddField("name", WizardManager.Current.Profile.Name);
            form.AddField("req", JsonMapper.ToJson(req));


			string url = Config.ProfileServerUrl + "/Api/PostPost";

            var www = new WWW(url, form);
            yield return www;
            if (www.error == null)
            {
                ErrorLabel.gameObject.SetActive(false);
                try
                {
                    var reply = JsonMapper.ToObject<LorleMex.Wizard.PostPostReply>(www.text);
                    if (reply.Error == null)
                    {
                        StopCoroutine("LoadSupportChatRoutine");
                        StartCoroutine("LoadSupportChatRoutine");
						if (isActive)
							UserInput.selected = true;
                    }
                    else
                    {
                        Debug.LogError(reply.Error);
                        StartCoroutine("LoadSupportChatRoutine");
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError(e.Message + "request result is : " + www.text);
                    StartCoroutine("LoadSupportChatRoutine");
                    yield break;
                }
            }
            else
            {
                Debug.LogError(www.error);
                ErrorLabel.text = "Recheck your internet connection";
                ErrorLabel.gameObject.SetActive(true);
                StartCoroutine("LoadSupportChatRoutine");
            }
        }
        else
        {
            UserInput.text = string.Empty;
        }
    }

    /// <summary>
    /// Polls support posts. It exits at once only when the panel is open on another tab. While
    /// closed, it still fetches so an answered post can light NotificationIcon. While open on the
    /// support tab, it draws bubbles the same way LoadChatRoutine does. Unless it exits at the
    /// start, it reschedules itself even after a failed request.
    /// </summary>
    private IEnumerator LoadSupportChatRoutine()
    {

        if (isActive && (!isSupport))
        {
            yield break;
        }
        LorleMex.Wizard.GetPostsRequest req = new LorleMex.Wizard.GetPostsRequest();
        req.Limit = MaxMessages;
        req.LastID = lastID;


        WWWForm form = new WWWForm();
        form.AddField("name", WizardManager.Current.Profile.Name);
        form.AddField("req", JsonMapper.ToJson(req));

		string url = Config.ProfileServerUrl + "/Api/GetPosts";

        var www = new WWW(url, form);
        yield return www;
        if (www.error == null)
        {
            try
            {
                var reply = JsonMapper.ToObject<LorleMex.Wizard.GetPostsReply>(www.text);
                if ((reply.Error == null) && (reply != null) && (reply.Posts.Length > 0))
                {
                    // The per-player key holds the last post ID drawn on the support tab, or -1 if
                    // none yet. The badge lights only while the panel is closed, when the first
                    // post has an AnsweredBy value and its ID differs from the stored one. For
                    // example, a stored 40 with an answered first post 42 lights the badge.
                    int lastSupportMsgID = PlayerPrefs.GetInt(WizardManager.Current.Profile.Name + "_LastSupportMsgID", -1);
                    if (!string.IsNullOrEmpty(reply.Posts[0].AnsweredBy) && !isActive && (lastSupportMsgID != reply.Posts[0].ID))
                    {
                        NotificationIcon.SetActive(true);
                    }
                   
                    if (isActive)
                    {
                        Table.sorted = true;
                        for (int i = 0; i < Table.children.Count; i++)
                        {
                            var index = reply.Posts.Length + i;
                            if (index < 10)
                            {
                                Table.children[i].name = "0"+index;
                            }
                            else
                            {
                                Table.children[i].name = index.ToString();
                            }
                        }
                        for (int i = 0; i < reply.Posts.Length; i++)
                        {
                            if (i >= MaxMessages)
                            {
                                break;
                            }
                            var go = Instantiate(ChatBubblePrefab) as GameObject;
                            if (i < 10)
                            {
                                go.name = "0" + i;
                            }
                            else
                            {
                                go.name = i.ToString();
                            }
                            go.transform.parent = Table.transform;
                            go.transform.localPosition = Vector3.zero;
                            go.transform.localScale = new Vector3(1f, 1f, 1f);
                            go.GetComponent<ChatBubble>().SetupSupport(reply.Posts[i]);
                            go.GetComponent<UIDragCamera>().draggableCamera = DragCamera;
                            UIPanel p = go.GetComponent<UIPanel>();
                            if (p != null)
                            {
                                Destroy(p);
                            }
                            lastID = Mathf.Max(lastID, reply.Posts[i].ID);
                            // Saved after each bubble, so the stored value ends as the highest
                            // post ID drawn; the badge check compares against it.
                            PlayerPrefs.SetInt(WizardManager.Current.Profile.Name + "_LastSupportMsgID", lastID);
                            Table.repositionNow = true;
                        }
                        Table.repositionNow = true;
                    }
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
        if (isActive)
        {
            yield return new WaitForSeconds(pingTime);
        }
        else
        {
            yield return new WaitForSeconds(15f);
        }
        // Other support polls started by name are stopped before the next one is started.
        StopCoroutine("LoadSupportChatRoutine");
        StartCoroutine("LoadSupportChatRoutine");
    }

    /// <summary>
    /// Refreshes myClan from the server for the local player. When the clan tab is showing and the
    /// player has no clan, it shows the join prompt. A failed request leaves myClan as it was.
    /// </summary>
    public IEnumerator MyClan()
    {
        string url = Config.ProfileServerUrl + "/Api/MyClan";

        WWWForm form = new WWWForm();
        form.AddField("name", WizardManager.Current.Profile.Name);
        var www = new WWW(url, form);
        yield return www;
        if (www.error == null)
        {
            LorleMex.Wizard.MyClanReply reply = null;
            reply = JsonMapper.ToObject<LorleMex.Wizard.MyClanReply>(www.text);

            if (reply != null && reply.error == null)
            {
                myClan = reply.clan_id;
                if (myClan <= 0 && isClan)
                {
                    ErrorLabel.text = "Please join any clan!";
                    ErrorLabel.gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Looks up the clan of the player named by player_id. When that clan is positive, it reads the
    /// clan and sends CurrentMessage's sender a request with the number 7 and that clan ID, then
    /// shows a confirmation. CurrentMessage must already be set by SetupUserInfo.
    /// </summary>
    public IEnumerator GetClanName(string player_id)
    {
		string url = Config.ProfileServerUrl + "/Api/MyClan";
        // Starts at -1, so a failed lookup or an error reply skips the second request.
        int clan_id = -1;

        WWWForm form = new WWWForm();
        form.AddField("name", player_id);

        var www = new WWW(url, form);
        yield return www;
        if (www.error == null)
        {
            LorleMex.Wizard.MyClanReply reply = null;
            reply = JsonMapper.ToObject<LorleMex.Wizard.MyClanReply>(www.text);

            if (reply != null && reply.error == null)
            {
                clan_id = reply.clan_id;
            }
        }

        if (clan_id > 0)
        {
            url = Config.ProfileServerUrl + "/Api/ViewClan";

            form = new WWWForm();
            form.AddField("name", player_id);
            form.AddField("clan_id", clan_id);
            www = new WWW(url, form);
            yield return www;
            if (www.error == null)
            {
                LorleMex.Wizard.ViewClanReply reply = null;
                reply = JsonMapper.ToObject<LorleMex.Wizard.ViewClanReply>(www.text);

                if (reply != null && reply.error == null)
                {
                    string clanName = reply.name;

                    if (!string.IsNullOrEmpty(CurrentMessage.FacebookID))
                    {
                        WizardExtender.RequestFriends(WizardManager.Current, FB.UserId, new string[1] { CurrentMessage.FacebookID }, 7, clan_id.ToString());
                        Debug.Log("Feed for clan");
                    } else {
                        WizardExtender.RequestAny(WizardManager.Current, new string[0], new string[1] { CurrentMessage.Name }, 7, clan_id.ToString());
                    }

                    GuiManager.ShowOKMessage2("Sent", "Your request has been sent to _s " + CurrentMessage.Nickname + "s_", "Ok", null, "Generic/dialogues/pr_manager", "OKmessageButton", false, null);
                }
                else
                {
                    GuiManager.ShowOKMessage2("Error", reply.error, "Ok", null, "Generic/dialogues/pr_manager", "OKmessageButton", false, null);
                }
            }
            else
            {
                GuiManager.ShowOKMessage2("Error", www.error, "Ok", null, "Generic/dialogues/pr_manager", "OKmessageButton", false, null);
            }
        }
    }

    /// <summary>
    /// Sends only when the input holds something besides whitespace; otherwise, the text is left as
    /// it is.
    /// </summary>
    public void OnChatDone()
    {
        if (UserInput.text.Trim().Length > 0)
        {
            HandleSendOnClicked(null, null);
        }
    }

}
