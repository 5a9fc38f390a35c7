/*
 * Spins target about the up axis while enabled and disables itself once target is gone. Selection
 * messages enable or disable the spin and set the alpha of the sprites under target, or this
 * object, to 1 or 0.2. OnSelect unselects the grid's previous item before forcing this one as
 * selected.
 */
using UnityEngine;

public class RotateOnSelect : MonoBehaviour
{
    public GameObject target;
    public float speed;
    Vector3 temp;
    public UIGridSelected grid;
    public bool changeAlpa = true;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (!target)
        {
            this.enabled = false;
            return;
        }
        // Rotate takes degrees, so speed is degrees per second: speed 90 gives a quarter turn each
        // second.
        target.transform.Rotate(Vector3.up, speed * Time.deltaTime);
    }

    void OnSelectItem()
    {
        this.enabled = true;

        if(changeAlpa){
            GameObject goChange = (target)?target:this.gameObject;
            // GetComponentsInChildren skips inactive children, so their sprites keep their old
            // alpha.
            UISprite[] UISprites = goChange.GetComponentsInChildren<UISprite>();
            foreach(UISprite image in UISprites){
                Color newColor = new Color(image.color.r,image.color.g,image.color.b, 1f);
                image.color = newColor;
            }
        }
    }
    void OnUnSelectItem()
    {
        this.enabled = false;

        if(changeAlpa){
            GameObject goChange = (target)?target:this.gameObject;
            UISprite[] UISprites = goChange.GetComponentsInChildren<UISprite>();
            foreach(UISprite image in UISprites){
                Color newColor = new Color(image.color.r,image.color.g,image.color.b, 0.2f);
                image.color = newColor;
            }
        }
    }

    void OnSelect()
    {
        if (grid)
        {
            // The previous item is told to unselect first; reselecting the current item sends
            // nothing.
            if (grid.Selected != null && grid.Selected != this.gameObject)
                grid.Selected.SendMessage("OnUnSelectItem");

            grid.ForceSelected(this.gameObject);
        }
    }
}
