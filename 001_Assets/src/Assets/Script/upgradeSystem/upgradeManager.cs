/*
 * Builds a store entry that buys every not-yet-purchased upgrade for the garage's primary car in
 * one action. On Start it fetches the marketplace item lists for the primary car's model, one per
 * category. Reload then sums the prices of the unpurchased items into fullPrice and fills in the
 * labels. UpgradeAll checks the player's money against that cached sum, buys each missing item,
 * equips the last entry of each of the car's slot lists, and recalculates. It then refreshes any
 * PerformanceJobManager in the scene and reports an achievement. Reload reads the lists set in
 * initialize, so selection only reloads once isInitialized is set.
 */
using System;
using System.Collections.Generic;
using LorleMex;
using static LorleMex.ProfileV0.Market;
using UnityEngine;

/// <summary>
/// class to handle the upgrade all item of the store
/// </summary>
public class UpgradeAllItems : MonoBehaviour
{
    #region apis

    [HideInInspector]
    public PerformanceBoard performanceBoard;

    [HideInInspector]
    public List<Item> EngineItems;

    [HideInInspector]
    public List<Item> ExhaustItems;

    [HideInInspector]
    public List<Item> TransmissionItems;

    [HideInInspector]
    public List<Item> SuspensionItems;

    [HideInInspector]
    public List<Item> NosItems;

    [HideInInspector]
    public List<Item> WheelItems;

    public UILabelDynamic nameLabel;
    public UILabelDynamic descLabel;
    public UITextureDynamic bg;

    #endregion

    #region data members

    public UITextureDynamic priceIcon;
    public UITextureDynamic focusIcon;
    public UILabelDynamic priceLabel;
    public UILabelDynamic xpLabel;
    public GameObject upgradeButton;

    /// <summary>
    /// Total price of the unpurchased items as of the last Reload. For example, an unpurchased
    /// engine at 300 and an already purchased exhaust at 200 give 300. UpgradeAll compares money
    /// against this cached value, so it is only as current as the last Reload.
    /// </summary>
    private double fullPrice;
    /// <summary>
    /// Becomes true only at the end of initialize, after every category list has been filled, so
    /// Reload never iterates null lists.
    /// </summary>
    private bool isInitialized = false;

    #endregion

    /// <summary>
    /// Looks up child widgets by name, replacing any references assigned in the inspector. If no
    /// child is named UpgradeButton, FindChild returns null and the .gameObject access throws.
    /// </summary>
    void Awake()
    {
        nameLabel = utiles.findChildByName<UILabelDynamic>(transform, "nameLabel");
        descLabel = utiles.findChildByName<UILabelDynamic>(transform, "descLabel");
        priceLabel = utiles.findChildByName<UILabelDynamic>(transform, "priceLabel");
        xpLabel = utiles.findChildByName<UILabelDynamic>(transform, "xpLabel");
        bg = utiles.findChildByName<UITextureDynamic>(transform, "bg");
        priceIcon = utiles.findChildByName<UITextureDynamic>(transform, "priceIcon");
        focusIcon = utiles.findChildByName<UITextureDynamic>(transform, "focusIcon");
        upgradeButton = transform.FindChild("UpgradeButton").gameObject;
    }

    // Use this for initialization
    void Start()
    {
        initialize();
    }

    public void SetPerformanceBoard(PerformanceBoard pb)
    {
        performanceBoard = pb;
    }

    void initialize()
    {

        // PrimaryCar is an index into Garage.Cars; its Model selects which marketplace items
        // apply.
        int carNum = WizardManager.Current.Profile.Garage.PrimaryCar;
        string modelName = WizardManager.Current.Profile.Garage.Cars[carNum].Model;
        EngineItems = WizardManager.Current.Profile.MarketPlace.GetAllItemsByCar(modelName, Category.Engine);
        ExhaustItems = WizardManager.Current.Profile.MarketPlace.GetAllItemsByCar(modelName, Category.Exhaust);
        TransmissionItems = WizardManager.Current.Profile.MarketPlace.GetAllItemsByCar(modelName, Category.Transmission);
        WheelItems = WizardManager.Current.Profile.MarketPlace.GetAllItemsByCar(modelName, Category.Wheel);
        NosItems = WizardManager.Current.Profile.MarketPlace.GetAllItemsByCar(modelName, Category.Nos);

        isInitialized = true;

        Reload();
    }

    public void OnUnSelectItem()
    {
        Debug.Log("unselected: upgrade all");
    }

    public void OnSelectItem()
    {
        Debug.Log("selected: upgrade all");

        if (isInitialized)  //reload only if object was initated.
            Reload();

    }

