/*
 * Shows how one shop item's rating compares with the part currently fitted to the player's primary
 * car. Each Update method handles one part kind. It casts the item's Data and looks up the fitted
 * part through WizardManager.Current.Profile.Garage. It then sets the main bar to the candidate's
 * GuiValue out of 100 and drives a second delta bar and label that show the gap. A drop turns the
 * delta bar red with a negative number, a gain turns it green and mirrors it, and no change hides
 * both. The weight bar set is fed by transmission items, not by a weight item.
 */
using UnityEngine;

public class PerformanceBoard : MonoBehaviour 
{
	/// <summary>
	/// Each stat has three parts: the main bar, a _dBar showing the difference from the fitted
	/// part, and a label for that difference. Only the main bar is null-checked, so the other two
	/// must be assigned whenever it is.
	/// </summary>
	public UISlider powerBar;
	public UISlider power_dBar;
	public UILabelDynamic powerLabel;
	public UISlider gripBar;
	public UISlider grip_dBar;
	public UILabelDynamic gripLabel;
	public UISlider weightBar;
	public UISlider weight_dBar;
	public UILabelDynamic weightLabel;
	public UISlider exhaustBar;
	public UISlider exhaust_dBar;
	public UILabelDynamic exhaustLabel;
	public UISlider nosBar;
	public UISlider nos_dBar;
	public UILabelDynamic nosLabel;
	
	public PerformanceBoard()
	{
	}
	
	/// <summary>
	/// Example: fitted engine GuiValue 70 and candidate 55 give diff 15, powerBar 0.55, power_dBar
	/// 0.15 and label "-15" in red. A candidate of 85 gives the same diff with label "15" in green.
	/// A null item or null Data leaves the board untouched.
	/// </summary>
	public void UpdateEngineInfo(LorleMex.ProfileV0.Market.Item item)
	{
		if(item != null)
		{
			// A null Data passes the cast and is caught by the check below, while Data of any
			// other type throws InvalidCastException.
			LorleMex.EngineItem ei = (LorleMex.EngineItem)item.Data;
			
			if(ei != null)
			{
				// The fitted engine is found through the garage's primary car index and that car's
				// primary engine index; either index out of range throws.
				int primaryCarIndex = WizardManager.Current.Profile.Garage.PrimaryCar;
				int primaryEngineIndex = WizardManager.Current.Profile.Garage.Cars[primaryCarIndex].PrimaryEngine;
				LorleMex.EngineItem ei_current = WizardManager.Current.Profile.Garage.Cars[primaryCarIndex].EngineItems[primaryEngineIndex];
				
				if(powerBar != null)
				{
					// Absolute gap only; the sign shown to the player comes from which branch runs
					// below, not from diff.
					float diff = Mathf.Abs((float)ei_current.GuiValue - (float)ei.GuiValue);
				
					// The Foreground children supply the scales used below to place the delta bar
					// and its label.
					Transform fg = utiles.findChildByName<Transform>(powerBar,"Foreground");
					Transform fg_d = utiles.findChildByName<Transform>(power_dBar,"Foreground");
					UISliderColors cs = power_dBar.gameObject.GetComponent<UISliderColors>();
					
					// GuiValue is treated as a 0 to 100 rating, so 55 becomes a slider value of
					// 0.55.
					float sliderValue = (float)ei.GuiValue / 100.0f;
					powerBar.sliderValue = sliderValue;
					
					Vector3 newPos = power_dBar.transform.localPosition;
					// The delta bar is moved along its local y to half the main bar's Foreground x
					// scale, so its placement follows that scale on every call.
					newPos.y = fg.transform.localScale.x / 2.0f;
					power_dBar.transform.localPosition = newPos;
					
					Vector3 newScale = power_dBar.transform.localScale;
					// Only entry 0 of the delta bar's colours changes, and the array is assigned
					// back after the branches in every case.
					Color[] cols = cs.colors;
					if(ei.GuiValue < ei_current.GuiValue)
					{
						// A loss uses a positive x scale. Flipping only when it is negative means
						// repeated calls do not toggle the orientation.
						if(newScale.x < 0.0f)
							newScale.x *= -1.0f;
						
						cols[0] = Color.red;
						powerLabel.TextKey = (-diff).ToString();
						power_dBar.transform.localScale = newScale;
						power_dBar.sliderValue = diff / 100.0f;
						
						// A quarter of the delta Foreground's x scale. It is added here for a loss
						// and subtracted in the gain branch, so the label sits on the side the bar
						// points to.
						float offset = fg_d.transform.localScale.x / 2.0f / 2.0f;
						powerLabel.transform.localPosition = new Vector3(power_dBar.transform.localPosition.x + 30.0f, power_dBar.transform.localPosition.y + offset , powerLabel.transform.localPosition.z);
						
						power_dBar.gameObject.SetActive(true);
						powerLabel.gameObject.SetActive(true);
					}
					else if(ei.GuiValue > ei_current.GuiValue)
					{
						// A gain mirrors the delta bar by forcing x scale negative, again only
						// when it is not already.
						if(newScale.x > 0.0f)
							newScale.x *= -1.0f;
						
						cols[0] = Color.green;
						powerLabel.TextKey = diff.ToString();
						power_dBar.transform.localScale = newScale;
						power_dBar.sliderValue = diff / 100.0f;
						
						float offset = fg_d.transform.localScale.x / 2.0f / 2.0f;
						powerLabel.transform.localPosition = new Vector3(power_dBar.transform.localPosition.x + 30.0f, power_dBar.transform.localPosition.y - offset , powerLabel.transform.localPosition.z);
						
						power_dBar.gameObject.SetActive(true);
						powerLabel.gameObject.SetActive(true);
					}
					else
					{
						// Equal ratings clear the text and hide both the delta bar and its label.
						powerLabel.TextKey = string.Empty;
						power_dBar.gameObject.SetActive(false);
						powerLabel.gameObject.SetActive(false);
					}
					
					// Assigning the array back applies the colour change. In the equal branch it
					// reassigns the colours unchanged.
					cs.colors = cols;
				}
			}
		}
	}
	
