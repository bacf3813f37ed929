/*
 * One period's column in the fossil record: it owns a grid of entries built from a prefab, exposes
 * its drop collider and grid, and finds entries by specimen name. SetPeriodArea hooks the grid's
 * sort and reposition handler before layout.
 */
using System.Collections.Generic;
using UnityEngine;

public class Panel_FossilRecord_PeriodArea : MonoBehaviour {

    [SerializeField] private Panel_FossilRecord_TableSpecimen _tableSpecimenPrefab = null;

    [SerializeField] private Periods _period;

    [SerializeField] private Collider2D _col = null;
    [SerializeField] private Panel_FossilRecord_Grid _grid = null;

    private List<Panel_FossilRecord_TableSpecimen> _tableSpecimens = new List<Panel_FossilRecord_TableSpecimen>();

    public Periods period { get { return _period; } }

    public Collider2D col { get { return _col; } }

    public Panel_FossilRecord_Grid grid { get { return _grid; } }

    public List<Panel_FossilRecord_TableSpecimen> tableSpecimens { get { return _tableSpecimens; } }

    public void SetPeriodArea () {
        
        _grid.onReposition += AdjustTransform;

        _grid.enabled = true;
        _grid.SetGrid();
    }

    /// <summary>
    /// Each reposition moves the grid one more unit along negative z, so the shift adds up across
    /// repositions.
    /// </summary>
    private void AdjustTransform () {
        //Hack
        grid.transform.localPosition = new Vector3 ( _grid.transform.localPosition.x, _grid.transform.localPosition.y, _grid.transform.localPosition.z  - 1 );
    }

    public Panel_FossilRecord_TableSpecimen AddTableSpecimen ( Specimen specimen ) {
        Panel_FossilRecord_TableSpecimen tempSpecimen = Instantiate( _tableSpecimenPrefab );
        tempSpecimen.SetSpecimen( specimen );
        tempSpecimen.transform.parent = _grid.transform;
        // Setting parent keeps world scale, so local scale is reset to one to match the grid.
        tempSpecimen.transform.localScale = Vector3.one;

        _tableSpecimens.Add( tempSpecimen );

        return tempSpecimen;
    }

    

	public Panel_FossilRecord_TableSpecimen GetTableSpecimen ( Specimen specimen ) {
		// Matches by name rather than reference and returns null when no entry has that name; with
		// duplicate names the first one added wins.
		return _tableSpecimens.Find( x => x.specimen.name == specimen.name );
	}
}
