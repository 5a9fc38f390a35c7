/*
 * Animates a list of objects in or out by scaling them between zero and their original scale. Each
 * item waits its own start delay and then scales over its own duration. Forward grows Show items
 * and shrinks Hide items, and Reverse does the opposite. Awake records the original scales and
 * sets the starting state. Forward and Reverse reset the shared clock and the finished flags so
 * the effect can replay.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ShowEffect : MonoBehaviour
{
	public enum EffectMode
	{
		None,
		Forward,
		Reverse
	}

	public enum Mode
	{
		None,
		Show,
		Hide
	}

	[Serializable]
	public class ShowItem
	{
		public	GameObject	obj;
		public	float		startShow;
		public	float		showTime;
		public	Mode		mode;

		/// <summary>
		/// Filled in Awake, so the scale an object has at that moment is treated as its full size.
		/// </summary>
		[NonSerialized]
		public Vector3		orginalScale;
        [NonSerialized] 
		public	bool		finished;
	}

	public EffectMode	effectMode;
	public List <ShowItem> showList;
	private float elapsed;

	private void Awake ()
	{	
		for (int inx=0;inx<showList.Count;inx++)
		{
			showList[inx].orginalScale = showList[inx].obj.transform.localScale;
		}

		for (int inx=0;inx<showList.Count;inx++)
		{
			if (showList[inx].mode==Mode.Show)
			{
				// Show items start at zero scale; Hide and None items start at full size.
				showList[inx].obj.transform.localScale = Vector3.zero;
			}
			else
			{
				showList[inx].obj.transform.localScale = showList[inx].orginalScale;
			}
		}
	}
	
	void Start ()
	{
		
	}

	void Update ()
	{
		// Nothing animates until Forward or Reverse is called, unless the mode is set in the
		// inspector.
		if (effectMode == EffectMode.None)
			return;

		elapsed+=Time.deltaTime;

		for (int inx=0;inx<showList.Count;inx++)
		{
			if (showList[inx].mode==Mode.None)
				continue;

			if (showList[inx].finished)
				continue;


			if (elapsed<showList[inx].startShow)
				continue;

			float tempScale = 0;

			if (effectMode==EffectMode.Forward)
			{
				if (showList[inx].mode==Mode.Show)
				{
					// Example: startShow 0.5, showTime 2 and elapsed 1.0 give 0.25, so a Show item
					// is at a quarter of its size, while a Hide item would be at 0.75.
					tempScale = ((elapsed - showList [inx].startShow)/showList [inx].showTime);
				}
				else
				if (showList[inx].mode==Mode.Hide)
				{
					tempScale = (1-((elapsed - showList [inx].startShow)/showList [inx].showTime));
				}
			}
			else
			if (effectMode==EffectMode.Reverse)
			{

				if (showList[inx].mode==Mode.Show)
				{
					tempScale = (1- ((elapsed - showList [inx].startShow)/showList [inx].showTime));
				}
				else
				if (showList[inx].mode==Mode.Hide)
				{
					tempScale = ((elapsed - showList [inx].startShow)/showList [inx].showTime);
				}
			}


			// Clamping keeps the scale within 0–1 on the frame where elapsed passes the end.
			tempScale = Mathf.Clamp (tempScale, 0, 1);
			
			showList[inx].obj.transform.localScale = showList [inx].orginalScale * tempScale;

			// The frame that crosses the end still applies the clamped final scale before the item
			// is marked finished and skipped.
			if (elapsed > showList[inx].startShow+showList[inx].showTime)
			{
				showList[inx].finished=true;
			}
		}
	}
	
	public void Forward ()
	{
		for (int inx=0;inx<showList.Count;inx++)
		{
			showList[inx].finished=false;
		}

		effectMode = EffectMode.Forward;
		elapsed=0;
	}
	
	public void Reverse ()
	{
		for (int inx=0;inx<showList.Count;inx++)
		{
			showList[inx].finished=false;
		}
		
		effectMode = EffectMode.Reverse;
		elapsed=0;
	}
}
