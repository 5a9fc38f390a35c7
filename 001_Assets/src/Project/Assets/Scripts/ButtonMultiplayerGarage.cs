/*
 * Button whose OnPress and onSelectCarDone handlers each only log an error; it also holds
 * menuToLoad, defaulting to "garage_menu".
 */
using UnityEngine;

public class ButtonMultiplayerGarage : MonoBehaviour {
public string menuToLoad="garage_menu";
	// Use this for initialization
	void Start()
	{
	}
	
	void OnPress( bool isPressed )
    {

        Debug.LogError("fix this");
	}
	
	void onSelectCarDone()
	{
        Debug.LogError("fix this");

	}
	
}
