/*
 * Shows the condition of the power, grip and weight services as bars with percentage labels. Awake
 * hides the three delta bars, and nothing in this class turns them back on. UpdateInfo writes one
 * service's health into the matching bar and label.
 */
using UnityEngine;

public class ServiceBoard : MonoBehaviour 
{
	public UISlider powerBar;
	public UISlider power_dBar;
	public UILabelDynamic powerLabel;
	public UISlider gripBar;
	public UISlider grip_dBar;
	public UILabelDynamic gripLabel;
	public UISlider weightBar;
	public UISlider weight_dBar;
	public UILabelDynamic weightLabel;
	
	void Awake()
	{
		if(power_dBar != null)
		{
			power_dBar.gameObject.SetActive(false);
		}
		
		if(grip_dBar != null)
		{
			grip_dBar.gameObject.SetActive(false);
		}
		
		if(weight_dBar != null)
		{
			weight_dBar.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// health is used directly as the slider value and scaled by 100 for the label, truncated by
	/// the int cast: 0.759 gives a bar at 0.759 and label "75". A null item or any other service
	/// type changes nothing.
	/// </summary>
	public void UpdateInfo(LorleMex.ServiceItem item)
	{
		if(item != null)
		{
			if(item.ServiceName == LorleMex.ServiceItem.ServiceType.Power)
			{
				if(powerBar != null)
				{
					powerBar.sliderValue = (float)item.health;
				}
				
				if(powerLabel != null)
				{
					powerLabel.TextKey = ((int)(item.health * 100.0)).ToString();
				}
			}
			else if(item.ServiceName == LorleMex.ServiceItem.ServiceType.Grip)
			{
				if(gripBar != null)
				{
					gripBar.sliderValue = (float)item.health;
				}
				
				if(gripLabel != null)
				{
					gripLabel.TextKey = ((int)(item.health * 100.0)).ToString();
				}
			}
			else if(item.ServiceName == LorleMex.ServiceItem.ServiceType.Weight)
			{
				if(weightBar != null)
				{
					weightBar.sliderValue = (float)item.health;
				}
				
				if(weightLabel != null)
				{
					weightLabel.TextKey = ((int)(item.health * 100.0)).ToString();
				}
			}
		}
	}
}
