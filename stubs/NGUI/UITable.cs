// Stand-in for NGUI's UITable: lays its active children out in a table, columns to a row (0: all
// in one row), each cell as large as the widgets of the largest child in its column and row plus
// padding on each side, from the top left, in child order.
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
    public delegate void OnReposition();

    public int columns = 0;
    public Vector2 padding = Vector2.zero;
    public OnReposition onReposition;

    public void Reposition()
    {
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (child.gameObject.activeSelf)
            {
                list.Add(child);
            }
        }

        // Each child's widget extent around its own origin, in the table's units.
        Vector2[] mins = new Vector2[list.Count];
        Vector2[] maxs = new Vector2[list.Count];
        int cols = columns > 0 ? columns : System.Math.Max(1, list.Count);
        float[] colWidth = new float[cols];
        float[] rowHeight = new float[(list.Count + cols - 1) / cols];
        for (int i = 0; i < list.Count; i++)
        {
            Transform t = list[i];
            Vector2 min = new Vector2(float.MaxValue, float.MaxValue);
            Vector2 max = new Vector2(float.MinValue, float.MinValue);
            if (Extent(t, ref min, ref max))
            {
                mins[i] = new Vector2(min.x - t.localPosition.x, min.y - t.localPosition.y);
                maxs[i] = new Vector2(max.x - t.localPosition.x, max.y - t.localPosition.y);
            }
            colWidth[i % cols] = Mathf.Max(colWidth[i % cols], maxs[i].x - mins[i].x);
            rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], maxs[i].y - mins[i].y);
        }

        for (int i = 0; i < list.Count; i++)
        {
            float x = 0f;
            for (int c = 0; c < i % cols; c++)
            {
                x += colWidth[c] + padding.x * 2f;
            }
            float y = 0f;
            for (int r = 0; r < i / cols; r++)
            {
                y += rowHeight[r] + padding.y * 2f;
            }
            Transform t = list[i];
            t.localPosition = new Vector3(x + padding.x - mins[i].x, -(y + padding.y + maxs[i].y), t.localPosition.z);
        }
        if (onReposition != null)
        {
            onReposition();
        }
    }

    /// <summary>
    /// Widens min/max (in t's parent's units, rotation left out) by the widgets on t and its active
    /// children; false when there is no widget.
    /// </summary>
    private static bool Extent(Transform t, ref Vector2 min, ref Vector2 max)
    {
        Vector2 inMin = new Vector2(float.MaxValue, float.MaxValue);
        Vector2 inMax = new Vector2(float.MinValue, float.MinValue);
        bool found = false;
        UIWidget w = t.GetComponent<UIWidget>();
        if (w != null)
        {
            inMin = new Vector2(-w.width * 0.5f, -w.height * 0.5f);
            inMax = new Vector2(w.width * 0.5f, w.height * 0.5f);
            found = true;
        }
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            if (child.gameObject.activeSelf && Extent(child, ref inMin, ref inMax))
            {
                found = true;
            }
        }
        if (!found)
        {
            return false;
        }
        Vector3 p = t.localPosition;
        Vector3 s = t.localScale;
        Vector2 a = new Vector2(p.x + inMin.x * s.x, p.y + inMin.y * s.y);
        Vector2 b = new Vector2(p.x + inMax.x * s.x, p.y + inMax.y * s.y);
        min = new Vector2(Mathf.Min(min.x, Mathf.Min(a.x, b.x)), Mathf.Min(min.y, Mathf.Min(a.y, b.y)));
        max = new Vector2(Mathf.Max(max.x, Mathf.Max(a.x, b.x)), Mathf.Max(max.y, Mathf.Max(a.y, b.y)));
        return true;
    }
}
