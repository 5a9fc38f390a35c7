using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Show score in garage
/// </summary>
public class GarageScore : MonoBehaviour
{
    public UILabel garageLabel;
    public UILabel garageScoreLabel;
    public UITextureDynamic photo;
    public List<PlayerScore> Players;
    public UITextureDynamic Elimintaed;
    // Use this for initialization

    void Start()
    {
        // Set in Start, so this overrides any mFixArabic value the Inspector gave both labels.
        garageLabel.mFixArabic = false;
        garageScoreLabel.mFixArabic = false;
    }
}
