/*
 * Debug panel that toggles a hidden window and clears its table. RefreshTable destroys every row
 * and lays the table out again after a delay.
 */
using UnityEngine;

public class NotificationEditor : MonoBehaviour {
	
	public GameObject DebugWindow;
	public GameObject NotificationRowPrefab;
	public UIPopupList TypeList;
	public UIPopupList TimeList;
	public UIPopupList PriorityList;
	public UICheckbox Merged;
	public UITable Table;
	public UIDraggableCamera DragCamera;
	
	// Use this for initialization
	void Start () {
		
		DebugWindow.SetActive(false);
		
		RefreshTable();
	}
	
	void ShowNotidications() {
		DebugWindow.SetActive(!DebugWindow.activeSelf);
		
		RefreshTable();
	}
	
	void Add() {
		
		RefreshTable();
	}
	
	void RefreshTable() {
		// Clear out old table entries
		
		foreach (Transform child in Table.transform) {
			Destroy(child.gameObject);
		}
		
		// Destroy only takes effect at the end of the frame, so the layout waits until the removed
		// rows are gone.
		Invoke("Reposition", 0.25f);
	}
	
	void Reposition() {
		Table.repositionNow = true;
		Table.Reposition();	
	}
}
