/*
 * Runs one resource event for a player, and what it does depends on the player's type. Human and
 * local players collect metal from harvesters and planet salvage, recharge the shadow capacitor,
 * gather knowledge, fire hacker abilities on AI planets and update their best-rate statistics. AI
 * players advance a reinforcement counter, tie unlocked bonus designs to their planets, make
 * periodic spawns for planets flagged for deep strikes, and answer player hacking with
 * counter-spawns shaped by a series of random rolls. Every player that passes the in-game check
 * then records its stored metal, takes periodic stat snapshots, checks achievements if it is the
 * logged-in player and handles respawns. Several temp buffers held on this class and on
 * HackingLogic are reused between uses and cleared around each use.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

//stores the state of a player in a given game
public partial class Player
{
    /// <summary>
    /// Mutates the player's stored resources, per-unit production fields, planet salvage and
    /// hacking state. Every AIBuyShip and SpawnEventAttack request made here is guarded by
    /// Game.Instance.IsGameHostNonSim, so processes that are not the host update state without
    /// requesting those commands.
    /// </summary>
    public void DoResourceEvent()
    {
        // The flag is set before the participation check, so a player that is neither a human nor
        // an AI participant is still marked as having had its event. Such a player then skips
        // everything else, including the metal snapshot and the respawn checks at the end.
        HasHadResourceEvent = true;
        if (!GetIsHumanOrAIPlayerInTheGame())
        {
            return;
        }
        // Only Player and LocalPlayer take the economy path and AI takes the branch further down.
        // Any other type falls straight through to the shared end-of-event bookkeeping.
        if (Type == PlayerType.Player || Type == PlayerType.LocalPlayer)
        {
            if(Type == PlayerType.LocalPlayer)
            {
                // Each resource event for the local player clears the global constructor pause
                // flag, so a pause set elsewhere lasts at most until this player's next event.
                GalaxySettings.PauseAllConstructors = false;
            }
            
            //for granting resources at the beginning of the game if neither this player nor the other player has gathered any yet
            if (GetShouldGetInitialResourceAllocation())
            {
                // Each grant is checked on its own. Metal is added only while MetalGatheredTotal
                // is zero or less, and the knowledge grant depends only on KnowledgeGathered, so a
                // player who has gathered metal can still receive the knowledge grant, and the
                // reverse.
                if (Stats.MetalGatheredTotal <= 0)
                    this.StoredMetal += (FInt)400000;

                if(Stats.KnowledgeGathered <= 0)
                {
                    // Defender campaigns get the larger of the two knowledge grants. The amount is
                    // added to whatever is already stored rather than assigned over it.
                    if (Game.Instance.Options.Campaign.IsDefender)
                        this.StoredKnowledge += 30000;
                    else
                        this.StoredKnowledge += 10000;
                }
            }

            // Both totals start from zero each event. metalOut holds consumption as a positive
            // number, because negative production values are subtracted into it further down.
            MetalInPerEvent = Mat.Zero;
            Int32 metalOut = 0;

            //need to order the producers descending, so we don't drop below 0
            HumanMetalProducers.Sort(
                delegate(ForegroundObject s1, ForegroundObject s2)
                {
                    // Comparing s2 to s1 gives descending order of FinalMetalProduction. The
                    // FGObjectNumber tiebreak, also descending, fixes the order of equal
                    // producers, since List.Sort is not a stable sort.
                    Int32 retVal = s2.UnitData.FinalMetalProduction.CompareTo(s1.UnitData.FinalMetalProduction);
                    if (retVal == 0)
                        retVal = s2.FGObjectNumber.CompareTo(s1.FGObjectNumber);
                    return retVal;
                }
            );
            //for statistics
            Int32 numberOfHarvestersConsidered = 0;
            Int32 currentProduction32 = 0;
            // Every producer's value is summed before StoredMetal is touched, in the single net
            // update after the salvage loop. The sort order therefore changes which units are
            // visited first but not the stored total for this event.
            foreach(ForegroundObject fg in HumanMetalProducers)
            {
                // Self-building units, and dead or to-be-removed units on the next check, are
                // skipped without touching LastMetalProduced, so they keep whatever value they
                // last reported. The later skips reset that value to zero.
                if(fg.IsSelfBuilding)
                {
                    continue;
                }
                if(fg.Health <= 0 || fg.ToBeRemoved)
                {
                    continue;
                }
                // Units with the buy queue disabled or without supply produce nothing this event
                // and report zero.
                if(!fg.IsBuyQueueEnabled || !fg.HasSupply)
                {
                    fg.LastMetalProduced = 0;
                    continue;
                }
                if (fg.CurrentPlanet == null)
                {
                    fg.LastMetalProduced = 0;
                    continue;
                }
                // Production needs a finished command station on the unit's planet, owned by a
                // player on this player's team. A missing, still-building or hostile-held station
                // zeroes the unit's output.
                if (fg.CurrentPlanet.OrbitalCommandStation == null ||
                    fg.CurrentPlanet.OrbitalCommandStation.IsSelfBuilding ||
                    !AreSameTeam(this.Number, fg.CurrentPlanet.OrbitalCommandStation.UnitData.Player.Number))
                {
                    fg.LastMetalProduced = 0;//since it is not being protected by us, no good!
                    continue; 
                }
                // Effective production may be negative, in which case the unit consumes metal
                // instead of producing it.
                currentProduction32 = fg.GetEffectiveMetalProduction();

                // A negative value is a drain: subtracting it makes metalOut grow by its
                // magnitude. Example: units at +300, +200 and -150 give MetalInPerEvent 500 and
                // metalOut 150, so StoredMetal rises by 350 below.
                if (currentProduction32 < 0)
                {
                    CurrentActualMetalOutPerEvent -= currentProduction32;
                    fg.LastMetalProduced = currentProduction32;
                    metalOut -= currentProduction32;
                }
                else //ok, so production should be done
                {
                    // Only non-negative producers count toward the harvester statistic, including
                    // any that produce exactly zero.
                    ++numberOfHarvestersConsidered;
                    fg.LastMetalProduced = currentProduction32;
                    MetalInPerEvent += currentProduction32;
                }
            }

            // Planet salvage is capped at twice the effective resource cap before harvesting, so a
            // planet above that cap loses the excess.
            Int32 effectiveResourceCap = GetEffectiveResourceCap();
            int doubledResourceCap = effectiveResourceCap * 2;
            foreach (Planet p in Game.Instance.planets)
            {
                if (p.ControllingPlayer != this.Number)
                    continue;
                if (p.AvailableSalvage <= 0)
                    continue;
                if (p.AvailableSalvage > doubledResourceCap)
                {
                    p.AvailableSalvage = doubledResourceCap;
                }

                // In each event, a planet gives up a slice of its salvage pool. The harvester-rate
                // share of that slice becomes metal and the rest is discarded.
                FInt harvesterSalvageRate = p.GetHumanSalvageRate();

                // The slice is a percentage of the remaining pool, raised to at least 100 and then
                // capped at what is left. Example with illustrative numbers: a pool of 5000 at a
                // 1% rate gives 50, raised to 100; a pool of 70 gives 100, then capped to 70.
                Int32 salvageEventAmount = (p.AvailableSalvage * Configuration.SalvagePercentPerSecond).IntValue;
                if (salvageEventAmount < 100)
                    salvageEventAmount = 100;
                if (salvageEventAmount > p.AvailableSalvage)
                    salvageEventAmount = p.AvailableSalvage;

                Int32 amountConvertedToResources = (salvageEventAmount * harvesterSalvageRate).IntValue;
                // Whatever part of the slice is not converted counts as burned, so the pool always
                // falls by the whole slice. Example: a slice of 100 at a rate of 0.6 gives 60
                // metal and 40 burned, and the pool drops by 100.
                Int32 amountJustBurnedAway = salvageEventAmount - amountConvertedToResources;

                MetalInPerEvent += amountConvertedToResources;
                p.AvailableSalvage -= (amountConvertedToResources + amountJustBurnedAway);
            }

            // The net change is applied once here. If consumption exceeded income this event, the
            // store decreases.
            StoredMetal += (MetalInPerEvent - metalOut);

            LastMetalHarvesterCount = numberOfHarvestersConsidered;

            //time to adjust shadow capacitor
            StoredShadowCapacitor += GetEffectiveShadowCapacitorRechargeRate();
            // Recharge is added first and then clamped, so after this step the capacitor is at
            // most the value GetMaxStoredShadowCapacitor returns.
            if (StoredShadowCapacitor > GetMaxStoredShadowCapacitor())
                StoredShadowCapacitor = GetMaxStoredShadowCapacitor();

            #region Resource Acquisition
            // Both knowledge counters restart at zero each event. LastExhaustedKnowledge counts
            // producers skipped because their planet already hit their gathering limit, and
            // LastKnowledgePerEvent is compared with the best knowledge rate after the loops.
            LastKnowledgePerEvent = 0;
            LastExhaustedKnowledge = 0;
            // These locals are declared once outside the loop and overwritten for each producer.
            Int32 planetNumber;
            bool recipientPlanetIsMaxedOut;
            bool hackingTarget;
            Int32 amountActuallyGained;
            Player player;
            foreach (ForegroundObject fg in HumanKnowledgeProducers)
            {
                // A producer needs both a planet and a rollup. Without either it is skipped
                // entirely and is not even counted as exhausted.
                if(fg.CurrentPlanet == null || fg.CurrentRollup == null)
                {
                    continue;
                }
                // A producer is on a hacking target when the planet has a command station whose
                // owner is not on the producer's team. A planet with no station counts as friendly
                // ground here.
                hackingTarget = fg.CurrentPlanet.OrbitalCommandStation != null && !AreSameTeam(fg.UnitData.PlayerNumber, fg.CurrentPlanet.OrbitalCommandStation.UnitData.PlayerNumber);
                // On an enemy-held planet only knowledge hackers produce; every other knowledge
                // producer is ignored there.
                if (hackingTarget && fg.UnitData.Immutable.HackerType != HackerType.KnowledgeHacker)
                {
                    continue;//ignore the usual knowledge production
                }
                planetNumber = fg.CurrentPlanet.PlanetNumber;
                // KnowledgeFromPlanets is indexed by planet number and compared against this
                // unit's own gathering limit. Two units with different limits on the same planet
                // can therefore disagree on whether it is exhausted.
                recipientPlanetIsMaxedOut = KnowledgeFromPlanets[planetNumber] >= fg.GetEffectiveMaxKnowledgeCanGather();
                // Self-building producers and producers still recharging their ability skip
                // without counting as exhausted, because these checks come before the exhaustion
                // check.
                if (fg.IsSelfBuilding)
                {
                    continue;
                }
                if (fg.AbilityRechargeSeconds > 0)
                {
                    continue;
                }
                // An exhausted planet normally just raises the counter. Units that use
                // spire-archive rules are also destroyed, so such a unit is lost once it can
                // gather nothing more from its planet.
                if (recipientPlanetIsMaxedOut)
                {
                    ++LastExhaustedKnowledge;
                    if (fg.UnitData.Immutable.UsesSpireArchiveKnowledgeProductionRules)
                    {
                        fg.Die(DeathCause.ExhaustedSpireArchive, null);
                    }
                    continue;
                }

                
                //ok, so production should be done: 
                if(fg.UnitData.Immutable.UsesSpireArchiveKnowledgeProductionRules)//special logic for spire archives
                {
                    // Spire-archive production is shared: every non-AI player in the array gets 5
                    // knowledge from this planet through its own AddKnowledgeForEvent, limited by
                    // this unit's gathering cap. amountActuallyGained keeps only the value
                    // returned for the last non-AI player in the array, or 0 if there is none.
                    amountActuallyGained = 0;
                    for(Int32 i = 0; i < Game.Instance.players.Length; i++)
                    {
                        player = Game.Instance.players[i];
                        if(player.Type == PlayerType.AI)
                        {
                            continue;
                        }
                        amountActuallyGained = player.AddKnowledgeForEvent(5,planetNumber, fg.GetEffectiveMaxKnowledgeCanGather());
                    }
                }
                else
                {
                    // Normal producers add their effective production to this player alone,
                    // passing the planet number and the unit's gathering cap.
                    amountActuallyGained = AddKnowledgeForEvent(fg.UnitData.EffectiveKnowledgeProduction, planetNumber, fg.GetEffectiveMaxKnowledgeCanGather());
                }

                // Knowledge taken from an enemy-held planet is reported to HackingLogic as raided.
                // The amount reported is the one the add call returned, not the nominal
                // production.
                if (hackingTarget)
                {
                    HackingLogic.Instance.RecordKnowledgeRaided(amountActuallyGained);
                }

                
            }
            #endregion

            #region Operation
            // Hacker units run their abilities on AI planets once their recharge counter is zero.
            foreach (ForegroundObject fg in HumanHackers)
            {
                // The counter is reset to the unit type's movement value in three cases: the buy
                // queue is disabled, the unit is still building, or the unit is in its first
                // second with no recharge yet. A new, building or paused hacker therefore cannot
                // fire at once. Example: a hacker created at game second 100 is still reset on the
                // event at second 101 (100 >= 101 - 1), but not at 102.
                if (fg.IsBuyQueueEnabled == false || fg.IsSelfBuilding
                    || (fg.ExistedSinceGameSecond >= Game.Instance.GameSecond - 1 && fg.AbilityRechargeSeconds == 0))
                {//this is the moment an ability is placed on a new hacker unit
                    fg.AbilityRechargeSeconds = fg.UnitData.Immutable.MovementCausesAbilityRechargeCounterToBeSetTo;
                }

                // Any positive recharge blocks the hack. The counter is not decremented in this
                // method.
                if (fg.AbilityRechargeSeconds > 0)
                    continue;

                if (fg.CurrentPlanet == null) 
                    continue;
                if (fg.CurrentPlanet.OrbitalCommandStation == null)
                    continue;
                // Hacks are only attempted where the planet's command station belongs to an AI
                // player. A planet with no station, or with a non-AI station, is skipped.
                if (fg.CurrentPlanet.OrbitalCommandStation.UnitData.Player.Type != PlayerType.AI)
                    continue;

                // The hacker type object performs the hack itself, given the planet, the hacker
                // unit and this player.
                fg.UnitData.Immutable.HackerType.TryDoHack(fg.CurrentPlanet, fg, this);
                
            }
            #endregion

            // The best rates only ever increase. BestMetalRate stores MetalInPerEvent.IntValue
            // when the new rate is higher.
            if (MetalInPerEvent > Stats.BestMetalRate)
                Stats.BestMetalRate = MetalInPerEvent.IntValue;
            if (LastKnowledgePerEvent > Stats.BestKnowledgeRate)
                Stats.BestKnowledgeRate = LastKnowledgePerEvent;

            // Counts how many energy capsules lack a harvester across the planets this player
            // controls. A planet with more harvesters than capsules adds nothing rather than a
            // negative amount.
            LastUnusedMetal = 0;
            foreach (Planet p in Game.Instance.planets)
            {
                if (p.ControllingPlayer != this.Number)
                    continue;
                if (p.FgEnergyCapsules.Count > p.FgMetalHarvesters.Count)
                    LastUnusedMetal += (p.FgEnergyCapsules.Count - p.FgMetalHarvesters.Count);

                // Inside this branch the player is never AI, so every owned planet adds its
                // harvester count to the game-wide extractor total.
                if (this.Type != PlayerType.AI)
                    Game.Instance.NumberOfHumanControlledExtractors += p.FgMetalHarvesters.Count;
            }
        }
        else if(Type == PlayerType.AI)
        {
            // While the warp grid is shut down, the following are skipped: waves, reinforcements,
            // CheckForCPA, the periodic AI spawns, the nemesis and heroic checks, and hacking
            // responses. The other player-8 spawn checks and design tying still run.
            bool warpIsDisabled = MinorFactionLogic_ShowdownDevices.Instance.GetIsWarpGridShutDown();
            // Everything in this block is skipped while a tutorial runs. Hacking responses sit
            // outside this block, under only the warp check, so they still run during a tutorial.
            if (Game.Instance.CurrentTutorial == null)
            {
                if(!warpIsDisabled)
                {
                    CheckForWave();
                    CheckForSalvageReprisalWave();
                }
                if(!warpIsDisabled)
                {
                    // The counter grows each event by the difficulty's integer value plus 2 or 3.
                    // Example: at difficulty 7 it gains 9 or 10, so roughly 240 to 267 events pass
                    // between reinforcement rounds.
                    ReinforcementCounter += AIDifficulty.IntValue + Game.Instance.GameRandomSim.Next(
                        2, 4);
                    debugOnly_checksSinceLastReinforcement++;
                    // This is a while loop rather than an if, so a counter well above 2400 pays
                    // out several rounds in one event, each subtracting 2400.
                    while (ReinforcementCounter > 2400)
                    {
                        if(Game.Instance.GameSettings.EnableReinforcementLogging)
                        {
                            // The logging buffer is cleared at the start of every round, so each
                            // round writes its own entry.
                            tempBuffer_ReinforcementsLoggingMainThread.Clear();
                        }
                        if (Game.Instance.GameSettings.EnableReinforcementLogging)
                        {
                            tempBuffer_ReinforcementsLoggingMainThread
                            .Add(Configuration.ToTimespanString(Game.Instance.GameSecond)).Add('\t')
                            .Add("ReinforcementCounter reached > 2400 for player ")
                                .Add(Number).Add(" (since game was loaded, took ").Add(debugOnly_checksSinceLastReinforcement).Add(" checks of (")
                                .Add(AIDifficulty.IntValue).Add("+rand(2 or 3))")
                                .Add(" or alternatively a wave was converted to a reinforcement because Turtle or whatever").Add(System.Environment.NewLine)
                            .Add("AIProgressionLevelEffective = ").Add(AIProgressionLevelEffective).Add(System.Environment.NewLine)
                            .Add("AITechLevel = ").Add(AITechLevel);
                        }

                        if(Game.Instance.IsGameHostNonSim)
                        {
                            // At or above 125000 ships in the game the round is dropped, not
                            // deferred. The counter is still reduced below, and only the log
                            // records the cancellation.
                            if(Game.Instance.GlobalShipCount < 125000)
                            {
                                ReinforcementLogic.DoReinforcementsLogic(this);
                            }
                            else if(Game.Instance.GameSettings.EnableReinforcementLogging)
                            {
                                tempBuffer_ReinforcementsLoggingMainThread.Add(System.Environment.NewLine)
                                    .Add("CANCELLED because global ship count >= 125000");
                            }
                        }
                        // The subtraction sits outside the host check, so the counter is reduced
                        // on every process whether or not that process ran the reinforcement
                        // logic.
                        ReinforcementCounter -= 2400;
                        debugOnly_checksSinceLastReinforcement = 0;
                        if(Game.Instance.GameSettings.EnableReinforcementLogging)
                        {
                            tempBuffer_ReinforcementsLoggingMainThread.Add(System.Environment.NewLine).Add(System.Environment.NewLine);
                            // The file is written once per round with that round's text, and the
                            // buffer is then emptied for the next round.
                            Configuration.WriteToInfoFile("LogicLog_AIMechanic_Reinforcements_MainThread.txt", true, true, tempBuffer_ReinforcementsLoggingMainThread.ToString());
                            tempBuffer_ReinforcementsLoggingMainThread.Clear();
                        }
                    }//ReinforcementCounter reached past 2400
                }//if warp isn't disabled

                // Only the player numbered 8 runs these spawn checks, and of them only CheckForCPA
                // is gated by the warp grid.
                if (this.Number == 8)
                {
                    if(!warpIsDisabled)
                    {
                        CheckForCPA();
                    }

                    CheckForMarauderSpawn();
                    CheckForResistanceSpawn();
                    CheckForPreservationWardenSpawn();
                    CheckForRoamingEnclaveSpawn();
                    CheckForZenithMiningGolem();

                    CheckForHumanColonyRebellion();
                }

                #region check for downloadable designs to let AI buy
                // Each eligible unlocked bonus design gets recorded on one of this AI's planets in
                // AIBonusTypesTiedToThisPlanet. The chosen planet also gets an
                // AIDesignBackupServer purchase if it has none.
                for(Int32 designIndex = 0; designIndex < UnlockedBonusShipTypes.Count; designIndex++)
                {
                    ShipType designType = UnlockedBonusShipTypes[designIndex];
                    switch(designType)
                    {
                        // Fighter, Cruiser and Bomber are never tied to a planet.
                        case ShipType.Fighter:
                        case ShipType.Cruiser:
                        case ShipType.Bomber:
                            continue;//ignore initial-available design types
                    }

                    // Designs in HackingLogic's downloaded list, and designs in this player's
                    // corrupted list, are left untied.
                    if(HackingLogic.Instance.DownloadedDesigns.Contains(designType))
                    {
                        continue;//one of the downloadable types
                    }

                    if(CorruptedBonusShipTypes.Contains(designType))
                    {
                        continue;
                    }

                    // The scan answers two questions at once: is this design already tied to a
                    // qualifying planet, and can at least one planet still take a tie? A
                    // qualifying planet has a command station owned by this player and was not
                    // originally a home planet.
                    bool alreadyTied = false;
                    bool anyCountne = false;
                    //check for whether this design type is already tied to a planet
                    //also check for whether AI has any unclaimed globals yet; if it doesnt, then we're not tieing anything
                    for(Int32 n = 0; n < Game.Instance.planets.Count; n++)
                    {
                        Planet planet = Game.Instance.planets[n];
                        if(planet.OrbitalCommandStation == null)
                        {
                            continue;
                        }
                        if(planet.OrbitalCommandStation.UnitData.PlayerNumber != this.Number)
                        {
                            continue;
                        }
                        if(planet.WasOriginallyHomePlanet)
                        {
                            continue;
                        }
                        // The tie check comes before the hacked-planet filter. A tie on a planet
                        // already hit by a design corruptor or downloader therefore still counts
                        // as tied.
                        if(planet.AIBonusTypesTiedToThisPlanet.Contains(designType))
                        {
                            alreadyTied = true;
                            break;
                        }
                        // Planets where a design corruptor or downloader has run cannot receive
                        // new ties.
                        if(planet.PreviouslyPerformedHackingTypes.Contains(HackerType.ShipDesignCorruptor)
                            || planet.PreviouslyPerformedHackingTypes.Contains(HackerType.ShipDesignDownloader))
                        {
                            continue;
                        }
                        anyCountne = true;
                    }

                    if(alreadyTied)
                    {
                        continue;
                    }
                    // With no planet able to take a tie, the whole design loop stops, because the
                    // same planet scan would fail for every remaining design.
                    if(! anyCountne)
                    {
                        break;//the list of AI planets won't surely change mid-loop, so just break off with no changes made
                    }

                    //alright, so now try to locate a valid planet...
                    //maintain a list. pick a planet with the fewest things tied to it to start with; then pick random from all with an equivalent value
                    List<Planet> temp_FindBestPlanetForTied = new List<Planet>();
                    // The candidate list repeats the scan's filters apart from the tie check. It
                    // is therefore non-empty whenever anyCountne was set.
                    Planet candidatePlanet;
                    for (Int32 n = 0; n < Game.Instance.planets.Count; n++)
                    {
                        candidatePlanet = Game.Instance.planets[n];
                        if (candidatePlanet.OrbitalCommandStation == null)
                        {
                            continue;
                        }
                        if (candidatePlanet.OrbitalCommandStation.UnitData.PlayerNumber != this.Number)
                        {
                            continue;
                        }
                        if (candidatePlanet.WasOriginallyHomePlanet)
                        {
                            continue;
                        }
                        if (candidatePlanet.PreviouslyPerformedHackingTypes.Contains(HackerType.ShipDesignCorruptor)
                            || candidatePlanet.PreviouslyPerformedHackingTypes.Contains(HackerType.ShipDesignDownloader))
                        {
                            continue;
                        }

                        temp_FindBestPlanetForTied.Add(candidatePlanet);
                    }

                    if (temp_FindBestPlanetForTied.Count <= 0)//something went wrong, shouldn't get here
                    {
                        break;
                    }

                    // Sorting ascending by tie count puts the least-loaded planets first.
                    temp_FindBestPlanetForTied.Sort(delegate (Planet Left, Planet Right)
                    {
                        return (Left.AIBonusTypesTiedToThisPlanet.Count).CompareTo(Right.AIBonusTypesTiedToThisPlanet.Count);//lowest goes first
                    });
                    // lastBestIndex starts at the last element, so if every candidate shares the
                    // minimum count the random pick covers the whole list.
                    Int32 lastBestIndex = temp_FindBestPlanetForTied.Count - 1;//to know where the tie point is
                    for (Int32 n = 0; n < temp_FindBestPlanetForTied.Count; n++)
                    {
                        candidatePlanet = temp_FindBestPlanetForTied[n];
                        // The first planet with more ties than the front one marks the end of the
                        // minimal group. Example: tie counts 0, 0, 1, 2 stop at index 2, giving
                        // lastBestIndex 1.
                        if (candidatePlanet.AIBonusTypesTiedToThisPlanet.Count > temp_FindBestPlanetForTied[0].AIBonusTypesTiedToThisPlanet.Count)//the tie has been broken at this index, so lastBestIndex is where last tie was
                        {
                            lastBestIndex = n - 1;//so, total of lastBestIndex + 1
                            break;
                        }
                    }
                    // Next(0, lastBestIndex + 1) draws among indexes 0 through lastBestIndex. With
                    // counts 0, 0, 1, 2 that is one of the two planets with no ties.
                    Planet chosenPlanet = temp_FindBestPlanetForTied[Game.Instance.GameRandomSim.Next(0,lastBestIndex + 1)];
                    chosenPlanet.AIBonusTypesTiedToThisPlanet.Add(designType);
                    // The tie is recorded on every process. The backup server is requested only by
                    // the host, only if the planet has none, and is placed at the command
                    // station's centre.
                    if(chosenPlanet.GetCountOfType(ForegroundObjectType.AIDesignBackupServer) <= 0 && Game.Instance.IsGameHostNonSim)
                    {
                        GameCommand command = GameCommand.Create(GameCommandType.AIBuyShip, false);
                        command.Fill(
                            -1,
                            (Int32)ForegroundObjectType.AIDesignBackupServer,
                            this.Number,
                            chosenPlanet.PlanetNumber,
                            chosenPlanet.OrbitalCommandStation.LocationCenter.X,
                            chosenPlanet.OrbitalCommandStation.LocationCenter.Y,
                            -1);
                        Game.Instance.RequestGameCommand(command);
                    }

                }
                #endregion

            }
            // This uses the flag read at the start of the AI branch and covers everything below,
            // whatever the tutorial state.
            if(!warpIsDisabled)
            {
                #region Main-thread things (heroic AI)
                if(Game.Instance.CurrentTutorial == null)
                {
                    // Heroic AI types check for their champion spawn on every event outside a
                    // tutorial.
                    if(this.AITypeData.GetsHeroicLogic)
                    {
                        //for this function, we need to go on the main thread, so we'll just do it here
                        CheckForHeroicAIChampionSpawn();
                    }

                    //for checking for nemesis spawns, we need to go on the main thread, so we'll just do it here
                    if (OffroadScenarioLogic.Instance.GetNumberOfChampionsInGame() > 0 && Game.Instance.Options.AIMinorFactions[25] <= 0)
                    {
                        // The nemesis checks run only when at least one champion exists and the
                        // minor-faction option at index 25 is zero or less.
                        CheckForOffensiveNemesisChampionSpawn();
                        CheckForDefensiveNemesisChampionSpawn();
                    }

                    // The spawn period shrinks as difficulty rises: the modulus is 220 minus the
                    // integer part of twenty times the difficulty. Example: difficulty 7 gives 220
                    // - 140 = 80, so these spawns happen on game seconds divisible by 80.
                    if(Game.Instance.GameSecond % (220 - ((AIDifficulty * 20).IntValue)) == 0)//add some AI spawns
                    {
                        // Destinations are gathered first: command stations on same-team planets
                        // that also have a current planet. If there are none, nothing spawns this
                        // period.
                        temp_EligibleSpawnTargets.Clear();
                        Planet planetXX = null;
                        for(Int32 n = 0; n < Game.Instance.planets.Count;n++)
                        {
                            planetXX = Game.Instance.planets[n];
                            if (planetXX.OrbitalCommandStation != null && planetXX.OrbitalCommandStation.CurrentPlanet != null
                                && AreSameTeam(this.Number, planetXX.OrbitalCommandStation.UnitData.PlayerNumber))
                            {
                                temp_EligibleSpawnTargets.Add(planetXX.OrbitalCommandStation);
                            }
                        }
                        if (temp_EligibleSpawnTargets.Count > 0)
                        {
                            for(Int32 n = 0; n < Game.Instance.planets.Count; n++)
                            {
                                planetXX = Game.Instance.planets[n];
                                // Each planet flagged IsAIAwareOfPlayerDeepStrike triggers one
                                // group. The group is sent to a random eligible station, not to
                                // the flagged planet itself.
                                if(!planetXX.IsAIAwareOfPlayerDeepStrike)
                                {
                                    continue;
                                }
                                // The tier is one above AITechLevel. It is forced to 5 on core AI
                                // planets and on planets with a player home number, then clamped
                                // to 1 through 5. Example: AITechLevel 2 gives 3, 6 gives 5, and
                                // -1 gives 1.
                                Int32 tierLevelToUse = AITechLevel + 1;
                                if(planetXX.IsCoreAIPlanet || planetXX.PlayerHomePlanet >= 0)
                                {
                                    tierLevelToUse = 5;
                                }
                                if (tierLevelToUse > 5)
                                {
                                    tierLevelToUse = 5;
                                }
                                if (tierLevelToUse < 1)
                                {
                                    tierLevelToUse = 1;
                                }

                                Buy buy = GetBuyForRoll(Hacking_WildRollResultType.SwitchBackToNormalSpawn, tierLevelToUse);
                                if (buy != null && buy.SubTypes.Count > 0)
                                {
                                    // The ship count is the strength budget divided by one unit's
                                    // strength, taken through IntValue, with at least one ship.
                                    // Example: difficulty 7 with a handicap multiplier of 1 gives
                                    // a budget of 70; a unit of strength 30 gives 2.33, so 2
                                    // ships.
                                    FInt spawnstrength = AIDifficulty * 10 * GetHandicapMultiplier(false);
                                    // One subtype is drawn per flagged planet, and every ship in
                                    // that group is of that subtype.
                                    ForegroundObjectType type = buy.SubTypes[Game.Instance.GameRandomSim.Next(0, buy.SubTypes.Count)];
                                    ForegroundUnitType ut_invoked = UnitTypes[(Int32)type];
                                    spawnstrength /= ut_invoked.StrengthIgnoringMark;
                                    int count = spawnstrength.IntValue;//round to 0 if decimal
                                    if (count < 1)
                                        count = 1;

                                    ForegroundObject planet = temp_EligibleSpawnTargets[Game.Instance.GameRandomSim.Next(0,temp_EligibleSpawnTargets.Count)];
                                    for (Int32 spawnIndex = 0; spawnIndex < count; spawnIndex++)
                                    {
                                        // The host requests one AIBuyShip per ship, all on the
                                        // chosen station's planet and at its centre.
                                        if(Game.Instance.IsGameHostNonSim == true)
                                        {
                                            GameCommand command = GameCommand.Create(GameCommandType.AIBuyShip, false);
                                            command.Fill(
                                                -1,
                                                (int)(type),
                                                this.Number,
                                                planet.CurrentPlanet.PlanetNumber,
                                                planet.LocationCenter.X,
                                                planet.LocationCenter.Y,
                                                -570);
                                            Game.Instance.RequestGameCommand(command);
                                        }
                                    }
                                }
                            }
                        }
                        // The shared target list is emptied after use because the hacking response
                        // below refills it for raid-starship targets.
                        temp_EligibleSpawnTargets.Clear();
                    }
                }
                #endregion        
                    
                #region Hacking response
                // The counter-hacking log buffer is cleared once per event and written after all
                // planets, so one file entry covers every response this AI made this event.
                HackingLogic.temp_HackingResponseLoggingBuffer.Clear();
                for(Int32 n = 0; n < Game.Instance.planets.Count; n++)
                {
                    Planet planet = Game.Instance.planets[n];
                    // Only planets whose station belongs to this very AI player respond; all other
                    // planets are skipped.
                    if (planet.OrbitalCommandStation == null ||
                        (planet.OrbitalCommandStation.UnitData.Player.Type != PlayerType.AI)
                        || planet.OrbitalCommandStation.UnitData.Player.Number != this.Number)
                    {
                        // When the station is gone or held by another player number, pending
                        // follow-up response time is wiped. A planet that leaves this AI's hands
                        // therefore keeps no stored responses.
                        if(planet.OrbitalCommandStation == null ||
                            (planet.OrbitalCommandStation.UnitData.Player.Number != this.Number))//if lost by AI
                        {
                            planet.HackingResponseSecondsToDoAfterProvocationEnds = Mat.Zero;
                        }
                        continue;
                    }

                    Boolean isRepromptingAnother = false;
                    // With no active hacking, a planet responds once per event while its stored
                    // follow-up time is positive, spending one each time. Example: 4.5 stored
                    // gives responses at 4.5, 3.5, 2.5, 1.5 and 0.5, then stops at -0.5.
                    if(planet.ActivePlayerHackingTypes.Count <= 0)
                    {
                        if(planet.HackingResponseSecondsToDoAfterProvocationEnds <= 0)//nothing on the list
                            continue;
                        planet.HackingResponseSecondsToDoAfterProvocationEnds -= Mat.One;
                        isRepromptingAnother = true;
                    }
                    else if(Game.Instance.GameSecond % 10 != 0)
                    {
                        // While hacking is active, responses happen only on game seconds divisible
                        // by 10.
                        continue;
                    }
                    //tick every 10 seconds only
                    Boolean doReroll = true;
                    // isQueueingAnother persists across passes of the loop below, so a queued
                    // extra response can happen only once per planet per event.
                    Boolean isQueueingAnother = false;
                    // Each pass is a complete response. A QueueAnotherSpawnAfterThisOne roll sets
                    // doReroll, giving a second full pass with a fresh buy and fresh rolls; for
                    // fresh responses that pass also banks saboteur time again.
                    while(doReroll)
                    {
                        doReroll = false;
                    
                        // This uses the same tier rule as the periodic spawns: one above
                        // AITechLevel, 5 on core or home planets, clamped to 1 through 5.
                        Int32 tierLevelToUse = AITechLevel + 1;
                        if(planet.IsCoreAIPlanet || planet.PlayerHomePlanet >= 0)
                        {
                            tierLevelToUse = 5;
                        }
                        if (tierLevelToUse > 5)
                        {
                            tierLevelToUse = 5;
                        }
                        if (tierLevelToUse < 1)
                        {
                            tierLevelToUse = 1;
                        }

                        Buy buy = GetBuyForRoll(Hacking_WildRollResultType.SwitchBackToNormalSpawn, tierLevelToUse);
                        

                        // Without a buy that has subtypes, this pass neither rolls nor spawns
                        // anything.
                        if (buy != null && buy.SubTypes.Count > 0)
                        {
                            if(Game.Instance.GameSettings.EnableAdvancedLogging)
                            {
                                HackingLogic.temp_HackingResponseLoggingBuffer.Add(Configuration.ToTimespanString(Game.Instance.GameSecond));
                                HackingLogic.temp_HackingResponseLoggingBuffer.Add('\t');
                                HackingLogic.temp_HackingResponseLoggingBuffer.Add("Counter-Saboteur Spawn on ").Add(planet.Name)
                                    .Add(" (playerNumber:").Add(this.Number).Add(")");
                            }
                            #region define base values for spawns counterspawn
                            // The base strength depends on whether this is a follow-up response
                            // after hacking has ended.
                            FInt spawnStrength = GetHackingResponsePulseBaseStrength_NonSuperterminal(true, isRepromptingAnother);
                            // Fresh responses scale with the saboteur count from
                            // TeamUnits[1].EnemyHumanSaboteurs when it is above one. They also
                            // bank a quarter unit of follow-up time per saboteur. Example: 6
                            // saboteurs multiply the strength by 6 and add 1.5.
                            if (! isRepromptingAnother)
                            {
                                Int32 numberOfSaboteurs = planet.TeamUnits[1].
                                    EnemyHumanSaboteurs.Count;
                                if (numberOfSaboteurs > 1)
                                {
                                    spawnStrength *= numberOfSaboteurs;
                                    if (Game.Instance.GameSettings.EnableAdvancedLogging)
                                    {
                                        HackingLogic.temp_HackingResponseLoggingBuffer.Add(System.Environment.NewLine)
                                            .Add("spawnStrength *= numberOfSaboteurs = ").Add(spawnStrength.ReadableString);
                                    }
                                }
                                planet.HackingResponseSecondsToDoAfterProvocationEnds += (numberOfSaboteurs / (FInt)4);//if numSab is 4, then it equals to 1.0
                            }

                            // This starts as the hacked planet and can move to a linked same-team
                            // planet on PickNeighboringAIPlanet rolls. It decides which planet the
                            // ships spawn on.
                            Planet sameplanet_likeseekingprobe_but_changeifthingshappen = planet;
                            // A zero target point means no warp jump was rolled. After the rolls
                            // it is replaced by the chosen planet's station centre.
                            ZenmevelPoint targetPoint = ZenmevelPoint.ZeroZeroInstance;
                            // A non-null spireFG turns the spawn into a single event attack aimed
                            // at that object instead of individual ship purchases.
                            ForegroundObject spireFG = null;
                            Boolean doAddShipsInSequentialFormation = false;
                            
                            if (! isRepromptingAnother)
                            {
                                // Scans the non-AI units on the planet for two setups and stops
                                // early once both are found. The flags are passed to the roll
                                // function and can enable sequential formation.
                                Boolean tackleOrBladeCheeseDetected = false;
                                Boolean engineDamageCheeseDetected = false;
                                for(Int32 j = 0; j < planet.FgPlayerUnits.Count; j++)
                                {
                                    ForegroundObject fg = planet.FgPlayerUnits[j];
                                    if (fg.UnitData.Player.Type == PlayerType.AI)
                                        continue;
                                    switch (fg.UnitData.Immutable.ShipType)
                                    {
                                        case ShipType.SpireBladeSpawner:
                                        case ShipType.SpireBlade:
                                        case ShipType.TackleDroneLauncher:
                                        case ShipType.TackleDrone:
                                            tackleOrBladeCheeseDetected = true;
                                            break;

                                        case ShipType.RiotStarship:
                                            engineDamageCheeseDetected = true;
                                            break;
                                    }
                                    if (tackleOrBladeCheeseDetected
                                        && engineDamageCheeseDetected)
                                    {
                                        break;//can break the for loop preemtively, as both possible cheeses are detected
                                    }
                                }
                                
                                if (Game.Instance.GameSettings.EnableAdvancedLogging)
                                {
                                    HackingLogic.temp_HackingResponseLoggingBuffer.Add(System.Environment.NewLine)
                                        .Add("tackleOrBladeCheeseDetected = ").Add(tackleOrBladeCheeseDetected)
                                        .Add(System.Environment.NewLine)
                                        .Add("engineDamageCheeseDetected = ").Add(engineDamageCheeseDetected);
                                }

                                // Rolls happen only for fresh responses. Follow-ups spawn the base
                                // strength with the current buy at the planet's station.
                                Int32 maxNumberOfRolls = HackingLogic.Instance.GetMaxNumberOfRollsForKnowledgeRaidingSpawn(this, true, isRepromptingAnother);
                                // Strength bonuses are computed from this pre-roll snapshot, so
                                // they add up linearly instead of compounding. Example: base 100
                                // with a TimesOne roll and a TimesTwo roll ends at 400, not 600.
                                FInt preRollStrength = spawnStrength;
                                Boolean tachyonPulseDone = false;
                                Boolean empPulseDone = false;
                                Boolean spawnTypeSwitched = false;
                                for (int rollIndex = 0; rollIndex < maxNumberOfRolls; rollIndex++)
                                {
                                    Hacking_WildRollResultType type = HackingLogic.Instance.GetKnowledgeRaidingSpawnRollResultType(true, Game.Instance.GameRandomSim, tackleOrBladeCheeseDetected, engineDamageCheeseDetected);
                                    switch(type)
                                    {
                                        case Hacking_WildRollResultType.InnocuousRoll:
                                            break;

                                        case Hacking_WildRollResultType.TachyonPulse:
                                            // The tachyon pulse, EMP pulse and warp jump each
                                            // happen at most once per pass. A repeat roll of the
                                            // same effect instead adds the FromParts(0, 500) share
                                            // of the pre-roll strength.
                                            if(tachyonPulseDone)
                                            {
                                                spawnStrength += (preRollStrength * FInt.FromParts(0, 500));
                                            }
                                            else
                                            {
                                                tachyonPulseDone = true;
                                                planet.HitPlanetWithTachyon(null, 60, false);
                                            }
                                            break;
                                        case Hacking_WildRollResultType.TriggerEMPPulse:
                                            if (empPulseDone)
                                            {
                                                spawnStrength += (preRollStrength * FInt.FromParts(0, 500));
                                            }
                                            else
                                            {
                                                empPulseDone = true;
                                                planet.HitPlanetWithEMP(null, 20, true, false);
                                            }
                                            break;
                                        case Hacking_WildRollResultType.TriggerWaveOnPlanet:
                                            // Launches a wave on this planet 30 seconds from now
                                            // at base wave strength. The other two wave rolls use
                                            // planet -1 after 120 seconds, or a counter-wave
                                            // target after 240 seconds.
                                            WaveLogic.TriggerNormalWave(this, ForegroundObjectType.None, planet.PlanetNumber,
                                                Game.Instance.GameSecond + 30, false, (Mat.One * GetBaseWaveStrength(null)), 
                                                true, -1, Language.Current.GetValue("HackingWave"), WaveOverrideType.NoOverride);
                                            break;
                                        case Hacking_WildRollResultType.TriggerNormalWave:
                                            WaveLogic.TriggerNormalWave(this, ForegroundObjectType.None, -1,
                                                Game.Instance.GameSecond + 120, false, (Mat.One * GetBaseWaveStrength(null)), 
                                                false, -1, Language.Current.GetValue("HackingWave"), WaveOverrideType.NoOverride);
                                            break;
                                        case Hacking_WildRollResultType.TriggerCounterWave:
                                            // Falls back to planet number -1 when no counter-wave
                                            // target is found.
                                            Planet counterTarget = WaveLogic.GetTargetPlanetForCounterWave(this, 3);
                                            Int32 planetNumberFromCounterTarget = counterTarget == null ? -1 : counterTarget.PlanetNumber;
                                    
                                            WaveLogic.TriggerNormalWave(this, ForegroundObjectType.None, planetNumberFromCounterTarget,
                                                Game.Instance.GameSecond + 240, false, (Mat.One * GetBaseWaveStrength(null)), true, -1, Language.Current.GetValue("HackingWave"), WaveOverrideType.NoOverride);
                                            break;
                                        case Hacking_WildRollResultType.TriggerMiniExo:
                                            // The small and large exo rolls differ only in the
                                            // amount passed to TriggerQuickExo and in the message
                                            // shown locally.
                                            EventAttackLogic.Instance.TriggerQuickExo(5000, false, null);
                                            TextLine line = new TextLine(string.Empty, Language.Current.GetValue("HackingResponse_SmallExo"), FontType.ChatText, ColorMath.LightRed);
                                            ZenmevelGUIManager.Instance.AddLocalMessage(line);
                                            break;
                                        case Hacking_WildRollResultType.TriggerExo:
                                            EventAttackLogic.Instance.TriggerQuickExo(25000, false, null);
                                            TextLine exoLine = new TextLine(string.Empty, Language.Current.GetValue("HackingResponse_NonSmallExo"), FontType.ChatText, ColorMath.LightRed);
                                            ZenmevelGUIManager.Instance.AddLocalMessage(exoLine);
                                            break;
                                        case Hacking_WildRollResultType.ShortRangeWarpJump:
                                            if(targetPoint.X != 0 || targetPoint.Y != 0)
                                            {
                                                spawnStrength += (preRollStrength * FInt.FromParts(0, 500));
                                            }
                                            else
                                            {
                                                // Each coordinate is drawn from 5000 up to 50000,
                                                // then one is padded so the two add up to at least
                                                // 50000. Example: 12000 and 20000 leave a cutoff of
                                                // 18000, giving either 30000, 20000 or 12000, 38000.
                                                targetPoint.X = Game.Instance.GameRandomSim.Next(5000, 50000);
                                                targetPoint.Y = Game.Instance.GameRandomSim.Next(5000, 50000);
                                                Int32 cutoff = (50000 - targetPoint.X - targetPoint.Y);
                                                if (cutoff > 0)
                                                {
                                                    if (Game.Instance.GameRandomSim.NextBool())
                                                        targetPoint.X += cutoff;
                                                    else
                                                        targetPoint.Y += cutoff;
                                                }
                                                // Random signs put the point in any quadrant. Only a
                                                // zero point is later replaced by the station
                                                // centre, so this point is used as is for the spawn
                                                // coordinates.
                                                if (Game.Instance.GameRandomSim.NextBool())
                                                    targetPoint.X = -targetPoint.X;
                                                if (Game.Instance.GameRandomSim.NextBool())
                                                    targetPoint.Y = -targetPoint.Y;
                                            }
                                            break;
                                        case Hacking_WildRollResultType.PickNeighboringAIPlanet:
                                            // Moves the spawn planet to a random linked planet
                                            // whose station is on the same team as the hacked
                                            // planet's owner. Repeated rolls walk on from the
                                            // current choice, and with no such neighbour the
                                            // planet stays.
                                            temp_EligiblePlanetIDs.Clear();
                                            for(int k = 0; k < sameplanet_likeseekingprobe_but_changeifthingshappen.LinkedPlanets.Count; k++)
                                            {
                                                Planet link = sameplanet_likeseekingprobe_but_changeifthingshappen.LinkedPlanets[k];
                                                if(link.OrbitalCommandStation == null)
                                                {
                                                    continue;
                                                }

                                                if (!AreSameTeam(planet.OrbitalCommandStation.UnitData.Player.Number ,link.OrbitalCommandStation.UnitData.Player.Number))
                                                {
                                                    continue;
                                                }
                                                temp_EligiblePlanetIDs.Add(link.PlanetNumber);
                                            }
                                            if (temp_EligiblePlanetIDs.Count > 0)
                                            {
                                                sameplanet_likeseekingprobe_but_changeifthingshappen = 
                                                    Game.Instance.planets[temp_EligiblePlanetIDs[Game.Instance.GameRandomSim.Next(0, temp_EligiblePlanetIDs.Count)]];
                                            }
                                            temp_EligiblePlanetIDs.Clear();
                                            break;
                                        // The three strength rolls add one, two or three times the
                                        // pre-roll strength.
                                        case Hacking_WildRollResultType.AddStrength_PreRollStrengthTimesOne:
                                            spawnStrength += (preRollStrength * FInt.FromParts(1, 0));
                                            break;
                                        case Hacking_WildRollResultType.AddStrength_PreRollStrengthTimesTwo:
                                            spawnStrength += (preRollStrength * FInt.FromParts(2, 0));
                                            break;
                                        case Hacking_WildRollResultType.AddStrength_PreRollStrengthTimesThree:
                                            spawnStrength += (preRollStrength * FInt.FromParts(3, 0));
                                            break;

                                        case Hacking_WildRollResultType.SwitchToZombieGuardianSpawn:
                                        case Hacking_WildRollResultType.SwitchToRaidStarshipSpawn:
                                        case Hacking_WildRollResultType.SwitchBackToNormalSpawn:
                                        case Hacking_WildRollResultType.SwitchToGravityGuardianSpawn:
                                        case Hacking_WildRollResultType.SwitchToCombatGuardianSpawn:
                                            // A switch replaces the buy only if the alternate buy
                                            // exists and has subtypes; otherwise it becomes a
                                            // strength bonus. Switches after the first still
                                            // replace the buy but also add the bonus.
                                            Buy altBuy = GetBuyForRoll(type, tierLevelToUse);
                                            if(altBuy != null && altBuy.SubTypes.Count > 0)
                                            {
                                                if(spawnTypeSwitched)
                                                {
                                                    spawnStrength += (preRollStrength * FInt.FromParts(0, 500));
                                                }
                                                buy = altBuy;
                                                spawnTypeSwitched = true;
                                                // Sequential formation is recomputed on every
                                                // successful switch. Only a gravity-guardian switch
                                                // with tackle or blade units present turns it on,
                                                // and a later switch can turn it off.
                                                doAddShipsInSequentialFormation = type == Hacking_WildRollResultType.SwitchToGravityGuardianSpawn && tackleOrBladeCheeseDetected;
                                                // Every successful switch except to raid starships
                                                // clears spireFG, so the spawn returns to individual
                                                // purchases.
                                                if(type != Hacking_WildRollResultType.SwitchToRaidStarshipSpawn)
                                                {
                                                    spireFG = null;
                                                }
                                                else
                                                {
                                                    // Next(0, 5) gives five outcomes: 0 to 2 pick from
                                                    // GetSomeHumanIrreplaceables, 3 from
                                                    // GetSomeNormalHumanCommandStations, and 4 picks
                                                    // nothing, keeping any target from an earlier raid
                                                    // roll. A still-null target falls back to the human
                                                    // home command station.
                                                    Int32 specialCaseSelector = Game.Instance.GameRandomSim.Next(0, 5);
                                                    switch(specialCaseSelector)
                                                    {
                                                        case 0:
                                                        case 1:
                                                        case 2:
                                                            EventAttackLogic.Instance.GetSomeHumanIrreplaceables(
                                                                100, -1, false, temp_EligibleSpawnTargets,
                                                                Game.Instance.GameRandomSim);
                                                            if (temp_EligibleSpawnTargets.Count > 0)
                                                            {
                                                                spireFG = temp_EligibleSpawnTargets[
                                                                    Game.Instance.GameRandomSim.Next(0,temp_EligibleSpawnTargets.Count)];
                                                            }
                                                            break;
                                                        case 3:
                                                            EventAttackLogic.Instance.GetSomeNormalHumanCommandStations(
                                                                100,-1, temp_EligibleSpawnTargets,
                                                                Game.Instance.GameRandomSim);
                                                            if (temp_EligibleSpawnTargets.Count > 0)
                                                            {
                                                                spireFG = temp_EligibleSpawnTargets[
                                                                    Game.Instance.GameRandomSim.Next(0, temp_EligibleSpawnTargets.Count)];
                                                            }
                                                            break;
                                                        case 4:
                                                            break;
                                                    }
                                                    if (spireFG == null)
                                                    {
                                                        spireFG = EventAttackLogic.Instance.GetHumanHomeCommandStation();
                                                    }

                                                }
                                            }
                                            else
                                            {
                                                spawnStrength += (preRollStrength * FInt.FromParts(0, 500));
                                            }
                                            break;
                                        case Hacking_WildRollResultType.QueueAnotherSpawnAfterThisOne:
                                            // We do not consider the doNotAddShipsInSequentialFormation items 
                                            // because Queueing inherently isn't compatible with having an odd amount of something
                                            // (somewhat more effort to fix that vs this edge case)
                                            if (doReroll || isQueueingAnother)
                                            {
                                                spawnStrength += (preRollStrength * FInt.FromParts(0, 500));
                                            }
                                            else
                                            {
                                                //Ok, so now queue another one right after this
                                                doReroll = true;
                                                isQueueingAnother = true; // so another one is not queued again
                                            }
                                            break;
                                    }

                                    if(Game.Instance.GameSettings.EnableAdvancedLogging)
                                    {
                                        HackingLogic.temp_HackingResponseLoggingBuffer.Add(System.Environment.NewLine)
                                            .Add("wild-roll:").Add(type.ToString()).Add(", spawnStrength = ").Add(spawnStrength.ReadableString);
                                    }
                                }
                            }

                            // Follow-up responses, and passes without a warp roll, spawn at the
                            // station centre of the chosen planet.
                            if(targetPoint.X == 0 && targetPoint.Y == 0)
                            {
                                targetPoint = sameplanet_likeseekingprobe_but_changeifthingshappen.OrbitalCommandStation.LocationCenter;
                            }
                            #endregion

                            // Counts of each spawned type feed the event-attack composition and
                            // the log; the counts are cleared at the start of each pass.
                            HackingLogic.temp_HackingResponseTypesSpawned.Clear();

                            ForegroundObjectType spawnType;
                            ForegroundUnitType ut;
                            ZenmevelPoint spawnPoint = ZenmevelPoint.ZeroZeroInstance;
                            // These drive the optional sequential formation. The first ship lands
                            // on the target point. Each later offset lies on a ring whose radius
                            // is 3500 times the ring number, and the angle moves by the current
                            // step while the counter lasts. When the counter runs out, the ring
                            // grows by one, the step halves and the counter doubles.
                            FInt spawnAngle = (FInt)45;
                            FInt spawnAngleMaxTil90 = (FInt)90;
                            Int32 newLocationRepeatChecker = 1;
                            Int32 normalRangeForSpawns = 3500;
                            Int32 numberModifierForEachAnglingTier = 4;
                            Int32 spawnAngleCounter = numberModifierForEachAnglingTier;
                            // Units are drawn until the budget is spent, so the last one can
                            // overshoot. Example: a budget of 100 with 30-strength units spawns
                            // four, leaving -20.
                            while(spawnStrength > Mat.Zero)
                            {
                                spawnType = buy.SubTypes[Game.Instance.GameRandomSim.Next(0, buy.SubTypes.Count)];
                                ut = UnitTypes[(Int32)spawnType];
                                HackingLogic.temp_HackingResponseTypesSpawned.SetItemForKey(spawnType,
                                    HackingLogic.temp_HackingResponseTypesSpawned.GetItemForKey(spawnType) + 1);
                                spawnStrength -= ut.StrengthIgnoringMark;
                                // Without a spireFG target the host buys each unit separately.
                                // With one, units are only counted here and sent below as one
                                // event attack, and spawn offsets are advanced only in this
                                // branch.
                                if(spireFG == null)
                                {
                                    if (Game.Instance.IsGameHostNonSim == true)
                                    {
                                        GameCommand command = GameCommand.Create(GameCommandType.AIBuyShip, false);
                                        command.Fill(
                                            -1,
                                            (int)(spawnType),
                                            this.Number,
                                            sameplanet_likeseekingprobe_but_changeifthingshappen.PlanetNumber,
                                            targetPoint.X + spawnPoint.X,
                                            targetPoint.Y + spawnPoint.Y,
                                            -165);//hacking priority, as these are Hacking Responses
                                        Game.Instance.RequestGameCommand(command);
                                    }

                                    if (doAddShipsInSequentialFormation)
                                    {
                                        // spawnPoint is an offset from the origin added to
                                        // targetPoint in the next command, so each computed
                                        // position applies to the following ship.
                                        spawnPoint = Mat.GetPointFromCircleCenter(ZenmevelPoint.ZeroZeroInstance, 
                                            (FInt)(normalRangeForSpawns * newLocationRepeatChecker), spawnAngle);
                                        if (spawnAngleCounter > 0)
                                        {
                                            spawnAngle+=spawnAngleMaxTil90;
                                            spawnAngleCounter--;
                                        }
                                        else
                                        {
                                            ++newLocationRepeatChecker;
                                            spawnAngleMaxTil90 /= 2;
                                            numberModifierForEachAnglingTier *= 2;
                                            spawnAngleCounter = numberModifierForEachAnglingTier;
                                        }
                                    }
                                }
                            }
                            // The event attack passes the unit count negated, the composition text
                            // built from the counts, the target's object number and the first
                            // counted type.
                            if(spireFG != null && HackingLogic.temp_HackingResponseTypesSpawned.GetPairCount() > 0)
                            {
                                Int32 quantity = 0;
                                StringBuilder bld = new StringBuilder();
                                for(Int32 j = 0; j < HackingLogic.temp_HackingResponseTypesSpawned.GetPairCount(); j++)
                                {
                                    ZenmevelSparseLookupPair<ForegroundObjectType,Int32> pair = HackingLogic.temp_HackingResponseTypesSpawned.GetPairByIndex(j);
                                    EventAttackLogic.AddEntryToCompositionStringBuilder(bld, pair.Key, pair.Value, ref quantity);
                                }
                                if (Game.Instance.IsGameHostNonSim == true)
                                {
                                    GameCommand command = GameCommand.Create(GameCommandType.SpawnEventAttack, false);
                                    command.Fill(
                                        -quantity,
                                        this.Number,
                                        sameplanet_likeseekingprobe_but_changeifthingshappen.PlanetNumber,
                                        targetPoint.X,
                                        targetPoint.Y,
                                        spireFG.FGObjectNumber,
                                        bld.ToString(),
                                        (Int32)HackingLogic.temp_HackingResponseTypesSpawned.GetPairByIndex(0).Key//just the first key
                                    );
                                    Game.Instance.RequestGameCommand(command);
                                }
                            }

                            // Called after every pass, whatever was spawned, with the final spawn
                            // planet and target point.
                            HackingLogic.Instance.CheckForPunishTheNumericTransgressor(sameplanet_likeseekingprobe_but_changeifthingshappen, targetPoint, this.Number);

                            //LOGGING
                            if(Game.Instance.GameSettings.EnableAdvancedLogging)
                            {
                                // Logs the quantity and per-unit strength of every type spawned in
                                // this pass.
                                ZenmevelSparseLookupPair<ForegroundObjectType,Int32> pair;
                                ForegroundUnitType foregroundUnit;
                                for(int i = 0; i < HackingLogic.temp_HackingResponseTypesSpawned.GetPairCount(); i++)
                                {
                                    pair = HackingLogic.temp_HackingResponseTypesSpawned.GetPairByIndex(i);
                                    foregroundUnit = UnitTypes[(Int32)pair.Key];
                                    HackingLogic.temp_HackingResponseLoggingBuffer
                                        .Add(System.Environment.NewLine).Add("spawnedType:").Add(pair.Key.ToString())
                                        .Add(" quantity:").Add(pair.Value).Add(" (strength-each:").Add(foregroundUnit.StrengthIgnoringMark.ReadableString).Add(')');
                                }
                                HackingLogic.temp_HackingResponseLoggingBuffer.Add(System.Environment.NewLine).Add(System.Environment.NewLine);
                            }
                        }
                    }

                }
                
                // Written once per event after all planets, and only if some response added text.
                if (Game.Instance.GameSettings.EnableAdvancedLogging)
                {
                    if (HackingLogic.temp_HackingResponseLoggingBuffer.GetLength() > 0)
                    {
                        Configuration.WriteToInfoFile("LogicLog_AIMechanic_CounterHacking.txt", true,
                            true, HackingLogic.temp_HackingResponseLoggingBuffer.ToString());
                        HackingLogic.temp_HackingResponseLoggingBuffer.Clear();
                    }
                }
                #endregion

            }

        }

        // Runs for every player that passed the in-game check, after whichever branch it took.
        LastStoredMetal = StoredMetal;

        // Snapshots are taken on events at game second 5 or earlier, and after that on seconds
        // divisible by MAX_AI_PROGRESS_FLOOR.
        if(Game.Instance.GameSecond <= 5 || Game.Instance.GameSecond % MAX_AI_PROGRESS_FLOOR == 0)
        {
            Stats.LogPlayerSnapshot(this);
        }

        // Achievement checks run only for the player this process is logged in as.
        if(this.Number == Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessLoggedInAs))
        {
            Achievement.CheckSpecificIngameCompletion(AchievementType.ExtremeKSaver_Ingame_Gold);
            Achievement.CheckSpecificIngameCompletion(AchievementType.MaxedOutResources_Ingame_Gold);
        }

        if(this.GetShouldRespawnHumanHomeCommandStation())
        {
            // The home command station respawn calls DoRespawn with false, while the hero respawn
            // below passes true.
            DoRespawn(GetRespawnHomeCommandStationType(), false);
        }

        if(this.GetShouldRespawnHeroUnit())
        {
            DoRespawn(GetRespawnHeroType(), true);
            // A hero respawn empties the shadow capacitor, discarding the recharge added earlier
            // in this event.
            this.StoredShadowCapacitor = 0;
        }

    }
}
