/*
 * Rebuilds a leaderboard list under the template's parent. Every other child there is destroyed,
 * then the template is cloned once per reply, each clone one collider height lower than the last,
 * and the reply is handed to the clone's ProfileGui_HighscoreMenuItem.
 */
using System.Collections.Generic;
using UnityEngine;

public class HighscorePlayerList : MonoBehaviour
{
    public GameObject ItemTemplate;

    // Use this for initialization
    void Start()
    {
        ItemTemplate.SetActive(false);
    }

    public void FillWith(LorleMex.Wizard.HighscorePlayerReply[] leaders)
    {
        // The template is active only while cloning, so the clones come out active; it is hidden
        // again at the end.
        ItemTemplate.SetActive(true);

        var oldChilds = new List<Transform>();
        foreach (Transform child in ItemTemplate.transform.parent)
        {
            if (child == ItemTemplate.transform) continue;
            oldChilds.Add(child);
        }
        foreach (var child in oldChilds)
            GameObject.DestroyImmediate(child.gameObject, true);

        var position = ItemTemplate.transform.position;
        foreach (var leader in leaders)
        {
            var item = (GameObject)GameObject.Instantiate(ItemTemplate, position, Quaternion.identity);
            position.y -= (ItemTemplate.transform.collider.bounds.size.y);
            item.transform.parent = ItemTemplate.transform.parent;
            item.transform.localScale = ItemTemplate.transform.localScale;

            var listItem = item.GetComponent<ProfileGui_HighscoreMenuItem>();
            listItem.SetLeader(leader);
        }

        ItemTemplate.SetActive(false);
    }

}