	/// <summary>
	/// Same comparison as UpdateEngineInfo, using the primary car's fitted wheel and the grip bar
	/// set. The cast and index lookups behave the same way.
	/// </summary>
	public void UpdateWheelInfo(LorleMex.ProfileV0.Market.Item item)
	{
		if(item != null)
		{
			LorleMex.WheelItem wi = (LorleMex.WheelItem)item.Data;
			
			if(wi != null)
			{
				int primaryCarIndex = WizardManager.Current.Profile.Garage.PrimaryCar;
				int primaryWheelIndex = WizardManager.Current.Profile.Garage.Cars[primaryCarIndex].PrimaryWheel;
				LorleMex.WheelItem wi_current = WizardManager.Current.Profile.Garage.Cars[primaryCarIndex].WheelItems[primaryWheelIndex];
				
				if(gripBar != null)
				{
					// Example: fitted wheel 40 and candidate 60 give diff 20, gripBar 0.6,
					// grip_dBar 0.2 and a green "20".
					float diff = Mathf.Abs((float)wi_current.GuiValue - (float)wi.GuiValue);
					
					Transform fg = utiles.findChildByName<Transform>(gripBar,"Foreground");
					Transform fg_d = utiles.findChildByName<Transform>(grip_dBar,"Foreground");
					UISliderColors cs = grip_dBar.gameObject.GetComponent<UISliderColors>();
					
					float sliderValue = (float)wi.GuiValue / 100.0f;
					gripBar.sliderValue = sliderValue;
					
					Vector3 newPos = grip_dBar.transform.localPosition;
					newPos.y = fg.transform.localScale.x / 2.0f;
					grip_dBar.transform.localPosition = newPos;
					
					Vector3 newScale = grip_dBar.transform.localScale;
					Color[] cols = cs.colors;
					if(wi.GuiValue < wi_current.GuiValue)
					{
						if(newScale.x < 0.0f)
							newScale.x *= -1.0f;
						
						cols[0] = Color.red;
						gripLabel.TextKey = (-diff).ToString();
						grip_dBar.transform.localScale = newScale;
						grip_dBar.sliderValue = diff / 100.0f;
						
						float offset = fg_d.transform.localScale.x / 2.0f / 2.0f;
						gripLabel.transform.localPosition = new Vector3(grip_dBar.transform.localPosition.x + 30.0f, grip_dBar.transform.localPosition.y + offset , gripLabel.transform.localPosition.z);
						
						grip_dBar.gameObject.SetActive(true);
						gripLabel.gameObject.SetActive(true);
					}
					else if(wi.GuiValue > wi_current.GuiValue)
					{
						if(newScale.x > 0.0f)
							newScale.x *= -1.0f;
						
						cols[0] = Color.green;
						gripLabel.TextKey = diff.ToString();
						grip_dBar.transform.localScale = newScale;
						grip_dBar.sliderValue = diff / 100.0f;
						
						float offset = fg_d.transform.localScale.x / 2.0f / 2.0f;
						gripLabel.transform.localPosition = new Vector3(grip_dBar.transform.localPosition.x + 30.0f, grip_dBar.transform.localPosition.y - offset , gripLabel.transform.localPosition.z);
						
						grip_dBar.gameObject.SetActive(true);
						gripLabel.gameObject.SetActive(true);
					}
					else
					{
						// Here the label text is not cleared, so it keeps its last value while
						// hidden.
						grip_dBar.gameObject.SetActive(false);
						gripLabel.gameObject.SetActive(false);
					}
					
					cs.colors = cols;
				}
			}
		}
	}
	
