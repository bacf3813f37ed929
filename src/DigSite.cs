using UnityEngine;

/// <summary>
/// One dig site of a location: World_DigSite builds its terrain and places its finds from these
/// values.
/// </summary>
public class DigSite
{
    private string      _name;
    private Periods     _period;
    private Vector3     _mapSize;
    private float       _ruffness;
    private float       _amplitude;
    private int         _seed;
    private float       _artifactFrequency;

    /* ------------------------- Getters -------------------------- */

    public string name
    {
        get
        {
            return _name;
        }
    }

    /// <summary>
    /// Only specimens living in this period are found here.
    /// </summary>
    public Periods period
    {
        get
        {
            return _period;
        }
    }

    /// <summary>
    /// Stacks along x and y, and the most tiles a stack can hold in z.
    /// </summary>
    public Vector3 mapSize
    {
        get
        {
            return _mapSize;
        }
    }

    /// <summary>
    /// Scale of the terrain noise: higher gives more hills and dips across the site.
    /// </summary>
    public float ruffness
    {
        get
        {
            return _ruffness;
        }
    }

    /// <summary>
    /// Height the noise is multiplied by: a column holds tiles up to noise * amplitude.
    /// </summary>
    public float amplitude
    {
        get
        {
            return _amplitude;
        }
    }

    public int seed
    {
        get
        {
            return _seed;
        }
    }

    /// <summary>
    /// Extra finds as a fraction of the completion base; 0.25 shows as "25%".
    /// </summary>
    public float artifactFrequency
    {
        get
        {
            return _artifactFrequency;
        }
    }

    /* ------------------------- Constructors -------------------------- */

    public DigSite(string name, Periods period, Vector3 mapSize, float ruffness, float amplitude, int seed, float artifactFrequency)
    {
        _name = name;
        _period = period;
        _mapSize = mapSize;
        _ruffness = ruffness;
        _amplitude = amplitude;
        _seed = seed;
        _artifactFrequency = artifactFrequency;
    }
}
