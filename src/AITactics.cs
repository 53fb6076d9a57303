using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// The AI thread's unit orders. It works on its own copy of the galaxy (AIPlanet, AIUnit) and acts
/// only by requesting game commands, which come back through the turns like anyone's orders. A
/// unit whose last command has not come back yet is left alone.
/// </summary>
public static class AITactics
{
    /// <summary>
    /// A waiting ship that drifts more than a quarter of this from its wait point goes back to it.
    /// </summary>
    private const int COMBAT_ENGAGE_RANGE = 6000;
    private const int REFERENCE_AI_DIFFICULTY = 7;

    #region Orders
    private static string ToIdList( List<AIUnit> Units )
    {
        StringBuilder builder = new StringBuilder();
        for ( int i = 0; i < Units.Count; i++ )
        {
            if ( builder.Length > 0 )
                builder.Append( ',' );
            builder.Append( Units[i].FGObjectNumber );
        }
        return builder.ToString();
    }

    private static void Send( GameCommand Command, List<AIUnit> Units )
    {
        for ( int i = 0; i < Units.Count; i++ )
            Units[i].LastAICommand = Command.AICommand;
        AILoop.Instance.RequestCommand( Command );
    }

    /// <summary>
    /// Orders the units that may take orders to attack the target; true when an order went out.
    /// </summary>
    public static bool Attack( List<AIUnit> Units, int TargetNumber, int SlowestBoostableSpeed, int SlowestNonBoostableSpeed, bool IsOverride, bool HoldFire, bool SkipUnitsAlreadyOnTarget )
    {
        List<AIUnit> ready = new List<AIUnit>();
        for ( int i = 0; i < Units.Count; i++ )
        {
            AIUnit unit = Units[i];
            if ( !unit.GetMayAcceptMoreCommands() || unit.FGObjectNumber == TargetNumber )
                continue;
            if ( SkipUnitsAlreadyOnTarget && unit.ObjectToKillNumber == TargetNumber )
                continue;
            ready.Add( unit );
        }
        if ( ready.Count == 0 )
            return false;
        GameCommand command = GameCommand.Create( GameCommandType.SetAttackTarget, true );
        command.Fill( ToIdList( ready ), TargetNumber, IsOverride ? 2 : 0, HoldFire ? 1 : 0, SlowestBoostableSpeed, SlowestNonBoostableSpeed, 0 );
        Send( command, ready );
        return true;
    }

    public static void Move( AIUnit Unit, ZenmevelPoint Destination, int SlowestBoostableSpeed, int SlowestNonBoostableSpeed )
    {
        if ( !Unit.GetMayAcceptMoreCommands() )
            return;
        List<AIUnit> units = new List<AIUnit>();
        units.Add( Unit );
        GameCommand command = GameCommand.Create( GameCommandType.SetMoveDestination, true );
        command.Fill( Unit.FGObjectNumber.ToString(), Destination.X, Destination.Y, 0, 0, SlowestBoostableSpeed, SlowestNonBoostableSpeed );
        Send( command, units );
    }

    public static bool SetWormholePath( AIUnit Unit, string Path, bool StorePath )
    {
        List<AIUnit> units = new List<AIUnit>();
        units.Add( Unit );
        return SetWormholePath( units, Path, StorePath );
    }

    /// <summary>
    /// Sends the units along the path (planet numbers joined with ':'); with StorePath the units
    /// remember their next and final planet at once, so the AI does not reroute them before the
    /// order comes back.
    /// </summary>
    public static bool SetWormholePath( List<AIUnit> Units, string Path, bool StorePath )
    {
        if ( Path == null || Path.Length == 0 )
            return false;
        List<AIUnit> ready = new List<AIUnit>();
        for ( int i = 0; i < Units.Count; i++ )
        {
            if ( Units[i].GetMayAcceptMoreCommands() )
                ready.Add( Units[i] );
        }
        if ( ready.Count == 0 )
            return false;
        if ( StorePath )
        {
            string[] steps = Path.Split( ':' );
            int first = Convert.ToInt32( steps[0] );
            int last = Convert.ToInt32( steps[steps.Length - 1] );
            for ( int i = 0; i < ready.Count; i++ )
            {
                ready[i].NextWormholePathPlanetNumber = first;
                ready[i].UltimateWormholePathDestinationPlanetNumber = last;
            }
        }
        GameCommand command = GameCommand.Create( GameCommandType.SetWormholePath, true );
        command.Fill( ToIdList( ready ), Path, 0, 0, 0, 0, 0 );
        Send( command, ready );
        return true;
    }

