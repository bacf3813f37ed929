// Stand-in for NGUI's UIWidget: a rectangle of the UI (centred on its object) with colour, alpha,
// draw depth and size in UI pixels. A BoxCollider2D on the same object follows its size, and
// onChange is raised on the widget's next update after its dimensions changed or it was made
// pixel-perfect (Panel_Recovery_Fauna sets what its handler reads after MakePixelPerfect).
using UnityEngine;

public class UIWidget : UIRect
{
    public delegate void OnDimensionsChanged();

    /// <summary>Raised on the update after the width or height changes, and after MakePixelPerfect.</summary>
    public OnDimensionsChanged onChange;

    private bool _changed;

    [SerializeField] private Color _color = Color.white;
    [SerializeField] private int _depth = 0;
    [SerializeField] private int _width = 100;
    [SerializeField] private int _height = 100;

    private UIPanel _panel;

    public Color color
    {
        get { return _color; }
        set { _color = value; }
    }

    public override float alpha
    {
        get { return _color.a; }
        set { _color.a = value; }
    }

    public int depth
    {
        get { return _depth; }
        set { _depth = value; }
    }

    public int width
    {
        get { return _width; }
        set { SetDimensions(value, _height); }
    }

    public int height
    {
        get { return _height; }
        set { SetDimensions(_width, value); }
    }

    /// <summary>The panel that draws this widget: the nearest UIPanel above it, found once and
    /// again after ParentHasChanged.</summary>
    public UIPanel panel
    {
        get
        {
            if (_panel == null)
            {
                _panel = FindPanel();
            }
            return _panel;
        }
    }

    public void SetDimensions(int w, int h)
    {
        if (w == _width && h == _height)
        {
            return;
        }
        _width = w;
        _height = h;
        DimensionsChanged();
    }

    /// <summary>Snaps the widget onto whole UI pixels; sprites, textures and labels also take
    /// their content's size.</summary>
    public virtual void MakePixelPerfect()
    {
        Vector3 p = transform.localPosition;
        transform.localPosition = new Vector3((float)System.Math.Round(p.x), (float)System.Math.Round(p.y), p.z);
    }

    /// <summary>Re-reads the panel after the widget was moved under another parent.</summary>
    public void ParentHasChanged()
    {
        _panel = FindPanel();
    }

    /// <summary>Sets the size from content (for MakePixelPerfect and labels) and reports it.</summary>
    protected void SetContentSize(int w, int h)
    {
        _width = w;
        _height = h;
        DimensionsChanged();
    }

    private void DimensionsChanged()
    {
        BoxCollider2D box = GetComponent<BoxCollider2D>();
        if (box != null)
        {
            box.size = new Vector2(_width, _height);
        }
        _changed = true;
    }

    private void Update()
    {
        if (_changed && onChange != null)
        {
            onChange();
        }
        _changed = false;
    }

    private UIPanel FindPanel()
    {
        for (Transform t = transform; t != null; t = t.parent)
        {
            UIPanel p = t.GetComponent<UIPanel>();
            if (p != null)
            {
                return p;
            }
        }
        return null;
    }
}
