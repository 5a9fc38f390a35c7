// Stand-in of NGUI 2.x UIPopupList (Tasharen): keeps its items and the selected one; no list pops up.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
    public List<string> items = new List<string>();

    [SerializeField] string mSelectedItem;

    public string selection
    {
        get { return mSelectedItem; }
        set { mSelectedItem = value; }
    }

    void Start()
    {
        if (string.IsNullOrEmpty(mSelectedItem) && items.Count > 0) mSelectedItem = items[0];
    }
}