	/// <summary>
	/// Same comparison for transmissions, shown on the weight bar, delta bar and label.
	/// </summary>
	public void UpdateTransmissionInfo(LorleMex.ProfileV0.Market.Item item)
	{
		if(item != null)
		{
			LorleMex.TransmissionItem ti = (LorleMex.TransmissionItem)item.Data;
			
			if(ti != null)
			{
				int primaryCarIndex = WizardManager.Current.Profile.Garage.PrimaryCar;
				int primaryTransmissionIndex = WizardManager.Current.Profile.Garage.Cars[primaryCarIndex].PrimaryTransmission;
				LorleMex.TransmissionItem ti_current = WizardManager.Current.Profile.Garage.Cars[primaryCarIndex].TransmissionItems[primaryTransmissionIndex];
				
				if(weightBar != null)
				{
					// Example: fitted transmission 50 and candidate 45 give diff 5, weightBar 0.45
					// and a red "-5".
					float diff = Mathf.Abs((float)ti_current.GuiValue - (float)ti.GuiValue);
					
					Transform fg = utiles.findChildByName<Transform>(weightBar,"Foreground");
					Transform fg_d = utiles.findChildByName<Transform>(weight_dBar,"Foreground");
					UISliderColors cs = weight_dBar.gameObject.GetComponent<UISliderColors>();
					
					float sliderValue = (float)ti.GuiValue / 100.0f;
					weightBar.sliderValue = sliderValue;
					
					Vector3 newPos = weight_dBar.transform.localPosition;
					newPos.y = fg.transform.localScale.x / 2.0f;
					weight_dBar.transform.localPosition = newPos;
					
					Vector3 newScale = weight_dBar.transform.localScale;
					Color[] cols = cs.colors;
					if(ti.GuiValue < ti_current.GuiValue)
					{
						if(newScale.x < 0.0f)
							newScale.x *= -1.0f;
						
						cols[0] = Color.red;
						weightLabel.TextKey = (-diff).ToString();
						weight_dBar.transform.localScale = newScale;
						weight_dBar.sliderValue = diff / 100.0f;
				
						float offset = fg_d.transform.localScale.x / 2.0f / 2.0f;
						weightLabel.transform.localPosition = new Vector3(weight_dBar.transform.localPosition.x + 30.0f, weight_dBar.transform.localPosition.y + offset , weightLabel.transform.localPosition.z);
						
						weight_dBar.gameObject.SetActive(true);
						weightLabel.gameObject.SetActive(true);
					}
					else if(ti.GuiValue > ti_current.GuiValue)
					{
						if(newScale.x > 0.0f)
							newScale.x *= -1.0f;
						
						cols[0] = Color.green;
						weightLabel.TextKey = diff.ToString();
						weight_dBar.transform.localScale = newScale;
						weight_dBar.sliderValue = diff / 100.0f;
						
						float offset = fg_d.transform.localScale.x / 2.0f / 2.0f;
						weightLabel.transform.localPosition = new Vector3(weight_dBar.transform.localPosition.x + 30.0f, weight_dBar.transform.localPosition.y - offset , weightLabel.transform.localPosition.z);
						
						weight_dBar.gameObject.SetActive(true);
						weightLabel.gameObject.SetActive(true);
					}
					else
					{
						weightLabel.TextKey = string.Empty;
						weight_dBar.gameObject.SetActive(false);
						weightLabel.gameObject.SetActive(false);
					}
					
					cs.colors = cols;
				}
			}
		}
	}
	
