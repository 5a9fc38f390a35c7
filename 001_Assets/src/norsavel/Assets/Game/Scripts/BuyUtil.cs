using UnityEngine;
using System.Collections;

public class BuyUtil : MonoBehaviour 
{
    #region Singleton Behaviour
    static BuyUtil helper = null;
    static BuyUtil Helper
    {
        get 
        {
            if (helper == null)
            {
                GameObject go = new GameObject("BuyUtil");
                DontDestroyOnLoad(go);
                helper = go.AddComponent<BuyUtil>();
            }
            return helper;
        }
    }      
    #endregion

    static LorleMex.ProfileV0.Market.Item item = null;
    static System.Action onSucceed = null;
    static System.Action onFailed  = null;

    public static void BuyCar(LorleMex.ProfileV0.Market.Item _item, System.Action _onSucceed, System.Action _onFailed, bool isGifting = false)
    {
        item = _item;
        onSucceed = _onSucceed;
        onFailed = _onFailed;

        LorleMex.CarV0 car = (LorleMex.CarV0)item.Data;
        
        if (car.BuyFromInApp) // buy using in app purchase
        {
            Buy(car.Key, onSucceed, onFailed, isGifting);
        }
        else if (item.Gold > 0)
        {
            if (WizardManager.Current.Profile.Gems >= item.Gold)
            {
                GuiManager.ShowMessageTwoButtons2("Confirm", "Are you sure you want to buy this car for _s "+item.Gold+" s_ Gold?", "OK", "Cancel", onGoldOk, onCancel, "Generic/dialogues/pr_manager"); 
            }
            else
            {
                GuiManager.ShowOKMessage2("Oops!", "You don't have enough gold to buy this car", "OK", null, "Generic/dialogues/pr_manager");
                if (onFailed != null)
                    onFailed();
            }
        }
        else if (item.Price > 0)
        {
            if (WizardManager.Current.Profile.Money >= item.Price)
            {
                GuiManager.ShowMessageTwoButtons2("Confirm", "Are you sure you want to buy this car for _s "+item.Price+" s_ Cash?", "OK", "Cancel", onOk, onCancel, "Generic/dialogues/pr_manager"); 
            }
            else
            {
                GuiManager.ShowOKMessage2("Oops!", "You don't have enough cash to buy this car", "OK", null, "Generic/dialogues/pr_manager"); 
                if (onFailed != null)
                    onFailed();
            }
        }
        else
        {
            GuiManager.ShowOKMessage2("Oops!", "Unknown item _ t" + item.Key, "OK", null, "Generic/dialogues/pr_manager");
        }
        
    }

    public static void Buy(LorleMex.ProfileV0.Market.Item _item, System.Action _onSucceed, System.Action _onFailed)
    {
        item = _item;
        onSucceed = _onSucceed;
        onFailed = _onFailed;
        
        if (item.Gold > 0)
        {
            if (WizardManager.Current.Profile.Gems>= item.Gold)
            {
                GuiManager.ShowMessageTwoButtons2("Confirm", "Are you sure you want to buy this item for _s "+item.Gold+" s_ Gold?", "OK", "Cancel", onGoldOk, onCancel, "Generic/dialogues/pr_manager"); 
            }
            else
            {
                GuiManager.ShowOKMessage2("Oops!", "You don't have enough gold to buy this item", "OK", null, "Generic/dialogues/pr_manager");
                if (onFailed != null)
                    onFailed();
            }
        }
        else if (item.Price > 0)
        {
            if (WizardManager.Current.Profile.Money >= item.Price)
            {
                GuiManager.ShowMessageTwoButtons2("Confirm", "Are you sure you want to buy this item for _s "+item.Price+" s_ Cash?", "OK", "Cancel", onOk, onCancel, "Generic/dialogues/pr_manager"); 
            }
            else
            {
                GuiManager.ShowOKMessage2("Oops!", "You don't have enough cash to buy this item", "OK", null, "Generic/dialogues/pr_manager");
                if (onFailed != null)
                    onFailed();
            }
        }
        else
        {
            GuiManager.ShowOKMessage2("Oops!", "Unknown item _ t" + item.Key, "OK", null, "Generic/dialogues/pr_manager");
        }
        
    }

