/*
 * Drives the dig site's overlay panels through one state value, where Game means no overlay is
 * open. EnablePanel closes the current overlay and opens the requested one. ActivatePanel blocks
 * game input, the HUD and camera drag for an overlay and tweens it in, while DisablePanel sets the
 * state back to Game and tweens the panel out. SetUI must run first, because it hides every panel
 * at its starting scale or alpha and gives the tween fields their first values. StartUI then
 * caches the specimen count behind the remaining-specimen bar, and the dig and cancel popups are
 * scaled in and out on their own.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class UI_DigSite : AbstractUI
{
    #region enums
    /// <summary>
    /// Game means no overlay panel is open; each other value names one overlay that ActivatePanel
    /// and DisablePanel handle.
    /// </summary>
    public enum PanelStates
    {
        Game,
        Start,
        Recovery,
        Catalog,
        Complete
    }
    #endregion
    
    #region variables
    /// <summary>
    /// Starts as Game, the enum's default, so the first EnablePanel call has no panel to close.
    /// </summary>
    private PanelStates _panelState;
    #endregion
    
    #region properties
    public PanelStates panelState => _panelState;

    public UIPanel digOverlay => _digOverlay;

    public Transform digPopup => _digPopup;

    public Panel_Recovery activityPanel => _activityPanel;

    public Panel_FossilRecord fossilTimelinePanel => _fossilTimelinePanel;

    public Panel_Dig_Progress digProgress => _digProgress;
    #endregion
    
    #region serializedVariables
    [SerializeField] private UIPanel _digOverlay;
    [SerializeField] private Transform _cancelPopup;
    [SerializeField] private Transform _digPopup;
    [SerializeField] private Panel_DigStart _digStartPanel;
    [SerializeField] private Panel_Recovery _activityPanel;
    [SerializeField] private Panel_DigComplete _digCompletePanel;
    [SerializeField] private Panel_FossilRecord _fossilTimelinePanel;
    [SerializeField] private UI_DigSite_CharacterSelect[] _characterSelect;
    [SerializeField] private GameObject _characterSelectParent;
    [SerializeField] private Panel_Dig_Progress _digProgress;
    [SerializeField] private Transform _endDigButton;
    [SerializeField] private UI2DSprite _remainingSpecimens;
    #endregion
    
    #region nonserializedVariables
    /// <summary>
    /// Specimen count cached by StartUI; as a float, the ratio in BangUpSpecimenCount is a fraction
    /// and is not cut down to 0 by integer division.
    /// </summary>
    private float _specimensInScene;
    #endregion

    #region tweenVariables
    /// <summary>
    /// The enable and disable tweens hold the latest open and close tweens, so the next transition
    /// can finish them first.
    /// </summary>
    private Tweener _tweenEnable;
    private Tweener _tweenDisable;
    private Tweener _popupTween;
    private Tweener _cancelPopupTween;
    private Tweener _menuTween;
    #endregion
    
    #region abstractMethods
    /// <summary>
    /// Each panel is switched on just long enough to reset its scale or alpha, then switched off,
    /// so ActivatePanel can later tween it in from zero.
    /// </summary>
    public override void SetUI()
    {
        _digPopup.gameObject.SetActive(true);
        _digPopup.transform.localScale = Vector3.zero;
        _digPopup.gameObject.SetActive(false);
        
        _digStartPanel.gameObject.SetActive(true);
        _digStartPanel.transform.localScale = Vector3.zero;
        _digStartPanel.gameObject.SetActive(false);
        
        _activityPanel.gameObject.SetActive(true);
        _activityPanel.transform.localScale = Vector3.one;
        _activityPanel.panel.alpha = 0;
        _activityPanel.gameObject.SetActive(false);

        _digCompletePanel.gameObject.SetActive(true);
        _digCompletePanel.transform.localScale = Vector3.zero;
        _digCompletePanel.gameObject.SetActive(false);
        
        _fossilTimelinePanel.gameObject.SetActive(true);
        _fossilTimelinePanel.panel.alpha = 0;
        _fossilTimelinePanel.SetPanel();
        _fossilTimelinePanel.gameObject.SetActive(false);
        
        // Zero-length tweens give EnablePanel's IsPlaying check and DisablePanel's Complete call
        // something to act on before any panel has opened.
        _tweenEnable = transform.DOScale(1, 0);
        _tweenDisable = transform.DOScale(1, 0);

        // The bar starts full, and BangUpSpecimenCount later shrinks it to the share of specimens
        // still in the scene.
        _remainingSpecimens.fillAmount = 1;

        // Once the progressed period is Complete, the end-dig button takes the place of the dig
        // progress display.
        if (GameManager.instance.progressedPeriod == Periods.Complete)
        {
            _digProgress.gameObject.SetActive(false);
            _endDigButton.gameObject.SetActive(true);
        }
        else
        {
            _digProgress.gameObject.SetActive(true);
            _endDigButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Must follow SetUI, since the Start panel grows from the zero scale SetUI gave it; the count
    /// cached here is the bar's denominator.
    /// </summary>
    public override void StartUI()
    {
        _specimensInScene = WorldManager.instance.digSiteWorld.specimensInScene.Count;
        _digStartPanel.SetPanel();
        ActivatePanel(PanelStates.Start);
    }

    public void EndDig()
    {
        GameManager.instance.CompleteExpedition();
    }
    #endregion
    
    #region externalMethods
    /// <summary>
    /// Slot i shows characters[i], so the array needs at least as many entries as there are slots,
    /// or the indexing throws.
    /// </summary>
    public void SetCharacterSelect(Character[] characters)
    {
        for (int i = 0; i < _characterSelect.Length; i++)
        {
            _characterSelect[i].SetCharacter(characters[i]);
        }
    }

    public void ToggleCharacterSelect(bool value)
    {
        _characterSelectParent.SetActive(value);
    }
    
    /// <summary>
    /// The dig overlay, the shared character info HUD and camera dragging are all switched on or
    /// off together.
    /// </summary>
    public void ToggleHUD(bool enabled)
    {
        _digOverlay.gameObject.SetActive(enabled);
        UIManager.instance.overallUI.characterInfoHUD.gameObject.SetActive(enabled);
        CameraManager.instance.ToggleCameraDrag(enabled);
    }

    public void BangUpSpecimenCount()
    {
        // After a three-second delay, fills the bar over two seconds to remaining divided by
        // initial count; for example, 3 of 8 specimens left gives 0.375.
        DOTween.To(() => _remainingSpecimens.fillAmount, x=> _remainingSpecimens.fillAmount = x, WorldManager.instance.digSiteWorld.specimensInScene.Count / _specimensInScene, 2).SetSpeedBased(false).SetDelay(3).Play();
    }
    #endregion
    
    #region panelMethods
    /// <summary>
    /// Asking for the current state does nothing; otherwise a running open tween is finished, the
    /// current overlay is closed unless it is Game, and the new state is opened.
    /// </summary>
    public override void EnablePanel(Enum _panelStateEnum)
    {
        var panelState = (PanelStates)_panelStateEnum;
        
        if (panelState != _panelState)
        {
            if (_tweenEnable.IsPlaying()) _tweenEnable.Complete();

            if (_panelState != PanelStates.Game)
            {
                DisablePanel(_panelState);
            }
            ActivatePanel(panelState);
        }
    }
    
    public void ToggleDigPopup(bool value)
    {
        // A running popup tween is finished first, so the new scale tween starts from its end
        // value.
        if (_popupTween != null) if (_popupTween.IsPlaying()) _popupTween.Complete();
        if (value)
        {
            // The popup is only shown while the active character is in the Move state.
            if (GameManager.instance.activeCharacter.state == Character.CharacterStates.Move)
            {
                _digPopup.gameObject.SetActive(true);
                _popupTween = _digPopup.transform.DOScale(1, 0.33f);
            }
        }
        else
        {
            // Hiding shrinks the popup to zero first and switches it off only when the shrink
            // finishes.
            _popupTween = _digPopup.transform.DOScale(0, 0.33f).OnComplete(() =>
            {
                _digPopup.gameObject.SetActive(false);
            });
        }
        _popupTween.Play();
    }
    
    public void ToggleCancelDigPopup(bool value)
    {
        _cancelPopupTween.Complete();
        if (value)
        {
            // The popup appears after a one-second delay; it is switched on in OnStart, when that
            // delay ends, so it stays hidden until it starts to grow.
            _cancelPopupTween = _cancelPopup.transform.DOScale(1, 0.33f).SetDelay(1f).OnStart(()=>
            {
                _cancelPopup.gameObject.SetActive(true);
            });
        }
        else
        {
            _cancelPopupTween = _cancelPopup.transform.DOScale(0, 0.33f).OnComplete(()=>
            {
                _cancelPopup.gameObject.SetActive(false);
            });
        }
        _cancelPopupTween.Play();
    }

    /// <summary>
    /// Every overlay state blocks game input, hides the HUD and stops camera drag before tweening
    /// its panel in, and Game switches these back on; each new tween goes into the enable tween so
    /// EnablePanel can finish it later.
    /// </summary>
    private void ActivatePanel(PanelStates panelState)
    {
        switch (panelState)
        {
            case PanelStates.Game:
            {
                ToggleHUD(true);
                GameManager.instance.ToggleGameInput(true);
                CameraManager.instance.ToggleCameraDrag(true);
                break;
            }
            case PanelStates.Start:
            {
                GameManager.instance.ToggleGameInput(false);
                ToggleHUD(false);
                _digStartPanel.gameObject.SetActive(true);
                _tweenEnable = _digStartPanel.transform.DOScale(1, 0.33f);
                CameraManager.instance.ToggleCameraDrag(false);
                break;
            }
            case PanelStates.Recovery:
            {
                GameManager.instance.ToggleGameInput(false);
                ToggleHUD(false);
                _activityPanel.gameObject.SetActive(true);
                _tweenEnable = DOTween.To(() => _activityPanel.panel.alpha, x=> _activityPanel.panel.alpha = x, 1, 0.33f);
                CameraManager.instance.ToggleCameraDrag(false);
                break;
            }
            case PanelStates.Catalog:
            {
                GameManager.instance.ToggleGameInput(false);
                ToggleHUD(false);
                _fossilTimelinePanel.gameObject.SetActive(true);
                // The timeline is built here only if it has not been marked as set, and the
                // collider of every period area is turned back on each time the catalog opens.
                if (!_fossilTimelinePanel.set) _fossilTimelinePanel.SetPanel();
                for (int i = 0; i < _fossilTimelinePanel.periodAreas.Length; i++)
                {
                    _fossilTimelinePanel.periodAreas[i].col.enabled = true;
                }
            
                _tweenEnable = DOTween.To(() => _fossilTimelinePanel.panel.alpha, x=> _fossilTimelinePanel.panel.alpha = x, 1, 0.5f);
                CameraManager.instance.ToggleCameraDrag(false);
                break;
            }
            case PanelStates.Complete:
            {
                GameManager.instance.ToggleGameInput(false);
                ToggleHUD(false);
                _digCompletePanel.gameObject.SetActive(true);
                // SetPanel runs in OnStart, so the completion panel's contents are filled in as
                // its grow tween begins.
                _tweenEnable = _digCompletePanel.transform.DOScale(1, 0.33f).OnStart(()=>
                {
                    _digCompletePanel.SetPanel();
                });
                CameraManager.instance.ToggleCameraDrag(false);
                break;
            }
        }
        _tweenEnable.Play();
        _panelState = panelState;
    }

    /// <summary>
    /// Only closes the given panel if it is the current state; the state falls back to Game at
    /// once, before the close tween runs, and the previous close tween is finished first.
    /// </summary>
    public override void DisablePanel(Enum _panelStateEnum)
    {
        var panelState = (PanelStates) _panelStateEnum;
        if (panelState == _panelState)
        {
            _panelState = PanelStates.Game;
            if (_tweenDisable != null) _tweenDisable.Complete();
            switch (panelState)
            {
                case PanelStates.Start:
                {
                    _tweenDisable = _digStartPanel.transform.DOScale(0, 0.33f).OnComplete(() =>
                    {
                        _digStartPanel.gameObject.SetActive(false);
                    });
                    break;
                }
                case PanelStates.Recovery:
                {
                    // Recovery has no fade-out: the activity is reset and hidden at once, then the
                    // remaining-specimen bar animates to the current count.
                    _activityPanel.ResetActivity();
                    _activityPanel.gameObject.SetActive(false);
                    BangUpSpecimenCount();

                    break;
                }
                case PanelStates.Catalog:
                {
                    _tweenDisable = DOTween.To(() => _fossilTimelinePanel.panel.alpha, x=> _fossilTimelinePanel.panel.alpha = x, 0, 0.33f).OnComplete(() =>
                    {
                        _fossilTimelinePanel.gameObject.SetActive(false);
                    });
                    break;
                }
                case PanelStates.Complete:
                {
                    _tweenDisable = _digCompletePanel.transform.DOScale(0, 0.33f).OnComplete(() =>
                    {
                        _digCompletePanel.gameObject.SetActive(false);
                    });
                    break;
                }
            }
            _tweenDisable.Play();
        }
    }
    #endregion
}
