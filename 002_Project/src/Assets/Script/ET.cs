/*
 * Keeps its game object alive across scene loads and holds one static device token string shared
 * by all code.
 */
using UnityEngine;


public class ETManager2 : MonoBehaviour {

	public static string deviceToken;


	void Start() {
		DontDestroyOnLoad(this.gameObject);
	}

}
