/*
 * Spawns the prefab at Start. In multiplayer only the server creates it, at pos and rot, through
 * Network.Instantiate; offline a local copy keeps the prefab's own transform.
 */
using UnityEngine;


public class InstantiatePrefab : MonoBehaviour
{

    public GameObject prefab;
    public Vector3 pos;
    public Quaternion rot;

    void Start()
    {
        if (NetworkSystem.IsMultiplayer())
        {
            if (Network.isServer)
                Network.Instantiate(prefab, pos, rot, 10);
        }else
        {
            //create offline instance
            Instantiate(prefab);
        }

    }


}
