using UnityEngine;

// One button of a group (the radio buttons under radioButtonRoot, or under this button's parent): a click
// activates it and deactivates the others. The button's object gets the Activate / DeActivate messages, and
// so does target when it is another object.
public class UIRadioButton : MonoBehaviour
{
    public Transform radioButtonRoot;
    public GameObject target;

    private bool active = false;

    public bool isActive
    {
        get
        {
            return active;
        }
    }

    void OnClick()
    {
        if (!enabled || active)
        {
            return;
        }

        // reaches Activate below and the scripts of the button that take part (item infos, tabs ...)
        gameObject.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
    }

    public void Activate()
    {
        active = true;

        Transform root = getRoot();
        if (root != null)
        {
            UIRadioButton[] group = root.GetComponentsInChildren<UIRadioButton>(true);
            for (int i = 0; i < group.Length; i++)
            {
                UIRadioButton other = group[i];
                if (other == this || !other.active || other.getRoot() != root)
                {
                    continue;
                }

                if (other.gameObject.activeInHierarchy)
                {
                    other.gameObject.SendMessage("DeActivate", SendMessageOptions.DontRequireReceiver);
                }
                else
                {
                    other.DeActivate();
                }
            }
        }

        if (target != null && target != gameObject)
        {
            target.SendMessage("Activate", SendMessageOptions.DontRequireReceiver);
        }
    }

    public void DeActivate()
    {
        active = false;

        if (target != null && target != gameObject)
        {
            target.SendMessage("DeActivate", SendMessageOptions.DontRequireReceiver);
        }
    }

    private Transform getRoot()
    {
        if (radioButtonRoot != null)
        {
            return radioButtonRoot;
        }
        return transform.parent;
    }
}
