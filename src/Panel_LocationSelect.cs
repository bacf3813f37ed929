/*
 * Runs the location and dig-site picker. SetPanel shows the location flags for the progressed
 * period. Choosing a flag calls SelectLocation, which animates the dig-site cards away and back
 * while swapping their content. Choosing a card calls SelectDigSite, and SubmitDigSite moves the
 * world to the chosen site. _switchSequence is shared across selections, so SetPanel must run
 * before SelectLocation to give it a value.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class Panel_LocationSelect : MonoBehaviour
{
    [SerializeField]
    private Panel_LocationSelect_Location_Option[] _locationOptions;
    [SerializeField]
    private Panel_LocationSelect_DigSite_Option[] _digSiteOptions;
    [SerializeField]
    private Panel_LocationSelect_LocationInfo _locationInfo;
    [SerializeField]
    private Transform _submitButton;
    [SerializeField]
    private UI2DSprite _regionBG;


    [SerializeField]
    private UIPanel _panel;
    private bool _set = false;

    private DigSite _selectedDigSite;

    private Sequence _switchSequence;

    public UIPanel panel { get => _panel; }
    public bool set { get => _set; }
    public DigSite selectedDigSite { get => _selectedDigSite; }

    public void SetPanel()
    {
        _locationInfo.Init();
        // Each card records its resting local position here, and SelectLocation later tweens the
        // card back to it.
        for (int i = 0; i < _digSiteOptions.Length; i++)
        {
            _digSiteOptions[i].InitOption();
        }
        // Location i is paired with _locationOptions[i], so the options array must be at least as
        // long as the locations list; when progress is Complete, every location is shown.
        for (int i = 0; i < WorldManager.instance.locations.Count; i++)
        {
            if(WorldManager.instance.locations[i].period == GameManager.instance.progressedPeriod || GameManager.instance.progressedPeriod == Periods.Complete)
            {
                _locationOptions[i].gameObject.SetActive(true);
                _locationOptions[i].SetOption(WorldManager.instance.locations[i]);
                _locationOptions[i].GetComponent<UIToggle>().startsActive = true;
            }
            else
            {
                _locationOptions[i].gameObject.SetActive(false);
            }
        }
        // An empty sequence gives SelectLocation something to test before the first real switch.
        _switchSequence = DOTween.Sequence();
        _set = true;
    }
    public void SelectLocation(Location location, Transform flagPos)
    {
        // Completing the previous switch snaps the cards and the info box to their end states and
        // runs its callbacks, so the new tweens start from settled positions.
        if (_switchSequence.IsPlaying()) _switchSequence.Complete();
        _switchSequence = DOTween.Sequence();

        // Clearing a previous choice only drops the stored site; the submit button slides down to
        // -850 as part of this sequence.
        if(_selectedDigSite != null)
        {
            SelectDigSite(null);
            _switchSequence.Insert(0,_submitButton.DOLocalMoveY(-850, 0.33f));
        }

        // Only the first location.digSites.Count cards take part. Each is untoggled, scaled back
        // and made unclickable, then tossed down to a random height with a random tilt during the
        // first half second, and brought back to its resting spot during the second half second.
        for (int i = 0; i < location.digSites.Count; i++)
        {
            var option = _digSiteOptions[i];
            option.GetComponent<UIToggle>().Set(false);
            option.SelectOption();
            option.col.enabled = false;
            _switchSequence.Insert(0, option.transform.DOLocalMoveY(UnityEngine.Random.Range(-1100, -950), 0.5f));
            _switchSequence.Insert(0, option.transform.DOLocalRotate(new Vector3(0, 0, UnityEngine.Random.Range(-45, 45)), 0.5f));
            _switchSequence.Insert(0.5f, option.transform.DOLocalMove(option.startPos, 0.50f));
            _switchSequence.Insert(0.5f, option.transform.DOLocalRotate(new Vector3(0, 0, UnityEngine.Random.Range(-7, 7)), 0.5f));
        }

        var leftAligned = false;
        // Tests a point half a unit right of the flag: if it lies on the collider named
        // Sprite_Map, the info box goes to the flag's right with left-aligned text; otherwise it
        // goes to the flag's left.
        var hit = Physics2D.Raycast(new Vector2(flagPos.position.x+ 0.5f, flagPos.position.y), Vector2.zero, Mathf.Infinity);
        if(hit.collider != null)
        {
            if (hit.collider.name == "Sprite_Map")
            {
                leftAligned = true;
            }
            else
            {
                leftAligned = false;
            }
        }
        else
        {
            leftAligned = false;
        }
        

        _switchSequence.Insert(0,_locationInfo.transform.DOScale(0, 0.33f));
        _switchSequence.Insert(0.5f, _locationInfo.transform.DOScale(1, 0.33f));
        // Labels and card contents change at 0.5 s, while the info box is at zero scale and the
        // cards are off screen.
        _switchSequence.InsertCallback(0.5f, () =>
        {
            _locationInfo.SetLabels(location,flagPos,leftAligned);

            for (int i = 0; i < location.digSites.Count; i++)
            {
                var option = _digSiteOptions[i];
                var site = location.digSites[i];
                option.SetOption(site);
            }
        });
        // At 1 s, once the cards are back, every card's collider is re-enabled, including cards
        // this location doesn't use.
        _switchSequence.InsertCallback(1, () =>
        {
            for (int i = 0; i < _digSiteOptions.Length; i++)
            { 
                _digSiteOptions[i].col.enabled = true;
            }
        });
        _switchSequence.Play();
    }
    public void SelectDigSite(DigSite digSite)
    {
        // The test reads the old selection. A new site, or a first pick, raises the submit button
        // to -450, while passing null over an existing choice leaves the button where it is.
        if(digSite != null || _selectedDigSite == null)
        {
            _submitButton.DOLocalMoveY(-450, 0.5f).Play();
        }
        _selectedDigSite = digSite;
    }
    public void SubmitDigSite()
    {
        // Does nothing until a site has been chosen.
        if(_selectedDigSite != null)
        {
            WorldManager.instance.TransitionToLocation(_selectedDigSite);
        }
    }
}
