/*
 * Builds a paged, name-sorted list of Facebook friend rows for one request type and sends Facebook
 * app requests to the ids the player picks. StartNow must run first: it stores the request type,
 * picks the row prefab and page size from the loaded scene name, and hooks the page buttons. The
 * LoadFriends coroutine waits for friend data, filters it by type, and instantiates only the
 * current page's rows under Offset; Next and Previous move currentPage and restart it. DoRequest
 * and DoRequestForChallenge choose recipients and call FB.AppRequest, whose callback records the
 * send through WizardManager and unchecks every row. RefreshHud and ShowNoFriendLeft are empty
 * hooks for subclasses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TelvabexGUI_NS;
using LorleMex;
using Facebook;
using UnityEngine;

public class FacebookGuiManager : MonoBehaviour
{
	public UIGrid Offset;
	public UIDraggableCamera DragCamera;
	public UILabel PageLabel;
	/// <summary>
	/// Page buttons; StartNow subscribes Next and Previous to their OnClicked, and LoadFriends
	/// shows or hides them per page.
	/// </summary>
	public Action NextPage;
	public Action PreviousPage;
	public GameObject NoFriendLeft;
	/// <summary>
	/// Zero-based page index, kept between LoadFriends runs and clamped to the page range by Next
	/// and Previous.
	/// </summary>
	protected int currentPage;
	protected int TotalPages;
	protected GameObject AskFriendPrefab;
	protected ProfileV0 Profile;
	protected Wizard.RequestType Type;
	/// <summary>
	/// Recipient list written by DoRequest or DoRequestForChallenge and read later by
	/// DoRequestCallBack, which uses whatever was assigned last.
	/// </summary>
	private List<string> selectedIds;
	/// <summary>
	/// Rows per page: 25 by default, replaced by 18 when StartNow runs in a scene whose name
	/// contains "_IPhone".
	/// </summary>
	private int maxInPage = 25;

	private void Awake()
	{
		// Cached in Awake so StartNow and subclass Start methods can use it before LoadFriends
		// runs.
		Profile = WizardManager.Current.Profile;
	}

	private void Start()
	{
		
	}

	void OnDestroy()
	{
		if (WizardManager.ApplicationIsQuiting)
			return;
	}

	public void StartNow(Wizard.RequestType type)
	{
		Type = type;
		if (Application.loadedLevelName.Contains("_IPhone"))
		{
			AskFriendPrefab = Resources.Load("AskUserPrefab_IPhone") as GameObject;
			maxInPage = 18;
		}
		else
		{
			AskFriendPrefab = Resources.Load("AskUserPrefab") as GameObject;
		}
		// Removing before adding keeps a single subscription when StartNow is called again for the
		// same object.
		NextPage.OnClicked -= Next;
		NextPage.OnClicked += Next;
		PreviousPage.OnClicked -= Previous;
		PreviousPage.OnClicked += Previous;
	}

	/// <summary>
	/// Dialog button handler: closes the dialog root, starts Facebook login and shows a loading
	/// message that LoadFriends removes when it finishes.
	/// </summary>
	public void LoginNow(Action self, object data)
	{
		Destroy(self.transform.root.gameObject);
		FacebookManager.Instance.LogIn();
		GuiManager.ShowMessage(gameObject, "Loading...");
	}
	public void CancelLogin(Action self, object data)
	{
		Destroy(self.transform.root.gameObject);
		GuiManager.DestroyMessage();
	}
	public void LogInDone()
	{
		// Loads friends only if the login actually succeeded; otherwise nothing happens.
		if (FB.IsLoggedIn)
		{
			StartCoroutine(LoadFriends());
		}
	}

	protected IEnumerator LoadFriends()
	{
		if (!TelvabexGUI.MainGui.CheckInternetConnection())
		{
			GuiManager.ShowOKMessage(gameObject, "No Internet", "Generic/dialogues/pr_manager", "Please connect to internet and try again", "Ok", string.Empty, string.Empty, string.Empty);
			yield break;
		}
		var profile = WizardManager.Current.Profile;
		while (profile.FacebookFriends.Count == 0 && !FacebookManager.Instance.FriendsAnswered) yield return new WaitForSeconds(1);
		// Old rows are removed first so a page change never mixes rows from two pages.
		utiles.ClearChildren(Offset.transform);
		DragCamera.GetComponent<UIGridSelected>().Reload();
		var list = new List<FacebookFriend>();
		// Challenge lists only game players and shows the empty panel whenever there are none; the
		// other types show it only when the account has friends, so a player with no friends at
		// all gets an empty page instead.
		if (Type == Wizard.RequestType.ChallengeFriend)
		{
			serverUtiles.AddRange(list, profile.FacebookGamePlayers);
			if (list.Count == 0)
			{
				gameObject.SendMessage("ShowNoFriendLeft", SendMessageOptions.DontRequireReceiver);
				yield break;
			}
		}
		else if (Type == Wizard.RequestType.Invite)
		{
			serverUtiles.AddRange(list, profile.FacebookFriends);
			foreach (var id in profile.InvitedFriends)
			{
				// Copy of the loop variable so the lambda captures this iteration's id.
				var id1 = id;
				// Already-invited friends are dropped so the invite list shows only people not yet
				// invited.
				list.RemoveAll(x => x.FBId.Equals(id1));
			}
			if (list.Count == 0 && profile.FacebookFriends.Count != 0)
			{
				gameObject.SendMessage("ShowNoFriendLeft", SendMessageOptions.DontRequireReceiver);
				yield break;
			}
		}
		else if (Type == Wizard.RequestType.GiftFuel)
		{
			serverUtiles.AddRange(list, profile.FacebookFriends);
			serverUtiles.AddRange(list, profile.FacebookGamePlayers);
			if (list.Count == 0 && profile.FacebookFriends.Count != 0)
			{
				gameObject.SendMessage("ShowNoFriendLeft", SendMessageOptions.DontRequireReceiver);
				yield break;
			}
		}
		else if (Type == Wizard.RequestType.GiftNos)
		{
			serverUtiles.AddRange(list, profile.FacebookFriends);
			serverUtiles.AddRange(list, profile.FacebookGamePlayers);
			if (list.Count == 0 && profile.FacebookFriends.Count != 0)
			{
				gameObject.SendMessage("ShowNoFriendLeft", SendMessageOptions.DontRequireReceiver);
				yield break;
			}
		}
		else if (Type == Wizard.RequestType.RequestFuel)
		{
			serverUtiles.AddRange(list, profile.FacebookFriends);
			serverUtiles.AddRange(list, profile.FacebookGamePlayers);
			if (list.Count == 0 && profile.FacebookFriends.Count != 0)
			{
				gameObject.SendMessage("ShowNoFriendLeft", SendMessageOptions.DontRequireReceiver);
				yield break;
			}
		}
		else if (Type == Wizard.RequestType.RequestNos)
		{
			serverUtiles.AddRange(list, profile.FacebookFriends);
			serverUtiles.AddRange(list, profile.FacebookGamePlayers);
			if (list.Count == 0 && profile.FacebookFriends.Count != 0)
			{
				gameObject.SendMessage("ShowNoFriendLeft", SendMessageOptions.DontRequireReceiver);
				yield break;
			}
		}

		// calculating TotalPages
		var t = (float) list.Count / (float) maxInPage;
		// Example: 60 friends at 25 per page gives 2.4, rounded up to 3 pages.
		TotalPages = Mathf.CeilToInt(t);

		// sort list alphabetically
		list.Sort((x, y) => x.FBName.CompareTo(y.FBName));

		PageLabel.text = "Page_s " + (currentPage + 1) + "/" + TotalPages + "s_";
		// Next is hidden on the last page and Previous on the first.
		if (currentPage == TotalPages - 1)
		{
			NextPage.gameObject.SetActive(false);
		}
		else
		{
			NextPage.gameObject.SetActive(true);
		}

		if (currentPage == 0)
		{
			PreviousPage.gameObject.SetActive(false);
		}
		else
		{
			PreviousPage.gameObject.SetActive(true);
		}
		// Example: page 1 at 25 per page visits indexes 25 to 49; indexes at or past list.Count
		// are skipped but still counted.
		var i = currentPage * maxInPage;
		while (i < (currentPage + 1) * maxInPage)
		{
			if (i < list.Count)
			{
				var askFriend = Instantiate(AskFriendPrefab) as GameObject;
				var friend = list[i];
				askFriend.name = friend.FBName;
				askFriend.transform.parent = Offset.transform;
				askFriend.transform.localPosition = Vector3.zero;
				askFriend.transform.localScale = new Vector3(AskFriendPrefab.transform.localScale.x, AskFriendPrefab.transform.localScale.y, AskFriendPrefab.transform.localScale.z);

				askFriend.GetComponent<UIDragCamera>().draggableCamera = DragCamera;
				askFriend.GetComponent<FBAskUser>().Setup(friend);
				foreach (var f in profile.FacebookGamePlayers)
				{
					if (list.Exists(x => x.FBId.Equals(f.FBId)))
					{
						askFriend.GetComponent<FBAskUser>().ShowLeagueIcon(friend);
					}
				}
				Offset.Reposition();
				// Waits a frame per row so rows appear one by one; Next, Previous or a reload can
				// stop the coroutine part way through a page.
				yield return new WaitForEndOfFrame();
			}
			i++;
		}

		RefreshHud();
		Offset.Reposition();
		DragCamera.GetComponent<UIGridSelected>().Reload();
		// Invite pages start with every row checked.
		if (Type == Wizard.RequestType.Invite)
		{
			HandleSelectAllOnClicked(null, null);
		}
		GuiManager.DestroyMessage();

	}


	public void Next(Action self, object data)
	{
		currentPage++;
		// Example: with 3 pages, pressing Next on page 2 gives 3, clamped back to 2, and the same
		// page is rebuilt.
		currentPage = Mathf.Clamp(currentPage, 0, TotalPages - 1);
		// Stops any page still being built before starting the new one.
		StopAllCoroutines();
		StartCoroutine(LoadFriends());
		
	}

	/// <summary>
	/// Goes to the prev page.
	/// </summary>
	/// <param name="self">Self.</param>
	/// <param name="data">Data.</param>
	public void Previous(Action self, object data)
	{
		currentPage--;
		currentPage = Mathf.Clamp(currentPage, 0, TotalPages - 1);
		
		StopAllCoroutines();
		StartCoroutine(LoadFriends());
		
	}


	/// <summary>
	/// Dos the request.
	/// </summary>
	/// <param name="ids">Identifiers.</param>
	/// <param name="includeInvitedOnes">If set to <c>true</c> include invited ones.</param>
	public void DoRequest(List<string> ids, bool includeInvitedOnes)
	{
		// A fresh list each call, so a previous request's recipients are not reused.
		selectedIds = new List<string>();

		// Above 50 ids only the first 50 are considered; with includeInvitedOnes false, Invite
		// keeps the not-yet-invited ones, gift types keep all, and request types add none.
		if (ids.Count > 50)
		{
			int i = 0;
			foreach (var id in ids)
			{
				if (i >= 50)
					break;
				i++;
				if (includeInvitedOnes)
				{
					selectedIds.Add(id);
				}
				else
				{
					if (Type == Wizard.RequestType.Invite)
					{
						if (!WizardManager.Current.Profile.InvitedFriends.Contains(id))
						{
							selectedIds.Add(id);
						}
					}
					else if (Type == Wizard.RequestType.GiftFuel || Type == Wizard.RequestType.GiftNos)
					{
						selectedIds.Add(id);
					}
				}

			}
			// Example: 80 ids that were all already invited leave the list empty, so it falls back
			// to ProfileUtility.Trim over the first 50.
			if (selectedIds.Count == 0)
			{
				selectedIds = ProfileUtility.Trim(ids, 0, 50);
			}
		}
		else
		{
			// Fifty ids or fewer are used as given, with no filtering.
			selectedIds = ids;
		}

        // ChallengeFriend has no case here, so it sends nothing; challenges go through
        // DoRequestForChallenge. Every case except Invite shows an ad before the request.
        switch (Type)
        {
            case Wizard.RequestType.Invite:
			FB.AppRequest("Come & play this " + Config.AppName + "! its Great", selectedIds.ToArray(), null, null, 100, string.Empty, "Invite", DoRequestCallBack);
                break;
            case Wizard.RequestType.GiftFuel:
                AdManager.ShowAfterGiftInteractionAds();
                FB.AppRequest("Sent free fuel. Enjoy!", selectedIds.ToArray(), null, null, 100, string.Empty, "Gift Fuel", DoRequestCallBack);
                break;
            case Wizard.RequestType.GiftNos:
                AdManager.ShowAfterGiftInteractionAds();
                FB.AppRequest("Sent free NOS. Enjoy!", selectedIds.ToArray(), null, null, 100, string.Empty, "Gift Nos", DoRequestCallBack);
                break;
            case Wizard.RequestType.RequestFuel:
                AdManager.ShowAfterGiftInteractionAds();
                FB.AppRequest("Need some fuel. Help me!", selectedIds.ToArray(), null, null, 100, string.Empty, "Request Fuel", DoRequestCallBack);
                break;
            case Wizard.RequestType.RequestNos:
                AdManager.ShowAfterGiftInteractionAds();
                FB.AppRequest("Need some NOS. Help me!", selectedIds.ToArray(), null, null, 100, string.Empty, "Request Nos", DoRequestCallBack);
                break;
        }
	}

	/// <summary>
	/// Dos the request for challenge.
	/// </summary>
	/// <param name="ids">Identifiers.</param>
	public void DoRequestForChallenge(List<string> ids)
	{
		Debug.Log("Requesting for challenge");
		selectedIds = new List<string>();
		// Copied into a new list so trimming does not change the caller's list.
		serverUtiles.AddRange(selectedIds, ids);
		if (selectedIds.Count > 50)
		{
			selectedIds = ProfileUtility.Trim(ids, 0, 50);
		}
		var m = "I've just played " + Config.AppName + ". I bet you can't beat me. I dare you to accept my challenge.";
		FB.AppRequest(m, selectedIds.ToArray(), null, null, 100, string.Empty,
						  "Challenge", DoRequestCallBack);
	}

	/// <summary>
	/// Handles the select none on clicked.
	/// </summary>
	/// <param name="self">Self.</param>
	/// <param name="data">Data.</param>
	public void HandleSelectNoneOnClicked(Action self, object data)
	{
		foreach (Transform child in Offset.transform)
		{
			var askUser = child.GetComponent<FBAskUser>();
			// Assumes every child under Offset carries an FBAskUser.
			askUser.CheckBox.isChecked = false;
		}
	}
	/// <summary>
	/// Handles the select all on clicked.
	/// </summary>
	/// <param name="self">Self.</param>
	/// <param name="data">Data.</param>
	public void HandleSelectAllOnClicked(Action self, object data)
	{
		foreach (Transform child in Offset.transform)
		{
			var askUser = child.GetComponent<FBAskUser>();
			askUser.CheckBox.isChecked = true;
		}
	}

	/// <summary>
	/// Refreshs the hud.
	/// </summary>
	public virtual void RefreshHud()
	{
		
	}

	/// <summary>
	/// Callback for every FB.AppRequest this class makes, with Type choosing how the send is
	/// recorded.
	/// </summary>
	public void DoRequestCallBack(FBResult response)
	{
		Debug.Log(response.Text);

		// Success is judged from the response text: neither an error code nor the cancelled
		// marker, compared in lower case.
		if (!response.Text.ToLower().Contains("error_code") && !response.Text.ToLower().Contains("{\"cancelled\":true}"))
		{
			GuiManager.ShowOKMessage(gameObject, "Sent", "Generic/dialogues/pr_manager", "Your request has been sent!", "Ok", string.Empty, string.Empty, string.Empty);
			switch (Type)
			{
				case Wizard.RequestType.Invite:
					Debug.Log("Inviting friends : " + selectedIds.Count);
					WizardManager.Current.InviteFriends(FB.UserId, selectedIds.ToArray());
					// Lets a subclass with an InviteCallBack method update its UI after a
					// successful invite; no receiver is required.
					gameObject.SendMessage("InviteCallBack", SendMessageOptions.DontRequireReceiver);
					break;
				case Wizard.RequestType.GiftFuel:
					Debug.Log("Gifting fuel to friends : " + selectedIds.Count);
					// The numeric value of Type is passed to WizardManager to tag the request.
					WizardManager.Current.RequestFriends(FB.UserId, selectedIds.ToArray(), (int)Type, "Sent you a slot of Fuel");
					break;
				case Wizard.RequestType.GiftNos:
					Debug.Log("Gifting Nos to friends : " + selectedIds.Count);
                    WizardManager.Current.RequestFriends(FB.UserId, selectedIds.ToArray(), (int)Type, "Sent you a Nos");
					break;
				case Wizard.RequestType.RequestFuel:
					Debug.Log("Request fuel to friends : " + selectedIds.Count);
					WizardManager.Current.RequestFriends(FB.UserId, selectedIds.ToArray(), (int)Type, "Need your help! Give it a Fuel");
					break;
				case Wizard.RequestType.RequestNos:
					Debug.Log("Request fuel to friends : " + selectedIds.Count);
					WizardManager.Current.RequestFriends(FB.UserId, selectedIds.ToArray(), (int)Type, "Need your help! Give it a Nos");
					break;
				case Wizard.RequestType.ChallengeFriend:
					Debug.Log("Request challenge to friends : " + selectedIds.Count);
					WizardManager.Current.RequestFriends(FB.UserId, selectedIds.ToArray(), (int)Type, "Challenge a Friend");
					break;
			}
		}

		// Runs after every response, including errors and cancels, so rows are always left
		// unchecked.
		HandleSelectNoneOnClicked(null, null);
	}
	
	public virtual void ShowNoFriendLeft()
	{
	}
}
