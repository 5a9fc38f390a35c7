/*
 * Invite screen built on the shared friend list: it fixes the request type to Invite, hooks the
 * extra buttons, shows invite progress bars and runs a send-to-all flow that moves page by page.
 * OnEnable builds the list only when the grid is empty, so reopening keeps the page already shown.
 * StartNow resets the controls, then either asks the player to log in or loads friends, and the
 * Profile login event reloads the list once login changes. Button handlers gather checked row ids
 * and pass them to DoRequest or DoRequestForChallenge, whose callback reaches InviteCallBack here
 * by message.
 */
using System;
using System.Collections.Generic;
using TelvabexGUI_NS;
using LorleMex;
using Facebook;
using UnityEngine;

public class FacebookInviteManager : FacebookGuiManager
{
	public UILabel Title;
	public UILabel Description;
	public UILabel Responded;
	public UILabel Requested;
	public UISlider RespondedBar;
	public UISlider RequestedBar;
	public Action SendToAll;
	public Action AskFriends;
	public Action SelectAll;
	public Action SelectNone;
	public Action Invited;
	public Action Joined;
	public Action Challenge;
	public bool isSendToAll;

	private void Start()
	{
		// Paired with the unsubscribe in OnDestroy so the Profile event does not reach a destroyed
		// screen.
		Profile.OnFacebookLogInStatusChanged += OnFBLogInChanged;
	}

	void OnDestroy()
	{
		if (WizardManager.ApplicationIsQuiting)
			return;
		// Skipped while the application quits, as in the base class.
		Profile.OnFacebookLogInStatusChanged -= OnFBLogInChanged;
	}

	private void OnEnable()
	{
		// Rebuilds only when no rows exist, so returning to the screen keeps the current page.
		if (Offset.transform.childCount == 0)
			StartNow(Wizard.RequestType.Invite);
	}


	/// <summary>
	/// Hides the base StartNow with new, so only calls made through a FacebookInviteManager
	/// reference run this version.
	/// </summary>
	public new void StartNow(Wizard.RequestType type)
	{
		base.StartNow(type);
		RespondedBar.sliderValue = 0;
		RequestedBar.sliderValue = 0;
		Joined.gameObject.SetActive(false);
		Invited.gameObject.SetActive(false);
		// Hidden until LoadFriends decides which page buttons apply.
		NextPage.gameObject.SetActive(false);
		PreviousPage.gameObject.SetActive(false);
		SelectAll.OnClicked -= HandleSelectAllOnClicked;
		SelectAll.OnClicked += HandleSelectAllOnClicked;
		SelectNone.OnClicked -= HandleSelectNoneOnClicked;
		SelectNone.OnClicked += HandleSelectNoneOnClicked;
		AskFriends.OnClicked -= HandleAskFriendsOnClicked;
		AskFriends.OnClicked += HandleAskFriendsOnClicked;
		SendToAll.OnClicked -= HandleSendToAllOnClicked;
		SendToAll.OnClicked += HandleSendToAllOnClicked;
		Joined.OnClicked -= HandleJoinedOnClicked;
		Joined.OnClicked += HandleJoinedOnClicked;
		Invited.OnClicked -= HandleInvitedOnClicked;
		Invited.OnClicked += HandleInvitedOnClicked;
		Challenge.OnClicked -= HandleChallengeOnClicked;
		Challenge.OnClicked += HandleChallengeOnClicked;
		Title.text = "Invite Friends";
		Description.text = "Invite more friends and earn gold or fuel!";
		Responded.text = string.Empty;
		Requested.text = string.Empty;
		if (NoFriendLeft != null)
		{
			NoFriendLeft.SetActive(false);
		}
		if (!TelvabexGUI.MainGui.CheckInternetConnection())
		{
			GuiManager.ShowOKMessage(gameObject, "No Internet", "Generic/dialogues/pr_manager", "Please connect to internet and try again", "Ok", string.Empty, string.Empty, string.Empty);
			return;
		}
		// Not logged in: a two-button dialog leads to LoginNow or CancelLogin, and a later login
		// reloads the list through OnFBLogInChanged.
		if (!FB.IsLoggedIn)
		{
			GuiManager.ShowMessageTwoButtons2("Login", "Login with your facebook account and earn extra rewards!",
											 "Not now", "Sure!", CancelLogin, LoginNow, "Generic/dialogues/pr_manager");
		}
		else
		{
			StopAllCoroutines();
			StartCoroutine(LoadFriends());
		}

	}

	private void HandleJoinedOnClicked(Action self, object data)
	{
		// Challenges every game player, with no selection needed.
		DoRequestForChallenge(ProfileUtility.GetIds(WizardManager.Current.Profile.FacebookGamePlayers));
	}

	private void HandleChallengeOnClicked(Action self, object data)
	{
		var selectedIds = new List<string>();
		foreach (Transform child in Offset.transform)
		{
			var askUser = child.GetComponent<FBAskUser>();
			if (askUser.CheckBox.isChecked)
				selectedIds.Add(askUser.ID);
		}
		if (selectedIds.Count == 0)
		{
			GuiManager.ShowOKMessage(gameObject, "No friends selected", "Generic/dialogues/pr_manager", "You must select friends to send requests", "Ok", string.Empty, string.Empty, string.Empty);
			return;
		}
		var challengeSelectedIds = new List<string>();
		var pendingSelectedIds = new List<string>();
		
		// Checked rows that are game players get a challenge; the rest are sent through DoRequest.
		// Type stays Invite, so each callback takes the Invite branch.
		foreach (var id in selectedIds)
		{
			if (ProfileUtility.Contains(WizardManager.Current.Profile.FacebookGamePlayers, id))
			{
				challengeSelectedIds.Add(id);
			}
			else
			{
				pendingSelectedIds.Add(id);
			}
		}
		if (challengeSelectedIds.Count > 0)
		{
			DoRequestForChallenge(challengeSelectedIds);
		}
		if (pendingSelectedIds.Count > 0)
		{
			DoRequest(pendingSelectedIds, false);
		}
	}

