// Stand-in for NGUI's UIGrid: lays its active children out in cells of cellWidth by cellHeight,
// from the top left, along rows (Horizontal) or columns (Vertical), maxPerLine to a line (0: one
// line), in the order onCustomSort gives when set, else in child order.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement
    {
        Horizontal,
        Vertical,
    }

    public delegate void OnReposition();

    public Arrangement arrangement = Arrangement.Horizontal;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public int maxPerLine = 0;

    public System.Comparison<Transform> onCustomSort;
    public OnReposition onReposition;

    public void Reposition()
    {
        Layout(GetChildList(), true);
    }

    /// <summary>Makes trans a child of the grid and lays the grid out again (sorted when sort).</summary>
    public void AddChild(Transform trans, bool sort = true)
    {
        trans.parent = transform;
        Layout(GetChildList(), sort);
    }

    /// <summary>
    /// Takes t out of the layout and lays the others out without it; t stays a child until the
    /// caller moves it. False when t was not one of the laid-out children.
    /// </summary>
    public bool RemoveChild(Transform t)
    {
        List<Transform> list = GetChildList();
        if (!list.Remove(t))
        {
            return false;
        }
        Layout(list, true);
        return true;
    }

    private List<Transform> GetChildList()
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
        return list;
    }

    private void Layout(List<Transform> list, bool sort)
    {
        if (sort && onCustomSort != null)
        {
            // A stable sort, so children the comparison ties keep their order.
            list = list.OrderBy(t => t, Comparer<Transform>.Create(onCustomSort)).ToList();
        }
        for (int i = 0; i < list.Count; i++)
        {
            int along = maxPerLine > 0 ? i % maxPerLine : i;
            int across = maxPerLine > 0 ? i / maxPerLine : 0;
            int x = arrangement == Arrangement.Horizontal ? along : across;
            int y = arrangement == Arrangement.Horizontal ? across : along;
            Transform t = list[i];
            t.localPosition = new Vector3(x * cellWidth, -y * cellHeight, t.localPosition.z);
        }
        if (onReposition != null)
        {
            onReposition();
        }
    }
}
