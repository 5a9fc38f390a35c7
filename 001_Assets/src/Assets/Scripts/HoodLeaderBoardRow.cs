/*
 * Holds inspector references for one leaderboard row; Start does nothing.
 */
using UnityEngine;

public class HoodLeaderboardRow : MonoBehaviour {
    public UITextureDynamic face;
    public UILabel name;
    public UILabel order;
    public UITextureDynamic divider;

    // Use this for initialization
    void Start()
    {

    }
}
