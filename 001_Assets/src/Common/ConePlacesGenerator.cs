/*
 * Fills an area with empty marker objects named pn_0, pn_1 and so on, placed a little above chosen
 * ground colliders on a regular grid. The static CreateGrid clears the group's children, steps
 * over a grid centred on the given point, casts a ray down at each cell and spawns a marker only
 * where utiles.Find accepts the hit collider against the surface list. The instance overload
 * passes this component's settings. Trigger colliders are switched off for the run and back on
 * afterwards.
 */
using UnityEngine;
using System;

public class ConePlacesGenrator : MonoBehaviour {
    public Collider[] Sufraces = new Collider[0];
    public float spacing = 10.0f;
    public float groundUpperOffset = 0.1f;
    public int width = 1000;
    public int height = 1000;
    public Color conePlaceColor = new Color((float)(0.5), (float)(1.0), (float)(0.5), (float)(1.0));

    /// <summary>
    /// Unity calls this when the component is added or reset in the editor; it uses the collider of
    /// an object named road as the only surface if one exists.
    /// </summary>
    public void Reset()
    {
        GameObject road = GameObject.Find("road");
        if(road != null  && road.collider)
        {
            Sufraces = new Collider[]{road.collider};
        }
    }
    
    public static int pnIndex;
    public static Transform Spawn(Vector3 inPosition)
    {
        GameObject obj = new GameObject("pn_" + pnIndex);
        obj.transform.position = inPosition;
        ++pnIndex;
        return (obj.transform);
    }

    static void UpdateProgress(Transform trans, float i, float length)
    {

    }

    public static void CreateGrid(GameObject groupObject, Vector3 center, Vector3 spacing, int[] dim, float groundUpOffset, Collider[] collider)
    {
        // Disabled colliders are not hit by raycasts, so switching triggers off stops them
        // intercepting the downward rays.
        Collider[] triggers = FindObjectsOfType(typeof(Collider)) as Collider[];
        // Disable triggers during PN set up
        foreach (Collider trigger in triggers)
        {
            if (trigger.isTrigger)
                trigger.enabled = false;
        }

        utiles.ClearChildren(groupObject.transform);
        pnIndex = 0;
        UnityEngine.Random.seed = 1337;

        // Example: width 1000 and spacing 10 give 100 columns if ToInt returns 100; the grid then
        // spans 1000 units and x0 = center.x - 500 + 5, putting each marker in the middle of its
        // cell.
        int x = mathUtiles.ToInt(dim[0] / spacing.x);
        int z = mathUtiles.ToInt(dim[1] / spacing.z);

        float originalWidth = spacing.x * x;
        float originalHeight = spacing.z * z;
        float x0 = center.x - originalWidth / 2.0f + spacing.x / 2;
        float z0 = center.z - originalHeight / 2.0f + spacing.z / 2;
        for (int i = 0; i < x; i++)
        {
            float xPos = i * spacing.x + x0;
            for (int j = 0; j < z; j++)
            {
                float zPos = j * spacing.z + z0;


                Vector3 pos = new Vector3(xPos, 0, zPos);
                if (collider != null)
                {
                    RaycastHit hit = new RaycastHit();
                    // The ray starts at world height 10 whatever center.y is, so only the first
                    // collider below that height in each column is tested.
                    Physics.Raycast(pos + Vector3.up * 10, Vector3.down, out hit);
                    if (utiles.Find(collider, hit.collider))
                    {
                        pos = hit.point + Vector3.up * groundUpOffset;
                        Transform objIns = Spawn(pos);
                        objIns.parent = groupObject.transform;
                    }
                }
            }
            UpdateProgress(groupObject.transform, i, x);
        }

        UpdateProgress(groupObject.transform, 1.0f, 0.0f);

        // Enable Triggers again!
        foreach (Collider trigger in triggers)
        {
            if (trigger.isTrigger)
                trigger.enabled = true;
        }
    }

    public void CreateGrid()
    {
        CreateGrid(gameObject, this.transform.position, Vector3.one * spacing, new int[] { width, height }, groundUpperOffset, Sufraces);
    }
}
