/*
 * Closes the market: the close button hides every tab panel and this object, pops ShowMarket off
 * the main GUI stack when it is on top and not the only entry, and hides the top menu's market
 * buttons. Only when the garage state is then on top are the main menu buttons and the camera
 * rotation restored.
 */
using UnityEngine;

public class MarketTabManager : MonoBehaviour
{
    public GameObject FeaturedPanel;
    public GameObject CarPanel;
    public GameObject GaragePanel;
    public GameObject DriverPanel;
    public GameObject BundlePanel;
    public GameObject ShieldPanel;

    public Action closeButton;

    void Start()
    {
        if (closeButton != null)
            closeButton.OnClicked += OnCloseButtonClicked;
    }

    public void DisableAllTabs()
    {
        if (FeaturedPanel != null)
            FeaturedPanel.SetActive(false);
        if (CarPanel != null)
            CarPanel.SetActive(false);
        if (GaragePanel != null)
            GaragePanel.SetActive(false);
        if (DriverPanel != null)
            DriverPanel.SetActive(false);
        if (BundlePanel != null)
            BundlePanel.SetActive(false);
        if (ShieldPanel != null)
            ShieldPanel.SetActive(false);
    }

    public void OnCloseButtonClicked(Action self, object data)
    {
        DisableAllTabs();
        gameObject.SetActive(false);

        TelvabexGuiObj gui = TelvabexGUI.MainGui;
        // The Count check leaves the last state on the stack, so the Peek below still finds an
        // entry.
        if (gui != null && gui.stack.Count > 1 && gui.stack.Peek() == TelvabexGuiObj.State.ShowMarket)
            gui.stack.Pop();

        top_menu_gui top = FindObjectOfType(typeof(top_menu_gui)) as top_menu_gui;
        if (top != null)
            top.HideMarketButtons();

        // With no main GUI this check is skipped, and the main menu is shown anyway.
        if (gui != null && gui.stack.Peek() != TelvabexGuiObj.State.ShowGarage)
            return;

        if (top != null)
            top.ShowMainMenuButtons();

        if (gui != null && gui.cameraRotate != null)
            gui.cameraRotate.EnableAll(gui);
    }
}
