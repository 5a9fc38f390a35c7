/*
 * Builds the static list of advertisement packages, each pairing one market item with a horizontal
 * and a vertical prefab. Init replaces the list and then calls its loaders in a fixed order, so a
 * featured package, when one is found, comes before the bundle package. The featured and bundle
 * loaders find the prefabs in the same way: first by name in the dummy array, then from Resources.
 * On an iPhone aspect the horizontal key gets an "_iphone" suffix. Because the list is static,
 * calling Init on any instance resets it for every reader.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using LorleMex;
using static LorleMex.ProfileV0.Market;

/// <summary>
/// Static, so every BundleManager2 instance and any other reader share one list, rebuilt on each
/// Init.
/// </summary>
public class BundleManager2 : MonoBehaviour
{
    public class Package
    {
        public string Type;
        public GameObject ItemPrefabHorizontal;
        public GameObject ItemPrefabVertical;

        public Item Item;
    }
	public static List<Package> packages;
    public GameObject[] dummy;
    /// <summary>
    /// Linear search by exact object name that returns the first match. It returns null when no
    /// dummy has that name, and callers take that as the cue to load the prefab from Resources.
    /// </summary>
    private GameObject getDummy( string cName)
    {
        for (int i = 0; i < dummy.Length; i++)
        {
            if (dummy[i].name == cName)
            {
                return dummy[i];
            }
        }
        return null;
    }
    void Start()
    {
        Init();
    }

    public void Init()
    {
        // A new list is created instead of clearing the old one, so a reference taken before this
        // call keeps the old contents.
        packages = new List<Package>();

        LoadFeaturedItem();
        LoadMostPurchasedCar();
        LoadMostPurchasedBundle();        

    }

    private void LoadFeaturedItem()
    {
        // The candidates are premium cars one tier past the last unlocked hood. For example, a
        // last unlocked hood of 2 asks for tier 3.
        List<Item> tmpCList = WizardManager.Current.Profile.MarketPlace.GetPremiumCarsOfTier(WizardManager.Current.Profile.GetLastUnlockedHood() + 1);
        List<Item> cList = WizardManager.Current.Profile.MarketPlace.GetAllItemsByCategory(Category.Car,tmpCList);
        // With no candidate car, nothing is added and no prefab is looked up.
        if ( cList.Count == 0 )
        {
            return;
        }
        Package package = new Package();
        package.Type = "Featured";
        // The aspect check changes only the horizontal key; the vertical key has no iPhone
        // variant.
        bool isIphone = UILayout.IsIphoneAspect();

        string iKey = "AdFeaturedItemHorizontal";
        if (isIphone)
            iKey += "_iphone";
        string iKey2 = "AdFeaturedItemVertical";

        GameObject gm = getDummy(iKey);
        if (gm == null)
        {
            // Resources.Load returns null when no asset exists at that path, so the package can
            // hold a null prefab.
            gm = ( GameObject ) Resources.Load(iKey);
        }
        package.ItemPrefabHorizontal = gm;

        GameObject gm2 = getDummy(iKey2);
        if (gm2 == null)
        {
            gm2 = (GameObject)Resources.Load(iKey2);
        }
        package.ItemPrefabVertical = gm2;
        // The integer overload of Random.Range leaves out its upper bound, so for Count 3 the
        // index is 0, 1 or 2. The empty case returned earlier.
        int randomCarIndex = UnityEngine.Random.Range(0,cList.Count);
        package.Item = cList[randomCarIndex];
        packages.Add(package);
    }

    private void LoadHotDeal()
    {
        // Looks for a MarketOffer child named "Offer" under the main GUI market. A package is
        // added only when that offer exists and has an item.
        MarketOffer o = (MarketOffer)utiles.findChildByName<MarketOffer>(TelvabexGUI.MainGui.Market, "Offer");
        if (o != null &&  o.OfferItem != null )
        {
            Package package = new Package();
            package.Type = "HotDeal";
            bool isIphone = UILayout.IsIphoneAspect();

            string iKey = "AdHotDealHorizontal";
            if (isIphone)
                iKey += "_iphone";
            string iKey2 = "AdHotDealVertical";

            GameObject gm = getDummy(iKey);
            if (gm == null)
            {
                gm = (GameObject)Resources.Load(iKey);
            }
            package.ItemPrefabHorizontal = gm;

            GameObject gm2 = getDummy(iKey2);
            if (gm2 == null)
            {
                gm2 = (GameObject)Resources.Load(iKey2);
            }
            package.ItemPrefabVertical = gm2;
            package.Item = o.OfferItem;
            packages.Add(package);
        }
    }


    private void LoadMostPurchasedCar()
    {
        
    }

    private void LoadMostPurchasedShield()
    {
        // Shield keys below are fixed names with no iPhone variant.
        List<Item> cList = WizardManager.Current.Profile.MarketPlace.GetAllItemsByCategory(Category.Shield);

        Package package = new Package();
        package.Type = "Shield";

        GameObject gm = getDummy("AdShieldItemHorizontal");
        if (gm == null)
        {
            gm = (GameObject)Resources.Load("AdShieldItemHorizontal");
        }
        package.ItemPrefabHorizontal = gm;
        GameObject gm2 = getDummy("AdShieldItemVertical");
        if (gm2 == null)
        {
            gm2 = (GameObject)Resources.Load("AdShieldItemVertical");
        }
        package.ItemPrefabVertical = gm2;
        int randomCarIndex = UnityEngine.Random.Range(0, cList.Count);
        package.Item = cList[randomCarIndex];
        packages.Add(package);
    }

    private void LoadMostPurchasedBundle()
    {
        List<Item> cList = WizardManager.Current.Profile.MarketPlace.GetAllItemsByCategory(Category.Bundle);

        Package package = new Package();
        package.Type = "Bundle";

        bool isIphone = UILayout.IsIphoneAspect();

        string iKey = "AdBundleItemHorizontal";
        if (isIphone)
            iKey += "_iphone";

        GameObject gm = getDummy(iKey);
        if (gm == null)
        {
            gm = (GameObject)Resources.Load(iKey);
        }
        package.ItemPrefabHorizontal = gm;
        GameObject gm2 = getDummy("AdBundleItemVertical");
        if (gm2 == null)
        {
            gm2 = (GameObject)Resources.Load("AdBundleItemVertical");
        }
        package.ItemPrefabVertical = gm2;

        // The loop below keeps every bundle whose Level is not 0, 5 or 6. For example, levels [0,
        // 1, 5, 3, 6] leave [1, 3].
        int lastUnlockedHood = WizardManager.Current.Profile.GetLastUnlockedHood() + 1;
        List<Item> bList = new List<Item>();
        for (int i = 0; i < cList.Count; i++)
        {
            if (cList[i].Level == 5)
            {
                continue;
            }
            if(cList[i].Level == 6)
            {
                continue;
            }

            if(cList[i].Level != 0)
                bList.Add(cList[i]);
        }

        // The prefabs are already resolved, but the package is dropped when no bundle passes the
        // filter.
        if (bList.Count == 0)
        {
            return;
        }
        int randomCarIndex = UnityEngine.Random.Range(0, bList.Count);
        package.Item = bList[randomCarIndex];
        packages.Add(package);
    }
}
