/*
 * Shop button holding price and description labels; a click only logs a message, and selection
 * does nothing.
 */
using UnityEngine;

/// <summary>
/// Custom buttons.
/// </summary>

public class ServiceButton : MonoBehaviour
{
    public UILabelDynamic priceLabel;
	public UILabelDynamic descLabel;
	
	void OnClick()
	{ 
        Debug.Log("open service dialog");
	}
	
	void OnSelectItem()
	{
	}
	
	void OnUnSelectItem()
	{
	}
}
