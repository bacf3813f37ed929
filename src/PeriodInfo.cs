/*
 * Associates a Periods value with a display name and a color; the three are set once in the
 * constructor and exposed read-only.
 */
using UnityEngine;

public class PeriodInfo
{
    private string      _periodName;
    private Periods     _period;
    private Color       _periodColor;

    /* ------------------------- Getters -------------------------- */

    public string name
    {
        get
        {
            return _periodName;
        }
    }

    public Periods period
    {
        get
        {
            return _period;
        }
    }

    public Color color
    {
        get
        {
            return _periodColor;
        }
    }


    /* ------------------------- Constructors -------------------------- */

    public PeriodInfo (string periodName, Periods period, Color color)
    {
        // Nothing ties the name string to the enum value, so a mismatched pair is stored as given.
        _period = period;
        _periodName = periodName;
        _periodColor = color;
    }
}
