/*
 * Shows a friend leaderboard panel. Start wires the close button and hides the panel, which stays
 * hidden until Show is called. Show switches the object and its backdrop on, plays the opening
 * animation, then calls FillInfo. FillInfo picks a title and a sorted friend list for the
 * requested kind and writes them into a fixed set of up to twelve row widgets.
 */
using System.Collections.Generic;
using UnityEngine;
using LorleMex;

public class HoodLeaderboardGui : MonoBehaviour {
    public enum Type {None, Total, Hood, Garage, Game}  
    public List<HoodLeaderboardRow> Players;
    public Action CloseButton;
    public GameObject back;

    public UILabel Title;
    // Use this for initialization
    void Start() 
    {
        CloseButton.OnClicked += onClose;
        gameObject.SetActive(false);
    }
	
    void onClose(Action self, object data)
    {
        onCloseFinish();
    }

    void onCloseFinish()
    {
       gameObject.SetActive(false);
    }

    /// <summary>
    /// Re-entrant: calling Show while the panel is already visible replays the animation and
    /// refills the rows in place.
    /// </summary>
    public void Show(Type type, int id)
    {
        if ( !gameObject.activeSelf )
        {
            gameObject.SetActive(true);
        }

        back.SetActive(true);
        Animation anim = gameObject.GetComponentInChildren<Animation>();
        anim.Play("FriendLeaderboard");
        
        FillInfo(type, id);
    }
    public void FillInfo(Type type, int id)
    {
        // The hood index comes from the scene's TelvabexGuiObj, so one must exist when this runs;
        // for Garage, id indexes that hood's Garages array.
        ProfileV0 p = WizardManager.Current.Profile;
        TelvabexGuiObj o = FindObjectOfType(typeof(TelvabexGuiObj)) as TelvabexGuiObj;
        List<FacebookFriend> sorted = null;
        
        if (type == Type.Hood)
        {
            Title.text = p.GetCurrentHoodName() + "Hood Leaderboard";
            sorted = p.GetSortedByHoodPerformance(o.guiHood);
        }
        else if (type == Type.Total)
        {
            Title.text = "total leaderboard";
            sorted = p.GetSortedByTotalPerformance();
        }
        else if (type == Type.Garage)
        {
            Title.text =p.Areas[o.guiHood].Garages[id].Boss.NickName + "Garage Leaderboard";
            sorted = p.GetSortedByGaragePerformance(o.guiHood, id);
        }
        
        
        // With 5 sorted friends, rows 0 to 4 are filled and rows 5 to 11 are switched off; Players
        // must hold at least 12 entries.
        for (int i = 0; i < 12; i++)
        {
            if (i >= sorted.Count)
            {
                Players[i].gameObject.SetActive(false);
                continue;
            }

            Players[i].gameObject.SetActive(true);
            var player = sorted[i];
            // The face slot is optional per row; rows without one keep their text but get no
            // photo.
            if (Players[i].face)
                player.SetPhotoTo(Players[i].face);
            Players[i].name.text = player.FBName;
            Players[i].order.text = player.order.ToString();

        }
    }

}
