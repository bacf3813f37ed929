/*
 * Each occupation toggle shows one occupation's name and description. When turned on, it hands
 * that occupation to the creation panel's SetProfession, which may then show the Next button.
 */
using UnityEngine;

public class Panel_PlayerCreation_Occupation : MonoBehaviour
{
    private Occupation _occupation;
    
    [SerializeField]
    public UILabel _titleLabel;
    [SerializeField]
    public UILabel _descriptionLabel;

    public void SetOccupation(Occupation occupation)
    {
        _occupation = occupation;
        _titleLabel.text = occupation.name;
        _descriptionLabel.text = occupation.description.ToString();
    }

    public void SelectOccupation(bool toggle)
    {
        if (toggle)
        {
            UIManager.instance.startUI.playerCreationPanel.SetProfession(_occupation);
        }
    }
}
