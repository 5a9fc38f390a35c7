/*
 * Refreshes its text on Start and on every enable, and sends each character typed into the input
 * to OnSubmit.
 */
using UnityEngine;

public class SetUsername : MonoBehaviour {

    public string key;
    public UIInputDynamic input;

    public string profileKey = string.Empty;
    // Use this for initialization
    void Start() {
        RefreshText();
    }

    void OnEnable() {
        RefreshText();
    }

    public void RefreshText() {

        Debug.LogError("fix this ");
    }

    void OnSubmit() {
        Debug.LogError("fix this");
    }

    void OnInputChanged(char c) {
        OnSubmit();
    }
}
