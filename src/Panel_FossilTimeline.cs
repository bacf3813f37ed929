/*
 * Builds and drives a timeline of recovered plant and animal fossils. SetPanel creates one entry
 * per qualifying specimen in GameManager and hands it to the grid, which sorts the entries and
 * lays them out. The filters and the collider toggle walk over the kept list of entries. An entry
 * calls OpenNotebook to fade in a recovery popup, and CloseNotebook fades it out; both use one
 * shared tween field.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Panel_FossilTimeline : MonoBehaviour {

    public UIPanel panel{
        get { return _panel; }
    }
    public bool set{
        get { return _set; }
    }
    public Panel_FossilTimeline_Grid grid{
        get { return _grid; }
    }
    public Popup_Recovery popupRecovery{
        get { return _popupRecovery; }
    }

    [SerializeField] UIPanel _panel;
    private bool _set = false;

    //---Specimens---
    [SerializeField] Panel_FossilTimeline_Specimen _specimenPrefab;
    /// <summary>
    /// Entries created so far. SetPanel checks names against this list, so a specimen is placed
    /// only once even if SetPanel runs again.
    /// </summary>
    private List<Panel_FossilTimeline_Specimen> _specimensInTimeline = new List<Panel_FossilTimeline_Specimen>();

    [SerializeField] Panel_FossilTimeline_Grid _grid;

    [SerializeField] Popup_Recovery _popupRecovery;
    private Tweener _popupRecoveryTween;

    [SerializeField] GameObject _closeButton;

    [SerializeField] BoxCollider2D[] _scrollCols;

    public void SetPanel()
    {
        // Only the first 120 specimens in GameManager's list are looked at, and Clamp keeps the
        // bound at 0 for an empty list.
        for (int i = 0; i < Mathf.Clamp(GameManager.instance.specimens.Count, 0, 120); i++)
        {
            Specimen specimen = GameManager.instance.specimens[i];
            if (specimen.type == Specimen.Types.Animal || specimen.type == Specimen.Types.Plant)
            {
                // An entry needs some completeness, so unrecovered specimens stay off the
                // timeline.
                if (specimen.completeness > 0 && _specimensInTimeline.Find( x => x.specimen.name == specimen.name) == null)
                {
                    Panel_FossilTimeline_Specimen spm = Instantiate(_specimenPrefab);
                    // The specimen is set first: a grid with its custom sort orders by it on AddChild.
                    spm.SetSpecimen(specimen);
                    _grid.AddChild(spm.transform);
                    spm.transform.localScale = Vector3.one;
                    _specimensInTimeline.Add(spm);
                }
            }
        }

        // SetGrid picks taxonomy order and hooks the custom sort before Reposition lays out the
        // entries; set then reports that the panel has been filled.
        _grid.SetGrid();
        _grid.Reposition();
        _set = true;
    }

    /// <summary>
    /// Close Panel
    /// </summary>
    public void ClosePanel()
    {
        UIManager.instance.officeUI.DisablePanel(UI_Office.PanelStates.FossilTimeline);
    }

    public void ToggleScrollCols(bool val)
    {
        for(int i = 0; i < _scrollCols.Length; i++)
        {
            _scrollCols[i].enabled = val;
        }
        for(int i = 0; i < _specimensInTimeline.Count; i++)
        {
            _specimensInTimeline[i].col.enabled = val;
        }
		_closeButton.SetActive(val);
    }

    public void OpenNotebook(Specimen specimen)
    {
		// A close still fading is stopped, so its end cannot deactivate the popup opened again.
		_popupRecoveryTween.Kill(false);
		_popupRecovery.gameObject.SetActive(true);
        _popupRecovery.SetRecoveryPopup(specimen);
		// Fades the popup panel's alpha to 1 over 0.33 seconds, starting from whatever alpha it
		// has now.
		_popupRecoveryTween = DOTween.To(() => _popupRecovery.panel.alpha, x => _popupRecovery.panel.alpha = x, 1f, 0.33f);
		_popupRecoveryTween.Play();
    }

    public void CloseNotebook()
    {
		// Fades to 0 over the same time and deactivates the popup only when the fade completes.
		_popupRecoveryTween = DOTween.To(() => _popupRecovery.panel.alpha, x => _popupRecovery.panel.alpha = x, 0f, 0.33f).OnComplete(delegate { _popupRecovery.gameObject.SetActive(false); });
		_popupRecoveryTween.Play();
    }

    /// <summary>
    /// Shows or hides only the Plant entries, then re-lays out the grid; ToggleFauna does the same
    /// for Animal entries.
    /// </summary>
    public void ToggleFlora(bool value)
    {
        for(int i = 0; i < _specimensInTimeline.Count; i++)
        {
            if(_specimensInTimeline[i].specimen.type == Specimen.Types.Plant)
            {
                _specimensInTimeline[i].gameObject.SetActive(value);
            }
        }
        _grid.Reposition();
    }
    public void ToggleFauna(bool value)
    {
        for (int i = 0; i < _specimensInTimeline.Count; i++)
        {
            if (_specimensInTimeline[i].specimen.type == Specimen.Types.Animal)
            {
                _specimensInTimeline[i].gameObject.SetActive(value);
            }
        }
        _grid.Reposition();
    }
}
