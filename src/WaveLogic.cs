/*
 * Builds and launches AI attack waves on the host. TriggerNormalWave picks source planets through
 * FindValidEnemyPlanetEntryPoints or the nearby fallback, then calls CreateWaveToPlanet once per
 * wave. CreateWaveToPlanet spends a strength budget in stages through the two picking helpers and
 * sends the finished InboundWave as an AddInboundWave game command. The planet searches keep
 * scratch values on the planets themselves (WorkingInt, WorkingDistanceFromTargetPlanet) and in a
 * static planet array, so each search's results last only until the next search runs.
 * GetTargetPlanetForCounterWave and TriggerCPA set up counterattacks and cross-planet attacks;
 * TriggerCPA adds its wave to the wave lists directly instead of through a command.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Text;

using Zenmevel.Universal;

public static class WaveLogic
{
    /// <summary>
    /// Tally of the units picked by the schizo branch of Helper_PickUnitsForWave, used only to
    /// write its "** Picked" log lines. It is static and shared by every call, so that branch
    /// clears it on entry and counts from an earlier call never carry over. The non-schizo branch
    /// does not touch it.
    /// </summary>
    private static readonly ZenmevelSparseLookup<ForegroundObjectType, int> loggingStatic_Helper_PickUnitsForWave = ZenmevelSparseLookup<ForegroundObjectType, int>.Create();

    /// <summary>
    /// Sets every slot of the scratch array that FindDistancesFromPlanets fills back to null, so no
    /// Planet from a finished game stays reachable through this static field. The array keeps its
    /// length of 500.
    /// </summary>
    public static void ReinitializeAtEndOfGame()
    {
        for (int i = 0; i < workingPlanetArray_FindDistancesFromPlanets.Length; i++)
        {
            workingPlanetArray_FindDistancesFromPlanets[i] = null;
        }
    }

    /// <summary>
    /// Entry point for a regular wave. It settles the AIP to use, may hand the wave to the
    /// exo-attack path, and then, on the host only, picks source planets and targets and calls
    /// CreateWaveToPlanet once per wave. A forceWavePlanetNumber of -1 means no forced planet; any
    /// value of zero or more is used directly as an index into Game.Instance.planets.
    /// </summary>
    public static void TriggerNormalWave( Player player, ForegroundObjectType ForceWaveType, int forceWavePlanetNumber, int waveArrivalTime, bool useBeachhead, FInt WaveStrength, bool canWarpAnywhere, int overrideAIP, 
        string WaveSource, WaveOverrideType UseOverrideBehavior)
    {
        int effectiveAIP;
        // An overrideAIP of zero or more is used as is, and -1 or below falls back to the player's
        // effective AIP. The result reaches CreateWaveToPlanet as EffectiveAIP, where it sets the
        // promotion ratio.
        if ( overrideAIP >= 0 )
            effectiveAIP = overrideAIP;
        else
            effectiveAIP = player.AIProgressionLevelEffective;

        // AI types with a positive exo multiplier turn plain waves into exo attacks scaled by that
        // multiplier, e.g. strength 40 with multiplier 1.5 becomes an exo attack of 60. A forced
        // type, a forced planet or any override keeps the normal wave path. This check comes
        // before the host check below, so it is not limited to the host.
        if ( player.AITypeData.UsesExoAttacksInsteadOfWavesWithThisMultiplier > Mat.Zero &&
             ForceWaveType == ForegroundObjectType.None &&
             forceWavePlanetNumber == -1 &&
             UseOverrideBehavior == WaveOverrideType.NoOverride )
        {
            EventAttackLogic.Instance.TriggerWaveSubstitueExo( player, WaveStrength * player.AITypeData.UsesExoAttacksInsteadOfWavesWithThisMultiplier );
            return; //don't actually make a wave...
        }

        // Everything below uses NonSimRandom and ends in CreateWaveToPlanet's game command
        // request, so only the host runs it.
        if ( !Game.Instance.IsGameHostNonSim ) return;

        // AI types flagged for youngster logic always get it. Under the Schizophrenic modifier any
        // other AI type gets it on 75 of 100 rolls, since Next(0,100) yields 0 to 99 and 0 to 74
        // pass. The value goes to CreateWaveToPlanet as IsSchizo, which selects the mixed-type
        // branch in Helper_PickUnitsForWave.
        bool useNeinzulYoungsterLogic = false;
        if ( player.AITypeData.GetsNeinzulYoungsterLogic )
        {
            useNeinzulYoungsterLogic = true;
        }
        else if (Game.Instance.Options.AIMods[(int)AIModifier.Schizophrenic] )
        {
            if ( Configuration.NonSimRandom.Next( 0, 100 ) < 75 )
                useNeinzulYoungsterLogic = true;
        }
        //use this value later for picking


        //attempt to create a wave
        int numWaves;
        // A forced type or any override always means one wave. Otherwise, when the game counts
        // more than one human player or extra homeworld, a coin flip splits the strength into two
        // half-strength waves. For example, 300 becomes two waves of 150, each with its own source
        // and target.
        if (ForceWaveType != ForegroundObjectType.None || UseOverrideBehavior != WaveOverrideType.NoOverride )
            numWaves = 1; //don't want to double up on certain kinds of multiplayer waves
        else if ( Game.Instance.Options.TotalHumanPlayerPlusExtraHomeworldsCount > 1 && Configuration.NonSimRandom.NextBool() )
        {
            numWaves = 2;
            WaveStrength /= 2;
        }
        else
            numWaves = 1;

        //first we need to get a valid set of planets to send waves from
        Dictionary<Planet, List<Planet>> enemyPlanetToValidEntry = FindValidEnemyPlanetEntryPoints( player, true, canWarpAnywhere, forceWavePlanetNumber );
        // The entry map is still consulted in the wave loop when a planet is forced. If the forced
        // planet is a key of the map and holds a non-AI command station, a target is drawn from
        // its list.
        Planet forcedWavePlanet = null;
        if ( forceWavePlanetNumber >= 0 )
            forcedWavePlanet = Game.Instance.planets[forceWavePlanetNumber];

        // Source priority: a forced planet alone; else every key of the entry map in shuffled
        // order, unless ExtraStrongNearbyAIs is on; else, at difficulty 6 and up or under that
        // modifier, the planets nearest to player-held planets. With ExtraStrongNearbyAIs the
        // map's keys are never used, even when there are some. At lower difficulty with no entries
        // the list stays empty and no wave is made.
        List<Planet> validPlanetsFromWhichWavesCanBeSent = new List<Planet>();
        if ( forcedWavePlanet != null )
            validPlanetsFromWhichWavesCanBeSent.Add(forcedWavePlanet);
        else if ( enemyPlanetToValidEntry.Count > 0 && !Game.Instance.Options.AIMods[(int)AIModifier.ExtraStrongNearbyAIs])
        {
            foreach ( Planet p in enemyPlanetToValidEntry.Keys )
            {
                validPlanetsFromWhichWavesCanBeSent.Add( p );
            }
            Configuration.Randomize(validPlanetsFromWhichWavesCanBeSent, Configuration.NonSimRandom );
        }
        else if (player.AIDifficulty >= (FInt)6 || Game.Instance.Options.AIMods[(int)AIModifier.ExtraStrongNearbyAIs] )
        {
            List<Planet> additionalIfNoneExist = FindValidNearbyEnemyPlanetEntryPoints(player, canWarpAnywhere);
            validPlanetsFromWhichWavesCanBeSent.AddRange( additionalIfNoneExist );
        }

        // Each wave draws its source planet on its own, so two waves may use the same planet.
        if (validPlanetsFromWhichWavesCanBeSent.Count > 0 )
        {
            //for each wave
            for ( ; numWaves > 0; numWaves-- )
            {
                //pick the actual entry planet
                Planet fromPlanet = validPlanetsFromWhichWavesCanBeSent[Configuration.NonSimRandom.Next(0, validPlanetsFromWhichWavesCanBeSent.Count)];

                Planet toPlanet;
                // When the entry planet holds a non-AI command station, the target is drawn from
                // the planets listed for it in the entry map. A planet that is no key in that map
                // (a forced planet of an AI type that sends no waves) is its own target.
                if (fromPlanet.OrbitalCommandStation != null && fromPlanet.OrbitalCommandStation.UnitData.Player.Type != PlayerType.AI && enemyPlanetToValidEntry.ContainsKey( fromPlanet ) )
                {
                    // This is the list stored in the entry map, so the shuffles reorder it in
                    // place before a random index picks the target. The list holds the key planet
                    // itself and/or the linked AI-team planets added by
                    // FindValidEnemyPlanetEntryPoints.
                    List<Planet> validTargets = enemyPlanetToValidEntry[ fromPlanet ];
                    Configuration.Randomize(validTargets, Configuration.NonSimRandom );
                    Configuration.Randomize(validTargets, Configuration.NonSimRandom );
                    Configuration.Randomize(validTargets, Configuration.NonSimRandom );
                    toPlanet = validTargets[ Configuration.NonSimRandom.Next( 0, validTargets.Count)];
                }
                else
                    toPlanet = fromPlanet;


                // A fresh log buffer is made for each wave when advanced logging is on. A null
                // buffer turns off every log step in the wave builders, which all test LogTarget
                // before appending.
                StringBuilder waveLog = null;
                if ( Game.Instance.GameSettings.EnableAdvancedLogging )
                    waveLog = new StringBuilder();
                CreateWaveToPlanet(player, fromPlanet, toPlanet, waveArrivalTime, effectiveAIP,
                                    player.AITechLevel, WaveStrength, ForceWaveType, useBeachhead,
                                    WaveSource, UseOverrideBehavior, useNeinzulYoungsterLogic, waveLog);
            }
        }

        // When no source planet was found, the AI gains 2400 on its reinforcement counter instead
        // of a wave. AI types flagged for it gain the same amount on top of every wave.
        if ( validPlanetsFromWhichWavesCanBeSent.Count <= 0 || player.AITypeData.GetsAReinforcementWhenItNormallyWouldGetAWave )
            player.ReinforcementCounter += 2400;
    }

    /// <summary>
    /// Turns a strength budget into unit counts and sends the wave. The stages run in order: an
    /// optional tech bump; then either a forced-type fill, or a beachhead, mimic salvage, fleet
    /// ships by wave type, starships and AI-type extras. Each stage spends a budget derived from
    /// WaveStrength. The counts are then split into direct and carrier groups and sent as an
    /// AddInboundWave command.
    /// </summary>
    public static void CreateWaveToPlanet( Player player, Planet ToPlanet, Planet FromPlanet, int GameSecondToEmerge, int EffectiveAIP, int AITechLevel, FInt WaveStrength, ForegroundObjectType ForcedType, bool UseBeachhead, 
        string WaveSource, WaveOverrideType UseOverrideBehavior, bool IsSchizo, StringBuilder LogTarget)
    {
        // Header of this wave's log entry, followed by the starting WaveStrength. Everything
        // appended to LogTarget is written to an info file near the end of this method.
        if ( LogTarget != null )
        {
            LogTarget.Append( "Starting CreateWaveToPlanet at Game Time: " ).Append( Configuration.ToTimespanString(Game.Instance.GameSecond) );
            if ( player != null )
            {
                LogTarget.Append( " ; Player.AIType: " ).Append( player.AITypeData.AITypes[0].ToString() );
                LogTarget.Append( " ; Player.AIDifficulty: " ).Append( player.AIDifficulty.ReadableString );
            }
            LogTarget.Append( " ; EffectiveAIP: " ).Append( EffectiveAIP );
            LogTarget.Append( " ; AITechLevel: " ).Append( AITechLevel.ToString() );
            LogTarget.Append( " ; IsSchizo: " ).Append( IsSchizo.ToString() );
            LogTarget.Append( Environment.NewLine );
            LogTarget.Append( "WaveStrength = " ).Append(WaveStrength.ReadableString).Append( Environment.NewLine );
            LogTarget.Append( Environment.NewLine );
        }

        //if the player wants super high tech levels, then up it...
        if ( player.AITypeData.GetsHighTechLevels )
        {
            // Technologist bump: tech 2 becomes 3, and 4 stays 4. AITechLevel is used below as a
            // 1-based index into five-entry arrays (index AITechLevel - 1), so the cap keeps this
            // bump inside those arrays.
            AITechLevel++;
            if ( AITechLevel > 4 )
                AITechLevel = 4;

            if ( LogTarget != null )
                LogTarget.Append( "since technologist AI, AITechLevel = Min(4,AITechLevel+1) = " ).Append(AITechLevel).Append( Environment.NewLine );
        }


        //create a unit collection and put it into here
        ZenmevelSparseLookup<ForegroundObjectType, int> objectsToBuild = ZenmevelSparseLookup<ForegroundObjectType, int>.Create();
        // The player's wave buy table, indexed by BuyCategory; each helper call reads one
        // category's SubTypes from it. Every stage adds into objectsToBuild, so counts that
        // different stages add for the same type are summed.
        Buy[] buyCategories = player.AIBuyCategoriesWave;

        // A forced type skips every other stage. The loop adds one unit per whole or partial point
        // of strength: WaveStrength 3.5 runs i = 0, 1, 2, 3 and yields four units, while 3 yields
        // three. No beachhead, starships or extras are added.
        if ( ForcedType != ForegroundObjectType.None )
        {
            for (int i = 0; i < WaveStrength; i++)
            {
                objectsToBuild[ForcedType]++;
            }
        }
        else
        {
            // workingStrength is the fleet-ship budget that the later stages spend down;
            // WaveStrength itself is left unchanged.
            FInt workingStrength = WaveStrength;
            // Beachhead tiers in tech order: AITechLevel 1 takes the first entry and 4 takes the
            // fourth.
            ForegroundObjectType[] beachHeadTypes = new ForegroundObjectType[] { ForegroundObjectType.AIBeachhead, ForegroundObjectType.AIBeachheadII, ForegroundObjectType.AIBeachheadIII, ForegroundObjectType.AIBeachheadIV, ForegroundObjectType.AIBeachheadV };
            // Beachheads go only to planets that were not originally home planets. The beachhead
            // takes half the budget whatever its own cost, so 200 strength becomes 100 for fleet
            // ships plus one beachhead.
            if ( UseBeachhead && !ToPlanet.WasOriginallyHomePlanet )
            {
                workingStrength /= 2;
                objectsToBuild[beachHeadTypes[AITechLevel - 1]]++;

                if ( LogTarget != null )
                    LogTarget.Append( "Adding a beachhead, so FleetShipBudget /= 2 = " ).Append( workingStrength.ReadableString ).Append( Environment.NewLine );
            }


            #region Fleet Ships
            // Snapshot taken after the beachhead halving. The starship budget and every AI-type
            // extra budget are multiples of this value, so they stay the same when fleet-ship
            // picking overshoots or is skipped.
            FInt originalFleetShipBudget = workingStrength;
            if ( LogTarget != null )
            {
                LogTarget.Append( "= FleetShipBudget for this wave's fleet ships = " ).Append( workingStrength.ReadableString ).Append( Environment.NewLine );
                LogTarget.Append( Environment.NewLine );
            }
            // The wave type stays Normal for any override and for Neinzul-youngster AI types.
            // Otherwise three separate rolls are tried in order: bomber, stealth, parasite. A
            // chance of 0.2 passes on rolls 0 to 19, and a later type is tried only after every
            // earlier roll has failed. So a 0.5 stealth chance after a 0.5 bomber chance gives
            // stealth about a quarter of the time.
            AIWaveType waveType = AIWaveType.Normal;
            if ( UseOverrideBehavior == WaveOverrideType.NoOverride )
            {
                if ( !player.AITypeData.GetsNeinzulYoungsterLogic )
                {
                    //pick wave type
                    double percentChanceParasiteWave = player.AITypeData.HostOnly_percentChanceParasiteWave;
                    double percentChanceBomberWave = player.AITypeData.HostOnly_percentChanceBomberWave;
                    double percentChanceStealthWave = player.AITypeData.HostOnly_percentChanceStealthWave;
                    if ( Configuration.NonSimRandom.Next( 0, 100 ) < percentChanceBomberWave * 100 )
                        waveType = AIWaveType.Bomber;
                    else if ( Configuration.NonSimRandom.Next( 0, 100 ) < percentChanceStealthWave * 100 )
                        waveType = AIWaveType.Stealth;
                    else if ( Configuration.NonSimRandom.Next( 0, 100 ) < percentChanceParasiteWave * 100 )
                        waveType = AIWaveType.Parasite;

                    if ( LogTarget != null )
                    {
                        LogTarget.Append( "percentChanceParasiteWave (from AI type) = " ).Append( percentChanceParasiteWave.ToString("0.##") ).Append( Environment.NewLine );
                        LogTarget.Append( "percentChanceBomberWave (from AI type) = " ).Append( percentChanceBomberWave.ToString("0.##") ).Append( Environment.NewLine );
                        LogTarget.Append( "percentChanceStealthWave (from AI type) = " ).Append( percentChanceStealthWave.ToString("0.##") ).Append( Environment.NewLine );
                        LogTarget.Append( "= actually chosen WaveType: " ).Append( waveType ).Append( Environment.NewLine );
                        LogTarget.Append( Environment.NewLine );
                    }
                }
            }

            //attempt to reduce the size of the fleet ships by salvage copying....
            bool doNormalFleetShipBuy = true;
            // Mimic reprisal: each salvaged type that has a mime replacement is bought again at
            // its salvaged count on every pass while the budget stays positive. Example: budget
            // 100, mime cost 10 and salvaged count 3 add 3 on each pass (100 to 70 to 40 to 10).
            // The fourth pass can afford only 1 but still adds 3, leaving -20 and ending the loop.
            if ( UseOverrideBehavior == WaveOverrideType.SalvageReprisal &&
                 player.AITypeData.SendsMimicReprisals )
            {
                bool tookMimeSalvage = false;
                while (workingStrength > 0) //just keep going until we run out of budget
                {

                    bool anyValid = false;
                    for (int i = 0; i < player.MimeSalvagedTypes.GetPairCount(); i++ )
                    {
                        ZenmevelSparseLookupPair<ForegroundObjectType, int> pair = player.MimeSalvagedTypes.GetPairByIndex(i);
                        if (player.UnitTypes[(int)pair.Key] == null)
                            continue;
                        ForegroundObjectType typeToUseInstead = player.UnitTypes[(int)pair.Key].Immutable.MimeType; //INVALID if we shouldn't use any mimic version ever.  Otherwise, a type such as AgileSphereFighter1
                        if (typeToUseInstead == ForegroundObjectType.None)
                            continue;

                        int countToUse = pair.Value;
                        if (countToUse <= 0)
                            continue;

                        int originalCount = countToUse;
                        // The cost comes from the replacement type's entry in the player's
                        // UnitTypes, not from the salvaged type's entry.
                        FInt unitCost = player.UnitTypes[(int)typeToUseInstead].GetCostForAIWave();
                        if ( unitCost > Mat.Zero )
                        {
                            // This value is how many replacements the remaining budget buys, e.g.
                            // 35 / 10 = 3.5. It only caps countToUse, which decides whether the
                            // type is taken on this pass.
                            FInt totalCost = workingStrength / unitCost;
                            if ( originalCount > totalCost )
                                countToUse = totalCost.IntValue;
                        }
                        // Zero means not even one replacement fits the remaining budget, so the
                        // type is passed over on this pass. When every type is passed over, the
                        // outer loop ends.
                        if ( countToUse <= 0 )
                            continue;

                        originalCount = pair.Value;

                        tookMimeSalvage = true;
                        anyValid = true;

                        objectsToBuild[typeToUseInstead] += originalCount; //don't use countToUse, cause that may have been modded
                        workingStrength -= unitCost * originalCount;
                    }
                    if ( !anyValid )
                        break;
                }
                // The salvage record is emptied after the attempt whether or not anything was
                // bought, so one salvage feeds at most one reprisal wave.
                player.MimeSalvagedTypes.Clear();


                // Only a reprisal that actually bought mimics replaces the normal fleet-ship
                // purchase. Otherwise the normal purchase still runs with whatever budget remains.
                if ( tookMimeSalvage )
                    doNormalFleetShipBuy = false;
            }

            // Guardian-only and starship-only AI types buy no fleet ships. Instead, this flag adds
            // the whole fleet budget to the starship budget below and turns that stage on at any
            // difficulty. A reprisal that bought mimics leaves the flag false.
            bool isStrengthEquivalentFanatic = false;
            if ( doNormalFleetShipBuy )
            {
                if ( player.AITypeData.UsesOnlyGuardians || player.AITypeData.UsesOnlyStarships )
                {
                    doNormalFleetShipBuy = false;
                    isStrengthEquivalentFanatic = true;
                }
            }

            if ( doNormalFleetShipBuy )
            {
                // promotionRatio is the share of each fleet-ship pick moved up to the next tech
                // tier, and it is 0 below difficulty 5. Otherwise it is where EffectiveAIP sits
                // between the current and next tier thresholds: thresholds 100 and 300 with AIP
                // 150 give (150-100)/(300-100) = 0.25. The other branches clamp it to 0 or 1, and
                // a next threshold of zero or less means no higher tier exists.
                FInt promotionRatio;
                if ( player.AIDifficulty < (FInt)5)
                {
                    promotionRatio = Mat.Zero;
                    if (LogTarget != null)
                        LogTarget.Append( "Diff < 5, so promotionRatio (percent of fleet ships to be bought from next tech level up) = 0" ).Append( Environment.NewLine );
                }
                else
                {

                    int nextTechLevelThreshold = player.GetAIPThresholdForTechLevel( AITechLevel + 1 );
                    if ( nextTechLevelThreshold <= 0 )
                    {
                        promotionRatio = Mat.Zero;
                        if ( LogTarget != null )
                            LogTarget.Append( "Already at max tech level, so promotionRatio (percent of fleet ships to be bought from next tech level up) = 0" ).Append( Environment.NewLine );
                    }
                    else if ( nextTechLevelThreshold <= EffectiveAIP )
                    {
                        promotionRatio = Mat.One;
                        if ( LogTarget != null )
                            LogTarget.Append( "EffectiveAIP is somehow already at the next tech threshold, so promotionRatio (percent of fleet ships to be bought from next tech level up) = 1" ).Append( Environment.NewLine );
                    }
                    else
                    {
                        int currentTechLevelThreshold = player.GetAIPThresholdForTechLevel( AITechLevel );
                        if ( currentTechLevelThreshold >= EffectiveAIP )
                        {
                            promotionRatio = Mat.Zero;
                            if ( LogTarget != null )
                                LogTarget.Append( "EffectiveAIP is somehow below the CURRENT tech level's threshold, so promotionRatio (percent of fleet ships to be bought from next tech level up) = 0" ).Append( Environment.NewLine );
                        }
                        else if ( currentTechLevelThreshold == nextTechLevelThreshold )
                        {
                            promotionRatio = Mat.One;
                            if ( LogTarget != null )
                                LogTarget.Append( "Current tech level's AIP threshold is somehow the same as the next tech level's, so promotionRatio (percent of fleet ships to be bought from next tech level up) = 1" ).Append( Environment.NewLine );
                        }
                        else
                        {
                            promotionRatio = (FInt)EffectiveAIP - (FInt)currentTechLevelThreshold;
                            promotionRatio = promotionRatio / ((FInt)nextTechLevelThreshold - (FInt)currentTechLevelThreshold);
                            if ( LogTarget != null )
                                LogTarget.Append( "AIP is between the current tech level's AIP threshold and the next tech level's, so promotionRatio (percent of fleet ships to be bought from next tech level up) = " ).Append( promotionRatio.ReadableString ).Append( Environment.NewLine );
                        }
                    }
                }

                // Each case spends part or all of workingStrength through Helper_PickUnitsForWave,
                // which returns the amount it spent. That amount can exceed what was offered, so
                // workingStrength may drop to zero or below, and then the Normal-group top-up does
                // not run.
                switch (waveType)
                {
                    // Bombers are offered 90% of the budget (0.900 in thousandths), so 100
                    // strength offers 90. The other 10%, plus any underspend, falls through to the
                    // Normal-group top-up. The fifth entry repeats tier IV, so at tech 4 the
                    // promotion tier is the same category as the base and the helper drops the
                    // promotion.
                    case AIWaveType.Bomber:
                        {
                            FInt bomberTypeBudget = workingStrength * FInt.FromParts(0, 900);
                            if ( LogTarget != null )
                                LogTarget.Append("Bomber waves try to spend 90% of the strength budget on types from the Bomber group").Append(Environment.NewLine);
                            workingStrength -= Helper_PickUnitsForWave(player, AITechLevel,
                                                            promotionRatio, IsSchizo, ToPlanet, objectsToBuild, buyCategories,
                                                            bomberTypeBudget, LogTarget,
                                                            BuyCategory.BomberI, BuyCategory.BomberII, BuyCategory.BomberIII, BuyCategory.BomberIV, BuyCategory.BomberIV);
                            break;
                        }
                    // Stealth, parasite and thief waves offer the whole budget. Anything left
                    // unspent goes to the Normal top-up, for example when the category list is
                    // empty and the helper returns 0.
                    case AIWaveType.Stealth:
                        {
                            if ( LogTarget != null )
                                LogTarget.Append("Stealth waves try to spend 100% of the strength budget on types from the Stealth group").Append(Environment.NewLine);
                            workingStrength -= Helper_PickUnitsForWave(player, AITechLevel,
                                                            promotionRatio, IsSchizo, ToPlanet, objectsToBuild, buyCategories,
                                                            workingStrength, LogTarget,
                                                            BuyCategory.StealthI, BuyCategory.StealthII, BuyCategory.StealthIII, BuyCategory.StealthIV, BuyCategory.StealthIV);
                            break;
                        }
                    case AIWaveType.Parasite:
                        {
                            // AI types with thief logic replace the parasite group with the thief
                            // group.
                            if ( player.AITypeData.GetsThiefLogic ) //then just fill with thieves
                            {
                                if ( LogTarget != null )
                                    LogTarget.Append("Parasite wave, and the AIType has the GetsThiefLogic flag, so try to spend 100% of the strength budget on types from the Thief group").Append(Environment.NewLine);
                                workingStrength -= Helper_PickUnitsForWave(player, AITechLevel,
                                                                promotionRatio, IsSchizo, ToPlanet, objectsToBuild, buyCategories,
                                                                workingStrength, LogTarget,
                                                                BuyCategory.ThiefI, BuyCategory.ThiefII, BuyCategory.ThiefIII, BuyCategory.ThiefIV, BuyCategory.ThiefIV);
                            }
                            else
                            {
                                if ( LogTarget != null )
                                    LogTarget.Append("Parasite waves try to spend 100% of the strength budget on types from the Parasite group").Append(Environment.NewLine);
                                workingStrength -= Helper_PickUnitsForWave(player, AITechLevel,
                                                                promotionRatio, IsSchizo, ToPlanet, objectsToBuild, buyCategories,
                                                                workingStrength, LogTarget,
                                                                BuyCategory.ParasiteI, BuyCategory.ParasiteII, BuyCategory.ParasiteIII, BuyCategory.ParasiteIV, BuyCategory.ParasiteIV);
                            }
                            break;
                        }
                    case AIWaveType.Normal:
                        {
                            // A Normal wave may first spend a fixed share on explosives. With
                            // HostOnly_percentExplosive at 0.25 and 80 strength, 20 is offered to
                            // the Explosive group and the rest carries on below.
                            if ( player.AITypeData.HostOnly_percentExplosive > Mat.Zero) //then do an explosives portion of the budget just like we do for Bombers...
                            {
                                if ( LogTarget != null )
                                    LogTarget.Append("Normal wave, but AIType has HostOnly_percentExplosive of ").Append(player.AITypeData.HostOnly_percentExplosive.ReadableString).Append("% so try to spend that % of the strength budget on types from the Explosive group").Append(Environment.NewLine);
                                FInt explosiveTypeBudget = (workingStrength * player.AITypeData.HostOnly_percentExplosive);
                                workingStrength -= Helper_PickUnitsForWave(player, AITechLevel,
                                                                promotionRatio, IsSchizo, ToPlanet, objectsToBuild, buyCategories,
                                                                explosiveTypeBudget, LogTarget,
                                                                BuyCategory.ExplosiveI, BuyCategory.ExplosiveII, BuyCategory.ExplosiveIII, BuyCategory.ExplosiveIV, BuyCategory.ExplosiveIV);
                            }

                            // This tests the AI type's own flag, not the useNeinzulYoungsterLogic
                            // value that reaches this method as IsSchizo. Zeroing afterwards keeps
                            // any underspend from reaching the Normal group.
                            if ( player.AITypeData.GetsNeinzulYoungsterLogic )
                            {
                                if ( LogTarget != null )
                                    LogTarget.Append("Normal wave, but AIType has GetsNeinzulYoungsterLogic flag, so spend 100% of the strength budget on types from the Neinzul group").Append(Environment.NewLine);
                                workingStrength -= Helper_PickUnitsForWave(player, AITechLevel,
                                                                promotionRatio, IsSchizo, ToPlanet, objectsToBuild, buyCategories,
                                                                workingStrength, LogTarget,
                                                                BuyCategory.NeinzulI, BuyCategory.NeinzulII, BuyCategory.NeinzulIII, BuyCategory.NeinzulIV, BuyCategory.NeinzulIV);
                                workingStrength = Mat.Zero; //use up whatever remains on these, so we don't go down to the Default as well
                            }
                        }
                        break;
                }

                // The top-up spends the whole remainder on the Normal group. It runs after every
                // wave type, and for a Normal wave with no special shares it is the main purchase.
                if ( workingStrength > Mat.Zero ) //such as if it was a Bomber type wave but there wasn't enough leftover from strong ships
                {
                    if ( LogTarget != null )
                        LogTarget.Append("Some strength budget remaining from previous pick phases (if any), so spend what remains on types from the Normal group").Append(Environment.NewLine);
                    workingStrength -= Helper_PickUnitsForWave(player, AITechLevel,
                                                                promotionRatio, IsSchizo, ToPlanet, objectsToBuild, buyCategories,
                                                                workingStrength, LogTarget,
                                                                BuyCategory.I, BuyCategory.II, BuyCategory.III, BuyCategory.IV, BuyCategory.IV);
                }
                if ( LogTarget != null )
                {
                    LogTarget.Append("= After picking fleet ships, FleetShipBudget is now ").Append(workingStrength.ReadableString).Append(Environment.NewLine);
                    LogTarget.Append( Environment.NewLine );
                }
            }
            #endregion

            #region Starships
            // Starships come at difficulty 6 and up, or at any difficulty for guardian-only and
            // starship-only types. Their budget is originalFleetShipBudget times the AI type's
            // multiplier, plus the whole original budget for those fanatic types. For example, 100
            // with multiplier 0.2 gives 20, or 120 for a fanatic.
            if ( player.AIDifficulty >= (FInt)6 || isStrengthEquivalentFanatic)
            {
                FInt sbNoXYZ = originalFleetShipBudget * player.AITypeData.StarshipBudgetMultiplier;
                if ( LogTarget != null )
                {
                    LogTarget.Append("player.AITypeData.StarshipBudgetMultiplier: ").Append(player.AITypeData.StarshipBudgetMultiplier.ReadableString).Append(Environment.NewLine);
                    LogTarget.Append("= StarshipBudget = originalFleetShipBudget * player.AITypeData.StarshipBudgetMultiplier = ").Append(sbNoXYZ.ReadableString).Append(Environment.NewLine);
                }
                if ( isStrengthEquivalentFanatic )
                {
                    sbNoXYZ += originalFleetShipBudget;
                    if (LogTarget != null)
                        LogTarget.Append("since AIType is either Vanguard or Starship Fanatic, StarshipBudget += originalFleetShipBudget = ").Append(sbNoXYZ.ReadableString).Append(Environment.NewLine);
                }

                // Five tiers, indexed by AITechLevel - 1 in the helper. Guardian-only types buy
                // main-combat guardians; all other types buy starships, with the last starship
                // slot holding the core category.
                BuyCategory[] starshipBuyCats;
                if ( player.AITypeData.UsesOnlyGuardians )
                    starshipBuyCats = new BuyCategory[5] { BuyCategory.MainCombatGuardiansI,
                                                                                        BuyCategory.MainCombatGuardiansII,
                                                                                        BuyCategory.MainCombatGuardiansIII,
                                                                                        BuyCategory.MainCombatGuardiansIV,
                                                                                        BuyCategory.MainCombatGuardiansV };
                else
                    starshipBuyCats = new BuyCategory[5] { BuyCategory.StarshipI,
                                                                                        BuyCategory.StarshipII,
                                                                                        BuyCategory.StarshipIII,
                                                                                        BuyCategory.StarshipIV,
                                                                                        BuyCategory.StarshipCore };
                // A promotion ratio of 0 is passed, so no next-tier share is split off. The schizo
                // flag is rolled here: Next(0,100) <= 80 passes on 81 of 100 values. The helper
                // returns the amount spent, so sbNoXYZ ends as the leftover, possibly negative,
                // and is only logged.
                sbNoXYZ -= Helper_PickUnitsForWave(player, AITechLevel,
                                                                Mat.Zero, (Configuration.NonSimRandom.Next(0, 100) <= 80),
                                                                ToPlanet, objectsToBuild, buyCategories,
                                                                sbNoXYZ, LogTarget, starshipBuyCats );
                if ( LogTarget != null )
                {
                    LogTarget.Append("= After picking starships, StarshipBudget is now ").Append(sbNoXYZ.ReadableString).Append(Environment.NewLine);
                    LogTarget.Append( Environment.NewLine );
                }
            }
            #endregion

            // AI-type extras are added only to waves without an override. Each extra has its own
            // budget derived from originalFleetShipBudget, so it never takes from the fleet-ship
            // or starship budgets, and its leftover is dropped.
            if ( UseOverrideBehavior == WaveOverrideType.NoOverride ) //don't do these, if it's an override type
            {
                #region AI Type Specific Waves
                // Mad-bomber starships get 10% of the original fleet budget (FromParts(0, 100) is
                // 0.100), so 200 strength gives 20. It is spent on the mad-bomber tier that
                // matches the current tech level.
                if ( player.AITypeData.GetsExtraBomberStarships )
                {
                    FInt newSB = originalFleetShipBudget * FInt.FromParts(0, 100);
                    if ( LogTarget != null )
                    {
                        LogTarget.Append( "What bombs at midnight?  player.AITypeData has GetsExtraBomberStarships flag, so:" ).Append( Environment.NewLine );
                        LogTarget.Append("= SpecialBudget = originalFleetShipBudget * 0.1 = ").Append(newSB.ReadableString).Append(Environment.NewLine);
                    }
                    newSB -= Helper_PickUnitsForWave(player, AITechLevel,
                                                                Mat.Zero, (Configuration.NonSimRandom.Next(0, 100) <= 80),
                                                                ToPlanet, objectsToBuild, buyCategories,
                                                                newSB, LogTarget, BuyCategory.AIMadBomberStarshipsI,
                                                                                          BuyCategory.AIMadBomberStarshipsII,
                                                                                          BuyCategory.AIMadBomberStarshipsIII,
                                                                                          BuyCategory.AIMadBomberStarshipsIV,
                                                                                          BuyCategory.AIMadBomberStarshipsV );
                    if ( LogTarget != null )
                    {
                        LogTarget.Append("= After picking AI-type-specific ships, SpecialBudget is now ").Append(newSB.ReadableString).Append(Environment.NewLine);
                        LogTarget.Append( Environment.NewLine );
                    }
                }
                // Raider starships get the same 10% share, spent on the raider tier that matches
                // the current tech level.
                if ( player.AITypeData.GetsExtraRaidStarships )
                {
                    FInt newSB = originalFleetShipBudget * FInt.FromParts(0, 100);
                    if ( LogTarget != null )
                    {
                        LogTarget.Append("player.AITypeData has GetsExtraRaidStarships flag, so:").Append( Environment.NewLine );
                        LogTarget.Append("= SpecialBudget = originalFleetShipBudget * 0.1 = ").Append(newSB.ReadableString).Append(Environment.NewLine);
                    }
                    newSB -= Helper_PickUnitsForWave(player, AITechLevel,
                                                                Mat.Zero, (Configuration.NonSimRandom.Next(0, 100) <= 80),
                                                                ToPlanet, objectsToBuild, buyCategories,
                                                                newSB, LogTarget, BuyCategory.AIExtremeRaiderStarshipsI,
                                                                                          BuyCategory.AIExtremeRaiderStarshipsII,
                                                                                          BuyCategory.AIExtremeRaiderStarshipsIII,
                                                                                          BuyCategory.AIExtremeRaiderStarshipsIV,
                                                                                          BuyCategory.AIExtremeRaiderStarshipsV );
                    if ( LogTarget != null )
                    {
                        LogTarget.Append("= After picking AI-type-specific ships, SpecialBudget is now ").Append(newSB.ReadableString).Append(Environment.NewLine);
                        LogTarget.Append( Environment.NewLine );
                    }
                }
                // Experimentalist types get the same 10% share. All five slots hold the
                // Experimental category, so the same group is used at every tech level.
                if ( player.AITypeData.GetsExperimentalistLogic )
                {
                    FInt newSB = originalFleetShipBudget * FInt.FromParts(0, 100);
                    if ( LogTarget != null )
                    {
                        LogTarget.Append("player.AITypeData has GetsExperimentalistLogic flag, so:").Append( Environment.NewLine );
                        LogTarget.Append("= SpecialBudget = originalFleetShipBudget * 0.1 = ").Append(newSB.ReadableString).Append(Environment.NewLine);
                    }
                    newSB -= Helper_PickUnitsForWave(player, AITechLevel,
                                                                Mat.Zero, (Configuration.NonSimRandom.Next(0, 100) <= 80),
                                                                ToPlanet, objectsToBuild, buyCategories,
                                                                newSB, LogTarget, BuyCategory.Experimental,
                                                                                          BuyCategory.Experimental,
                                                                                          BuyCategory.Experimental,
                                                                                          BuyCategory.Experimental,
                                                                                          BuyCategory.Experimental );
                    if ( LogTarget != null )
                    {
                        LogTarget.Append("= After picking AI-type-specific ships, SpecialBudget is now ").Append(newSB.ReadableString).Append(Environment.NewLine);
                        LogTarget.Append( Environment.NewLine );
                    }
                }
                // Players 8 and 9 are treated as a pair: each one checks the other's AI type. A
                // partner with support-corps logic adds 10% worth of SupportCorps units to this
                // player's wave, and players with any other number never get this share.
                Player aip = null;
                if ( player.Number == 8 )
                    aip = Game.Instance.players[9];
                else if ( player.Number == 9 )
                    aip = Game.Instance.players[8];
                if (aip != null && aip.AITypeData.GetsSupportCorpsLogic )
                {
                    FInt newSB = originalFleetShipBudget * FInt.FromParts(0, 100);
                    if ( LogTarget != null )
                    {
                        LogTarget.Append("The OTHER AI player's AIType has GetsSupportCorpsLogic flag, so:").Append( Environment.NewLine );
                        LogTarget.Append("= SpecialBudget = originalFleetShipBudget * 0.1 = ").Append(newSB.ReadableString).Append(Environment.NewLine);
                    }
                    newSB -= Helper_PickUnitsForWave(player, AITechLevel,
                                                                Mat.Zero, (Configuration.NonSimRandom.Next(0, 100) <= 80),
                                                                ToPlanet, objectsToBuild, buyCategories,
                                                                newSB, LogTarget, BuyCategory.SupportCorps,
                                                                                          BuyCategory.SupportCorps,
                                                                                          BuyCategory.SupportCorps,
                                                                                          BuyCategory.SupportCorps,
                                                                                          BuyCategory.SupportCorps );
                    if ( LogTarget != null )
                    {
                        LogTarget.Append("= After picking AI-type-specific ships, SpecialBudget is now ").Append(newSB.ReadableString).Append(Environment.NewLine);
                        LogTarget.Append( Environment.NewLine );
                    }
                }
                // Spire capital ships get a budget equal to the full original fleet budget and are
                // picked by the highest-affordable helper. That helper returns the budget still
                // left rather than the amount spent, so its result is assigned instead of
                // subtracted.
                if ( player.AITypeData.GetsSpireCapitalShipsInWaves )
                {
                    FInt newSB = originalFleetShipBudget * FInt.FromParts(1, 0);
                    if ( LogTarget != null )
                    {
                        LogTarget.Append("player.AITypeData has GetsSpireCapitalShipsInWaves flag, so:").Append( Environment.NewLine );
                        LogTarget.Append("= SpecialBudget = originalFleetShipBudget * 1.0 = ").Append(newSB.ReadableString).Append(Environment.NewLine);
                    }
                    newSB = Helper_PickUnitsForWavePreferringHighestAffordable(objectsToBuild, newSB, LogTarget,
                                                                                ForegroundObjectType.SpireHeavyBeamFrigate,
                                                                                ForegroundObjectType.SpireDestroyer,
                                                                                ForegroundObjectType.SpireCruiser,
                                                                                ForegroundObjectType.SpireBattleship,
                                                                                ForegroundObjectType.SpireDreadnought);
                    if ( LogTarget != null )
                    {
                        LogTarget.Append("= After picking AI-type-specific ships, SpecialBudget is now ").Append(newSB.ReadableString).Append(Environment.NewLine);
                        LogTarget.Append( Environment.NewLine );
                    }
                }
                // Champion waves use 1.5 times the original budget (FromParts(1, 500)) on one of
                // four randomly chosen hero lineups. The picker tries the last entry of a lineup
                // first and treats the first entry as its fallback.
                if ( player.AITypeData.GetsChampionsInWaves )
                {
                    FInt newSB = originalFleetShipBudget * FInt.FromParts(1, 500);
                    if ( LogTarget != null )
                    {
                        LogTarget.Append("player.AITypeData has GetsChampionsInWaves flag, so:").Append( Environment.NewLine );
                        LogTarget.Append("= SpecialBudget = originalFleetShipBudget * 1.0 = ").Append(newSB.ReadableString).Append(Environment.NewLine);
                    }


                    ForegroundObjectType[] typesToUse;

                    // NextWithInclusiveUpperBound(1, 4) yields 1 to 4, one value per lineup. The
                    // default label shares case 4 so that typesToUse is definitely assigned on
                    // every path, as C# requires before it is read.
                    int raceSelection = Configuration.NonSimRandom.NextWithInclusiveUpperBound(1, 4);
                    switch (raceSelection)
                    {
                        case 1:
                            {
                                typesToUse = new ForegroundObjectType[] { ForegroundObjectType.AIFreeAgentBasicCommandShip,
                                                                          ForegroundObjectType.AIHeroHumanDestroyer,
                                                                          ForegroundObjectType.AIHeroHumanCruiser,
                                                                          ForegroundObjectType.AIHeroHumanBattleship};
                                break;
                            }
                        case 2:
                            {
                                typesToUse = new ForegroundObjectType[] { ForegroundObjectType.AIHeroZenithFrigate,
                                                                          ForegroundObjectType.AIHeroZenithDestroyer,
                                                                          ForegroundObjectType.AIHeroZenithCruiser,
                                                                          ForegroundObjectType.AIHeroZenithBattleship};
                                break;
                            }
                        case 3:
                            {
                                typesToUse = new ForegroundObjectType[] { ForegroundObjectType.AIHeroNeinzulFrigate,
                                                                          ForegroundObjectType.AIHeroNeinzulDestroyer,
                                                                          ForegroundObjectType.AIHeroNeinzulCruiser,
                                                                          ForegroundObjectType.AIHeroNeinzulBattleship};
                                break;
                            }
                        default:
                        case 4:
                            {
                                typesToUse = new ForegroundObjectType[] { ForegroundObjectType.AIHeroSpireFrigate,
                                                                          ForegroundObjectType.AIHeroSpireDestroyer,
                                                                          ForegroundObjectType.AIHeroSpireCruiser,
                                                                          ForegroundObjectType.AIHeroSpireBattleship};
                                break;
                            }
                    }
                    newSB = Helper_PickUnitsForWavePreferringHighestAffordable(objectsToBuild, newSB, LogTarget, typesToUse);
                    if ( LogTarget != null )
                    {
                        LogTarget.Append("= After picking AI-type-specific ships, SpecialBudget is now ").Append(newSB.ReadableString).Append(Environment.NewLine);
                        LogTarget.Append( Environment.NewLine );
                    }
                }
                #endregion
            }
        }

        //convert those objects into strings to be launched.
        InboundWave wave = new InboundWave(FromPlanet.PlanetNumber, ToPlanet.PlanetNumber, GameSecondToEmerge, player.Number, WaveSource);
        // The wave takes the lookup itself as its unit list, and the loop below reads wave.Units
        // to fill the direct and carrier splits.
        wave.Units = objectsToBuild;

        #region TypesForDirectAdd / TypesForCarrierAdd
        int pairCount = wave.Units.GetPairCount();
        List<ForegroundObjectType> unitTypesInWave = new List<ForegroundObjectType>();
        for ( int i = 0; i < pairCount; i++ ) //metapool instead of keys()
        {
            ZenmevelSparseLookupPair<ForegroundObjectType, int> pair = wave.Units.GetPairByIndex(i);
            if ( unitTypesInWave.Contains( pair.Key ) )
                continue;
            unitTypesInWave.Add( pair.Key );
        }
        unitTypesInWave.Sort( ( Left, Right ) => { return DatabaseContent.UnitTypes[(int)Right].Strength.CompareTo( DatabaseContent.UnitTypes[(int)Left].Strength ); } );
        // The first WaveFleetShipOverflow ships, taken in the lookup's pair order, are added
        // directly, and every later ship goes into TypesForCarrierAdd. Example: with an overflow
        // of 100 and pairs A:80 then B:40, all 80 A and 20 B are direct, and the other 20 B are
        // carrier adds.
        int numWaveShipsAssignedAlready = 0;
        for ( int w = 0; w < pairCount; w++ ) //metapool instead of keys()
        {
            ZenmevelSparseLookupPair<ForegroundObjectType, int> pair = wave.Units.GetPairByIndex(w);
            for ( int j = 0; j < pair.Value; j++ ) //multiple by count
            {
                if ( numWaveShipsAssignedAlready >= Game.Instance.Options.UnitCapScale.WaveFleetShipOverflow )
                    wave.TypesForCarrierAdd[pair.Key]++;
                else
                    wave.TypesForDirectAdd[pair.Key]++;

                numWaveShipsAssignedAlready++;
            }
        }
        #endregion

        // The summary lists both splits and a grand total of unit Strength taken from
        // DatabaseContent, summed over the direct and carrier adds.
        if ( LogTarget != null )
        {
            LogTarget.Append( Environment.NewLine ).Append( "== Wave total ships: " ).AppendLine( wave.TotalShipsInWave.ToString() );
            LogTarget.AppendLine( "TypesForDirectAdd count by type: " );
            FInt totalStrength = Mat.Zero;
            pairCount = wave.TypesForDirectAdd.GetPairCount();
            for ( int i = 0; i < pairCount; i++ )
            {
                ZenmevelSparseLookupPair<ForegroundObjectType, int> pair = wave.TypesForDirectAdd.GetPairByIndex(i);
                LogTarget.Append( pair.Key.ToString() ).Append( " : " ).AppendLine( pair.Value.ToString() );
                totalStrength += DatabaseContent.UnitTypes[(int)pair.Key].Strength * pair.Value;
            }
            LogTarget.AppendLine( "TypesForCarrierAdd count by type: " );
            pairCount = wave.TypesForCarrierAdd.GetPairCount();
            for ( int i = 0; i < pairCount; i++ )
            {
                ZenmevelSparseLookupPair<ForegroundObjectType, int> pair = wave.TypesForCarrierAdd.GetPairByIndex(i);
                LogTarget.Append( pair.Key.ToString() ).Append( " : " ).AppendLine( pair.Value.ToString() );
                totalStrength += DatabaseContent.UnitTypes[(int)pair.Key].Strength * pair.Value;
            }
            LogTarget.Append( "== For a grand-total Strength value of " ).AppendLine( totalStrength.ReadableString );
        }

        #region Personal Logging for Tracking Down AI Questions
        if ( LogTarget != null )
        {
            // The whole log for this wave goes to the info file in one write, and only when
            // advanced logging created a buffer.
            Configuration.WriteToInfoFile("LogicLog_AIMechanic_Waves_MainThread.txt", LogTarget.ToString() );
        }
        #endregion

        // The wave is serialized with GetCommaString and handed over through a requested game
        // command, rather than being put straight into the wave lists as TriggerCPA does.
        GameCommand command = GameCommand.Create(GameCommandType.AddInboundWave, true); //send this wave everywhere
        command.Fill( wave.GetCommaString() );
        Game.Instance.RequestGameCommand( command );
    }

    /// <summary>
    /// Fills a budget from a tier list, trying the last entry first and the first entry last, and
    /// returns what is left, which may be negative. Entries above the first are skipped when they
    /// cost more than what remains, and also 25% of the time at random. The first entry is never
    /// skipped, and its count is rounded up so no budget stays unspent.
    /// </summary>
    private static FInt Helper_PickUnitsForWavePreferringHighestAffordable(ZenmevelSparseLookup<ForegroundObjectType, int> objectsToBuild,
                                                                            FInt SpecialBudget, StringBuilder LogTarget, params ForegroundObjectType[] types)
    {
        //start by picking the biggest ship type we can
        for ( int i = types.Length - 1; i >= 0; i-- )
        {
            ForegroundObjectType typeToUse = types[i];
            // Costs come from the shared DatabaseContent table, not from the player's own
            // UnitTypes as in Helper_PickUnitsForWave.
            ForegroundUnitType ut = DatabaseContent.UnitTypes[(int)typeToUse];
            FInt cost = ut.GetCostForAIWave();
            if ( cost > SpecialBudget && i > 0 ) //force a basic class on, don't hold out for a capital ship
            {
                if ( LogTarget != null )
                {
                    LogTarget.Append( "skipping").Append(typeToUse.ToString()).Append(" because its strength cost (").Append(cost.ReadableString).Append(") is more than our total remaining SpecialBudget (").Append(SpecialBudget.ReadableString).Append(")").Append(Environment.NewLine);
                    LogTarget.Append( Environment.NewLine );
                }
                continue;
            }
            if ( i > 0 && Configuration.NonSimRandom.Next( 0, 4 ) == 0 ) //25% chance of skipping a tier unless is the best one
            {
                if ( LogTarget != null )
                {
                    LogTarget.Append( "skipping").Append(typeToUse.ToString()).Append(" because of taking the 25% chance of skipping each tier").Append(Environment.NewLine);
                    LogTarget.Append( Environment.NewLine );
                }
                continue;
            }

            //OK, we are ready so far to use this one
            int count = ( SpecialBudget / cost ).IntValue;
            FInt usedBudget = cost * count;
            // Only the first entry rounds up. A remaining 100 with cost 60 buys 2 units for 120
            // and leaves -20.
            if ( i == 0 && usedBudget < SpecialBudget ) //round up for the very first, smallest possible ship
            {
                count++;
                usedBudget = cost * count;
            }

            SpecialBudget -= usedBudget;
            objectsToBuild[typeToUse] += count;

            if ( LogTarget != null )
                LogTarget.Append("** Picked ").Append(count).Append(" ").Append(typeToUse.ToString()).Append(" @ ").Append(cost.ReadableString).Append(" each = ").Append(usedBudget.ReadableString).Append(Environment.NewLine);

            // A negative budget can come only from the round-up at entry 0. Higher entries use a
            // floored count and leave the budget at zero or above, so the loop carries on down to
            // the cheaper entries.
            if ( SpecialBudget < Mat.Zero ) //enough already
                break;
        }
        return SpecialBudget;
    }

    /// <summary>
    /// returns the actual used budget
    /// </summary>
    private static FInt Helper_PickUnitsForWave( Player player, int AITechLevel, FInt PromotionRatio, bool IsSchizo, Planet ToPlanet, ZenmevelSparseLookup<ForegroundObjectType, int> objectsToBuild, Buy[] buyCategories,
        FInt StrengthToSpend, StringBuilder LogTarget, params BuyCategory[] CatsByTech )
    {
        // The base tier is CatsByTech[AITechLevel - 1], looked up in the buy table, so AITechLevel
        // must be at least 1 and no larger than the number of categories passed. Example: tech 2
        // with the Stealth list uses StealthII, and the schizo branch's promotion tier is then
        // CatsByTech[2], which is StealthIII.
        List<ForegroundObjectType> waveTypes = buyCategories[(int)CatsByTech[AITechLevel - 1]].SubTypes;
        
        if ( LogTarget != null )
        {
            LogTarget.Append( "* called PickUnitsForWave with: " );

            if ( waveTypes.Count <= 0 )
            {
                LogTarget.Append( " (... an empty list, how cute)").Append( Environment.NewLine );
            }
            else
            {
                for ( int i = 0; i < waveTypes.Count; i++ )
                {
                    if ( i > 0 )
                        LogTarget.Append(", ");
                    LogTarget.Append(waveTypes[i].ToString());
                }
                LogTarget.Append( Environment.NewLine );
            }
        }

        // An empty tier spends nothing, so the caller's whole budget passes on to later stages
        // such as the Normal top-up.
        if ( waveTypes.Count <= 0 )
            return Mat.Zero;

        FInt usedBudget = Mat.Zero;

        // The schizo branch draws a random type from the tier for every single unit, so one call
        // can mix many types. The other branch buys a single type, plus an optional next-level
        // version of it.
        if ( IsSchizo )
        {
            loggingStatic_Helper_PickUnitsForWave.Clear();

            //for schizo waves, we'll do two equal chunks of different tiers...
            FInt promotedBudget = Mat.Zero;
            List<ForegroundObjectType> promotedWaveTypes = null;
            //here's the half that's the tech promotion...
            if ( CatsByTech.Length > AITechLevel ) //if there IS a promoted level...
            {
                if (PromotionRatio > 0)
                    promotedWaveTypes = buyCategories[(int)CatsByTech[AITechLevel]].SubTypes;
                
                if (promotedWaveTypes != null && promotedWaveTypes.Count <= 0)
                    promotedWaveTypes = null;
                else if ( promotedWaveTypes == waveTypes )
                    promotedWaveTypes = null;

                if ( promotedWaveTypes != null )
                {
                    //then we actually do OK
                    promotedBudget = StrengthToSpend * PromotionRatio;
                    StrengthToSpend -= promotedBudget;
                }
            }

            // Units are bought until the base budget reaches zero or below, so the last unit may
            // overshoot. usedBudget adds the full cost of every unit bought.
            while ( StrengthToSpend > 0 )
            {
                ForegroundUnitType ut = player.UnitTypes[(int)waveTypes[Configuration.NonSimRandom.Next(0,waveTypes.Count)]];
                if ( ut == null )
                    continue;
                FInt cost = ut.GetCostForAIWave();
                StrengthToSpend -= cost;
                usedBudget += cost;
                objectsToBuild[ut.Immutable.Type]++;
                loggingStatic_Helper_PickUnitsForWave[ut.Immutable.Type]++;
            }
            // The base overshoot is taken out of the promoted share, so a base of 75 ending at -5
            // leaves 20 promoted. With no promoted tier the share was 0, so it turns negative and
            // the next loop does not run.
            if ( StrengthToSpend < 0 ) //so it got negative...  shift the difference over to the next stage
            {
                promotedBudget += StrengthToSpend;
                StrengthToSpend = Mat.Zero;
            }

            // The promoted tier is bought the same way. promotedWaveTypes is non-null whenever
            // promotedBudget is positive here, because the budget is only set above zero when that
            // list was kept.
            while ( promotedBudget > 0 )
            {
                ForegroundUnitType ut = player.UnitTypes[(int)promotedWaveTypes[Configuration.NonSimRandom.Next(0,promotedWaveTypes.Count)]];
                if ( ut == null )
                    continue;
                FInt cost = ut.GetCostForAIWave();
                promotedBudget -= cost;
                usedBudget += cost;
                objectsToBuild[ut.Immutable.Type]++;
                loggingStatic_Helper_PickUnitsForWave[ut.Immutable.Type]++;
            }

            // The tally lists every type bought in this call across both tiers. Types whose player
            // unit entry is null are left out of the log.
            if ( LogTarget != null )
            {
                LogTarget.Append( "** Picked " ).Append( Environment.NewLine );
                for ( int i = 0; i < loggingStatic_Helper_PickUnitsForWave.GetPairCount(); i++ )
                {
                    ZenmevelSparseLookupPair<ForegroundObjectType, int> pair = loggingStatic_Helper_PickUnitsForWave.GetPairByIndex(i);
                    ForegroundUnitType ut = player.UnitTypes[(int)pair.Key];
                    if ( ut == null )
                        continue;
                    FInt cost = ut.GetCostForAIWave();
                    LogTarget.Append( pair.Value ).Append( " " ).Append( ut.Immutable.Type.ToString() ).Append( " @ " ).Append( cost.ReadableString ).Append( " each = " ).Append(((FInt)pair.Value * cost).ReadableString).Append( Environment.NewLine );
                }
            }
        }
        else
        {
            //for default waves, we'll go for a random type in the group that has at least one being buildable.  But then, we'll only pick from that same type
            List<ForegroundObjectType> validWaveTypes = new List<ForegroundObjectType>();
            // Candidates for the single-type wave are types in the tier that have a player unit
            // entry and are marked eligible for homogeneous waves, each listed once. If none
            // qualify, the call spends nothing.
            for (int i = 0; i < waveTypes.Count; i++)
            {
                ForegroundUnitType ut = player.UnitTypes[(int)waveTypes[i]];
                if ( ut == null )
                    continue;
                if ( !ut.Immutable.IsEligibleForHomogenousWave )
                    continue;
                if ( !validWaveTypes.Contains( ut.Immutable.Type ) )
                    validWaveTypes.Add( ut.Immutable.Type );
            }
            if ( validWaveTypes.Count <= 0 )
                return Mat.Zero;
            // One candidate is picked uniformly at random and bought with the whole base share.
            ForegroundUnitType utToUse = player.UnitTypes[(int)validWaveTypes[Configuration.NonSimRandom.Next(0, validWaveTypes.Count)]];
            ForegroundUnitType utToUseForHigherTech = null;
            // A next-level version is looked for only when promotion is on and the chosen unit is
            // a triangle or bonus fleet ship of level 1 to 4. The first player unit entry with the
            // same ShipType and a ShipLevel one higher is used. If none exists, nothing is split
            // off and the whole budget buys the base type.
            if ( PromotionRatio > 0 && utToUse.Immutable.IsTriangleOrBonusFleetShip && utToUse.Immutable.ShipLevel >= 1 && utToUse.Immutable.ShipLevel < 5 )
            {
                for ( int i = 0; i < player.UnitTypes.Length; i++ )
                {
                    ForegroundUnitType data = player.UnitTypes[i];
                    if ( data == null )
                        continue;
                    if ( data.Immutable.ShipType != utToUse.Immutable.ShipType )
                        continue;
                    if ( data.Immutable.ShipLevel != utToUse.Immutable.ShipLevel + 1 )
                        continue;
                    utToUseForHigherTech = data;
                    break;
                }
            }

            // The budget is split as in the schizo branch, e.g. 60 strength at ratio 0.5 gives 30
            // to each level. The split happens only when a higher-level type was found.
            FInt promotedBudget = Mat.Zero;
            if ( utToUseForHigherTech != null )
            {
                promotedBudget = StrengthToSpend * PromotionRatio;
                StrengthToSpend -= promotedBudget;
            }

            int amountBought = 0;
            FInt costPerUnit = utToUse.GetCostForAIWave();
            // Buys until the base share is used up. With cost 7 and a share of 30 this buys 5
            // units for 35 and leaves -5, which then cuts the promoted share from 30 to 25.
            while (StrengthToSpend > 0)
            {
                StrengthToSpend -= costPerUnit;
                usedBudget += costPerUnit;
                objectsToBuild[utToUse.Immutable.Type]++;
                amountBought++;
            }

            if ( StrengthToSpend < 0 ) //so it got negative...  shift the difference over to the next stage
            {
                promotedBudget += StrengthToSpend;
                StrengthToSpend = Mat.Zero;
            }

            if ( amountBought > 0 && LogTarget != null )
                LogTarget.Append("** Picked ").Append(amountBought).Append(" ").Append(utToUse.Immutable.Type.ToString()).Append(" @ ").Append(costPerUnit.ReadableString).Append(" each = ").Append(((FInt)amountBought * costPerUnit).ReadableString).Append(Environment.NewLine);

            // The promoted share buys the higher-level type the same way. A share cut to zero or
            // below by the base overshoot buys nothing.
            if (utToUseForHigherTech != null )
            {
                int promotedAmountBought = 0;
                FInt promotedCostPerUnit = utToUseForHigherTech.GetCostForAIWave();
                while (promotedBudget > 0)
                {
                    promotedBudget -= promotedCostPerUnit;
                    usedBudget += promotedCostPerUnit;
                    objectsToBuild[utToUseForHigherTech.Immutable.Type]++;
                    promotedAmountBought++;
                }
                if ( promotedAmountBought > 0 && LogTarget != null )
                    LogTarget.Append("** Picked ").Append(promotedAmountBought).Append(" ").Append(utToUseForHigherTech.Immutable.Type.ToString()).Append(" @ ").Append(promotedCostPerUnit.ReadableString).Append(" each = ").Append(((FInt)promotedAmountBought * promotedCostPerUnit).ReadableString).Append(Environment.NewLine);
            }
        }

        // Total cost of both levels. Continuing the example with a promoted cost of 14, the
        // promoted share buys 2 units for 28, so 35 + 28 = 63 is returned for 60 offered.
        return usedBudget;
    }

    /// <summary>
    /// To do a valid wave, we need a specific planet to send it from.  This makes it able to potentially send it from non-valid planets so you want to recheck this later on when you pick...
    /// </summary>
    private static Dictionary<Planet, List<Planet>> FindValidEnemyPlanetEntryPoints(Player player, bool IsInitialCall, bool CanWarpAnywhere, int ForcedPlanetNumber)
    {
        // Keys are candidate source planets that are not on the AI's team, and each key's list
        // holds the planets a wave may target from it. The key itself is listed when it has a wave
        // gate or the AI may warp freely; linked AI-team planets reachable the same way are listed
        // too. Planets within warp-relay reach, and the forced planet, are also added, mapped to
        // themselves.
        Dictionary<Planet, List<Planet>> returnMe = new Dictionary<Planet, List<Planet>>();
        // The search runs when the campaign's IsDefender is set or the AI type sends waves;
        // otherwise the map stays empty.
        if ( Game.Instance.Options.Campaign.IsDefender || !player.AITypeData.DoesNotSendWaves)
        {
            for ( int i = 0; i < Game.Instance.planets.Count; i++ )
            {
                Planet planetWeAreServicing = Game.Instance.planets[i];
                // WorkingInt holds each planet's relay reach for this search, and -1 means out of
                // reach.
                planetWeAreServicing.WorkingInt = -1; //so start everything at the lowest possible number, then come back and fix it for the >= 0 ones
            }

            // Relay planets start at AITechLevel + 1, and wave-gate planets start at 1 unless they
            // already have more. At tech 2 this gives relays a reach of 3.
            int relayLevel = player.AITechLevel + 1; //warp relays get this + 1
            for ( int i = 0; i < Game.Instance.planets.Count; i++ )
            {
                Planet planetWeAreServicing = Game.Instance.planets[i];
                if ( planetWeAreServicing.FgWarpRelays.Count > 0 )
                    planetWeAreServicing.WorkingInt = relayLevel;
                else if ( planetWeAreServicing.FgWarpGatesWave.Count > 0  && planetWeAreServicing.WorkingInt < 1 )
                   planetWeAreServicing.WorkingInt = 1;
            }

            //now flow down from the high possibilities
            bool didAnything = true;
            // Each pass drops the reach by one per link, keeps the largest value a planet can get
            // from any neighbour, and repeats until a pass changes nothing. With reach 3 at a
            // relay, its neighbours get 2, planets two links out get 1, three links out get 0, and
            // four links out stay -1.
            while ( didAnything )
            {
                didAnything = false;
                for ( int i = 0; i < Game.Instance.planets.Count; i++ )
                {
                    Planet planetWeAreServicing = Game.Instance.planets[i];
                    for ( int j = 0; j < planetWeAreServicing.LinkedPlanets.Count; j++ )
                    {
                        Planet next = planetWeAreServicing.LinkedPlanets[j];
                        if ( planetWeAreServicing.WorkingInt < next.WorkingInt - 1 ) //-1 like above, cause you need a relay to access the relay FROM here, making that relay functionally be lower
                        {
                            planetWeAreServicing.WorkingInt = next.WorkingInt - 1;
                            didAnything = true;
                        }
                    }
                }
            }

            // Filter pass over all planets. The forced planet skips every filter. Other planets
            // are dropped when they are on the AI's team, uncontrolled, have no enemy units in
            // TeamUnits[1], or hold a warp-jammer command station. On the initial call they are
            // also dropped when not owned by the lowest- or highest-scoring player, if the AI type
            // asks for that.
            for ( int i = 0; i < Game.Instance.planets.Count; i++ )
            {
                Planet planetWeAreServicing = Game.Instance.planets[i];
                if (planetWeAreServicing.PlanetNumber == ForcedPlanetNumber )
                {
                    //if you're forcing a specific planet, then we want to use it...
                }
                else
                {
                    if ( Player.AreSameTeam( planetWeAreServicing.ControllingPlayer, player.Number ) )
                        continue;
                    if ( planetWeAreServicing.ControllingPlayer < 0 ) //if this planet has an uncontrolled-untouched state, don't use it
                        continue;

                    PlanetUnitRollup targetRollup = planetWeAreServicing.TeamUnits[1];
                    if ( targetRollup.EnemyUnits.Count == 0 ) //if this was a cleared planet, don't use it
                        continue;

                    if ( planetWeAreServicing.OrbitalCommandStation != null &&
                         planetWeAreServicing.OrbitalCommandStation.UnitData.Immutable.IsWarpJammer )
                        continue;

                    if (IsInitialCall)
                    {
                        if ( player.AITypeData.PicksOnLowestScorePlayer )
                        {
                            if ( planetWeAreServicing.ControllingPlayer != Game.Instance.HostOnly_PlayerNumberWithLowestScore )
                                continue;
                        }
                        else if ( player.AITypeData.PicksOnHighestScorePlayer && planetWeAreServicing.ControllingPlayer != Game.Instance.HostOnly_PlayerNumberWithHighestScore )
                            continue;
                    }
                }

                if ( planetWeAreServicing.FgWarpGatesWave.Count > 0 || player.AITypeData.GetsWarpJumperLogic || CanWarpAnywhere ) //if we have a gate, then we're just good to go, otherwise the other logic too allows waves from player linked systems (even if they had no gates but we'd have the relay)
                {
                    if ( !returnMe.ContainsKey( planetWeAreServicing ) )
                        returnMe[planetWeAreServicing] = new List<Planet>();
                    returnMe[planetWeAreServicing].Add( planetWeAreServicing );
                }
                // Linked planets held by the AI's team become targets for this key when they have
                // a wave gate or the AI may warp freely. The same linked planet can appear under
                // several keys.
                for ( int j = 0; j < planetWeAreServicing.LinkedPlanets.Count; j++ )
                {
                    Planet nonplayer = planetWeAreServicing.LinkedPlanets[j];
                    if ( !Player.AreSameTeam( nonplayer.ControllingPlayer, player.Number ) )
                        continue;

                    if ( nonplayer.FgWarpGatesWave.Count == 0 && //you need some way to get there of course, so either a gate, or the WarpEdgeAttackEnabled flag set
                         !player.AITypeData.GetsWarpJumperLogic && !CanWarpAnywhere )
                        continue;

                    if ( !returnMe.ContainsKey( planetWeAreServicing ) )
                        returnMe[planetWeAreServicing] = new List<Planet>();
                    returnMe[planetWeAreServicing].Add( nonplayer); //found a place we can send waves from!
                }

                //having a warp relay is one way to get to this
                if (planetWeAreServicing.WorkingInt >= 0 && !returnMe.ContainsKey(planetWeAreServicing))
                {
                    // A relay reach of zero or more makes the planet a key, with itself as its
                    // only target, but only when no earlier step has already made it a key.
                    returnMe[planetWeAreServicing] = new List<Planet>();
                    returnMe[planetWeAreServicing].Add(planetWeAreServicing);
                }

                //having forced the planet this way is another way
                if (planetWeAreServicing.PlanetNumber == ForcedPlanetNumber && !returnMe.ContainsKey(planetWeAreServicing))
                {
                    // The forced planet gets the same fallback entry, so it is always a key
                    // whenever the search runs at all.
                    returnMe[planetWeAreServicing] = new List<Planet>();
                    returnMe[planetWeAreServicing].Add(planetWeAreServicing);
                }

            }
        }

        // The retry passes IsInitialCall false, which removes only the score filters, and that
        // flag stops it from retrying again.
        if ( returnMe.Count == 0 && IsInitialCall ) //if we found none, then maybe we're overly restrictive.  Let's try a more lenient pass and see if we get one at least...  We'll fix these up in the calling code if so
        {
            return FindValidEnemyPlanetEntryPoints( player, false, CanWarpAnywhere, ForcedPlanetNumber );
        }
        else
            return returnMe;
    }

    
    /// <summary>
    /// Fallback source list used at high difficulty or under ExtraStrongNearbyAIs. It takes planets
    /// with a wave gate, or any planet when the AI may warp freely, leaving out warp-jammer
    /// stations and applying no owner or team check. They are ranked by link distance from every
    /// planet whose controlling player number is below 8.
    /// </summary>
    private static List<Planet> FindValidNearbyEnemyPlanetEntryPoints( Player player, bool CanWarpAnywhere)
    {
        List<Planet> returnMe = new List<Planet>();
        if ( Game.Instance.Options.Campaign.IsDefender || !player.AITypeData.DoesNotSendWaves)
        {
            //Find enemies, allowing even those with no gate.
            List<Planet> allEnemies = new List<Planet>();
            List<Planet> allPlayers = new List<Planet>();
            for ( int i = 0; i < Game.Instance.planets.Count; i++ )
            {
                Planet planetWeAreServicing = Game.Instance.planets[i];

                if ( planetWeAreServicing.OrbitalCommandStation != null &&
                     planetWeAreServicing.OrbitalCommandStation.UnitData.Immutable.IsWarpJammer )
                {
                    continue;
                }

                if ( planetWeAreServicing.FgWarpGatesWave.Count > 0 || player.AITypeData.GetsWarpJumperLogic || CanWarpAnywhere )
                    allEnemies.Add( planetWeAreServicing );

                if ( planetWeAreServicing.ControllingPlayer < 8 )
                    allPlayers.Add( planetWeAreServicing );
            }
            if ( allEnemies.Count > 0 )
            {
                // AllowPlayerPlanets is true, so the distance search may pass through player
                // planets, and every planet in allPlayers starts at distance 0.
                FindDistancesFromPlanets( true, allPlayers.ToArray() ); //get the distances from all human, non-observer planets

                // Only distance is compared in the sort, so shuffling first puts planets at equal
                // distance in random order.
                Configuration.Randomize(allEnemies, Configuration.NonSimRandom );

                //now pick the enemy planets that are closest to players...
                allEnemies.Sort( ( r1, r2 ) =>
                    {
                        int returnThis = r1.WorkingDistanceFromTargetPlanet.CompareTo( r2.WorkingDistanceFromTargetPlanet );
                        return returnThis;
                    }
                );
                // Every planet at the first sorted distance is kept, and planets further out are
                // still added until more than five are collected. Example: distances 0,0,1,1,1,1,2
                // keep the first six and stop at the 2, because the list then has six entries.
                int bestSort = allEnemies[0].WorkingDistanceFromTargetPlanet;
                Planet toPlanet = null;
                for ( int i = 0; i < allEnemies.Count; i++ )
                {
                    toPlanet = allEnemies[i];
                    if ( toPlanet.WorkingDistanceFromTargetPlanet > bestSort && returnMe.Count > 5 )
                        break;

                    returnMe.Add(toPlanet);
                }
            }
        }

        return returnMe;
    }

    /// <summary>
    /// Scratch list of planets for FindDistancesFromPlanets, with room for 500. It is static, so no
    /// array is allocated per search, and ReinitializeAtEndOfGame empties it.
    /// </summary>
    private static readonly Planet[] workingPlanetArray_FindDistancesFromPlanets = new Planet[500];
    /// <summary>
    /// Can start FROM multiple planets.
    /// sets the distance to each from the target planet
    /// </summary>
    private static void FindDistancesFromPlanets(bool AllowPlayerPlanets, params Planet[] StartingPlanets)
    {
        // Short form with no hostility exceptions: a zero strength threshold, no ignored planet,
        // and starting planets not exempt.
        FindDistancesFromPlanets(AllowPlayerPlanets, Mat.Zero, null, false, StartingPlanets);
    }
    
    /// <summary>
    /// Breadth-first link distance from the starting planets, written to
    /// WorkingDistanceFromTargetPlanet on every planet; -1 marks planets not reached. When
    /// AllowPlayerPlanets is false, planets controlled by players 0 to 7 are not entered unless an
    /// exception applies: a starting planet when IgnoreHostilityOfStartingPlanets is set, the one
    /// named planet, or a planet whose LastHumanMilitaryStrengthSim is below a positive threshold.
    /// </summary>
    private static void FindDistancesFromPlanets(bool AllowPlayerPlanets, FInt IgnoreHostilityOfPlanetsWithStrengthLessThan, Planet IgnoreHostilityOfThisPlanet, bool IgnoreHostilityOfStartingPlanets, params Planet[] StartingPlanets)
    {
        int numPlanets = 0;
        for ( int i = 0; i < Game.Instance.planets.Count; i++ )
        {
            Planet p = Game.Instance.planets[i];
            // A null planet logs a debug message and ends the search without assigning any
            // distances.
            if (p==null)
            {
                ZenmevelDebugging.ZenmevelDebugLog("WaveLogic.FindDistancesFromPlanets:ParanoiaAssert21" );
                return;
            }
            workingPlanetArray_FindDistancesFromPlanets[numPlanets++] = p;
            p.WorkingDistanceFromTargetPlanet = -1; //start at -1
        }
        if ( StartingPlanets.Length == 0 || StartingPlanets == null )
            return;
        bool hasAtLeastOne = false;
        // Every non-null starting planet is a distance-0 source. A list holding only nulls leaves
        // every planet at -1.
        for ( int i = 0; i < StartingPlanets.Length; i++ ) //start 0 on all the starting planets
        {
            if ( StartingPlanets[i] != null )
            {
                StartingPlanets[i].WorkingDistanceFromTargetPlanet = 0;
                hasAtLeastOne = true;
            }
        }
        if ( !hasAtLeastOne ) //make sure we did something
            return;

        //run the distance finding to all planets, find the one I'm at
        int workingDistance = 0;
        int lastDistance;
        int numFound = 1;
        Planet loopPlanet = null;
        // Each round scans the array for planets at the previous distance and gives their
        // unvisited neighbours the next distance, ending when a round finds nothing new. Example:
        // start A, linked to B, with B linked to C, gives A 0, B 1 and C 2, followed by an empty
        // round. Obstacle planets receive a distance but are never expanded from.
        while ( numFound > 0 )
        {
            workingDistance++;
            lastDistance = workingDistance - 1;
            numFound = 0;
            for ( int i = 0; i < numPlanets; i++ )
            {
                loopPlanet = workingPlanetArray_FindDistancesFromPlanets[i];
                if ( loopPlanet.WorkingDistanceFromTargetPlanet == lastDistance )
                {
                    if ( loopPlanet.IsObstacle )
                        continue;

                    for ( int j = 0; j < loopPlanet.LinkedPlanets.Count; j++ )
                    {
                        Planet nextPossibleStep = loopPlanet.LinkedPlanets[j];
                        if ( nextPossibleStep.WorkingDistanceFromTargetPlanet < 0 )
                        {
                            // Player planets not covered by an exception stay at -1, so the search
                            // never passes through them.
                            if ( !AllowPlayerPlanets && nextPossibleStep.ControllingPlayer >= 0 && nextPossibleStep.ControllingPlayer < 8 )
                            {
                                bool ignore = false;
                                if ( IgnoreHostilityOfStartingPlanets )
                                {
                                    for ( int l = 0; l < StartingPlanets.Length; l++ )
                                    {
                                        if ( StartingPlanets[l] == nextPossibleStep )
                                        {
                                            ignore = true;
                                            break;
                                        }
                                    }
                                }
                                if ( !ignore && IgnoreHostilityOfThisPlanet == nextPossibleStep )
                                    ignore = true;
                                if ( !ignore && IgnoreHostilityOfPlanetsWithStrengthLessThan > Mat.Zero )
                                {
                                    // The strength exception needs a non-null TeamUnits[1] rollup
                                    // as well as a strength below the threshold, and a zero
                                    // threshold turns it off.
                                    PlanetUnitRollup rollup = nextPossibleStep.TeamUnits[1];
                                    if ( rollup != null && nextPossibleStep.LastHumanMilitaryStrengthSim < IgnoreHostilityOfPlanetsWithStrengthLessThan )
                                    {
                                        ignore = true;
                                    }
                                }

                                if ( !ignore )
                                    continue;
                            }
                            nextPossibleStep.WorkingDistanceFromTargetPlanet = workingDistance;
                            numFound++;
                        }
                    }
                }
            }
        }        
    }
    
    /// <summary>
    /// Picks the target of a counterattack wave. MapGenerator writes DistanceFromOtherPlanet from
    /// every usable planet that has a wave gate, or from every usable planet for warp-jumper AIs.
    /// Candidates are controlled planets off the AI's team, holding a command station that is not a
    /// warp jammer, within DepthAllowed.
    /// </summary>
    public static Planet GetTargetPlanetForCounterWave(Player player, int DepthAllowed)
    {
        List<Planet> workingPlanets = new List<Planet>();
        foreach (Planet p in Game.Instance.planets)
        {
            if (p.IsObstacle || p.IsOffroad)
                continue;

            if ( !player.AITypeData.GetsWarpJumperLogic && p.FgWarpGatesWave.Count <= 0)
                continue;

            workingPlanets.Add(p);
        }
        MapGenerator.FindDistancesFromOtherPlanetsSimOrNonSim( player.Number, false, true, false, workingPlanets.ToArray());

        int localDepthAllowed = DepthAllowed;
        List<Planet> planetsInRange = new List<Planet>();
        List<Planet> planetsOnMaxDepth = new List<Planet>();
        Planet baseHumanPlanet = null;
        // maxFound starts at 0. The deepest list is cleared whenever a candidate lies further out,
        // and otherwise it collects every candidate at the current maximum.
        int maxFound = 0;
        foreach (Planet p in Game.Instance.planets)
        {
            if (p.IsObstacle || p.IsOffroad)
                continue;
            if ( p.DistanceFromOtherPlanet > localDepthAllowed )
                continue;
            if ( p.OrbitalCommandStation == null || p.ControllingPlayer < 0 )
                continue;
            if ( Player.AreSameTeam( p.ControllingPlayer, player.Number ) )
                continue;
            if ( p.OrbitalCommandStation.UnitData.Immutable.IsWarpJammer )
                continue;

            planetsInRange.Add(p);

            if ( p.DistanceFromOtherPlanet > maxFound )
            {
                maxFound = p.DistanceFromOtherPlanet;
                planetsOnMaxDepth.Clear();
            }
            if ( p.DistanceFromOtherPlanet == maxFound )
                planetsOnMaxDepth.Add( p );

            // When several candidates hold home stations, the last one in planet order is kept.
            if ( p.OrbitalCommandStation.UnitData.Immutable.Type == ForegroundObjectType.OrbitalCommandStationHome)
                baseHumanPlanet = p;
        }

        Planet toPlanet = null;
        // These draws use GameRandomSim. NextWithInclusiveUpperBound(0,2) gives 0 to 2, so the
        // home planet wins on 2 of 3. Otherwise a deepest candidate wins on 3 of 4 (0 to 3, below
        // 3), else any candidate in range. A branch whose list is empty, or whose home planet is
        // null, short-circuits and consumes no roll.
        if ( baseHumanPlanet != null && Game.Instance.GameRandomSim.NextWithInclusiveUpperBound(0,2) < 2 ) //2/3 chance on base humans home if they are targetable
            toPlanet = baseHumanPlanet;
        else if ( planetsOnMaxDepth.Count > 0 && Game.Instance.GameRandomSim.NextWithInclusiveUpperBound(0,3) < 3 ) //if it's not a base human planet, then 75% chance on the deepest
            toPlanet = planetsOnMaxDepth[Game.Instance.GameRandomSim.Next(0,planetsOnMaxDepth.Count)];
        else if ( planetsInRange.Count > 0 ) //otherwise, just a random in range one...
            toPlanet = planetsInRange[Game.Instance.GameRandomSim.Next(0,planetsInRange.Count)];
        else //or...  a fully random one.  This can only happen if there were no humans, so in other words has no real consequence
        {
            while (toPlanet == null || toPlanet.IsOffroad || toPlanet.IsObstacle)
                toPlanet = Game.Instance.planets[Game.Instance.GameRandomSim.Next(0, Game.Instance.planets.Count)];
        }

        return toPlanet;
    }

    /// <summary>
    /// Sets up a cross-planet attack that starts and ends on the same planet. An origin of -1 is
    /// replaced by the first planet in list order that is neither an obstacle nor offroad; if there
    /// is none, it stays -1. ShouldLaunchEverything replaces the computed ship count with
    /// 10,000,000 and marks the wave as the final one.
    /// </summary>
    public static void TriggerCPA( Player playerForCPA, int originPlanetNumber, int targetTime, string sourceName, bool IsUnannounced, bool ShouldLaunchEverything )
	{
        if ( originPlanetNumber == -1 ) //set something up
        {
            foreach ( Planet p in Game.Instance.planets )
            {
                if ( p.IsObstacle || p.IsOffroad )
                    continue;
                originPlanetNumber = p.PlanetNumber;
                break;
            }
        }

        int numberOfShips = playerForCPA.ComputeNumberOfShipsForCPA();

		InboundWave cpaShips = new InboundWave(originPlanetNumber, originPlanetNumber, targetTime, playerForCPA.Number, sourceName);
        cpaShips.OverrideNumberOfShipsForCPA = ShouldLaunchEverything ? (FInt)10000000 : (FInt)numberOfShips;
        cpaShips.IsCrossPlanetAttack = true;
        cpaShips.IsFinalCPA = ShouldLaunchEverything;

        //create this wave right here on the main thread, so we can use it...
        
        cpaShips.ToPlanet.InboundWaves.Add(cpaShips);
        // Unlike CreateWaveToPlanet, which sends its wave as a game command, this wave goes
        // straight into the target planet's inbound list and the game's inbound list within this
        // call.
        Game.Instance.InboundWaves.Add(cpaShips);

        // The incoming-wave sound is skipped when the NoInboundWarningReadouts modifier is set.
        if (!Game.Instance.Options.AIMods[(int)AIModifier.NoInboundWarningReadouts] )
            Game.Instance.PlaySoundIfNotPlaying( "IncomingWaveAdded", SoundType.Interface ); //make a sound to let the players know that something's coming
	}
}
