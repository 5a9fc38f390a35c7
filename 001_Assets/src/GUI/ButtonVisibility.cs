/*
 * Deactivates every direct child on Start and reactivates them all when this object receives
 * OnMouseDown.
 */
using UnityEngine;

public class ButtonVisibility : MonoBehaviour
{
	public bool shouldHide ;
	void Start()
	{
		hideButton(true);
	}
	void OnPress(bool isPressed)
	{
	}
	
	void OnHover(bool isOver)
	{
	}
	
	void OnMouseDown() {
		hideButton (false);
	}
	
	/// <summary>
	/// true hides the children and false shows them; only direct children are touched.
	/// </summary>
	private void hideButton(bool flag) {
		if(flag)
		{
			foreach( Transform child in transform )
			{
			  child.gameObject.SetActive(false);
			}
		}
		else
		{
			foreach( Transform child in transform )
			{
			  child.gameObject.SetActive(true);
			}
		}
	}
}
