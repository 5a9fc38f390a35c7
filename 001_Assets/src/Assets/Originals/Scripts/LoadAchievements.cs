/*
 * Builds the achievements screen. At Start it loads the achievement list asset from Resources and
 * marks each entry completed or not from PlayerPrefs. It then fills the UITable on this object
 * with one row per entry. Each row is a new achievementItem prefab with a tinted title, a red or
 * green status label and a drag handle tied to the view camera. Reposition lays the rows out once
 * all of them are added.
 */
using UnityEngine;

public class LoadAchievements : MonoBehaviour {

	public AchievementInfo[] achievementList;

	void updateDataFromPrefs() {
		for(int i=0;i<achievementList.Length;++i) {
			AchievementInfo info = achievementList[i];
			// Only a stored value of exactly 1 means completed; a missing key reads as 0, so an
			// achievement with no saved value shows as not completed.
			int value = PlayerPrefs.GetInt (info.key, 0);
			if (value == 1) {
				info.isCompleted = true;
			} else {
				info.isCompleted = false;
			}
		}
	}

	void Start () {
		// The asset must exist under Resources; otherwise the cast gives null and reading
		// achievementList on the next line throws.
		AchievementInfoData data = (AchievementInfoData)Resources.Load("achievementList", typeof(AchievementInfoData));
		achievementList = data.achievementList;

		updateDataFromPrefs ();

		MakeTable();
	}


	void MakeTable() {
		UITable scrollableList = GetComponent<UITable>();

		for(int i=0;i<achievementList.Length;++i) {
			AchievementInfo info = achievementList[i];
			
				string itemPrefabName = "achievementItem";
				GameObject itemPrefab = (GameObject)Resources.Load (itemPrefabName);
				GameObject newItem = (GameObject)Instantiate (itemPrefab);
				Vector3 scale = newItem.transform.localScale;
				
				
				// Reparenting keeps the world transform, so localScale is saved before and
				// restored after to keep the prefab's own scale under the table.
				newItem.transform.parent = transform;
				
				newItem.transform.localScale = scale;
				newItem.transform.localPosition = Vector3.zero;


				UIDragCamera drag = newItem.GetComponent<UIDragCamera>();
				// Requires a sibling of this object named View Camera; dragging a row moves that
				// camera.
				UIDraggableCamera parentDrag = transform.parent.transform.FindChild("View Camera").GetComponent<UIDraggableCamera>();
				drag.draggableCamera = parentDrag;

				UILabelDynamic labelTitle = newItem.transform.FindChild("Label - Title").GetComponent<UILabelDynamic>();
				UILabelDynamic labelValue = newItem.transform.FindChild("Label - Value").GetComponent<UILabelDynamic>();
				UITextureDynamic textureBG = newItem.transform.FindChild("Texture - Row").GetComponent<UITextureDynamic>();

				Color color = new Color(1, 1, 1, 1);
				// Even rows (0, 2, ...) get the custom title tint and odd rows stay white, so row
				// 0 is tinted and row 1 is white.
				if (i % 2 == 0)
					color = new Color(240/256.0f, 165/256.0f, 26/256.0f, 1);
				if (i == achievementList.Length-1)
					textureBG.gameObject.transform.localRotation = new Quaternion(0,0,0,0);
				textureBG.enabled = false;
				textureBG.File = info.imageBG;
				textureBG.enabled = true;

				labelTitle.enabled = false;
				labelTitle.color = color;
				labelTitle.TextKey = info.key;
				labelTitle.enabled = true;

				labelValue.enabled = false;
				color = new Color(1, 0, 0, 1);
				string statusText = "Not Completed";
				if (info.isCompleted) {
					color = new Color(102/256.0f, 250/256.0f, 51/256.0f, 1);
					statusText = "Completed";
				}
				
				labelValue.color = color;
				labelValue.TextKey = statusText;

				labelValue.enabled = true;

		}
			 
		// Every row starts at local position zero; the table computes the real layout only here,
		// after all rows exist.
		scrollableList.Reposition ();
	}
}
