// Stand-in of NGUI 2.x UIInput (Tasharen), with the game's OnSelected event: keeps its text (shown on its label);
// while selected, typed text (the OnInput message) is added, backspace removes a character and Enter sends
// functionName with the text to eventReceiver (this object when none).
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public delegate void SelectedHandler();

    public UILabel label;
    public int maxChars = 0;
    public GameObject eventReceiver;
    public string functionName = "OnSubmit";

    /// <summary>The game's modified NGUI: raised when the input becomes selected.</summary>
    public event SelectedHandler OnSelected;

    [SerializeField] string mText = "";

    bool mSelected = false;

    public string text
    {
        get { return mText; }
        set
        {
            mText = value ?? "";
            if (label != null) label.text = mText;
        }
    }

    public bool selected
    {
        get { return mSelected; }
        set
        {
            if (mSelected == value) return;
            mSelected = value;
            if (value && OnSelected != null) OnSelected();
        }
    }

    void OnSelect(bool isSelected)
    {
        selected = isSelected;
    }

    void OnInput(string input)
    {
        if (!mSelected || !enabled || string.IsNullOrEmpty(input)) return;
        string s = mText;
        foreach (char c in input)
        {
            if (c == '\b')
            {
                if (s.Length > 0) s = s.Substring(0, s.Length - 1);
            }
            else if (c == '\r' || c == '\n')
            {
                text = s;
                GameObject receiver = eventReceiver != null ? eventReceiver : gameObject;
                receiver.SendMessage(functionName, mText, SendMessageOptions.DontRequireReceiver);
                return;
            }
            else if (c >= ' ' && (maxChars <= 0 || s.Length < maxChars))
            {
                s += c;
            }
        }
        text = s;
    }
}
