/*
 * Outcome of an ad-unit load; units is left null on failure.
 */
using System.Collections.Generic;

public class LoadAdUnitsResult
{
    public bool success;
    public IEnumerable<AdUnit> units;
}
