using System;
using UnityEngine;

public class ButtonMessageParam : MonoBehaviour
{
	
	/// <summary>
	/// Trigger type.
	/// </summary>

	public enum Trigger
	{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
		OnHold,
	}

	/// <summary>
	/// Object that will receive the event calls. If none is specified, it will be this game object.
	/// </summary>

	public GameObject target;

	/// <summary>
	/// Name of the function on the receiving object that will be called when the event gets triggered.
	/// </summary>

	public string functionName;
	
	public bool parameter;

	/// <summary>
	/// Trigger condition. When set to OnClick, the function will be called when the button gets clicked with the mouse.
	/// </summary>

	public Trigger trigger = Trigger.OnClick;
	
	public bool includeChildren = false;
	
	private bool isHolded = false;
	
	void OnHover (bool isOver)
	{
		if (isOver && trigger == Trigger.OnMouseOver ||
		    !isOver && trigger == Trigger.OnMouseOut)
			Send();
	}
	
	void OnPress (bool isPressed)
	{
		isHolded = isPressed;
		if (isPressed && trigger == Trigger.OnPress ||
		    !isPressed && trigger == Trigger.OnRelease)
			Send();
	}
	
	void OnClick ()
	{
		if(trigger == Trigger.OnClick)
		{
			Send();
		}
	}
	
	void Update()
	{
		if(isHolded && trigger == Trigger.OnHold)
		{
			Send();	
		}
	}
	
	void Send ()
	{
		if (!enabled || !gameObject.activeInHierarchy || string.IsNullOrEmpty(functionName))
			return;

		if (target == null)
			target = gameObject;
		if(includeChildren)
			{
				Transform[] children = target.GetComponentsInChildren<Transform>();
				foreach (Transform child in children) {
					child.gameObject.SendMessage(functionName, parameter, SendMessageOptions.DontRequireReceiver);
				}
					
			}
			else
				target.SendMessage(functionName, parameter, SendMessageOptions.DontRequireReceiver);
	}
}
