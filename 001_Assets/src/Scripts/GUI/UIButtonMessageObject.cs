using System;
using UnityEngine;

/// <summary>
/// Send a notification to a script attached to the remote object the moment the object-related event occurs.
/// </summary>
public class UIButtonMessageObject : MonoBehaviour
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
    /// Sometimes the GameObject target above can not be found, so use this instead
    /// </summary>
    public String targetName;
    /// <summary>
    /// Name of the function on the receiving object that will be called when the event gets triggered.
    /// </summary>
    public string functionName;
    /// <summary>
    /// Object passed to the receiving function. When it is not set, parameterString is passed instead.
    /// </summary>
    public GameObject parameter;
    public string parameterString;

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
        {
            return;
        }

        if (target == null)
        {
            if(targetName.Length>0)
            {
                target = GameObject.Find(targetName);
            }
            else
            {
                target = gameObject;
            }
        }

		if(includeChildren)
		{
			Transform[] children = target.GetComponentsInChildren<Transform>();
			foreach (Transform child in children) {
                if (parameter != null)
                {
                    child.gameObject.SendMessage(functionName, parameter,
                        SendMessageOptions.DontRequireReceiver);
                }
                else
                {
                    child.gameObject.SendMessage(functionName, parameterString,
                        SendMessageOptions.DontRequireReceiver);
                }
			}
		}
		else
		{
            if (parameter != null)
            {
                target.gameObject.SendMessage(functionName, parameter,
                    SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                target.gameObject.SendMessage(functionName, parameterString,
                    SendMessageOptions.DontRequireReceiver);
            }
        }
	}
}
