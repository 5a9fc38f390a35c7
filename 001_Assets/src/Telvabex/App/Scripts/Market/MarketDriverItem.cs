/*
 * Fills one market card for a driver: name, icon, price, an owned-count badge and five stat
 * sliders. Setup must run before Buy, since Buy relies on the card's current item and its owned
 * count. The ten known driver categories get fixed slider values. Any other category gets values
 * scaled from the driver's own stats. A successful purchase starts the card's wait timer and
 * raises the owned count shown on the badge.
 */
using UnityEngine;
using System;

public class MarketDriverItem : MarketItemBehav
{
    public UITextureDynamic Icon;
    public UILabel Name;
    public UILabel Price;

    public UISlider Accuracy;
    public UISlider Range;
    public UISlider Tactics;
    public UISlider Chance;
    public UISlider Attack;
    public UIButtonMessage buy;

    bool isTimer;
    void Awake()
    {

    }
    /// <summary>
    /// Expects item.Data to be a DriverItemV0; any other data type makes the cast below throw an
    /// InvalidCastException.
    /// </summary>
    public void Setup(LorleMex.ProfileV0.Market.Item item)
    {
        base.Setup(item);
        LorleMex.DriverItemV0 driverItem = (LorleMex.DriverItemV0)item.Data;
        // The icon path is built from the category name, so a new category needs a matching asset
        // under Market/Drivers.
        Icon.File = "Market/Drivers/" + driverItem.category;
        Name.text = item.Name;
        // "N0" adds group separators and drops decimals for the current culture, so 12500 shows as
        // "12,500" under an English culture.
        Price.text = item.Price.ToString("N0");
        frequencyCount = WizardManager.Current.Profile.GetDriverFrequency(item.Key);
        // The badge stays in its previous state when the driver is not owned or the card has no
        // Frequency object.
        if (frequencyCount > 0 && Frequency != null)
        {
            // The owned count is put between the "x_s" and "s_" markers, which gives "Owned
            // x_s3s_" for three copies.
            utiles.findChildByName<UILabelDynamic>(Frequency, "count").TextKey = "Owned x_s" + frequencyCount.ToString() + "s_";
            Frequency.SetActive(true);
        }
        // The match is exact and case-sensitive, so a category spelled differently falls through
        // to the computed default.
        switch (driverItem.category)
        {
            case "Sniper":
                Range.sliderValue = 0.2f;
                Accuracy.sliderValue = 0.16f;
                Attack.sliderValue = 0.18f;
                Chance.sliderValue = 0.17f;
                Tactics.sliderValue = 0.20f;
                break;
            case "FemaleSniper":
                Range.sliderValue = 0.15f;
                Accuracy.sliderValue = 0.14f;
                Attack.sliderValue = 0.15f;
                Chance.sliderValue = 0.17f;
                Tactics.sliderValue = 0.14f;
                break;
            case "Scorpion":
                Range.sliderValue = 0.30f;
                Accuracy.sliderValue = 0.27f;
                Attack.sliderValue = 0.31f;
                Chance.sliderValue = 0.29f;
                Tactics.sliderValue = 0.25f;
                break;
            case "FemaleScorpion":
                Range.sliderValue = 0.25f;
                Accuracy.sliderValue = 0.35f;
                Attack.sliderValue = 0.26f;
                Chance.sliderValue = 0.24f;
                Tactics.sliderValue = 0.21f;
                break;
            case "Wolfpack":
                Range.sliderValue = 0.50f;
                Accuracy.sliderValue = 0.52f;
                Attack.sliderValue = 0.47f;
                Chance.sliderValue = 0.55f;
                Tactics.sliderValue = 0.45f;
                break;
            case "FemaleWolfpack":
                Range.sliderValue = 0.45f;
                Accuracy.sliderValue = 0.55f;
                Attack.sliderValue = 0.41f;
                Chance.sliderValue = 0.45f;
                Tactics.sliderValue = 0.40f;
                break;
            case "Venom":
                Range.sliderValue = 0.60f;
                Accuracy.sliderValue = 0.70f;
                Attack.sliderValue = 0.59f;
                Chance.sliderValue = 0.75f;
                Tactics.sliderValue = 0.62f;
                break;
            case "FemaleVenom":
                Range.sliderValue = 0.55f;
                Accuracy.sliderValue = 0.65f;
                Attack.sliderValue = 0.54f;
                Chance.sliderValue = 0.54f;
                Tactics.sliderValue = 0.55f;
                break;
            case "Hunter":
                Range.sliderValue = 0.80f;
                Accuracy.sliderValue = 0.90f;
                Attack.sliderValue = 0.95f;
                Chance.sliderValue = 0.92f;
                Tactics.sliderValue = 0.85f;
                break;
            case "FemaleHunter":
                Range.sliderValue = 0.75f;
                Accuracy.sliderValue = 0.85f;
                Attack.sliderValue = 0.80f;
                Chance.sliderValue = 0.87f;
                Tactics.sliderValue = 0.77f;
                break;
            // Each stat is scaled, divided by 100 and clamped with its own lower bound. For
            // example, accuracy 40 gives 40 × 1.5 / 100 = 0.6, and distance 5 gives 0.1, which is
            // raised to 0.2.
            default:
                Accuracy.sliderValue = Mathf.Clamp((float)driverItem.accuracy * 1.5f / 100.0f, 0.2f, 1.0f);
                Range.sliderValue = Mathf.Clamp((float)driverItem.distance * 2.0f / 100.0f, 0.2f, 1.0f);
                Tactics.sliderValue = Mathf.Clamp((float)driverItem.AISpeed * 1.2f / 100.0f, 0.2f, 1.0f);
                // Chance and Attack have higher lower bounds than the others, 0.5 and 0.6, so
                // those bars never look nearly empty.
                Chance.sliderValue = Mathf.Clamp((float)driverItem.TeamMateChance * 1.75f / 100.0f, 0.5f, 1.0f);
                Attack.sliderValue = Mathf.Clamp((float)driverItem.attack * 1.3f / 100.0f, 0.6f, 1.0f);
                break;
        }

    }//


    /// <summary>
    /// The purchase itself is done by the base Buy. Nothing here changes unless it reports success.
    /// </summary>
    void Buy()
    {
        if (base.Buy())
        {
            startTimer = true;
            // The expiry time is kept in UTC and is WaitingTime minutes after the moment of
            // purchase.
            ExpAt = DateTime.UtcNow.AddMinutes(MyItem.WaitingTime);

            // The count is raised locally rather than read again from the profile, so the badge
            // updates right away.
            frequencyCount++;
            if (frequencyCount > 0 && Frequency != null)
            {
                utiles.findChildByName<UILabelDynamic>(Frequency, "count").TextKey = "Owned x_s" + frequencyCount.ToString() + "s_";
                Frequency.SetActive(true);
            }
        }
    }//
}
