using UnityEngine;

// The game's input field: keeps its text and limit in the UIInput of its object. What is typed reaches
// eventReceiver (this object when empty) as OnInputChanged with the last character, and Enter as OnSubmit;
// a UILabelDynamic of the object takes it as its TextKey.
public class UIInputDynamic : MonoBehaviour
{
    public GameObject eventReceiver;
    public int maxChars = 0;

    [SerializeField]
    private string textValue = string.Empty;

    private UIInput input;
    private string lastText = string.Empty;

    public string text
    {
        get
        {
            if (input != null)
            {
                return input.text;
            }
            return textValue;
        }
        set
        {
            textValue = (value != null) ? value : string.Empty;
            lastText = textValue;

            if (input != null)
            {
                input.text = textValue;
            }
        }
    }

    void OnEnable()
    {
        set();
    }

    private void set()
    {
        input = gameObject.GetComponent<UIInput>();

        if (input == null)
        {
            input = gameObject.AddComponent<UIInput>();
        }

        if (input.label == null)
        {
            input.label = gameObject.GetComponentInChildren<UILabel>();
        }

        input.maxChars = maxChars;
        input.eventReceiver = getReceiver();
        input.functionName = "OnSubmit";
        input.text = textValue;
        lastText = textValue;
    }

    void Update()
    {
        if (input == null)
        {
            return;
        }

        string current = input.text;
        if (current != lastText)
        {
            textValue = current;
            lastText = current;

            // a name field the screens read from its label (garageNameInput's TextKey) shows what is typed
            UILabelDynamic shown = GetComponent<UILabelDynamic>();
            if (shown != null)
            {
                shown.TextKey = current;
            }

            char c = (current.Length > 0) ? current[current.Length - 1] : '\b';
            getReceiver().SendMessage("OnInputChanged", c, SendMessageOptions.DontRequireReceiver);
        }
    }

    private GameObject getReceiver()
    {
        if (eventReceiver != null)
        {
            return eventReceiver;
        }
        return gameObject;
    }
}
