/*
 * Shows the profile's money, level with XP progress, trophies, gems and fuel. Start fills every
 * field once; while enabled each fill method is subscribed to its profile change event, so only
 * the changed value is redrawn. OnDisable removes the same five handlers so re-enabling does not
 * subscribe twice.
 */
using UnityEngine;
using LorleMex;

public class UAEMapGui : MonoBehaviour
{
    public UILabel moneyLabel = null;
    public UILabel levelLabel = null;
    public UISlider xpProgress = null;

    public UILabel gemsLabel = null;
    public UISlider fuelProgress = null;
    public UILabel trophyLabel = null;

    // Use this for initialization
    void Start()
    {
        fillAll();
    }
    void fillAll()
    {
        fillMoney();
        fillLevel();
        fillTrophy();
        fillGems();
        fillFuel();
    }
    void OnEnable()
    {
        ProfileV0 p = WizardManager.Current.Profile;
        p.OnMoneyChanged += fillMoney;
        p.OnXPChanged += fillLevel;
        p.OnTrophyChanged += fillTrophy;
        p.OnGemsChanged += fillGems;
        p.OnFuelChanged += fillFuel;
    }

    void OnDisable()
    {
        // Skipped while the application quits, so WizardManager.Current is not read then.
        if (!WizardManager.ApplicationIsQuiting)
        {
            ProfileV0 p = WizardManager.Current.Profile;
            p.OnMoneyChanged -= fillMoney;
            p.OnXPChanged -= fillLevel;
            p.OnTrophyChanged -= fillTrophy;
            p.OnGemsChanged -= fillGems;
            p.OnFuelChanged -= fillFuel;
        }
    }
    void fillMoney()
    {
        moneyLabel.text = ((int)WizardManager.Current.Profile.Money).ToString();
    }
    void fillLevel()
    {
        int lvl, cxp, lxp;
        GameRules.Calc_Level_SupXP(WizardManager.Current.Profile.XP, out lvl, out cxp, out lxp);
        levelLabel.text = lvl.ToString();
        // Float division: cxp 150 and lxp 600 give a slider value of 0.25.
        xpProgress.sliderValue = (float)cxp / (float)lxp;
    }
    void fillTrophy()
    {
        var profile = WizardManager.Current.Profile;
        trophyLabel.text = ((int)profile.Trophy).ToString();
    }

    void fillGems()
    {
        gemsLabel.text = WizardManager.Current.Profile.Gems.ToString();
    }

    void fillFuel()
    {
        // Fuel 3 of MaxFuel 5 fills the slider to 0.6; with MaxFuel 0 float division yields
        // infinity or NaN, not an exception.
        fuelProgress.sliderValue = (float)WizardManager.Current.Profile.Fuel / (float)WizardManager.Current.Profile.MaxFuel;
    }
}
