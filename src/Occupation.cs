/*
 * Describes a job a character can hold: its display text, which specimen type it recovers, and two
 * work-mode settings for camera size and selection range. Every value is fixed by the constructor
 * and read through getters.
 */
using UnityEngine;

public class Occupation {
    /// <summary>
    /// Five kinds of job; the enum value is stored alongside, and independently of, the display
    /// name string.
    /// </summary>
    public enum Occupations
    {
        Paleontologist,
        Paleoecologist,
        Paleobotanist,
        Geochemist,
        Geologist
    }

    private string          _occupationName;
    private string          _occupationDescription;
    private Occupations     _occupationType;
    private Specimen.Types  _recoverableType;
    private float           _workCameraOrthographicSize;
    private int             _workSelectRange;

    public string name
    {
        get
        {
            return _occupationName;
        }
    }

    public string description
    {
        get
        {
            return _occupationDescription;
        }
    }

    public Occupations occupationType
    {
        get
        {
            return _occupationType;
        }
    }

    public Specimen.Types recoverableType
    {
        get
        {
            return _recoverableType;
        }
    }

    public float workCameraOrthographicSize
    {
        get
        {
            return _workCameraOrthographicSize;
        }
    }

    public int workSelectRange
    {
        get
        {
            return _workSelectRange;
        }
    }

    /// <summary>
    /// The camera size and select range are stored exactly as passed, with no range check.
    /// </summary>
    public Occupation(string occupationName, string occupationDescription, Occupations occupationType, Specimen.Types recoverableType, float workCameraOrthographicSize, int workSelectRange)
    {
        _occupationName = occupationName;
        _occupationDescription = occupationDescription;
        _occupationType = occupationType;
        _recoverableType = recoverableType;
        _workCameraOrthographicSize = workCameraOrthographicSize;
        _workSelectRange = workSelectRange;
    }
}
