using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This class helps you set which platform you support when creating the universal prefab.
/// </summary>
/// <remarks>
/// Add and/or remove check methods as needed.
/// </remarks>
public class AvailableForPlatform : MonoBehaviour
{
    public List <RuntimePlatform> SupportedPlatforms;

    void Start()
    {
        bool isSupported = false;

        for (int i = 0; i < SupportedPlatforms.Count; i ++) 
        {
            if (Application.platform == SupportedPlatforms[i])
            {
                isSupported = true;
                break;
            }
        }

        if (!isSupported)
        {
            Destroy(gameObject);
            return;
        }
        else
        {
            return;
        }

    }

}
