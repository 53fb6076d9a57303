using System;
using System.Collections.Generic;

/// <summary>
/// What the rollups of the units on one planet share: every list they keep, headed by the list of
/// all their units, which tells whether a unit is in the rollup at all.
/// </summary>
public abstract class PlanetUnitLists
{
    private List<ForegroundObject> allUnits;
    private List<ForegroundObject>[] allLists;

    /// <summary>
    /// AllLists holds every list of the rollup, AllUnits among them.
    /// </summary>
    protected void SetLists( List<ForegroundObject> AllUnits, List<ForegroundObject>[] AllLists )
    {
        this.allUnits = AllUnits;
        this.allLists = AllLists;
    }

    /// <summary>
    /// Takes the unit out of every list; a unit not in the rollup is ignored.
    /// </summary>
    public void RemoveShip( ForegroundObject unit )
    {
        if ( unit == null || !this.allUnits.Contains( unit ) )
            return;
        for ( int i = 0; i < this.allLists.Length; i++ )
            this.allLists[i].Remove( unit );
    }

    public void TrimHeapUsageDuringPlay( bool TrimAggressively )
    {
        for ( int i = 0; i < this.allLists.Length; i++ )
            Configuration.SafelyTrim( this.allLists[i], TrimAggressively );
    }

    public void ClearAllReferencesToTheHeap()
    {
        for ( int i = 0; i < this.allLists.Length; i++ )
            this.allLists[i].Clear();
    }
}
