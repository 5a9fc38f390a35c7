/*
 * A clickable checkbox: each OnClick flips isChecked, shows or hides the checkmark to match, and
 * sends the new state to functionName on target through SendMessage.
 */
using UnityEngine;

public class UICheckboxDynamic : MonoBehaviour {

    public UITextureDynamic checkmark;

    public string checkKey;

    public bool isChecked;

    public GameObject target;
    public string functionName;

    private void OnEnable()
    {}

    void Start()
    {
    }

	public void updateCheckbox (bool flag) {
        // The checkmark changes only while its parent is active, but the message is sent either
        // way and is ignored if nothing receives it.
        if (checkmark.transform.parent.gameObject.activeInHierarchy == true)
        {
            checkmark.gameObject.SetActive(flag);
        }
        target.SendMessage(functionName, flag, SendMessageOptions.DontRequireReceiver);
	}

    private void OnClick()
    {
        isChecked = !isChecked;
        updateCheckbox(isChecked);
    }
}
