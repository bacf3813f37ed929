/*
 * Shows a character's full name and occupation name in the HUD, or hides the widget when there is
 * no character.
 */
using UnityEngine;

public class HUD_CharacterInfo : MonoBehaviour
{
    [SerializeField] private UILabel _name;
    [SerializeField] private UILabel _occupation;
    [SerializeField] private UIWidget _widget;

    public void SetCharacterInfo(Character_Info member)
    {
        // A null member hides the widget and leaves the labels as they were.
        if (member != null)
        {
            _widget.gameObject.SetActive(true);
            _name.text = member.fullName;
            _occupation.text = member.occupation.name;
        }
        else
        {
            _widget.gameObject.SetActive(false);
        }
    }
}
