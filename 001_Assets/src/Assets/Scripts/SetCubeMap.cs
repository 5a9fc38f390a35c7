/*
 * Once more than one second of frame time has passed, assigns the _Cube cubemap to every shared
 * material with a _Cube property on renderers under each CarVisuals in the scene, then stops
 * updating.
 */
using UnityEngine;

public class SetCubeMap : MonoBehaviour {

    public Cubemap _Cube;
    float time;
	
	void Start () 
    {
	
	}

    void setCubeMap()
    {
        CarVisuals[] arrCarVisuals = FindObjectsOfType(typeof(CarVisuals)) as CarVisuals[];
        foreach (CarVisuals curCar in arrCarVisuals)
        {
            Renderer[] arrRenderers = curCar.gameObject.GetComponentsInChildren<Renderer>();
            foreach (Renderer rend in arrRenderers)
            {
                // Shared materials are edited, so the change reaches every object using them, not
                // only these cars.
                Material[] mats = rend.sharedMaterials;
                foreach (Material mat in mats)
                {
                    if (mat.HasProperty("_Cube"))
                    {
                        mat.SetTexture("_Cube", _Cube);
                    }
                }
            }
        }

    }
	// Update is called once per frame
	void Update () 
    {
        time += Time.deltaTime;
        if (time > 1)
        {
            enabled = false; //disable script
            setCubeMap();
        }
    }

}
