/*
 * Holds the per-player economy, unlock and reset logic, plus static helpers for AI progression and
 * teams. Every change to stored metal or knowledge goes through a property setter that records it
 * in Stats, and metal above the cap spills to teammates through their own setters. Reset runs the
 * lobby and game clears first, then ResetShips, then ResetUnitTypes, which rebuilds the AI
 * shopping lists from the values just reset. ResearchTech either spends a planet nomination on a
 * bonus ship type or pays a tech's cost, and UnlockBonusShipType can call ResearchTech back to
 * grant a ship-level-2 prerequisite for free. IncrementAIProgression raises every player's level
 * and, for each static threshold crossed, gives players 8 and 9 random unlocks drawn from a
 * generator seeded with the map seed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class Player
{
    /// <summary>
    /// The setter clamps to the effective cap, splits any overflow equally among eligible
    /// teammates, records the kept change as gathered or spent in Stats, and finally floors the
    /// stored value at zero.
    /// </summary>
    public FInt StoredMetal
    {
        get
        {
            return storedMetal;
        }
        set
        {
            // Diff is taken before clamping and later reduced by the clipped part, so Stats only
            // count metal that was kept. Example: stored 1,999,990, cap 2,000,000, assigned
            // 2,000,030 gives Diff 40, overflow 30, and Diff becomes 10.
            FInt Diff = value - storedMetal;
            this.storedMetal = value;
            int EffectiveResourceCap = this.GetEffectiveResourceCap();
            if (this.storedMetal > EffectiveResourceCap)
            {
                FInt FIntTooMuch = this.storedMetal - EffectiveResourceCap;
                this.storedMetal = (FInt)EffectiveResourceCap;
                value -= FIntTooMuch;
                Diff -= FIntTooMuch;
                // The teammates' setters run this same code, so the empty-list check keeps this
                // player from starting a second distribution while its own list is being filled or
                // walked.
                if (FIntTooMuch > 0 && this.workingPlayers.Count <= 0)
                {
                    foreach (Player player in Game.Instance.players)
                    {
                        // AreSameTeam puts numbers below 8 on one side and the rest on the other;
                        // the player itself is skipped so overflow never returns to it.
                        if (!AreSameTeam(player.Number, this.Number) || player.Number == this.Number)
                        {
                            continue;
                        }
                        if (!player.GetShouldGetResourceOverflowAllocation())
                        {
                            continue;
                        }
                        // Teammates already at or above their own cap get nothing; a teammate that
                        // gets more than its room clips it again in its own setter and may pass it
                        // on.
                        if (player.StoredMetal >= player.GetEffectiveResourceCap())
                        {
                            continue;
                        }
                        this.workingPlayers.Add(player);
                    }
                    if (this.workingPlayers.Count > 0)
                    {
                        // Equal split among the collected teammates, e.g. 30 overflow over 3
                        // teammates adds 10 to each.
                        FInt sharePerTeammate = FIntTooMuch / this.workingPlayers.Count;
                        foreach(Player worker in this.workingPlayers)
                        {
                            worker.StoredMetal += sharePerTeammate;
                        }
                    }
                    // Emptying the list reopens the guard above for the next overflow.
                    this.workingPlayers.Clear();
                }
                // When the whole change was clipped there is nothing to record, and the stored
                // value already equals the cap, so the zero floor below is not needed.
                if (Diff == 0)
                {
                    return;
                }
            }
            // A zero Diff outside the cap case lands in the spent branch and adds nothing.
            if (Diff > 0)
            {
                // The total is kept as an integral long plus a running fractional raw value, so
                // fractional metal adds up over many small changes.
                FInt.AddFIntToFractionalAndIntegralLongPair(ref this.Stats.MetalGatheredTotal, ref this.Stats.MetalGatheredRunningFractionalRawValue, Diff);
            }
            else
            {
                // Inverse turns the negative Diff into a positive amount to add to the spent
                // total.
                FInt.AddFIntToFractionalAndIntegralLongPair(ref this.Stats.MetalSpentTotal, ref this.Stats.MetalSpentRunningFractionalRawValue, Diff.Inverse);
            }
            // The floor comes after the Stats update, so the spent total records the full
            // requested decrease even when it drove storage below zero.
            if (this.storedMetal < 0)
            {
                this.storedMetal = Mat.Zero;
            }
        }
    }

    /// <summary>
    /// Sums MetalStorage over all command stations, adds the storage of unit type entry 949 once
    /// per owned hub, and never returns less than 2,000,000. Example: two stations of 500,000 each
    /// and no hubs sum to 1,000,000, which is raised to 2,000,000.
    /// </summary>
    public int GetEffectiveResourceCap()
    {
        int effectiveCap = 0;
        for (int index = 0; index < this.CommandStations.Count; ++index)
            effectiveCap += this.CommandStations[index].UnitData.Immutable.MetalStorage;
        int unitTypeCount = this.GetUnitTypeCount(ForegroundObjectType.FallenSpire_SpireCityHub);
        if (unitTypeCount > 0)
            effectiveCap += unitTypeCount * DatabaseContent.ImmutableUnitTypes[949].MetalStorage;
        if (effectiveCap < 2000000)
            effectiveCap = 2000000;
        return effectiveCap;
    }

    /// <summary>
    /// Unlike metal there is no cap or floor; every assignment is logged as gathered or spent.
    /// ResetShips writes the backing field directly so that clearing it is not counted as spending.
    /// </summary>
    public int StoredKnowledge
    {
        get
        {
            return this.storedKnowledge;
        }
        set
        {
            int Diff = value - this.storedKnowledge;
            this.storedKnowledge = value;
            if (Diff > 0)
            {
                this.Stats.KnowledgeGathered += Diff;
            }
            else
            {
                this.Stats.KnowledgeSpent += -Diff;
            }
        }
    }

    /// <summary>
    /// Adds knowledge from an event on a planet, limited so the player's running total from that
    /// planet stays within PerPlanetCap, and returns the amount actually added. Example: cap 1000,
    /// 900 already taken, 300 requested gives 100.
    /// </summary>
    public int AddKnowledgeForEvent(int KnowledgeToAdd, int PlanetNumber, int PerPlanetCap)
    {
        int KnowledgeFromPlanet = this.KnowledgeFromPlanets[PlanetNumber];
        if (KnowledgeToAdd + KnowledgeFromPlanet > PerPlanetCap)
            KnowledgeToAdd = PerPlanetCap - KnowledgeFromPlanet;
        // When option slot 25 is nonzero, champions get experience for the part of this gain that
        // goes past what the best other player already took from this planet, scaled by that
        // option value.
        if (Game.Instance.Options.AIMinorFactions[25] > 0)
        {
            int highestKnowledgeFromPlanet = this.KnowledgeFromPlanets[PlanetNumber];
            // Only slots 0 to 7 are compared. The starting value is this player's own total, so
            // the gap below is never negative.
            for (int PlayerNumber = 0; PlayerNumber < 8; ++PlayerNumber)
            {
                if (PlayerNumber != this.Number)
                {
                    Player player = Game.Instance.players[PlayerNumber];
                    int otherPlayerKnowledgeFromPlanet = player.KnowledgeFromPlanets[PlanetNumber];
                    if (otherPlayerKnowledgeFromPlanet > highestKnowledgeFromPlanet)
                        highestKnowledgeFromPlanet = otherPlayerKnowledgeFromPlanet;
                }
            }
            int knowledgeGap = highestKnowledgeFromPlanet - this.KnowledgeFromPlanets[PlanetNumber];
            // Example: this player took 200, the best other took 500, 400 is added; the gap is
            // 300, so 100 times the option value is granted.
            int XPToAdd = KnowledgeToAdd - knowledgeGap;
            if (XPToAdd > 0)
            {
                OffroadScenarioLogic.Instance.GrantBonusExperienceToAllChampions(XPToAdd * Game.Instance.Options.AIMinorFactions[25]);
            }
        }
        // The setter records the gain in Stats; the per-event counter and the per-planet total
        // feed later cap checks.
        this.StoredKnowledge += KnowledgeToAdd;
        this.LastKnowledgePerEvent += KnowledgeToAdd;
        this.KnowledgeFromPlanets[PlanetNumber] += KnowledgeToAdd;
        return KnowledgeToAdd;
    }

    public int GetUnlockedCoreBonusTypesCount()
    {
        return this.UnlockedCoreBonusTypes.Count;
    }

    public int GetUnlockedTechTypesCount()
    {
        return this.UnlockedTechTypes.Count;
    }

    public int GetUnlockedBonusShipTypesCount()
    {
        return this.UnlockedBonusShipTypes.Count;
    }

    /// <summary>
    /// With FullReset the lobby identity (name, color, type, AI settings, team, handicap, role) is
    /// cleared as well. Either way, game progress, unlocks and AI wave state are cleared, and then
    /// ResetShips and ResetUnitTypes run in that order.
    /// </summary>
    public void Reset( bool FullReset )
    {
        if ( FullReset )
        {
            this.Color = ColorMath.White;
            // "???" is also the name ResearchTech checks to suppress the co-op unlock message.
            this.Name = "???";

            this.IsTrialPlayer = false;
            for ( int i = 0; i < this.AvailableExpansions.Length; i++ )
                this.AvailableExpansions[i] = false;
            // A full reset sets the type to Open before ResetUnitTypes runs, so no AI shopping
            // lists are built for this player.
            this.Type = PlayerType.Open;
            this.AIDifficulty = Mat.One;
            this.AITypeData = global::AITypeData.Dictionary[0];

            this.Team = 1;
            this.HandicapInteger = 0;

            this.SlotIsReservedInLobby = false;

            this.HumanPlayerRole = global::HumanPlayerRole.None;
        }
        this.LastStartedTurn = 0;
        this.IsLastStartedTurnSet = false;
        this.IsReadyToStart = false;
        this.IsUpdatingFromData = false;
        this.HasDesync = false;
        this.HasHadResourceEvent = false;
        this.IsBeingWaitedOn = false;
        this.OutstandingMessages = 0;
        this.LoadStatus = string.Empty;
        this.IsConnected = false;
        this.score = 0;
        this.HasWon = false;
        // Zeroing per-planet totals restarts the PerPlanetCap limit in AddKnowledgeForEvent.
        for ( int index = 0; index < this.KnowledgeFromPlanets.Length; ++index )
            this.KnowledgeFromPlanets[index] = 0;
        // The unlock collections are cleared before ResetUnitTypes, which builds the AI buy lists
        // from them.
        this.UnlockedTechTypes.Clear();
        this.UnlockedBonusShipTypes.Clear();
        this.CorruptedBonusShipTypes.Clear();
        this.UnlockedCoreBonusTypes.Clear();
        this.AIUnitCapturablePopulation.Clear();
        this.UnlockedSpecialTypes.Clear();
        this.MimeSalvagedTypes.Clear();
        this.ExperiencePoints = 0;
        // ResetShips, called below, sets ExperienceLevel to 1 afterwards, so 0 does not last past
        // this method.
        this.ExperienceLevel = 0;
        this.SpentModuleUnlockPoints = 0;
        this.StoredShadowCapacitor = 100;
        this.AISalvage = 0L;
        this.GameSecondOfLastTimeAISalvageIncreasedFromZero = 0;
        this.GameSecondOfLastSalvageWave = 0;
        this.SurplusWaveStrengthDonatedFromReinforcements = Mat.Zero;
        this.SurplusCPAStrengthDonatedFromReinforcements = Mat.Zero;
        this.AccumulatedStrengthForNextWave = Mat.Zero;
        this.NumberOfEntryPointsDetectedAfterAnnouncingLastWave = 0;
        this.WaitingBasedMultiplierForNextNormalWave = Mat.One;
        this.TotalNormalWavesSentThusFar = 0;
        this.CannotBuildWarheadFlaggedThingsUntil = 0;
        this.CurrentlySelectedHeroUnitType = ForegroundObjectType.FreeAgentBasicCommandShip;
        this.LastChosenHeroUnitModuleLoadout.Clear();
        // ResetShips must come before ResetUnitTypes; it also replaces Stats and GalaxySettings.
        this.ResetShips();
        this.ResetUnitTypes();
        this.debugOnly_checksSinceLastReinforcement = 0;
    }

    /// <summary>
    /// Creates this player's unit type instances on the first call only. Each call clears both AI
    /// buy arrays and refills them for AI players, then reinitializes every unit type; player 0
    /// also refreshes the shared prototypes.
    /// </summary>
    public void ResetUnitTypes()
    {
        // Slot 1 serves as the marker of whether the array has been filled; later calls reuse the
        // existing instances.
        if ( this.UnitTypes[1] == null )
        {
            //we need to populate with new instances
            for ( int index = 0; index < 2291; ++index )
            {
                ForegroundUnitTypeImmutable Prototype = DatabaseContent.ImmutableUnitTypes[index];
                if ( Prototype == null )
                    continue;
                ForegroundUnitType Instance = new ForegroundUnitType( Prototype, this.Number, false );
                // Each instance goes into the slot of its own Type, not the loop index, so empty
                // database entries leave holes that later loops skip.
                this.UnitTypes[(int)Instance.Immutable.Type] = Instance;
            }
        }
        // Both arrays are nulled for every player, so non-AI players end with no buy lists.
        for ( int i = 0; i < this.AIBuyCategoriesBase.Length; i++ )
            this.AIBuyCategoriesBase[i] = null;
        for ( int i = 0; i < this.AIBuyCategoriesWave.Length; i++ )
            this.AIBuyCategoriesWave[i] = null;
        if ( this.Type == PlayerType.AI )
        {//populate these per-player lists, for the AI to have refer to as shopping lists
            for ( int buyCategoryIndex = 0; buyCategoryIndex < 226; ++buyCategoryIndex )
            {
                // Two lists per category, one for waves and one for base use, built from the
                // current difficulty, AI type and unlock collections, so those must be set before
                // this runs.
                Buy Buy = new Buy( (BuyCategory)buyCategoryIndex, true, false, this.AIDifficulty, this.AITypeData, this.Number,
                                      this.UnlockedBonusShipTypes, this.CorruptedBonusShipTypes, this.UnlockedCoreBonusTypes,
                                      this.UnlockedSpecialTypes );
                // Stored by the Buy's own Type rather than the loop index.
                this.AIBuyCategoriesWave[(int)Buy.Type] = Buy;
                Buy = new Buy( (BuyCategory)buyCategoryIndex, true, true, this.AIDifficulty, this.AITypeData, this.Number,
                                this.UnlockedBonusShipTypes, this.CorruptedBonusShipTypes, this.UnlockedCoreBonusTypes,
                                this.UnlockedSpecialTypes );
                this.AIBuyCategoriesBase[(int)Buy.Type] = Buy;
            }
        }
        for ( int index = 0; index < this.UnitTypes.Length; ++index )
        {
            ForegroundUnitType UnitType = this.UnitTypes[index];
            if ( UnitType == null )
                continue;
            // Runs for every instance, including ones kept from an earlier call.
            UnitType.PerformAnyNecessaryReinitialization();
            //very cheap, just resets them in case they were made when this was the wrong language
            UnitType.ResetTextLines();
        }
        //we also need to do this for the prototypes, cuz if this is a mod file we're loading, we need to make sure we display the right stuff.
        //but only do it for player 0, since that's the classier way to do this.
        if ( this.Number == 0 )
        {
            // Prototypes are shared, so gating on player 0 refreshes them once per pass rather
            // than once per player.
            foreach ( ForegroundObject FgPrototype in DatabaseContent.FgPrototypes )
            {
                if ( FgPrototype == null )
                    continue;
                FgPrototype.UnitData.PerformAnyNecessaryReinitialization();
                //very cheap, just resets them in case they were made when this was the wrong language
                FgPrototype.UnitData.ResetTextLines();
            }
        }
    }

    /// <summary>
    /// Zeroes energy, resources, counters and progression values, replaces the settings and Stats
    /// objects, and empties every tracked unit list and control group.
    /// </summary>
    public void ResetShips()
    {
        this.NetEnergy = 0;
        this.NegativeEnergy = 0;
        this.PositiveEnergy = 0;
        //these both must happen
        this.storedKnowledge = 0;
        this.storedMetal = Mat.Zero;
        this.MetalInPerEvent = Mat.Zero;
        this.LastActualMetalOutPerEvent = Mat.Zero;
        this.CurrentActualMetalOutPerEvent = Mat.Zero;

        this.LastMetalHarvesterCount = 0;
        this.LastKnowledgePerEvent = 0;
        this.LastExhaustedKnowledge = 0;
        this.LastUnusedMetal = 0;
        // Set to -1, below any stored amount the metal setter allows.
        this.LastStoredMetal = (FInt)(-1);
        this.LastConstructionEventGameSecond = 0;
        // AI progression starts at 10 here; IncrementAIProgression adds to it from this point.
        this.aIProgressionLevelTotal = 10;
        this.NegativeAIProgressionOffset = 0;
        this.extraAIPFloor = 0;
        this.ReinforcementCounter = 0;
        this.MarauderCounter = 0;
        this.ResistanceFighterCounter = 0;
        this.PreservationWardenCounter = 0;
        this.RoamingEnclaveCounter = 0;
        this.ChampionCounter = 0;
        this.LastMiningGolemGameSecond = 0;
        this.LastRebelColonyGameSecond = 0;
        this.LastAIScrapWaveGameSecond = 0;
        this.LastCrossPlanetGameSecond_FirstAIPlayerOnly = 0;
        this.NextCrossPlanetAnnounceInterval_FirstAIPlayerOnly = 0;
        this.AITechLevel = 1;
        this.LastScoreString = string.Empty;
        this.LastFullScoreString = string.Empty;
        this.IsShortOnEnergy = false;
        this.ExperiencePoints = 0;
        this.ExperienceLevel = 1;
        this.SpentModuleUnlockPoints = 0;
        this.StoredShadowCapacitor = 100;
        // New objects replace the old ones, so anything still holding the previous instances no
        // longer sees this player's values.
        this.SyncedLocalDataSim = new PlayerSyncedLocalData();
        this.GalaxySettings = new PlayerGalaxySettings();
        this.PerPlanetSettings.Clear();
        for ( int i = 0; i < this.PerControlGroupSettings.Length; i++ )
            this.PerControlGroupSettings[i] = new PlayerControlGroupSettings();
        this.LastHomeCoreLevel = 0;
        this.LastHomeCoreCreatedSecond = 0;
        // Stats is replaced after the backing fields are zeroed, so the new totals start empty.
        this.Stats = new PlayerStats();
        //empty these out
        this.StarshipsAttacked.Clear();
        this.StarshipsIdle.Clear();
        this.ColonyShips.Clear();
        this.CommandStations.Clear();
        this.CommandStationsHome.Clear();
        this.CommandStationCores.Clear();
        this.ScienceLabs.Clear();
        this.HumanBuildQueues.Clear();
        this.SelfBuilders.Clear();
        this.Repairers.Clear();
        this.Engineers.Clear();
        this.DataCenters.Clear();
        this.BrokenGolems.Clear();
        this.Fabricators.Clear();
        this.ReserveCaches.Clear();
        this.DistributionNodes.Clear();
        this.AISuperTerminals.Clear();
        this.AICoProcessors.Clear();
        this.CaptiveSettlements.Clear();
        //empty these out
        this.AdvancedResearchStations.Clear();
        this.AdvancedFactories.Clear();
        this.AdvancedStarshipConstructors.Clear();
        this.MobileBuilders.Clear();
        this.SpaceDocks.Clear();
        this.IntragalacticWarpGates.Clear();
        this.HumanReactors.Clear();
        this.HumanLowPower.Clear();
        this.HumanAllShips.Clear();
        this.Scouts.Clear();
        this.ScoutsAndMissiles.Clear();
        this.AstroTrains.Clear();
        this.AstroTrainStations.Clear();
        this.Champions.Clear();
        // Type counts are zeroed along with the lists above so counts and contents agree.
        for ( int i = 0; i < this.UnitTypeCounts.Length; i++ )
            this.UnitTypeCounts[i] = 0;
        for ( int i = 0; i < this.ShipTypeCounts.Length; i++ )
            this.ShipTypeCounts[i] = 0;
        this.AllMyShipCount = 0;
        this.MarkIShipCount = 0;
        this.MarkIIShipCount = 0;
        this.MarkIIIShipCount = 0;
        this.MarkIVShipCount = 0;
        this.MarkVShipCount = 0;

        this.HumanMetalProducers.Clear();
        this.HumanKnowledgeProducers.Clear();
        this.HumanEnergyProducers.Clear();
        this.HumanHackers.Clear();
        this.HumanHeroShips.Clear();
        // The group lists stay in place and are only emptied.
        foreach ( List<ForegroundObject> HumanControlGroup in this.HumanControlGroups )
            HumanControlGroup.Clear();
        this.TrimHeapUsageDuringPlay( false );
    }

    /// <summary>
    /// Returns at once if the tech is known. For a non-AI player outside deserialization whose tech
    /// has a bonus ship type not yet unlocked, only a planet nomination can unlock it, and that
    /// path unlocks the ship but returns without adding the tech. Otherwise unless IgnoreCosts is
    /// set, hero unlock points or knowledge are charged, with a buzz and no change when short. On
    /// success the tech is added, its time logged in Stats, a named non-AI player announces it when
    /// SendNoticeOfUnlock is set, and the local controls window is told.
    /// </summary>
    public void ResearchTech(TechType TechType, bool IgnoreCosts, bool SendNoticeOfUnlock, bool IsDuringPlayerDeserialization)
    {
        //first see if we have already unlocked this
        if ( this.UnlockedTechTypes.Contains( TechType ) )
            return;
        // Both tables are indexed by the tech type's value.
        Tech Tech = DatabaseContent.TechPrototypes[(int)TechType];
        ShipType ShipType = DatabaseContent.TechShipTypes[(int)TechType];


        // Set only when the nomination path applies; when false the cost path below runs.
        bool GotThroughShipRecommended = false;
        //See if we need to do all the nomination stuff first. Which is not AI, has a valid ship type that is a bonus,
        //and they have not already unlocked this
        if ( !IsDuringPlayerDeserialization && this.Type != PlayerType.AI && ShipType != ShipType.None &&
             DatabaseContent.BonusShipTypeDictionary[ (int)ShipType ] && !this.UnlockedBonusShipTypes.Contains( ShipType ) )
        {
            GotThroughShipRecommended = true;
        }
        Planet PlanetWithShipRecommended = null;

        if ( GotThroughShipRecommended )
        { //let's go see if we can nominate to unlock it!
            // No break, so when several planets qualify the last one in the list supplies the
            // nomination.
            foreach ( Planet planet in Game.Instance.planets )
            {
                // A planet qualifies only with an orbital command station on this player's team, a
                // completed ship design hack, a remaining unlock for this player, and the ship
                // type in its available list.
                if ( planet.OrbitalCommandStation == null )
                    continue;
                if ( !AreSameTeam( planet.OrbitalCommandStation.UnitData.Player.Number, this.Number ) )
                    continue;
                if ( !planet.PreviouslyPerformedHackingTypes.Contains( HackerType.ShipDesignHacker ) )
                    continue;
                if ( planet.RemainingBonusShipTypeUnlocksByPlayer[ this.Number ] <= 0 )
                    continue;
                if ( !planet.AvailableBonusTypes.Contains( ShipType ) )
                    continue;

                //Otherwise, we can add it to this player -- let's record that that can happen
                PlanetWithShipRecommended = planet;
            }
            //this means they don't have recommendation at all
            if ( PlanetWithShipRecommended == null )
                return;

            //if we are still here, we can actually make it happen!
            if ( !this.UnlockBonusShipType( ShipType, false ) )
                return;
            //now claim a nomination
            PlanetWithShipRecommended.RemainingBonusShipTypeUnlocksByPlayer[this.Number]--;

            //and send them both notices
            ZenmevelGUIManager.Instance.AddLocalMessage( new TextLine( string.Empty, Language.Current.GetValue( "ShipUnlocked" ) + ShipTypeData.Dictionary[(int)ShipType].Name, FontType.ChatText, ColorMath.Gold ) );
            // Only the process showing this player's UI flags the selection view to refresh.
            if ( Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) ==
                 this.Number )
                Game.Instance.SelectedChangedNonSim = true;
            // Nothing is charged, and the tech itself is not added, on this path.
            return;
        }
        else
        {
            //if we are still here, time to actually deal with the cost mechanisms
            if ( !IgnoreCosts )
            {
                // Hero module techs draw on unlock points; all other techs cost knowledge.
                if ( Tech.CostsHeroUnlockPointsInsteadOfKnowledge )
                {
                    // Short on points means a buzz for the local viewer only and no state change.
                    if ( Tech.PurchaseCost > this.GetAvailableModuleUnlockPoints() )
                    {
                        if ( Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) == this.Number )
                            Game.Instance.PlaySound( "Buzz", SoundType.Interface );
                        return;
                    }
                    // Points are charged before the designs are upgraded, and the upgrade cannot
                    // refuse the purchase.
                    this.SpentModuleUnlockPoints += Tech.PurchaseCost;
                    //first we need to know what module this leads to, so we can early-replace anything with it
                    ForegroundUnitTypeImmutable DestinationModule = null;
                    // The first unit type that lists this tech as its prerequisite is taken as the
                    // module it unlocks.
                    foreach ( ForegroundUnitType UnitType in this.UnitTypes )
                    {
                        if ( UnitType == null )
                            continue;
                        if ( UnitType.Immutable.Prerequisite != Tech.Type )
                            continue;
                        //got it
                        DestinationModule = UnitType.Immutable;
                        break;
                    }
                    // Only hero-type modules trigger the automatic upgrade of saved designs and
                    // the current loadout.
                    if ( DestinationModule != null && DestinationModule.SpecialModuleType.GetIsHeroType() )
                    {
                        if ( this.GalaxySettings != null && this.GalaxySettings.ShipDesigns.Count > 0 )
                        {
                            // Each saved design is upgraded in place, slot by slot: a slot is
                            // replaced when its module shares the new module's special type and
                            // description type, has a lower ShipLevel, and the matching attachment
                            // point allows the new type. Example: a level 1 module of the same
                            // family becomes the level 2 one; a level 3 module stays.
                            foreach ( PlayerShipDesign PlayerShipDesign in this.GalaxySettings.ShipDesigns )
                            {
                                if ( PlayerShipDesign.Design == null || PlayerShipDesign.Design.ModuleTypes == null )
                                    continue;
                                // The parent ship's attachment points decide which modules each
                                // slot may hold.
                                ForegroundUnitTypeImmutable Parent = this.UnitTypes[(int)PlayerShipDesign.Design.ParentShipType].Immutable;
                                if ( Parent.ShipAttachmentPoints == null )
                                    continue;
                                // The walk stops at the shorter of the design's slots and the
                                // parent's attachment points.
                                for ( int index = 0;
                                      index < PlayerShipDesign.Design.ModuleTypes.Length &&
                                      index < Parent.ShipAttachmentPoints.Length; index++ )
                                {
                                    ForegroundObjectType OldModuleType = PlayerShipDesign.Design.ModuleTypes[index];
                                    if ( OldModuleType == ForegroundObjectType.None )
                                        continue;
                                    ForegroundUnitTypeImmutable OldModuleAsImmutable = this.UnitTypes[(int)OldModuleType].Immutable;
                                    if ( OldModuleAsImmutable.SpecialModuleType != DestinationModule.SpecialModuleType )
                                        continue;
                                    if ( OldModuleAsImmutable.LoadedDescriptionType !=
                                         DestinationModule.LoadedDescriptionType )
                                        continue;
                                    // Equal or higher levels are never downgraded.
                                    if ( OldModuleAsImmutable.ShipLevel >=
                                         DestinationModule.ShipLevel )
                                        continue; //already equal to the new one, or better, then there is nothing to do here
                                    ShipAttachmentPoint ShipAttachmentPoint = Parent.ShipAttachmentPoints[index];
                                    if ( ShipAttachmentPoint == null || ShipAttachmentPoint.AllowedObjectTypes == null ||
                                         !Configuration.ArrayContains( ShipAttachmentPoint.AllowedObjectTypes, DestinationModule.Type ) )
                                        continue; //it doesn't actually work here

                                    //now actually replace it
                                    PlayerShipDesign.Design.ModuleTypes[index] = DestinationModule.Type;
                                }
                            }
                        }
                        //now the stuff that's equipped to the human player at this exact moment, because the ship designer UI may have a copy
                        if ( this.LastChosenHeroUnitModuleLoadout != null &&
                             this.CurrentlySelectedHeroUnitType != ForegroundObjectType.None )
                        {
                            // The same upgrade rules applied to the currently selected hero ship's
                            // loadout.
                            ForegroundUnitTypeImmutable ParentAsImmutable =
                                this.UnitTypes[(int)this.CurrentlySelectedHeroUnitType].Immutable;
                            for ( int index = 0;
                                  index <
                                  this.LastChosenHeroUnitModuleLoadout.Count && index < ParentAsImmutable.ShipAttachmentPoints.Length;
                                  index++ )
                            {
                                ForegroundObjectType OldModuleType = this.LastChosenHeroUnitModuleLoadout[index];
                                if ( OldModuleType == ForegroundObjectType.None )
                                    continue;
                                ForegroundUnitTypeImmutable OldModuleAsImmutable = this.UnitTypes[(int)OldModuleType].Immutable;
                                if ( OldModuleAsImmutable.SpecialModuleType != DestinationModule.SpecialModuleType )
                                    continue;
                                if ( OldModuleAsImmutable.LoadedDescriptionType !=
                                     DestinationModule.LoadedDescriptionType )
                                    continue;
                                if ( OldModuleAsImmutable.ShipLevel >=
                                     DestinationModule.ShipLevel )
                                    continue; //already equal to the new one, or better, then there is nothing to do here
                                ShipAttachmentPoint ShipAttachmentPoint =
                                    ParentAsImmutable.ShipAttachmentPoints[index];
                                if ( ShipAttachmentPoint == null || ShipAttachmentPoint.AllowedObjectTypes == null ||
                                     !Configuration.ArrayContains(
                                         ShipAttachmentPoint.AllowedObjectTypes,
                                         DestinationModule.Type ) )
                                    continue;

                                //now actually replace it
                                this.LastChosenHeroUnitModuleLoadout[index] =
                                    DestinationModule.Type;
                            }
                        }
                    }
                }
                else
                {
                    // Short on knowledge means a buzz for the local viewer only and no charge.
                    if ( Tech.PurchaseCost > this.StoredKnowledge )
                    {
                        if ( Game.Instance.GetLocalPlayerNumber(
                                GetLocalPlayerCallType.
                                    WhichPlayerIsThisProcessShowingTheUIFor ) ==
                             this.Number )
                            Game.Instance.PlaySound( "Buzz", SoundType.Interface );
                        return;
                    }
                    // Going through the property records the cost in Stats.KnowledgeSpent.
                    this.StoredKnowledge -= Tech.PurchaseCost;
                }
                //and now refresh our state
                if ( Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) ==
                     this.Number )
                    Game.Instance.SelectedChangedNonSim = true;
            }

        }

        //we are now ready to apply the actual unlock for techs
        if ( !this.UnlockedTechTypes.Contains( Tech.Type ) )
            this.UnlockedTechTypes.Add( Tech.Type );

        //and this for any player
        this.Stats.LogTechTime( Tech.Type );

        //now we need to send them notices that the unlock happened.
        if ( SendNoticeOfUnlock && this.Type != PlayerType.AI && this.Name != string.Empty && this.Name != "???" )
            ZenmevelGUIManager.Instance.AddLocalMessage( new TextLine( string.Empty, this.Name + " " + Language.Current.GetValue( "CoopUnlocked" ) + " " + Tech.NamePart, FontType.ChatText, ColorMath.Gold ) );

        //and lastly, make the control window redraw
        if ( Game.Instance.GetLocalPlayerNumber(
                GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) ==
             this.Number && PerPlayerControlsWindow.Instance.ShouldBeDrawnNextGUIFrame )
            PerPlayerControlsWindow.Instance.NotifyOfNewlyUnlockedTech();
    }

    /// <summary>
    /// Returns false when the type is already unlocked, corrupted or disabled; otherwise adds it,
    /// refreshes shared unlocked ship data and, when asked, researches the type's ship-level-2
    /// prerequisite for free.
    /// </summary>
    public bool UnlockBonusShipType(ShipType ShipType, bool UnlockTechIIForFree)
    {
        if (this.UnlockedBonusShipTypes.Contains(ShipType))
            return false;
        if (this.CorruptedBonusShipTypes.Contains(ShipType))
            return false;
        if (DatabaseContent.IsTriangleOrBonusShipTypeDisabled(ShipType, false, false))
            return false;
        if (Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor) == this.Number)
            Game.Instance.SelectedChangedNonSim = true;
        if (!this.UnlockedBonusShipTypes.Contains(ShipType))
            this.UnlockedBonusShipTypes.Add(ShipType);
        // Called after the add so the shared data sees the new type.
        DatabaseContent.ResetUnlockedShipTypes();
        if (!UnlockTechIIForFree)
            return true;
        //find the Tech prerequisite for this type, and then unlock it
        TechType Prerequisite = TechType.None;
        // The first unit type of this ship type at ShipLevel 2 that has a prerequisite supplies
        // the tech.
        foreach (ForegroundUnitType unitType in this.UnitTypes)
        {
            if (unitType == null || unitType.Immutable.ShipType != ShipType || unitType.Immutable.ShipLevel != 2 || unitType.Immutable.Prerequisite == TechType.None)
                continue;
            Prerequisite = unitType.Immutable.Prerequisite;
            break;
        }
        // The ship is already unlocked at this point, so ResearchTech skips its nomination branch;
        // with IgnoreCosts true it unlocks the tech directly and announces it.
        if (Prerequisite != TechType.None)
            this.ResearchTech(Prerequisite, true, true, false);
        return true;
    }

    /// <summary>
    /// Collects bonus ship types that are enabled, not corrupted and not yet unlocked, and unlocks
    /// one chosen with the given generator. When the nasty list has no candidates it retries once
    /// from the full list; the retry passes false, so it never recurses again.
    /// </summary>
    public void UnlockRandomBonusShipType(MersenneTwister Random, bool UnlockTechIIForFree, bool PickFromNastyList)
    {
        // Reused scratch list, so it is emptied before filling.
        this.workingShipTypes.Clear();
        ShipType[] ToPickFrom = DatabaseContent.AllBonusShipTypes;
        if (PickFromNastyList)
            ToPickFrom = DatabaseContent.NastyAsAIBonusShipTypes;
        foreach (ShipType shipType in ToPickFrom)
        {
            if (DatabaseContent.IsTriangleOrBonusShipTypeDisabled(shipType, false, false))
                continue;
            if (this.CorruptedBonusShipTypes.Contains(shipType))
                continue;
            if (this.UnlockedBonusShipTypes.Contains(shipType))
                continue;
            this.workingShipTypes.Add(shipType);
        }
        if (this.workingShipTypes.Count == 0)
        {
            //if there was nothing left, then we need to try to unlock non-nasties, so ships will always
            //be unlocked until that's no longer possible
            if (PickFromNastyList)
                this.UnlockRandomBonusShipType(Random, UnlockTechIIForFree, false);
            return;
        }
        // The random draw happens only when there is at least one candidate, so the generator
        // advances only when something is unlocked.
        this.UnlockBonusShipType(this.workingShipTypes[Random.Next(0, this.workingShipTypes.Count)], UnlockTechIIForFree);
    }

    /// <summary>
    /// Picks one locked, enabled subtype of the given buy category, drops difficulty-gated
    /// guardians, and unlocks it. Example: difficulty 7 keeps the EMP and warp gate guardians but
    /// drops self destruction; below 7 all three are dropped.
    /// </summary>
    public void UnlockRandomSpecialType(BuyCategory SourceBuyCategory, MersenneTwister Random)
    {
        this.workingSpecialTypes.Clear();
        this.FillListWithDistinctLockedTypesFrom(DatabaseContent.BuyCategories[(int)SourceBuyCategory], this.workingSpecialTypes);
        if (this.AIDifficulty < 7)
        {
            this.workingSpecialTypes.Remove(ForegroundObjectType.AIGuardianEMP);
            this.workingSpecialTypes.Remove(ForegroundObjectType.AIGuardianWarpGate);
        }
        if (this.AIDifficulty < 8)
            this.workingSpecialTypes.Remove(ForegroundObjectType.AIGuardianSelfDestruction);

        // With no candidates the generator is not advanced, so a following call with the same
        // generator starts from the same position.
        if (this.workingSpecialTypes.Count <= 0)
            return;
        ForegroundObjectType randomType = this.workingSpecialTypes[Random.Next(0, this.workingSpecialTypes.Count)];
        this.UnlockSpecialType(randomType);
        // Cleared after use so the scratch list carries nothing into the next call.
        this.workingSpecialTypes.Clear();
    }

    /// <summary>
    /// Appends each subtype not already in the list, not unlocked and not disabled, so duplicates
    /// in SubTypes appear once; the list is not cleared here, which is left to the caller.
    /// </summary>
    public void FillListWithDistinctLockedTypesFrom(Buy SourceBuy, List<ForegroundObjectType> ListToPopulate)
    {
        foreach (ForegroundObjectType subType in SourceBuy.SubTypes)
        {
            if (ListToPopulate.Contains(subType))
                continue;
            if (this.UnlockedSpecialTypes.Contains(subType))
                continue;
            if (DatabaseContent.IsShipDisabledForNonTriangleOrBonusRelatedReason(false, subType))
                continue;
            ListToPopulate.Add(subType);
        }
    }

    /// <summary>
    /// Returns false when already unlocked or when the unit's ship type is disabled. Unlike bonus
    /// ship types there is no corruption check and no refresh of shared unlocked data.
    /// </summary>
    public bool UnlockCoreBonusType(ForegroundObjectType Type)
    {
        if (this.UnlockedCoreBonusTypes.Contains(Type))
            return false;
        // Indexed by the object type's value, so the slot must hold an instance.
        ForegroundUnitType unitType = this.UnitTypes[(int)Type];
        if (DatabaseContent.IsTriangleOrBonusShipTypeDisabled(unitType.Immutable.ShipType, false, false))
            return false;
        if (Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor) == this.Number)
            Game.Instance.SelectedChangedNonSim = true;
        this.UnlockedCoreBonusTypes.Add(Type);
        return true;
    }

    /// <summary>
    /// Returns false when already unlocked or disabled for a non-bonus reason, otherwise adds the
    /// type and flags the local UI.
    /// </summary>
    public bool UnlockSpecialType(ForegroundObjectType Type)
    {
        if (this.UnlockedSpecialTypes.Contains(Type))
            return false;
        ForegroundUnitType unitType = this.UnitTypes[(int)Type];
        if (DatabaseContent.IsShipDisabledForNonTriangleOrBonusRelatedReason(false, unitType.Immutable.Type))
            return false;
        if (Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor) == this.Number)
            Game.Instance.SelectedChangedNonSim = true;
        this.UnlockedSpecialTypes.Add(Type);
        return true;
    }

    /// <summary>
    /// Adds the increment to every player, then checks two lazily built threshold lists. A
    /// threshold fires when the highest level before was below it and the level after is at or
    /// above it; for each one fired, players 8 and 9 get random unlocks, and an alert is posted at
    /// the end.
    /// </summary>
    public static void IncrementAIProgression(int IncrementAmount, string Description)
    {
        int HighestLevelAfterModification = 0;
        int HighestLevelBeforeModification = 0;
        foreach (Player player in Game.Instance.players)
        {
            if (HighestLevelBeforeModification < player.AIProgressionLevelTotal)
                HighestLevelBeforeModification = player.AIProgressionLevelTotal;
            player.AIProgressionLevelTotal += IncrementAmount;
            HighestLevelAfterModification = player.AIProgressionLevelTotal;
        }
        //populate the thresholds as needed
        if (NewGuardianTypeThresholds.Count <= 0)
        {
            // Built once into a static list: 50, 150, up to 1950, 20 thresholds. Example: a level
            // of 140 raised by 20 crosses 150, index 1.
            for (int threshold = 50; threshold < 2000; threshold += 100)
                NewGuardianTypeThresholds.Add(threshold);
        }
        for (int index = 0; index < NewGuardianTypeThresholds.Count; ++index)
        {
            int thresholdForNewGuardian = NewGuardianTypeThresholds[index];
            if (HighestLevelBeforeModification >= thresholdForNewGuardian)
                continue;
            if (HighestLevelAfterModification < thresholdForNewGuardian)
                continue;
            //check if we have crossed a new threshold, and should unlock one for the AI
            for (int PlayerIndex = 8 /*magic number that stands for the first AI player or ally*/; PlayerIndex <= 9; PlayerIndex++)
            {
                Player player = Game.Instance.players[PlayerIndex];
                // A new generator from the map seed, advanced 35 + 10 × player + 10 × index draws,
                // makes the pick repeat on every machine. Example: player 8 at index 1 skips 125
                // draws.
                MersenneTwister Random = new MersenneTwister(Game.Instance.MapRandomSeed);
                for (int i = 35 + (PlayerIndex * 10) + (index * 10); i > 0; i--)
                    Random.Next();
                // Both categories draw from the same generator in this order, so the second pick
                // depends on whether the first drew.
                player.UnlockRandomSpecialType(BuyCategory.AIGuardiansI, Random);
                player.UnlockRandomSpecialType(BuyCategory.DireGuardians, Random);
            }
        }
        //populate the thresholds as needed
        if (NewBonusShipTypeThresholds.Count <= 0)
        {
            // 100, 250, up to 1900, 13 thresholds, filled once.
            for (int threshold = 100; threshold < 2000; threshold += 150)
                NewBonusShipTypeThresholds.Add(threshold);
        }
        for (int index = 0; index < NewBonusShipTypeThresholds.Count; ++index)
        {
            int thresholdForNewBonusShipType = NewBonusShipTypeThresholds[index];
            if (HighestLevelBeforeModification >= thresholdForNewBonusShipType)
                continue;
            if (HighestLevelAfterModification < thresholdForNewBonusShipType)
                continue;
            //check if we have crossed a new threshold, and should unlock one for the AI
            for (int PlayerIndex = 8 /*magic number that stands for the first AI player or ally*/; PlayerIndex <= 9; PlayerIndex++)
            {
                Player player = Game.Instance.players[PlayerIndex];
                MersenneTwister Random = new MersenneTwister(Game.Instance.MapRandomSeed);
                // Offset 45 + 10 × player + 10 × index; e.g. player 9 at index 2 skips 155 draws.
                for (int i = 45 + (PlayerIndex * 10) + (index * 10); i > 0; i--)
                    Random.Next();
                // Draws from the full bonus list and does not grant the level-2 tech.
                player.UnlockRandomBonusShipType(Random, false, false);
            }
        }
        //now add our message and sound about this, so people know what's up
        AddAIProgressionAlert(IncrementAmount, Game.Instance.GameSecond, Description);
    }

    /// <summary>
    /// Raises every player's extra floor and recalculates tech level; unlike IncrementAIProgression
    /// it crosses no thresholds and grants no unlocks.
    /// </summary>
    public static void IncrementAIPFloor(int IncrementAmount, string Description)
    {
        foreach (Player player in Game.Instance.players)
        {
            player.extraAIPFloor += IncrementAmount;
            player.RecalculateTechLevel();
        }
        AddAIProgressionAlert(IncrementAmount, Game.Instance.GameSecond, Language.Current.GetValue("Floor") + " " + Description);
    }

    /// <summary>
    /// The increment and its alert run first; then every player's last auto-increment time is set
    /// to the current game second.
    /// </summary>
    public static void ProcessAutoAIProgressionIncrement(int IncrementAmount)
    {
        IncrementAIProgression(IncrementAmount, Language.Current.GetValue("AIPChangeDescription_AutoIncrement"));
        foreach (Player player in Game.Instance.players)
            player.LastAutoAIProgressIncrementGameSecond = Game.Instance.GameSecond;
    }

  /// <summary>
  /// Numbers below 8 map to team 0 and the rest to team 1; a negative number gives -1 only when
  /// AllowNullTeam is set, otherwise 0.
  /// </summary>
  public static int PlayerToTeam(int PlayerNumber, bool AllowNullTeam)
  {
    if (PlayerNumber < 8)
    {
      if (PlayerNumber < 0 && AllowNullTeam)
        return -1;
      return 0;
    }
    return 1;
  }

  /// <summary>
  /// Negative numbers are never on a team, so even -1 with -1 gives false. Example: 3 and 7 give
  /// true, 3 and 8 give false, 8 and 9 give true.
  /// </summary>
  public static bool AreSameTeam(int PlayerNumber1, int PlayerNumber2)
  {
    if (PlayerNumber1 < 0 || PlayerNumber2 < 0)
      return false;
    if (PlayerNumber1 == PlayerNumber2)
      return true;
    bool isPlayer1HumanSide = PlayerNumber1 < 8;
    bool isPlayer2HumanSide = PlayerNumber2 < 8;
    if (isPlayer1HumanSide == isPlayer2HumanSide)
      return true;
    return false;
  }

  /// <summary>
  /// Players numbered 8 or higher always count as having an ally; a lower-numbered player has one
  /// only when another player's type is Player.
  /// </summary>
  public bool HasAlly
  {
    get
    {
      if (this.Number >= 8)
        return true;
      foreach ( Player player in Game.Instance.players)
      {
        if (player.Number == this.Number || this.Number >= 8)
          continue;
        if (player.Type == PlayerType.Player)
          return true;
      }
      return false;
    }
  }
}
