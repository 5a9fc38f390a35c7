/*
 * Only logs an error when clicked, leaving player preferences untouched.
 */
using UnityEngine;

public class UIButtonSetPlayerPref : MonoBehaviour
{
    public string key;
    public string val;

    // Use this for initialization
    void Start()
    {

    }

    void OnClick()
    {
        Debug.LogError("delete this");
    }
}
