// Stand-in for NGUI's UI2DSprite: a widget showing a Unity Sprite, filled to fillAmount (0..1).
// MakePixelPerfect sizes it to the sprite's pixel rectangle.
using UnityEngine;

public class UI2DSprite : UIWidget
{
    [SerializeField] private Sprite _sprite2D;
    [SerializeField] private float _fillAmount = 1f;

    public Sprite sprite2D
    {
        get { return _sprite2D; }
        set { _sprite2D = value; }
    }

    public float fillAmount
    {
        get { return _fillAmount; }
        set { _fillAmount = Mathf.Clamp01(value); }
    }

    public override void MakePixelPerfect()
    {
        if (_sprite2D == null)
        {
            return;
        }
        base.MakePixelPerfect();
        SetContentSize(Mathf.RoundToInt(_sprite2D.rect.width), Mathf.RoundToInt(_sprite2D.rect.height));
    }
}
