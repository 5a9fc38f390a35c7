using UnityEngine;

public class InAppItem : MonoBehaviour {

    public string id;
    public UITextureDynamic Icon;
    public UILabel Name;
    public UILabel Desc;
    public UILabel Price;
    public UILabelDynamic Bonus;

    void Awake()
    {
        GetComponent<Action>().OnClicked += Buy;

        if (Icon == null)
        {
            Icon = utiles.findChildByName<UITextureDynamic>(this, "icon");
        }
        if (Name == null)
        {
            Name = utiles.findChildByName<UILabel>(this, "name");
        }
        if (Desc == null)
        {
            Desc = utiles.findChildByName<UILabel>(this, "labelDesc");
        }
        if (Price == null)
        {
            Price = utiles.findChildByName<UILabel>(this, "labelPrice");
        }
        if (Bonus == null)
        {
            Bonus = utiles.findChildByName<UILabelDynamic>(this, "bounus");
        }
    }
    void onLogin(Action self, object data)
    {
        Destroy(self.transform.root.gameObject);
        GCManager2.ShowLogin();
    }
    void onCancel(Action self, object data)
    {
        Destroy(self.transform.root.gameObject);
    }
    void Buy(Action self, object data)
    {
        if (WizardManager.Current.Profile.Name == Config.InstanceID)
        {
            string msg = "You can not purchase without login to Game Center. This will help secure your progress and in-app purchases.";
#if UNITY_ANDROID && !UNITY_EDITOR
            msg = "You can not purchase without login to Google Play. This will help secure your progress and in-app purchases.";
#endif
            GuiManager.ShowMessageTwoButtons2("Login", msg, "OK", "Cancel", onLogin, onCancel, "Generic/dialogues/pr_manager");
        }
        else
        {
            GoogleInAppManager gim = FindObjectOfType(typeof(GoogleInAppManager)) as GoogleInAppManager;
            if (gim == null)
            {
                GameObject go = new GameObject("InAppManager");
                gim = go.AddComponent<GoogleInAppManager>();
            }

            GuiManager.ShowMessage(this.gameObject, "Processing ...");
            Invoke("delete", 20);

            gim.IH_purchaseProduct(this.id, false);
        }
    }
    public void Setup(GoogleSkuInfo product)
    {
        id = product.productId;
#if UNITY_IPHONE || UNITY_ANDROID
        GoogleSkuInfo temp = GoogleInAppManager.productPredefined.Find(x => x.productId.Equals(product.productId, System.StringComparison.OrdinalIgnoreCase));
        if (temp != null)
        {
            string productid = temp.productId.Replace(GoogleInAppManager.InAppPrefix.ToUpper(), "N");
            Icon.File = "gold_store/" + productid;
        }
#endif

        Name.text = product.title;
        if (product.title.Contains("(Dubai Racing)"))
            Name.text = product.title.Replace("(Dubai Racing)", string.Empty);

        if (product.title.Contains("(Dubai Racing 2)"))
            Name.text = product.title.Replace("(Dubai Racing 2)", string.Empty);


        string[] split = product.productId.Split('_');

        int amount = int.Parse(split[1]);
        string amountstr =amount.ToString("N0");
        Desc.text = amountstr;

        Price.text = product.price;
        Bonus.TextKey = GoogleInAppManager.GetProductBonus(product.productId);
    }
    void delete()
    {
        GameObject go = GameObject.Find("PopupMessage");
        if (go != null)
            GameObject.Destroy(go);
    }
}
