/*
 * Serializable set of three labels for one result row.
 */
using UnityEngine;

[System.Serializable]
public class resultGarageScore
{
    public UILabel name;
    public UILabel score;
    public UILabel time;

	
}
