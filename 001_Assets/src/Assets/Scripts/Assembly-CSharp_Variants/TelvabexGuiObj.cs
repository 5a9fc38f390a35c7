/*
 * Drives the garage hub. In Start it hooks each assigned Action button's OnClicked to a handler,
 * and the handlers open the shop, market, drivers, mechanic, profile or area screens. Most openers
 * first hide the drivers and mechanic panels and pass the opened screen to
 * cameraRotate.DisableAll. A stack of State records navigation: Awake seeds ShowGarage, the market
 * and area views push onto it, and ShowGarageFromArea unwinds back to the garage and raises
 * OnShowGarageDone. guiHood picks the hood whose career garages fill the area screen and whose
 * unlock the buy button sells.
 */
using System;
using System.Collections.Generic;
using LorleMex;
using UnityEngine;

public class TelvabexGuiObj : MonoBehaviour
{
    public enum State
    {
        ShowGarage,
        ShowArea,
        ShowMap,
        ShowMarket,
    }

    public delegate void OnShowDoneHandler(object self, object data);
    public event OnShowDoneHandler OnShowGarageDone;

    /// <summary>
    /// The ShowGarage pushed in Awake stays at the bottom, because every pop here is guarded by
    /// Count &gt; 1; Peek therefore never meets an empty stack.
    /// </summary>
    public Stack<State> stack = new Stack<State>();

    public CameraRotate cameraRotate;

    public Action shopButton;
    public Action marketButton;
    public Action raceButton;
    public Action driverButton;
    public Action MechanicButton;
    public Action MechanicButton2;
    public Action buyHoodButton;
    public Action playerNameButton;

    public GameObject Market;
    public DriverManager GarageDrivers;
    public MechanicGUI MechanicGui;
    public PdaGUI pdaGui;
    public RewardManager rewardGui;
    public DeliveryMessage deliveryMessage;

    public GameObject areaGui;
    public GameObject onlineGui;
    public GameObject lockedHoodGui;
    public GameObject chatGui;
    public GameObject postImageToFacebook;

    /// <summary>
    /// Index into Profile.Areas. Start and ShowAreaFromGarage reset it to the last unlocked hood,
    /// and UnlockHood sets it directly.
    /// </summary>
    public int guiHood;

    void Awake()
    {
        stack.Push(State.ShowGarage);
    }

    void Start()
    {
        // An unassigned button is simply not wired, and both mechanic buttons share one handler.
        if (shopButton != null)
            shopButton.OnClicked += OnShopButton;
        if (marketButton != null)
            marketButton.OnClicked += onMarketClicked;
        if (raceButton != null)
            raceButton.OnClicked += onRaceClicked;
        if (driverButton != null)
            driverButton.OnClicked += onDriverClicked;
        if (MechanicButton != null)
            MechanicButton.OnClicked += onMechanicClicked;
        if (MechanicButton2 != null)
            MechanicButton2.OnClicked += onMechanicClicked;
        if (buyHoodButton != null)
            buyHoodButton.OnClicked += buyHoodClicked;
        if (playerNameButton != null)
            playerNameButton.OnClicked += onPlayerNameButtonClicked;

        guiHood = WizardManager.Current.Profile.GetLastUnlockedHood();
    }

