/*
 * Shows one clan member as a list row with nickname, trophy count, level, position number and a
 * kick button. SetMember stores the member, the clan and whether the viewer leads it. SetItem
 * caches the draggable list from the UIDragRoot component, then rebuilds the row through
 * refreshGui when handed a different item. Clicking kick posts to the LeaveClan endpoint and hides
 * the row if the call succeeds.
 */
using System.Collections;
using static LorleMex.Wizard;
using UnityEngine;

public class ProfileGui_PlayerMenuItem : MonoBehaviour
{
    private Action kickBtn;

    private ViewClanReply clan;
    private ClanMemberReply member;
    private bool leader;

    private object oldItem;
    private UIDraggableRoot draggable;

    private void SetItem(object item)
    {
        if (draggable == null)
        {
            UIDragRoot drag = gameObject.GetComponent<UIDragRoot>();
            draggable = drag.draggable;
        }

        // Reference comparison, so assigning the same item again skips the rebuild.
        if (oldItem == item)
        {
            return;
        }

        oldItem = item;
        member = (ClanMemberReply)item;

        refreshGui();
    }

    public void SetMember(ClanMemberReply member, ViewClanReply clan, bool leader)
    {
        this.member = member;
        this.clan = clan;
        this.leader = leader;
    }

    public void SetOrder(int order)
    {
        UILabel numLabel = utiles.findChildByName<UILabel>(gameObject, "numLabel");
        if (numLabel)
        {
            // For example, order 3 shows "3.".
            numLabel.text = order.ToString() + ".";
        }
    }

    private void refreshGui()
    {
        if (member == null)
        {
            Debug.LogError("member is null");
            return;
        }

        UILabel label = utiles.findChildByName<UILabel>(gameObject, "Label");
        if (label == null)
        {
            Debug.LogError("label is null ");
        }
        else
        {
            label.text = member.nickname;
        }

        UILabel trophyLabel = utiles.findChildByName<UILabel>(gameObject, "trophyLabel");
        trophyLabel.text = member.trophy.ToString();

        UILabel levelLabel = utiles.findChildByName<UILabel>(gameObject, "levelLabel");
        levelLabel.text = "Level "+member.level.ToString();
        
        kickBtn = utiles.findChildByName<Action>(gameObject, "KickBtn");
        kickBtn.Data = this;
        kickBtn.OnClicked += delegate (Action self, object d)
        {
            StartCoroutine(KickOutFromClanView());
        };
        // The button is visible only when the viewer is the leader and this row's name differs
        // from clan.leader, so the leader's own row never offers kick.
        kickBtn.gameObject.SetActive(leader && clan.leader != member.name);

        UILabel numLabel = utiles.findChildByName<UILabel>(gameObject, "numLabel");
        if (numLabel)
        {
            // The number is 1-based: the member at index 0 shows "1.".
            numLabel.text = (draggable.Items.IndexOf(member) + 1).ToString() + ".";
        }
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    private void OnClick()
    {
    }

    //kick player btn
    private IEnumerator KickOutFromClanView()
    {
        WWWForm form2 = new WWWForm();
        // The server receives the member's name and the clan id as form fields.
        form2.AddField("name", member.name);
        form2.AddField("clan_id", clan.clan_id);
        WWW www2 = new WWW(Config.ProfileServerUrl + "/Api/LeaveClan", form2);
        yield return www2;

        // The row is hidden only when both the request error and the reply's error field are null;
        // otherwise it stays as it is.
        if (www2.error == null)
        {
            LeaveClanReply leave_reply = LitJson.JsonMapper.ToObject<LeaveClanReply>(www2.text);
            if (leave_reply.error == null)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
