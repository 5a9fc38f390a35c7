/*
 * Fills the market's bundle tab. It loads the bundle items into ItemList and shows them, then sets
 * up each MarketItemButton in Table from the market item whose name matches the button's object
 * name, skipping buttons with no match. Last it lays out the table and turns on the drag camera.
 */
using UnityEngine;
using LorleMex;

public class MarketBundleManager : MarketManager
{
    public void Load()
    {
        ProfileV0.Market market = WizardManager.Current.Profile.MarketPlace;
        ItemList = market.GetAllItemsByCategory(ProfileV0.Market.Category.Bundle);

        ShowItems(ProfileV0.Market.Category.Bundle);

        foreach (MarketItemButton button in Table.GetComponentsInChildren<MarketItemButton>())
        {
            ProfileV0.Market.Item item = market.GetItem(button.gameObject.name);
            if (item != null)
                button.SetupItem(item, ProfileV0.Market.Category.Bundle);
        }

        Table.Reposition();
        DragCamera.gameObject.SetActive(true);
    }
}
