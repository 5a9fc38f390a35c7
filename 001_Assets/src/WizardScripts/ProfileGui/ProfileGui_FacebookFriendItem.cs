/*
 * Fills one Facebook friend row's order number, name and trophy labels when SetLeader is called;
 * the leader must be non-null, since UpdateGUI reads it without a check.
 */
using UnityEngine;

public class ProfileGui_FacebookFriendItem : MonoBehaviour
{
    LorleMex.FacebookFriend leader;

    public void SetLeader(LorleMex.FacebookFriend leader)
    {
        this.leader = leader;
        UpdateGUI();
    }

    void Start()
    {
    }

    void Update()
    {
    }

    void OnClick()
    {
    }

    void UpdateGUI()
    {
        UILabel numLabel = utiles.findChildByName<UILabel>(gameObject, "numLabel");
        numLabel.text = leader.order.ToString();

        UILabel label = utiles.findChildByName<UILabel>(gameObject, "Label");
        label.text = leader.FBName;

        UILabel trophyLabel = utiles.findChildByName<UILabel>(gameObject, "trophyLabel");
        trophyLabel.text = leader.Trophies.ToString();

    }
}
