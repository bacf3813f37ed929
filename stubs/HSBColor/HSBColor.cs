// Stand-in for the HSBColor struct: a colour as hue, saturation, brightness and alpha, each 0..1,
// converted from and to RGB Color.
using System;
using UnityEngine;

/// <summary>
/// FromColor and ToColor convert through the six-sector colour wheel. ToColor clamps saturation and
/// brightness to 0..1 and wraps hue, so a hue of 1.25 reads as 0.25.
/// </summary>
public struct HSBColor
{
    public float h;
    public float s;
    public float b;
    public float a;

    public HSBColor(float h, float s, float b, float a)
    {
        this.h = h;
        this.s = s;
        this.b = b;
        this.a = a;
    }

    public static HSBColor FromColor(Color color)
    {
        float max = Math.Max(color.r, Math.Max(color.g, color.b));
        float min = Math.Min(color.r, Math.Min(color.g, color.b));
        float delta = max - min;
        float hue = 0f;
        if (delta > 0f)
        {
            if (max == color.r) hue = (color.g - color.b) / delta;
            else if (max == color.g) hue = 2f + (color.b - color.r) / delta;
            else hue = 4f + (color.r - color.g) / delta;
            hue /= 6f;
            if (hue < 0f) hue += 1f;
        }
        return new HSBColor(hue, max > 0f ? delta / max : 0f, max, color.a);
    }

    public Color ToColor()
    {
        float value = Math.Max(0f, Math.Min(1f, b));
        float saturation = Math.Max(0f, Math.Min(1f, s));
        if (saturation <= 0f) return new Color(value, value, value, a);
        float sector = (h - (float)Math.Floor(h)) * 6f;
        int i = (int)Math.Floor(sector) % 6;
        float f = sector - (float)Math.Floor(sector);
        float p = value * (1f - saturation);
        float q = value * (1f - saturation * f);
        float t = value * (1f - saturation * (1f - f));
        switch (i)
        {
            case 0: return new Color(value, t, p, a);
            case 1: return new Color(q, value, p, a);
            case 2: return new Color(p, value, t, a);
            case 3: return new Color(p, q, value, a);
            case 4: return new Color(t, p, value, a);
            default: return new Color(value, p, q, a);
        }
    }
}
