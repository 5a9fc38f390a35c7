/*
 * Marks a part of an OK/Cancel dialog. When an OK or Cancel element is pressed and txt is not
 * empty, txt is sent to Sender through SendMessage as a method name.
 */
using UnityEngine;

public class ok_cancel_message_element : MonoBehaviour {
    public enum ElementType
    {
            Message,
            OkButton,
            CancelButton
    }

    public ElementType type = ElementType.Message;
    private GameObject sender;

    [HideInInspector]
    public string txt = string.Empty;

    public GameObject Sender
    {
        get{return sender;}
        set{sender = value;}
    }

    void OnPress (bool isPressed)
    {
        if(isPressed && txt != string.Empty)
        {
            if(type == ElementType.OkButton || type == ElementType.CancelButton)
            {
                if(sender != null)
                {
                    sender.SendMessage(txt);
                }
            }
        }
    }
}
