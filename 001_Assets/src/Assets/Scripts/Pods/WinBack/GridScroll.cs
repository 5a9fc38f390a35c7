/*
 * Keeps a carousel-style selection on a UIGridSelected grid. Next and previous Action buttons,
 * hooked up in Start, move the selection one step with wrap-around and hand it to the grid through
 * ForceSelected. When the selection changes, OnSelectItem finds the selected item's position in
 * SortedChilds. If shouldClip is set, only that item and its two neighbours keep their
 * UITextureDynamic enabled.
 */
using UnityEngine;

public class GridScroll : MonoBehaviour {
	public UIGridSelected grid;
	public Action nextButton, prevButton;
	public bool shouldClip = false;
	public int totalItems;
	public int onScreenItems;

	[HideInInspector]
	public int offScreenItems;

	private void Start() {
		if(nextButton) {
			nextButton.OnClicked += delegate(Action self, object data) {
				nextButtonClicked();
			};
		}
		if(prevButton) {
			prevButton.OnClicked += delegate(Action self, object data) {
				prevButtonClicked();
			};
		}

		// Derived once in Start, so later changes to totalItems or onScreenItems do not update it.
		offScreenItems = totalItems - onScreenItems;
	}

	public void OnTableAnimationFinished() {
		SelectFirstItem();
	}

	private void SelectFirstItem() {
		// Picks the middle visible slot, e.g. onScreenItems 5 gives index 2.
		int n = (onScreenItems / 2);
		if(grid != null && n >= 0 && n < grid.SortedChilds.Count) {
			grid.ForceSelected(grid.SortedChilds[n].gameObject);
		}
	}

	private void disableTexture(int index) {
		UITextureDynamic tDynamic = grid.SortedChilds[index].gameObject.GetComponent<UITextureDynamic>();
		if(tDynamic) {
			tDynamic.enabled = false;
		}
	}

	private void enableTexture(int index) {
		UITextureDynamic tDynamic = grid.SortedChilds[index].gameObject.GetComponent<UITextureDynamic>();
		if(tDynamic) {
			tDynamic.enabled = true;
		}
	}

	private void clip(int toSelect) {
		if(!shouldClip)
			return;

		int prev, next;
		prev = toSelect - 1;
		next = toSelect + 1;
		// Neighbours wrap around the ends: with totalItems 6, selecting 0 keeps 5, 0 and 1
		// enabled.
		if(prev < 0)
			prev = totalItems - 1;
		if(next >= totalItems)
			next = 0;
		
		enableTexture(prev);
		enableTexture(toSelect);
		enableTexture(next);
		
		for(int i = 0; i < totalItems; i++) {
			if(i != prev && i != toSelect && i != next) {
				disableTexture(i);
			}
		}
	}

	private void OnSelectItem(object selObj) {
		GameObject sel = (GameObject)selObj;
		int toSelect = grid.SortedChilds.IndexOf(sel.transform);
		
		clip(toSelect);
	}

	private void nextButtonClicked() {
		int sIndex = grid.SortedChilds.IndexOf(grid.Selected.transform);
		// Wraps by totalItems, not by the grid's child count; the check below then skips the
		// selection if the index falls outside SortedChilds.
		if(sIndex < totalItems - 1) {
			sIndex += 1;
		} else {
			sIndex = 0;
		}

		if(grid != null && sIndex >= 0 && sIndex < grid.SortedChilds.Count) {
			grid.ForceSelected(grid.SortedChilds[sIndex].gameObject);
		}
	}
	
	private void prevButtonClicked() {
		int sIndex = grid.SortedChilds.IndexOf(grid.Selected.transform);
		if(sIndex > 0) {
			sIndex -= 1;
		} else {
			sIndex = totalItems - 1;
		}

		if(grid != null && sIndex >= 0 && sIndex < grid.SortedChilds.Count) {
			grid.ForceSelected(grid.SortedChilds[sIndex].gameObject);
		}
	}
}
