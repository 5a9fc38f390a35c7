/*
 * Builds a list of league leader rows from a template row. FillWith shows the template and removes
 * every sibling row left by an earlier fill. It then clones the template once per leader, stacking
 * the clones downward, and hands each clone its entry. Finally it schedules repositionTable, which
 * lets the parent UITable lay out the rows and hides the template again.
 */
using UnityEngine;
using System.Collections.Generic;

public class LeaugePlayerList : MonoBehaviour
{
    public GameObject ItemTemplate;

    void Start()
    {
        // The template stays inactive between fills, so it never shows as a row of its own.
        ItemTemplate.SetActive(false);
    }

    public void FillWith(LorleMex.Wizard.LeaugeLeaderReply[] leaders)
    {
        // Activated first so the clones start active, since Instantiate copies the template's
        // active state.
        ItemTemplate.SetActive(true);

        List<Transform> transforms = new List<Transform>();
        // Siblings are collected first and destroyed afterwards, so the hierarchy does not change
        // while it is being enumerated.
        foreach (Transform trans in ItemTemplate.transform.parent)
        {
            if (trans == ItemTemplate.transform)
                continue;

            transforms.Add(trans);
        }
        foreach (Transform t in transforms)
        {
            DestroyImmediate(t.gameObject, true);
        }

        Vector3 pos = ItemTemplate.transform.position;
        foreach (LorleMex.Wizard.LeaugeLeaderReply l in leaders)
        {
            GameObject item = Instantiate(ItemTemplate, pos, Quaternion.identity) as GameObject;
            // Each row starts one collider height below the previous one. With a collider 40 units
            // tall, rows land at y, y-40, y-80 and so on.
            pos.y -= ItemTemplate.transform.collider.bounds.size.y;
            item.transform.parent = ItemTemplate.transform.parent;
            item.transform.localScale = ItemTemplate.transform.localScale;
            ProfileGui_LeaugeMenuItem plgmi = item.GetComponent<ProfileGui_LeaugeMenuItem>();
            plgmi.SetLeader(l);
        }

        // Cancelling first means that several fills within 0.25 s leave only one pending
        // reposition.
        CancelInvoke("repositionTable");
        Invoke("repositionTable", 0.25f);
    }

    void repositionTable()
    {
        ItemTemplate.transform.parent.gameObject.GetComponent<UITable>().Reposition();
        ItemTemplate.SetActive(false);
    }
}
