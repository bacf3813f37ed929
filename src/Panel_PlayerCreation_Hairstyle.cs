/*
 * Each hairstyle option shows the hair sprite at its index and, when its toggle turns on, passes
 * that index to the creation panel's SetHairStyle.
 */
using UnityEngine;

public class Panel_PlayerCreation_Hairstyle : MonoBehaviour
{
    private int _hairVal;

    [SerializeField] private UI2DSprite _sprite;

    public void SetOption(int hairVal)
    {
        _hairVal = hairVal;
        _sprite.sprite2D = GameManager.instance.hairSprites[hairVal];
    }

    public void SelectOption(bool val)
    {
        if (val)
        {
            UIManager.instance.startUI.playerCreationPanel.SetHairStyle(_hairVal);
        }
    }
}
