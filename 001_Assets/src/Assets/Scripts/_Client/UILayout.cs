using UnityEngine;

public static class UILayout
{
    // the screen shapes the gui is made for: iPad (4:3), iPhone 4 (3:2) and iPhone 5 / wide phones (16:9)
    private static readonly float[] aspects = { 4.0f / 3.0f, 3.0f / 2.0f, 16.0f / 9.0f };

    public static float GetNearestAspect()
    {
        return GetNearestAspect((float)Screen.width / Screen.height);
    }

    /// <summary>
    /// Returns the listed aspect closest to the given one, and a tie keeps the earlier entry. For
    /// example, 1.6 is 0.1 from 3:2, 0.18 from 16:9 and 0.27 from 4:3, so 3:2 is returned.
    /// </summary>
    public static float GetNearestAspect(float aspect)
    {
        // portrait screens are measured the same way as landscape ones
        if (aspect > 0 && aspect < 1)
        {
            aspect = 1.0f / aspect;
        }

        float nearest = aspects[0];
        float distance = Mathf.Abs(aspect - nearest);

        for (int i = 1; i < aspects.Length; i++)
        {
            float d = Mathf.Abs(aspect - aspects[i]);
            if (d < distance)
            {
                distance = d;
                nearest = aspects[i];
            }
        }

        return nearest;
    }

    public static bool IsIphoneAspect()
    {
        float aspect = GetNearestAspect();
        // The exact float compare holds because GetNearestAspect always returns an element of
        // aspects itself.
        return aspect == aspects[1] || aspect == aspects[2];
    }
}
