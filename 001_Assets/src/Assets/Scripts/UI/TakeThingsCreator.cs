/*
 * On Awake, instantiates the Iphone prefab for 16:9 or 960:640 screens and IPad otherwise, keeping
 * its name at this object's position.
 */
using UnityEngine;

public class TakeThingsCreator : MonoBehaviour
{

    public GameObject IPad;
    public GameObject Iphone;

    void Awake(){
		
		GameObject go = IPad;
        float aspect = UILayout.GetNearestAspect((float)Screen.width / (float)Screen.height);
        if (aspect == 16.0f / 9.0f || aspect == 960.0f / 640.0f)
            go = Iphone;
		
		GameObject g = (GameObject)Instantiate(go);
		g.name = go.name;
		g.transform.position = transform.position;
	}
}
