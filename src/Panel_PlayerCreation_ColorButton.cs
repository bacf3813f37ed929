/*
 * Opens the player creation panel's color selection for the ColorSelecting value set in the
 * inspector, handing over this button's own sprite.
 */
using UnityEngine;

public class Panel_PlayerCreation_ColorButton : MonoBehaviour
{
    [SerializeField]
    private UI2DSprite _sprite;
    public UI2DSprite sprite
    {
        get
        {
            return _sprite;
        }
    }

    [SerializeField]
    private Panel_PlayerCreation.ColorSelecting _colorSelecting;

    public void EnableColorSelecting()
    {
        UIManager.instance.startUI.playerCreationPanel.OpenColorSelect(_colorSelecting, _sprite);
    }
}
