/*
 * A draggable specimen card. It grows while dragged; dropped on an area whose period the specimen
 * falls within, it shrinks away and adds its amount to that specimen's completeness, shown on the
 * area's entry. Any other drop shrinks it a little and leaves the release to the base item.
 */
using UnityEngine;
using DG.Tweening;

public class Panel_FossilRecord_DragDrop : UIDragDropItem {

    [SerializeField] private UI2DSprite _sprite = null;

    private Specimen _specimen;
    /// <summary>
    /// Completeness this card adds when dropped on a matching area.
    /// </summary>
    private int _amount;

    private DG.Tweening.Tweener _scaleTween = null;

    public void SetSpecimen ( Specimen specimen, int amount ) {
        _specimen = specimen;

        _sprite.sprite2D = GameManager.instance.GetSpecimenSpriteBySpecimenName ( specimen.spriteName, specimen.type );
        _amount = amount;

        // Undoes the 0.9 shrink a failed drop leaves on this item.
        transform.localScale = Vector3.one;
    }

    protected override void OnDragDropStart () {

		// Post-increment: the sprite takes the current counter and the counter moves up, so each
		// new drag draws above the last.
		_sprite.depth = UIManager.instance.digSiteUI.fossilTimelinePanel.currentSortingLayer++;

		if ( _scaleTween != null ) {
			_scaleTween.Complete();
		}

		_scaleTween = transform.DOScale( 1.1f, 0.2f );
		_scaleTween.Play();

		base.OnDragDropStart();

	}

    protected override void OnDragDropRelease ( GameObject surface ) {
		
		//Released on a matching period area?
        if ( _specimen != null && surface != null ) {
            Panel_FossilRecord_PeriodArea periodArea = surface.GetComponent<Panel_FossilRecord_PeriodArea>();
			if ( periodArea != null && _specimen.withinPeriod( periodArea.period ) ) {
                AddToTable( periodArea );
                // Returning here skips the base release, so no base drop handling follows a
                // successful drop.
                return;
            }
        }

		

		//Base decided not to move us, reset our scale.
		if ( _scaleTween.IsPlaying() ) {
			_scaleTween.Complete();
		}

		_scaleTween = transform.DOScale( 0.9f, 0.2f );
		_scaleTween.Play();


		base.OnDragDropRelease( surface );

		


	}

	private void AddToTable ( Panel_FossilRecord_PeriodArea area ) {

		if ( _scaleTween.IsPlaying() ) {
			_scaleTween.Complete();
		}

		area.col.enabled = false;
		_scaleTween = _sprite.transform.DOScale ( 0f, 0.33f );
		_scaleTween.Play();

		//Check if the area has this specimen in its list, if so, bang up its value.
		Panel_FossilRecord_TableSpecimen tableSpecimen = area.GetTableSpecimen( _specimen );
		if ( tableSpecimen != null ) {
			// The target is taken before AddToCompletion adds the amount and is clamped to 0..100:
			// completeness 80 plus 30 shows 100.
			tableSpecimen.BangUpValue( Mathf.Clamp( _specimen.completeness + _amount, 0, 100 ) );
		} else {
			Debug.LogError ( "Specimen not  found." );
		}

	    _specimen.AddToCompletion ( _amount );
	}	
}
