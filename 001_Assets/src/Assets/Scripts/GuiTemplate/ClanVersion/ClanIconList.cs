/*
 * Builds a horizontal row of clan icon items. It removes every sibling of ItemTemplate, clones the
 * template once per GameRules.SYMBOLICONS entry, and spaces the clones by the collider's width
 * before hiding the template.
 */
using UnityEngine;
using System.Collections.Generic;
using LorleMex;

public class ClanIconList : MonoBehaviour {
	
	public GameObject ItemTemplate;
	public int CurrentIcon;
	
	void Start () 
	{
		// Activated first because the clones copy its active state.
		ItemTemplate.SetActive (true);
		List<Transform> children = new List<Transform> ();
		foreach (Transform child in ItemTemplate.transform.parent) {
			if (child == ItemTemplate.transform) {
				continue;
			}
			children.Add (child);
		}
		
		foreach (Transform child in children) {
			DestroyImmediate (child.gameObject, true);
		}
		
		Vector3 pos = ItemTemplate.transform.position;
		int i = 0;
		foreach (string icon in GameRules.SYMBOLICONS) {
			var go = (GameObject)Instantiate (ItemTemplate, pos, Quaternion.identity);
			pos.x += ItemTemplate.transform.collider.bounds.size.x;
			go.transform.parent = ItemTemplate.transform.parent;
			go.transform.localScale = ItemTemplate.transform.localScale;
			var menuItem = go.GetComponent<ProfileGui_ClanIconMenuItem> ();
			menuItem.SetIcon (i ++, icon);
		}
		ItemTemplate.SetActive (false);
	}
}
