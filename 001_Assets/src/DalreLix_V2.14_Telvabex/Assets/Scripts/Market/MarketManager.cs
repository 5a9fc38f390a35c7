/*
 * Builds a paged grid of market items under Table by splitting ItemList into pages of
 * MaxItemsInPage items. Each page is a new GameObject with a two-column horizontal UIGrid, a
 * UIDragCamera linked to DragCamera and a BoxCollider sized from the collider fields. Each page is
 * filled with ItemPrefab copies set up as car or driver items. ItemList must be filled before
 * ShowItems runs, because the method builds only once into an empty table.
 */
using System.Collections.Generic;
using UnityEngine;
using LorleMex;

public class MarketManager : MonoBehaviour {

	public UITable Table;
    public GameObject ItemPrefab;
    public UIDraggableCamera DragCamera;

    protected int TotalPages = 0;
    protected int MaxItemsInPage = 4;
    protected List<LorleMex.ProfileV0.Market.Item> ItemList;

    protected float cellWidth = 0.49f;
    protected float cellHeight = 0.25f;

    protected float colliderCenterX = 0.25f;
    protected float colliderCenterY = -0.25f;
    protected float colliderCenterZ = -5.0f;
    protected float colliderSizeX = 1.0f;
    protected float colliderSizeY = 0.75f;
    protected float colliderSizeZ = 1.0f;

    protected bool sorted = true;
    protected bool ShowPurchased = true;

    protected void StartManager()
    {

    }
	protected void ShowItems(string category)
    {
        // Pages are built only into an empty table, so a later call with another category does
        // nothing until the existing pages are removed.
        if (Table.transform.childCount > 0)
            return;

        DragCamera.gameObject.SetActive(false);

        // For example, 9 items / 4 gives 2.25, which rounds up to 3 pages holding 4, 4 and 1
        // items. An empty list gives 0 pages, and no page is built.
        float n = (float)ItemList.Count / (float)MaxItemsInPage;
        TotalPages = Mathf.CeilToInt(n);
        GameObject page = null;

        // The page buttons get the same page count as the pages built below.
        PageButtons PageButt = utiles.findChildByName<PageButtons>(this, "PageButtons");
        PageButt.BuildPages(TotalPages);

        for (int j = 0; j < TotalPages; j++)
        {
            bool isPanelInstalled = false;

            page = new GameObject("Page" + (j+1).ToString());
            page.transform.parent = Table.transform;
            page.transform.localPosition = Vector3.zero;
            page.transform.localScale = new Vector3(1, 1, 1);

            UIGrid pgid = page.AddComponent<UIGrid>() as UIGrid;
            pgid.cellWidth = this.cellWidth;
            pgid.cellHeight = this.cellHeight;
            pgid.arrangement = UIGrid.Arrangement.Horizontal;
            // With two items per line and four per page, each page lays out as a 2x2 grid.
            pgid.maxPerLine = 2;
            pgid.sorted = sorted;

            UIDragCamera pdcam = page.AddComponent<UIDragCamera>() as UIDragCamera;
            pdcam.draggableCamera = this.DragCamera;
            pdcam.shoudFade = false;
            
            pdcam.dragDir = UIGridSelected.Alighnment.Horizental;

            page.AddComponent<UIGridCallBack>();
            
            BoxCollider bgrid = page.AddComponent<BoxCollider>() as BoxCollider;
            bgrid.center = new Vector3(this.colliderCenterX, this.colliderCenterY, this.colliderCenterZ);
            bgrid.size = new Vector3(this.colliderSizeX, this.colliderSizeY, this.colliderSizeZ);
            
            // Page j covers indices j*4 to j*4+3. For example, page 2 covers 8 to 11, and the
            // break stops at the end of the list, so the last page may be partial.
            for (int i = j * MaxItemsInPage; i < (j + 1) * MaxItemsInPage; i++)
            {
                if (i >= ItemList.Count)
                {
                    break;
                }

                GameObject collider = (GameObject)Instantiate(this.ItemPrefab);
                collider.transform.parent = page.transform;
                collider.transform.localPosition = Vector3.zero;
                // Setting parent keeps the world transform and can change localScale, so the
                // prefab's local scale is restored here.
                collider.transform.localScale = new Vector3(this.ItemPrefab.transform.localScale.x, this.ItemPrefab.transform.localScale.y, this.ItemPrefab.transform.localScale.z);
                collider.name = ItemList[i].Key;

                // Categories other than Car and Driver get no Setup call and keep the prefab's
                // defaults.
                if(category == LorleMex.ProfileV0.Market.Category.Car)
                {
                    collider.GetComponent<MarketCarItem>().Setup(ItemList[i]);
                }
                else if(category == LorleMex.ProfileV0.Market.Category.Driver)
                {
                    collider.GetComponent<MarketDriverItem>().Setup(ItemList[i]);
                }
                
                // Only the first item on each page gets the empty child named "scrollFocus".
                if(!isPanelInstalled)
                {
                    isPanelInstalled = true;
                    GameObject fillPanel = new GameObject();
                    fillPanel.name = "scrollFocus";
                    fillPanel.transform.parent = collider.transform;
                }

                // Any UIPanel on the copied prefab is removed, so the item has no panel of its own
                // under the page.
                UIPanel panel = collider.GetComponent<UIPanel>() as UIPanel;
                if (panel != null)
                {
                    Destroy(panel);
                }
            }

            // Asks the grid to lay out its children after every item on the page has been added.
            pgid.repositionNow = true;
        }
    }

    private void OnPageSelection()
    {
    }

}
