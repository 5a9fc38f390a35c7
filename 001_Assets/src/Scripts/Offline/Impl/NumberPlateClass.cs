using UnityEngine;

public class NumberPlateClass : MonoBehaviour {
   
   
    public GameObject cameraObj;
    public string cameraFullPath = "//GarageScene//Objects//CameraRotate";

    // Use this for initialization
	void Start () {
   
    }
	
	// Update is called once per frame
	void Update () {
     
	}

    void OnClick()
    {
       
    }
}
