using System;
using System.Collections.Generic;

public partial class Game
{
    //Each path search hands out the next list of its working set, so callers get a list that stays
    //valid until that many more searches of the same kind have run, and no garbage is made.
    private const int PATH_WORKING_SET_SIZE = 10;
    //Planets scouted within this many game seconds of the longest unscouted one share its bracket.
    private const int LEAST_SCOUTED_BRACKET_SECONDS = 60;

    private List<Planet>[] lastPlanetPaths = null;
    private int LastPlanetPathsGameSecond = 0;
    private readonly List<Planet> workingSearchQueue_PathSearch = new List<Planet>();
    private int[] workingDistances_PathSearch = new int[0];

    private static List<Planet> GetNextWorkingPathList( List<List<Planet>> WorkingSet, ref int NextRawIndex )
    {
        if ( NextRawIndex >= PATH_WORKING_SET_SIZE )
            NextRawIndex = 0;
        while ( WorkingSet.Count <= NextRawIndex )
            WorkingSet.Add( new List<Planet>() );
        List<Planet> list = WorkingSet[NextRawIndex];
        NextRawIndex++;
        list.Clear();
        return list;
    }

    /// <summary>
    /// The working lists handed out by the path searches start over from the first one.
    /// </summary>
    private void ReinitializeRawIndicesPostFullSync()
    {
        nextRawIndex_GetPathToNearestFriendlyPlanetSimOnly = 0;
        nextRawIndex_GetPathToNearestUnexploredPlanetSimOnly = 0;
        nextRawIndex_GetPathToNearestPlanetInListSim = 0;
    }

    private static bool GetIsHostileTo( Planet P, int PlayerNumber )
    {
        return P.ControllingPlayer >= 0 && !Player.AreSameTeam( P.ControllingPlayer, PlayerNumber );
    }

    private static bool GetIsFriendlyTo( Planet P, int PlayerNumber )
    {
        return P.ControllingPlayer >= 0 && Player.AreSameTeam( P.ControllingPlayer, PlayerNumber );
    }

    /// <summary>
    /// Hop counts from the given planets over the wormhole links, by planet number; -1 where no
    /// allowed route reaches. Obstacles and offroad planets get a distance but are not passed
    /// through, and planets that fail the filters are neither reached nor passed through.
    /// </summary>
    private int[] FillDistancesFromPlanets( List<Planet> StartingPlanets, int PlayerNumber, bool AllowHostilePlanets,
        bool RequireKnownToHumans, bool AllowNeutralPlanets, Planet AlwaysAllowedPlanet )
    {
        if ( this.workingDistances_PathSearch.Length < this.planets.Count )
            this.workingDistances_PathSearch = new int[this.planets.Count];
        int[] distances = this.workingDistances_PathSearch;
        for ( int i = 0; i < distances.Length; i++ )
            distances[i] = -1;

        List<Planet> queue = this.workingSearchQueue_PathSearch;
        queue.Clear();
        for ( int i = 0; i < StartingPlanets.Count; i++ )
        {
            Planet start = StartingPlanets[i];
            if ( start == null || distances[start.PlanetNumber] >= 0 )
                continue;
            distances[start.PlanetNumber] = 0;
            queue.Add( start );
        }

        for ( int index = 0; index < queue.Count; index++ )
        {
            Planet planet = queue[index];
            // The starting planets are always expanded, whatever they are.
            if ( distances[planet.PlanetNumber] > 0 && ( planet.IsObstacle || planet.IsOffroad ) )
                continue;
            foreach ( Planet linked in planet.LinkedPlanets )
            {
                if ( distances[linked.PlanetNumber] >= 0 )
                    continue;
                if ( linked != AlwaysAllowedPlanet )
                {
                    if ( RequireKnownToHumans && !linked.KnownToHumans() )
                        continue;
                    if ( !AllowHostilePlanets && GetIsHostileTo( linked, PlayerNumber ) )
                        continue;
                    if ( !AllowNeutralPlanets && linked.ControllingPlayer < 0 )
                        continue;
                }
                distances[linked.PlanetNumber] = distances[planet.PlanetNumber] + 1;
                queue.Add( linked );
            }
        }
        queue.Clear();
        return distances;
    }

    /// <summary>
    /// Walks downhill from the start over the distances, filling the route: the start is left out
    /// and the destination (a planet at distance 0) ends it. The list stays empty when the start
    /// was not reached, or is itself at distance 0.
    /// </summary>
    private static void FillPathDownhill( Planet StartPlanet, int[] Distances, List<Planet> ListToFill )
    {
        ListToFill.Clear();
        if ( Distances[StartPlanet.PlanetNumber] <= 0 )
            return;
        Planet atArc = StartPlanet;
        while ( Distances[atArc.PlanetNumber] > 0 )
        {
            Planet next = null;
            foreach ( Planet linked in atArc.LinkedPlanets )
            {
                int distance = Distances[linked.PlanetNumber];
                // Obstacles and offroad planets may end a route but are never passed through.
                if ( distance > 0 && ( linked.IsObstacle || linked.IsOffroad ) )
                    continue;
                if ( distance >= 0 && distance < Distances[atArc.PlanetNumber] )
                {
                    next = linked;
                    break;
                }
            }
            if ( next == null )
            {
                ListToFill.Clear();
                return;
            }
            ListToFill.Add( next );
            atArc = next;
        }
    }

