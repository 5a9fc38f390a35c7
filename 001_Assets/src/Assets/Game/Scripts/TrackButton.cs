/*
 * A component that logs an error on start and disables itself; its click and selection handlers
 * are empty.
 */
using UnityEngine;

using System.Reflection.Emit;

public class TrackButton : MonoBehaviour {
    public int index;

    UIGridSelected uiGridSelected;
    // Use this for initialization
    void Start() {
        Debug.LogError("delete this");
        enabled = false;
    }

    void OnClick() {

   
    }

    void OnSelectItem() {

    }

    void OnUnSelectItem() {
       
    }
}
