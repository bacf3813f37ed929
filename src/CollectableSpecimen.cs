/*
 * Pairs a Specimen with a count as an immutable value; both are fixed at construction and exposed
 * only through getters.
 */
using UnityEngine;

public class CollectableSpecimen
{
    private int         _amount;
    private Specimen    _specimen;

    public int amount
    {
        get
        {
            return _amount;
        }
    }

    public Specimen specimen
    {
        get
        {
            return _specimen;
        }
    }

    public CollectableSpecimen(int amount, Specimen specimen)
    {
        _amount = amount;
        _specimen = specimen;
    }
}
