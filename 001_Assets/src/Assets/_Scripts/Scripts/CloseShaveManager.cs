/*
 * Shows a label when ShowLabel is called and, once the given number of seconds has passed, Update
 * hides it and clears didCloseShaved.
 */
using UnityEngine;

public class CloseShaveManager : MonoBehaviour {

	public UILabelDynamic theLabel;

	public UISlider meter;

	private float lastTime;

	public bool didCloseShaved;

	public float onScreenTime = 2;

	void Update () 
	{
		float backtimer = Time.time - lastTime;

		if(backtimer >= onScreenTime)
		{
			HideLabel();
		}
	}

	public void HideLabel()
	{
		if(theLabel != null)
		{
			theLabel.enabled = false;
		}

		didCloseShaved = false;
	}

	public void ShowLabel(float t)
	{
		onScreenTime = t;
		didCloseShaved = true;
		lastTime = Time.time;
		if(theLabel != null)
		{
			theLabel.enabled = true;
		}

	}
}
