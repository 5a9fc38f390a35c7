/*
 * Builds the garage market view: a button for the garage-level upgrade, plus paged grids of
 * decorations and unique garage upgrades. ShowGarageItems makes the item list, sets the upgrade
 * button, then calls ShowItems. ShowItems makes one page object for every three items under the
 * shared Table. It then defers a second layout pass, Reposition, by 0.6 seconds. The drag camera
 * is turned off while the pages are built and is turned on again only in that deferred pass.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

    public class MarketGarageManager : MarketManager
    {
        public GameObject GarageUpgrade;
        public UILabelDynamic CurrentUpgrade;

        void OnEnable()
        {
            // This always shows the next level number, whether or not the last upgrade has been
            // delivered; ShowGarageUpgrade does check delivery.
            CurrentUpgrade.TextKey = "Garage_Level_" + (WizardManager.Current.Profile.Garage.GarageItems.Count + 1);
        }//

        public void ShowGarageItems()
        {
            // Three items per page matches the grid's three-per-row layout in ShowItems.
            ShowPurchased = false;
            MaxItemsInPage = 3;
            var allddecor = WizardManager.Current.Profile.MarketPlace.GetAllItemsByCategory(LorleMex.ProfileV0.Market.Category.GarageDecoration);
            ItemList = new List<LorleMex.ProfileV0.Market.Item>();
            
            for (int i = 0; i < allddecor.Count; i++)
            {
                var tmp = (LorleMex.GarageDecorItem)allddecor[i].Data;
                // Only decorations with no prefab are listed. Ones with a prefab are left out of
                // this view.
                if (String.IsNullOrEmpty(tmp.Prefab))
                {
                    ItemList.Add(allddecor[i]);
                }
            }

           var garage_items = WizardManager.Current.Profile.MarketPlace.GetAllUniqueGarageUpgrades();
            for (int i = 0; i < garage_items.Count; i++)
            {
                ItemList.Add(garage_items[i]);
            }

            ShowGarageUpgrade();
            ShowItems(LorleMex.ProfileV0.Market.Category.GarageDecoration);
        }//

        public void ShowGarageUpgrade()
        {
            var profileV0 = WizardManager.Current.Profile;
            var camkey = String.Empty;
            // Below max level, the button offers the next level once the last upgrade is
            // delivered, and the pending level until then. For example, two upgrades with the
            // second still in delivery give "Garage_Level_2", and after delivery "Garage_Level_3".
            if (profileV0.Garage.GarageItems.Count < profileV0.Garage.MaxLevel)
            {
                if (profileV0.Garage.GarageItems.Count > 0)
                {
                    if (profileV0.Garage.GarageItems[profileV0.Garage.GarageItems.Count - 1].DeliverAt < DateTime.UtcNow)
                    {
                        camkey = "Garage_Level_" + (profileV0.Garage.GarageItems.Count + 1);
                    }
                    else
                    {
                        camkey = ("Garage_Level_" + profileV0.Garage.GarageItems.Count);
                    }
                }
                else
                {
                    camkey = ("Garage_Level_" + (profileV0.Garage.GarageItems.Count + 1));
                }
            }
            else
            {
                // At max level, the button shows the level already reached.
                camkey = "Garage_Level_" + profileV0.Garage.GarageItems.Count;
            }

            LorleMex.ProfileV0.Market.Item item = profileV0.MarketPlace.GetItem(camkey);
            GarageUpgrade.GetComponent<MarketItemButton>().SetupItem(item,LorleMex.ProfileV0.Market.Category.Garage);
        }//

        protected void ShowItems( string category)
        {
            // Pages are built only once. If the Table already has children, nothing is rebuilt,
            // even if ItemList has changed.
            if (Table.transform.childCount > 0) return;

            DragCamera.gameObject.SetActive(false);

            // Float division makes the ceiling count a partial last page: 7 items with 3 per page
            // is 2.33, which gives 3 pages.
            float tmp = (float)ItemList.Count / (float)MaxItemsInPage;

            TotalPages = Mathf.CeilToInt(tmp);

            GameObject page = null;
            UIGrid grid;
            UIDragCamera dragcam;
            BoxCollider coll;
            PageButtons pageBtns = utiles.findChildByName<PageButtons>(this, "PageButtons");
            // The page buttons are made from the page count before the page objects exist.
            pageBtns.BuildPages(TotalPages);

            for (int j = 0; j < TotalPages; j++)
            {
                bool isInitialized = false;
                page = new GameObject("Page" + (j + 1).ToString());
                page.transform.parent = Table.transform;
                page.transform.localPosition = Vector3.zero;
                page.transform.localScale = new Vector3(1, 1, 1);


                grid = page.AddComponent<UIGrid>();
                grid.cellWidth = 0.30f;
                grid.cellHeight = 0.35f;

                grid.arrangement = UIGrid.Arrangement.Horizontal;
                grid.maxPerLine = 3;
                dragcam = page.AddComponent<UIDragCamera>();
                dragcam.draggableCamera = DragCamera;
                dragcam.shoudFade = false;
                dragcam.dragDir = UIGridSelected.Alighnment.Horizental;
                page.AddComponent<UIGridCallBack>();

                coll = page.AddComponent<BoxCollider>();
                coll.center = new Vector3(0.28f, 0f, -5f);
                coll.size = new Vector3(0.88f, 0.18f, 1f);

                // Page j takes items j×3 to j×3+2, and the loop stops early on the last page.
                for (int i = j * MaxItemsInPage; i < (j + 1) * MaxItemsInPage; i++)
                {
                    if (i >= ItemList.Count)
                        break;

                    GameObject go = UnityEngine.Object.Instantiate(ItemPrefab) as GameObject;
                    go.transform.parent = page.transform;
                    go.transform.localPosition = Vector3.zero;
                    go.transform.localScale = new Vector3(ItemPrefab.transform.localScale.x, ItemPrefab.transform.localScale.y, ItemPrefab.transform.localScale.z);
                    go.name = ItemList[i].Key;
                    // Every entry is set up as GarageDecoration, the garage upgrades added to the
                    // list included.
                    go.GetComponent<MarketItemButton>().SetupItem(ItemList[i],LorleMex.ProfileV0.Market.Category.GarageDecoration);
                    go.GetComponent<UIDragCamera>().draggableCamera = DragCamera;

                    // Only the first item of each page gets a "scrollFocus" child, which
                    // Reposition later positions.
                    if (!isInitialized)
                    {
                        isInitialized = true;
                        var focus = new GameObject("scrollFocus");
                        focus.transform.parent = go.transform;
                    }
                    UIPanel panel = go.GetComponent<UIPanel>();
                    // The instance's own UIPanel is removed, if it has one.
                    if (panel != null) UnityEngine.Object.Destroy(panel);
                }

                // A page with fewer than three items moves its drag collider center a little to
                // the left.
                if (page.transform.childCount < MaxItemsInPage)
                {
                    coll.center = new Vector3(0.25f, 0f, -5f);
                }
                grid.Reposition();
            }
            
            Table.Reposition();
            // Invoke finds the method by its name as a string, so renaming Reposition would
            // quietly stop the deferred pass and leave the drag camera off.
            this.Invoke("Reposition", 0.6f);
        }//

        /// <summary>
        /// The second layout pass runs after the delay. It places each page's scroll focus at a
        /// fixed offset, then turns the drag camera on again.
        /// </summary>
        void Reposition()
        {
            Table.Reposition();
            foreach(Transform item in Table.transform)
            {
                Transform tmp =  utiles.findChildByName<Transform>(item.gameObject, "scrollFocus");
                if (tmp != null)
                {
                    tmp.localPosition = new Vector3(1.121255f, 0f, 0f);
                }
            }
            DragCamera.gameObject.SetActive(true);
        }//
    }
