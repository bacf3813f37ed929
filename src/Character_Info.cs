/*
 * Holds one character's identity, appearance and skill values, all read-only from outside through
 * getters. One constructor rolls random starting skills and the other restores given values.
 * AdvanceSkills is the only mutator, and it recomputes the level from the three skills each time,
 * so the level stays derived from their sum except when it is passed in directly.
 */
using UnityEngine;

public class Character_Info
{
    private string      _firstName;
    private string      _lastName;
    private Occupation  _occupation;
    private Pronouns    _pronoun;
    private Color       _hairColor;
    private Color       _skinColor;
    private Color       _shirtColor;
    private Color       _pantColor;
    private int         _level;
    private int         _speed;
    private int         _fossilRecovery;
    private int         _luck;
    private int         _bodyType;
    private int         _hairType;

    /* ------------------------- Getters -------------------------- */

    public string firstName
    {
        get
        {
            return _firstName;
        }
    }

    public string lastName
    {
        get
        {
            return _lastName;
        }
    }

    /// <summary>
    /// Only an empty last name leaves the first name alone; a null last name still takes the joined
    /// branch and yields the first name followed by a space.
    /// </summary>
    public string fullName
    {
        get
        {
            return _lastName != "" ? _firstName + " " + _lastName : _firstName;
        }
    }

    public Pronouns pronoun
    {
        get
        {
            return _pronoun;
        }
    }

    public Occupation occupation
    {
        get
        {
            return _occupation;
        }
    }

    public int level
    {
        get
        {
            return _level;
        }
    }

    public int speed
    {
        get
        {
            return _speed;
        }
    }

    public int fossilRecovery
    {
        get
        {
            return _fossilRecovery;
        }
    }

    public int luck
    {
        get
        {
            return _luck;
        }
    }

    public Color hairColor
    {
        get
        {
            return _hairColor;
        }
    }

    public Color skinColor
    {
        get
        {
            return _skinColor;
        }
    }

    public Color shirtColor
    {
        get
        {
            return _shirtColor;
        }
    }

    public Color pantColor
    {
        get
        {
            return _pantColor;
        }
    }

    public int bodyType
    {
        get
        {
            return _bodyType;
        }
    }

    public int hairType
    {
        get
        {
            return _hairType;
        }
    }

    /* ------------------------- Constructors -------------------------- */

    public Character_Info (string firstName, string lastName, Occupation occupation, Pronouns pronoun, 
                            Color hairColor, Color skinColor, Color shirtColor, Color pantColor, int bodyType, int hairType)
    {
        _firstName = firstName;
        _lastName = lastName;
        _occupation = occupation;
        _pronoun = pronoun;
        _hairColor = hairColor;
        _skinColor = skinColor;
        _shirtColor = shirtColor;
        _pantColor = pantColor;
        _bodyType = bodyType;
        _hairType = hairType;

        // Random.Range with int arguments excludes the maximum, so each skill starts between 5 and
        // 9 and their sum between 15 and 27.
        _speed = 5 + Random.Range(0, 5);
        _fossilRecovery = 5 + Random.Range(0, 5);
        _luck = 5 + Random.Range(0, 5);
        // The level is the skill sum divided by 30, rounded: 7+6+8=21 gives 0.7 and level 1, while
        // a sum of 15 gives 0.5, which Mathf.RoundToInt rounds to the even 0.
        _level = Mathf.RoundToInt((_speed + _fossilRecovery + _luck) / 30f);
    }

    public Character_Info(string firstName, string lastName, Occupation occupation, Pronouns pronoun,
                            Color hairColor, Color skinColor, Color shirtColor, Color pantColor, int bodyType, int hairType, int level, int speed, int fossilRecovery, int luck)
    {
        _firstName = firstName;
        _lastName = lastName;
        _occupation = occupation;
        _pronoun = pronoun;
        _hairColor = hairColor;
        _skinColor = skinColor;
        _shirtColor = shirtColor;
        _pantColor = pantColor;
        _bodyType = bodyType;
        _hairType = hairType;

        // The level is taken as given here, not recomputed, so it can disagree with the skills
        // until AdvanceSkills runs.
        _level = level;
        _speed = speed;
        _fossilRecovery = fossilRecovery;
        _luck = luck;
    }

    /// <summary>
    /// Level up the skins (skills)
    /// </summary>
    /// <param name="speedBy">Amount to increase speed</param>
    /// <param name="luckBy">Amount to increase luck</param>
    /// <param name="fossilRecoveryBy">Amount to increase fossil recovery</param>
    public void AdvanceSkills(int speedBy, int luckBy, int fossilRecoveryBy)
    {
        // Amounts are added unchecked, so negative values lower skills and nothing bounds them;
        // the level is then rebuilt from the new sum, e.g. 21 plus 10 in each skill makes 51, 1.7,
        // level 2.
        _luck += luckBy;
        _speed += speedBy;
        _fossilRecovery += fossilRecoveryBy;
        _level = Mathf.RoundToInt((_speed + _fossilRecovery + _luck) / 30f);
    }
}
