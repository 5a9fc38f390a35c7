/*
 * Drives a friend-challenge screen built on FacebookGuiManager. Enabling it with an empty friend
 * list runs StartNow, which resets the bars and hooks each button to its handler. StartNow then
 * warns about no connection, asks the player to log in, or starts the LoadFriends coroutine. A
 * login change, raised through Profile.OnFacebookLogInStatusChanged, closes the open message and
 * reloads friends when logged in. The button handlers read the FBAskUser rows under Offset and
 * pass the chosen IDs to DoRequestForChallenge or DoRequest, while RefreshHud turns the profile's
 * friend, invited and game-player counts into bar values and labels.
 */
#region usings
using System.Collections.Generic;
using LorleMex;
using UnityEngine;
// alias removed
#endregion usings

/// <summary>
/// Custom wizard for Facebook Challenge
/// </summary>
public class FacebookChallengeManager : FacebookGuiManager
{
	#region methods


	/// <summary>
	/// Role according to NGui
	/// </summary>
	private void Start()
	{
		// Paired with the removal in OnDestroy, so the profile event stops reaching this screen
		// once it is gone.
		Profile.OnFacebookLogInStatusChanged += OnFBLogInChanged;
	}


	/// <summary>
	/// Role according to NGui
	/// </summary>
	void OnDestroy()
	{
		if (!WizardManager.ApplicationIsQuiting) // to prevent m_Instance to be re-instantiated at destroy
		{
			// While the application is quitting, the handler is left attached.
			Profile.OnFacebookLogInStatusChanged -= OnFBLogInChanged;
		}
	}

	private void OnEnable()
	{
		// An empty Offset means no friend rows have been built yet, so the screen starts as a
		// challenge request; re-enabling a screen that already lists friends keeps its rows.
		if (Offset.transform.childCount == 0)
			StartNow(LorleMex.Wizard.RequestType.ChallengeFriend);
	}


	public void StartNow(LorleMex.Wizard.RequestType type)
	{
		base.StartNow(type);

		// Bars start at zero; RefreshHud only overwrites them when the friend count is above zero.
		RespondedBar.sliderValue = 0;
		RequestedBar.sliderValue = 0;

		// Both start hidden; RefreshHud turns Joined back on only in the partly-joined case.
		Joined.gameObject.SetActive(false);
		Invited.gameObject.SetActive(false);

		// Each handler is removed before being added because StartNow can run many times.
		// Delegates for the same target and method compare equal, so the removal drops an earlier
		// subscription and a click never fires a handler twice.
		SelectAll.OnClicked -= new Action.OnClickedHandler(HandleSelectAllOnClicked);
		SelectAll.OnClicked += new Action.OnClickedHandler(HandleSelectAllOnClicked);
		SelectNone.OnClicked -= new Action.OnClickedHandler(HandleSelectNoneOnClicked);
		SelectNone.OnClicked += new Action.OnClickedHandler(HandleSelectNoneOnClicked);
		AskFriends.OnClicked -= new Action.OnClickedHandler(HandleAskFriendsOnClicked);
		AskFriends.OnClicked += new Action.OnClickedHandler(HandleAskFriendsOnClicked);
		SendToAll.OnClicked -= new Action.OnClickedHandler(HandleSendToAllOnClicked);
		SendToAll.OnClicked += new Action.OnClickedHandler(HandleSendToAllOnClicked);
		Joined.OnClicked -= new Action.OnClickedHandler(HandleJoinedOnClicked);
		Joined.OnClicked += new Action.OnClickedHandler(HandleJoinedOnClicked);
		Invited.OnClicked -= new Action.OnClickedHandler(HandleInvitedOnClicked);
		Invited.OnClicked += new Action.OnClickedHandler(HandleInvitedOnClicked);
		Challenge.OnClicked -= new Action.OnClickedHandler(HandleChallengeOnClicked);
		Challenge.OnClicked += new Action.OnClickedHandler(HandleChallengeOnClicked);

		Title.text = "Challenge Friends";
		Description.text = "Challenge your friends and beat them!";
		Responded.text = string.Empty;
		Requested.text = string.Empty;

		if (NoFriendLeft != null)
			NoFriendLeft.SetActive(false);

		// Checked in order: no connection shows a notice, a logged-out player gets a login prompt
		// handled by CancelLogin and LoginNow, and only a connected, logged-in player loads
		// friends.
		if (!TelvabexGUI.MainGui.CheckInternetConnection())
		{
			GuiManager.ShowOKMessage(gameObject, "No Internet", "Generic/dialogues/pr_manager",
				"Please connect to internet and try again", "Ok", string.Empty, string.Empty, string.Empty);
		}

		else if (!FB.IsLoggedIn)
		{
			GuiManager.ShowMessageTwoButtons2("Login", "Login with your facebook account and earn extra rewards!",
				"Not now", "Sure!",
				new Action.OnClickedHandler(CancelLogin), new Action.OnClickedHandler(LoginNow)
				, "Generic/dialogues/pr_manager");
		}

		else
		{
			// Stopping first keeps a single LoadFriends run alive when StartNow or a login change
			// restarts it.
			StopAllCoroutines();
			StartCoroutine(LoadFriends());
		}
	}

