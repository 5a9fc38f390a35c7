/*
 * Counts a delivery time down once per second and shows what is left on the child label
 * "deliveryTime". When the time runs out it deactivates its object. The two button handlers are
 * attached while the object is enabled and detached when it is disabled, so deactivating on expiry
 * also unhooks them and clears the label.
 */
using UnityEngine;

public class DeliveryMessage : MonoBehaviour {
	public System.TimeSpan time;
	private System.TimeSpan second = new System.TimeSpan(0,0,0,1,0);
	private UILabelDynamic timerLabel;
	
	[HideInInspector]
	public Action.OnClickedHandler button1Handler;
	public Action.OnClickedHandler button2Handler;
	
	public UILabelDynamic imageLabel;
	public Action button1,button2;
	
	public float elapsed = 0.0f;
	
	// Use this for initialization
	
	void OnEnable()
	{
		if(timerLabel != null)
		{
			timerLabel.TextKey = string.Empty;
		}
		
		// A handler must be assigned before the object is enabled, or it is not attached until the
		// next enable.
		if(button1 != null && button1Handler != null)
		{
			button1.OnClicked += button1Handler;
		}
		
		if(button2 != null && button2Handler != null)
		{
			button2.OnClicked += button2Handler;
		}
	}
	
	void OnDisable()
	{
		if(button1 != null && button1Handler != null)
		{
			button1.OnClicked -= button1Handler;
		}
		
		if(button2 != null && button2Handler != null)
		{
			button2.OnClicked -= button2Handler;
		}
		
		if(timerLabel != null)
			timerLabel.TextKey = string.Empty;
	}
	
	void Awake()
	{
		timerLabel = utiles.findChildByName<UILabelDynamic>(this.gameObject, "deliveryTime");
		
		if(timerLabel != null)
		{
			timerLabel.TextKey = string.Empty;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// 여기서 텍스트를 업데이트 시켜 준다.
		elapsed += Time.deltaTime;
		
		if(elapsed >= 1.0f)
		{
			// Time beyond one full second is dropped rather than carried into the next tick.
			elapsed = 0.0f;
			time = time.Subtract(second);
		}
		else
		{
			return;
		}
		
		time.Subtract(second);
		if(time.TotalSeconds <= 0.0)
		{
			this.gameObject.SetActive(false);
		}
		else
		{
			if(timerLabel != null)
			{
				string str = string.Empty;
				
				// Zero parts are left out, so 1 day, 0 hours, 5 minutes and 3 seconds shows as "1d
				// 5m 3s ", with a trailing space.
				if(time.Days > 0)
					str += time.Days.ToString() + "d ";
				
				if(time.Hours > 0)
					str += time.Hours.ToString() + "h ";
				
				if(time.Minutes > 0)
					str += time.Minutes.ToString() + "m ";
				
				if(time.Seconds > 0)
					str += time.Seconds.ToString() + "s ";
			
				timerLabel.TextKey = str;
			}
		}
	}
}
