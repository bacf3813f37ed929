// Stand-in for NGUI's NGUIMath: world-space bounds of the widgets under a transform.
using UnityEngine;

public static class NGUIMath
{
    /// <summary>
    /// The world bounds holding the corners of every widget on the active objects from t down,
    /// an empty box at t's position when there is none.
    /// </summary>
    public static Bounds CalculateAbsoluteWidgetBounds(Transform t)
    {
        Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
        Vector3 max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
        if (!Gather(t, ref min, ref max))
        {
            return new Bounds(t.position, Vector3.zero);
        }
        return new Bounds((min + max) / 2f, max - min);
    }

    private static bool Gather(Transform t, ref Vector3 min, ref Vector3 max)
    {
        if (!t.gameObject.activeSelf)
        {
            return false;
        }
        bool found = false;
        UIWidget w = t.GetComponent<UIWidget>();
        if (w != null)
        {
            float hw = w.width * 0.5f;
            float hh = w.height * 0.5f;
            Vector3[] corners =
            {
                new Vector3(-hw, -hh, 0f), new Vector3(-hw, hh, 0f),
                new Vector3(hw, hh, 0f), new Vector3(hw, -hh, 0f),
            };
            foreach (Vector3 c in corners)
            {
                Vector3 p = t.TransformPoint(c);
                min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
                max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
            }
            found = true;
        }
        for (int i = 0; i < t.childCount; i++)
        {
            found |= Gather(t.GetChild(i), ref min, ref max);
        }
        return found;
    }
}
