/*
 * Fills one character select slot from a character's info (tinted face and hair sprites,
 * occupation icon, and name and occupation labels). When toggled on, the slot asks GameManager to
 * make that character active if switching is allowed. A separate info popup is sized to the longer
 * label and shown or hidden on demand.
 */
using UnityEngine;

public class UI_DigSite_CharacterSelect : MonoBehaviour
{
    #region variables
    private Character _character;
    #endregion
    
    #region serializedVariables
    [SerializeField] private UI2DSprite _faceSprite;
    [SerializeField] private UI2DSprite _hairSprite;
    [SerializeField] private UI2DSprite _occupationSprite;
    [SerializeField] private UILabel _nameLabel;
    [SerializeField] private UILabel _occupationLabel;
    [SerializeField] private UI2DSprite _info;
    [SerializeField] private Sprite _floraSprite;
    [SerializeField] private Sprite _faunaSprite;
    [SerializeField] private Sprite _mineralSprite;
    [SerializeField] private Sprite _bodyType1Head;
    [SerializeField] private Sprite _bodyType2Head;
    #endregion
    

    #region methods

    public void SetCharacter(Character character)
    {
        _character = character;
        _faceSprite.color = character.info.skinColor;
        _hairSprite.color = character.info.hairColor;
        // The occupation icon follows the specimen type the occupation recovers; any other type
        // keeps the icon already set.
        switch (character.info.occupation.recoverableType)
        {
            case Specimen.Types.Animal:
                _occupationSprite.sprite2D = _faunaSprite;
                break;
            case Specimen.Types.Plant:
                _occupationSprite.sprite2D = _floraSprite;
                break;
            case Specimen.Types.Rock:
                _occupationSprite.sprite2D = _mineralSprite;
                break;
        }

        // Body type 1 gets the first head sprite, and every other value gets the second.
        if (character.info.bodyType == 1)
        {
            _faceSprite.sprite2D = _bodyType1Head;
        }
        else
        {
            _faceSprite.sprite2D = _bodyType2Head;
        }

        // hairType is used directly as an index into GameManager's hairSprites, so it must be
        // within that array's bounds.
        _hairSprite.sprite2D = GameManager.instance.hairSprites[character.info.hairType];
        _nameLabel.text = character.info.fullName;
        _occupationLabel.text = character.info.occupation.name;
        // The popup is 118 units wider than the longer label; for example, label widths of 200 and
        // 150 give 318.
        _info.width = _nameLabel.width > _occupationLabel.width ? _nameLabel.width+118 : _occupationLabel.width+118;
        _info.gameObject.SetActive(false);
    }

    public void SelectCharacter(bool toggle)
    {
        // Only a toggle turning on selects the character; turning off is ignored, and so is any
        // toggle while switching characters is not allowed.
        if (toggle && GameManager.instance.canSwitchCharacters)
        {
            GameManager.instance.SetActiveCharacter(_character);
        }
    }
    #endregion

    public void EnablePopup()
    {
        _info.gameObject.SetActive(true);
    }

    public void DisablePopup()
    {
        _info.gameObject.SetActive(false);
    }
}
