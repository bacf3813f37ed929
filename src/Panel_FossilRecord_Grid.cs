/*
 * Sorts a grid's specimen entries by type name, then sprite name, by comparing both joined into
 * one string.
 */
using UnityEngine;

public class Panel_FossilRecord_Grid : UIGrid {

	public void SetGrid () {
		onCustomSort += OrderGrid;
	}

	/// <summary>
	/// Ties only when both type and sprite name match.
	/// </summary>
	private int OrderGrid( Transform a, Transform b ) {
		Specimen aSpecimen = a.GetComponent<Panel_FossilRecord_TableSpecimen>().specimen;
		Specimen bSpecimen = b.GetComponent<Panel_FossilRecord_TableSpecimen>().specimen;

		return string.Compare( aSpecimen.type.ToString() + " " + aSpecimen.spriteName, bSpecimen.type.ToString() + " " + bSpecimen.spriteName );
	}
}
