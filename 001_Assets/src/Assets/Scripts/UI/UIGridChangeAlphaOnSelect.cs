/*
 * Sets the alpha of every sprite and label under target, or under this object when target is
 * unset, to selectedAlpha or unselectedAlpha on the grid's OnSelectItem and OnUnSelectItem
 * messages. Red, green and blue are kept; only alpha changes.
 */
using UnityEngine;

public class UIGridChangeAlphaOnSelect : MonoBehaviour
{
    public GameObject target;
    public float selectedAlpha;
    public float unselectedAlpha;

    // Use this for initialization
    void Start()
    {

    }

    void OnSelectItem()
    {
        this.enabled = true;

        GameObject goChange = (target) ? target : this.gameObject;
        // Inactive children are not returned here, so they keep their old alpha until the next
        // message after they become active.
        UISprite[] UISprites = goChange.GetComponentsInChildren<UISprite>();
        foreach (UISprite image in UISprites)
        {
            Color newColor = new Color(image.color.r, image.color.g, image.color.b, selectedAlpha);
            image.color = newColor;
        }

        UILabel[] UILabels = goChange.GetComponentsInChildren<UILabel>();
        foreach (UILabel label in UILabels)
        {
            Color newColor = new Color(label.color.r, label.color.g, label.color.b, selectedAlpha);
            label.color = newColor;
        }
    }
    void OnUnSelectItem()
    {
        this.enabled = false;

        GameObject goChange = (target) ? target : this.gameObject;
        UISprite[] UISprites = goChange.GetComponentsInChildren<UISprite>();
        foreach (UISprite image in UISprites)
        {
            Color newColor = new Color(image.color.r, image.color.g, image.color.b, unselectedAlpha);
            image.color = newColor;
        }

        UILabel[] UILabels = goChange.GetComponentsInChildren<UILabel>();
        foreach (UILabel label in UILabels)
        {
            Color newColor = new Color(label.color.r, label.color.g, label.color.b, unselectedAlpha);
            label.color = newColor;
        }
    }
}
