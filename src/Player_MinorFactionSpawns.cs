using System;
using System.Collections.Generic;

/// <summary>
/// The minor factions this (AI) player spawns: marauders, resistance fighters, mining golems,
/// rebelling colonies and roaming enclaves. As for the preservation wardens, only the host sends
/// the buy commands, marked as the minor faction's own spawn, so their positions come from the
/// non-simulation random source.
/// </summary>
public partial class Player
{
    private const int MinorFactionSpawnMarker = -97;

    private void Helper_RequestMinorFactionSpawn( ForegroundObjectType Type, Planet Planet, int X, int Y )
    {
        if ( !Game.Instance.IsGameHostNonSim )
            return;
        GameCommand gameCommand = GameCommand.Create( GameCommandType.AIBuyShip, false );
        gameCommand.Fill( new object[] { -1, (int)Type, this.Number, Planet.PlanetNumber, X, Y, MinorFactionSpawnMarker } );
        Game.Instance.RequestGameCommand( gameCommand );
    }

    /// <summary>
    /// Spawns up to UnitCount ships, no more than the counter holds, scattered around one random
    /// point within the square root of SpreadSquared of it; every tenth is an advanced ship. The
    /// ships spawned are taken from the counter.
    /// </summary>
    private void Helper_SpawnMinorFactionGroup( Planet Planet, ref int Counter, int UnitCount, int SpreadSquared,
        ForegroundObjectType NormalType, ForegroundObjectType AdvancedType )
    {
        int count = UnitCount;
        if ( count > Counter )
            count = Counter;
        if ( count < 1 )
            count = 1;
        int spread = (int)Math.Sqrt( SpreadSquared );
        int centerX = Configuration.NonSimRandom.Next( 4000, 10000 );
        int centerY = Configuration.NonSimRandom.Next( 4000, 10000 );
        for ( int i = 0; i < count; i++ )
        {
            ForegroundObjectType type = ( i % 10 == 9 ) ? AdvancedType : NormalType;
            int x = centerX + Configuration.NonSimRandom.Next( -spread, spread + 1 );
            int y = centerY + Configuration.NonSimRandom.Next( -spread, spread + 1 );
            this.Helper_RequestMinorFactionSpawn( type, Planet, x, y );
        }
        Counter -= count;
        if ( Counter < 0 )
            Counter = 0;
    }

    public void SpawnMarauders( Planet Planet, ref int Counter, int UnitCount, int SpreadSquared )
    {
        this.Helper_SpawnMinorFactionGroup( Planet, ref Counter, UnitCount, SpreadSquared,
            ForegroundObjectType.HumanMarauderNormalCombatShip, ForegroundObjectType.HumanMarauderAdvancedCombatShip );
    }

    public void SpawnResistanceFighters( Planet Planet, ref int Counter, int UnitCount, int SpreadSquared )
    {
        this.Helper_SpawnMinorFactionGroup( Planet, ref Counter, UnitCount, SpreadSquared,
            ForegroundObjectType.HumanResistanceNormalCombatShip, ForegroundObjectType.HumanResistanceAdvancedCombatShip );
    }

    /// <summary>
    /// One golem; the timer of the next spawn starts now.
    /// </summary>
    public void SpawnMiningGolem( Planet Planet )
    {
        this.LastMiningGolemGameSecond = Game.Instance.GameSecond;
        this.Helper_RequestMinorFactionSpawn( ForegroundObjectType.MiningGolem, Planet,
            Configuration.NonSimRandom.Next( 4000, 10000 ), Configuration.NonSimRandom.Next( 4000, 10000 ) );
    }

    /// <summary>
    /// One rebelling colony; the timer of the next rebellion starts now.
    /// </summary>
    public void SpawnRebelColony( Planet Planet )
    {
        this.LastRebelColonyGameSecond = Game.Instance.GameSecond;
        this.Helper_RequestMinorFactionSpawn( ForegroundObjectType.RebellingHumanColony, Planet,
            Configuration.NonSimRandom.Next( 4000, 10000 ), Configuration.NonSimRandom.Next( 4000, 10000 ) );
    }

    /// <summary>
    /// Works like the preservation warden check: the counter ticks faster at higher option levels,
    /// and when full an enclave allied to the humans appears on a random AI planet that is neither
    /// a homeworld nor a core planet. A forced spawn (major alert) skips the wait once.
    /// </summary>
    private void CheckForRoamingEnclaveSpawn()
    {
        bool forceSpawn = this.ForceRoamingEnclaveSpawnOnNextCheck;
        // Cleared before the option check, so a forced spawn is used exactly once.
        this.ForceRoamingEnclaveSpawnOnNextCheck = false;

        int intensity = Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.NeinzulRoamingEnclaves];
        if ( intensity < 1 && !forceSpawn )
            return;
        // Level 1 ticks every 100 seconds, level 10 every 10.
        int secondsPerCounterTick = intensity >= 1 && intensity <= 10 ? 110 - 10 * intensity : 60;
        if ( Game.Instance.GameSecond % secondsPerCounterTick != 0 && !forceSpawn )
            return;
        this.RoamingEnclaveCounter++;
        const int counterMax = 60;
        if ( this.RoamingEnclaveCounter < counterMax && !forceSpawn )
            return;

        CheckForRoamingEnclaveSpawn_PossibleSpawnPlanets.Clear();
        foreach ( Planet planet in Game.Instance.planets )
        {
            if ( planet.ControllingPlayer < 8 ) continue;
            if ( planet.IsObstacle ) continue;
            if ( planet.IsOffroad ) continue;
            if ( planet.PlayerHomePlanet >= 0 || planet.IsCoreAIPlanet ) continue;
            CheckForRoamingEnclaveSpawn_PossibleSpawnPlanets.Add( planet );
        }
        if ( CheckForRoamingEnclaveSpawn_PossibleSpawnPlanets.Count == 0 )
            return;
        // The simulation random stream, so every machine picks the same planet.
        Planet spawnAt = CheckForRoamingEnclaveSpawn_PossibleSpawnPlanets[Game.Instance.GameRandomSim.Next( 0, CheckForRoamingEnclaveSpawn_PossibleSpawnPlanets.Count )];
        CheckForRoamingEnclaveSpawn_PossibleSpawnPlanets.Clear();
        this.Helper_RequestMinorFactionSpawn( ForegroundObjectType.NeinzulRoamingEnclaveHumanAlly, spawnAt,
            Configuration.NonSimRandom.Next( 4000, 10000 ), Configuration.NonSimRandom.Next( 4000, 10000 ) );
        this.RoamingEnclaveCounter = 0;
    }
}
