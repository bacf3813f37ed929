/*
 * Runs the office screen's five sub-panels, keeping one open at a time by fading each panel's
 * alpha with DOTween and switching its GameObject on and off. SetUI must run first; it prepares
 * every panel and leaves them all inactive and transparent. EnablePanel is the entry point for
 * switching: it closes the open panel through DisablePanel and opens the new one through
 * ActivatePanel. These methods share _panelState and the last fade-in and fade-out tweens. Opening
 * a panel hides the character HUD and game input, and returning to None restores them.
 */
using UnityEngine;
using DG.Tweening;

public class UI_Office : AbstractUI
{
    /// <summary>
    /// None means no sub-panel is open and the HUD is shown.
    /// </summary>
    public enum PanelStates
    {
        None,
        LocationSelect,
        FossilTimeline,
        FossilRecord,
        Options,
        Landscapes
    }

    /// <summary>
    /// The panel that is open or being opened; it is set when a fade-in starts and cleared to None
    /// as soon as a fade-out starts, not when the fade-out ends.
    /// </summary>
    private PanelStates _panelState;
    public PanelStates panelState
    {
        get
        {
            return _panelState;
        }
    }

    /// <summary>
    /// Latest fade-in, which EnablePanel uses to ignore switch requests while it still plays; it
    /// stays null until a panel has first been opened.
    /// </summary>
    private Tweener _tweenEnable;
    /// <summary>
    /// Latest fade-out, with _disabledPanelState naming the panel it belongs to, so a reopen of
    /// that panel can stop it.
    /// </summary>
    private Tweener _tweenDisable;
    private PanelStates _disabledPanelState;

    [SerializeField]
    private Panel_LocationSelect _locationSelectPanel;
    public Panel_LocationSelect locationSelectPanel
    {
        get
        {
            return _locationSelectPanel;
        }
    }

    [SerializeField]
    private Panel_FossilRecord _fossilRecordPanel;
    public Panel_FossilRecord fossilRecordPanel
    {
        get
        {
            return _fossilRecordPanel;
        }
    }

    [SerializeField]
    private Panel_FossilTimeline _fossilTimelinePanel;
    public Panel_FossilTimeline fossilTimelinePanel
    {
        get
        {
            return _fossilTimelinePanel;
        }
    }

    [SerializeField]
    private Panel_Options _optionsPanel;
    public Panel_Options optionsPanel
    {
        get
        {
            return _optionsPanel;
        }
    }

    [SerializeField]
    private Panel_Landscapes _landscapesPanel;
    public Panel_Landscapes landscapesPanel
    {
        get
        {
            return _landscapesPanel;
        }
    }

    private UIPanel _panel;

    public override void SetUI()
    {
        _panel = GetComponent<UIPanel>();

        // Each panel is active while SetPanel runs on it, and its alpha is zeroed first so it
        // stays invisible meanwhile and later fades in from 0.
        _locationSelectPanel.gameObject.SetActive(true);
        _fossilTimelinePanel.gameObject.SetActive(true);
        _fossilRecordPanel.gameObject.SetActive(true);
        _optionsPanel.gameObject.SetActive(true);
        _landscapesPanel.gameObject.SetActive(true);

        _locationSelectPanel.panel.alpha = 0;
        _fossilTimelinePanel.panel.alpha = 0;
        _fossilRecordPanel.panel.alpha = 0;
        _optionsPanel.panel.alpha = 0;
        _landscapesPanel.panel.alpha = 0;

        _locationSelectPanel.SetPanel();
        _fossilTimelinePanel.SetPanel();
        _fossilRecordPanel.SetPanel();
        _optionsPanel.SetPanel();
        _landscapesPanel.SetPanel();

        // All panels end inactive; ActivatePanel switches one back on when it is opened.
        _locationSelectPanel.gameObject.SetActive(false);
        _fossilTimelinePanel.gameObject.SetActive(false);
        _fossilRecordPanel.gameObject.SetActive(false);
        _optionsPanel.gameObject.SetActive(false);
        _landscapesPanel.gameObject.SetActive(false);
    }

    public override void StartUI()
    {
        
    }

    /// <summary>
    /// Game input follows the HUD only outside cutscenes; during a cutscene only the HUD changes.
    /// </summary>
    public void ToggleHUD(bool enabled)
    {
        UIManager.instance.overallUI.characterInfoHUD.gameObject.SetActive(enabled);
        if(Welbevio.gameStage != GameStages.Cutscene)
            GameManager.instance.ToggleGameInput(enabled);
    }

    /// <summary>
    /// The dialogue panel's OnDestroy is called directly, then the UI root and main camera objects
    /// are destroyed before the start scene is requested.
    /// </summary>
    public void Quit()
    {
        UIManager.instance.overallUI.dialoguePanel.OnDestroy();
        Destroy(UIManager.instance.uiRoot.gameObject);
        Destroy(CameraManager.instance.mainCamera.gameObject);
        Welbevio.instance.TransitionScene(Welbevio.startScene);
    }