    /// <summary>
    /// How readily the AI attacks: 1 at the reference difficulty, more above it and less below. For
    /// a null player, the mean of the AI players in the game.
    /// </summary>
    public static FInt GetOverallAIEagernessToAttackMultiplier( AIPlayer Player )
    {
        if ( Player != null )
            return Player.AIDifficulty / REFERENCE_AI_DIFFICULTY;
        FInt total = FInt.Zero;
        int count = 0;
        for ( int i = 8; i < AILoop.Instance.players.Length; i++ )
        {
            if ( AILoop.Instance.players[i] == null )
                continue;
            total += AILoop.Instance.players[i].AIDifficulty;
            count++;
        }
        if ( count == 0 )
            return FInt.One;
        return total / ( count * REFERENCE_AI_DIFFICULTY );
    }
    #endregion

    #region Per-step tactics
    /// <summary>
    /// On every planet with enemies, the AI's idle military ships attack the enemy closest to them,
    /// wherever on the planet it stands.
    /// Those are the behaviours that an attack turns Normal (None, Normal, PlantaryRoamer); threat
    /// fleets, special forces and the strategic reserve follow their own logic on the main thread.
    /// </summary>
    public static void ShipCombatTactics()
    {
        List<AIPlanet> planets = AILoop.Instance.globalPlanetsList;
        for ( int p = 0; p < planets.Count; p++ )
        {
            AIUnitRollup rollup = planets[p].TeamUnits[1];
            if ( rollup == null || rollup.EnemyUnits.Count == 0 )
                continue;
            for ( int i = 0; i < rollup.AlliedMilitaryShips.Count; i++ )
            {
                AIUnit unit = rollup.AlliedMilitaryShips[i];
                if ( unit.ObjectToKillNumber >= 0 || unit.IsSelfBuilding || !unit.AIBehaviorType.GetMayRevertToNormalWhenAttacking() )
                    continue;
                AIUnit target = GetClosest( unit.LocationCenter, rollup.EnemyUnits );
                List<AIUnit> units = new List<AIUnit>();
                units.Add( unit );
                Attack( units, target.FGObjectNumber, 0, 0, false, false, true );
            }
        }
    }

    private static AIUnit GetClosest( ZenmevelPoint From, List<AIUnit> Candidates )
    {
        AIUnit best = null;
        int bestDistance = int.MaxValue;
        for ( int i = 0; i < Candidates.Count; i++ )
        {
            int distance = Mat.DistanceBetweenPoints( From, Candidates[i].LocationCenter );
            if ( distance < bestDistance )
            {
                bestDistance = distance;
                best = Candidates[i];
            }
        }
        return best;
    }

    /// <summary>
    /// Ships that were told to wait somewhere go back to their wait point once they have drifted
    /// off it with nothing to fight.
    /// </summary>
    public static void ShipWaiting()
    {
        List<AIUnit> units = AILoop.Instance.globalUnitsList;
        for ( int i = 0; i < units.Count; i++ )
        {
            AIUnit unit = units[i];
            if ( unit.GameSecondWaitOrderWasGiven < 0 || unit.ObjectToKillNumber >= 0 || Mat.IsPointEmpty( unit.WaitPoint ) )
                continue;
            if ( Mat.DistanceBetweenPoints( unit.LocationCenter, unit.WaitPoint ) > COMBAT_ENGAGE_RANGE / 4 )
                Move( unit, unit.WaitPoint, 0, 0 );
        }
    }

    /// <summary>
    /// Threat ships on their way to a planet that no longer has any human presence drop the path,
    /// where their behaviour lets it be cancelled (not the fleets, the reserve or the roamers).
    /// </summary>
    public static void CheckForCancellingNormalThreatWormholePaths()
    {
        List<AIUnit> units = AILoop.Instance.globalUnitsList;
        for ( int i = 0; i < units.Count; i++ )
        {
            AIUnit unit = units[i];
            if ( !unit.AIBehaviorType.MayHaveWormholePathCancelledPreemptivelyWhenUltimateTargetIsNoLongerDesirable() || unit.UltimateWormholePathDestinationPlanet == null )
                continue;
            AIUnitRollup target = unit.UltimateWormholePathDestinationPlanet.TeamUnits[1];
            if ( target == null || target.EnemyUnits.Count > 0 || !unit.GetMayAcceptMoreCommands() )
                continue;
            unit.UltimateWormholePathDestinationPlanetNumber = -1;
            unit.UltimateWormholePathDestinationPlanet = null;
            unit.NextWormholePathPlanetNumber = -1;
            unit.NextWormholePathPlanet = null;
            GameCommand command = GameCommand.Create( GameCommandType.StopUnit, true );
            command.Fill( unit.FGObjectNumber.ToString() );
            List<AIUnit> one = new List<AIUnit>();
            one.Add( unit );
            Send( command, one );
        }
    }

