using UnityEngine;

/// <summary>
/// Class concerning specimens and how they appear
/// </summary>
public class Specimen
{
    public enum Types
    {
        Plant,
        Animal,
        Rock
    }

    private Types   _type;
    private Periods _startPeriod;
    private Periods _endPeriod;
    private string  _name;
    private string  _description;
    private int     _rarity;
    private int     _completeness;
    private string  _spriteName;

    /* ------------------------- Getters -------------------------- */

    public Types type
    {
        get
        {
            return _type;
        }
    }

    public Periods startPeriod
    {
        get
        {
            return _startPeriod;
        }
    }

    public Periods endPeriod
    {
        get
        {
            return _endPeriod;
        }
    }

    /// <summary>
    /// Checks whether the specimen exists within a period
    /// </summary>
    /// <param name="period">The specified period to check</param>
    /// <returns>True if the period is after the startPeriod and before the end</returns>
    public bool withinPeriod(Periods period) { return period >= _startPeriod && period <= _endPeriod; }

    public string name
    {
        get
        {
            return _name;
        }
    }

    public string description
    {
        get
        {
            return _description;
        }
    }

    public int rarity
    {
        get
        {
            return _rarity;
        }
    }

    public int completeness
    {
        get
        {
            return _completeness;
        }
    }

    public string spriteName
    {
        get
        {
            return _spriteName;
        }
    }

    /**
    * Contructor
    * ============
    * @param type           Kind of the specimen
    * @param startPeriod    The first geological period in which the specimen is found
    * @param endPeriod      The last geological period in which the specimen is found
    * @param name           Name of the specimen
    * @param description    Description of the specimen
    * @param rarity         Ranking value of the specimen (changes rarity)
    * @param spriteName     Name of the specimen's sprite
    **/
    public Specimen(Types type, Periods startPeriod, Periods endPeriod, string name, string description, int rarity, string spriteName)
    {
        _type = type;
        _startPeriod = startPeriod;
        _endPeriod = endPeriod;
        _name = name;
        _description = description;
        _rarity = rarity;
        _spriteName = spriteName;
        // A new specimen starts at 0 completeness.
        _completeness = 0;
    }

    public Specimen(Types type, Periods startPeriod, Periods endPeriod, string name, string description, int rarity, string spriteName, int completeness)
    {
        _type = type;
        _startPeriod = startPeriod;
        _endPeriod = endPeriod;
        _name = name;
        _description = description;
        _rarity = rarity;
        _spriteName = spriteName;
        // The given completeness is stored unclamped; only AddToCompletion holds it within 0 to
        // 100.
        _completeness = completeness;
    }

    /// <summary>
    /// Raise the completion value
    /// </summary>
    /// <param name="amountToAdd">Amount above or below to change by</param>
    public void AddToCompletion(int amountToAdd)
    {
        // The result is clamped, so adding 30 at 90 gives 100 and subtracting past zero gives 0.
        _completeness = Mathf.Clamp(_completeness + amountToAdd, 0, 100);
    }
}
