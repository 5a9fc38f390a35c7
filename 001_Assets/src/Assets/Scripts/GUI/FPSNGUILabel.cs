/*
 * Counts frames and, once a second of deltaTime has built up, shows that count on the attached
 * UILabel and starts again; when Manager.FinalRelease is set, it disables itself and the label.
 */
using UnityEngine;

public class FPSNGUILabel : MonoBehaviour
{
    private float elapsed = 0;
    private int fps;
    private UILabel nGuiLabel;
    void Start ()
    {
    
        nGuiLabel = GetComponent<UILabel> ();
    }
    void Update ()
    {

        if (Manager.FinalRelease) {
            enabled =false;
            nGuiLabel.enabled = false;
            return;
        }



        elapsed += Time.deltaTime;
        ++fps;

        if (elapsed >= 1) {
            elapsed = 0;
            nGuiLabel.text = fps.ToString ("D");

            fps = 0;
        }

    }
}
