/*
 * Logs the player in to Facebook, fetches their friends through the Graph API and merges them into
 * the current profile's friend list. Every login reply, failed or not, fires the profile's
 * login-status event. A good reply first sends the friends request, whose own reply sets
 * FriendsAnswered, adds only ids the profile lacks and fires the info-changed event.
 */
using LitJson;
using LorleMex;
using UnityEngine;

public class FacebookManager
{
	static FacebookManager instance = null;

	// the friend list has been answered once, with or without friends
	public bool FriendsAnswered;

	public static FacebookManager Instance
	{
		get
		{
			if (instance == null)
				instance = new FacebookManager();
			return instance;
		}
	}

	public void LogIn()
	{
		FB.Login("public_profile,user_friends", onLogInDone);
	}

	public void LogOut()
	{
		logInStatusChanged();
	}

	// outside a profile action: fired as the game fires its other events there (Top-Menu's onFbImageChanged)
	void logInStatusChanged()
	{
		if (!WizardManager.HasCurrent)
			return;
		ProfileV0 profile = WizardManager.Current.Profile;
		// FirstTimeExecution is forced true only while the event fires and is then restored, so
		// the profile keeps its own value.
		bool pre = profile.FirstTimeExecution;
		profile.FirstTimeExecution = true;
		profile.OnFacebookLogInStatusChangedFire();
		profile.FirstTimeExecution = pre;
	}

	public void GetFriends()
	{
		if (!FB.IsLoggedIn)
			return;

		FB.API("/me/friends?fields=id,name", Facebook.HttpMethod.GET, onGetFriendsDone);
	}

	void onLogInDone(FBResult result)
	{
		if (result.Error != null)
			Debug.Log("Facebook login failed: " + result.Error);
		else
			GetFriends();

		logInStatusChanged();
	}

	void onGetFriendsDone(FBResult result)
	{
		// This is set before the error check, so a failed request also counts as answered.
		FriendsAnswered = true;
		if (result.Error != null)
		{
			Debug.Log("Facebook friends failed: " + result.Error);
			return;
		}

		ProfileV0 profile = WizardManager.Current.Profile;
		FriendsReply reply = JsonMapper.ToObject<FriendsReply>(result.Text);
		foreach (FriendReply friend in reply.data)
		{
			if (profile.FacebookFriends.Exists(f => f.FBId == friend.id))
				continue;

			profile.FacebookFriends.Add(new FacebookFriend() { FBId = friend.id, FBName = friend.name });
		}
		profile.OnFacebookInfoChangedFire();
	}

	class FriendReply
	{
		public string id;
		public string name;
	}

	class FriendsReply
	{
		public FriendReply[] data;
	}
}
