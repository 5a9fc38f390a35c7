/*
 * Shows a remaining wait time on the child label "waitTime". The time is lowered by one second at
 * start and again each time a full second has accumulated. The object destroys itself once the
 * time reaches zero or below.
 */
using UnityEngine;

public class DeliveryVideoMessage : MonoBehaviour
{
	public System.TimeSpan time;
	private System.TimeSpan second = new System.TimeSpan(0,0,0,1,0);
    private float elapsed = 0.0f;

	private UILabelDynamic timerLabel;
	// Use this for initialization
	void Start ()
	{
		timerLabel = utiles.findChildByName<UILabelDynamic>(this.gameObject, "waitTime");
		
		// 일단 시간을 줄여준다.
		time = time.Subtract(second);

		// Leading zero units are dropped, so 0 hours, 2 minutes and 5 seconds shows as "2M 5S".
		if(time.Hours > 0)
		{
			timerLabel.TextKey = time.Hours.ToString() + "H " + time.Minutes.ToString() + "M " + time.Seconds.ToString() + "S";
		}
		else if(time.Minutes > 0)
		{
			timerLabel.TextKey = time.Minutes.ToString() + "M " + time.Seconds.ToString() + "S";
		}
		else
		{
			timerLabel.TextKey = time.Seconds.ToString() + "S";
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// 여기서 텍스트를 업데이트 시켜 준다.
		elapsed += Time.deltaTime;
		
		// The label is rewritten only on frames where a full second has accumulated; all other
		// frames return early.
		if(elapsed >= 1.0f)
		{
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
			// 삭제~
			GameObject.DestroyImmediate(this.gameObject, true);
		}
		else
		{
			if(timerLabel != null)
			{
				if(time.Hours > 0)
				{
					timerLabel.TextKey = time.Hours.ToString() + "H " + time.Minutes.ToString() + "M " + time.Seconds.ToString() + "S";
				}
				else if(time.Minutes > 0)
				{
					timerLabel.TextKey = time.Minutes.ToString() + "M " + time.Seconds.ToString() + "S";
				}
				else
				{
					timerLabel.TextKey = time.Seconds.ToString() + "S";
				}
			}
		}
	}
}
