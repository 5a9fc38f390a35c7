/*
 * Displays one clan row and opens that clan's details when clicked. SetClan must be called before
 * Start, which fills in the name, the members as count/max (for example 12/30), the trophy total
 * and the symbol icon from the stored ClanRecord. SetOrder fills numLabel only if that child
 * exists. A click posts the player's name and the clan id to the profile server's ViewClan API. If
 * neither the request nor the parsed reply reports an error, the reply goes to the
 * ProfileGui_ClanTab in the scene.
 */
using UnityEngine;
using System.Collections;
using LorleMex;
using static LorleMex.Wizard;

public class ProfileGui_ClanMenuItem : MonoBehaviour {
	
	ClanRecord clan;

	public ProfileGui_ClanMenuItem() {
	}
	public void SetClan (ClanRecord clan) {
		this.clan = clan;
	}

	public void SetOrder (int order) {
		UILabel numLabel = utiles.findChildByName<UILabel> (gameObject, "numLabel");
		if (numLabel) numLabel.text = order.ToString();
	}
	
	void Start () {
		UILabel label = utiles.findChildByName<UILabel> (gameObject, "Label");
		label.text = clan.Name;
		UILabel membersLabel = utiles.findChildByName<UILabel> (gameObject, "membersLabel");
		membersLabel.text = clan.MemberCount.ToString() +"/"+ clan.MaxMembers.ToString();
		UILabel trophyLabel = utiles.findChildByName<UILabel> (gameObject, "trophyLabel");
		trophyLabel.text = clan.TotalTrophies.ToString();
		UITextureDynamic icon =  utiles.findChildByName<UITextureDynamic> (gameObject, "icon");
		icon.File = GameRules.GetSymbolPath(clan.Symbol);
	}
	
	void Update () {
		
	}
	
	void OnClick () {
		StartCoroutine(OpenClanView());
	}
	
	IEnumerator OpenClanView () {
		WWWForm form2 = new WWWForm();
		form2.AddField("name", WizardManager.Current.Profile.Name);
		form2.AddField("clan_id", clan.ID);
		WWW www2 = new WWW(Config.ProfileServerUrl + "/Api/ViewClan", form2);
		yield return www2;
		if (www2.error == null) {
			ProfileGui_ClanTab clanTab = FindObjectOfType(typeof(ProfileGui_ClanTab)) as ProfileGui_ClanTab;
			ViewClanReply reply = LitJson.JsonMapper.ToObject<ViewClanReply>(www2.text);
			if(reply.error == null)
				clanTab.ViewClan(reply);
		}
		// This log runs on every completion; after a successful request the error part is empty.
		Debug.Log("/Api/ViewClan: error : "+ www2.error);
	}
}
