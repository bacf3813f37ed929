/*
 * Gives access to the shared HUD, dialogue and tooltip panels, and shows a tooltip by its key.
 */
using UnityEngine;
using DG.Tweening;

public class UI_Overall : MonoBehaviour {

    public HUD_CharacterInfo characterInfoHUD{
        get { return _characterInfoHUD; }
    }
    public UI_Dialogue dialoguePanel{
        get { return _dialoguePanel; }
    }
    public UI_Tooltip tooltipPanel{
        get { return _tooltipPanel; }
    }
    public UIPanel panel{
        get { return _panel; }
    }

    [SerializeField] HUD_CharacterInfo _characterInfoHUD;
    [SerializeField] UI_Dialogue _dialoguePanel;
    [SerializeField] UI_Tooltip _tooltipPanel;
    [SerializeField] UIPanel _panel;

    public void EnableTooltip(string task)
    {
        // The tooltip object is deactivated when DisableTooltips finishes, so it is reactivated
        // here before the scale-in tween starts.
        if(!_tooltipPanel.gameObject.activeSelf)
        {
			_tooltipPanel.gameObject.SetActive(true);
        }

		_tooltipPanel.EnableTooltips();
		_tooltipPanel.SetTooltip(task);
    }
}
