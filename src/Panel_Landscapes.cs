/*
 * Drives a paged strip of period landscapes. A Periods value, cast to int, picks the entry in
 * _landscapes, and CenterOn hands that landscape's transform to the centering component. SetPanel
 * resets every landscape and jumps to the game's progressed period, and GoForward and GoBack then
 * step one page at a time. RevealLandscapePortion and ShowInfoPoint return their tweens so callers
 * can chain them or wait on them.
 */
using System.Linq;
using UnityEngine;
using DG.Tweening;

public class Panel_Landscapes : MonoBehaviour
{
    [SerializeField]
    private UIPanel _panel;
    [SerializeField]
    private UICenterOnChild _centerOn;
    [SerializeField]
    private GameObject _closeButton;

    [SerializeField]
    private GameObject _infoArrow;
    [SerializeField]
    private Panel_Landscapes_Landscape[] _landscapes;

    private Sequence _arrowTween;
    /// <summary>
    /// Cast to int, this indexes _landscapes, so the order of the Periods values and the order of
    /// the array have to line up.
    /// </summary>
    private Periods _currentLandscape;

    
    public UIPanel panel { get => _panel; }

    
    public void GoForward()
    {
        // Keeps the index within 0 to Length - 1; with four landscapes, stepping forward from
        // index 3 does nothing.
        if((int)_currentLandscape < _landscapes.Length - 1)
        {
            _currentLandscape++;
            CenterOn(_currentLandscape);
        }
    }
    public void GoBack()
    {
        if ((int)_currentLandscape > 0)
        {
            _currentLandscape--;
            CenterOn(_currentLandscape);
        }
    }
    public void SetPanel()
    {
        ToggleCloseButton(true);
        // The arrow starts hidden at zero scale so that ShowInfoPoint's grow tween begins from
        // nothing.
        _infoArrow.transform.localScale = Vector3.zero;
        _infoArrow.SetActive(false);
        // When progress is Complete, the landscapes are neither reset nor centered, and
        // _currentLandscape keeps its earlier value.
        if (GameManager.instance.progressedPeriod != Periods.Complete)
        {
            for (int i = 0; i < _landscapes.Length; i++)
            {
                _landscapes[i].SetLandscape();
            }
            CenterOn(GameManager.instance.progressedPeriod);
            _currentLandscape = GameManager.instance.progressedPeriod;
        }
    }

    public void DisableDrag()
    {
        // Switching off each landscape's collider stops it from receiving drag input, so the strip
        // can't be scrolled.
        for (int i = 0; i < _landscapes.Length; i++)
        {
            _landscapes[i].landscapeCol.enabled = false;
        }
        ToggleCloseButton(false);
    }
        
    void CenterOn(Periods period)
    {
        _centerOn.CenterOn(_landscapes[(int)period].transform);
    }
    public Tweener RevealLandscapePortion(Periods period)
    {
        return _landscapes[(int)period].RevealNextLayer();
    }
    public void CenterOnLandscape(Periods period)
    {
        CenterOn(period);
    }
    public Sequence ShowInfoPoint(int point)
    {
        // A sequence that is still playing is killed without completing, so its callbacks don't
        // run alongside the new sequence.
        if (_arrowTween != null && _arrowTween.IsPlaying()) _arrowTween.Kill(false);
        _arrowTween = DOTween.Sequence();

        // If the arrow is showing, it first shrinks away over 0.25 s before reappearing, for 0.5 s
        // in total; otherwise only the 0.25 s grow runs.
        if (_infoArrow.activeSelf)
        {
            _arrowTween.Append(_infoArrow.transform.DOScale(0, 0.25f).OnComplete(
                () =>
                {
                    _infoArrow.SetActive(false);
                }
                 ));
        }
        _arrowTween.Append(_infoArrow.transform.DOScale(1, 0.25f).OnStart(
            () =>
            {
                _infoArrow.SetActive(true);
                // The position comes from the progressed period's landscape, not from
                // _currentLandscape, and point must be a valid index into its infoPoints.
                _infoArrow.transform.position = _landscapes[(int)GameManager.instance.progressedPeriod].infoPoints[point].position;
            }
            )); ;
        return _arrowTween;
    }
    public void ToggleCloseButton(bool val)
    {
        _closeButton.SetActive(val);
    }
    public void ClosePanel()
    {
        UIManager.instance.officeUI.EnablePanel(UI_Office.PanelStates.None);
    }

    

}
