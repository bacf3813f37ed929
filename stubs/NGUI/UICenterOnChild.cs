// Stand-in for NGUI's UICenterOnChild: sits on the content of a scroll view's panel and moves that
// content so a chosen child lands at the centre of the panel's shown area, then raises onCenter
// with the child's object. Recenter picks the child closest to the centre (after a drag).
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
    public delegate void OnCenterCallback(GameObject centeredObject);

    public OnCenterCallback onCenter;

    public void CenterOn(Transform target)
    {
        Vector3 offset = ViewCenter() - target.position;
        transform.position += new Vector3(offset.x, offset.y, 0f);
        if (onCenter != null)
        {
            onCenter(target.gameObject);
        }
    }

    /// <summary>Centres on the active child nearest the centre of the view.</summary>
    public void Recenter()
    {
        Vector3 center = ViewCenter();
        Transform closest = null;
        float best = float.MaxValue;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            float d = Vector2.Distance(child.position, center);
            if (child.gameObject.activeSelf && d < best)
            {
                best = d;
                closest = child;
            }
        }
        if (closest != null)
        {
            CenterOn(closest);
        }
    }

    /// <summary>World centre of the shown area of the nearest panel above this object.</summary>
    private Vector3 ViewCenter()
    {
        for (Transform t = transform.parent; t != null; t = t.parent)
        {
            UIPanel panel = t.GetComponent<UIPanel>();
            if (panel != null)
            {
                return t.TransformPoint(new Vector3(panel.baseClipRegion.x, panel.baseClipRegion.y, 0f));
            }
        }
        return transform.parent != null ? transform.parent.position : Vector3.zero;
    }
}
