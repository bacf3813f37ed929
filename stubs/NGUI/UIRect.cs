// Stand-in for NGUI's UIRect: the common base of widgets and panels. Its alpha multiplies down the
// hierarchy: finalAlpha is the own alpha times the finalAlpha of the nearest UIRect above it, as a
// widget inside a faded panel or container widget is drawn faded.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public abstract float alpha { get; set; }

    /// <summary>The nearest UIRect on an ancestor object, or null at the top.</summary>
    public UIRect parent
    {
        get
        {
            for (Transform t = transform.parent; t != null; t = t.parent)
            {
                UIRect r = t.GetComponent<UIRect>();
                if (r != null)
                {
                    return r;
                }
            }
            return null;
        }
    }

    public float finalAlpha
    {
        get
        {
            UIRect p = parent;
            return p != null ? alpha * p.finalAlpha : alpha;
        }
    }
}
