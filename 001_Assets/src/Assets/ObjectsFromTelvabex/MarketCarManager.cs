using System;
using UnityEngine;

public class MarketCarManager : MarketManager {
    public string Tier1CarAtlas = "Market_cars";
    public string Tier2CarAtlas = "Market_cars";
    public string Tier3CarAtlas = "Market_cars";
    public string Tier4CarAtlas = "Market_cars";
    public string Tier5CarAtlas = "Market_cars";
    public string Tier6CarAtlas = "Market_cars";


    public GameObject[] Pages;
    public GameObject UnlockHoodPopup;
    public Action BuyUnlockHood;
    public Action[] Tiers;

    private Action lastSelectedTier;
    private int currentTier;

    // Use this for initialization
    void Awake() {
        MaxItemsInPage = 6;
        if (Application.loadedLevelName.Contains("_IPhone")) {
            MaxItemsInPage = 2;
        }

        for (int i = 0; i < Tiers.Length; i++) {
            Tiers[i].Data = i;
            Tiers[i].OnClicked += HandleTiersOnClicked;
        }

        BuyUnlockHood.OnClicked += HandleBuyUnlockHoodOnClicked;

        WizardManager.Current.Profile.OnBuyHood += OnBuyHoodCallBack;
    }

    void Start() {
        StartManager();
    }

    void OnEnable() {
        int lastHoodLevel = WizardManager.Current.Profile.LastUnlockedHood;
        Debug.Log("Market Tier : Last Unlocked hood : " + lastHoodLevel);
        for (int i = 0; i <= lastHoodLevel; i++) {
            if (i < Tiers.Length) {
                utiles.findChildByName<UITextureDynamic>(Tiers[i], "lock").gameObject.SetActive(false);
            }
        }

        if (lastSelectedTier != null) {
            lastSelectedTier.OnClick();
        } else {
            Tiers[0].OnClick();
        }
    }

    void OnDestroy() {
        if (!WizardManager.ApplicationIsQuiting) {
            WizardManager.Current.Profile.OnBuyHood -= OnBuyHoodCallBack;
        }
    }

    void HandleBuyUnlockHoodOnClicked() {
        HandleBuyUnlockHoodOnClicked(null, null);
    }

    void onLogin(Action self, object data) {
        Destroy(self.transform.root.gameObject);
        GCManager2.ShowLogin();
    }

    void onCancel(Action self, object data) {
        Destroy(self.transform.root.gameObject);
    }

    void HandleBuyUnlockHoodOnClicked(Action self, object data) {
        if (WizardManager.Current.Profile.Name == Config.InstanceID) {
#if UNITY_IPHONE
            string message = "You can not purchase without login to Game Center. This will help secure your progress and in-app purchases.";
#else
            string message = "You can not purchase without login to Google Play. This will help secure your progress and in-app purchases.";
#endif
            GuiManager.ShowMessageTwoButtons2("Login", message, "OK", "Cancel", onLogin, onCancel, "Generic/dialogues/pr_manager");
        } else {
            TelvabexGUI.MainGui.buyHoodClicked(TelvabexGUI.MainGui.buyHoodButton, currentTier);
        }
    }

    void HandleTiersOnClicked(Action self, object data) {
        lastSelectedTier = self;
        int tier = (int)data;
        currentTier = tier;
        ShowCars(tier);
        UnlockHoodPopup.SetActive(false);

        if (tier > WizardManager.Current.Profile.GetLastUnlockedHood()) {
            int missingLevels = tier - WizardManager.Current.Profile.GetLastUnlockedHood();
            if (missingLevels == 1) {
                tier++;
                utiles.findChildByName<UILabel>(UnlockHoodPopup, "label").text = "Complete previous hood or unlock immediately with a season unlock";
                utiles.findChildByName<UILabel>(BuyUnlockHood, "label").text = "Buy";

                UnlockHoodPopup.SetActive(true);
                BuyUnlockHood.gameObject.SetActive(true);
            } else {
                UnlockHoodPopup.SetActive(true);
                utiles.findChildByName<UILabel>(UnlockHoodPopup, "label").text = "Unlock the previous hood first!";
                BuyUnlockHood.gameObject.SetActive(false);
            }
        }
    }

