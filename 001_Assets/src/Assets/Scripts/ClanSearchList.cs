/*
 * Rebuilds a vertical list of clan search results from a hidden template row. FillWith switches
 * the template on so clones start active, destroys every sibling except the template, then places
 * one clone per record, each one template-height lower, and switches the template off again.
 */
using UnityEngine;
using System.Collections.Generic;

public class ClanSearchList : MonoBehaviour
{
    public GameObject ItemTemplate;

    void OnEnable()
    {
        ItemTemplate.SetActive(false);
    }

    public void FillWith(LorleMex.Wizard.ClanRecord[] clans)
    {
        ItemTemplate.SetActive(true);

        // Siblings are gathered first and destroyed after, so the parent's child list does not
        // change during the loop; an empty array only clears the list.
        List<Transform> toErase = new List<Transform>();
        foreach (Transform t in ItemTemplate.transform.parent)
        {
            if (t == ItemTemplate.transform) continue;
            toErase.Add(t);
        }
        foreach (Transform t in toErase)
            DestroyImmediate(t.gameObject, true);

        Vector3 pos = ItemTemplate.transform.position;
        for(int i = 0;i < clans.Length; i++)
        {
            LorleMex.Wizard.ClanRecord cr = clans[i];
            GameObject newObj = (GameObject)Instantiate(ItemTemplate, pos, Quaternion.identity);
            // Rows step down by the template collider height: with a height of 0.2 and the
            // template at y 0, three clans land at 0, -0.2 and -0.4.
            pos.y -= ItemTemplate.transform.collider.bounds.size.y;
            newObj.transform.parent = ItemTemplate.transform.parent;
            newObj.transform.localScale = ItemTemplate.transform.localScale;
            ProfileGui_ClanMenuItem pi = newObj.GetComponent<ProfileGui_ClanMenuItem>();
            pi.SetClan(cr);
            // Orders are 1-based, so the first record shows as rank 1.
            pi.SetOrder(i + 1);
        }
        ItemTemplate.SetActive(false);
    }
}