    /// <summary>
    /// Requests are ignored when the panel is already current or the last fade-in is still running;
    /// for example, a second click within 0.5 s of opening a panel does nothing.
    /// </summary>
    public override void EnablePanel(System.Enum _panelStateEnum)
    {
        PanelStates panelState = (PanelStates)_panelStateEnum;
        if (panelState != _panelState)
        {
            if (_tweenEnable != null)
            {
                if (!_tweenEnable.IsPlaying())
                {
                    // The open panel starts fading out before the new one fades in. DisablePanel
                    // shows the HUD and ActivatePanel hides it again, so a switch from one panel
                    // to another leaves the HUD hidden.
                    if (_panelState != UI_Office.PanelStates.None)
                        DisablePanel(_panelState);
                    ActivatePanel(panelState);
                }
                else
                {
                    return;
                }
            }
            else
            {
                // _tweenEnable is null only until a panel has been opened, so there is no open
                // panel to close here.
                ActivatePanel(panelState);
            }
        }
    }

    private void ActivatePanel(PanelStates panelState)
    {
        // A panel opened again while it still fades out stops that fade, so its end cannot
        // deactivate the panel.
        if (panelState == _disabledPanelState)
            _tweenDisable.Kill(false);

        // Each fade starts from the panel's current alpha, so a panel reopened mid fade-out at
        // alpha 0.4 rises to 1 over the full 0.5 s.
        switch (panelState)
        {
            case PanelStates.None:
                ToggleHUD(true);
                break;

            case PanelStates.LocationSelect:
                ToggleHUD(false);
                _locationSelectPanel.gameObject.SetActive(true);
                // LocationSelect, FossilTimeline and FossilRecord get SetPanel here if it has not
                // run yet, while Options and Landscapes rely on SetUI alone.
                if (!_locationSelectPanel.set)
                    _locationSelectPanel.SetPanel();
                _tweenEnable = DOTween.To(() => _locationSelectPanel.panel.alpha, x => _locationSelectPanel.panel.alpha = x, 1, 0.5f);
                break;

            case PanelStates.FossilTimeline:
                ToggleHUD(false);
                _fossilTimelinePanel.gameObject.SetActive(true);
                if (!_fossilTimelinePanel.set)
                    _fossilTimelinePanel.SetPanel();
                _tweenEnable = DOTween.To(() => _fossilTimelinePanel.panel.alpha, x => _fossilTimelinePanel.panel.alpha = x, 1, 0.5f);
                break;

            case PanelStates.FossilRecord:
                ToggleHUD(false);
                _fossilRecordPanel.gameObject.SetActive(true);
                if (!_fossilRecordPanel.set)
                    _fossilRecordPanel.SetPanel();
                _tweenEnable = DOTween.To(() => _fossilRecordPanel.panel.alpha, x => _fossilRecordPanel.panel.alpha = x, 1, 0.5f);
                break;

            case PanelStates.Options:
                ToggleHUD(false);
                _optionsPanel.gameObject.SetActive(true);
                _tweenEnable = DOTween.To(() => _optionsPanel.panel.alpha, x => _optionsPanel.panel.alpha = x, 1, 0.5f);
                break;

            case PanelStates.Landscapes:
                ToggleHUD(false);
                _landscapesPanel.gameObject.SetActive(true);
                _tweenEnable = DOTween.To(() => _landscapesPanel.panel.alpha, x => _landscapesPanel.panel.alpha = x, 1, 0.5f);
                break;
        }

        // _panelState changes as the fade begins, so EnablePanel already compares against the new
        // panel while it is still fading in.
        _tweenEnable.Play();
        _panelState = panelState;
    }

    /// <summary>
    /// Only the panel that is currently open is closed; a request for any other state does nothing.
    /// </summary>
    public override void DisablePanel(System.Enum _panelStateEnum)
    {
        PanelStates panelState = (PanelStates)_panelStateEnum;

        if (panelState == _panelState)
        {
            // State and HUD change at once, while the GameObject is switched off only when the 0.5
            // s fade ends.
            _panelState = PanelStates.None;
            ToggleHUD(true);
            _tweenDisable = null;
            // Stored so ActivatePanel can tell whether a reopened panel is the one this fade
            // belongs to.
            _disabledPanelState = panelState;
            switch (panelState)
            {
                case PanelStates.LocationSelect:
                    _tweenDisable = DOTween.To(() => _locationSelectPanel.panel.alpha, x => _locationSelectPanel.panel.alpha = x, 0, 0.5f).OnComplete(() =>
                    {
                        _locationSelectPanel.gameObject.SetActive(false);
                    });
                    break;

                case PanelStates.FossilTimeline:
                    _tweenDisable = DOTween.To(() => _fossilTimelinePanel.panel.alpha, x => _fossilTimelinePanel.panel.alpha = x, 0, 0.5f).OnComplete(() =>
                    {
                        _fossilTimelinePanel.gameObject.SetActive(false);
                    });
                    break;

                case PanelStates.FossilRecord:
                    _tweenDisable = DOTween.To(() => _fossilRecordPanel.panel.alpha, x => _fossilRecordPanel.panel.alpha = x, 0, 0.5f).OnComplete(() =>
                    {
                        _fossilRecordPanel.gameObject.SetActive(false);
                    });
                    break;

                case PanelStates.Options:
                    _tweenDisable = DOTween.To(() => _optionsPanel.panel.alpha, x => _optionsPanel.panel.alpha = x, 0, 0.5f).OnComplete(() =>
                    {
                        _optionsPanel.gameObject.SetActive(false);
                    });
                    break;

                case PanelStates.Landscapes:
                    _tweenDisable = DOTween.To(() => _landscapesPanel.panel.alpha, x => _landscapesPanel.panel.alpha = x, 0, 0.5f).OnComplete(() =>
                    {
                        _landscapesPanel.gameObject.SetActive(false);
                    });
                    break;
            }
            _tweenDisable.Play();
        }
    }
}
