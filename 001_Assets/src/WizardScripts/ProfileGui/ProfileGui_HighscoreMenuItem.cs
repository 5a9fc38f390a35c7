/*
 * Fills one highscore row from a HighscorePlayerReply. SetLeader stores the player and immediately
 * runs UpdateGUI, which writes rank, name and trophies to labels and resolves the league once
 * through GameRules.GetLeagueByID. The photo and league art are then set on whichever optional
 * texture children exist. A null leader is logged and leaves the row unchanged.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ProfileGui_HighscoreMenuItem : MonoBehaviour
{
    LorleMex.Wizard.HighscorePlayerReply leader;

    public void SetLeader(LorleMex.Wizard.HighscorePlayerReply leader)
    {
        this.leader = leader;
        UpdateGUI();
    }

    void Start()
    {
    }

    void Update()
    {
    }

    void OnClick()
    {
    }
    void UpdateGUI()
    {
        if (leader == null)
        {
            Debug.LogError("leader is null");
            return;
        }

        // The league is resolved before the labels; each league texture below reads from this one
        // lookup.
        LorleMex.GameRules.Leauge league = LorleMex.GameRules.GetLeagueByID(leader.League);

        UILabel numLabel = utiles.findChildByName<UILabel>(gameObject, "numLabel");
        numLabel.text = leader.Rank.ToString();

        UILabel label = utiles.findChildByName<UILabel>(gameObject, "Label");
        label.text = leader.Name;

        UILabel trophyLabel = utiles.findChildByName<UILabel>(gameObject, "trophyLabel");
        trophyLabel.text = leader.Trophies.ToString();

        // facebook pic
        UITextureDynamic tex2 = utiles.findChildByName<UITextureDynamic>(gameObject, "icon");
        // The Unity object-to-bool conversion is false when the child was not found, so rows
        // without that child simply skip that image.
        if (tex2)
        {
            leader.SetPhotoTo(tex2);
        }


        UITextureDynamic tex4 = utiles.findChildByName<UITextureDynamic>(gameObject, "icon_border");
        if (tex4)
        {
            // The border file name is the league's IconBorder with "1" appended, and the same name
            // is used for both border textures.
            tex4.File = league.IconBorder + "1";
        }

        UITextureDynamic tex1 = utiles.findChildByName<UITextureDynamic>(gameObject, "league_image");
        if (tex1)
        {
            tex1.File = league.Icon;
        }
    

        UITextureDynamic tex3 = utiles.findChildByName<UITextureDynamic>(gameObject, "league_icon_border");
        if (tex3)
        {
            tex3.File = league.IconBorder + "1";
        }
    }

    /// <summary>
    /// Downloads an image from path. On success, with a non-null texture, it clears the dynamic
    /// texture's File, sets the downloaded texture and enables the sibling UITexture component; on
    /// failure nothing changes.
    /// </summary>
    IEnumerator LoadPicture(UITextureDynamic avTex, string path)
    {
        WWW loader = new WWW(path);
        yield return loader;

        if (loader.error == null)
        {
            if (loader.texture != null)
            {
                UITexture avTex2 = avTex.gameObject.GetComponent<UITexture>();

                if (avTex != null)
                {
                    avTex.File = string.Empty;
                    avTex.SetTexture(loader.texture);
                    avTex2.enabled = true;
                }
            }
        }
    }
}
