/*
 * Keeps the error label disabled and blank when the button wakes or is enabled, and on a failed
 * sync sends DeActivate to its own GameObject.
 */
using UnityEngine;

public class SyncProfileButton : MonoBehaviour {
    public UILabelDynamic error;
	void Awake () {
        error.enabled = false;
	}
    void Start()
    {
        
    }
    void OnEnable()
    {
        error.enabled = false;
        error.TextKey = string.Empty;
    }
    void OnPress(bool isPressed)
    {
        Debug.LogError("fix this");
    }
    void OnSyncFinished(string data)
    {
        Debug.LogError("fix this");
        
    }

    void OnSyncFailed( string data )
    {
        gameObject.SendMessage("DeActivate");
    }
}
