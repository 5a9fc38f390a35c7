using UnityEngine;

public class HireAIDriver : MonoBehaviour
{	
	// Use this for initialization
	void Start ()
	{
	
	}	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	void OnClick()
	{
        Debug.LogError("fix this");
	}
}
