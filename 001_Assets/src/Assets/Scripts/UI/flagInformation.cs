/*
 * Rebuilds one flag entry under this object: createContent clears all children, instantiates the
 * prefab at the local origin and fills its country name and flag texture from fileName. The
 * selected flag set by the selection messages survives a rebuild and is replayed on the new
 * content.
 */
using UnityEngine;
using System.Collections.Generic;

public class flagInformation : MonoBehaviour
{
    public string fileName;
    bool selected;
    // Use this for initialization
    void Start () {
	}

    public void clearContent()
    {
        // Children are copied to a list first, so destroying them does not change the transform
        // while it is being iterated.
        var tmp = new List<GameObject>();
        foreach (Transform child in transform)
            tmp.Add(child.gameObject);
        tmp.ForEach((child) =>
        {
            DestroyImmediate(child, true);
        });
    }

    public void createContent(GameObject flagPref)
    {
        clearContent();
        if (flagPref)
        {
            GameObject go = Instantiate(flagPref) as GameObject;
            // DontSave keeps the generated child out of saved scenes.
            go.hideFlags = HideFlags.DontSave;
            go.transform.parent = transform;
            go.transform.localPosition = Vector3.zero;
            UILabelDynamic name = utiles.findChildByName<UILabelDynamic>(go, "Country Name");
            // fileName must have at least five characters or Remove throws; a 12-character name
            // gives its last 7 as the label key.
            name.TextKey = fileName.Remove(0,5);
            UITextureDynamic flag = utiles.findChildByName<UITextureDynamic>(go, "Flag");
            flag.File = fileName;
            if(selected)        
                OnSelectItem();
            else
                OnUnSelectItem();
        }
    }

    static System.Action<GameObject> sf;
    void OnUnSelectItem()
    {
        this.selected = false;
    }
    void OnSelectItem()
    {
        this.selected = true;
    }
}
