/*
 * Shows a UILabelDynamic and hides it once onScreenTime seconds of game time have passed since the
 * last ShowLabel call.
 */
using UnityEngine;

public class TimedLabel : MonoBehaviour
{
	public float onScreenTime = 2f;
	float lastTime;
	
	public UILabelDynamic theLabel;
	
	void Start ()
	{
		theLabel = GetComponent<UILabelDynamic>() as UILabelDynamic;	
	}
	void Update ()
	{
		var currentTime = Time.time;
		var diff = currentTime - lastTime;
		// lastTime starts at 0, so a label not shown by ShowLabel is hidden from onScreenTime
		// seconds after the scene starts.
		if(diff >= onScreenTime)
		{
			HideLabel();
		}
	}
	
	public void HideLabel()
	{
		if(theLabel!=null)
		{
			theLabel.enabled = false;
		}
	}
	
	public void ShowLabel(float t)
	{
		onScreenTime = t;
		
		if(theLabel!=null)
		{
			theLabel.enabled = true;
		}
		lastTime = Time.time;
	}
}
