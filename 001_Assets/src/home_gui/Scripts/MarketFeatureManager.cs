/*
 * Fills the market's featured screen with three things: a deal offer, one random premium car, and
 * a row of the highest-CPI cars. Start runs ShowItems, which hides every row slot before
 * ShowFeaturedItems turns on only the slots it fills. The offer comes from a car key saved in
 * PlayerPrefs for each profile, or else from the top menu's current bundle. When no offer can be
 * found, a "default_offer" sibling is shown in its place. The number of row slots filled decides
 * which page buttons are shown and whether the drag camera is kept within bounds.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class MarketFeatureManager : MonoBehaviour 
{
    public UIDraggableCamera DragCamera;
    public GameObject FeaturedItem;
    public GameObject[] FeaturedItemsGUI;
    public MarketOffer Offer;

    /// <summary>
    /// Holds the offer shown most recently; each ShowMarketOffer call sets it again.
    /// </summary>
    LorleMex.ProfileV0.Market.Item offerItem;

    void Awake()
    {
    }//

	void Start() 
    {
        ShowItems();
    }//

    public void ShowItems()
    {


        ShowMarketOffer();

        foreach (GameObject go in FeaturedItemsGUI)
            go.SetActive(false);

        ShowFeaturedItems();
    }//

    public void ShowMarketOffer()
    {
        // The key is scoped to the profile name, so each profile on the device keeps its own deal
        // car.
        string _carKey = PlayerPrefs.GetString(WizardManager.Current.Profile.Name + "_DealCar");
        if (String.IsNullOrEmpty(_carKey))
        {
            // With no saved deal, the offer falls back to the bundle the top menu's bundle bar is
            // showing.
            top_menu_gui top_menu_script = FindObjectOfType(typeof(top_menu_gui)) as top_menu_gui;
            var bundleBar = utiles.findChildByName<BundleBar>(top_menu_script, "bundleBar");
            offerItem = bundleBar.CurrentBundle;
            if (offerItem == null)
            {
                Debug.LogError("offer item from bundle bar is null ");
                Offer.gameObject.SetActive(false);
                var defaultOffer = utiles.findChildByName<Transform>(Offer.transform.parent, "default_offer");
                if (defaultOffer)
                {
                    defaultOffer.gameObject.SetActive(true);
                }
                return;
            }
            
        }
        else
        {
            offerItem = WizardManager.Current.Profile.MarketPlace.GetItem(_carKey);
           
        }

        // A saved key that GetItem cannot resolve also lands here, and gets the same default-offer
        // fallback.
        if (offerItem == null)
        {
            Debug.LogError("offer item is null ");
            Offer.gameObject.SetActive(false);
            var defaultOffer = utiles.findChildByName<Transform>(Offer.transform.parent, "default_offer");
            if (defaultOffer)
            {
                defaultOffer.gameObject.SetActive(true);
            }
            return;
        }

        Offer.Setup(offerItem);
    }//


    public void ShowFeaturedItems()
    {

        var profile = WizardManager.Current.Profile;
        // A tier of one more than the last unlocked hood lets the player see cars from the next
        // tier up.
        int currentTier = profile.GetLastUnlockedHood() + 1;

        //show one random premium car up to the current tier that is not owned yet
        var cars = profile.MarketPlace.GetPremiumCarsTillTier(currentTier);

        foreach (LorleMex.CarV0 car in profile.Garage.Cars)
        {
            var toremovecar = cars.Find(obj => obj.Key == car.Key);
            if (toremovecar != null)
            {
                cars.Remove(toremovecar);
            }
        }
        // If the player owns every premium car up to this tier, the pick falls back to all premium
        // cars of this tier, owned or not.
        if (cars.Count < 1)
        {
            cars = profile.MarketPlace.GetPremiumCarsOfTier(currentTier);
        }

        if (cars.Count > 0)
        {
            FeaturedItem.SetActive(true);
            MarketItemButton MC1_script = FeaturedItem.GetComponent<MarketItemButton>();

            // The upper bound of the integer Random.Range is exclusive, so the index always falls
            // inside the list.
            int rand = UnityEngine.Random.Range(0, cars.Count);
            var myItem = cars[rand];
            MC1_script.SetupItem(myItem, LorleMex.ProfileV0.Market.Category.Featured);
            
        }
        else
        {
            FeaturedItem.SetActive(false);
        }
        

        //show the cars with the highest CPI up to the current tier that are not owned yet
        var all_cars = profile.MarketPlace.GetAllCarsTillTier(currentTier);
        // The sort is descending by CPI, so the strongest cars take the first slots.
        all_cars.Sort((x, y) => y.CPI.CompareTo(x.CPI));

        foreach (LorleMex.CarV0 car in profile.Garage.Cars)
        {
            var toremovecar = all_cars.Find(obj => obj.Key == car.Key);
            if (toremovecar != null)
            {
                all_cars.Remove(toremovecar);
            }
        }

        // With one car or none left unowned, the full list is used again, owned cars included, so
        // the row is not left nearly empty.
        if (all_cars.Count <= 1)
        {
            all_cars = profile.MarketPlace.GetAllCarsTillTier(currentTier);
            all_cars.Sort((x, y) => y.CPI.CompareTo(x.CPI));
        }


        var count = 0;
        // The loop stops at the smaller of slot count and car count. Slots past that point stay
        // hidden from ShowItems.
        for (int i = 0; i < FeaturedItemsGUI.Length && i < all_cars.Count; i++)
        {
            FeaturedItemsGUI[i].SetActive(true);
            MarketItemButton MC1_script = FeaturedItemsGUI[i].GetComponent<MarketItemButton>();

            var myItem = all_cars[i];
            MC1_script.SetupItem(myItem, myItem.Category);
            count++;
        }

        if (count == 0)
        {
            utiles.findChildByName<Action>(utiles.findChildByName<PageButtons>(this.gameObject, "PageButtons").gameObject, "Page1").gameObject.SetActive(false);
        }
        // Three or fewer cars fit on one page. For example, two cars give count 2, which hides
        // Page2 and keeps the drag camera within bounds.
        if (count <= 3)
        {
            utiles.findChildByName<Action>(utiles.findChildByName<PageButtons>(this.gameObject, "PageButtons").gameObject, "Page2").gameObject.SetActive(false);
            DragCamera.constrainToBounds = true;
        }
        else
        {
            DragCamera.constrainToBounds = false;
        }
    }//
}
