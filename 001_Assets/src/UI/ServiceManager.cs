/*
 * Shows and hides the service UI, made up of a 2D camera, a board, a menu and a card, and closes
 * all of it after taps outside. Start looks for a child named "2D Camera" and hides everything.
 * Each Show method activates its panel together with the service camera. Taps go through
 * checkIfNGUI. A tap on no recognised widget hides everything. A tap on GUI under another root
 * also hides everything, unless ShowServiceBoard has set clickedOnService.
 */
using UnityEngine;
using TelvabexGUI_NS;
using System.Collections;
using Hashtable = System.Collections.Hashtable;

using LorleMex;

public class ServiceManager : MonoBehaviour
{
    public GameObject serviceCamera;
    private GameObject SelectedGUIObj;

    public GameObject serviceBoard;
    public GameObject serviceMenu;
    public GameObject serviceCard;

    public UISlider brakeProgress, engineProgress, tyreProgress, oilProgress;

    public int brakeWeight, oilWeight, engineWeight, tyreWeight;

    public string brakeKey = "BrakeHealth",
                   engineKey = "EngineHealth",
                   tyreKey = "TyreHealth",
                   oilKey = "OilHealth";

    /// <summary>
    /// Set by ShowServiceBoard and cleared only by HideAll. While it is true, taps on GUI outside
    /// this hierarchy leave the panels open.
    /// </summary>
    private bool clickedOnService = false;

    /// <summary>
    /// Static, so every instance shares it, and each tap's raycast overwrites it.
    /// </summary>
    public static RaycastHit lastHit;

    void OnAwake()
    {
    }
    void OnEnable()
    {
        FingerGestures.OnFingerTap += FingerGestures_OnFingerTap;
        // Subscribes here to match the unsubscribe in OnDisable, so a disabled manager gets no
        // taps.
        UpdateRepairProgress();
    }

    void OnDisable()
    {
        FingerGestures.OnFingerTap -= FingerGestures_OnFingerTap;
    }

    public void UpdateRepairProgress()
    { 
        Debug.LogError("fix this");
    }
    void Start()
    {
        // Looks for a direct child named "2D Camera". If one is found it replaces the inspector
        // value; otherwise the assigned camera stays.
        Transform child = this.transform.FindChild("2D Camera");
        if (child != null) serviceCamera = child.gameObject;

        // Starts with every panel hidden and the board flag cleared.
        HideAll();

    }

    void StartService( string item)
    {
        Debug.Log(item + " : Servicing");
    }

    /// <summary>
    /// Binds the card to the service before activating it, so the slider and button are already set
    /// when the card appears.
    /// </summary>
    public void ShowServiceCard(ServiceInfo2 sInfo)
    {
        ServiceCard sc = serviceCard.GetComponent<ServiceCard>();
        if (sc != null)
            sc.SetService(sInfo);

        ShowServiceCard();
    }


    /// <summary>
    /// The only method that hides the camera and clears clickedOnService. Hiding a single panel
    /// leaves both as they are.
    /// </summary>
    public void HideAll()
    {
        HideServiceCamera();
        HideServiceMenu();
        HideServiceBoard();
        HideServiceCard();

        clickedOnService = false;
    }

    public void HideServiceCamera()
    {
        if (serviceCamera != null)
            serviceCamera.SetActive(false);
    }
    public void ShowServiceCamera()
    {
        if (serviceCamera != null)
            serviceCamera.SetActive(true);
    }

    public void HideServiceMenu()
    {
        if (serviceMenu != null)
            serviceMenu.SetActive(false);
    }
    public void ShowServiceMenu()
    {
        if (serviceMenu != null)
            serviceMenu.SetActive(true);

        // Each Show method also activates the service camera, which must be active for its panel
        // to be seen.
        ShowServiceCamera();
    }
    
    public void HideServiceBoard()
    {
        if (serviceBoard != null)
            serviceBoard.SetActive(false);
    }
    
    public void ShowServiceBoard()
    {
        // The flag is set before the board shows. From then on, stray GUI taps in other roots do
        // not close anything until HideAll runs.
        clickedOnService = true;

        if (serviceBoard != null)
            serviceBoard.SetActive(true);

        ShowServiceCamera();
    }

    public void HideServiceCard()
    {
        if (serviceCard != null)
            serviceCard.SetActive(false);
    }

    public void ShowServiceCard()
    {
        if (serviceCard != null)
            serviceCard.SetActive(true);

        ShowServiceCamera();
    }

    private void FingerGestures_OnFingerTap(int fingerIndex, Vector2 fingerPos)
    {
        if (checkIfNGUI(fingerPos))
        {
            // SelectedGUIObj was set by checkIfNGUI just above. Taps inside this manager's own
            // hierarchy never close the UI.
            if (SelectedGUIObj.transform.root != this.transform.root)
            {
                if(!clickedOnService)
                    HideAll();
            }
        }
        else
            HideAll();
    }

    private void LoadServiceItems()
    {
    }

    private bool checkIfNGUI(Vector2 mPos)
    {
       
       // Takes the collider hit by the NGUI camera, or NGUI's fallThrough object when nothing is
       // hit.
       SelectedGUIObj = UICamera.Raycast(mPos, out lastHit) ? lastHit.collider.gameObject : UICamera.fallThrough;

        if (SelectedGUIObj == null)
            return false;

        // The tap counts as a GUI tap as soon as the object carries any of the listed components,
        // checked in this order.
        if (SelectedGUIObj.GetComponent<UIButtonMessage>() != null)
            return true;

        if (SelectedGUIObj.GetComponent<UIButtonScale>() != null)
            return true;

        if (SelectedGUIObj.GetComponent<UIButtonOffset>() != null)
            return true;

        if (SelectedGUIObj.GetComponent<UIButtonTween>() != null)
            return true;

        if (SelectedGUIObj.GetComponent<UIEventListener>() != null)
            return true;

        if (SelectedGUIObj.GetComponent<UIRadioButton>() != null)
            return true;

        
        if (SelectedGUIObj.GetComponent<UIPanel>() != null)
            return true;

        
        if (SelectedGUIObj.GetComponent<UITexture>() != null)
            return true;

        
        if (SelectedGUIObj.GetComponent<UIWidget>() != null)
            return true;

        
        if (SelectedGUIObj.GetComponent<UIDragCamera>() != null)
            return true;

        
        if (SelectedGUIObj.GetComponent<CreatePrefabCommand>() != null)
            return true;
        
        return false;
    }
}
