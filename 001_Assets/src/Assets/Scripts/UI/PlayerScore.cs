/*
 * Holds inspector references to one player's score label, eliminated mark, face and car image.
 */
using UnityEngine;

public class PlayerScore : MonoBehaviour
{
    public UILabel scoreLabel;
    public UITextureDynamic eliminated;
    public UITextureDynamic face;
    public GameObject carImage;

    // Use this for initialization
    void Start()
    {
    }
}
