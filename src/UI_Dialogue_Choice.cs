/*
 * Holds one choice button's label and index; submitting the choice sends the index to the dialogue
 * panel's SelectChoice.
 */
using UnityEngine;

public class UI_Dialogue_Choice : MonoBehaviour {

    public UIButton uiButton
    {
        get { return _uiButton; }
    }
    [SerializeField] UILabel _choiceLabel;
    [SerializeField] UIButton _uiButton;

    private int _choice;

    public void SetChoice(string choice, int choiceVal)
    {
        // The index into the phase's choices, 0 or 1, as set by the dialogue panel.
        _choice = choiceVal;
        _choiceLabel.text = choice;
    }

    public void SubmitChoice()
    {
        UIManager.instance.overallUI.dialoguePanel.SelectChoice(_choice);
    }
}
