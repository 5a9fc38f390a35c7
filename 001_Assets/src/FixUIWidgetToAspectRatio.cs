using UnityEngine;

public class FixUIWidgetToAspectRatio : MonoBehaviour 
{
	public enum FixType
	{
		None, Width, Height
	}
	
	public FixType type;
	private UIWidget ui;
	
	// Use this for initialization
	void Start ()
	{
		ui = this.GetComponent<UIWidget>();
		
		if(ui == null)
		{
			this.enabled = false;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(type == FixType.Width)
		{
			ui.ChangeWidthToAspectRatio();
		}
		else if(type == FixType.Height)
		{
			ui.ChangeHeightToAspectRatio();
		}
	}
}
