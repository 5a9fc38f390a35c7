/*
 * When clicked, shows a Help message box with the inspector-set text.
 */
using UnityEngine;

public class ShowHelp : MonoBehaviour
{
    public string text = "help text about this feature";
    // Use this for initialization
    void Start()
    {

    }

    void OnClick()
    {
        TelvabexGUI.MainGui.ShowMessage("Help",text);
    }
}
