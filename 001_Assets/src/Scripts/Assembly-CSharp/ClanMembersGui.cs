/*
 * Shows one clan's detail page: header stats, the join or leave button, back navigation and the
 * member list. ViewClan stores the reply and records in Caller which clan tab was active. It hides
 * that tab's panel, then fills the header and the list. Join and leave run coroutines that post to
 * the profile server under a progress overlay. A successful join fetches the clan again and stores
 * it as the player's clan on ClanGui, while a successful leave clears that state. After either
 * one, the code clicks the my-clan tab and updates the chat error label and the send button.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LorleMex;
using LitJson;
using UnityEngine;
									
public class ClanMembersGui : MonoBehaviour
{
	public UILabelDynamic clanName;
	public UITextureDynamic clanIcon;
	public UILabelDynamic clanTrophies;
	public UILabelDynamic clanGameWons;
	public UILabelDynamic clanMembersCount;
	public UILabelDynamic clanRequiredTrophies;
	public UILabelDynamic clanJoinRule;
	public Action clanJoinButton;
	public Action clanLeaveButton;
	public Action clanBackButton;
	public UIDraggableRoot clanMembersList;
	public Action Caller;
	public Action clanMembersBackground;
	/// <summary>
	/// The clan on display: join reads its id and member count, and member rows read its leader.
	/// </summary>
	public Wizard.ViewClanReply viewClan;

	
	void Start ()
	{         
		clanBackButton.OnClicked += onClanBackClicked;
		clanLeaveButton.OnClicked += onClanLeaveClicked;
		clanJoinButton.OnClicked += onJoinClanClicked;		
		clanMembersBackground.OnClicked += onMembersBackgroundClicked;
	}
	
	void onClanBackClicked (Action self, object data)
	{
		// Caller is the tab that opened this page. Clicking it in code returns to that tab, and
		// clearing it stops a stale return later.
		if(Caller)
		{
			Caller.OnClick();
			Caller = null;
		}
	}
	
	void onClanLeaveClicked (Action self, object data)
	{
		StartCoroutine(onLeaveClanClick());
	}
	
	void onJoinClanClicked (Action self, object data)
	{
		// Fifty is the member cap also shown as "/50". The check is local and runs before any
		// request is sent.
		int count = viewClan.members.Length;
		
		if(count >= 50)
		{
			GuiManager.ShowOKMessage2("Failed", "Clan is full.", "OK", null, "Generic/dialogues/pr_manager", "OKmessageButton", false);

		}else{
			StartCoroutine(onJoinClanClick());	
		}
	}

	void onMembersBackgroundClicked(Action sender, object data)
	{
		ClanGui.Instanse.player_Popup.gameObject.SetActive(false);
	}

	public void ViewClan(Wizard.ViewClanReply clan)
	{
		viewClan = clan;
		
		// Tabs are tested in the order search, leaderboard, my clan, and the first active one
		// decides which panel is hidden and where back leads. If none is active, Caller keeps its
		// previous value.
		if(ClanGui.Instanse.clanSearchButton.IsActive)
		{
			ClanGui.Instanse.searchGui.gameObject.SetActive(false);
			
			Caller = ClanGui.Instanse.clanSearchButton;
			
		}else if(ClanGui.Instanse.clanLeaderboardButton.IsActive)
		{
			ClanGui.Instanse.leaderBoardGui.gameObject.SetActive(false);
			
			Caller = ClanGui.Instanse.clanLeaderboardButton;
			
		}else if(ClanGui.Instanse.myClanButton.IsActive)
		{
			ClanGui.Instanse.createGui.gameObject.SetActive(false);
			
			Caller = ClanGui.Instanse.myClanButton;
		}
		
		ClanGui.Instanse.player_Popup.gameObject.SetActive(false);
		ClanGui.Instanse.membersGui.gameObject.SetActive(true);
		
		clanName.TextKey = clan.name.ToString ();
		clanTrophies.TextKey = clan.score.ToString();
		clanGameWons.TextKey = "-" ;
		clanMembersCount.TextKey = clan.members.Length.ToString () + "/50";
		clanRequiredTrophies.TextKey = clan.trophy.ToString() + "+";
		clanJoinRule.TextKey = clan.type.ToString() ;
		clanIcon.File = GameRules.GetSymbolPath(clan.symbol);
		
		// An id of zero or below means the player has no clan, so only join is offered. A clan
		// member sees leave only on their own clan, and neither button on other clans.
		if(ClanGui.Instanse.myClanId <= 0)
		{
			clanJoinButton.gameObject.SetActive(true);
			clanLeaveButton.gameObject.SetActive(false);
			
		}else{
		
			clanJoinButton.gameObject.SetActive(false);
		
			if(clan.clan_id == ClanGui.Instanse.myClanId)
			{
				clanLeaveButton.gameObject.SetActive(true);
			}else{
				clanLeaveButton.gameObject.SetActive(false);
			}
		}
		
		// Back is hidden when the page was opened from the my-clan tab.
		clanBackButton.gameObject.SetActive(Caller != null && Caller != ClanGui.Instanse.myClanButton);
		
		List<Wizard.ClanMemberReply> list = new List<Wizard.ClanMemberReply>();
		
		serverUtiles.AddRange<Wizard.ClanMemberReply>(list, clan.members);
		clanMembersList.Items = list;
	}

	IEnumerator onJoinClanClick()
	{		
		GameObject progress = null;
		progress = ClanGui.ShowProgress();

		WWWForm form = new WWWForm();
		form.AddField("name", WizardManager.Current.Profile.Name);
		form.AddField("clan_id", viewClan.clan_id);
		
		WWW www = new WWW(Config.ProfileServerUrl + "/Api/JoinClan", form);
		yield return www;
		
		if(progress)
			Destroy(progress);
		
		if(www.error == null)
		{
			Wizard.JoinClanReply reply = null;
			reply = JsonMapper.ToObject<Wizard.JoinClanReply>(www.text);
			
			// Only a reply that parsed and carries no error moves on to the second request.
			if(reply !=null && reply.error == null)
			{
				ProfileGui_ClanTab clab = FindObjectOfType(typeof(ProfileGui_ClanTab)) as ProfileGui_ClanTab;
				
				WWWForm form2 = new WWWForm();
				form2.AddField("name", WizardManager.Current.Profile.Name);
				form2.AddField("clan_id", viewClan.clan_id);
				
				// The clan is fetched again so that myClan holds a full ViewClan reply, with the
				// member list that now includes the player.
				WWW www2 = new WWW(Config.ProfileServerUrl + "/Api/ViewClan", form2);
				yield return www2;
				
				if(www2.error == null)
				{
					Wizard.ViewClanReply res2 = JsonMapper.ToObject<Wizard.ViewClanReply>(www2.text);
				
					if(res2.error == null)
					{
						ClanGui.Instanse.myClanId = res2.clan_id;
						ClanGui.Instanse.myClan = res2;
						
						// Clicking the my-clan tab in code rebuilds the screen around the newly
						// stored clan.
						ClanGui.Instanse.myClanButton.OnClick();
						
						ClanGui.Instanse.chatGui.errorLabel.TextKey = " ";
						// Undoes the no-clan chat state set after leaving: the error text is
						// cleared and hidden, and the button label goes from "Join" back to
						// "Send".
						utiles.findChildByName<UILabelDynamic>(ClanGui.Instanse.chatGui.chatSendButton, "label").TextKey = "Send";
						ClanGui.Instanse.chatGui.errorLabel.gameObject.SetActive(false);
					}
					else
						Debug.LogError(res2.error);
				}
				else
					GuiManager._ShowMessage(www2.error, 5, Color.red);
				
		
			}
			else if(reply != null)
			{												
				GuiManager.ShowOKMessage2("Failed", reply.error, "OK", null, "Generic/dialogues/pr_manager", "OKmessageButton", false);

			}
		}

	}

	IEnumerator onLeaveClanClick()
	{		
		GameObject progress = null;
		progress = ClanGui.ShowProgress();
		
		WWWForm form = new WWWForm();
		
		form.AddField("name", WizardManager.Current.Profile.Name);
		form.AddField("clan_id", ClanGui.Instanse .myClanId);
		
		WWW www = new WWW(Config.ProfileServerUrl + "/Api/LeaveClan", form);
		yield return www;
		
		if(progress)
			Destroy(progress);

		if(www.error == null)
		{
			Wizard.LeaveClanReply reply = null;
			reply = JsonMapper.ToObject<Wizard.LeaveClanReply>(www.text);
			
			if(reply !=null && reply.error == null)
			{
				// -1 marks "no clan", which matches the test for zero or below in ViewClan. The
				// flags record that the id came from the server but no clan is loaded.
				ClanGui.Instanse.myClanId = -1;
				ClanGui.Instanse.myClan = null;
				ClanGui.Instanse.GotMyClanIdFromServer = true;
				ClanGui.Instanse.GotMyClanFromServer = false;
				
				ProfileGui_ClanTab clab = FindObjectOfType(typeof(ProfileGui_ClanTab)) as ProfileGui_ClanTab;
				
				ClanGui.Instanse.myClanButton.OnClick();
				ClanGui.Instanse.widget.Hide();
				
				// Without a clan, the chat shows a prompt and the send button's label becomes
				// "Join".
				ClanGui.Instanse.chatGui.errorLabel.TextKey = "Please join any clan!";
				ClanGui.Instanse.chatGui.errorLabel.gameObject.SetActive(true);
				utiles.findChildByName<UILabelDynamic>(ClanGui.Instanse.chatGui.chatSendButton, "label").TextKey = "Join";

			}
			else if(reply !=null)
			{					
				GuiManager.ShowOKMessage2("Error", reply.error, "OK", null, "Generic/dialogues/pr_manager", "OKmessageButton", false);
			}
		}
		else
			GuiManager.ShowOKMessage2("Error", www.error, "OK", null, "Generic/dialogues/pr_manager", "OKmessageButton", false);

	}
}