    /// <summary>
    /// The route from the start to the destination over the wormhole links, leaving out the start
    /// and ending with the destination; empty when there is no route or both are the same planet.
    /// The Ignore flags let the start or the destination be used even when the other filters would
    /// refuse them.
    /// </summary>
    public List<Planet> FindShortestPathBetweenPlanetsSimOrNonSim( Planet StartPlanet, Planet DestPlanet, int PlayerNumber,
        bool AllowHostilePlanets, bool RequireKnownToHumans, bool AllowNeutralPlanets,
        bool IgnoreHostilityOfStartPlanet, bool IgnoreHostilityOfDestPlanet )
    {
        List<Planet> result = new List<Planet>();
        if ( StartPlanet == null || DestPlanet == null || StartPlanet == DestPlanet )
            return result;
        // Adjacent planets are a direct hop, whatever the filters.
        if ( StartPlanet.LinkedPlanets.Contains( DestPlanet ) )
        {
            result.Add( DestPlanet );
            return result;
        }
        if ( !AllowHostilePlanets && !IgnoreHostilityOfDestPlanet && GetIsHostileTo( DestPlanet, PlayerNumber ) )
            return result;

        List<Planet> destinations = new List<Planet>();
        destinations.Add( DestPlanet );
        int[] distances = this.FillDistancesFromPlanets( destinations, PlayerNumber, AllowHostilePlanets, RequireKnownToHumans,
            AllowNeutralPlanets, IgnoreHostilityOfStartPlanet ? StartPlanet : null );
        FillPathDownhill( StartPlanet, distances, result );
        return result;
    }

    /// <summary>
    /// The route for a ship to the nearest planet whose owner is on its team; empty when it is
    /// already at one or none can be reached.
    /// </summary>
    public List<Planet> GetPathToNearestFriendlyPlanetSimOnly( ForegroundObject Ship, bool AvoidHostilePlanets )
    {
        List<Planet> result = GetNextWorkingPathList( WorkingSet_GetPathToNearestFriendlyPlanetSimOnly, ref nextRawIndex_GetPathToNearestFriendlyPlanetSimOnly );
        if ( Ship.CurrentPlanet == null )
            return result;
        List<Planet> targets = new List<Planet>();
        for ( int i = 0; i < this.planets.Count; i++ )
        {
            Planet planet = this.planets[i];
            if ( !planet.IsObstacle && GetIsFriendlyTo( planet, Ship.UnitData.PlayerNumber ) )
                targets.Add( planet );
        }
        this.FillPathToNearestPlanetInList( Ship, targets, AvoidHostilePlanets, result );
        return result;
    }

    /// <summary>
    /// The route for a ship to the nearest planet that humans have never scouted.
    /// </summary>
    public List<Planet> GetPathToNearestUnexploredPlanetSimOnly( ForegroundObject Ship )
    {
        List<Planet> result = GetNextWorkingPathList( WorkingSet_GetPathToNearestUnexploredPlanetSimOnly, ref nextRawIndex_GetPathToNearestUnexploredPlanetSimOnly );
        if ( Ship.CurrentPlanet == null )
            return result;
        List<Planet> targets = new List<Planet>();
        for ( int i = 0; i < this.planets.Count; i++ )
        {
            Planet planet = this.planets[i];
            if ( planet.IsObstacle || planet.IsRemovedFromGame || planet == Ship.CurrentPlanet )
                continue;
            if ( planet.LastScoutedGameSecond <= 0 )
                targets.Add( planet );
        }
        this.FillPathToNearestPlanetInList( Ship, targets, false, result );
        return result;
    }

    /// <summary>
    /// The route for a ship to whichever planet of the list is nearest; empty when the ship is on
    /// one of them or none can be reached. AvoidHostilePlanets keeps the route off planets of other
    /// teams.
    /// </summary>
    public List<Planet> GetPathToNearestPlanetInListSim( ForegroundObject Ship, List<Planet> Planets, bool AvoidHostilePlanets )
    {
        List<Planet> result = GetNextWorkingPathList( WorkingSet_GetPathToNearestPlanetInList, ref nextRawIndex_GetPathToNearestPlanetInListSim );
        if ( Ship.CurrentPlanet == null || Planets == null || Planets.Count == 0 )
            return result;
        this.FillPathToNearestPlanetInList( Ship, Planets, AvoidHostilePlanets, result );
        return result;
    }

    private void FillPathToNearestPlanetInList( ForegroundObject Ship, List<Planet> Targets, bool AvoidHostilePlanets, List<Planet> ListToFill )
    {
        ListToFill.Clear();
        if ( Targets.Count == 0 )
            return;
        int[] distances = this.FillDistancesFromPlanets( Targets, Ship.UnitData.PlayerNumber, !AvoidHostilePlanets, false, true, Ship.CurrentPlanet );
        FillPathDownhill( Ship.CurrentPlanet, distances, ListToFill );
    }

