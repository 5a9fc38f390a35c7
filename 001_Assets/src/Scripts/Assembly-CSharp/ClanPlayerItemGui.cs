/*
 * Renders one member row in a clan's member list and opens the member popup when the row is
 * tapped. The list calls SetItem with a member record, and the row fills trophies, name, level,
 * win/loss, league, photo, online state and rank change. The leader icon compares this member with
 * the leader of the clan on the members screen, so that screen's viewClan must already be set.
 * OnClick closes every clan popup and then opens the member popup for this row.
 */
using System;
using LorleMex;
using UnityEngine;

public class ClanPlayerItemGui : MonoBehaviour
{
	public UITextureDynamic improvementIcon;
	public UILabelDynamic improvementLabel;
	public UITextureDynamic faceTexture;
	public UITextureDynamic leagueTexture;
	public UILabelDynamic nameLabel;
	public UILabelDynamic levelLabel;
	public UITextureDynamic adminIcon;
	public UILabelDynamic winLoseLabel;
	public UILabelDynamic trophyLabel;
	public UITextureDynamic onlineIcon;
	public UITextureDynamic background;
	
	ClanGui clanGui;
	UIDraggableRoot draggable;
	object oldItem = null;		
	Wizard.ClanMemberReply member;
	
	void Start ()
	{  		
		clanGui = ClanGui.Instanse;
	}
		
	void OnEnable()
	{
	}
	
	void SetItem (object item)
	{		
		// Start may not have run yet when the list first calls SetItem, so the controller is
		// fetched here as well.
		if(clanGui == null)
		{
			clanGui = ClanGui.Instanse;
		}
		
		if(draggable == null)
		{
			UIDragRoot dr = gameObject.GetComponent<UIDragRoot>();
			draggable = dr.draggable;
		}
		
		if(oldItem == item)
			return;
		
		oldItem = item;
		
		// A recycled row now shows a different member, so a popup opened for the old one is
		// closed.
		if(ClanGui.Instanse.player_Popup.gameObject.activeSelf)
		{
			ClanGui.Instanse.player_Popup.gameObject.SetActive(false);
		}
		
		member = (Wizard.ClanMemberReply)item;
		trophyLabel.TextKey = member.trophy.ToString();
		nameLabel.TextKey = member.nickname;
		
		// The player's own row shows the name from GetMyFacebookName instead of the server
		// nickname, and it is tinted green. Other rows are orange (1, 0.5, 0).
		if(member.name.Equals(WizardManager.Current.Profile.Name))
		{
			nameLabel.TextKey = WizardManager.Current.Profile.GetMyFacebookName();
		}
		
		if(member.name == clanGui.membersGui.viewClan.leader)
		{
			adminIcon.enabled = true;
		}
		else
		{
			adminIcon.enabled = false;
		}
		
		if(member.name == WizardManager.Current.Profile.Name)
		{
			nameLabel.color = Color.green;
		}
		else
		{
			nameLabel.color = new Color(1, 0.5f, 0);
		}
		
		levelLabel.TextKey = "_t Level t_" + member.level.ToString();
		winLoseLabel.TextKey = member.win.ToString() + "/" + member.lose.ToString();
		
		GameRules.Leauge l = GameRules.GetLeagueByID(member.league);
		leagueTexture.File = l.Icon;			
		
		member.SetPhotoTo(faceTexture);
		if(member.online == true)
			onlineIcon.File = "ready_sign";
		else
			onlineIcon.File = "offline";
		
		// Uses the same format as clan rows: +4 shows "(+4)" with the up icon, -1 shows "(-1)"
		// with the down icon, and 0 hides the icon.
		if(member.improvement > 0)
		{
			improvementIcon.enabled = true;
			improvementLabel.TextKey = "(" + "+" + member.improvement + ")";
			improvementIcon.File="up_icon";
		}
		else if(member.improvement < 0)
		{
			improvementIcon.enabled = true;
			improvementLabel.TextKey = "(" + member.improvement + ")";
			improvementIcon.File="dwn_icon";
		}
		else
		{
			improvementLabel.TextKey = " ";
			improvementIcon.enabled = false;
		}

		faceTexture.Refresh();
	}
	
	void OnClick()
	{
		clanGui.offerDriver.gameObject.SetActive(false);
		clanGui.offerCar.gameObject.SetActive(false);
		clanGui.buyGiftingCar.gameObject.SetActive(false);	
		clanGui.player_Popup.gameObject.SetActive(false);
		clanGui.reportPopup.gameObject.SetActive(false);
		clanGui.clanOfferPopup.gameObject.SetActive(false);
		clanGui.clanRequestPopup.gameObject.SetActive(false);
		

		if(ClanGui.Instanse.player_Popup.gameObject.activeSelf && ClanGui.Instanse.player_Popup.Sender == this)
		{
			ClanGui.Instanse.player_Popup.gameObject.SetActive(false);
			return;
		}
		
		// Tapping the player's own row opens no popup.
		if(member.name == WizardManager.Current.Profile.Name)
		{
			return;
		}
		clanGui.player_Popup.gameObject.SetActive(true);
		clanGui.player_Popup.Member = member;
		// Setting Sender highlights this row and removes the highlight from the previous one.
		clanGui.player_Popup.Sender = this;
		
	}
}
