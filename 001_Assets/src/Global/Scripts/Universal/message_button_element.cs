/*
 * Marks one part of a message box, such as its text, a button or an input field. Pressing a
 * Button1 or Button2 element with a non-empty command sends that command to sender through
 * SendMessage. An InputField element sends the command with its stored text.
 */
using UnityEngine;

public class message_button_element : MonoBehaviour {
    public enum ElementType
    {
        Message,
        Button1,
        Button2,
        Extra,
        Icon,
        InputField,
        Guy,
        /// <summary>
        /// Text has the same value as Message (0), so a check for either one matches both.
        /// </summary>
        Text = Message
    }

    public ElementType type = ElementType.Message;

    public string command = string.Empty;

    private  string    text;

    [HideInInspector]
    public  GameObject    sender;

    [HideInInspector]
    public string Text
    {
        get{return text;}
        set
        {
            text = value;
            // Only the first UILabelDynamic in the children gets the key. With none, the text is
            // only stored.
            UILabelDynamic uil = this.gameObject.GetComponentInChildren<UILabelDynamic>();
            if(uil != null)
                uil.TextKey = this.text;
        }
    }

    void OnPress (bool isPressed)
    {
        if(isPressed)
        {
            if(command != string.Empty && (type == ElementType.Button1 || type == ElementType.Button2))
            {
                if(sender != null)
                {
                    sender.SendMessage(command);
                }
            }
            else
                if(command != string.Empty && type == ElementType.InputField)
                {
                    if(sender != null)
                    {
                        // Unlike the buttons, this passes the stored text as the argument.
                        sender.SendMessage(command, text);
                    }
                }
        }
    }
}
