/*
 * Builds a vertical list of friend rows by cloning a hidden template row under the template's
 * parent. FillWith activates the template and destroys every other row from the previous fill. It
 * then stacks one clone per friend downwards, each offset by the height of the template's
 * collider. Each friend is handed to its row's ProfileGui_FacebookFriendItem, and the template is
 * hidden again.
 */
using UnityEngine;
using System.Collections.Generic;
using LorleMex;

public class FacebookFriendsList : MonoBehaviour
{
    public GameObject ItemTemplate;

    void OnEnable()
    {
        // The template stays hidden except while FillWith runs.
        ItemTemplate.SetActive(false);
    }
    
    public void FillWith(List<FacebookFriend> leaders)
    {
        // Activated so the clones it produces start active.
        ItemTemplate.SetActive(true);

        // remove old items
        List<Transform> removeAll = new List<Transform>();
        // Rows are collected first and destroyed afterwards, so the parent's children are not
        // changed while they are being enumerated.
        foreach (Transform child in ItemTemplate.transform.parent)
        {
            if (child == ItemTemplate.transform) continue;
            removeAll.Add(child);
        }
        foreach (Transform childToRemove in removeAll)
        {
            DestroyImmediate(childToRemove.gameObject, true);
        }

        Vector3 position = ItemTemplate.transform.position;

        // show new items
        foreach (FacebookFriend leader in leaders)
        {
            GameObject item = Instantiate(ItemTemplate, position, Quaternion.identity) as GameObject;
            // Each row sits one collider height below the last; e.g. with a 40-unit collider, rows
            // go at y, y − 40 and y − 80.
            position.y -= ItemTemplate.transform.collider.bounds.size.y;
            item.transform.parent = ItemTemplate.transform.parent;
            item.transform.localScale = ItemTemplate.transform.localScale;

            ProfileGui_FacebookFriendItem leaderItem = item.GetComponent<ProfileGui_FacebookFriendItem>();
            leaderItem.SetLeader(leader);
        }

        ItemTemplate.SetActive(false);
    }

}