	/// <summary>
	/// Same comparison for exhausts, using the primary car's PrimaryExhaust index and the exhaust
	/// bar set.
	/// </summary>
	public void UpdateExhaustInfo(LorleMex.ProfileV0.Market.Item item)
	{
		if(item != null)
		{
			LorleMex.ExhaustItem ei = (LorleMex.ExhaustItem)item.Data;
			
			if(ei != null)
			{
				int primaryCarIndex = WizardManager.Current.Profile.Garage.PrimaryCar;
				int primaryExhaustIndex = WizardManager.Current.Profile.Garage.Cars[primaryCarIndex].PrimaryExhaust;
				LorleMex.ExhaustItem ei_current = WizardManager.Current.Profile.Garage.Cars[primaryCarIndex].ExhaustItems[primaryExhaustIndex];
				
				if(exhaustBar != null)
				{
					// Example: equal ratings of 30 give diff 0 and take the hiding branch, leaving
					// exhaustBar at 0.3.
					float diff = Mathf.Abs((float)ei_current.GuiValue - (float)ei.GuiValue);
					
					Transform fg = utiles.findChildByName<Transform>(exhaustBar,"Foreground");
					Transform fg_d = utiles.findChildByName<Transform>(exhaust_dBar,"Foreground");
					UISliderColors cs = exhaust_dBar.gameObject.GetComponent<UISliderColors>();
					
					float sliderValue = (float)ei.GuiValue / 100.0f;
					exhaustBar.sliderValue = sliderValue;
					
					Vector3 newPos = exhaust_dBar.transform.localPosition;
					newPos.y = fg.transform.localScale.x / 2.0f;
					exhaust_dBar.transform.localPosition = newPos;
					
					Vector3 newScale = exhaust_dBar.transform.localScale;
					Color[] cols = cs.colors;
					if(ei.GuiValue < ei_current.GuiValue)
					{
						if(newScale.x < 0.0f)
							newScale.x *= -1.0f;
						
						cols[0] = Color.red;
						exhaustLabel.TextKey = (-diff).ToString();
						exhaust_dBar.transform.localScale = newScale;
						exhaust_dBar.sliderValue = diff / 100.0f;
						
						float offset = fg_d.transform.localScale.x / 2.0f / 2.0f;
						exhaustLabel.transform.localPosition = new Vector3(exhaust_dBar.transform.localPosition.x + 30.0f, exhaust_dBar.transform.localPosition.y + offset , exhaustLabel.transform.localPosition.z);
						
						exhaust_dBar.gameObject.SetActive(true);
						exhaustLabel.gameObject.SetActive(true);
					}
					else if(ei.GuiValue > ei_current.GuiValue)
					{
						if(newScale.x > 0.0f)
							newScale.x *= -1.0f;
						
						cols[0] = Color.green;
						exhaustLabel.TextKey = diff.ToString();
						exhaust_dBar.transform.localScale = newScale;
						exhaust_dBar.sliderValue = diff / 100.0f;
						
						float offset = fg_d.transform.localScale.x / 2.0f / 2.0f;
						exhaustLabel.transform.localPosition = new Vector3(exhaust_dBar.transform.localPosition.x + 30.0f, exhaust_dBar.transform.localPosition.y - offset , exhaustLabel.transform.localPosition.z);
						
						exhaust_dBar.gameObject.SetActive(true);
						exhaustLabel.gameObject.SetActive(true);
					}
					else
					{
						exhaustLabel.TextKey = string.Empty;
						exhaust_dBar.gameObject.SetActive(false);
						exhaustLabel.gameObject.SetActive(false);
					}
					
					cs.colors = cols;
				}
			}
		}
	}
	
