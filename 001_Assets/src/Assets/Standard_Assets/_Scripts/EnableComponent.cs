/*
 * At start, enables the first MonoBehaviour on this object whose class name matches compName, if
 * compName is not empty.
 */
using UnityEngine;

public class EnableComponent : MonoBehaviour {

	public string compName;

	void Start () {

		if(compName.Length > 0)
		{
			enableComponent(compName);
		}
	}
	
	public void enableComponent(string cName)
	{
		MonoBehaviour[] components = gameObject.GetComponents<MonoBehaviour >();
		foreach (var component in components) 
		{
			if(component.GetType().Name == cName)
			{
				component.enabled = true;
				break;
			}
		}
	}

}
