/*
 * Only logs an error naming the object it sits on, when it starts.
 */
using UnityEngine;

public class SetTextureFromPlayerPref : MonoBehaviour
{
    public string key;
    public int materialIndex;
    public string tex;
    // Use this for initialization
    void Start()
    {
        Debug.LogError("delete this script from object " + gameObject.name);
    }
}
