/*
 * Records which descendants are inactive when the component is enabled. When it is disabled, it
 * sets the recorded descendants inactive and all others active.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoreChildEnableState : MonoBehaviour
{
    public List<Transform> children = new List<Transform>();

    private void disableLookup(Transform obj)
    {
        foreach (Transform child in obj)
        {
            if (!child.gameObject.activeSelf)
            {
                children.Add(child);
            }

            disableLookup(child);
        }
    }

    private void assignEnableState(Transform obj)
    {
        foreach (Transform child in obj)
        {

            // Active exactly when the child was not recorded; IndexOf scans the list once for each
            // descendant.
            child.gameObject.SetActive(children.IndexOf(child) == -1);

            assignEnableState(child);
        }
    }

    void OnEnable()
    {
        children.Clear();
        disableLookup(transform);
    }

    void OnDisable()
    {
        assignEnableState(transform);
    }
}