    static void onGoldOk(Action self, object data)
    {
        WizardManager.Current.BuyItem(item, true);
        DestroyImmediate(self.transform.root.gameObject, true);
        if (onSucceed != null)
            onSucceed();
    }

    static void onOk(Action self, object data)
    {
        WizardManager.Current.BuyItem(item, false);
        DestroyImmediate(self.transform.root.gameObject, true);
        if (onSucceed != null)
            onSucceed();
    }

    static void onCancel(Action self, object data)
    {
        DestroyImmediate(self.transform.root.gameObject, true);
        if (onFailed != null)
            onFailed();
    }

    static void onCancel2(Action self, object data)
    {
        DestroyImmediate(self.transform.root.gameObject, true);
    }

    public static void Buy(string key, System.Action _onSucceed, System.Action _onFailed, bool isGifting)
    {
        onSucceed = _onSucceed;
        onFailed = _onFailed;
        Helper.StartCoroutine(BuyFromInApp(key, isGifting));
    }

    static IEnumerator BuyFromInApp(string key, bool isGifting)
    {
		if(TelvabexGUI.MainGui != null && !TelvabexGUI.MainGui.CheckInternetConnection())
		{
			GuiManager.ShowOKMessage2("Oops!", "Check your internet connection and try again", "Ok", null, "Generic/dialogues/pr_manager");
			if (onFailed != null)
				onFailed();
			yield break;
		}

        if (WizardManager.Current.Profile.Name == Config.InstanceID)
        {
            string msg = "You can not purchase without login to Game Center. This will help secure your progress and in-app purchases.";
#if UNITY_ANDROID
            msg = "You can not purchase without login to Google Play. This will help secure your progress and in-app purchases.";
#endif
            GuiManager.ShowMessageTwoButtons2("Login", msg, "OK", "Cancel", onLogin, onCancel2, "Generic/dialogues/pr_manager");
            if (onFailed != null)
                onFailed();

            yield break;
        }

        if (GoogleInAppManager.ProductList == null)
        {
            Debug.Log("Product list is null");
            GoogleInAppManager skmanager = FindObjectOfType(typeof(GoogleInAppManager)) as GoogleInAppManager;
            if (skmanager != null)
            {
                skmanager.IH_requestProductData();
                GuiManager.ShowMessage(Helper.gameObject, "Fetching data, Please wait...");
            }
            while (GoogleInAppManager.ProductList == null || GoogleInAppManager.ProductList.Count == 0)
            {
                yield return new WaitForSeconds(1);
            }
        }

        GoogleSkuInfo product = GoogleInAppManager.GetProductByID(key);

        if (product != null)
        {
            GoogleInAppManager skmanager = FindObjectOfType(typeof(GoogleInAppManager)) as GoogleInAppManager;
            if (skmanager == null)
            {
                GameObject go = new GameObject("InAppManager");
                skmanager = go.AddComponent<GoogleInAppManager>();
            }
            GoogleIABManager.purchaseSucceededEvent -= purchaseSuccessful;
            GoogleIABManager.purchaseSucceededEvent += purchaseSuccessful;
            skmanager.IH_purchaseProduct(key, isGifting);
        }
        else
        {
            GuiManager.ShowOKMessage2("Item is null", "_s"+key+"s_ is not setup in Appstore", "ok", null, "Generic/dialogues/pr_manager");
        }

    }

    static void purchaseSuccessful(GooglePurchase transaction)
    {
        if (onSucceed != null)
            onSucceed();
    }

    static void onLogin(Action self, object data)
    {
        Destroy(self.transform.root.gameObject);
        GCManager2.ShowLogin();
    }
}
