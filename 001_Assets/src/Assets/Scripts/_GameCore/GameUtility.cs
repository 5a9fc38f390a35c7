using UnityEngine;

// Shows and hides parts of the race screen.
public static class GameUtility
{
    public static void Show(GameObject obj)
    {
        if (obj != null)
        {
            obj.SetActive(true);
        }
    }

    public static void Hide(GameObject obj)
    {
        if (obj != null)
        {
            obj.SetActive(false);
        }
    }
}