	private void HandleInvitedOnClicked(Action self, object data)
	{
		var profile = WizardManager.Current.Profile;
		var pendingFriends = new List<string>();
		// Collects friends already invited who have not yet become game players.
		for (int i = 0; i < profile.InvitedFriends.Count; i++)
		{
			if (!ProfileUtility.Contains(profile.FacebookGamePlayers, profile.InvitedFriends[i]))
			{
				pendingFriends.Add(profile.InvitedFriends[i]);
			}
		}
		Debug.Log("pending friends count : " + pendingFriends.Count);
		// includeInvitedOnes true keeps these ids in DoRequest even above 50, where
		// already-invited ids would otherwise be dropped.
		DoRequest(pendingFriends, true);
	}

	private void HandleSendToAllOnClicked(Action self, object data)
	{
		// Tells InviteCallBack to move to the next page once this send succeeds.
		isSendToAll = true;
		var allSelectedIds = new List<string>();

		foreach (Transform child in Offset.transform)
		{
			var askUser = child.GetComponent<FBAskUser>();
			// Checks every row on the current page and sends to all of them.
			askUser.CheckBox.isChecked = true;
			allSelectedIds.Add(askUser.ID);
		}
		DoRequest(allSelectedIds, false);
	}


	private void HandleAskFriendsOnClicked(Action self, object data)
	{
        var selectedIds = new List<string>();
		foreach (Transform child in Offset.transform)
		{
			var askUser = child.GetComponent<FBAskUser>();
			if (askUser.CheckBox.isChecked)
				selectedIds.Add(askUser.ID);
		}
		if (selectedIds.Count == 0)
		{
			GuiManager.ShowOKMessage(gameObject, "No friends selected", "Generic/dialogues/pr_manager", "You must select friends to send requests", "Ok", string.Empty, string.Empty, string.Empty);
			return;
		}
		DoRequest(selectedIds, false);
	}

	public void OnFBLogInChanged()
	{
		Debug.Log("FB.IsLoggedIn = " + FB.IsLoggedIn);
		Debug.Log("FB.UserId = " + FB.UserId);
		GuiManager.DestroyMessage();
		// A successful login restarts the list load; a failure only clears the message.
		if (FB.IsLoggedIn)
		{
			StopAllCoroutines();
			StartCoroutine(LoadFriends());
		}
		else
		{
			Debug.Log(" FBInviteManager : Login Failed! ");
			
			GuiManager.DestroyMessage();
		}
	}


	public override void RefreshHud()
	{
		if (WizardManager.Current.Profile.FacebookFriends.Count > 0)
		{
			// Example: 10 invited of 40 friends fills the requested bar to 0.25; the guard avoids
			// dividing by zero friends.
			RequestedBar.sliderValue = (float)(WizardManager.Current.Profile.InvitedFriends.Count) / (float)(WizardManager.Current.Profile.FacebookFriends.Count);
			RespondedBar.sliderValue = (float)WizardManager.Current.Profile.FacebookGamePlayers.Count / (float)(WizardManager.Current.Profile.FacebookFriends.Count);
		}
		RespondedBar.gameObject.SetActive(false);
		// The button text uses the number of rows built on this page.
		if (currentPage == 0)
			utiles.findChildByName<UILabel>(SendToAll, "label").text = "Invite _s " + Offset.transform.childCount + " s_ friends";
		else
			utiles.findChildByName<UILabel>(SendToAll, "label").text = "Invite Next _s " + Offset.transform.childCount + "s_";
	}

	public void InviteCallBack()
	{
		// Reached after a successful invite; hides SendToAll when the page has no rows.
		int count = Offset.transform.childCount;
		utiles.findChildByName<UILabel>(SendToAll, "label").text = "Invite Next _s " + count + "s_";
		if (count == 0)
		{
			SendToAll.gameObject.SetActive(false);
		}
		else
		{
			SendToAll.gameObject.SetActive(true);
		}
		// Example: with 3 pages, being on page 1 gives 2 >= 2, so SendToAll is hidden.
		if (currentPage + 1 >= TotalPages - 1)
		{
			SendToAll.gameObject.SetActive(false);
		}
		// Continues a send-to-all by loading the next page, then clears the flag so a single
		// invite does not advance.
		if (isSendToAll)
			Next(null, null);

		isSendToAll = false;
	}

	/// <summary>
	/// Replaces the paging controls with the NoFriendLeft panel when one is assigned.
	/// </summary>
	public override void ShowNoFriendLeft()
	{
		SendToAll.gameObject.SetActive(false);
		PageLabel.gameObject.SetActive(false);
		NextPage.gameObject.SetActive(false);
		PreviousPage.gameObject.SetActive(false);
		if (NoFriendLeft != null)
		{
			NoFriendLeft.SetActive(true);
		}
	}

}
