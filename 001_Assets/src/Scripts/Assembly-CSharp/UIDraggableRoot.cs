using UnityEngine;
using System.Collections;

// A list of any length shown through a few item views (the UIDragRoot objects under this one). Dragging
// scrolls the list; each view is sent SetItem with the item it shows, and a view with no item left is hidden.
public class UIDraggableRoot : MonoBehaviour
{
    private IList items;
    private UIDragRoot[] guiItems;
    private Vector3[] positions;
    private Vector3 spacing = new Vector3(0, -1, 0);

    // index of the item shown by the first view, fractional while between two items
    private float offset = 0;

    public IList Items
    {
        get
        {
            return items;
        }
        set
        {
            items = value;
            offset = 0;
            refresh();
        }
    }

    public UIDragRoot[] GuiItems
    {
        get
        {
            if (guiItems == null)
            {
                collectGuiItems();
            }
            return guiItems;
        }
    }

    public void Drag(Vector2 delta)
    {
        if (guiItems == null)
        {
            collectGuiItems();
        }

        float length = spacing.magnitude;
        if (length > 0)
        {
            // dragging against the direction the views follow each other brings the next items in
            offset -= Vector3.Dot(new Vector3(delta.x, delta.y, 0), spacing / length) / length;
        }

        refresh();
    }

    private void collectGuiItems()
    {
        guiItems = gameObject.GetComponentsInChildren<UIDragRoot>(true);
        positions = new Vector3[guiItems.Length];

        for (int i = 0; i < guiItems.Length; i++)
        {
            guiItems[i].draggable = this;
            positions[i] = guiItems[i].transform.localPosition;
        }

        if (guiItems.Length > 1)
        {
            spacing = positions[1] - positions[0];
        }
    }

    private void refresh()
    {
        if (guiItems == null)
        {
            collectGuiItems();
        }

        int count = (items != null) ? items.Count : 0;
        float maxOffset = Mathf.Max(0, count - guiItems.Length);
        offset = Mathf.Clamp(offset, 0, maxOffset);

        int first = Mathf.FloorToInt(offset);
        float part = offset - first;

        for (int i = 0; i < guiItems.Length; i++)
        {
            UIDragRoot view = guiItems[i];
            if (view == null)
            {
                continue;
            }

            int index = first + i;
            if (index < count)
            {
                view.transform.localPosition = positions[i] - spacing * part;
                if (!view.gameObject.activeSelf)
                {
                    view.gameObject.SetActive(true);
                }
                view.gameObject.SendMessage("SetItem", items[index], SendMessageOptions.DontRequireReceiver);
            }
            else if (view.gameObject.activeSelf)
            {
                view.gameObject.SetActive(false);
            }
        }
    }
}
