/*
 * Keeps this object and its referenced shaders alive across scene loads.
 */
using UnityEngine;

public class PreloadShaders : MonoBehaviour
{
	
	public Shader[] Shaders;
	
	void Start()
	{
		DontDestroyOnLoad(gameObject);
	}	
}
