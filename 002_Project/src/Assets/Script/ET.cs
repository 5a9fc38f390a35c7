using UnityEngine;

using P31;

public class ETManager2 : MonoBehaviour {

	public static string deviceToken;


	void Start() {
		DontDestroyOnLoad(this.gameObject);
	}

}
