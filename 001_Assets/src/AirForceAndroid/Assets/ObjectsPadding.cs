/*
 * Prepares a grid of flag entries. At start it finds the scene object named FlagPrefab and hands
 * it to every child that carries flagInformation, so each child builds its own content. Reposition
 * sorts the children by country name and lays them out row by row, and the sort also renames each
 * compared child to its country name plus "_Flag".
 */
using UnityEngine;
using System.Collections.Generic;


public class ObjectsPadding : MonoBehaviour
{
    public Vector2 padding = Vector2.zero;
    public int colums = 5;

    void Start()
    {
        GameObject gPrefab = GameObject.Find("FlagPrefab");
        if (gPrefab == null)
            return;

        for (int i = 0; i < transform.childCount; ++i)
        {
            flagInformation flagInfo = transform.GetChild(i).GetComponent<flagInformation>();
            if (flagInfo)
            {
                flagInfo.createContent(gPrefab);
            }
        }
    }

    /// <summary>
    /// Children without flagInformation sort ahead of those that have it, and two such children
    /// compare as equal.
    /// </summary>
    static int CompareGoByCountryName(Transform x, Transform y)
    {
        flagInformation fiX = x == null ? null : x.GetComponent<flagInformation>();
        flagInformation fiY = y == null ? null : y.GetComponent<flagInformation>();
        if (fiX == null)
        {
            if (fiY == null)
            {
                return 0;
            }
            return -1;
        }
        //########################################################
        //DESC: Sort Countries by Cuntries Name and name each flag by the country name
        //########################################################
        else if (fiY == null)
        {
            return 1;
        }
        // Dropping the first five characters of fileName gives the country name, which is used
        // both for ordering and for the object name.
        string nameX = fiX.fileName.Remove(0, 5);
        string nameY = fiY.fileName.Remove(0, 5);

        fiX.gameObject.name = nameX + "_Flag";
        fiY.gameObject.name = nameY + "_Flag";
        return nameX.CompareTo(nameY);
    }

    void Reposition()
    {
        List<Transform> tmp = new List<Transform>();
        foreach (Transform t in transform)
        {
            tmp.Add(t);
        }
        tmp.Sort(CompareGoByCountryName);
        //repositoning after sort
        for (int i = 0; i < transform.childCount; ++i)
        {
            // Row and column come from the sorted index. With colums 5, index 7 lands in row 1,
            // column 2, at (2·padding.x, 1·padding.y).
            int c = i / colums;
            int col = i % colums;
            tmp[i].localPosition = new Vector3(col * padding.x, c * padding.y, 0f);
        }

    }
}
