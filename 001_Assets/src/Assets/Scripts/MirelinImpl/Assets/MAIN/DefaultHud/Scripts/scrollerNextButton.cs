/*
 * Moves the selection through a UIGridSelected grid's SortedChilds one step per OnClick, in the
 * direction set by type. It finds the index of the selected child and picks its neighbour. That
 * index is clamped at the ends, or wrapped when loopNext is set for Left and Right. If the
 * neighbour differs from the current selection, it becomes grid.Selected; if not, the grid's
 * transform is shifted by boarderShift instead.
 */
using UnityEngine;

public class scrollerNextButton : MonoBehaviour 
{    
    public enum NextType { Left, Right, Bottom, Top};

    /// <summary>
    /// Right and Left move the grid on x and honour loopNext; Top and Bottom move it on y and never
    /// wrap.
    /// </summary>
    public NextType type;
    /// <summary>
    /// Distance the grid is moved when the selection cannot advance any further.
    /// </summary>
    public float   boarderShift;
    public bool loopNext;
    public UIGridSelected grid;
    Vector3 temp;
    GameObject oldSelected;
	// Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void OnClick()
    {
        if (grid)
        {
            GameObject selected = grid.Selected;          
			GameObject parent = grid.nodesParent;
			if (parent == null) parent = grid.gameObject;
            // An empty list, or a selection missing from SortedChilds, means no branch runs and
            // the click does nothing.
            int sortedChilds = grid.SortedChilds.Count;            
            for (int index = 0; index < sortedChilds; index++)
            {                
                // This compares against selected, captured before the loop, so a newly assigned
                // selection is not matched again in the same pass.
                if (grid.SortedChilds[index].gameObject == selected)
                {                    
                    if (type==NextType.Right) 
                    {
                        // Example: with three children and index 2, Min(3, 2) gives 2, the current
                        // selection, so the grid moves left by boarderShift; with loopNext the
                        // index becomes 0.
                        int next_index = Mathf.Min(index + 1, sortedChilds - 1);
                        if (index == sortedChilds - 1 && loopNext)
                        {
                            next_index = 0;
                        }
                        GameObject selectMe = grid.SortedChilds[next_index].gameObject;
                        if (selectMe != grid.Selected)
                        {
                            grid.Selected = selectMe;
                        }
                        else
                        {
                            // The position is read into temp, edited, and written back because
                            // position is a struct value.
                            temp = grid.transform.position;
                            temp.x -= boarderShift;
                            grid.transform.position = temp;
                        }
                    }
                    else if (type == NextType.Left)  
                    {
                        // Example: at index 0, Max(-1, 0) stays 0 and the grid moves right unless
                        // loopNext wraps it to the last child.
                        int next_index = Mathf.Max(index - 1, 0);
                        if (index == 0 && loopNext)
                        {
                            next_index = sortedChilds - 1;
                        }
                        GameObject selectMe = grid.SortedChilds[next_index].gameObject;
                        if (selectMe != grid.Selected)
                        {
                            grid.Selected = selectMe;
                        }
                        else
                        {
                            temp = grid.transform.position;
							temp.x += boarderShift;
                            grid.transform.position = temp;
                        }
                    }
                    else if (type == NextType.Top)  
                    {
                        int next_index = Mathf.Min(index + 1, sortedChilds - 1);
                        GameObject selectMe = grid.SortedChilds[next_index].gameObject;
                        if (selectMe != grid.Selected)
                        {
                            grid.Selected = selectMe;                            
                        }
                        else
                        {
                            temp = grid.transform.position;
                            temp.y -= boarderShift;
                            grid.transform.position = temp;
                        }
                    }
                    else if (type == NextType.Bottom)
                    {
                        int next_index = Mathf.Max(index - 1, 0);
                        GameObject selectMe = grid.SortedChilds[next_index].gameObject;
                        if (selectMe != grid.Selected)
                        {
                            grid.Selected = selectMe;
                        }
                        else
                        {
                            temp = grid.transform.position;
                            temp.y += boarderShift;
                            grid.transform.position = temp;
                        }
                    }
                }
            }
        }
    }
}
