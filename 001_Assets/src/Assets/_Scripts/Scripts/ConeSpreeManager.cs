/*
 * Shows a kill-streak message on the label when ProcessSpree is called with a count of 1, 2 or 3.
 * Update hides the label three seconds after the last message was shown.
 */
using UnityEngine;

public class ConeSpreeManager : MonoBehaviour {

	public bool firstBlood;
	
	public UILabel coneSpreeLabel;

	private float lastTime;

	void Update () 
	{
		float backtimer = Time.time - lastTime;

		// This runs every frame, so a new message shown within the three seconds pushes the hide
		// back.
		if(backtimer >= 3)
		{
			if(coneSpreeLabel != null)
			{
				coneSpreeLabel.enabled = false;
			}
		}

	}

	void Start()
	{
		if(coneSpreeLabel != null)
		{
			coneSpreeLabel.enabled = false;
		}
	}

	public void ProcessSpree(int count)
	{
		if(count == 1)
		{
			// The first-blood message shows only once while firstBlood stays set, but counts 2 and
			// 3 show every time. Any other count does nothing.
			if(!firstBlood)
			{
				Debug.Log("First blood");

				if(coneSpreeLabel != null)
				{
					coneSpreeLabel.text = "First blood";
					coneSpreeLabel.enabled = true;
				}
				
				firstBlood = true;

				lastTime = Time.time;	
			}
		}

		if(count == 2)
		{
			Debug.Log("Double Kill!!!");
			
			if(coneSpreeLabel != null)
			{
				coneSpreeLabel.text = "Double Kill!!!";
				coneSpreeLabel.enabled = true;
			}

			
			lastTime = Time.time;
		}

		if(count == 3)
		{
			Debug.Log("Kill!ng SPREE!!!");
			
			if(coneSpreeLabel != null)
			{
				coneSpreeLabel.text = "Kill!ng SPREE!!!";
				coneSpreeLabel.enabled = true;
			}


			lastTime = Time.time;
		}
	}
}
