/*
 * Keeps its root object across scene loads, and four seconds after starting loads the empty scene
 * and frees unused memory and assets.
 */
using UnityEngine;

public class ResultPageGUI : MonoBehaviour {

	private GameObject toDeleteObject;
	
	// Use this for initialization
	void Start () {
		
		Debug.LogError("Result Page~~~~~");
		
		DontDestroyOnLoad(transform.root.gameObject);
		
		Invoke("LoadEmptyScene", 4);
		
	}
	private void LoadEmptyScene()
	{
			
		Application.LoadLevel("EmptyScene");
			
		System.GC.Collect();
		Resources.UnloadUnusedAssets();
		
	}
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// The first level load after start remembers the root object, and the next level load destroys
	/// it.
	/// </summary>
	void OnLevelWasLoaded (int level) {
		if (toDeleteObject)
			DestroyImmediate(toDeleteObject, true);
		else 
			toDeleteObject = transform.root.gameObject;
	}

	
	
}
