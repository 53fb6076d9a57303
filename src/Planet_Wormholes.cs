using System;
using System.Collections.Generic;

/// <summary>
/// The wormholes that carry the planet's links: each linked planet has one wormhole here whose
/// endpoint is that planet. Relinking (nomad planets) and destroying a planet change them.
/// </summary>
public partial class Planet
{
    private const int WormholeMinimumDistanceFromCenter = 30000;
    private const int WormholeMaximumDistanceFromCenter = 50000;

    /// <summary>
    /// Removes every link of this planet, with the wormholes on both ends of each.
    /// </summary>
    public void UnlinkFromWormholeGrid()
    {
        while ( this.LinkedPlanets.Count > 0 )
        {
            Planet other = this.LinkedPlanets[this.LinkedPlanets.Count - 1];
            this.Helper_RemoveWormholeTo( other );
            other.Helper_RemoveWormholeTo( this );
            this.RemoveLinkedPlanet( other );
        }
    }

    private void Helper_RemoveWormholeTo( Planet Other )
    {
        OtherObject wormhole = this.GetWormholeToPlanet( Other );
        while ( wormhole != null )
        {
            Game.Instance.RemoveOtherObject( wormhole );
            wormhole = this.GetWormholeToPlanet( Other );
        }
    }

    /// <summary>
    /// Places a wormhole for each link that has none, on the side facing the linked planet in the
    /// galaxy. AlsoOnLinkedPlanets does the same on the other end of each link. Points, when given,
    /// are saved wormhole positions: each link takes the one that faces its planet, as it was
    /// placed, since a loaded planet's links need not come back in the saved order; Random
    /// defaults to one seeded with the planet's wormhole seed. Outside map generation, wormholes to
    /// planets no longer linked are removed.
    /// </summary>
    public void SpawnNecessaryWormholes( bool AlsoOnLinkedPlanets, List<ZenmevelPoint> Points, MersenneTwister Random, bool IsDuringMapGen )
    {
        if ( !IsDuringMapGen )
        {
            for ( int i = this.FgWormholes.Count - 1; i >= 0; i-- )
            {
                OtherObject wormhole = this.FgWormholes[i];
                Planet endpoint = wormhole.MobileData.WormholeData.WormholeEndpoint;
                if ( endpoint != null && !this.LinkedPlanets.Contains( endpoint ) )
                    Game.Instance.RemoveOtherObject( wormhole );
            }
        }
        if ( Random == null )
            Random = new MersenneTwister( this.NomadMapSeedUsedForPlacingWormholes >= 0 ? this.NomadMapSeedUsedForPlacingWormholes : this.PlanetNumber );
        for ( int i = 0; i < this.LinkedPlanets.Count; i++ )
        {
            Planet other = this.LinkedPlanets[i];
            if ( this.GetWormholeToPlanet( other ) == null )
            {
                ZenmevelPoint location;
                FInt angle = Mat.AngleBetweenPointsDegrees( this.GalaxyLocationOriginalCenter, other.GalaxyLocationOriginalCenter );
                if ( Points != null && Points.Count > 0 )
                    location = TakePointFacing( Points, angle );
                else
                {
                    FInt distance = (FInt)Random.Next( WormholeMinimumDistanceFromCenter, WormholeMaximumDistanceFromCenter );
                    location = Mat.GetPointFromCircleCenter( ZenmevelPoint.ZeroZeroInstance, distance, angle );
                }
                OtherObject wormhole = Game.Instance.AddOtherObject( location.X, location.Y, this, ForegroundObjectType.Wormhole );
                wormhole.MobileData.WormholeData.WormholeEndpoint = other;
            }
            if ( AlsoOnLinkedPlanets )
                other.SpawnNecessaryWormholes( false, null, null, IsDuringMapGen );
        }
    }

    private static ZenmevelPoint TakePointFacing( List<ZenmevelPoint> Points, FInt Angle )
    {
        int best = 0;
        int bestDifference = 360;
        for ( int i = 0; i < Points.Count; i++ )
        {
            int difference = Math.Abs( ( Mat.AngleBetweenPointsDegrees( ZenmevelPoint.ZeroZeroInstance, Points[i] ) - Angle ).IntValue );
            if ( difference > 180 )
                difference = 360 - difference;
            if ( difference < bestDifference )
            {
                best = i;
                bestDifference = difference;
            }
        }
        ZenmevelPoint point = Points[best];
        Points.RemoveAt( best );
        return point;
    }

    /// <summary>
    /// Drops the wormhole orders that no longer lead anywhere: those of units here, and those of
    /// units elsewhere heading for this planet.
    /// </summary>
    public void CancelAllRelatedWormholeOrders()
    {
        for ( int i = 0; i < Game.Instance.planets.Count; i++ )
        {
            Planet planet = Game.Instance.planets[i];
            for ( int j = 0; j < planet.FgPlayerUnits.Count; j++ )
            {
                ForegroundObject unit = planet.FgPlayerUnits[j];
                if ( unit.CurrentCommands == null )
                    continue;
                for ( int k = 0; k < unit.CurrentCommands.Count; k++ )
                {
                    UnitCommand command = unit.CurrentCommands[k];
                    if ( command.Type != UnitCommandType.Wormhole )
                        continue;
                    if ( planet == this || command.TargetPlanet == this )
                    {
                        unit.ClearCommandsOfType( UnitCommandType.Wormhole );
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Destroys the planet with everything on it and takes it out of the wormhole grid. Its former
    /// neighbours are linked to RelinkNeighboursTo, when given, so the grid stays whole.
    /// </summary>
    public void DoCompleteDestructionLogic( Planet RelinkNeighboursTo )
    {
        List<Planet> formerNeighbours = new List<Planet>( this.LinkedPlanets );
        this.DestroyPlanet( true, true, true, true, true, true, true );
        this.CancelAllRelatedWormholeOrders();
        if ( RelinkNeighboursTo == null || RelinkNeighboursTo == this || RelinkNeighboursTo.IsRemovedFromGame )
            return;
        for ( int i = 0; i < formerNeighbours.Count; i++ )
        {
            Planet neighbour = formerNeighbours[i];
            if ( neighbour == RelinkNeighboursTo || neighbour.IsRemovedFromGame )
                continue;
            neighbour.AddLinkedPlanet( RelinkNeighboursTo );
        }
        RelinkNeighboursTo.SpawnNecessaryWormholes( true, null, null, false );
        RelinkNeighboursTo.CancelAllRelatedWormholeOrders();
        MinorFactionLogic_NomadPlanets.Instance.NeedToUpdateAIThreadOnWormholeGrid = true;
    }
}
