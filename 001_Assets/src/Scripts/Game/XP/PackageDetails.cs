/*
 * Holds package data set in the inspector: a package type, an Apple code, item objects, an image
 * and a description.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

public class PackageDetails : MonoBehaviour
{

    public string packageType=string.Empty;
    public string appleCode=string.Empty; 

    public List<GameObject> items;


    public string image;
    public string desc;

    void Start()
    {
        Debug.LogError("fix this");
    }
}
