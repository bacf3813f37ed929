using System.Collections;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Oversees the UI root: which scene UI is shown, the screen fades, the character HUD and
/// whether the UI takes input. The root is kept across scenes, so each scene UI is shown and set
/// up again when its scene loads.
/// </summary>
public class UIManager : MonoBehaviour
{
    public static UIManager instance;

    #region Variables

    [SerializeField]
    private UIRoot              _uiRoot;
    [SerializeField]
    private UICamera            _uiCamera;
    [SerializeField]
    private UI_Start            _startUI;
    [SerializeField]
    private UI_Office           _officeUI;
    [SerializeField]
    private UI_DigSite          _digSiteUI;
    [SerializeField]
    private UI_Overall          _overallUI;

    private AbstractUI          _currentUI;
    private Tweener             _fadeTween;

    #endregion

    #region Properties

    public UIRoot               uiRoot                                          { get { return _uiRoot; } }
    public UICamera             uiCamera                                        { get { return _uiCamera; } }
    public UI_Start             startUI                                         { get { return _startUI; } }
    public UI_Office            officeUI                                        { get { return _officeUI; } }
    public UI_DigSite           digSiteUI                                       { get { return _digSiteUI; } }
    public UI_Overall           overallUI                                       { get { return _overallUI; } }
    public AbstractUI           currentUI                                       { get { return _currentUI; } }

    #endregion

    #region UIManager

    /// <summary>
    /// The newest manager wins, as Welbevio's does, since a new start scene brings a new root.
    /// The overall panel is the fade: it starts opaque so the first FadeIn reveals the title.
    /// </summary>
    public IEnumerator InitUIManager()
    {
        instance = this;

        DontDestroyOnLoad(_uiRoot.gameObject);

        _overallUI.panel.alpha = 1;

        // The tooltips read their texts from file, so they must be ready before a cutscene sets one.
        yield return StartCoroutine(_overallUI.tooltipPanel.InitTooltips());
        _overallUI.dialoguePanel.InitDialogueUI();
    }

    /// <summary>
    /// Shows the UI of the scene and hides the others, then sets it up. The HUD belongs to the
    /// gameplay scenes only.
    /// </summary>
    public void SetUIManager(string scene)
    {
        _currentUI = GetSceneUI(scene);

        _startUI.gameObject.SetActive(_currentUI == _startUI);
        _officeUI.gameObject.SetActive(_currentUI == _officeUI);
        _digSiteUI.gameObject.SetActive(_currentUI == _digSiteUI);
        _overallUI.characterInfoHUD.gameObject.SetActive(_currentUI != _startUI);

        _currentUI.SetUI();
    }

    /// <summary>
    /// Closes the open panel of the scene's UI and hides it. The root outlives the scene, so a
    /// panel left open would still count as open when the scene comes back.
    /// </summary>
    public void UnloadUI(string scene)
    {
        AbstractUI ui = GetSceneUI(scene);

        // Quitting the office destroys the whole UI root before its scene unloads.
        if (ui == null)
            return;

        if (ui == _officeUI && _officeUI.panelState != UI_Office.PanelStates.None)
            _officeUI.DisablePanel(_officeUI.panelState);

        if (ui == _digSiteUI && _digSiteUI.panelState != UI_DigSite.PanelStates.Game)
            _digSiteUI.DisablePanel(_digSiteUI.panelState);

        ui.gameObject.SetActive(false);
    }

    /// <summary>
    /// Cutscene scenes are named after the scene they play in (Intro_DigSite, PostDig_Office), so
    /// they share its UI.
    /// </summary>
    private AbstractUI GetSceneUI(string scene)
    {
        if (scene == Welbevio.startScene)
            return _startUI;
        if (scene.EndsWith(Welbevio.officeScene))
            return _officeUI;
        if (scene.EndsWith(Welbevio.digScene))
            return _digSiteUI;
        return null;
    }

    #endregion

    #region Fade

    /// <summary>
    /// Clears the fade panel over the given seconds and waits until it is clear.
    /// </summary>
    public IEnumerator FadeIn(float seconds)
    {
        yield return Fade(0, seconds);
    }

    /// <summary>
    /// Darkens the screen with the fade panel over the given seconds and waits until it is dark.
    /// </summary>
    public IEnumerator FadeOut(float seconds)
    {
        yield return Fade(1, seconds);
    }

    /// <summary>
    /// A new fade replaces one still running, so a cutscene fade cannot fight a scene fade.
    /// </summary>
    private IEnumerator Fade(float alpha, float seconds)
    {
        _fadeTween.Kill();
        Tweener fade = DOTween.To(() => _overallUI.panel.alpha, x => _overallUI.panel.alpha = x, alpha, seconds);
        _fadeTween = fade;
        fade.Play();

        while (fade.IsPlaying())
            yield return null;
    }

    #endregion

    #region Character

    /// <summary>
    /// Shows the character on the HUD. In the dig site the popups follow that character.
    /// SetActiveCharacter calls this before the character becomes active and is put in Move, so
    /// then they follow it once the switch is done. A cutscene's tutorial brings the dig popup up
    /// by a walk, so there a switch puts it away.
    /// </summary>
    public void SetCharacterUI(Character character)
    {
        _overallUI.characterInfoHUD.SetCharacterInfo(character.info);

        if (_currentUI == _digSiteUI)
        {
            if (character == GameManager.instance.activeCharacter)
                SetDigPopups(character);
            else if (Welbevio.gameStage == GameStages.MainGameplay)
                StartCoroutine(SetDigPopupsWhenActive(character));
            else
                _digSiteUI.ToggleDigPopup(false);
        }
    }

    private IEnumerator SetDigPopupsWhenActive(Character character)
    {
        yield return null;

        if (character == GameManager.instance.activeCharacter)
            SetDigPopups(character);
    }

    /// <summary>
    /// The dig popup is up while the character stands in Move. The cancel popup, which the dig
    /// popup opens, stays only while it selects or works.
    /// </summary>
    private void SetDigPopups(Character character)
    {
        Character.CharacterStates state = character.state;
        _digSiteUI.ToggleDigPopup(state == Character.CharacterStates.Move);

        if (state != Character.CharacterStates.Select && state != Character.CharacterStates.Work)
            _digSiteUI.ToggleCancelDigPopup(false);
    }

    #endregion

    #region Input

    /// <summary>
    /// The UI camera sends the UI its pointer events; while it is disabled no button, toggle or
    /// drag in the UI responds.
    /// </summary>
    public void ToggleInput(bool enabled)
    {
        _uiCamera.enabled = enabled;
    }

    #endregion
}
