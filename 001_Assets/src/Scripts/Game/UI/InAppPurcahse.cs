/*
 * Builds a store screen from the Google product list, putting gold products under the gold table
 * and money products under the money table. Awake wires the close and restore buttons. Start loads
 * the item prefab, creates one entry per matching product and wires the two tabs. Closing
 * re-enables camera rotation and then destroys the whole screen.
 */
using UnityEngine;

public class InAppPurcahse : MonoBehaviour
{
    public UITable GoldTable;
    public UITable MoneyTable;
    public UIDraggableCamera DragCamGold;
    public UIDraggableCamera DragCamMoney;
    private GameObject InAppPrefab;

    void Awake()
    {
        // Awake runs before Start, so the close button is wired even when Start returns early
        // because there is no product list.
        Action closeButton = utiles.findChildByName<Action>(this, "closeButton");
        closeButton.OnClicked += Close;

        Action restore = utiles.findChildByName<Action>(this, "restore");
        restore.OnClicked += RestorePurchases;
        restore.gameObject.SetActive(false);
    }
    void RestorePurchases(Action self, object data)
    {
        GuiManager.ShowMessage(gameObject , "Loading...");
    }
	// Use this for initialization
	void Start ()
    {
        string name = "InAppItem";
        float _aspect = UILayout.GetNearestAspect();
        // A nearest aspect of exactly 1.7777778 or 1.5 picks the iPhone item prefab; any other
        // aspect keeps the default one.
        if (_aspect == 1.7777778f || _aspect == 1.5f) name = "InAppItem_iphone";
        InAppPrefab = Resources.Load(name) as GameObject;

        if (GoogleInAppManager.ProductList == null)
            return;

        for (int i = 0; i < GoogleInAppManager.ProductList.Count; i++)
        {
            // Product IDs are compared in lower case, so "GoldPack" goes to the gold table,
            // "money_big" goes to the money table and "gems" is skipped. An ID containing both
            // words counts as gold.
            if (GoogleInAppManager.ProductList[i].productId.ToLower().Contains("gold") == false && GoogleInAppManager.ProductList[i].productId.ToLower().Contains("money") == false) 
                continue;

            GameObject newItem = Instantiate(InAppPrefab) as GameObject;
            if (GoogleInAppManager.ProductList[i].productId.ToLower().Contains("gold"))
            { 
                newItem.transform.parent = GoldTable.transform;
                newItem.GetComponent<UIDragCamera>().draggableCamera = DragCamGold;
            }
            else if (GoogleInAppManager.ProductList[i].productId.ToLower().Contains("money"))
            {
                newItem.transform.parent = MoneyTable.transform;
                newItem.GetComponent<UIDragCamera>().draggableCamera = DragCamMoney;
            }
            newItem.transform.localPosition = Vector3.zero;
            // Setting the parent keeps the world scale, so the local scale is reset here to the
            // prefab's own scale.
            newItem.transform.localScale = new Vector3(InAppPrefab.transform.localScale.x, InAppPrefab.transform.localScale.y, InAppPrefab.transform.localScale.z);
            newItem.GetComponent<InAppItem>().Setup(GoogleInAppManager.ProductList[i]);

            GoldTable.repositionNow = true;
            MoneyTable.repositionNow = true;
        }
        GoldTable.repositionNow = true;
        MoneyTable.repositionNow = true;

        Action goldTab = utiles.findChildByName<Action>(this, "GoldTab");
        if (goldTab)
        {
            goldTab.OnClicked += OnGoldTabClicked;
            goldTab.OnClick();
        }

        Action cashTab = utiles.findChildByName<Action>(this, "CashTab");
        if (cashTab)
        {
            cashTab.OnClicked += OnCashTabClicked;      
        }
    }

    private void OnGoldTabClicked(Action self, object data)
    {
        { 
            // Tabs show and hide the parent object of each table rather than the table itself, so
            // anything else under that parent switches with it.
            GoldTable.gameObject.transform.parent.gameObject.SetActive(true);
            MoneyTable.gameObject.transform.parent.gameObject.SetActive(false);
        }
    }

    private void OnCashTabClicked(Action self, object data)
    {
        {

            GoldTable.gameObject.transform.parent.gameObject.SetActive(false);
            MoneyTable.gameObject.transform.parent.gameObject.SetActive(true);
        }
    }

    private void Close(Action self, object data)
    {
        // Camera rotation is re-enabled only when the main GUI and its rotate component exist; the
        // screen is destroyed either way.
        if(TelvabexGUI.MainGui != null && TelvabexGUI.MainGui.cameraRotate != null )
            TelvabexGUI.MainGui.cameraRotate.EnableAll(this);
        Destroy(this.gameObject);
    }
}
