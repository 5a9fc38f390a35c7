/*
 * Context popup for one clan member, opened from a member row, with buttons to view the profile,
 * offer, request, promote or kick. The Member setter updates the name label. The Sender setter
 * highlights the row that opened the popup. Offer and request replace the main panel with the
 * matching sub-popup and pass the member to it. Enabling the popup always brings back the main
 * panel.
 */
using System;
using LorleMex;
using UnityEngine;

public class ClanMemberPopup : MonoBehaviour
{
	Wizard.ClanMemberReply member;
	public UILabelDynamic playerNameLabel;
	public Action viewProfileButton;
	public Action offerButton;
	public Action requestButton;
	public Action promoteToLeaderButton;
	public Action kickButton;
	
	ClanPlayerItemGui sender;
	public GameObject mainGui;
	public PlayerRequestPopup requestGui;
	public PlayerOfferPopup offerGui;
	
	public Wizard.ClanMemberReply Member 
	{
		get{return member;}
		set
		{
			member = value;
			playerNameLabel.TextKey = member.nickname;
		}
	}
	
	public ClanPlayerItemGui Sender
	{
		get{return sender;}
		set
		{
			// Only one row stays highlighted: the previous sender goes back to "player_bg" before
			// the new one gets "player_bg1".
			if(sender != null)
			{
				sender.background.File = "player_bg";
			}
			sender = value;
			sender.background.File = "player_bg1";
		}
	}
	
	void Start()
	{
		viewProfileButton.OnClicked += onViewProfileClicked;
		offerButton.OnClicked += onOfferButtonClicked;
		requestButton.OnClicked += onRequestButtonClicked;
		promoteToLeaderButton.OnClicked += onPromoteToLeaderClicked;
		kickButton.OnClicked += onKickClicked;
	}
	
	void OnEnable()
	{
		// Returns to the main panel so a sub-popup left open last time does not reappear.
		mainGui.SetActive(true);
		
		offerGui.gameObject.SetActive(false);
		requestGui.gameObject.SetActive(false);
	}
	
	void OnDisable()
	{
		// Closing the popup removes the highlight from the row that opened it.
		if(sender != null)
		{
			sender.background.File = "player_bg";
		}
	}
	
	void onViewProfileClicked (Action sender, object data)
	{
		ClanGui.Instanse.ViewProfile(member);
		gameObject.SetActive(false);
	}
	
	void onOfferButtonClicked (Action sender, object data)
	{
		mainGui.SetActive(false);
		offerGui.gameObject.SetActive(true);
		offerGui.Member = member;
	}
	
	void onRequestButtonClicked (Action sender, object data)
	{
		mainGui.SetActive(false);
		requestGui.gameObject.SetActive(true);
		requestGui.Member = member;
	}
	
	void onPromoteToLeaderClicked (Action sender, object data)
	{
		gameObject.SetActive(false);
	}
		
	void onKickClicked (Action sender, object data)
	{
		gameObject.SetActive(false);
	}
}
