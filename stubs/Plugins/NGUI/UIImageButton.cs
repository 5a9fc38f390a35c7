// Stand-in of NGUI 2.x UIImageButton (Tasharen), with the game's Reset: the target sprite takes the normal,
// hover or pressed sprite name as the button is hovered and pressed; Reset goes back to the normal one.
using UnityEngine;

public class UIImageButton : MonoBehaviour
{
    public UISprite target;
    public string normalSprite;
    public string hoverSprite;
    public string pressedSprite;

    void Awake()
    {
        if (target == null) target = GetComponentInChildren<UISprite>();
    }

    void OnHover(bool isOver)
    {
        if (enabled && target != null) target.spriteName = isOver ? hoverSprite : normalSprite;
    }

    void OnPress(bool pressed)
    {
        if (enabled && target != null) target.spriteName = pressed ? pressedSprite : normalSprite;
    }

    /// <summary>The game's modified NGUI: back to the normal sprite, as after a release.</summary>
    public void Reset()
    {
        if (target != null) target.spriteName = normalSprite;
    }
}
