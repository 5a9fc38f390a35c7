// Part of the NGUI 2.x stand-in (Tasharen's NGUIMath, inside the replacement only): the bounds of the widgets
// under a transform, from each widget's pivot, relative size and transform.
using UnityEngine;

internal static class NGUIMath
{
    /// <summary>Bounds of the active widgets under root, in world space; zero size at root when there are none.</summary>
    internal static Bounds CalculateAbsoluteWidgetBounds(Transform root)
    {
        return Calculate(root, null);
    }

    /// <summary>Bounds of the active widgets under root, in root's local space.</summary>
    internal static Bounds CalculateRelativeWidgetBounds(Transform root)
    {
        return Calculate(root, root);
    }

    static Bounds Calculate(Transform root, Transform space)
    {
        UIWidget[] widgets = root.GetComponentsInChildren<UIWidget>();
        bool any = false;
        Bounds b = new Bounds(space == null ? root.position : Vector3.zero, Vector3.zero);
        foreach (UIWidget w in widgets)
        {
            if (!w.enabled) continue;
            Vector2 size = w.relativeSize;
            Vector2 offset = w.pivotOffset;
            float x0 = offset.x * size.x, x1 = (offset.x + 1f) * size.x;
            float y0 = (offset.y - 1f) * size.y, y1 = offset.y * size.y;
            Transform t = w.cachedTransform;
            Vector3[] corners =
            {
                t.TransformPoint(new Vector3(x0, y0, 0f)),
                t.TransformPoint(new Vector3(x0, y1, 0f)),
                t.TransformPoint(new Vector3(x1, y0, 0f)),
                t.TransformPoint(new Vector3(x1, y1, 0f)),
            };
            foreach (Vector3 world in corners)
            {
                Vector3 p = space == null ? world : space.InverseTransformPoint(world);
                if (!any)
                {
                    b = new Bounds(p, Vector3.zero);
                    any = true;
                }
                else b.Encapsulate(p);
            }
        }
        return b;
    }
}