    /// <summary>
    /// The planets scouted longest ago: every scouted planet within LEAST_SCOUTED_BRACKET_SECONDS of
    /// the oldest scouting, oldest first. The list is reused by the next call.
    /// </summary>
    public List<Planet> GetTemporaryListOfPlanetsInLeastScoutedTimeBracket()
    {
        List<Planet> candidates = WorkingSet_GetTemporaryListOfPlanetsInLeastScoutedTimeBracket;
        List<Planet> result = Result_GetTemporaryListOfPlanetsInLeastScoutedTimeBracket;
        candidates.Clear();
        result.Clear();

        int oldestScouting = int.MaxValue;
        for ( int i = 0; i < this.planets.Count; i++ )
        {
            Planet planet = this.planets[i];
            if ( planet.IsObstacle || planet.IsRemovedFromGame || planet.LastScoutedGameSecond <= 0 )
                continue;
            candidates.Add( planet );
            if ( planet.LastScoutedGameSecond < oldestScouting )
                oldestScouting = planet.LastScoutedGameSecond;
        }

        for ( int i = 0; i < candidates.Count; i++ )
        {
            if ( candidates[i].LastScoutedGameSecond <= oldestScouting + LEAST_SCOUTED_BRACKET_SECONDS )
                result.Add( candidates[i] );
        }
        result.Sort( delegate( Planet Left, Planet Right )
        {
            int comparison = Left.LastScoutedGameSecond.CompareTo( Right.LastScoutedGameSecond );
            if ( comparison != 0 )
                return comparison;
            return Left.PlanetNumber.CompareTo( Right.PlanetNumber );
        } );
        candidates.Clear();
        return result;
    }

    /// <summary>
    /// The planets reachable from the ship's planet through planets held by its team. The flags
    /// drop the ship's own planet, planets where the ship can gather no more knowledge, and
    /// planets linked to a planet of another team. The list is reused by the next call.
    /// </summary>
    public List<Planet> GetFriendlyPlanetsConnectedToThisByFriendlyPlanets( ForegroundObject Ship, bool ExcludeCurrentPlanet,
        bool RequireKnowledgeLeftToGather, bool ExcludePlanetsLinkedToHostilePlanets )
    {
        List<Planet> connected = WorkingSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets;
        List<Planet> discarded = WorkingDiscardedSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets;
        List<Planet> filtered = WorkingFilteredSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets;
        connected.Clear();
        discarded.Clear();
        filtered.Clear();

        Planet startPlanet = Ship.CurrentPlanet;
        int playerNumber = Ship.UnitData.PlayerNumber;
        if ( startPlanet == null || !GetIsFriendlyTo( startPlanet, playerNumber ) )
            return filtered;

        // Breadth first over friendly planets; everything else that is met is only remembered as
        // discarded, so it is looked at once.
        connected.Add( startPlanet );
        for ( int index = 0; index < connected.Count; index++ )
        {
            foreach ( Planet linked in connected[index].LinkedPlanets )
            {
                if ( connected.Contains( linked ) || discarded.Contains( linked ) )
                    continue;
                if ( !linked.IsObstacle && GetIsFriendlyTo( linked, playerNumber ) )
                    connected.Add( linked );
                else
                    discarded.Add( linked );
            }
        }

        int maxKnowledge = RequireKnowledgeLeftToGather ? Ship.GetEffectiveMaxKnowledgeCanGather() : 0;
        for ( int i = 0; i < connected.Count; i++ )
        {
            Planet planet = connected[i];
            if ( ExcludeCurrentPlanet && planet == startPlanet )
                continue;
            if ( RequireKnowledgeLeftToGather && Ship.UnitData.Player.KnowledgeFromPlanets[planet.PlanetNumber] >= maxKnowledge )
                continue;
            if ( ExcludePlanetsLinkedToHostilePlanets )
            {
                bool isLinkedToHostile = false;
                foreach ( Planet linked in planet.LinkedPlanets )
                {
                    if ( GetIsHostileTo( linked, playerNumber ) )
                    {
                        isLinkedToHostile = true;
                        break;
                    }
                }
                if ( isLinkedToHostile )
                    continue;
            }
            filtered.Add( planet );
        }
        discarded.Clear();
        return filtered;
    }

    /// <summary>
    /// Replaces the ship's orders with one wormhole order for each planet of the path, in order.
    /// An empty path leaves the orders as they are.
    /// </summary>
    public void SetWormholePathForShip( ForegroundObject Ship, List<Planet> Path )
    {
        if ( Path == null || Path.Count == 0 )
            return;
        Ship.ClearCommands( true, false, false, true );
        for ( int i = 0; i < Path.Count; i++ )
        {
            if ( Path[i] == Ship.CurrentPlanet )
                continue;
            UnitCommand command = UnitCommand.Create();
            command.Fill( UnitCommandType.Wormhole, Path[i].PlanetNumber, 0, 0, 0 );
            Ship.AddCommand( command, false, false );
        }
    }
}
