using System.Collections.Generic;

/// <summary>
/// A place on the location select map, from one period, holding the dig sites that can be chosen
/// there.
/// </summary>
public class Location
{
    private string          _name;
    private Periods         _period;
    private List<DigSite>   _digSites;

    /* ------------------------- Getters -------------------------- */

    public string name
    {
        get
        {
            return _name;
        }
    }

    public Periods period
    {
        get
        {
            return _period;
        }
    }

    public List<DigSite> digSites
    {
        get
        {
            return _digSites;
        }
    }

    /* ------------------------- Constructors -------------------------- */

    public Location(string name, Periods period, List<DigSite> digSites)
    {
        _name = name;
        _period = period;
        _digSites = digSites;
    }
}
