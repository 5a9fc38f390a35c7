using System;
using UnityEngine;

public class MarketCarItem : MarketItemBehav {
    #region stats gui
    public UITextureDynamic Icon;
    public UITextureDynamic PriceIcon;
    public UILabel Name;
    public UILabel CPI;
    public UILabel Price;
    public UILabel OldPrice;
    public UILabel Discount;
    public UISlider TopSpeed;
    public UISlider Acceleration;
    #endregion

    public MarketCarManager manager;

    public string CarKey;
    public int Tier;
    public GameObject DiscountObject;
    public int PageIndex = 0;

    // Use this for initialization
    void Awake() {
        DiscountObject.SetActive(false);

        if (PriceIcon == null) {
            PriceIcon = utiles.findChildByName<UITextureDynamic>(this, "priceIcon");
        }
    }

    void Start() {
    }

    public void Setup(LorleMex.ProfileV0.Market.Item item) {
        base.Setup(item);

        Icon.File = "Market/car_store/" + item.Icon;

        //load atlas for gui
        string themeName = "";

        switch (item.Level) {
            case 1:
                themeName = manager.Tier1CarAtlas;
                break;
            case 2:
                themeName = manager.Tier2CarAtlas;
                break;
            case 3:
                themeName = manager.Tier3CarAtlas;
                break;
            case 4:
                themeName = manager.Tier4CarAtlas;
                break;
            case 5:
                themeName = manager.Tier5CarAtlas;
                break;
            case 6:
                themeName = manager.Tier6CarAtlas;
                break;
            default:
                themeName = manager.Tier1CarAtlas;
                break;
        }

        string fullPath = "theme1/" + QualityManager.gui_theme_reselution + "/" + themeName;
        UIAtlas atlas = Resources.Load(fullPath, typeof(UIAtlas)) as UIAtlas;
        if (atlas != null) {
            Icon.atlas = atlas;
        }

        Icon.enabled = true;
        CarKey = item.Key;
        Tier = item.Level;

        if (Name != null) {
            Name.text = item.Name;
        }

        CPI.text = "CPI_s : " + System.Math.Round(item.CPI, 2) + "s_";
        TopSpeed.sliderValue = (float)((((LorleMex.CarV0)item.Data).TopSpeed / 100f));
        Acceleration.sliderValue = (float)((((LorleMex.CarV0)item.Data).Acceleration / 100f));
        TopSpeed.collider.enabled = false;
        Acceleration.collider.enabled = false;
        PriceIcon.enabled = true;

        if (item.Gold > 0) {
            Price.text = item.Gold.ToString("N0");
            PriceIcon.File = "Generic/gold_icon";
        } else {
            Price.text = item.Price.ToString("N0");
            PriceIcon.File = "Generic/money_icon";
        }

        var data = item.Data as LorleMex.CarV0;
        if (data != null) {
            if (data.BuyFromInApp) {
                Price.text = "Buy";
                PriceIcon.enabled = false;
            }
        }

        frequencyCount = WizardManager.Current.Profile.GetCarFrequency(item.Key);
        if (frequencyCount > 0 && Frequency != null) {
            utiles.findChildByName<UILabelDynamic>(Frequency, "count").TextKey = "Owned x_s" + frequencyCount + "s_";
            Frequency.SetActive(true);
        }
    }

    void Buy() {
        int lasHood = WizardManager.Current.Profile.GetLastUnlockedHood() + 1;
        if (MyItem.Level > lasHood) {
            int missingLevels = MyItem.Level - lasHood;

            if (missingLevels == 1) {
                GoogleSkuInfo sku = GoogleInAppManager.GetProductByID("Unlock_Next_Hood_" + MyItem.Level);
                if (sku != null) {
                    GuiManager.ShowMessageTwoButtons("Generic/dialogues/pr_manager", gameObject,
                                                        "Season Unlock", "Complete previous hood or unlock immediately with a season unlock",
                                                    "skip", "Unlock", "", "InApp", "");
                }
            } else {
                GuiManager.ShowOKMessage(gameObject, "Season Unlock", "Generic/dialogues/pr_manager", "Unlock the previous season first!", "Ok");
            }


            return;
        }

        var data = MyItem.Data as LorleMex.CarV0;
        if (data.BuyFromInApp) {
            if (WizardManager.Current.Profile.Name == Config.InstanceID) {
#if UNITY_IPHONE
                string message = "You can not purchase without login to Game Center. This will help secure your progress and in-app purchases.";
#else
                string message = "You can not purchase without login to Google Play. This will help secure your progress and in-app purchases.";
#endif
                GuiManager.ShowMessageTwoButtons2("Login", message, "OK", "Cancel", onLogin, onCancel, "Generic/dialogues/pr_manager");
            } else {
                BuyFromInApp();
            }
        } else {
            if (base.Buy()) {
                startTimer = true;
                ExpAt = DateTime.UtcNow.AddMinutes(MyItem.WaitingTime);

                frequencyCount++;
                if (frequencyCount > 0 && Frequency != null) {
                    utiles.findChildByName<UILabelDynamic>(Frequency, "count").TextKey = "Owned x_s" + frequencyCount + "s_";
                    Frequency.SetActive(true);
                }
            }
        }
    }

    void onLogin(Action self, object data) {
        Destroy(self.transform.root.gameObject);
        GCManager2.ShowLogin();
    }

    void onCancel(Action self, object data) {
        Destroy(self.transform.root.gameObject);
    }

    void InApp() {
        GuiManager.DestroyMessageTwoButtons();
        gameObject.SendMessageUpwards("HandleBuyUnlockHoodOnClicked");
    }
}
