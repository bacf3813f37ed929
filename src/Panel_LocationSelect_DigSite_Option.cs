/*
 * Shows one dig site as a toggleable card in the location picker. InitOption stores the card's
 * resting position, SetOption binds the site and fills the labels, and SelectOption scales the
 * card and reports a selected site to the picker panel.
 */
using UnityEngine;
using DG.Tweening;

public class Panel_LocationSelect_DigSite_Option : MonoBehaviour
{
    [SerializeField]
    private UILabel _nameLabel;
    [SerializeField]
    private UILabel _informationLabel;
    [SerializeField]
    private UIToggle _uiToggle;
    [SerializeField]
    private BoxCollider2D _col;

    private DigSite _location;
    private Tweener _toggleTween;

    private Vector2 _startPos;

    public UIToggle uiToggle { get => _uiToggle; }
    public BoxCollider2D col { get => _col; }
    public Vector2 startPos { get => _startPos; }

    
    public void InitOption()
    {
        _startPos = transform.localPosition;
    }
    public void SetOption(DigSite location)
    {
        EventDelegate e = new EventDelegate(this, "SelectOption");
        // EventDelegate.Set replaces the toggle's onChange list, so repeated calls leave a single
        // SelectOption handler.
        EventDelegate.Set(_uiToggle.onChange, e);
        _location = location;
        _nameLabel.text = "Dig Site " + location.name;
        // A frequency of 0.25 shows as 25%; G7 limits the number to seven significant digits.
        _informationLabel.text = "Artifact Amount: " + (location.artifactFrequency * 100).ToString("G7") + "%" +
            "\nEra: " + GameManager.instance.GetInfoOfPeriod(location.period).name;
    }
    public void SelectOption()
    {
        // Killing the old scale tween stops two tweens from fighting over the same transform when
        // the toggle flips quickly.
        if (_toggleTween != null) _toggleTween.Kill(false);

        if (_uiToggle.value)
        {
            _toggleTween = transform.DOScale(1.1f, 0.33f).SetEase(Ease.OutBack);
            UIManager.instance.officeUI.locationSelectPanel.SelectDigSite(_location);
        }
        else
        {
            _toggleTween = transform.DOScale(1, 0.33f).SetEase(Ease.OutBack);
        }
        _toggleTween.Play();
    }

}