	/// <summary>
	/// Same comparison for NOS parts, using the primary car's PrimaryNos index and the nos bar set.
	/// </summary>
	public void UpdateNosInfo(LorleMex.ProfileV0.Market.Item item)
	{
		if(item != null)
		{
			LorleMex.NosItem ni = (LorleMex.NosItem)item.Data;
			
			if(ni != null)
			{
				int primaryCarIndex = WizardManager.Current.Profile.Garage.PrimaryCar;
				int primaryNosIndex = WizardManager.Current.Profile.Garage.Cars[primaryCarIndex].PrimaryNos;
				LorleMex.NosItem ni_current = WizardManager.Current.Profile.Garage.Cars[primaryCarIndex].NosItems[primaryNosIndex];
				
				if(nosBar != null)
				{
					float diff = Mathf.Abs((float)ni_current.GuiValue - (float)ni.GuiValue);
					
					Transform fg = utiles.findChildByName<Transform>(nosBar,"Foreground");
					Transform fg_d = utiles.findChildByName<Transform>(nos_dBar,"Foreground");
					UISliderColors cs = nos_dBar.gameObject.GetComponent<UISliderColors>();
					
					float sliderValue = (float)ni.GuiValue / 100.0f;
					nosBar.sliderValue = sliderValue;
					
					Vector3 newPos = nos_dBar.transform.localPosition;
					newPos.y = fg.transform.localScale.x / 2.0f;
					nos_dBar.transform.localPosition = newPos;
					
					Vector3 newScale = nos_dBar.transform.localScale;
					Color[] cols = cs.colors;
					// Example: fitted NOS 80 and candidate 65 give diff 15, nosBar 0.65, nos_dBar
					// 0.15 and a red "-15".
					if(ni.GuiValue < ni_current.GuiValue)
					{
						if(newScale.x < 0.0f)
							newScale.x *= -1.0f;
						
						cols[0] = Color.red;
						nosLabel.TextKey = (-diff).ToString();
						nos_dBar.transform.localScale = newScale;
						nos_dBar.sliderValue = diff / 100.0f;
						
						float offset = fg_d.transform.localScale.x / 2.0f / 2.0f;
						nosLabel.transform.localPosition = new Vector3(nos_dBar.transform.localPosition.x + 30.0f, nos_dBar.transform.localPosition.y + offset , nosLabel.transform.localPosition.z);
						
						nos_dBar.gameObject.SetActive(true);
						nosLabel.gameObject.SetActive(true);
					}
					else if(ni.GuiValue > ni_current.GuiValue)
					{
						if(newScale.x > 0.0f)
							newScale.x *= -1.0f;
						
						cols[0] = Color.green;
						nosLabel.TextKey = diff.ToString();
						nos_dBar.transform.localScale = newScale;
						nos_dBar.sliderValue = diff / 100.0f;
						
						float offset = fg_d.transform.localScale.x / 2.0f / 2.0f;
						nosLabel.transform.localPosition = new Vector3(nos_dBar.transform.localPosition.x + 30.0f, nos_dBar.transform.localPosition.y - offset , nosLabel.transform.localPosition.z);
						
						nos_dBar.gameObject.SetActive(true);
						nosLabel.gameObject.SetActive(true);
					}
					else
					{
						nosLabel.TextKey = string.Empty;
						nos_dBar.gameObject.SetActive(false);
						nosLabel.gameObject.SetActive(false);
					}
					
					cs.colors = cols;
				}
			}
		}
	}
}
