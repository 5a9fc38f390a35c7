/*
 * Start sorts the active children along one axis and may select the item nearest the camera. While
 * the list is held, scrolling stops, and on release the nearest item is selected again. Every
 * selection can start a scroll that Update eases toward the item along that axis. Reload or
 * ReloadSortedChilds must be called after the items change.
 */
using UnityEngine;
using System.Collections.Generic;

// Sits on the draggable camera of a scrolling list: keeps one of the items (the children of nodesParent)
// selected and scrolls the camera to it. The selected item gets OnSelectItem, the one it replaces
// OnUnSelectItem, and nodesParent gets OnSelectItem with the selected item.
public class UIGridSelected : MonoBehaviour
{
    /// <summary>
    /// The axis used for sorting, for the nearest-item distance and for scrolling.
    /// </summary>
    public enum Alighnment
    {
        Horizental = 0,
        Vertical = 1,
    }

    public Alighnment alighnment = Alighnment.Horizental;

    // the parent of the items; the items are this object's children when it is empty
    public GameObject nodesParent;

    public bool selectNearestOnStart = true;
    public bool doScroll = true;
    /// <summary>
    /// This is a lerp factor per second: at 8 and 60 fps, each frame covers about 13% of the
    /// remaining distance.
    /// </summary>
    public float scrollSpeed = 8.0f;

    private GameObject selected;
    /// <summary>
    /// The active children at the last reload, ascending by local x or y; selectNearest reloads the
    /// list when it is empty or holds a destroyed item.
    /// </summary>
    private List<Transform> sortedChilds = new List<Transform>();

    private UIDraggableCamera draggable;
    private bool wasPressed = false;
    private bool scrolling = false;
    private Vector3 scrollTarget;

    public List<Transform> SortedChilds
    {
        get
        {
            return sortedChilds;
        }
    }

    public GameObject Selected
    {
        get
        {
            return selected;
        }
        set
        {
            // Setting the same object does nothing, whereas ForceSelected sends the messages again
            // and scrolls again.
            if (selected != value)
            {
                select(value);
            }
        }
    }

    void Start()
    {
        draggable = GetComponent<UIDraggableCamera>();

        ReloadSortedChilds();

        if (selectNearestOnStart)
        {
            selectNearest();
        }
    }

    void Update()
    {
        if (draggable == null)
        {
            // The draggable camera is looked up again in case it was missing at Start.
            draggable = GetComponent<UIDraggableCamera>();
        }

        if (draggable != null)
        {
            if (draggable.mPressed)
            {
                // the player holds the list, it follows the finger
                wasPressed = true;
                // Pressing cancels a running scroll so the finger moves the list.
                scrolling = false;
                return;
            }

            if (wasPressed)
            {
                // the list was let go: the item nearest the camera is the selected one
                wasPressed = false;
                selectNearest();
            }
        }

        if (scrolling)
        {
            // Vector3.Lerp clamps t to 1, so at a very low frame rate the camera jumps straight to
            // the target; it snaps once within 0.001 units.
            Vector3 pos = Vector3.Lerp(transform.position, scrollTarget, Time.deltaTime * scrollSpeed);
            if ((pos - scrollTarget).sqrMagnitude < 0.000001f)
            {
                pos = scrollTarget;
                scrolling = false;
            }
            transform.position = pos;
        }
    }

    public void ForceSelected(GameObject go)
    {
        select(go);
    }

    public void Reload()
    {
        ReloadSortedChilds();

        // The selection is kept if it is still an active child; otherwise the nearest item
        // replaces it.
        if (selected == null || !sortedChilds.Contains(selected.transform))
        {
            selectNearest();
        }
        else if (doScroll)
        {
            scrollTo(selected.transform);
        }
    }

    public void ReloadSortedChilds()
    {
        sortedChilds.Clear();

        Transform parent = getNodesParent();
        foreach (Transform child in parent)
        {
            if (child.gameObject.activeSelf)
            {
                sortedChilds.Add(child);
            }
        }

        sortedChilds.Sort(compareChilds);
    }

