/*
 * Lays out timeline entries with a custom comparer that sorts them either by type and sprite name
 * or by end period.
 */
using UnityEngine;

public class Panel_FossilTimeline_Grid : UIGrid {

    public string sortByTaxonomy = "Taxonomy";
    public string sortByLastPeriod = "LastPeriod";

    private string _sortBy;

    public void SetGrid()
    {
        onCustomSort += OrderGrid;
        _sortBy = sortByTaxonomy;
    }

    /// <summary>
    /// Acts only when value is true, so a toggle reporting its off state leaves the order
    /// unchanged; a new sort type re-sorts at once.
    /// </summary>
    public void EditSortBy(bool value, string type)
    {
        if (value)
        {
            _sortBy = type;
            Reposition();
        }
    }

    private int OrderGrid(Transform a, Transform b)
    {
        if (_sortBy == sortByTaxonomy)
        {
            Specimen aSpecimen = a.GetComponent <Panel_FossilTimeline_Specimen>().specimen;
            Specimen bSpecimen = b.GetComponent<Panel_FossilTimeline_Specimen>().specimen;

            // Keys such as "Animal name" and "Plant name" group entries by the text of their type
            // first, then by sprite name.
            return string.Compare(aSpecimen.type.ToString() + " " + aSpecimen.spriteName, bSpecimen.type.ToString() + " " + bSpecimen.spriteName);
        }
        else if (_sortBy == sortByLastPeriod)
        {
            int aLastPeriod = (int)a.GetComponent<Panel_FossilTimeline_Specimen>().specimen.endPeriod;
            int bLastPeriod = (int)b.GetComponent<Panel_FossilTimeline_Specimen>().specimen.endPeriod;

            return string.Compare(aLastPeriod.ToString(), bLastPeriod.ToString());
        }
        return 0;
    }
}
