/*
 * A report popup that destroys its whole object when its child named closeButton is clicked;
 * without that child it has no close hook.
 */
using UnityEngine;

public class ReportGui : MonoBehaviour
{
    public UILabel Title;

    void Awake()
    {
        Action closeButton = utiles.findChildByName<Action>(this, "closeButton");
        if (closeButton != null)
            closeButton.OnClicked += onCloseClicked;
    }

    void onCloseClicked(Action self, object data)
    {
        Destroy(gameObject);
    }
}
