/*
 * Fills a scrollable item table from prefabs and links each copy to the shared drag camera and
 * performance board. Activate schedules LoadItems once until DeActivate clears the flag. LoadItems
 * hides the camera and rebuilds the list. Reposition then lays out the table, scrolls the camera
 * to the first item by name and shows the camera again.
 */
using UnityEngine;

public class PerformanceJobManager : MonoBehaviour 
{
	public UITable ItemTable;
	public UIDraggableCamera DragabbleCamera;
	public PerformanceBoard performanceBoard;
	public GameObject[] items;
	
	private string firstItemString;
	private bool isActivated;
	
	public PerformanceJobManager()
	{
	}
	
	private void Activate()
	{
		if(isActivated == false)
		{
			Invoke("LoadItems", 0.01f);
			isActivated = true;
		}
	}
	
	private void DeActivate()
	{
		isActivated = false;
	}
	
	private void OnEnable()
	{
	}
	
	private void OnDisable()
	{
	}
	
	public void LoadItems()
	{
		DragabbleCamera.gameObject.camera.enabled = false;
		DragabbleCamera.gameObject.SendMessage("Clear", SendMessageOptions.DontRequireReceiver);
		
		int indexForFirst = 0;
		firstItemString = string.Empty;
		foreach(GameObject item_go in items)
		{
			GameObject temp_go = (GameObject)GameObject.Instantiate(item_go);
			// Instantiate appends "(Clone)" to names, so restoring the prefab name lets Reposition
			// find the first item via firstItemString.
			temp_go.name = item_go.name;
			
			if(indexForFirst == 0)
			{
				firstItemString = temp_go.name;
			}
			
			temp_go.transform.parent = ItemTable.transform;
			temp_go.transform.localPosition = Vector3.zero;
			temp_go.transform.localScale = new Vector3(item_go.transform.localScale.x, item_go.transform.localScale.y, item_go.transform.localScale.z);
			
			// Every prefab needs a UIDragCamera component, or this line throws.
			temp_go.GetComponent<UIDragCamera>().draggableCamera = DragabbleCamera;
			
			temp_go.SendMessage("SetPerformanceBoard", performanceBoard, SendMessageOptions.DontRequireReceiver);
			
			indexForFirst = indexForFirst + 1;
		}
		
		DragabbleCamera.gameObject.SendMessage("Reload", SendMessageOptions.DontRequireReceiver);
		// The camera stays disabled until Reposition runs on a later frame.
		Invoke("Reposition", 0.01f);
	}
	
	private void Reposition()
	{
		ItemTable.Reposition();
		
		Transform firstItem_tr = utiles.findChildByName<Transform>(ItemTable.gameObject, firstItemString);
		
		if(firstItem_tr)
		{
			Vector3 temp_vec = DragabbleCamera.transform.localPosition;
			temp_vec.x = 1.0f;
			temp_vec.y = firstItem_tr.localPosition.y;
			DragabbleCamera.transform.localPosition = temp_vec;
		}
		
		DragabbleCamera.gameObject.camera.enabled = true;
	}
}
