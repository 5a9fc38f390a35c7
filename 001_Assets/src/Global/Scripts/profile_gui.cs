/*
 * Copies the current wizard's profile stats, such as XP, money, trophies, gems, fuel, wins and
 * losses, into labels as text when the component starts.
 */
using UnityEngine;
using LorleMex;

public class profile_gui : MonoBehaviour {
    public UILabel numOfWins,numOfLosses,xp,money,trophy,gems,fuel;
    public UITextureDynamic photo;
    public UITextureDynamic garagePhoto;

    private Wizard w;

    public bool myProfile = false;

    // Use this for initialization
    void Start () 
    {
        w = WizardManager.Current;
        fillLabels();
    }

    /// <summary>
    /// Public so it can be called again to refresh. It reads w, which Start assigns, so it needs
    /// Start to have run first.
    /// </summary>
    public void fillLabels()
    {
        xp.text	            = w.Profile.XP.ToString();
        money.text	        = w.Profile.Money.ToString();
        trophy.text	        = w.Profile.Trophy.ToString();
        gems.text	        = w.Profile.Gems.ToString();
        fuel.text	        = w.Profile.Fuel.ToString();
        numOfWins.text	    = w.Profile.NumOfWins.ToString();
        numOfLosses.text    = w.Profile.NumOfLosses.ToString();

    }
}
