/*
 * Drives the fossil record panel. Each period area lists the game's specimens in its own grid, and
 * the scroll view centers one area at a time and highlights it. A drag-drop item lets a newly
 * collected specimen be dropped onto a matching area. A notebook panel is filled while hidden and
 * faded in or out on demand.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Panel_FossilRecord : MonoBehaviour {

	/// <summary>
	/// Depth for the next dragged item; the drag-drop item reads it through the dig-site UI and
	/// increments it on each drag start, so from 3 the first drag gets 3 and the next 4.
	/// </summary>
	[HideInInspector]
	public int currentSortingLayer = 3;

	[SerializeField]
	private UIPanel _panel;

	[SerializeField]
	private Panel_FossilRecord_PeriodArea[] _periodAreas = null;
	/// <summary>
	/// The area the scroll view last centered; DisableCols and HighlightPeriod act on it, and it
	/// starts as the first area.
	/// </summary>
	private Panel_FossilRecord_PeriodArea _currentPeriodArea = null;

	[SerializeField]
	private Panel_FossilRecord_DragDrop _dragDropSpecimen = null;
	[SerializeField]
	private UITable _dragDropParent;

	/// <summary>
	/// Holds the current notebook fade so OpenNotebook can stop a close still running; SetPanel
	/// first fills it with a scale tween on this panel.
	/// </summary>
	private DG.Tweening.Tweener _notebookTween = null;
	/// <summary>
	/// The highlight fade in progress, replaced each time centering moves to another area.
	/// </summary>
	private DG.Tweening.Sequence _highlightSequence = null;

	[SerializeField]
	private Popup_Recovery _notebook = null;
	[SerializeField]
	private UIPanel _notebookPanel = null;

	[SerializeField]
	private UI2DSprite[] _fossilRecordHighlights = null;

	[SerializeField]
	private UICenterOnChild _centerOnChild = null;
	[SerializeField]
	private UIScrollView _scrollView = null;

	[SerializeField]
	private ParticleSystem _bangupParticles = null;

	[SerializeField] private UICenterOnChild _centerOn = null;

	[SerializeField] private GameObject _closebutton = null;
	
	private bool _set = false;

	private List<Panel_FossilRecord_TableSpecimen> _tableSpecimenList = new List<Panel_FossilRecord_TableSpecimen>();

	public UIPanel panel { get { return _panel; } }

	public Panel_FossilRecord_PeriodArea[] periodAreas { get { return _periodAreas; } }
	public ParticleSystem bangupParticles { get { return _bangupParticles; } }
	public bool set { get { return _set; } }

	/// <summary>
	/// Each call lists the specimens not yet listed and adds the event handlers again. The set
	/// property reports whether it has run.
	/// </summary>
	public void SetPanel () {

		//Set up the period areas
		for ( int i = 0; i < _periodAreas.Length; i++ ) {
			int assignCount = 0;
			_periodAreas[i].SetPeriodArea();
			// Every specimen is tested against every area, so one whose period test passes for
			// several areas is listed in each of them.
			for ( int j = 0; j < GameManager.instance.specimens.Count; j++ ) {

				if ( GameManager.instance.specimens[j].withinPeriod ( _periodAreas[i].period ) ) {
					// An entry already listed is brought up to date rather than added again.
					Panel_FossilRecord_TableSpecimen tableSpecimen = _periodAreas[i].GetTableSpecimen( GameManager.instance.specimens[j] );
					if ( tableSpecimen != null ) tableSpecimen.SetSpecimen( GameManager.instance.specimens[j] );
					else tableSpecimen = _periodAreas[i].AddTableSpecimen( GameManager.instance.specimens[j] );
					tableSpecimen.name = "Specimen_" + _periodAreas[i].period.ToString() + "_" + tableSpecimen.specimen.name;
					assignCount++;
				}
				
			}
			// Laying out the grid after all entries exist positions the full list at once.
			_periodAreas[i].grid.enabled = true;
			_periodAreas[i].grid.Reposition();
		}

		

		// Dragging the scroll view turns off the current area's specimen colliders;
		// HighlightPeriod turns them back on when an area is centered.
		_scrollView.onDragStarted += DisableCols;
		_centerOnChild.onCenter += HighlightPeriod; 

		_notebookTween = this.transform.DOScale(1f, 1f);

		_highlightSequence = DOTween.Sequence();
		// Set only on the first run, so later calls keep the area last highlighted.
		if ( _currentPeriodArea == null ) _currentPeriodArea = _periodAreas[0];

		// Each call scrolls back to the first area, whatever _currentPeriodArea holds.
		_centerOnChild.CenterOn( _periodAreas[0].transform );

		_set = true;
		
	}

	/// <summary>
	/// Locks the panel: no area accepts drops, the current area's specimens lose their colliders
	/// and the close button is hidden.
	/// </summary>
	public void DisableDrag () {
		for (int i = 0; i < _periodAreas.Length; i++) {
			_periodAreas[i].col.enabled = false;
		}

		DisableCols();

		_closebutton.SetActive( false );
	}

	public void CenterOn ( Periods period ) {
		// Indexing by (int)period assumes _periodAreas follow the Periods order. The highlight
		// array in HighlightPeriod assumes the same.
		_centerOn.CenterOn( _periodAreas[(int) period].transform );
	}

	/// <summary>
	/// Only the current area is touched, since HighlightPeriod turns colliders back on area by
	/// area.
	/// </summary>
	private void DisableCols () {
		for (int i = 0; i < _currentPeriodArea.tableSpecimens.Count; i++) {
			_currentPeriodArea.tableSpecimens[i].col.enabled = false;
		}
	}

	/// <summary>
	/// Runs when an area is centered. In the office scene it enables colliders of that area's
	/// specimens with completeness above 0; if the area changed, it cross-fades highlights over
	/// 0.25 seconds, the old to alpha 0 and the new to 0.5.
	/// </summary>
	public void HighlightPeriod ( GameObject obj ) {

		Panel_FossilRecord_PeriodArea periodArea = obj.GetComponent<Panel_FossilRecord_PeriodArea>();
		UI2DSprite periodAreaSprite = _fossilRecordHighlights[ (int) periodArea.period ];
		
		for ( int i = 0; i < periodArea.tableSpecimens.Count; i++ ) {
			if ( Welbevio.sceneType == Welbevio.officeScene && periodArea.tableSpecimens[i].specimen.completeness > 0 ) {
				periodArea.tableSpecimens[i].col.enabled = true;
			}
		}

		if ( _currentPeriodArea != periodArea ) {

			UI2DSprite oldPeriodAreaSprite = _fossilRecordHighlights[ (int) _currentPeriodArea.period ];

			// Completing a running fade snaps it to its end values, so it cannot keep changing
			// alphas the new sequence also tweens.
			if ( _highlightSequence.IsPlaying() ) {
				_highlightSequence.Complete();
			}
			_highlightSequence = DOTween.Sequence();

			if ( _currentPeriodArea != null ) {
				_highlightSequence.Insert ( 0f, DOTween.To ( () => oldPeriodAreaSprite.alpha, x => oldPeriodAreaSprite.alpha = x, 0f, 0.25f ) );
			}

			_highlightSequence.Insert( 0f, DOTween.To( () => periodAreaSprite.alpha, x => periodAreaSprite.alpha = x, 0.5f, 0.25f ) );
			_highlightSequence.Play();
			
			_currentPeriodArea = periodArea;
		}
	}

	/// <summary>
	/// Puts the collected specimen's drag-drop item back into its table and fills the notebook for
	/// that specimen.
	/// </summary>
	public void SetCollectedSpecimen ( Placeable_Specimen collectedSpecimen ) {
		_dragDropSpecimen.gameObject.SetActive( true );

		// Reparenting under the table and repositioning places the item in the table's layout, and
		// its collider is enabled so it can be dragged.
		_dragDropSpecimen.transform.parent = _dragDropParent.transform;
		_dragDropSpecimen.GetComponent<Collider2D>().enabled = true;
		_dragDropParent.Reposition();

		_dragDropSpecimen.SetSpecimen( collectedSpecimen.specimen, collectedSpecimen.amount );

		// The notebook panel is active only around SetRecoveryPopup and stays hidden until
		// OpenNotebook shows it.
		_notebookPanel.gameObject.SetActive( true );
		_notebook.SetRecoveryPopup( collectedSpecimen );
		_notebookPanel.gameObject.SetActive( false );
	}	
	
	public void ClosePanel () {
		// Outside the office scene this call does nothing.
		if ( Welbevio.sceneType == Welbevio.officeScene ) {
			//Notify our UIManager we are done viewing the FossilRecord
			UIManager.instance.officeUI.DisablePanel( UI_Office.PanelStates.FossilRecord );
		}
	}

	public void OpenNotebook () {
		// A close still fading is stopped, so its end cannot deactivate the notebook opened again.
		_notebookTween.Kill(false);
		_notebookPanel.gameObject.SetActive( true );
		_notebookTween = DOTween.To ( () => _notebookPanel.alpha, x => _notebookPanel.alpha = x, 1f, 0.33f );
		_notebookTween.Play();
		
	}

	public void CloseNotebook () {
		// Fades alpha to 0 over 0.33 seconds and deactivates the panel only when the fade
		// finishes.
		_notebookTween = DOTween.To ( () => _notebookPanel.alpha, x => _notebookPanel.alpha = x, 0f, 0.33f ).OnComplete( delegate{
			_notebookPanel.gameObject.SetActive( false );
		});
		_notebookTween.Play();
	}
}
