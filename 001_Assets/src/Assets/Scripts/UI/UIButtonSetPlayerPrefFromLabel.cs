/*
 * Only logs an error when clicked, leaving player preferences untouched.
 */
using UnityEngine;

public class UIButtonSetPlayerPrefFromLabel : MonoBehaviour
{
    public string key;
    public UILabel label;

    // Use this for initialization
    void Start()
    {

    }

    void OnClick()
    {
        Debug.LogError("delete this");
    }
}
