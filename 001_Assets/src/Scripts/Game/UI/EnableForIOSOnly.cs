/*
 * Deactivates every object in the list at start unless the game is running as an iPhone player.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnableForIOSOnly : MonoBehaviour {

    public List<GameObject> list;
    void Start()
    {
        if (Application.platform != RuntimePlatform.IPhonePlayer)
            foreach (GameObject go in list)
            {
                go.SetActive(false);
            }
    }
}
