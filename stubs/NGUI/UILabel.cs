// Stand-in for NGUI's UILabel: a widget showing text. It sizes itself to its text, every glyph
// GlyphWidth UI pixels wide and every line LineHeight high (the width is the longest line's).
using UnityEngine;

public class UILabel : UIWidget
{
    public const int GlyphWidth = 10;
    public const int LineHeight = 20;

    [SerializeField] private string _text = "";

    public NGUIText.Alignment alignment = NGUIText.Alignment.Automatic;

    public string text
    {
        get { return _text; }
        set
        {
            _text = value ?? "";
            SetDimensions(TextWidth(), TextHeight());
        }
    }

    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        SetContentSize(TextWidth(), TextHeight());
    }

    private int TextWidth()
    {
        int longest = 0;
        foreach (string line in _text.Split('\n'))
        {
            longest = System.Math.Max(longest, line.Length);
        }
        return longest * GlyphWidth;
    }

    private int TextHeight()
    {
        return _text.Split('\n').Length * LineHeight;
    }
}
