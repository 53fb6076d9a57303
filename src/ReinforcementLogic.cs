using System;
using System.Collections.Generic;

/// <summary>
/// AI reinforcements: each time an AI player's reinforcement counter fills, one of its planets that
/// reinforces gets new defenders of the planet's reinforcement ship types, bought through game
/// commands on the host.
/// </summary>
public static class ReinforcementLogic
{
    private const int MAX_SHIPS_PER_REINFORCEMENT = 50;

    private static readonly List<Planet> temp_CandidatePlanets = new List<Planet>();
    private static readonly List<ForegroundObjectType> temp_Types = new List<ForegroundObjectType>();

    /// <summary>
    /// The types of the list whose ship type is one of the planet's reinforcement types; when none
    /// of them is, or the planet has no such types, the whole list. The given list is not changed.
    /// </summary>
    public static List<ForegroundObjectType> PruneFGTypeListAccordingToPlanetReinforcementTypes( List<ForegroundObjectType> Types, Planet Planet, Player Player )
    {
        List<ForegroundObjectType> result = new List<ForegroundObjectType>();
        for ( int i = 0; i < Types.Count; i++ )
        {
            ForegroundUnitType unitType = Player.UnitTypes[(int)Types[i]];
            if ( unitType == null )
                continue;
            if ( IsReinforcementType( Planet, unitType.Immutable.ShipType ) )
                result.Add( Types[i] );
        }
        if ( result.Count == 0 )
            result.AddRange( Types );
        return result;
    }

    private static bool IsReinforcementType( Planet Planet, ShipType Type )
    {
        if ( Type == ShipType.None )
            return false;
        return Type == Planet.PrimaryReinforcementType || Type == Planet.SecondaryReinforcementType || Type == Planet.TertiaryReinforcementType;
    }

    /// <summary>
    /// One reinforcement for the AI player: a random planet of its own that reinforces gets ships of
    /// its reinforcement types worth the player's AI progress times its reinforcement multiplier.
    /// </summary>
    public static void DoReinforcementsLogic( Player Player )
    {
        temp_CandidatePlanets.Clear();
        for ( int i = 0; i < Game.Instance.planets.Count; i++ )
        {
            Planet planet = Game.Instance.planets[i];
            if ( planet.ControllingPlayer != Player.Number || planet.IsObstacle || planet.IsOffroad || !planet.IsLikelyToReinforce )
                continue;
            temp_CandidatePlanets.Add( planet );
        }
        if ( temp_CandidatePlanets.Count == 0 )
            return;
        Planet target = temp_CandidatePlanets[Game.Instance.GameRandomSim.Next( 0, temp_CandidatePlanets.Count )];

        temp_Types.Clear();
        for ( int i = 0; i < Player.UnitTypes.Length; i++ )
        {
            ForegroundUnitType unitType = Player.UnitTypes[i];
            if ( unitType == null || unitType.Strength <= FInt.Zero || unitType.MoveSpeed <= 0 )
                continue;
            if ( IsReinforcementType( target, unitType.Immutable.ShipType ) )
                temp_Types.Add( unitType.Immutable.Type );
        }
        if ( temp_Types.Count == 0 )
            return;

        FInt budget = (FInt)Player.AIProgressionLevelEffective * Player.AITypeData.ReinforcementsMultiplier;
        ZenmevelPoint spawnPoint = target.OrbitalCommandStation != null ? target.OrbitalCommandStation.LocationCenter : ZenmevelPoint.Create( 0, 0 );
        if ( target.FgNonWormholeNonSpecialForcesGuardPosts.Count > 0 )
            spawnPoint = target.FgNonWormholeNonSpecialForcesGuardPosts[Game.Instance.GameRandomSim.Next( 0, target.FgNonWormholeNonSpecialForcesGuardPosts.Count )].LocationCenter;

        int shipsSent = 0;
        while ( budget > FInt.Zero && shipsSent < MAX_SHIPS_PER_REINFORCEMENT )
        {
            ForegroundObjectType type = temp_Types[Game.Instance.GameRandomSim.Next( 0, temp_Types.Count )];
            budget -= Player.UnitTypes[(int)type].Strength;
            GameCommand command = GameCommand.Create( GameCommandType.AIBuyShip, false );
            command.Fill( -1, (int)type, Player.Number, target.PlanetNumber, spawnPoint.X, spawnPoint.Y, -33 );
            Game.Instance.RequestGameCommand( command );
            shipsSent++;
        }
        if ( Game.Instance.GameSettings.EnableReinforcementLogging )
            Player.tempBuffer_ReinforcementsLoggingMainThread.Add( "Reinforced " ).Add( target.Name ).Add( " with " ).Add( shipsSent ).Add( " ships" ).Add( Environment.NewLine );
    }

    public static void ReinitializeAtEndOfGame()
    {
        temp_CandidatePlanets.Clear();
        temp_Types.Clear();
    }
}
