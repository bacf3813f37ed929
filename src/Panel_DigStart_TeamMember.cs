/*
 * Fills one team-member card from a Character_Info, tinting the hair and face, choosing their
 * sprites, and writing the name and occupation.
 */
using UnityEngine;

public class Panel_DigStart_TeamMember : MonoBehaviour {

    [SerializeField] private UILabel _nameLabel = null;
    [SerializeField] private UILabel _occupationLabel = null;
    [SerializeField] private UI2DSprite _hairSprite = null;
    [SerializeField] private UI2DSprite _faceSprite = null;

    [SerializeField] private Sprite _bodyType1Head = null;
    [SerializeField] private Sprite _bodyType2Head = null;

    public void SetMember ( Character_Info member ) {

        _hairSprite.color = member.hairColor;
        _faceSprite.color = member.skinColor;

        // hairType is used directly as an index into GameManager's hairSprites, so it must lie
        // inside that array.
        _hairSprite.sprite2D = GameManager.instance.hairSprites[member.hairType];

        // Only bodyType 1 gets the first head; every other value, 0 included, gets the second.
        if ( member.bodyType == 1 ) {
            _faceSprite.sprite2D = _bodyType1Head;
        } else {
            _faceSprite.sprite2D = _bodyType2Head;
        }

        _faceSprite.MakePixelPerfect();
        
        _nameLabel.text = member.fullName;
        _occupationLabel.text = member.occupation.name;
    }
}