	private void HandleJoinedOnClicked(Action self, object data)
	{
		// Despite its name, the list gathers every row's ID: each checkbox is ticked and all
		// listed friends get a challenge request.
		List<string> unselected = new List<string>();
		foreach (Transform c in Offset.transform)
		{
			FBAskUser friend = c.GetComponent<FBAskUser>();
			friend.CheckBox.isChecked = true;
			unselected.Add(friend.ID);
		}

		DoRequestForChallenge(unselected); // this is a challenge request

	}

	private void HandleChallengeOnClicked(Action self, object data)
	{
		List<string> selected = new List<string>();
		foreach (Transform c in Offset.transform)
		{
			FBAskUser friend = c.GetComponent<FBAskUser>();
			if (friend.CheckBox.isChecked)
			{
				selected.Add(friend.ID);
			}
		}

		if (selected.Count == 0)
		{
			GuiManager.ShowOKMessage(gameObject, "No friends selected", "Generic/dialogues/pr_manager",
				"You must select friends to send requests", "Ok", string.Empty, string.Empty, string.Empty);
			return;
		}

		// Selected IDs are split by whether the friend is in FacebookGamePlayers. For selected A,
		// B, C with only A a game player, A gets a challenge and B and C get a plain request; each
		// call is skipped when its list is empty.
		List<string> selectedID = new List<string>();
		List<string> selectedNonID = new List<string>();

		foreach (string ID in selected)
		{
			if (ProfileUtility.Contains(WizardManager.Current.Profile.FacebookGamePlayers, ID))
			{
				selectedID.Add(ID);
			}
			else
			{
				selectedNonID.Add(ID);
			}
		}

		if (selectedID.Count > 0) // requesting challenge to those ID's
		{
			DoRequestForChallenge(selectedID);
		}

		if (selectedNonID.Count > 0) // just send them request to play game!
		{
			DoRequest(selectedNonID, false);	
		}

	}

	private void HandleInvitedOnClicked(Action self, object data)
	{
		ProfileV0 profile = WizardManager.Current.Profile;

		List<string> pending = new List<string>();
		// Pending friends are those invited but not yet in FacebookGamePlayers, e.g. invited A, B,
		// C with B playing gives A and C; this is the only handler here that passes true to
		// DoRequest.
		for (int i = 0; i < profile.InvitedFriends.Count; i++)
		{
			if (!ProfileUtility.Contains(profile.FacebookGamePlayers, profile.InvitedFriends[i]))
			{
				pending.Add(profile.InvitedFriends[i]);
			}
		}

		Debug.Log("pending friends count : " + pending.Count);

		DoRequest(pending, true);
	}

	private void HandleSendToAllOnClicked(Action self, object data)
	{
		// Ticks every row and requests all listed friends, whatever was selected before.
		List<string> unselected = new List<string>();
		foreach (Transform c in Offset.transform)
		{
			FBAskUser friend = c.GetComponent<FBAskUser>();
			friend.CheckBox.isChecked = true;
			unselected.Add(friend.ID);
		}

		DoRequest(unselected,false);

	}

