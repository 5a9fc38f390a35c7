/*
 * Shows a percentage by scaling the "foreground" child's x relative to the scale it had when
 * Progress was first set.
 */
using System;
using UnityEngine;

public class ProgressBar : MonoBehaviour
{
	private Transform background;
	private Transform foreground;
	private Vector3 orginalForegroundScale;
	private int progress = 50;

	public int Progress	{
		get{
			return progress;
		}
		set{
			progress = value;
			setProgress ();
		}
	}
	
	
	private void setProgress ()
	{
		if (background == null)
		{
			background = transform.FindChild ("background");
			foreground = transform.FindChild ("foreground");
			orginalForegroundScale = foreground.localScale;
		}
		
		Vector3 temp = foreground.localScale;
		// Example: an original x of 2.0 with progress 25 gives 2.0 × 25 × 0.01 = 0.5. Values
		// outside 0–100 are not clamped.
		temp.x = orginalForegroundScale.x * progress * 0.01f;
		foreground.localScale = temp;
	}

}
