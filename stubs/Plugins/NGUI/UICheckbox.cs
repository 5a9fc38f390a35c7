// Stand-in of NGUI 2.x UICheckbox (Tasharen): a click toggles isChecked; checking one box of a radio group
// (the boxes under radioButtonRoot) unchecks the others; a change sends functionName with the state to
// eventReceiver.
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
    public GameObject eventReceiver;
    public string functionName = "OnActivate";
    public bool startsChecked = true;
    public Transform radioButtonRoot;

    bool mChecked = true;
    bool mStarted = false;

    public bool isChecked
    {
        get { return mChecked; }
        set
        {
            if (radioButtonRoot == null || value || !mStarted) Set(value);
        }
    }

    void Awake()
    {
        mChecked = startsChecked;
    }

    void Start()
    {
        mStarted = true;
    }

    void OnClick()
    {
        if (enabled) isChecked = !isChecked;
    }

    void Set(bool state)
    {
        if (!mStarted)
        {
            mChecked = state;
            startsChecked = state;
            return;
        }
        if (mChecked == state) return;

        if (radioButtonRoot != null && state)
        {
            foreach (UICheckbox cb in radioButtonRoot.GetComponentsInChildren<UICheckbox>(true))
                if (cb != this && cb.radioButtonRoot == radioButtonRoot) cb.Set(false);
        }

        mChecked = state;

        if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
            eventReceiver.SendMessage(functionName, mChecked, SendMessageOptions.DontRequireReceiver);
    }
}
