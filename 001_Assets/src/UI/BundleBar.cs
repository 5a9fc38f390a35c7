/*
 * Chooses one bundle that fits the player's progress, shows its name and discounted price, and
 * offers it through a two-button dialog. Awake looks for a bundle at one level past the last
 * unlocked hood that holds more than one car. A single-car bundle at that level makes the search
 * drop one level and start over. After a successful purchase the bar hides itself and moves
 * CurrentBundle to a bundle one level lower.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using LorleMex;
using static LorleMex.ProfileV0.Market;

public class BundleBar : MarketItemBehav
{
    public UITextureDynamic Icon;
    public UITextureDynamic PriceIcon;
    public UILabel Text;
    public UILabel Price;
    public Item CurrentBundle;

    // Use this for initialization
    void Awake ()
    {
        GetComponent<Action>().OnClicked += OnBundleClick;
        List<Item> list = WizardManager.Current.Profile.MarketPlace.GetAllItemsByCategory(Category.Bundle);
        // Target level. For example, a last unlocked hood of 3 looks for level 4 bundles.
        int lastUnlockedHood = WizardManager.Current.Profile.LastUnlockedHood + 1;
        for (int i=0; i < list.Count; i++)
        {
            Item item = list[i];
            if(item.Level == lastUnlockedHood)
            {
                BundleItem bi = (BundleItem)item.Data;
                // For example, with target 4 and a one-car level 4 bundle, the target becomes 3
                // and i = -1, so the loop increment restarts the scan at index 0. When the target
                // is already 1 or lower, the search stops. A level with no bundle at all ends the
                // loop without stepping down.
                if(bi.Cars.Count <= 1)
                {
                    if (lastUnlockedHood <= 1) break;
                    lastUnlockedHood--;
                    if (lastUnlockedHood < 1) lastUnlockedHood = 1;
                    i = -1;
                }
                else
                {
                    CurrentBundle = item;
                    break;
                }
            }
        }

        // Assigned before the null check, so MyItem can be null here.
        this.MyItem = CurrentBundle;

        if (CurrentBundle == null)
        {
            Debug.LogError("Bundle is null may be because bundles level not matching last unlocked hood");
            this.gameObject.SetActive(false);
            return;
        }

        this.Text.text = CurrentBundle.Name;
        this.Price.text = CurrentBundle.DiscountedPrice.ToString("N0");
        // Both paths leave the bar inactive after Awake.
        this.gameObject.SetActive(false);
    }

    private void Start()
    {        
    }

    void OnBundleClick(Action self, object data)
    {
        if(CurrentBundle == null )
        {
            Debug.LogError("Current Bundle is null");
            this.gameObject.SetActive(false);
            return;
        }
        // close and OnBuy are the dialog's callbacks for "Not Now" and "Sure!".
        GuiManager.ShowMessageTwoButtons2("Bundle Deal", "Do you want to buy "+CurrentBundle.Name+"?", "Not Now", "Sure!",close, OnBuy, "Generic/dialogues/pr_manager");
    }

    void close(Action self, object data)
    {
        // Destroys the whole root hierarchy of the object that raised the action.
        DestroyImmediate(self.transform.root.gameObject, true);
    }
    void OnBuy(Action self, object data)
    {
        // The dialog is removed before Buy runs, so it closes whether or not the purchase
        // succeeds.
        DestroyImmediate(self.transform.root.gameObject, true);
        if (Buy())
        {
            this.gameObject.SetActive(false);
            List<Item> list = WizardManager.Current.Profile.MarketPlace.GetAllItemsByCategory(Category.Bundle);
            foreach (Item item in list)
            {
                // Clamps the next level into 1..6. For example, Level 4 gives 3. Level 1 gives 1,
                // which equals the current level, so CurrentBundle stays the same.
                int level = Mathf.Clamp(this.CurrentBundle.Level - 1, 1, 6);
                if (item.Level == level && this.CurrentBundle.Level != level)
                {
                    CurrentBundle = item;
                    break;
                }
            }
        }
    }

    // Update is called once per frame
    void Update ()
    {
               
	}
}
