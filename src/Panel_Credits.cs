using UnityEngine;

/// <summary>
/// Holds functionality for the credits panel
/// </summary>
public class Panel_Credits : MonoBehaviour {

    [SerializeField] UIPanel _panel;
    public UIPanel panel { get { return _panel; } }

    /// <summary>
    /// Back button handler: switches the start UI to its title panel.
    /// </summary>
    public void GoBack() {
        UIManager.instance.startUI.EnablePanel(UI_Start.PanelStates.Title);
    }
}
