/*
 * Shows one GameObject from allImages at a time, advancing on each NextImage call; past the last
 * one it wraps to the first when loopImages is set, otherwise it loads levelToLoad.
 */
using UnityEngine;

public class CycleImages : MonoBehaviour {

	public GameObject[] allImages;

	public bool loopImages;
	public UIImageButton cycleButton;
	public string levelToLoad;
	public string eventName;

	/// <summary>
	/// Starts at -1 so the NextImage call in Start lands on index 0.
	/// </summary>
	public int imageIndex = -1;


	// Use this for initialization
	void Start () {

		NextImage();

	}

	public void NextImage()
	{
		if (imageIndex < allImages.Length-1)
		{
			imageIndex++;
		}
		else if (!loopImages)
		{
			Application.LoadLevel(levelToLoad);
			return;
		}
		else
		{
			imageIndex = 0;
		}

		enableImages(false);
		allImages[imageIndex].SetActive(true);

		if(!loopImages)
		{
			// On the last image of a non-looping set the button label reads "continue", since the
			// next press loads the level.
			if(imageIndex == allImages.Length-1)
			{
				UILabel bLabel = cycleButton.transform.GetComponentInChildren<UILabel>();
				if(bLabel)
				{
					bLabel.text = "continue";
				}
			}
		}
	
	}

	void enableImages(bool flag)
	{
		foreach (GameObject go in allImages)
		{
			go.SetActive(flag);
		}
	}
}
