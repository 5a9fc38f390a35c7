// Stand-in of NGUI 2.x UISliderColors (Tasharen's example script): tints the sprite by the slider's value,
// blending along colors.
using UnityEngine;

[RequireComponent(typeof(UISlider))]
public class UISliderColors : MonoBehaviour
{
    public UISprite sprite;
    public Color[] colors = new Color[] { Color.red, Color.yellow, Color.green };

    UISlider mSlider;

    void Start()
    {
        mSlider = GetComponent<UISlider>();
        Update();
    }

    void Update()
    {
        if (sprite == null || mSlider == null || colors.Length == 0) return;

        float val = mSlider.sliderValue;
        val *= (colors.Length - 1);
        int startIndex = Mathf.FloorToInt(val);

        Color c = colors[0];

        if (startIndex >= 0)
        {
            if (startIndex + 1 < colors.Length)
            {
                float factor = (val - startIndex);
                c = Color.Lerp(colors[startIndex], colors[startIndex + 1], factor);
            }
            else if (startIndex < colors.Length)
            {
                c = colors[startIndex];
            }
            else c = colors[colors.Length - 1];
        }

        c.a = sprite.color.a;
        sprite.color = c;
    }
}
