/*
 * Downloads asset bundles from the streaming assets folder and caches them by name. GetPath builds
 * a platform-suffixed URL. Get starts a WWW download once per name and reuses it on later calls.
 * Load runs that download as a coroutine on the scene's Manager, and Unload frees a bundle along
 * with its loaded assets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AssetBundleManager 
{
    public static Dictionary<string, WWW> bundles = new Dictionary<string, WWW>();

    public static string GetPath(string file)
    {
        string platform = GetPlatform();
        // For file "cars" on Android, this gives streamingAssetsPath/cars_android.assetbundle.
        string path = System.IO.Path.Combine(Application.streamingAssetsPath, file + "_" + platform.ToLower() + ".assetbundle");
        if (Application.platform != RuntimePlatform.OSXWebPlayer && Application.platform != RuntimePlatform.WindowsWebPlayer && path.Contains("://") == false)
        {
            path = "file://" + path;
        }
        return path;
    }

    public static WWW Get(string file)
    {
        if (bundles.ContainsKey(file))
			return bundles[file];
	
		string url = GetPath(file);
		
		if(!Manager.Release)
		{
			Debug.Log("Loading " + url + " ...");
		}
		
		WWW www = new WWW(url);
		bundles[file] = www;
		return www;
    }

    public static void Load(string prefab, System.Action done = null) 
    {
        // Without a Manager in the scene, no download starts.
        var cont = UnityEngine.Object.FindObjectOfType(typeof(Manager)) as Manager;
		if (cont)
			cont.StartCoroutine(loadAssetBundle(prefab));
    }

    public static void Unload(string file)
    {
        if (bundles.ContainsKey(file))
        {
            // Unload(true) also destroys any objects that were loaded from the bundle.
            bundles[file].assetBundle.Unload(true);
            bundles[file].Dispose();
            bundles.Remove(file);
        }
    }

    public static IEnumerator loadAssetBundle(string obj)
    {
        // Start a download of the given URL
        WWW w = Get(obj);

        // Wait for download to complete
        yield return w;

        if (!string.IsNullOrEmpty(w.error))
        {
            yield break;
        }
    }
 
    public static string GetPlatform()
    {
        string platform = Application.platform.ToString();
        // In the editor, the Android bundles are loaded.
        if (platform.Contains("Editor"))
        {
            platform = "Android";
        }

        return platform.ToLower();
    }

}
