/*
 * Drives a gift screen built on FacebookGuiManager. StartNow wires the buttons, tags the fuel and
 * Nos buttons with GiftFuel and GiftNos as their data, triggers a gift button click and then
 * warns, prompts login or loads friends. The inherited Type holds the current request kind.
 * SelectedGift sets Type from a clicked gift button, and the send and request handlers flip it
 * between its Gift and Request forms before handing the ticked friend IDs to DoRequest. Login
 * changes reported by the profile event close the open message and reload friends.
 */
#region usings

using System.Collections.Generic;
using LorleMex;
using UnityEngine;
// alias removed
#endregion usings

/// <summary>
/// Custom wizard for Facebook gifts
/// </summary>
public class FacebookGiftManager : FacebookGuiManager
{
	#region methods


	/// <summary>
	/// Role according to NGui
	/// </summary>
	private void Start()
	{
		// Paired with the removal in OnDestroy, which is skipped while the application quits.
		Profile.OnFacebookLogInStatusChanged += OnFBLogInChanged;
	}


	/// <summary>
	/// Role according to NGui
	/// </summary>
	void OnDestroy()
	{
		if (!WizardManager.ApplicationIsQuiting) // to prevent m_Instance to be re-instantiated at destroy
		{
			Profile.OnFacebookLogInStatusChanged -= OnFBLogInChanged;
		}
	}

	private void OnEnable()
	{
		// Builds the screen as a fuel gift only when no friend rows exist yet.
		if (Offset.transform.childCount == 0)
			StartNow(LorleMex.Wizard.RequestType.GiftFuel);
	}


	public void StartNow(LorleMex.Wizard.RequestType type)
	{
		base.StartNow(type);
		SelectNone.OnClicked -= new Action.OnClickedHandler(HandleSelectNoneOnClicked);
		SelectNone.OnClicked += new Action.OnClickedHandler(HandleSelectNoneOnClicked);
		SelectAll.OnClicked -= new Action.OnClickedHandler(HandleSelectAllOnClicked);
		SelectAll.OnClicked += new Action.OnClickedHandler(HandleSelectAllOnClicked);
		// The send button uses HandleAskFriendsOnClicked, which here sends gifts; remove-then-add
		// keeps one subscription across repeated StartNow calls.
		SendGift.OnClicked -= new Action.OnClickedHandler(HandleAskFriendsOnClicked);
		SendGift.OnClicked += new Action.OnClickedHandler(HandleAskFriendsOnClicked);

		RequestGift.OnClicked -= new Action.OnClickedHandler(RequestGiftToFriend);
		RequestGift.OnClicked += new Action.OnClickedHandler(RequestGiftToFriend);
		// Data carries the request kind that SelectedGift casts back into Type.
		FuelGiftButton.Data = LorleMex.Wizard.RequestType.GiftFuel;
		FuelGiftButton.OnClicked -= SelectedGift;
		FuelGiftButton.OnClicked += SelectedGift;

		NosGiftButton.Data = LorleMex.Wizard.RequestType.GiftNos;
		NosGiftButton.OnClicked -= SelectedGift;
		NosGiftButton.OnClicked += SelectedGift;

		// Runs after the Data and handler assignments, so a click that reaches SelectedGift finds
		// them set; without a DefaultGift, the fuel button is used.
		if (DefaultGift != null)
			DefaultGift.OnClick();
		else
			FuelGiftButton.OnClick();

		if (NoFriendLeft != null)
			NoFriendLeft.SetActive(false);

		// Checked in order: no connection, then not logged in, then load friends, with
		// StopAllCoroutines keeping a single LoadFriends run.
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
			StopAllCoroutines();
			StartCoroutine(LoadFriends());
		}
	}

	private void SelectedGift(Action self, object data)
	{
		// This is an unboxing cast: data must be a boxed RequestType, as set on the gift buttons,
		// or the cast throws.
		Type = (LorleMex.Wizard.RequestType) data;
	}



	private void HandleAskFriendsOnClicked(Action self, object data)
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

		// Converts a Request kind to the matching Gift kind, e.g. RequestNos becomes GiftNos; Gift
		// kinds pass through unchanged.
		if (Type == LorleMex.Wizard.RequestType.RequestFuel) // you are sending gift, not requesting! (remember coroutine DoRequest())
			Type = LorleMex.Wizard.RequestType.GiftFuel;
		else if (Type == LorleMex.Wizard.RequestType.RequestNos)
			Type = LorleMex.Wizard.RequestType.GiftNos;

		DoRequest(selected,false);
	}

	private void RequestGiftToFriend(Action self, object data)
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

		// The inverse mapping: GiftFuel becomes RequestFuel and GiftNos becomes RequestNos, so the
		// same DoRequest call requests instead of sends.
		if (Type == LorleMex.Wizard.RequestType.GiftFuel) // you are requesting fuel from your friend (remember coroutine DoRequest())
			Type = LorleMex.Wizard.RequestType.RequestFuel;
		else if (Type == LorleMex.Wizard.RequestType.GiftNos)
			Type = LorleMex.Wizard.RequestType.RequestNos;

		DoRequest(selected,false);
	}

	public void OnFBLogInChanged()
	{
		Debug.Log("FB.IsLoggedIn = " + FB.IsLoggedIn);
		Debug.Log("FB.UserId = " + FB.UserId);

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

	/// <summary>
	/// Left empty: this screen shows no invite or join counts.
	/// </summary>
	public override void RefreshHud()
	{
	}


	private void LoadSendGiftFriends(Action self, object data)
	{
		// Switches to send mode: the fuel button gets GiftFuel and is clicked, friends reload, and
		// only SendGift is shown.
		FuelGiftButton.Data = LorleMex.Wizard.RequestType.GiftFuel; // by default
		FuelGiftButton.OnClick();
		Title.text = "Send Gifts";
		Description.text = "Send free gift to your friends!";
		StopAllCoroutines();
		StartCoroutine(LoadFriends());
		SendGift.gameObject.SetActive(true);
		RequestGift.gameObject.SetActive(false);
	}

	private void LoadRequestGiftFriends(Action self, object data)
	{
		// Mirrors LoadSendGiftFriends, but tags the fuel button with RequestFuel and shows only
		// RequestGift.
		FuelGiftButton.Data = LorleMex.Wizard.RequestType.RequestFuel; // by default
		FuelGiftButton.OnClick();
		Title.text = "Request Gifts";
		Description.text = "Request free gifts from your friends!";
		StopAllCoroutines();
		StartCoroutine(LoadFriends());
		SendGift.gameObject.SetActive(false);
		RequestGift.gameObject.SetActive(true);
	}

	public override void ShowNoFriendLeft()
	{
		// Unlike the challenge screen, there is no Joined button to hide.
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

	#region privates

	enum Tab
	{
		Send,
		Request
	}
	#endregion privates

	#region publics
	public UILabel Title;
	public UILabel Description;
	/// <summary>
	/// The fuel and Nos buttons carry their RequestType in Data; DefaultGift, when assigned, takes
	/// the initial click in StartNow.
	/// </summary>
	public Action SendGift, RequestGift, SelectAll, SelectNone, FuelGiftButton, NosGiftButton,TabSendGift,TabRequestGift,DefaultGift;
	#endregion publics
	#endregion properties
}
