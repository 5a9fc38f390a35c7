/*
 * Fills paged driver slots in a market screen with the marketplace's unique drivers. A one-time
 * _init sets the page size, loads the list, computes the page count and hides the slots of the
 * used pages. ShowDrivers calls it first, resets the page buttons by message, then shows each
 * page's button and binds its slots to drivers.
 */
using UnityEngine;
using System;

public class MarketDriverManager : MarketManager
{
    public GameObject[] Pages;

    bool _initialized = false;

    void Start()
    {
    }//


    void _init()
    {
        if (_initialized)
            return;
        MaxItemsInPage = 4;
        // Scenes named with "_IPhone" get 2 slots per page.
        if (Application.loadedLevelName.Contains("_IPhone"))
        {
            MaxItemsInPage = 2;
        }
        ShowPurchased = false;
        ItemList = WizardManager.Current.Profile.MarketPlace.GetAllUniqueDrivers();
        // Float division lets CeilToInt round up: 9 drivers at 4 per page give 2.25, so 3 pages.
        float tmp = (float)ItemList.Count / (float)MaxItemsInPage;
        TotalPages = Mathf.CeilToInt(tmp);

        for (int j = 0; j < TotalPages && j < Pages.Length; j++)
        {
            int c = 0;
            for (int i = j * MaxItemsInPage; i < (j + 1) * MaxItemsInPage; i++)
            {

                GameObject currentPage = Pages[j];

                // hide all the children first
                GameObject go = currentPage.transform.GetChild(c).gameObject;
                go.SetActive(false);
                c++;
            }

        }
        // Later calls keep the first list and page count.
        _initialized = true;
    }
    public void ShowDrivers()
    {
        _init();

        var pageManager = utiles.findChildByName(gameObject, "PageButtons");
        pageManager.SendMessage("ResetPage", SendMessageOptions.DontRequireReceiver);
        pageManager.SendMessage("SetupPages", TotalPages, SendMessageOptions.DontRequireReceiver);

        for (int j = 0; j < TotalPages; j++)
        {
            if (j >= Pages.Length)
            {
                Debug.LogError("create more pages for Drivers!!");
                break;
            }
            GameObject currentPage = Pages[j];
            utiles.findChildByName(pageManager, currentPage.name).SetActive(true);

            int c = 0;
            for (int i = j * MaxItemsInPage; i < (j + 1) * MaxItemsInPage; i++)
            {
                // Slots past the last driver stay hidden from _init.
                if (i >= ItemList.Count)
                    break;
                GameObject go = currentPage.transform.GetChild(c).gameObject;
                go.SetActive(true);
                var io = go.GetComponent<MarketDriverItem>();
                io.Setup(ItemList[i]);
                c++;
            }

        }
        
        Table.Reposition();
    }
}
