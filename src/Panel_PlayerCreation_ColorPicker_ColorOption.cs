/*
 * One swatch: SetColor stores a color and tints the sprite, and SelectColor sends that color as
 * HSB to the player creation panel.
 */
using UnityEngine;

public class Panel_PlayerCreation_ColorPicker_ColorOption : MonoBehaviour
{
    [SerializeField]
    private UI2DSprite _sprite;

    private Color _color;

    public void SetColor(Color color)
    {
        _color = color;
        _sprite.color = _color;
    }

    public void SelectColor()
    {
        UIManager.instance.startUI.playerCreationPanel.OnColorChange(HSBColor.FromColor(_color));
    }
}
