/*
 * Finds the scene's ServiceManager2 on start and logs a message whenever NGUI sends it OnClick.
 */
using UnityEngine;

public class ServiceButton2 : MonoBehaviour {

    public string healthKey;
    public ServiceManager2 serviceManager;
	// Use this for initialization
	void Start () {
        serviceManager = (ServiceManager2) FindObjectOfType( typeof(ServiceManager2));
	}
	
	void OnClick () {
        Debug.Log("Open Service Card");
	
	}
}
