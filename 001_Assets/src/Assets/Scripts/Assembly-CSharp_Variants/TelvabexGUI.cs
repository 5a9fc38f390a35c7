/*
 * Finds the scene's TelvabexGuiObj on first access and caches it for later calls.
 */
using UnityEngine;
using System;
using LorleMex;

public class TelvabexGUI
{
	public static TelvabexGuiObj   gui                 = null;
	
	public static TelvabexGuiObj MainGui
	{
		get
		{
			// Unity's bool check also fails for destroyed objects, which triggers a fresh scene
			// search.
			if ( gui)
				return gui;
			gui = UnityEngine.Object.FindObjectOfType(typeof ( TelvabexGuiObj)) as TelvabexGuiObj;
			return gui;
		}
	}
}
