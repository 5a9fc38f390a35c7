/*
 * One row of a Facebook friend picker: Setup stores the friend's id, fills in the name and photo
 * and hides the league icon. ShowLeagueIcon shows the icon only when the friend has a league,
 * using that league's icon file.
 */
using UnityEngine;
using LorleMex;

public class FBAskUser : MonoBehaviour
{
	public UICheckbox CheckBox;
	public UILabel NameLabel;
	public UITextureDynamic Photo;
	public UITextureDynamic LeagueIcon;

	public string ID;

	public void Setup(FacebookFriend friend)
	{
		ID = friend.FBId;

		if (NameLabel != null)
			NameLabel.text = friend.FBName;

		if (Photo != null)
			friend.SetPhotoTo(Photo);

		if (LeagueIcon != null)
			LeagueIcon.gameObject.SetActive(false);
	}

	public void ShowLeagueIcon(FacebookFriend friend)
	{
		if (LeagueIcon == null)
			return;

		GameRules.Leauge league = friend.GetLeauge();
		if (league == null)
			return;

		LeagueIcon.File = league.Icon;
		LeagueIcon.gameObject.SetActive(true);
	}
}
