/*
 * Marks one location as a toggleable flag on the map. Turning it on enlarges the flag and asks the
 * picker panel to switch to its location, passing the flag's own transform as the position.
 */
using UnityEngine;
using DG.Tweening;

public class Panel_LocationSelect_Location_Option : MonoBehaviour
{
    [SerializeField]
    private UIToggle _uiToggle;

    private Location _location;
    private Tweener _toggleTween;


    public UIToggle uiToggle { get => _uiToggle; }

    public void SetOption(Location location)
    {
        _location = location;
    }
    public void SelectOption()
    {
        if (_toggleTween != null) _toggleTween.Kill(false);

        if (_uiToggle.value)
        {
            _toggleTween = transform.DOScale(1.5f, 0.33f).SetEase(Ease.OutBack);
            UIManager.instance.officeUI.locationSelectPanel.SelectLocation(_location, transform);
        }
        else
        {
            _toggleTween = transform.DOScale(1, 0.33f).SetEase(Ease.OutBack);
        }
        _toggleTween.Play();
    }

}