    public void Clear()
    {
        Transform parent = getNodesParent();
        foreach (Transform child in parent)
        {
            // Destroy takes effect at the end of the frame, and the old selection gets no
            // OnUnSelectItem.
            Destroy(child.gameObject);
        }

        sortedChilds.Clear();
        selected = null;
        scrolling = false;
    }

    private Transform getNodesParent()
    {
        if (nodesParent != null)
        {
            return nodesParent.transform;
        }
        return transform;
    }

    private int compareChilds(Transform a, Transform b)
    {
        if (alighnment == Alighnment.Vertical)
        {
            return a.localPosition.y.CompareTo(b.localPosition.y);
        }
        return a.localPosition.x.CompareTo(b.localPosition.x);
    }

    private void select(GameObject go)
    {
        GameObject old = selected;
        // The field is set before the messages, so handlers already see the new Selected; a null
        // go only unselects the old item.
        selected = go;

        if (old != null && old != go)
        {
            old.SendMessage("OnUnSelectItem", SendMessageOptions.DontRequireReceiver);
        }

        if (go == null)
        {
            return;
        }

        go.SendMessage("OnSelectItem", SendMessageOptions.DontRequireReceiver);
        // The nodes parent receives the selected GameObject as its argument.
        getNodesParent().gameObject.SendMessage("OnSelectItem", go, SendMessageOptions.DontRequireReceiver);

        if (doScroll)
        {
            scrollTo(go.transform);
        }
    }

    private void selectNearest()
    {
        // the list was filled, or built again, since the items were sorted
        if (sortedChilds.Count == 0 || sortedChilds.Exists(c => c == null))
        {
            ReloadSortedChilds();
        }

        Transform nearest = null;
        float distance = float.MaxValue;

        for (int i = 0; i < sortedChilds.Count; i++)
        {
            Transform child = sortedChilds[i];
            if (child == null || !child.gameObject.activeInHierarchy)
            {
                continue;
            }

            // Distance runs on one axis in world space from the camera to the item's focus. With
            // the camera at x 0, items at -1.2 and 0.5 give 0.5. The strict < lets the first item
            // in sorted order win ties.
            float d = Mathf.Abs(axisOf(focusOf(child).position) - axisOf(transform.position));
            if (d < distance)
            {
                distance = d;
                nearest = child;
            }
        }

        if (nearest == null)
        {
            return;
        }

        // Reselecting the same item sends no messages and only scrolls back to it.
        if (nearest.gameObject == selected)
        {
            if (doScroll)
            {
                scrollTo(nearest);
            }
        }
        else
        {
            select(nearest.gameObject);
        }
    }

    // the camera is centred on the item's "scrollFocus" child when it has one
    private Transform focusOf(Transform item)
    {
        Transform focus = findChild(item, "scrollFocus");
        return focus != null ? focus : item;
    }

    /// <summary>
    /// This is a depth-first search: a child's own subtree is searched before its next sibling.
    /// </summary>
    private static Transform findChild(Transform parent, string name)
    {
        foreach (Transform child in parent)
        {
            if (child.name == name)
            {
                return child;
            }

            Transform found = findChild(child, name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    private float axisOf(Vector3 position)
    {
        return alighnment == Alighnment.Vertical ? position.y : position.x;
    }

    private void scrollTo(Transform item)
    {
        // With no nodesParent the items are this object's children, so moving it would move them
        // as well.
        if (getNodesParent() == transform)
        {
            // the items move with this object, there is nothing to scroll
            return;
        }

        // Only the list's axis changes; the camera keeps its other coordinates.
        Vector3 target = transform.position;
        Vector3 focus = focusOf(item).position;

        if (alighnment == Alighnment.Vertical)
        {
            target.y = focus.y;
        }
        else
        {
            target.x = focus.x;
        }

        scrollTarget = target;
        scrolling = true;
    }
}
