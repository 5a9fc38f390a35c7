/*
 * Fills one league leaderboard row when SetLeader is called, writing rank, nickname, trophies and
 * win records through UILabelDynamic TextKey values; the leader must be non-null.
 */
using UnityEngine;

public class ProfileGui_LeaugeMenuItem : MonoBehaviour
{
    LorleMex.Wizard.LeaugeLeaderReply leader;

    public void SetLeader(LorleMex.Wizard.LeaugeLeaderReply leader)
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
        UILabelDynamic numLabel = utiles.findChildByName<UILabelDynamic>(gameObject, "numLabel");
        numLabel.TextKey= leader.rank.ToString();
        UILabelDynamic label = utiles.findChildByName<UILabelDynamic>(gameObject, "Label");
        label.TextKey = leader.nickname;
        UILabelDynamic trophyLabel = utiles.findChildByName<UILabelDynamic>(gameObject, "trophyLabel");
        trophyLabel.TextKey = leader.trophies.ToString();
        UILabelDynamic defenceWonCountLabel = utiles.findChildByName<UILabelDynamic>(gameObject, "defenceWonCountLabel");
        // Shows wins out of total games; for example, 3 defence wins and 2 losses display as "3 of
        // 5", and the attack line below is built the same way.
        defenceWonCountLabel.TextKey="" + leader.numOfDefenceWin + " of " + (leader.numOfDefenceWin + leader.numOfDefenceLose);
        UILabelDynamic attackWonCountLabel = utiles.findChildByName<UILabelDynamic>(gameObject, "attackWonCountLabel");
        attackWonCountLabel.TextKey = "" + leader.numOfAttackWin + " of " + (leader.numOfAttackWin + leader.numOfAttackLose);
    }
}
