/*
 * Frees memory during loading: it unloads large main textures' materials, then calls
 * MemoryManager.DoCleanup. Start runs this unless the scene's LoadingGui reports a type other than
 * GameLoading.
 */
using UnityEngine;

public class CleanGarbageAndResources : MonoBehaviour {
	
	/// <summary>
	/// Builds the count followed by each indexed name; for two materials A and B the text is "2
	/// [0]   A  [1]   B ".
	/// </summary>
	static string tooString(Material[] array, string divider = " ")
	{
		string result = array.Length + divider;
		for (int i=0; i<array.Length; i++)
			result += " [" + i + "]   " + array[i].name + divider;
		return result;
	}

	/// <summary>
	/// Skips unnamed materials, names containing Font or Hidden, HandleLines, and any material
	/// whose main texture is missing or not a Texture2D. It also skips textures under 1024*1024
	/// pixels, so 1024x1024 is unloaded but 2048x256 (524288) is kept. Any exception is swallowed,
	/// which ends the loop at that material.
	/// </summary>
	static void unLoadMaterials(Material[] array)
	{
		try{
		for (int i=0; i<array.Length; ++i)
		{
			if (array[i].name != string.Empty
				&& array[i].name.Contains("Font")==false
				&& array[i].name.Contains("Hidden")==false
				)
			{
				Material mat = array[i];
				if (mat.name.Equals("HandleLines")) continue;
				if (!mat.HasProperty("_MainTex")) continue;
				Texture2D tex = mat.GetTexture("_MainTex") as Texture2D;
				
				if (tex == null)
					continue;
				if (tex.width*tex.height < 1024*1024)
					continue;
				
				Resources.UnloadAsset(mat);
			}
		}
		}catch{}
	}
	
	public static void DoClean()
	{	
		
			Material[] allMaterials = Resources.FindObjectsOfTypeAll(typeof(Material)) as Material[];
			unLoadMaterials(allMaterials);
			
			
			allMaterials = Resources.FindObjectsOfTypeAll(typeof(Material)) as Material[];

			MemoryManager.DoCleanup();
	}
	
	// Use this for initialization
	void Start () {
		LoadingGui loadingGui = FindObjectOfType(typeof(LoadingGui)) as LoadingGui;
		// With no LoadingGui in the scene the cleanup still runs.
		if (loadingGui && loadingGui.LoadingType != LoadingGui.Type.GameLoading)
			return;
		
		DoClean();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
