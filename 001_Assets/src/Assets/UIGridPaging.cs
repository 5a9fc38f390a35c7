/*
 * Keeps the page marks in step with the grid. BuildPages rebuilds them from the grid's sorted
 * children, and Update redraws them, while marks exist, whenever grid.Selected changes. A click on
 * a mark goes through UIButtonMessage to OnPageClicked, which selects the child at the same index.
 * Marks and SortedChilds are matched by index, so the marks must be rebuilt after the grid's
 * children change.
 */
using UnityEngine;
using System.Collections.Generic;

// The page marks under a UIGridSelected list: BuildPages puts one copy of dummyPage per item of the grid,
// pageOffset apart; the mark of the selected item shows its "page" child, the others their "page_d" child.
// Clicking a mark selects its item.
public class UIGridPaging : MonoBehaviour
{
    public UIGridSelected grid;
    public GameObject dummyPage;
    public float pageOffset = 0.05f;

    /// <summary>
    /// The marks made by BuildPages, in the order of the grid's sorted children.
    /// </summary>
    private List<GameObject> pages = new List<GameObject>();
    /// <summary>
    /// The selection drawn last; Update compares it with grid.Selected so it redraws only on a
    /// change.
    /// </summary>
    private GameObject shownSelected;

    void BuildPages()
    {
        // The old marks are destroyed first, so a rebuild does not stack copies.
        for (int i = 0; i < pages.Count; i++)
        {
            if (pages[i] != null)
            {
                Destroy(pages[i]);
            }
        }
        pages.Clear();
        shownSelected = null;

        if (grid == null || dummyPage == null)
        {
            return;
        }

        grid.ReloadSortedChilds();
        int count = grid.SortedChilds.Count;

        Vector3 start = dummyPage.transform.localPosition;
        // Centres the row on dummyPage's x: with 5 items and an offset of 0.05, the first mark
        // sits 0.1 to the left of it and the last 0.1 to the right.
        float pos = start.x - pageOffset * (count - 1) * 0.5f;

        for (int i = 0; i < count; i++)
        {
            GameObject page = (GameObject)Instantiate(dummyPage);
            page.name = "page_" + i;
            page.transform.parent = dummyPage.transform.parent;
            page.transform.localPosition = new Vector3(pos, start.y, start.z);
            page.transform.localScale = dummyPage.transform.localScale;
            page.SetActive(true);
            pos += pageOffset;

            UIButtonMessage message = page.GetComponent<UIButtonMessage>();
            if (message == null)
            {
                message = page.AddComponent<UIButtonMessage>();
            }
            message.target = gameObject;
            message.functionName = "OnPageClicked";
            message.trigger = UIButtonMessage.Trigger.OnClick;

            pages.Add(page);
        }

        // Each copy is made active explicitly above, since the template is hidden here and stays
        // hidden for later rebuilds.
        dummyPage.SetActive(false);
        showSelected();
    }

    void Update()
    {
        if (grid != null && pages.Count > 0 && grid.Selected != shownSelected)
        {
            showSelected();
        }
    }

    void OnPageClicked(GameObject page)
    {
        int index = pages.IndexOf(page);
        // A mark that is not in the list, or whose index is past the grid's current children, is
        // ignored.
        if (grid == null || index < 0 || index >= grid.SortedChilds.Count)
        {
            return;
        }

        grid.ForceSelected(grid.SortedChilds[index].gameObject);
    }

    private void showSelected()
    {
        shownSelected = grid.Selected;

        for (int i = 0; i < pages.Count; i++)
        {
            bool on = i < grid.SortedChilds.Count && grid.SortedChilds[i] != null && grid.SortedChilds[i].gameObject == shownSelected;

            Transform page = pages[i].transform.FindChild("page");
            Transform page_d = pages[i].transform.FindChild("page_d");

            if (page != null)
            {
                page.gameObject.SetActive(on);
            }
            if (page_d != null)
            {
                page_d.gameObject.SetActive(!on);
            }
        }
    }
}
