/*
 * Unloads assets nothing references any more, then forces a garbage collection.
 */
using UnityEngine;

public class MemoryManager {

	public static void DoCleanup()
	{
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
}
