/*
 * Answers questions about a planet for the AI, map generation and the economy, mostly by scanning
 * the planet's own unit groups, its linked planets, or the players in slots 8 and 9, which this
 * code treats as the AI. Wormhole helpers find the wormhole leading to a given planet, count the
 * non-offroad ones, and compute a cached waiting point kept away from all wormholes. Three
 * importance checks grade how much the planet matters to the AI, and the broadest one builds on
 * the middle one. Salvage from a dying unit goes either to an AI player's pool, scaled by
 * difficulty and elapsed game time, or to the planet itself. Nomad relinking picks the nearest
 * planets by original galaxy position and rebuilds the wormholes only when the chosen links differ
 * from the current ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.IO;
using Ionic.Zip;
using Zenmevel.Universal;
using Steamworks;
using IEnumerator = System.Collections.IEnumerator;

public partial class Planet
{
    /// <summary>
    /// Linear scan of this planet's wormholes. Returns the first one whose endpoint is
    /// TargetPlanet, or null when none leads there.
    /// </summary>
    public OtherObject GetWormholeToPlanet( Planet TargetPlanet )
    {
        for ( int j = 0; j < this.FgWormholes.Count; j++ )
        {
            OtherObject og = this.FgWormholes[ j ];
            if ( og.MobileData.WormholeData.WormholeEndpoint == TargetPlanet )
            {
                return og;
            }
        }
        return null;
    }

    /// <summary>
    /// Counts the wormholes whose far end is not offroad. The endpoint is read without a check, so
    /// every wormhole here must carry wormhole data with an endpoint.
    /// </summary>
    public int GetNonOffroadWormholeCount()
    {
        int Result = 0;
        for ( int i = 0; i < this.FgWormholes.Count; i++ )
        {
            OtherObject Unit = this.FgWormholes[ i ];
            if ( Unit.MobileData.WormholeData.WormholeEndpoint.IsOffroad )
                continue;

            Result++;
        }
        return Result;
    }

    /// <summary>
    /// True when some linked planet is neither an obstacle nor offroad, was originally a home
    /// planet, and is held by a player below slot 8, which this code treats as human. Former
    /// homeworlds now held by the AI do not count.
    /// </summary>
    public bool GetHasAdjacentHumanHomeworld()
    {
        for ( int i = 0; i < this.LinkedPlanets.Count; i++ )
        {
            Planet p = this.LinkedPlanets[ i ];
            if ( p.IsObstacle )
                continue;
            if ( p.IsOffroad )
                continue;
            if ( !p.WasOriginallyHomePlanet )
                continue;
            if ( p.ControllingPlayer >= 8 )
                continue;

            return true;
        }
        return false;
    }

    /// <summary>
    /// Breadth-first search over planet links that reports whether Other can be reached from this
    /// planet. A planet always counts as connected to itself.
    /// </summary>
    public bool MapGenOnly_GetIsConnectedByAnyLinksTo( Planet Other )
    {
        if ( this == Other )
            return true;

        // ToExplore serves as both the queue and a seen list. The loop index walks it while new
        // neighbours are appended, so the loop ends once no unseen planets remain. Both lists are
        // searched with Contains, so the cost grows roughly with the square of the number of
        // planets reached.
        List<Planet> ToExplore = new List<Planet>();
        ToExplore.AddRange( this.LinkedPlanets );

        List<Planet> Explored = new List<Planet>();
        Explored.Add( this );

        for ( int i = 0; i < ToExplore.Count; i++ )
        {
            Planet Unit = ToExplore[ i ];
            // Other is detected when it is taken from the queue, not when it is added. A direct
            // neighbour is therefore found on the first pass through the initial link list.
            if ( Unit == Other )
                return true;

            Explored.Add( Unit );
            for ( int j = 0; j < Unit.LinkedPlanets.Count; j++ )
            {
                Planet checking = Unit.LinkedPlanets[ j ];
                if ( ToExplore.Contains( checking ) )
                    continue;
                if ( Explored.Contains( checking ) )
                    continue;

                ToExplore.Add( checking );
            }
        }
        return false;
    }

    /// <summary>
    /// Broadest importance check. Anything mildly important qualifies, and so does a planet holding
    /// a capturable fabricator or core turret controller, matched here by ship type rather than
    /// object type.
    /// </summary>
    public bool GetIsAtLeastSlightlyImportantToTheAI()
    {
        if ( this.GetIsAtLeastMildlyImportantToTheAI() )
            return true;

        for ( int i = 0; i < this.FgCapturablesGood.Count; i++ )
        {
            ForegroundObject Unit = this.FgCapturablesGood[ i ];
            switch ( Unit.UnitData.Immutable.ShipType )
            {
                case ShipType.FabricatorCore:
                case ShipType.FabricatorExperimental:
                case ShipType.FabricatorExperimentalStarship:
                case ShipType.CoreTurretController:
                
                    return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Middle importance check. It is true for planets that have had a core shield generator this
    /// session, were original home planets, or are core AI planets. It is also true for planets
    /// holding certain advanced capturables, and for planets where either AI player has a broken
    /// golem.
    /// </summary>
    public bool GetIsAtLeastMildlyImportantToTheAI()
    {
        if ( this.HasEverHadCoreShieldGeneratorDuringThisSession )
            return true;
        if ( this.WasOriginallyHomePlanet )
            return true;
        if ( this.IsCoreAIPlanet )
            return true;

        for ( int i = 0; i < this.FgCapturablesGood.Count; i++ )
        {
            ForegroundObject Unit = this.FgCapturablesGood[ i ];
            switch ( Unit.UnitData.Immutable.Type )
            {
                
                case ForegroundObjectType.AdvancedResearchStation:
                case ForegroundObjectType.AdvancedFactory:
                case ForegroundObjectType.AISuperTerminal:
                case ForegroundObjectType.AdvancedStarshipConstructor:

                    return true;
            }
        }
        // Slots 8 and 9 are the two players this code treats as AI throughout.
        for ( int i = 8; i <= 9; i++ )
        {
            Player p = Game.Instance.players[ i ];
            for ( int j = 0; j < p.BrokenGolems.Count; j++ )
            {
                ForegroundObject Unit = p.BrokenGolems[ j ];
                if ( Unit.CurrentPlanet != this )
                    continue;

                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Narrowest check: only original home planets, core AI planets and planets with a capturable
    /// super terminal count.
    /// </summary>
    public bool GetIsAtVeryImportantToTheAI()
    {
        if ( this.WasOriginallyHomePlanet )
            return true;
        if ( this.IsCoreAIPlanet )
            return true;

        for ( int i = 0; i < this.FgCapturablesGood.Count; i++ )
        {
            ForegroundObject Unit = this.FgCapturablesGood[ i ];
            switch ( Unit.UnitData.Immutable.Type )
            {               
                case ForegroundObjectType.AISuperTerminal:

                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Only the host queues a planet update for the AI thread. The command carries the planet
    /// number, its current controller, and whether PlayerHomePlanet is 0 or more.
    /// </summary>
    private void UpdateAIThreadOnThisPlanet()
    {
        if ( !Game.Instance.IsGameHostNonSim )
            return;

        AILoop.Instance.QueueAICommand( AICommand.Create( AICommandType.PlanetUpdate,
                                                            this.PlanetNumber,
                                                            this.ControllingPlayer,
                                                            this.PlayerHomePlanet >= 0 ) );
    }

    /// <summary>
    /// Returns where units should wait near TargetWormhole. A null wormhole yields the fixed point
    /// (1000, 1000), and when the AI mod flag at index 9 is set, the wormhole centre itself is
    /// used. Otherwise the point is computed once per destination planet and cached.
    /// </summary>
    public ZenmevelPoint GetStandardWaitPoint( OtherObject TargetWormhole )
    {
        if ( TargetWormhole == null )
            return ZenmevelPoint.Create(1000,1000);
        if ( Game.Instance.Options.AIMods[ 9 ] )
            return TargetWormhole.LocationCenter;

        // The cache is keyed by the wormhole's destination planet number, so each wormhole on this
        // planet gets its own entry.
        int cacheKey = TargetWormhole.MobileData.WormholeData.WormholeEndpoint.PlanetNumber;
        ZenmevelPoint Result = this.tempComputed_GetNonCommandStationWaitPoint.GetItemForKey( cacheKey );
        // (0, 0) means there is no cached entry. A computed point landing exactly on (0, 0) is
        // replaced by the wormhole centre below, so a stored value is never mistaken for a missing
        // one.
        if ( Result.X == 0 && Result.Y == 0 )
        {
            //seed semi-randomly
            MersenneTwister rand = new MersenneTwister( Game.Instance.MapRandomSeed );
            // Advancing the generator PlanetNumber times gives each planet a different but
            // repeatable position in the map seed's sequence.
            for ( int i = 0; i < this.PlanetNumber; i++ )
                rand.Next();

            Result = this.GetPointNearTargetAwayFromWormholes( TargetWormhole.LocationCenter, 20000, rand );
            if ( Result.X == 0 && Result.Y == 0 )
                Result = TargetWormhole.LocationCenter;

            this.tempComputed_GetNonCommandStationWaitPoint.SetItemForKey( cacheKey, Result );
        }
        return Result;
    }
    /// <summary>
    /// Samples points on a circle of radius Distance around TargetWormholePoint, stepping the angle
    /// by DisplayOnly_MAX_ALTERNATE_GALAXY_LAYOUTS degrees from 0 up to 360. It keeps the sample
    /// whose nearest wormhole is farthest away.
    /// </summary>
    private ZenmevelPoint GetPointNearTargetAwayFromWormholes( ZenmevelPoint TargetWormholePoint, int Distance, MersenneTwister randomToUse )
    {
        List<OtherObject> wormholes = this.FgWormholes;

        //Hand back the point furthest from all wormholes
        ZenmevelPoint bestLocation = ZenmevelPoint.ZeroZeroInstance;
        int bestDistance = -1;
        for ( int i = 0; i < 360; i+= DisplayOnly_MAX_ALTERNATE_GALAXY_LAYOUTS )
        {
            ZenmevelPoint point = Mat.GetPointFromCircleCenter( TargetWormholePoint, (FInt)Distance, (FInt)i );
            // 9000000 is the starting nearest distance. With no wormholes every sample scores
            // exactly that, so the sample at angle 0 is kept, because later samples must score
            // strictly higher.
            int lowestDistance = 9000000;
            foreach ( OtherObject Unit in wormholes )
            {
                lowestDistance = Math.Min( lowestDistance, Mat.ApproxDistanceBetweenPointsFast( point, Unit.LocationCenter ) );
            }
            // The strict comparison means ties keep the earlier angle, so the result is the same
            // each time for a given layout.
            if ( bestDistance == -1 || lowestDistance > bestDistance )
            {
                bestLocation = point;
                bestDistance = lowestDistance;
            }
        }

        if ( bestDistance == -1 )
            return TargetWormholePoint; //sentinal

        return bestLocation;
    }
    
    /// <summary>
    /// This is used to figure out, during creation for various resource giving types, whether or not the relevant ship cap has been met
    /// </summary>
    /// <param name="Type"></param>
    /// <param name="Player"></param>
    /// <returns></returns>
    public int GetNumberOfHumanPerPlanetCapUnitsOfThisTypeAndPlayer( ForegroundObjectType Type, int Player )
    {
        // Counts units in the per-planet cap group that match both the type and the owning player
        // exactly; other players' units do not count toward this player's cap.
        int Result = 0;
        for ( int i = 0; i < this.FgPerPlanetShipCapUnits.Count; i++ )
        {
            ForegroundObject Unit = this.FgPerPlanetShipCapUnits[ i ];
            if ( Unit.UnitData.Immutable.Type != Type )
                continue;
            if ( Unit.UnitData.PlayerNumber != Player )
                continue;

            Result++;
        }
        return Result;
    }

    /// <summary>
    /// True if either AI player has a fabricator on this planet whose type is not one of the hacked
    /// constructor types.
    /// </summary>
    public bool GetHasAIControlledFabricator()
    {
        for ( int x = 8; x <= 9; x++ )
        {
            Player p = Game.Instance.players[ x ];
            for ( int i = 0; i < p.Fabricators.Count; i++ )
            {
                ForegroundObject Unit = p.Fabricators[ i ];
                if ( Unit.CurrentPlanet != this )
                    continue;
                if ( HackingLogic.Instance.HackedConstructorTypes.Contains( Unit.UnitData.Immutable.Type ) )
                    continue;

                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Same test for advanced factories and then advanced starship constructors, per AI player; the
    /// first match returns.
    /// </summary>
    public bool GetHasAIControlledAdvancedConstructor()
    {
        for ( int x = 8; x <= 9; x++ )
        {
            Player p = Game.Instance.players[ x ];
            for ( int i = 0; i < p.AdvancedFactories.Count; i++ )
            {
                ForegroundObject Unit = p.AdvancedFactories[ i ];
                if ( Unit.CurrentPlanet != this )
                    continue;
                if ( HackingLogic.Instance.HackedConstructorTypes.Contains( Unit.UnitData.Immutable.Type ) )
                    continue;

                return true;
            }
            for ( int i = 0; i < p.AdvancedStarshipConstructors.Count; i++ )
            {
                ForegroundObject Unit = p.AdvancedStarshipConstructors[ i ];
                if ( Unit.CurrentPlanet != this )
                    continue;
                if ( HackingLogic.Instance.HackedConstructorTypes.Contains( Unit.UnitData.Immutable.Type ) )
                    continue;

                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Handles the salvage a dying unit leaves behind; nothing happens when its salvage value is
    /// zero or less.
    /// </summary>
    public void CheckForAddingSalvageOnDeath( ForegroundUnitType DataOnUnitDoingTheDying, ForegroundObject Killer )
    {
        FInt Amount = DataOnUnitDoingTheDying.SalvageValue;

        if ( Amount > 0 )
        {
            //if somebody was killed by a Reprocessor mimed by an AI, always give the salvage to the AI use it for the Mime purposes
            bool isRepro = Killer != null && Killer.UnitData.Immutable.IsReprocessor && Killer.UnitData.Player.Type == PlayerType.AI && Killer.ActionStatus != ActionStatus.MinorFaction;
            // Salvage goes to an AI pool when an AI reprocessor outside the minor faction state
            // made the kill, when the planet has no command station, or when an AI owns the
            // station. Otherwise the whole amount, truncated to an integer, is added to the
            // planet's AvailableSalvage.
            if ( isRepro || this.OrbitalCommandStation == null || this.OrbitalCommandStation.UnitData.Player.Type == PlayerType.AI )
            {
                Player pr = Game.Instance.players[ 8 ];
                Player pe = Game.Instance.players[ 9 ];
                Player p; //used for determining the player to generate salvage for
                // In a tutorial player 8 is always picked, and the bonus below is withheld, so
                // tutorials never grow an AI salvage pool.
                if ( Game.Instance.CurrentTutorial != null )
                    p = pr;
                else
                {
                    if ( this.OrbitalCommandStation == null )
                    {
                        // With no station to name an owner, the AI whose pool rose from zero at
                        // the earlier or equal game second gets the salvage. For example, if
                        // player 8's pool rose at second 500 and player 9's at 300, player 9 gets
                        // it.
                        if ( pr.GameSecondOfLastTimeAISalvageIncreasedFromZero <= pe.GameSecondOfLastTimeAISalvageIncreasedFromZero )
                            p = pr;
                        else
                            p = pe;
                    }
                    else
                    {
                        p = isRepro ? Killer.UnitData.Player : this.OrbitalCommandStation.UnitData.Player;
                    }
                }
                FInt AIDifficultyEffectOnKillSalvage;
                // The difficulty factor rises piecewise: 0.05 per level below 7, then steeper
                // bands up to 1.0 at difficulty 10 and above. Example: difficulty 6 gives 0.05 × 6
                // = 0.30, and difficulty 8 gives 0.5.
                if ( p.AIDifficulty >= 10 )
                    AIDifficultyEffectOnKillSalvage = Mat.One;
                else if ( p.AIDifficulty >= 9 )
                    AIDifficultyEffectOnKillSalvage = FInt.FromParts( 0, 700 ) + FInt.FromParts( 0, 300 ) * ( p.AIDifficulty - 9 ); //going from 0.7 to 1.0
                else if ( p.AIDifficulty >= 8 )
                    AIDifficultyEffectOnKillSalvage = FInt.FromParts( 0, 500 ) + FInt.FromParts( 0, 200 ) * ( p.AIDifficulty - 8 ); //going from 0.5 to 0.7
                else if ( p.AIDifficulty >= 7 )
                    AIDifficultyEffectOnKillSalvage = FInt.FromParts( 0, 350 ) + FInt.FromParts( 0, 150 ) * ( p.AIDifficulty - 7 ); //going from 0.35 to 0.5
                else
                    AIDifficultyEffectOnKillSalvage = FInt.FromParts( 0, 050 ) * p.AIDifficulty; //going from 0.05 to 0.35

                FInt TimeMod;
                // TimeMod ramps linearly from 0 at the start to 1 at 7200 game seconds and stays
                // at 1 after that; for example, game second 1800 gives 1800 / 7200 = 0.25.
                if ( Game.Instance.GameSecond >= ( 30 * 60 * 4 ) ) //2 hours
                    TimeMod = Mat.One;
                else if ( Game.Instance.GameSecond <= 0 ) 
                    TimeMod = Mat.Zero;
                else
                    TimeMod = (FInt)Game.Instance.GameSecond / (FInt)7200;

                int bonus;
                // Worked example: salvage value 10, difficulty 10, game second 7200 and a salvage
                // multiplier of 1 give 10 × 1 × 1 × 1 × 4 = 40. IntValue then drops any fraction,
                // so a small product can come out as 0 and grant nothing.
                FInt FractionResult = Amount * AIDifficultyEffectOnKillSalvage * TimeMod * p.AITypeData.SalvageMultiplier * 4; //a VERY high mod
                bonus = FractionResult.IntValue;

                if ( bonus > 0 && Game.Instance.CurrentTutorial == null )
                {
                    // The timestamp is refreshed only when the pool moves from zero or below to
                    // positive; it is the value the player choice above compares.
                    if ( p.AISalvage <= 0 )
                        p.GameSecondOfLastTimeAISalvageIncreasedFromZero = Game.Instance.GameSecond;
                    p.AISalvage += bonus;
                    // Only units that both attack and move are counted by type for mimic
                    // reprisals, and only for AI types that send them.
                    if ( p.AITypeData.SendsMimicReprisals && DataOnUnitDoingTheDying.AttackPower > 0 && DataOnUnitDoingTheDying.MoveSpeed > 0 )
                    {
                        p.MimeSalvagedTypes[DataOnUnitDoingTheDying.Immutable.Type]++;
                    }
                }
            }
            else
            {
                this.AvailableSalvage += Amount.IntValue;
            }
        }
    }

    /// <summary>
    /// Sets the bonus type and drops both cached images.
    /// </summary>
    public void SetStartingBonusShipType( ShipType NewBonusType )
    {
        this.StartingBonusShipType = NewBonusType;
        this.StartingBonusShipTypeImage = null; //want to redo this
        this.StartingBonusShipTypeBorderImage = null; //want to redo this
    }

    /// <summary>
    /// This is used to figure out tech levels for reinforcements
    /// That means it is only for the AI, and only on planets that they might reinforce on
    /// It is also used for general spawning purposes
    /// </summary>
    /// <param name="player"></param>
    public int GetReinforcementTechLevel( Player player )
    {
        // Starts from the planet's original AI tech level, raised to at least 1.
        int AITechLevel = this.AIOriginalTechLevel;
        if ( AITechLevel < 1 )
            AITechLevel = 1;

        // Core AI planets, and original homeworlds held by players 8 or above, go straight to
        // level 4.
        if ( this.IsCoreAIPlanet || ( this.WasOriginallyHomePlanet && this.ControllingPlayer >= 8 ) )
        {
            AITechLevel = 4;
            if ( Game.Instance.GameSettings.EnableReinforcementLogging )
                Player.tempBuffer_ReinforcementsLoggingMainThread.Add( "since FromPlanet is core or homeworld, AITechLevel = " ).Add( AITechLevel.ToString() ).Add( Environment.NewLine );
        }
        // The flag adds one extra level, but never raises the level above 4.
        if ( player.AITypeData.GetsHighTechLevels && AITechLevel < 4 )
        {
            AITechLevel++;
            if ( Game.Instance.GameSettings.EnableReinforcementLogging )
                Player.tempBuffer_ReinforcementsLoggingMainThread.Add( "since player's AITypeData has the GetsHighTechLevels flag, AITechLevel = " ).Add( AITechLevel.ToString() ).Add( Environment.NewLine );
        }

        // Example: an original level of 0 becomes 1, or 2 with GetsHighTechLevels; a core planet
        // stays at 4 whether or not the flag is set.
        return AITechLevel;
    }

    /// <summary>
    /// Returns true if the wormholes were changed, or false if no links needed altering
    /// </summary>
    public bool DoNomadRelinkingLogic( bool IsDuringMapGen )
    {
        // Candidates are all other planets that are not obstacles, offroad, nomadic or removed.
        // Each one gets its distance from this planet's original galaxy position stored in its
        // WorkingDistanceFromTargetPlanet field, which the sort below reads.
        List<Planet> ValidLinks = new List<Planet>();
        for ( int i = 0; i < Game.Instance.planets.Count; i++ )
        {
            Planet p = Game.Instance.planets[ i ];
            if ( p == this )
                continue;
            if ( p.IsObstacle ||
                 p.IsOffroad ||
                 p.IsNomad ||
                 p.IsRemovedFromGame )
                continue;
            ValidLinks.Add( p );
            p.WorkingDistanceFromTargetPlanet = Mat.ApproxDistanceBetweenPointsFast( this.GalaxyLocationOriginalCenter, p.GalaxyLocationOriginalCenter );
        }

        ValidLinks.Sort( delegate ( Planet Left, Planet Right )
        {
            return Left.WorkingDistanceFromTargetPlanet.CompareTo( Right.WorkingDistanceFromTargetPlanet );
        } );

        List<Planet> FinalLinks = new List<Planet>();
        // Up to three links are taken, nearest first. The closest candidate is always linked
        // however far away it is; the second and third are linked only if within 200. Example:
        // candidates at 150, 180 and 250 give two links, while candidates at 300 and 320 give one.
        while ( FinalLinks.Count < 3 && ValidLinks.Count > 0 )
        {
            if ( FinalLinks.Count > 0 )
            {
                if ( ValidLinks[0].WorkingDistanceFromTargetPlanet > 200 )
                {
                    break;
                }
            }
            FinalLinks.Add( ValidLinks[ 0 ] );
            ValidLinks.RemoveAt( 0 );
        }

        if ( !IsDuringMapGen )
        {
            bool linkConfigurationChanged = false;
            // A change is any difference in count, or in planet number at the same position. The
            // same planets in a different order also count as changed and trigger relinking.
            if ( this.LinkedPlanets.Count != FinalLinks.Count )
                linkConfigurationChanged = true;
            else
            {
                for ( int i = 0; i < this.LinkedPlanets.Count && i < FinalLinks.Count; i++ )
                {
                    if ( this.LinkedPlanets[ i ] == null )
                    {
                        linkConfigurationChanged = true;
                        break;
                    }
                    else if ( FinalLinks[ i ] == null )
                    {
                        linkConfigurationChanged = true;
                        break;
                    }
                    else if ( this.LinkedPlanets[ i ].PlanetNumber != FinalLinks[ i ].PlanetNumber )
                    {
                        linkConfigurationChanged = true;
                        break;
                    }
                }
            }
            if ( !linkConfigurationChanged )
                return false;

            // Existing links are removed only once a change is confirmed. During map generation
            // this step is skipped and the new links are simply added.
            this.UnlinkFromWormholeGrid();
        }

        for ( int i = 0; i < FinalLinks.Count; i++ )
        {
            Planet ToLinkTo = FinalLinks[ i ];
            this.AddLinkedPlanet( ToLinkTo );
        }

        if ( !IsDuringMapGen )
        {
            // Outside map generation, wormholes are spawned for the new links, related wormhole
            // orders are cancelled, and the nomad logic is flagged to refresh the AI thread's view
            // of the wormhole grid.
            this.SpawnNecessaryWormholes( true, null, null, false );
            this.CancelAllRelatedWormholeOrders();
            MinorFactionLogic_NomadPlanets.Instance.NeedToUpdateAIThreadOnWormholeGrid = true;
        }
        return true;
    }
}
