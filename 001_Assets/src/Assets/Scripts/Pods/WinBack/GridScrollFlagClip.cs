/*
 * Drives selection on a UIGridSelected grid of flag items from next and previous Action buttons
 * wired in Start, wrapping at either end and applying the choice through ForceSelected. On each
 * selection, OnSelectItem looks up the item's index. When shouldClip is set, it enables the
 * flagTex texture for items in a window around that index and disables it, along with the
 * selectTex children, for the others. Unlike GridScroll, the window spans onScreenItems rather
 * than two neighbours and does not wrap.
 */
using UnityEngine;

public class GridScrollFlagClip : MonoBehaviour {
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

		offScreenItems = totalItems - onScreenItems;
	}

	public void OnTableAnimationFinished() {
		SelectFirstItem();
	}

	public void SelectItem(int sIndex) {
		// Indices outside SortedChilds are ignored rather than throwing.
		if(grid != null && sIndex >= 0 && sIndex < grid.SortedChilds.Count) {
			grid.ForceSelected(grid.SortedChilds[sIndex].gameObject);
		}
	}

	public void SelectFirstItem() {
		int n = (onScreenItems / 2);
		if(grid != null && n >= 0 && n < grid.SortedChilds.Count) {
			grid.ForceSelected(grid.SortedChilds[n].gameObject);
		}
	}

	private void disableTexture(int index) {
		UITextureDynamic tDynamic = utiles.findChildByName<UITextureDynamic>(grid.SortedChilds[index], "flagTex");
		if(tDynamic) {
			tDynamic.enabled = false;
		}

		// Only the disable path touches selectTex children; enableTexture leaves them as they are.
		utiles.enableChildrenByName(grid.SortedChilds[index], false, "selectTex");
	}

	private void enableTexture(int index) {
		UITextureDynamic tDynamic = utiles.findChildByName<UITextureDynamic>(grid.SortedChilds[index], "flagTex");
		if(tDynamic) {
			tDynamic.enabled = true;
		}
	}

	private void clip(int toSelect) {
		if(!shouldClip || grid.SortedChilds == null || grid.SortedChilds.Count == 0)
			return;

		int first, last;

		// The window is inclusive with half-width onScreenItems/2: with onScreenItems 5,
		// totalItems 10 and toSelect 1, first clamps from -1 to 0 and last is 3, so items 0 to 3
		// are enabled and 4 to 9 disabled.
		first = toSelect - (onScreenItems / 2);
		last = toSelect + (onScreenItems / 2);

		first = Mathf.Clamp(first, 0, totalItems);
		last = Mathf.Clamp(last, 0, totalItems);
		
		for(int i = 0; i < totalItems; i++) {
			if(i < first || i > last) {
				disableTexture(i);
			} else {
				enableTexture(i);
			}
		}
	}

	public void OnSelectItem(object selObj) {
		GameObject sel = (GameObject)selObj;
		int toSelect = grid.SortedChilds.IndexOf(sel.transform);
		
		clip(toSelect);
	}

	private void nextButtonClicked() {
		int sIndex = grid.SortedChilds.IndexOf(grid.Selected.transform);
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
