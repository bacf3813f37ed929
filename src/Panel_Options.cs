/*
 * Backs the options screen. It shows the current resolution, lets the player step through
 * Screen.resolutions and choose fullscreen, and applies both only in ConfirmSettings. A confirm
 * popup fades in and out by alpha. Closing returns to the panel that fits the scene named by
 * Welbevio.sceneType.
 */
using UnityEngine;
using DG.Tweening;

public class Panel_Options : MonoBehaviour
{
    [SerializeField]
    private UI2DSprite _confirmPopup;
    [SerializeField]
    private UIPanel _panel;
    [SerializeField]
    private UILabel _resolutionPrompt;
    [SerializeField]
    private UIToggle _fullscreenToggle;

    private int _resolutionVal;
    private bool _fullscreen;

    public UIPanel panel { get => _panel; }


    public void SetPanel()
    {
        _confirmPopup.alpha = 0;
        _confirmPopup.gameObject.SetActive(false);
        _resolutionPrompt.text = Screen.currentResolution.ToString();
        // Looks for the entry that matches width, height and refresh rate; with no match,
        // _resolutionVal keeps its previous value, which is 0 on first open.
        for (int i = 0; i < Screen.resolutions.Length; i++)
        {
            if(Screen.resolutions[i].width == Screen.currentResolution.width)
            {
                if (Screen.resolutions[i].height == Screen.currentResolution.height)
                {
                    if (Screen.resolutions[i].refreshRate == Screen.currentResolution.refreshRate)
                    {
                        _resolutionVal = i;
                    }
                }
            }
        }
            _fullscreenToggle.Start();
        _fullscreenToggle.Set(Screen.fullScreen);
    }
    public void EnablePopup()
    {
        _confirmPopup.gameObject.SetActive(true);
        DOTween.To(() =>
        {
            return _confirmPopup.alpha;
        }, x =>
        {
            _confirmPopup.alpha = x;

        }, 1, 0.5f).Play();
    }
    public void DisablePopup()
    {
        // The popup is deactivated only after its fade to zero alpha finishes.
        DOTween.To(() =>
        {
            return _confirmPopup.alpha;
        }, x =>
        {
            _confirmPopup.alpha = x;

        }, 0, 0.5f).OnComplete(
            ()=>
            {
                _confirmPopup.gameObject.SetActive(false);
            }
            ).Play();
    }
    public void ResolutionUp()
    {
        // Mathf.Repeat wraps the index: with five resolutions, going up from 4 gives 0 and going
        // down from 0 gives 4.
        _resolutionVal = (int)Mathf.Repeat(_resolutionVal + 1, Screen.resolutions.Length);
        _resolutionPrompt.text = Screen.resolutions[_resolutionVal].ToString();
    }
    public void ResolutionDown()
    {
        _resolutionVal = (int)Mathf.Repeat(_resolutionVal - 1, Screen.resolutions.Length);
        _resolutionPrompt.text = Screen.resolutions[_resolutionVal].ToString();
    }
    public void ChooseFullScreen(bool val)
    {
        // The value is only stored; the screen changes when ConfirmSettings runs.
        _fullscreen = val;
    }
    public void ConfirmSettings()
    {
        // Applies the last index stepped to and the last value passed to ChooseFullScreen.
        var res = Screen.resolutions[_resolutionVal];
        Screen.SetResolution(res.width, res.height, _fullscreen);
    }
    public void DeleteData()
    {
        SaveManager.instance.DeleteData();
    }
    public void ClosePanel()
    {
        // Scene types other than these two do nothing here.
        switch (Welbevio.sceneType)
        {
            case Welbevio.officeScene:
                    UIManager.instance.officeUI.DisablePanel(UI_Office.PanelStates.Options);     
            break;
            case Welbevio.startScene:
                   UIManager.instance.startUI.EnablePanel(UI_Start.PanelStates.Title);

            break;
        }
    }
}
