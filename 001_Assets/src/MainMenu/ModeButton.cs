/*
 * Start switches the component off; a click handler clears the static CarVisuals.tyreBurstable
 * flag.
 */
using UnityEngine;

public class ModeButton : MonoBehaviour
{
    public int index;

    UIGridSelected uiGridSelected;

    // Use this for initialization
    void Start ()
    {
        Debug.LogError("prepare to delete");
        enabled = false;

    }

    void OnClick()
    {
        CarVisuals.tyreBurstable = false;
    }

    void OnSelectItem()
    {

    }
    void OnUnSelectItem()
    {

    }

}
