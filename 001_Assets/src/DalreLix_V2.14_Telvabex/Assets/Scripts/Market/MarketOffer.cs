/*
 * Shows one discounted market offer: its name, old and new price, discount percent, currency icon
 * and item icon. Awake links the Buy handler to BuyButton clicks. Setup fills the view from an
 * item, and a successful purchase starts a wait timer and switches the offer to a lower-level
 * Bundle item.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LorleMex;

public class MarketOffer : MarketItemBehav
{
    public UITextureDynamic Icon;
    public UITextureDynamic priceIcon;

    public UILabel nameLabel;
    public UILabel previousPriceLabel;
    public UILabel currentPriceLabel;
    public UILabel discountLabel;

    public Action BuyButton;

    public LorleMex.ProfileV0.Market.Item OfferItem = null;

    private void Awake()
    {
        // BuyButton must be assigned before Awake runs, or this subscription fails.
        BuyButton.OnClicked += Buy;

    }

    void Start()
    {
    }

    public void Setup(LorleMex.ProfileV0.Market.Item item)
    {
        base.Setup(item);
        OfferItem = item;


        nameLabel.text = item.Name;
        // "N0" formats with digit grouping and no decimals, for example 12500 becomes "12,500"
        // under an en-US culture.
        previousPriceLabel.text = item.Price.ToString("N0");

        currentPriceLabel.text = item.DiscountedPrice.ToString("N0");

        discountLabel.text = item.Discount.ToString() + "% Off";

        priceIcon.File = "Generic/money_icon";
        if (item.Gold > 0)
        {
            priceIcon.File = "Generic/gold_icon";
        }

        // Categories other than Car and Bundle leave the name empty, so the resource path ends
        // with "/".
        string atlasName = string.Empty;

        if(item.Category == LorleMex.ProfileV0.Market.Category.Car)
        {
            atlasName = "market_new";
        }
        else if(item.Category == LorleMex.ProfileV0.Market.Category.Bundle)
        {
            atlasName = "market_drivers";
        }
        string atlasurl = "theme1/" + QualityManager.gui_theme_reselution + "/" + atlasName;
        UIAtlas atlas = Resources.Load(atlasurl, typeof(UIAtlas)) as UIAtlas;
        if (atlas != null)
        {
            Icon.atlas = atlas;
        }
        else
        {
            Debug.Log("Couldn't find atlas");
        }

        Icon.File = "Cars/Icons/" + item.Key;
        // The disable and enable pair runs the component's OnDisable and OnEnable callbacks after
        // File has changed.
        Icon.enabled = false;
        Icon.enabled = true;
        
    }

    void Buy(Action self, System.Object data)
    {
        if (Buy())
        {
            startTimer = true;
            ExpAt = DateTime.UtcNow.AddMinutes(MyItem.WaitingTime);
            
            List<LorleMex.ProfileV0.Market.Item> list = WizardManager.Current.Profile.MarketPlace.GetAllItemsByCategory(LorleMex.ProfileV0.Market.Category.Bundle);
            foreach (LorleMex.ProfileV0.Market.Item item in list)
            {
                // The target level is one below the bought item, clamped to 1–6. For example,
                // level 4 gives 3 and level 9 gives 6. At level 1 the target equals the current
                // level, so no swap happens. Otherwise the first Bundle at that level replaces
                // this offer.
                int recLevel = UnityEngine.Mathf.Clamp(MyItem.Level - 1, 1, 6);
                if (item.Level == recLevel)
                {
                    if (MyItem.Level != recLevel)
                    {
                        Setup(item);
                        break;
                    }
                }
            }
        }
    }
}