    public void ShowCars(int tier) {
        //clean up
        foreach (GameObject obj in Pages) {
            foreach (Transform t in obj.transform) {
                t.gameObject.SetActive(false);
                MarketCarItem item = t.gameObject.GetComponent<MarketCarItem>();
                item.Icon.File = string.Empty;
                item.Icon.enabled = false;
                DestroyImmediate(item.Icon.gameObject.GetComponent<UITexture>(), true);
            }

            obj.SetActive(false);
        }

        GameObject pagesBtns = utiles.findChildByName(gameObject, "PageButtons");
        PageButtons btns = pagesBtns.GetComponent<PageButtons>();
        foreach (Transform t in pagesBtns.transform) {
            t.gameObject.SetActive(false);
        }
        //clean end

        ShowPurchased = true;
        ItemList = WizardManager.Current.Profile.MarketPlace.GetCarsFromTier(tier + 1);

        serverUtiles.AddRange(ItemList, WizardManager.Current.Profile.MarketPlace.GetPremiumCarsOfTier(tier + 1));
        ItemList.Sort((x, y) => {
            int compCPI = x.CPI.CompareTo(y.CPI);
            int compPrice = x.Price.CompareTo(y.Price);

            return (compCPI == 0) ? compPrice : compCPI;
        });

        float total = (float)ItemList.Count / (float)MaxItemsInPage;
        TotalPages = Mathf.CeilToInt(total);
        btns.ResetPage();
        btns.SetupPages(TotalPages);

        for (int i = 0; i < TotalPages; i++) {
            if (i >= Pages.Length) {
                Debug.LogError("create more pages for cars!!");
                break;
            }

            GameObject page = Pages[i];
            page.SetActive(true);
            utiles.findChildByName(pagesBtns, page.name).SetActive(true);

            int j = 0;
            for (int c = (i * MaxItemsInPage);
                 c < ((i + 1) * MaxItemsInPage);
                 c++) {
                if (c >= ItemList.Count) {
                    break;
                }

                GameObject obj = page.transform.GetChild(j).gameObject;
                obj.SetActive(true);
                MarketCarItem item = obj.GetComponent<MarketCarItem>();
                item.manager = this;
                item.PageIndex = i;
                item.Setup(ItemList[c]);

                j++;
            }
        }

        Table.Reposition();
    }

    void OnBuyHoodCallBack(object data) {
        Debug.Log("InApp Call Back Refresh Tier GUI: " + data);
        OnEnable();
    }

    public void SelectedCar(string key) {
        LorleMex.ProfileV0.Market.Item item = WizardManager.Current.Profile.MarketPlace.GetItem(key);
        if (item == null) {
            Debug.Log("Item is null : " + key);
            return;
        }

        Action tierAction = utiles.findChildByName<Action>(this, "Tier" + item.Level);
        if (tierAction != null) {
            tierAction.OnClick();
        }

        //find the button for that page:

        int page = 0;
        MarketCarItem[] items = Table.GetComponentsInChildren<MarketCarItem>();
        foreach (MarketCarItem i in items) {
            if ((i != null) && (i.CarKey == key)) {
                page = i.PageIndex;
                break;
            }
        }

        GameObject pageButtonsObj = utiles.findChildByName(gameObject, "PageButtons");
        if (pageButtonsObj != null) {
            PageButtons pageBtns = pageButtonsObj.GetComponent<PageButtons>();
            if (pageBtns != null) {
                pageBtns.Actions[page].GetComponent<Action>().OnClick();
            }
        }
    }
}
