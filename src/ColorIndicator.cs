using UnityEngine;

public class ColorIndicator : MonoBehaviour
{
    //reacts to a hue or sat/lum change and updates color
    //display both the current hue and sat / lum
    private HSBColor _color;
    [SerializeField]
    private UITexture texture;

    public void SetColorIndicator()
    {
        // The indicator is seeded from the texture's current colour. Siblings are then told about
        // it so their drag points match.
        _color = HSBColor.FromColor(texture.color);
        transform.parent.BroadcastMessage("SetColor", _color);
    }

    /// <summary>
    /// Every hue or saturation/brightness change is pushed straight to the player creation panel.
    /// </summary>
    void ApplyColor()
    {
        texture.color = _color.ToColor();
        UIManager.instance.startUI.playerCreationPanel.OnColorChange(_color);
    }

    void SetHue(float hue)
    {
        _color.h = hue;
        ApplyColor();
    }

    void SetSaturationBrightness(Vector2 sb)
    {
        _color.s = sb.x;
        _color.b = sb.y;
        ApplyColor();
    }
}
