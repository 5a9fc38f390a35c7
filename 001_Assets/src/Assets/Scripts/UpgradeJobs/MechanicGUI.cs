/*
 * Opens and closes the mechanic panel: Show turns the gui on, hooks the close and upgrade buttons
 * and fills the first service item from the primary car, while HideAll undoes this, hides the
 * upgrade job and moves the garage camera back to "Main Camera". The close button turns the main
 * GUI's camera rotation back on before hiding, and the upgrade button only shows the upgrade job
 * object. showing records whether Show or HideAll ran last.
 */
using UnityEngine;
using LorleMex;

public class MechanicGUI : MonoBehaviour
{
    public Wizard wiz;

    public Action closeButton;
    public Action upgradeButton;

    public GameObject gui;
    public UpgradeJobManager upgradeJob;
    public GarageCameraManager gcm;

    bool showing = false;

    public bool isShowing
    {
        get { return showing; }
    }

    void Start()
    {
        wiz = WizardManager.Current;
    }

    public void Show()
    {
        wiz = WizardManager.Current;

        if (gui != null)
            gui.SetActive(true);

        if (closeButton != null)
        {
            // Removing before adding keeps a single handler even when Show is called twice in a
            // row.
            closeButton.OnClicked -= onCloseButtonClicked;
            closeButton.OnClicked += onCloseButtonClicked;
        }

        if (upgradeButton != null)
        {
            upgradeButton.OnClicked -= onUpgradeButtonClicked;
            upgradeButton.OnClicked += onUpgradeButtonClicked;
        }

        // the service tab shows the primary car's service
        ServiceItemInfo[] service = GetComponentsInChildren<ServiceItemInfo>(true);
        Garage garage = wiz.Profile.Garage;
        // The first ServiceItemInfo, found even among inactive children, gets the primary car's
        // first service item; a PrimaryCar below zero or a car with no service items leaves it
        // untouched.
        if (service.Length > 0 && garage.PrimaryCar >= 0 && garage.Cars[garage.PrimaryCar].ServiceItems.Count > 0)
            service[0].Initialize(garage.Cars[garage.PrimaryCar].ServiceItems[0]);

        showing = true;
    }

    public void HideAll()
    {
        if (closeButton != null)
            closeButton.OnClicked -= onCloseButtonClicked;

        if (upgradeButton != null)
            upgradeButton.OnClicked -= onUpgradeButtonClicked;

        if (upgradeJob != null)
            upgradeJob.gameObject.SetActive(false);

        // Once found, the camera manager is kept in gcm, so later calls skip the scene search.
        if (gcm == null)
            gcm = FindObjectOfType(typeof(GarageCameraManager)) as GarageCameraManager;

        if (gcm != null)
            gcm.SwitchToCamera("Main Camera", .1f, CameraTransitionType.Moving);

        if (gui != null)
            gui.SetActive(false);

        showing = false;
    }

    void onUpgradeButtonClicked(Action self, object data)
    {
        if (upgradeJob != null)
            upgradeJob.gameObject.SetActive(true);
    }

    void onCloseButtonClicked(Action self, object data)
    {
        if (TelvabexGUI.MainGui != null && TelvabexGUI.MainGui.cameraRotate != null)
            TelvabexGUI.MainGui.cameraRotate.EnableAll(this);

        HideAll();
    }
}
