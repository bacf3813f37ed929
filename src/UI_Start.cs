using UnityEngine;
using DG.Tweening;

/// <summary>
/// Hub for the start screen menus: intro, title, player creation, team select, credits, options
/// and the tutorial choice. One panel is open at a time, tracked by _panelState, and each opens
/// and closes with a fade.
/// </summary>
public class UI_Start : AbstractUI
{
    #region enums
    public enum PanelStates
    {
        None,
        Intro,
        Title,
        PlayerCreation,
        TeamSelect,
        Credits,
        Options,
        TutorialSelect
    }
    #endregion

    #region variables
    private PanelStates _panelState;

    private Tweener _tweenEnable;
    private Tweener _tweenDisable;
    #endregion

    #region serializedVariables
    [SerializeField] private Panel_Intro _introPanel;
    [SerializeField] private Panel_Title _titlePanel;
    [SerializeField] private Panel_PlayerCreation _playerCreationPanel;
    [SerializeField] private Panel_TeamSelect _teamSelectPanel;
    [SerializeField] private Panel_Credits _creditsPanel;
    [SerializeField] private Panel_Options _optionsPanel;
    [SerializeField] private Panel_Tutorial_Select _tutorialSelectPanel;
    #endregion

    #region properties
    public PanelStates panelState => _panelState;

    public Panel_PlayerCreation playerCreationPanel => _playerCreationPanel;

    public Panel_TeamSelect teamSelectPanel => _teamSelectPanel;
    #endregion

    #region abstractMethods
    /// <summary>
    /// Every panel is left inactive at alpha 0, so its first open fades it in from transparent.
    /// The start screen then begins with the intro logos, which open the title themselves.
    /// </summary>
    public override void SetUI()
    {
        _introPanel.panel.alpha = 0;
        _titlePanel.panel.alpha = 0;
        _playerCreationPanel.panel.alpha = 0;
        _teamSelectPanel.panel.alpha = 0;
        _creditsPanel.panel.alpha = 0;
        _optionsPanel.panel.alpha = 0;
        _tutorialSelectPanel.panel.alpha = 0;

        _introPanel.gameObject.SetActive(false);
        _titlePanel.gameObject.SetActive(false);
        _playerCreationPanel.gameObject.SetActive(false);
        _teamSelectPanel.gameObject.SetActive(false);
        _creditsPanel.gameObject.SetActive(false);
        _optionsPanel.gameObject.SetActive(false);
        _tutorialSelectPanel.gameObject.SetActive(false);

        _panelState = PanelStates.None;

        StartUI();
    }

    /// <summary>
    /// Plays the intro logos; the intro opens the title itself once they are shown.
    /// </summary>
    public override void StartUI()
    {
        EnablePanel(PanelStates.Intro);
    }
    #endregion

    #region panelMethods
    /// <summary>
    /// Requests for the panel already open are ignored, and so are requests made while the
    /// previous fade-in is still playing. Otherwise the open panel fades out as the new one fades in.
    /// </summary>
    public override void EnablePanel(System.Enum _panelStateEnum)
    {
        PanelStates panelState = (PanelStates)_panelStateEnum;

        if (panelState != _panelState)
        {
            if (_tweenEnable.IsPlaying())
                return;

            if (_panelState != PanelStates.None)
                DisablePanel(_panelState);

            ActivatePanel(panelState);
        }
    }

    /// <summary>
    /// Each panel is activated, set up as it needs, and faded to alpha 1 over 0.5 s. Player
    /// creation and team select are built once; team select only after the player is saved,
    /// since it reads the player back. Options reread the screen settings on every open.
    /// </summary>
    private void ActivatePanel(PanelStates panelState)
    {
        UIPanel panel = PanelOf(panelState);
        panel.gameObject.SetActive(true);

        switch (panelState)
        {
            case PanelStates.Intro:
                _introPanel.PlayIntro();
                break;

            case PanelStates.PlayerCreation:
                if (!_playerCreationPanel.set)
                    _playerCreationPanel.SetPanel();
                break;

            case PanelStates.TeamSelect:
                if (!_teamSelectPanel.set)
                    _teamSelectPanel.SetPanel();
                break;

            case PanelStates.Options:
                _optionsPanel.SetPanel();
                break;
        }

        _tweenEnable = DOTween.To(() => panel.alpha, x => panel.alpha = x, 1, 0.5f);
        _tweenEnable.Play();
        _panelState = panelState;
    }

    /// <summary>
    /// Only the open panel can be disabled. The state clears at once; the panel's object is
    /// deactivated when its 0.5 s fade to 0 completes.
    /// </summary>
    public override void DisablePanel(System.Enum _panelStateEnum)
    {
        PanelStates panelState = (PanelStates)_panelStateEnum;

        if (panelState == _panelState)
        {
            _panelState = PanelStates.None;

            UIPanel panel = PanelOf(panelState);
            _tweenDisable = DOTween.To(() => panel.alpha, x => panel.alpha = x, 0, 0.5f).OnComplete(() =>
            {
                panel.gameObject.SetActive(false);
            });
            _tweenDisable.Play();
        }
    }

    /// <summary>
    /// The fading panel of each state; it sits on the panel's own object.
    /// </summary>
    private UIPanel PanelOf(PanelStates panelState)
    {
        switch (panelState)
        {
            case PanelStates.Intro: return _introPanel.panel;
            case PanelStates.Title: return _titlePanel.panel;
            case PanelStates.PlayerCreation: return _playerCreationPanel.panel;
            case PanelStates.TeamSelect: return _teamSelectPanel.panel;
            case PanelStates.Credits: return _creditsPanel.panel;
            case PanelStates.Options: return _optionsPanel.panel;
            default: return _tutorialSelectPanel.panel;
        }
    }
    #endregion
}