    public void UpgradeAll()
    {
        // Rejects the whole purchase up front when the cached total exceeds the player's money,
        // showing a red message for 2 seconds.
        if (WizardManager.Current.Profile.Money < fullPrice) //ShowNotEnoughMoney
        {
            GuiManager._ShowMessage("Not Enough Money", 2.0f, Color.red);
            return;
        }

        int carNum = WizardManager.Current.Profile.Garage.PrimaryCar;
        CarV0 car = WizardManager.Current.Profile.Garage.Cars[carNum];
        foreach (var item in EngineItems)
        {
            if (WizardManager.Current.Profile.IsPurchased(item) == false)
            {
                WizardManager.Current.BuyItem(item, false);
            }
        }

        // After buying, equips the last index in the car's engine list. The Count check avoids
        // passing index -1 when the car has no engine items.
        if (car.EngineItems.Count > 0)
            WizardManager.Current.ChangeCarEngine(carNum, car.EngineItems.Count - 1, DateTime.UtcNow);

        foreach (var item in ExhaustItems)
        {
            if (WizardManager.Current.Profile.IsPurchased(item) == false)
            {
                WizardManager.Current.BuyItem(item, false);
            }
        }

        if (car.ExhaustItems.Count > 0)
            WizardManager.Current.ChangeCarExhaust(carNum, car.ExhaustItems.Count - 1, DateTime.UtcNow);

        foreach (var item in TransmissionItems)
        {
            if (WizardManager.Current.Profile.IsPurchased(item) == false)
            {
                WizardManager.Current.BuyItem(item, false);
            }
        }

        if (car.TransmissionItems.Count > 0)
            WizardManager.Current.ChangeCarTransmission(carNum, car.TransmissionItems.Count - 1, DateTime.UtcNow);

        foreach (var item in WheelItems)
        {
            if (WizardManager.Current.Profile.IsPurchased(item) == false)
            {
                WizardManager.Current.BuyItem(item, false);
            }
        }

        if (car.WheelItems.Count > 0)
            WizardManager.Current.ChangeCarWheel(carNum, car.WheelItems.Count - 1, DateTime.UtcNow);

        foreach (var item in NosItems)
        {
            if (WizardManager.Current.Profile.IsPurchased(item) == false)
            {
                WizardManager.Current.BuyItem(item, false);
            }
        }

        if (car.NosItems.Count > 0)
            WizardManager.Current.ChangeCarNos(carNum, car.NosItems.Count - 1, DateTime.UtcNow);

        // Recomputes fullPrice after the purchases, which drops it to 0 once everything is owned,
        // and updates the labels.
        Reload();

        //Refresh Performance
        var pjm = (PerformanceJobManager)FindObjectOfType(typeof(PerformanceJobManager));
        // FindObjectOfType returns null when no PerformanceJobManager is in the scene, so the
        // refresh is skipped then.
        if (pjm != null)
        {
            pjm.LoadItems();
        }

        //check  achivement 
        WizardManager.Current.AchievementCompleted("FullUpgrade", 1);

    }

    private void Reload()
    {
        // Reset before summing so that repeated reloads do not add onto the previous total.
        fullPrice = 0;
        foreach (var item in EngineItems)
        {
            if (WizardManager.Current.Profile.IsPurchased(item) == false)
                fullPrice += item.Price;
        }

        foreach (var item in ExhaustItems)
        {
            if (WizardManager.Current.Profile.IsPurchased(item) == false)
                fullPrice += item.Price;
        }

        foreach (var item in TransmissionItems)
        {
            if (WizardManager.Current.Profile.IsPurchased(item) == false)
                fullPrice += item.Price;
        }

        foreach (var item in WheelItems)
        {
            if (WizardManager.Current.Profile.IsPurchased(item) == false)
                fullPrice += item.Price;
        }

        foreach (var item in NosItems)
        {
            if (WizardManager.Current.Profile.IsPurchased(item) == false)
                fullPrice += item.Price;
        }

        if (priceLabel != null)
        {
            priceLabel.TextKey = fullPrice.ToString();
        }
        if (nameLabel != null)
        {
            nameLabel.TextKey = "Upgrade All";
        }

        if (descLabel != null)
        {
            // A total of zero or less means nothing unpurchased remains with a positive price.
            if (fullPrice <= 0)
            {
                descLabel.TextKey = "All upgrades installed";
            }
            else
            {
                descLabel.TextKey = "This will upgrade all";
            }
        }
        if (xpLabel != null)
        {
            // The XP label is hidden for this entry on every reload.
            xpLabel.gameObject.SetActive(false);
        }



    }

}