    /// <summary>
    /// The AI's ships run by a subroutine (its special ships) plan and carry out their missions.
    /// </summary>
    public static void SubroutineTactics()
    {
        SpecialAISubroutineLogic.BuildCurrentOngoingMissionData();
        List<AIPlanet> planets = AILoop.Instance.globalPlanetsList;
        for ( int p = 0; p < planets.Count; p++ )
        {
            AIUnitRollup rollup = planets[p].TeamUnits[1];
            if ( rollup == null )
                continue;
            for ( int i = 0; i < rollup.AlliedAIUnitsWithUniqueBehavior.Count; i++ )
            {
                if ( rollup.AlliedAIUnitsWithUniqueBehavior[i].SubroutineType != AISubroutineType.None )
                    SpecialAISubroutineLogic.PlanAndExecuteMissions( rollup.AlliedAIUnitsWithUniqueBehavior[i] );
            }
        }
    }

    /// <summary>
    /// Carriers are made where waves arrive; the AI thread has nothing to add to that.
    /// </summary>
    public static void CarrierCreationChecks()
    {
    }

    /// <summary>
    /// Non-combat ships (engineers, rebuilders) go to the nearest allied command station when they
    /// stand on a planet with enemies and no allied military.
    /// </summary>
    public static void ShipNonCombatTactics()
    {
        List<AIPlanet> planets = AILoop.Instance.globalPlanetsList;
        for ( int p = 0; p < planets.Count; p++ )
        {
            AIUnitRollup rollup = planets[p].TeamUnits[1];
            if ( rollup == null || rollup.EnemyToAIMilitary.Count == 0 || rollup.AlliedMilitaryShips.Count > 0 )
                continue;
            for ( int i = 0; i < rollup.AlliedAINonCombatUnits.Count; i++ )
            {
                AIUnit unit = rollup.AlliedAINonCombatUnits[i];
                AIUnit station = GetClosest( unit.LocationCenter, rollup.AlliedCommandStations );
                if ( station != null )
                    Move( unit, station.LocationCenter, 0, 0 );
            }
        }
    }

    /// <summary>
    /// Forgets targets and guarded units that have left the game, so the units count as idle again.
    /// </summary>
    public static void CleanupShips()
    {
        List<AIUnit> units = AILoop.Instance.globalUnitsList;
        for ( int i = 0; i < units.Count; i++ )
        {
            AIUnit unit = units[i];
            if ( unit.ObjectToKillNumber >= 0 && AILoop.Instance.TryGetAIUnit( unit.ObjectToKillNumber, false ) == null )
            {
                unit.ObjectToKillNumber = -1;
                unit.ObjectToKill = null;
            }
            if ( unit.GuardingUnitNumber >= 0 && AILoop.Instance.TryGetAIUnit( unit.GuardingUnitNumber, false ) == null )
            {
                unit.GuardingUnitNumber = -1;
                unit.GuardingUnit = null;
            }
        }
    }

    /// <summary>
    /// Units that only last a set time are scrapped once that time has passed since they came in.
    /// </summary>
    public static void CheckForLatentRemovals()
    {
        List<AIUnit> units = AILoop.Instance.globalUnitsList;
        for ( int i = 0; i < units.Count; i++ )
        {
            AIUnit unit = units[i];
            if ( unit.UnitData == null || unit.ExistedSinceGameSecond < 0 )
                continue;
            int lifetime = unit.UnitData.Immutable.AutoScrapsAfterThisManySeconds;
            if ( lifetime <= 0 || AILoop.Instance.GameSecond - unit.ExistedSinceGameSecond < lifetime || !unit.GetMayAcceptMoreCommands() )
                continue;
            AIRouting.AIScrapShip( unit );
        }
    }
    #endregion
}