    public bool CheckInternetConnection()
    {
        // Only the device's reachability is checked; a reachable network does not mean the server
        // answers.
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    public void ShowMessage(string title, string message)
    {
        GuiManager.ShowOKMessage2(title, message, "OK", null, "Generic/dialogues/pr_manager");
    }

    #region Buttons

    void hideGarageScreens()
    {
        // Drivers are hidden only when active and the mechanic only when showing, so HideAll is
        // never called on a closed screen.
        if (GarageDrivers != null && GarageDrivers.gameObject.activeSelf)
            GarageDrivers.HideAll();

        if (MechanicGui != null && MechanicGui.isShowing)
            MechanicGui.HideAll();
    }

    public void ToggleRaceButton(bool enable)
    {
        toggleButton(raceButton, enable);
    }

    public void ToggleMechanicButton(bool enable)
    {
        toggleButton(MechanicButton, enable);
        toggleButton(MechanicButton2, enable);
    }

    public void ToggleDriverButton(bool enable)
    {
        toggleButton(driverButton, enable);
    }

    void toggleButton(Action button, bool enable)
    {
        if (button == null)
            return;

        // Only the collider is switched, so the button stays visible but has no collider to be
        // hit.
        if (button.collider != null)
            button.collider.enabled = enable;
    }

    public void OnShopButton(Action self, object data)
    {
        hideGarageScreens();

        string prefabName = "InAppPurcahse";
        // On an iPhone aspect the prefab with the _iphone suffix is loaded.
        if (UILayout.IsIphoneAspect())
            prefabName = prefabName + "_iphone";

        GameObject prefab = (GameObject)Resources.Load(prefabName, typeof(GameObject));
        if (prefab == null)
        {
            Debug.LogError("Can not load " + prefabName);
            return;
        }

        // A fresh shop is instantiated on every click and named like its prefab.
        GameObject shop = (GameObject)Instantiate(prefab);
        shop.name = prefabName;

        if (cameraRotate != null)
            cameraRotate.DisableAll(shop.GetComponent<InAppPurcahse>());
    }

    public void onMarketClicked(Action self, object data)
    {
        hideGarageScreens();

        if (Market == null)
            return;

        // Checking the top keeps repeated market opens, such as switching tabs, from stacking
        // several ShowMarket entries.
        if (stack.Peek() != State.ShowMarket)
            stack.Push(State.ShowMarket);

        Market.SetActive(true);

        if (cameraRotate != null)
            cameraRotate.DisableAll(this);

        top_menu_gui top = FindObjectOfType(typeof(top_menu_gui)) as top_menu_gui;
        if (top != null)
        {
            top.HideMainMenuButtons();
            top.ShowMarketButtons();
        }

        MarketTabManager tabs = Market.GetComponent<MarketTabManager>();
        if (tabs == null)
            return;

        tabs.DisableAllTabs();

        // Tab names compare exactly; null or any other value opens the featured panel.
        string tab = data as string;
        if (tab == "Car")
        {
            tabs.CarPanel.SetActive(true);
        }
        else if (tab == "drivers")
        {
            tabs.DriverPanel.SetActive(true);
            tabs.DriverPanel.GetComponent<MarketDriverManager>().ShowDrivers();
        }
        else if (tab == "GarageDecore")
        {
            tabs.GaragePanel.SetActive(true);
            tabs.GaragePanel.GetComponent<MarketGarageManager>().ShowGarageItems();
        }
        else if (tab == "shield")
        {
            tabs.ShieldPanel.SetActive(true);
            foreach (ProfileV0.Market.Item item in WizardManager.Current.Profile.MarketPlace.GetAllItemsByCategory(ProfileV0.Market.Category.Shield))
            {
                // A card is made only for keys not yet under the panel, so reopening the shield
                // tab adds no duplicates.
                if (tabs.ShieldPanel.transform.Find(item.Key) != null)
                    continue;

                // The card prefab is loaded from Resources by the category value itself.
                GameObject card = (GameObject)Instantiate(Resources.Load(ProfileV0.Market.Category.Shield, typeof(GameObject)));
                card.name = item.Key;
                card.transform.parent = tabs.ShieldPanel.transform;
                card.GetComponent<ShieldItemBehav>().SetupShieldItem(item);
            }
        }
        else
        {
            tabs.FeaturedPanel.SetActive(true);
        }
    }

    public void onDriverClicked(Action self, object data)
    {
        // Unlike hideGarageScreens, this closes only the mechanic panel before the drivers open.
        if (MechanicGui != null && MechanicGui.isShowing)
            MechanicGui.HideAll();

        if (GarageDrivers == null)
            return;

        if (cameraRotate != null)
            cameraRotate.DisableAll(GarageDrivers);

        GarageDrivers.Show();
    }

    void onMechanicClicked(Action self, object data)
    {
        if (GarageDrivers != null && GarageDrivers.gameObject.activeSelf)
            GarageDrivers.HideAll();

        if (MechanicGui == null)
            return;

        if (cameraRotate != null)
            cameraRotate.DisableAll(MechanicGui);

        MechanicGui.Show();
    }

    public void onRaceClicked(Action self, object data)
    {
        ShowAreaFromGarage();
    }

    public void onSettingsClicked(Action self, object data)
    {
        if (cameraRotate != null)
            cameraRotate.DisableGUI();

        Manager.Instance.ClearPool("MainMenuView", false);
        CreatePrefabCommand.Do(new string[] { "UI Root (2D)(settings)" }, AddToPoolProperty.AddType.ReplaceLast, "MainMenuView");
    }

    public void onPlayerNameButtonClicked(Action self, object data)
    {
        ProfileGui profileGui = showProfile();
        if (profileGui == null)
            return;

        // Data "clan" also switches to the clans tab; any other data leaves the default tab.
        if ((data as string) == "clan" && profileGui.clansTabBtn != null)
            profileGui.clansTabBtn.OnClick();
    }

    public void GoToClan(int clanId)
    {
        ProfileGui profileGui = showProfile();
        if (profileGui == null)
            return;

        if (profileGui.clansTabBtn != null)
            profileGui.clansTabBtn.OnClick();

        profileGui.ViewClan(clanId);
    }

    ProfileGui showProfile()
    {
        hideGarageScreens();

        Manager.Instance.ClearPool("MainMenuView");
        CreatePrefabCommand.Do(new string[] { "profile_gui" }, AddToPoolProperty.AddType.ReplaceAll, "MainMenuView");

        // The profile screen is found by type after the command creates it; when none exists, the
        // error is logged and callers get null and stop.
        ProfileGui profileGui = FindObjectOfType(typeof(ProfileGui)) as ProfileGui;
        if (profileGui == null)
        {
            Debug.LogError("profile gui is not found");
            return null;
        }

        if (cameraRotate != null)
            cameraRotate.DisableAll(profileGui);

        return profileGui;
    }

    public void onSellCarClicked(Action self, object data)
    {
        ProfileV0 profile = WizardManager.Current.Profile;

        // With no data the primary car is sold; otherwise data must be a boxed int, or the cast
        // throws.
        int carIndex = profile.Garage.PrimaryCar;
        if (data != null)
            carIndex = (int)data;

        // Bounds are checked before the car becomes primary, so a bad index changes nothing.
        if (carIndex < 0 || carIndex >= profile.Garage.Cars.Count)
        {
            Debug.LogError("no car to sell at " + carIndex);
            return;
        }

        // The car is made primary before SellItem is called with its key.
        WizardManager.Current.ChangePrimaryCar(carIndex);
        WizardManager.Current.SellItem(profile.Garage.Cars[carIndex].Key, DateTime.UtcNow);
    }

    #endregion

    #region Hoods

    public void buyHoodClicked(Action self, object data)
    {
        int hood = guiHood;
        // An int in data, as fillArea sets on the buy button, overrides guiHood.
        if (data is int)
            hood = (int)data;

        // The product id names the next hood: for hood 2 it is Unlock_Next_Hood_3.
        BuyUtil.Buy("Unlock_Next_Hood_" + (hood + 1), null, null, false);
    }

    public void UnlockHood(int hood)
    {
        guiHood = hood;

        // Once a hood is unlocked the buy button hides. fillArea runs again only while the area
        // screen is open, and it sets the button from the hood's restriction.
        if (buyHoodButton != null)
            buyHoodButton.gameObject.SetActive(false);

        if (areaGui != null && areaGui.activeSelf)
            fillArea();
    }

    void fillArea()
    {
        area_gui area = areaGui.GetComponent<area_gui>();
        if (area == null || area.careerGarages == null)
            return;

        ProfileV0 profile = WizardManager.Current.Profile;
        // Areas[guiHood] is read directly, so guiHood must lie within Areas.
        AreaV0 hood = profile.Areas[guiHood];
        if (hood == null)
            return;

        // careerIndex counts filled slots across every hood up to guiHood, so career garages of
        // earlier hoods come first.
        int careerIndex = 0;
        // Filling stops once every slot is used; slots left over keep whatever they held.
        for (int h = 0; h <= guiHood; h++)
        for (int i = 0; i < profile.Areas[h].Garages.Count && careerIndex < area.careerGarages.Count; i++)
        {
            GarageOpponentV0 garage = profile.Areas[h].Garages[i];
            if (garage.Type != GameMode.Career)
                continue;

            CareerGarage careerGarage = area.careerGarages[careerIndex];
            careerGarage.g = garage;
            careerGarage.gui = this;
            // IndexInHood is the garage's place in its own hood's list, other entries included,
            // while CareerIndex is the slot. With hood 0 = [Career, other, Career], hood 1 =
            // [Career] and guiHood 1: slot 0 is hood 0 index 0, slot 1 is hood 0 index 2, and slot
            // 2 is hood 1 index 0.
            careerGarage.IndexInHood = i;
            careerGarage.CareerIndex = careerIndex;
            careerGarage.FillInfo();
            careerIndex++;
        }

        string reason;
        // A restricted hood shows the lock panel and the buy button, whose Data carries this hood
        // for buyHoodClicked.
        bool locked = hood.IsRestricted(out reason);
        if (lockedHoodGui != null)
            lockedHoodGui.SetActive(locked);
        if (buyHoodButton != null)
        {
            buyHoodButton.gameObject.SetActive(locked);
            buyHoodButton.Data = guiHood;
        }
    }

    #endregion

    #region Screens

    public void ShowAreaFromGarage()
    {
        hideGarageScreens();

        // Opening the area from the garage always starts at the last unlocked hood.
        guiHood = WizardManager.Current.Profile.GetLastUnlockedHood();
        // Unlike the market, ShowArea is pushed without checking the top.
        stack.Push(State.ShowArea);

        if (cameraRotate != null)
            cameraRotate.DisableAll(this);

        top_menu_gui top = FindObjectOfType(typeof(top_menu_gui)) as top_menu_gui;
        if (top != null)
            top.HideMainMenuButtons();

        showArea();
    }

    public void ShowAreaFromMap(Action self, object data)
    {
        UAEMapGui map = FindObjectOfType(typeof(UAEMapGui)) as UAEMapGui;
        if (map != null)
            map.gameObject.SetActive(false);

        // A ShowMap on top is replaced rather than buried under ShowArea.
        if (stack.Count > 1 && stack.Peek() == State.ShowMap)
            stack.Pop();
        stack.Push(State.ShowArea);

        showArea();
    }

    void showArea()
    {
        if (areaGui != null)
        {
            areaGui.SetActive(true);
            // fillArea needs areaGui, so it runs only when areaGui is assigned.
            fillArea();
        }

        if (onlineGui != null)
            onlineGui.SetActive(true);
    }

    public void ShowGarageFromArea(Action self, object data)
    {
        // Unwinds to the garage entry at the bottom, whatever was pushed above it.
        while (stack.Count > 1 && stack.Peek() != State.ShowGarage)
            stack.Pop();

        UAEMapGui map = FindObjectOfType(typeof(UAEMapGui)) as UAEMapGui;
        if (map != null)
            map.gameObject.SetActive(false);

        if (areaGui != null)
            areaGui.SetActive(false);
        if (onlineGui != null)
            onlineGui.SetActive(false);
        if (lockedHoodGui != null)
            lockedHoodGui.SetActive(false);

        top_menu_gui top = FindObjectOfType(typeof(top_menu_gui)) as top_menu_gui;
        if (top != null)
            top.ShowMainMenuButtons();

        if (cameraRotate != null)
            cameraRotate.EnableAll(this);

        // Raised last, after the screens are hidden and the camera is re-enabled, with the
        // caller's data passed through.
        if (OnShowGarageDone != null)
            OnShowGarageDone(this, data);
    }

    #endregion
}
