/*
 * Fills a member profile page from a snapshot and handles the back button. FillWith sets the name,
 * trophies, level, league icon and photo, loads the car and driver lists, and subscribes the back
 * handler. Back returns to the tab that opened the clan page.
 */
using System;
using LorleMex;
using UnityEngine;

public class ClanPlayerProfileGui : MonoBehaviour
{
	public UILabelDynamic playerNameLabel;
	public UILabelDynamic trophyLabel;
	public UILabelDynamic levelLabel;
	public UILabelDynamic earningLabel;
	public UILabelDynamic gameWonLabel;
	public UITextureDynamic faceTexture;
	public UITextureDynamic leagueTexture;
	public UIDraggableRoot carsList;
	public UIDraggableRoot driversList;
	public UIDraggableRoot achievmentsList;
	public Action backButton;
	
	void Start()
	{
	}
	
	public void FillWith(LorleMex.SnapshotV0 profile)
	{
		playerNameLabel.TextKey = profile.NickName;
		trophyLabel.TextKey = profile.Trophy.ToString();
		levelLabel.TextKey = profile.GetLevel().ToString();
		earningLabel.TextKey = "-";
		// Wins are attack plus defence wins, out of all four outcomes. For example, 3+2 wins and
		// 1+4 losses give "5/10".
		gameWonLabel.TextKey = (profile.NumOfAttackWin + profile.NumOfDefenceWin).ToString() + "/" + (profile.NumOfAttackLose + profile.NumOfAttackWin + profile.NumOfDefenceLose + profile.NumOfDefenceWin).ToString();
		profile.SetPhotoTo(faceTexture);
		leagueTexture.File = profile.GetLeauge().Icon;
		
		carsList.Items = profile.Cars;
		driversList.Items = profile.Drivers;
		
		backButton.OnClicked += onBackClicked;
	}
	
	void onBackClicked (Action self, object data)
	{
		// Back uses the members screen's Caller, so it leads to the same place as that screen's
		// back button and clears Caller the same way.
		if(ClanGui.Instanse.membersGui.Caller)
		{
			ClanGui.Instanse.membersGui.Caller.OnClick();
			ClanGui.Instanse.membersGui.Caller = null;
		}
	}
}
