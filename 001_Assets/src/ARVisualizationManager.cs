/*
 * Turns the camera to show an upgrade panel, and puts the view back when the player taps away from
 * it. ShowUpgrades hides the objects in HideList, disables CameraRotate, chooses a turn direction
 * from the current yaw and sets rotate. Update then turns the camera at 90 degrees per second
 * until its yaw lands between 90 and 95 degrees, and then activates UpgradeGUI. Each tap is
 * classified by checkIfNGUI through an NGUI raycast. A tap that hits no recognised widget, or hits
 * one under a different root, calls HideUpgrades, which restores the hidden objects and camera
 * control.
 */
using UnityEngine;

public class UpgradeManager : MonoBehaviour
{
    public GameObject UpgradeGUI;
    public GameObject UpgradePopup;
    public System.Collections.Generic.List<GameObject> HideList;

    private CameraRotate cameraRotate;
    private bool rotate;
    private GameObject SelectedGUIObj;

    /// <summary>
    /// Sign of the turn, +1 or -1. It multiplies the 90 degrees-per-second yaw rate in Update.
    /// </summary>
    private int direction;

    /// <summary>
    /// Static, so every instance shares it, and each tap's raycast overwrites it.
    /// </summary>
    public static RaycastHit lastHit;
    // Use this for initialization
    void Start ()
    {
        // Gets the first active CameraRotate in the scene. The show, hide and Update paths all use
        // this reference.
        cameraRotate = FindObjectOfType(typeof(CameraRotate)) as CameraRotate;
        UpgradeGUI.SetActive(false);
        UpgradePopup.SetActive(false);
    }

    void OnEnable()
    {
        FingerGestures.OnFingerTap += FingerGestures_OnFingerTap;
    }

    void OnDisable()
    {
        FingerGestures.OnFingerTap -= FingerGestures_OnFingerTap;
    }


    void ShowUpgrades()
    {
        for (int i = 0; i < HideList.Count; i++)
        {
            HideList[i].SetActive(false);
        }

        // Turns off CameraRotate's own GUI and input so that its control does not fight the
        // scripted turn in Update.
        cameraRotate.DisableGUI();
        cameraRotate.enabled = false;
        direction = 1;
        // Picks the shorter way to the 90–95 window. For example, yaw 180 gets -1 and turns down
        // through 95, while yaw 0 or 300 gets +1 and turns up through 360 to 90.
        if (cameraRotate.transform.eulerAngles.y > 90f && cameraRotate.transform.eulerAngles.y < 270f)
        {
            direction = -1;
        }
        rotate = true;
    }

    void HideUpgrades()
    {
        for (int i = 0; i < HideList.Count; i++)
        {
            HideList[i].SetActive(true);
        }
        cameraRotate.enabled = true;

        rotate = false;

        UpgradeGUI.SetActive(false);
        UpgradePopup.SetActive(false);
    }

    void ShowUpgradeOptions( string category)
    {
        UpgradePopup.SetActive(true);
    }
    void Previous()
    {
    }
    void Next()
    {
    }
    void Upgrade()
    {
        UpgradePopup.SetActive(false);
    }

    void OnRotationStop()
    {
        UpgradeGUI.SetActive(true);
    }
    // Update is called once per frame
    void Update ()
    {
        if (!rotate)
            return;

        // Both bounds are exclusive. At 60 fps a frame turns about 1.5 degrees, so the 5-degree
        // window is caught.
        if (cameraRotate.transform.eulerAngles.y > 90f && cameraRotate.transform.eulerAngles.y < 95f)
        {
            OnRotationStop();
            rotate = false;
            return;
        }

        // The angle is degrees per second times the frame time. It is applied about the
        // transform's local axes, which is the Rotate default.
        cameraRotate.transform.Rotate(new Vector3(0, direction * 90, 0) * Time.deltaTime);
	
	}
    private void FingerGestures_OnFingerTap(int fingerIndex, Vector2 fingerPos)
    {
        if (checkIfNGUI(fingerPos))
        {
             // SelectedGUIObj was set by checkIfNGUI just above. A tap on this manager's own
             // hierarchy keeps the panel open.
             if( SelectedGUIObj.transform.root != this.transform.root)
             {
                 HideUpgrades();
             }
        }
        else
            HideUpgrades();
    }
    private bool checkIfNGUI(Vector2 mPos)
    {
       
       // Takes the collider hit by the NGUI camera, or NGUI's fallThrough object when nothing is
       // hit.
       SelectedGUIObj = UICamera.Raycast(mPos, out lastHit) ? lastHit.collider.gameObject : UICamera.fallThrough;

        if (SelectedGUIObj == null)
            return false;

        // The tap counts as a GUI tap as soon as the object carries any of the listed components.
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
