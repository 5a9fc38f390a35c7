/*
 * Renders one clan row in a scrollable list and opens that clan's detail page when the row is
 * tapped. The list calls SetItem with a clan record, and the row fills its rank, symbol, name,
 * trophies, member count and rank change, then keeps the record for OnClick. OnClick starts a
 * coroutine that shows a progress overlay and posts the player name and clan id to the ViewClan
 * endpoint. A successful reply goes to the members screen on the shared ClanGui instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LorleMex;
using UnityEngine;
using LitJson;
									
public class ClanItemGui : MonoBehaviour
{
	public UILabelDynamic idLabel;
	public UITextureDynamic faceTexture;
	public UILabelDynamic nameLabel;
	public UILabelDynamic trophyLabel;
	public UILabelDynamic membersLabel;
	public UITextureDynamic improvementIcon;
	public UILabelDynamic improvementLabel;
	UIDraggableRoot draggable;
	object oldItem = null;
	Wizard.ClanRecord clan;

	void Start ()
	{      
	}

	void SetItem (object item)
	{
		// The list owner is looked up only once, from the sibling UIDragRoot, and then reused,
		// because the rank shown is this record's position in its Items.
		if(draggable == null)
		{
			UIDragRoot dr = gameObject.GetComponent<UIDragRoot>();
			draggable = dr.draggable;
		}

		// Rows are recycled while scrolling, so if the same object reference arrives again the
		// labels are not rebuilt.
		if(oldItem == item)
			return;
		
		oldItem = item;

		clan = (Wizard.ClanRecord) item;

		// Rank is the zero-based list index plus one, so the third record shows "3".
		idLabel.TextKey = (draggable.Items.IndexOf(clan) + 1).ToString();
		faceTexture.File = GameRules.GetSymbolPath(clan.Symbol);
		trophyLabel.TextKey = clan.TotalTrophies.ToString();
		nameLabel.TextKey = clan.Name;
		membersLabel.TextKey = clan.MemberCount.ToString() + "/" + clan.MaxMembers;

		// A positive change shows "(+2)" with the up icon. A negative value already carries its
		// minus sign, so it shows "(-3)". Zero hides the icon and blanks the label.
		if(clan.RankDif > 0)
		{
			improvementIcon.enabled = true;
			improvementLabel.TextKey = "(" + "+" + clan.RankDif + ")";
			improvementIcon.File="up_icon";
		}
		else if(clan.RankDif < 0)
		{
			improvementIcon.enabled = true;
			improvementLabel.TextKey = "(" + clan.RankDif + ")";
			improvementIcon.File="dwn_icon";
		}
		else
		{
			improvementLabel.TextKey = " ";
			improvementIcon.enabled = false;
		}

	}
	void OnClick()
	{
		StartCoroutine(OpenClanView());
	}
	
	IEnumerator OpenClanView()
	{
		GameObject progress = null;
		progress = ClanGui.ShowProgress();
		
		WWWForm form = new WWWForm();
		form.AddField("name", WizardManager.Current.Profile.Name);
		form.AddField("clan_id", clan.ID);
		WWW www = new WWW(Config.ProfileServerUrl + "/Api/ViewClan", form);
		yield return www;
		// The overlay is removed as soon as the request completes, before the reply is examined.
		if(progress)
			Destroy(progress);
		if(www.error == null)
		{
			Wizard.ViewClanReply res = JsonMapper.ToObject<Wizard.ViewClanReply>(www.text);
			if(res.error == null)
			{
				ClanGui.Instanse.membersGui.ViewClan(res);
			}
			else
				GuiManager.ShowOKMessage2("Error", res.error, "OK", null, "Generic/dialogues/pr_manager", "OKmessageButton", false);
		}
		Debug.Log("/Api/ViewClan: error : " + www.error);
	}

}
