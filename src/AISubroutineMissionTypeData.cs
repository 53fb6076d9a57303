/*
 * Holds the AI rules for each AISubroutineMissionType: a static table with one instance per enum
 * value, plus methods that decide three things. These are whether a mission type is possible
 * galaxy-wide, whether a planet qualifies as its target, and how strongly a planet is preferred.
 * Initialize must run before Lookup or ListOfAll are read. GetIsMissionAllowedByCurrentGalaxyState
 * reuses GetIsPlanetValidTarget for the planet-based types and scans
 * AILoop.Instance.globalPlanetsList, while GetPriorityValueForPlanet ranks candidate planets. An
 * unhandled type raises an assertion failure and falls back to false or 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Steamworks;
using Zenmevel.Universal;

public class AISubroutineMissionTypeData
{
    public readonly AISubroutineMissionType Type = AISubroutineMissionType.Length;

    public AISubroutineMissionTypeData( AISubroutineMissionType Type )
    {
        this.Type = Type;
    }

    #region static stuff
    public static readonly List<AISubroutineMissionTypeData> ListOfAll = new List<AISubroutineMissionTypeData>();
    /// <summary>
    /// Sized by the Length sentinel, so each value from None to Length - 1 has a slot, indexed by
    /// its integer value. Slots stay null until Initialize runs.
    /// </summary>
    public static readonly AISubroutineMissionTypeData[] Lookup = new AISubroutineMissionTypeData[ (int)AISubroutineMissionType.Length ];
    private static bool HasInitialized = false;
    
    public static void Initialize()
    {
        // Repeat calls return here, so ListOfAll never gains duplicate entries.
        if ( HasInitialized )
            return;

        HasInitialized = true;
        
        AISubroutineMissionTypeData NewData;
        // The cast comparison stops before the Length sentinel, so only real values get an
        // instance, each stored at its own integer index.
        for ( AISubroutineMissionType curType = AISubroutineMissionType.None; (int)curType < (int) AISubroutineMissionType.Length; curType++ )
        {
            NewData = new AISubroutineMissionTypeData( curType );
            ListOfAll.Add( NewData );
            Lookup[ (int)curType ] = NewData;
        }
    }
    #endregion

    public bool GetIsMissionAllowedByCurrentGalaxyState( int ShipLookingForMissionBasicTeamNumber )
    {
        switch ( Type )
        {
            case AISubroutineMissionType.AttackPlanet:
            case AISubroutineMissionType.DefendPlanet:
            case AISubroutineMissionType.BuildSubroutineFacility:
            case AISubroutineMissionType.BuildDefensiveStructure:
            case AISubroutineMissionType.ColonizePlanet:
                // The mission is allowed as soon as one planet passes GetIsPlanetValidTarget. An
                // empty planet list gives false.
                for ( int i = 0; i < AILoop.Instance.globalPlanetsList.Count; i++ )
                {
                    //This checks for any planets that could actually be a target in the first place.
                    if ( GetIsPlanetValidTarget( AILoop.Instance.globalPlanetsList[ i ], ShipLookingForMissionBasicTeamNumber ) )
                        return true;
                }
                return false;
            // Allowed without any galaxy check. RecoverArtifact is the only one of these that
            // GetIsPlanetValidTarget handles; asking it about the others raises an assertion
            // failure.
            case AISubroutineMissionType.ReplenishDrones:
            case AISubroutineMissionType.RefitModules:
            case AISubroutineMissionType.LevelUp:
            case AISubroutineMissionType.ReinforcePlanet:
            case AISubroutineMissionType.NukePlanet:
            case AISubroutineMissionType.RecoverArtifact:
                return true;
            // The Dyson steps must come in order. An antagonizer is allowed only when no
            // antagonizer or converter exists anywhere and at least one DysonSphereGolem does.
            case AISubroutineMissionType.BuildDysonAntagonizer:
                if ( AILoop.Instance.GetGalaxyWideCountOfSpecialType( ForegroundObjectType.DysonAntagonizer ) > 0 )
                    return false;

                if ( AILoop.Instance.GetGalaxyWideCountOfSpecialType( ForegroundObjectType.DysonConverter ) > 0 )
                    return false;

                if ( AILoop.Instance.GetGalaxyWideCountOfSpecialType( ForegroundObjectType.DysonSphereGolem ) <= 0 )
                    return false;

                return true;
            // A converter needs an existing antagonizer, no existing converter, and a golem. With
            // one golem and one antagonizer this returns true, and it turns false once a converter
            // appears.
            case AISubroutineMissionType.BuildDysonConverter:
                if ( AILoop.Instance.GetGalaxyWideCountOfSpecialType( ForegroundObjectType.DysonAntagonizer ) <= 0 )
                    return false;

                if ( AILoop.Instance.GetGalaxyWideCountOfSpecialType( ForegroundObjectType.DysonConverter ) > 0 )
                    return false;

                if ( AILoop.Instance.GetGalaxyWideCountOfSpecialType( ForegroundObjectType.DysonSphereGolem ) <= 0 )
                    return false;

                return true;

            // Existing annihilators never block this step; only a converter and a golem are
            // required.
            case AISubroutineMissionType.BuildDysonAnnihilator:
                if ( AILoop.Instance.GetGalaxyWideCountOfSpecialType( ForegroundObjectType.DysonConverter ) <= 0 )
                    return false;

                if ( AILoop.Instance.GetGalaxyWideCountOfSpecialType( ForegroundObjectType.DysonSphereGolem ) <= 0 )
                    return false;

                return true;

            default:
                ZenmevelDebugging.ProcessAssertionFailure( "AISubroutineMissionTypeData.GetIsMissionAllowedByCurrentGalaxyState: unexpected mission type " + Type );
                return false;
        }
    }

    public bool GetIsPlanetValidTarget( AIPlanet Planet, int ShipLookingForMissionBasicTeamNumber )
    {
        switch ( Type )
        {
            // The searching team must own the planet, and the planet must link to a planet whose
            // controller is not on the same team. Offroad links are skipped, so a planet whose
            // only hostile neighbours are offroad fails.
            case AISubroutineMissionType.DefendPlanet:
            case AISubroutineMissionType.BuildSubroutineFacility:
            case AISubroutineMissionType.BuildDefensiveStructure:
                if ( ShipLookingForMissionBasicTeamNumber != AIPlayer.PlayerToTeam( Planet.ControllingPlayer ) )
                    return false;

                for ( int i = 0; i < Planet.LinkedPlanets.Count; i++ )
                {
                    AIPlanet linkedPlanet = Planet.LinkedPlanets[ i ];
                    if ( linkedPlanet.IsOffroad )
                        continue;

                    if ( !AIPlayer.AreSameTeam( Planet.ControllingPlayer, linkedPlanet.ControllingPlayer ) )
                        return true; // we border an enemy of ours

                }
                return false;
            // Mirrors the defend case from the other side. The planet must have an owner outside
            // the searching team and must touch, through a non-offroad link, a planet not on its
            // owner's team.
            case AISubroutineMissionType.AttackPlanet:
                if ( Planet.ControllingPlayer < 0 )
                    return false; // don't target unowned planets
                
                if ( ShipLookingForMissionBasicTeamNumber == AIPlayer.PlayerToTeam( Planet.ControllingPlayer ) )
                    return false;

                for ( int i = 0; i < Planet.LinkedPlanets.Count; i++ )
                {
                    AIPlanet linkedPlanet = Planet.LinkedPlanets[ i ];
                    if ( linkedPlanet.IsOffroad )
                        continue;

                    if ( !AIPlayer.AreSameTeam( Planet.ControllingPlayer, linkedPlanet.ControllingPlayer ) )
                        return true; // we border an enemy of ours
                }

                return false;
            // The planet's own owner is not checked. It qualifies when it was never a home planet
            // and any non-offroad neighbour belongs to the searching team.
            case AISubroutineMissionType.ColonizePlanet:
                if ( Planet.WasOriginallyHomePlanet )
                    return false;

                for ( int i = 0; i < Planet.LinkedPlanets.Count; i++ )
                {
                    AIPlanet linkedPlanet = Planet.LinkedPlanets[ i ];
                    if ( linkedPlanet.IsOffroad )
                        continue;

                    if ( ShipLookingForMissionBasicTeamNumber == AIPlayer.PlayerToTeam( linkedPlanet.ControllingPlayer ) )
                        return true; // we border this planet, or are on it and it's new.
                }
                return false;
            // Needs a planet owned by the searching team that was not a home planet and has no
            // non-offroad neighbour that was one. A planet with no links passes.
            case AISubroutineMissionType.RecoverArtifact:
                if ( ShipLookingForMissionBasicTeamNumber != AIPlayer.PlayerToTeam( Planet.ControllingPlayer ) )
                    return false;

                if ( Planet.WasOriginallyHomePlanet )
                    return false;

                for ( int i = 0; i < Planet.LinkedPlanets.Count; i++ )
                {
                    AIPlanet linkedPlanet = Planet.LinkedPlanets[ i ];
                    if ( linkedPlanet.IsOffroad )
                        continue;

                    if ( linkedPlanet.WasOriginallyHomePlanet )
                        return false; //cannot get artifacts near home factions
                }
                return true; // no no home factions near/on it
            // Uses the same ownership and home-planet rules as RecoverArtifact.
            case AISubroutineMissionType.BuildDysonAntagonizer:
               if ( ShipLookingForMissionBasicTeamNumber != AIPlayer.PlayerToTeam( Planet.ControllingPlayer ) )
                    return false;

                if ( Planet.WasOriginallyHomePlanet )
                    return false;

                for ( int i = 0; i < Planet.LinkedPlanets.Count; i++ )
                {
                    AIPlanet linkedPlanet = Planet.LinkedPlanets[ i ];
                    if ( linkedPlanet.IsOffroad )
                        continue;

                    if ( linkedPlanet.WasOriginallyHomePlanet )
                        return false; //cannot build next to home factions
                }

                return true; // no no home factions near/on it
            case AISubroutineMissionType.BuildDysonConverter:
            {
                // TeamUnits is indexed directly by the basic team number, so that number must be a
                // valid index. The planet qualifies only if this team already has an antagonizer
                // counted on it.
                AIUnitRollup rollup = Planet.TeamUnits[ ShipLookingForMissionBasicTeamNumber ];
                if ( rollup.AlliedShipTypeCounts[ (int)ForegroundObjectType.DysonAntagonizer ] > 0 )
                    return true;

                return false;
            }
            case AISubroutineMissionType.BuildDysonAnnihilator:
            {
                // Same pattern one step later in the chain: the team needs a converter on this
                // planet.
                AIUnitRollup rollup = Planet.TeamUnits[ ShipLookingForMissionBasicTeamNumber ];
                if ( rollup.AlliedShipTypeCounts[ (int)ForegroundObjectType.DysonConverter ] > 0 )
                    return true;

                return false;
            }
            default:
                ZenmevelDebugging.ProcessAssertionFailure( "AISubroutineMissionTypeData.GetIsPlanetValidTarget: unexpected mission type " + Type );
                return false;
        }
    }

    /// <summary>
    /// DoesOpponentTeamHaveReplaceableMkIVCapacity only affects the first group of types; the other
    /// types ignore it.
    /// </summary>
    public int GetPriorityValueForPlanet( AIPlanet Planet, bool DoesOpponentTeamHaveReplaceableMkIVCapacity )
    {
        switch ( Type )
        {
            case AISubroutineMissionType.AttackPlanet:
            case AISubroutineMissionType.DefendPlanet:
            case AISubroutineMissionType.BuildSubroutineFacility:
            case AISubroutineMissionType.BuildDefensiveStructure:
            case AISubroutineMissionType.ColonizePlanet:
            {
                // These three weights go to SpecialAISubroutineLogic.AssignPlanetPriority, which
                // computes the score, so all five types share one ranking.
                int protectionBaseScore          = 1000;
                int opponentDistancePrefScore    = 100;
                int friendlyDistancePrefScore    = 20;
                return SpecialAISubroutineLogic.AssignPlanetPriority( DoesOpponentTeamHaveReplaceableMkIVCapacity, protectionBaseScore, opponentDistancePrefScore, friendlyDistancePrefScore, Planet );
            }
            case AISubroutineMissionType.RecoverArtifact:
            {
                // The score drops tenfold per jump past 3. Distance 3 gives 1000, 4 gives 100, 5
                // gives 10, and 6 or more gives 0. Anything below 3, including 0 or a negative
                // value, gives 1.
                int distanceToEnemy = Planet.GetDistanceToBorderOfFriendlyTerritory( AIPlanetSearchFlags.FullRules );
                switch ( distanceToEnemy )
                {
                    case 3:
                        return 1000;
                    case 4:
                        return 100;
                    case 5:
                        return 10;
                    default:
                        if ( distanceToEnemy >= 6 )
                            return 0;
                        return 1; // default/default fleet missions
                }

            }
            case AISubroutineMissionType.BuildDysonAntagonizer:
            {
                // Uses the Safest search flags instead of FullRules. Only a distance of exactly 2
                // scores 1000; every other distance scores 0.
                int distanceToEnemy = Planet.GetDistanceToBorderOfFriendlyTerritory( AIPlanetSearchFlags.Safest );
                switch ( distanceToEnemy )
                {
                    case 2:
                        return 1000;
                    case 3:
                        return 0;
                    case 4:
                        return 0;
                    case 5:
                        return 0;
                    default:
                        if ( distanceToEnemy >= 7 )
                            return 0;
                        return 0;
                }
            }
            // Every valid target gets the same score, so priority does not separate the planets
            // GetIsPlanetValidTarget accepted.
            case AISubroutineMissionType.BuildDysonConverter:
            case AISubroutineMissionType.BuildDysonAnnihilator:
            {
                return 1000;
            }
            default:
                ZenmevelDebugging.ProcessAssertionFailure( "AISubroutineMissionTypeData.GetPriorityValueForPlanet: unexpected mission type " + Type );
                return 0;
        }
    }
}
