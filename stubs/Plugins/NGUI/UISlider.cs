// Stand-in of NGUI 2.x UISlider (Tasharen): keeps sliderValue (0..1); a change scales the foreground to the
// value of its full size and sends functionName with the value to eventReceiver.
using UnityEngine;

public class UISlider : MonoBehaviour
{
    public enum Direction
    {
        Horizontal,
        Vertical,
    }

    public Transform foreground;
    public Direction direction = Direction.Horizontal;
    public GameObject eventReceiver;
    public string functionName = "OnSliderChange";

    /// <summary>The foreground's scale at full value; taken from the foreground when left zero.</summary>
    public Vector2 fullSize = Vector2.zero;

    [SerializeField] float rawValue = 1f;

    public float sliderValue
    {
        get { return rawValue; }
        set { Set(value, false); }
    }

    void Start()
    {
        Set(rawValue, true);
    }

    void Set(float input, bool force)
    {
        float val = Mathf.Clamp01(input);
        bool changed = rawValue != val;
        rawValue = val;

        if (!changed && !force) return;

        if (foreground != null)
        {
            if (fullSize == Vector2.zero) fullSize = foreground.localScale;
            Vector3 scale = foreground.localScale;
            if (direction == Direction.Horizontal)
            {
                scale.x = fullSize.x * val;
                scale.y = fullSize.y;
            }
            else
            {
                scale.x = fullSize.x;
                scale.y = fullSize.y * val;
            }
            foreground.localScale = scale;
        }

        if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
            eventReceiver.SendMessage(functionName, val, SendMessageOptions.DontRequireReceiver);
    }
}