	private void HandleAskFriendsOnClicked(Action self, object data)
	{
		// Only ticked rows are requested; with none ticked, a notice is shown and nothing is sent.
		List<string> selected = new List<string>();
		foreach (Transform c in Offset.transform)
		{
			FBAskUser friend = c.GetComponent<FBAskUser>();
			if (friend.CheckBox.isChecked)
			{
				selected.Add(friend.ID);
			}
		}

		if (selected.Count == 0)
		{
			GuiManager.ShowOKMessage(gameObject, "No friends selected", "Generic/dialogues/pr_manager",
				"You must select friends to send requests", "Ok", string.Empty, string.Empty, string.Empty);
			return;
		}

		DoRequest(selected,false);
	}

	public void OnFBLogInChanged()
	{
		Debug.Log("FB.IsLoggedIn = " + FB.IsLoggedIn);
		Debug.Log("FB.UserId = " + FB.UserId);

		// Closes the open message, such as the login prompt from StartNow, before acting on the
		// new state; a failed login is only logged.
		GuiManager.DestroyMessage();

		if (FB.IsLoggedIn)
		{
			StopAllCoroutines();
			StartCoroutine(LoadFriends());
		}
		else
		{
			Debug.Log(" FBInviteManager : Login Failed! ");
		}
	}

	public override void RefreshHud()
	{
		
		// Guards the divisions against a zero friend count. For example, 20 friends with 5 invited
		// and 4 players give 0.25 and 0.2, while with no friends the bars keep their last values.
		if (WizardManager.Current.Profile.FacebookFriends.Count > 0)
		{
			RequestedBar.sliderValue = ((float)WizardManager.Current.Profile.InvitedFriends.Count / (float)WizardManager.Current.Profile.FacebookFriends.Count);
			RespondedBar.sliderValue = ((float)WizardManager.Current.Profile.FacebookGamePlayers.Count / (float)WizardManager.Current.Profile.FacebookFriends.Count);
		}

		// The invited bar is hidden on every refresh, even though its value is computed above.
		RequestedBar.gameObject.SetActive(false);

		Requested.text = "Invited _s(" + WizardManager.Current.Profile.InvitedFriends.Count + "/" + WizardManager.Current.Profile.FacebookFriends.Count + ")s_";
		Responded.text = "Joined _s(" + WizardManager.Current.Profile.FacebookGamePlayers.Count + "/" + WizardManager.Current.Profile.FacebookFriends.Count + ")s_";
		// Joined appears only when some but not all friends play: 4 of 20 shows it, while 0 or 20
		// of 20 leaves it as it was.
		if (WizardManager.Current.Profile.FacebookGamePlayers.Count > 0 && (WizardManager.Current.Profile
				.FacebookGamePlayers.Count < WizardManager.Current.Profile.FacebookFriends.Count))
		{
			Joined.gameObject.SetActive(true);
		}

	}

	public override void ShowNoFriendLeft()
	{
		// Hides Joined and the paging controls; the empty-state object is optional and only shown
		// when assigned.
		Joined.gameObject.SetActive(false);
		PageLabel.gameObject.SetActive(false);
		NextPage.gameObject.SetActive(false);
		PreviousPage.gameObject.SetActive(false);

		if (NoFriendLeft != null)
			NoFriendLeft.SetActive(true);
	}
	#endregion methods

	#region properties

	#region statics
	#endregion statics

	#region publics
	public UILabel Title;
	public UILabel Description;
	public UILabel Responded;
	public UILabel Requested;
	/// <summary>
	/// RespondedBar tracks game players over friends, and RequestedBar tracks invited over friends.
	/// </summary>
	public UISlider RespondedBar, RequestedBar;
	/// <summary>
	/// All are wired in StartNow; Joined and Invited start hidden.
	/// </summary>
	public Action SendToAll, AskFriends, SelectAll, SelectNone, Invited, Joined, Challenge;
	#endregion publics
	#endregion properties
}
