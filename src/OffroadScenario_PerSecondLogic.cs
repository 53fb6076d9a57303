/*
 * Advances one offroad scenario by one game second through a switch on its kind and then a switch
 * on its Stage. A scenario with no kind yet waits for a hero unit on any involved planet. It then
 * picks a kind from a seed tied to its first planet and the map seed, and seeds every involved
 * planet. Every chosen kind waits in NotActive until a qualifying starbase sits on the first
 * involved planet, spawns opening escorts around each starbase, and moves to its HeroArrived
 * stage. After that, each second first checks for loss, then for victory, which grants rewards
 * scaled by elapsed time or another tally and writes a journal entry; otherwise it drives
 * per-starbase quasi-building production. State carried between seconds lives in Stage,
 * TimePassedCounter, a few scenario-specific counters and the per-object entries returned by
 * GetEntryForObject.
 */
using System;
using UnityEngine;

public partial class OffroadScenario
{
    /// <summary>
    /// Runs once per game second for this scenario. The Lost stages and the final success stages
    /// have no case in any inner switch. Once a scenario reaches one of them, each later call
    /// passes through the testing hook and the dispatch without doing anything. A stage change made
    /// in one second only takes effect on the next call, because each inner switch reads Stage once
    /// on entry.
    /// </summary>
    public void PerformPerGameSecondLogic()
    {
        // Testing hook: it fires only when the testing kind equals this scenario's kind, is a real
        // kind, and the highest champion mark unlocked is below 3. When it fires, success rewards
        // are granted on every call, before and independent of the normal stage logic. With the
        // testing kind left at ScenarioNotYetSelected, the second clause keeps the hook off for
        // every scenario, including unselected ones, whose kind would otherwise match.
        if (OffroadScenarioTypeData.TESTING_THIS_SCENARIO_TYPE == this.TypeData.Type
            && OffroadScenarioTypeData.TESTING_THIS_SCENARIO_TYPE != OffroadScenarioType.ScenarioNotYetSelected
            && OffroadScenarioLogic.Instance.GetHighestChampionMarkUnlocked() < 3)
            OffroadScenarioLogic.GiveSuccessRewards(this.TypeData.Type, 1, 1, 1, Mat.One, true, true, true, true);

        // Dispatch on the kind held in TypeData. Each region below owns one kind and contains its
        // own inner switch on Stage. Locals such as p, curr and entry are scoped to that inner
        // switch block, so the same names can be reused in each region without clashing.
        switch( this.TypeData.Type )
        {
            #region ScenarioNotYetSelected <-- Special Scenario Seeding Type
            // Seeding path for a scenario whose kind is still open. Nothing happens until at least
            // one hero unit stands on any involved planet, so an untouched scenario costs only
            // that count each second. Once a kind is picked, TypeData is replaced and Stage is
            // left as it was. From the next call on, this method dispatches into the picked kind's
            // region instead of coming back here.
            case OffroadScenarioType.ScenarioNotYetSelected:
                //try to pick a scenario type, if you can
                if (this.Helper_GetNumberOfHeroUnitsOnAnyInvolvedPlanet() <= 0)
                    return;
                // The seed uses only the first involved planet ID plus the map seed shifted right
                // by one, which halves it. A given map and planet therefore always feed the
                // twister the same start value. Example: planet ID 12 with map seed 1000 gives 12
                // + 500 = 512. If the list of involved planets is empty, only the shifted map seed
                // is used. The seed is also the number stored in the failure journal entry further
                // down.
                int RandomSeed = 0;
                if( this.InvolvedPlanetIDs.Count > 0 )
                    RandomSeed = this.InvolvedPlanetIDs[0];
                RandomSeed += Game.Instance.MapRandomSeed >> 1;
                // A local twister built from that seed drives both the kind pick and all the
                // seeding that follows, so the shared GameRandomSim is not drawn from anywhere in
                // this branch.
                MersenneTwister Random = new MersenneTwister( RandomSeed );
                // A null result means PickRandomScenarioTypeData found no kind to offer, and the
                // else branch below handles that case.
                OffroadScenarioTypeData PickedScenarioType = OffroadScenarioLogic.Instance.PickRandomScenarioTypeData(Random, false );
                // TypeData is assigned before any seeding call. Each DoSeedingLogicForPlanet call
                // therefore runs with the new kind already set on this scenario.
                if( PickedScenarioType != null )
                {
                    //do some seeding on each planet in the list, assuming that the picked scenario type is valid
                    this.TypeData = PickedScenarioType;
                    // Planets are seeded in list order, and every call shares the one twister
                    // instance. Each planet consumes draws from the point where the previous
                    // planet stopped, so changing the order of InvolvedPlanetIDs can change what
                    // each planet receives.
                    for( int i = 0; i < this.InvolvedPlanetIDs.Count; i++ )
                        this.DoSeedingLogicForPlanet( Game.Instance.planets[this.InvolvedPlanetIDs[i]], Random );
                }
                else
                {
                    //no content! Should never be permitted to happen
                    if( !JournalEntry.CheckForExistenceOfJournalEntry(JournalEntryType.OffroadScenario_NoEligibleScenariosToSpawn))
                        JournalEntry.GenerateNewJournalEntry(
                            JournalEntryType.OffroadScenario_NoEligibleScenariosToSpawn,
                            RandomSeed
                        );
                }
            break;
            #endregion
            #region HumanMinersVsHumanMarauders
            // Miners are the allied side here and Marauders the enemy. If every miner starbase is
            // gone the scenario is lost; if every marauder starbase is gone while a miner starbase
            // still stands, the scenario is won.
            case OffroadScenarioType.HumanMinersVsHumanMarauders:
                switch( this.Stage )
                {
                    case OffroadScenarioStage.NotActive:
                        // Activation only ever looks at the first involved planet. It needs a
                        // large miner starbase there; a small miner starbase on its own never
                        // starts this scenario, though small starbases still get escorts once
                        // activation happens.
                        Planet p = Game.Instance.planets[this.InvolvedPlanetIDs[0]];
                        bool atLeastOneHeroUnit = p.GetCountOfType( ForegroundObjectType.HumanMinerStarbaseLarge ) > 0;
                        if(!atLeastOneHeroUnit) return;//can't activate yet, no heroes present
                        //if we're still here, then we're good to go with the activation!
                        this.Stage = OffroadScenarioStage.HumanMinersVsHumanMarauders_1_HeroArrived;
                        // The arrival entry is keyed by the raw ID taken from InvolvedPlanetIDs.
                        // The later entries in this scenario pass curr.PlanetNumber instead.
                        JournalEntry.GenerateNewJournalEntry(
                            JournalEntryType.OffroadScenario_HumanMinersVsHumanMarauders_0_HeroArrived,
                            this.InvolvedPlanetIDs[0]
                            );
                        // Every starbase on the planet receives an opening escort at its own
                        // centre, whichever side it belongs to. Small starbases get one advanced
                        // and two normal ships; large ones get one command, two advanced and four
                        // normal ships. Units of any other type fall through the switch and get
                        // nothing. The escorts are created once, in the same call that sets the
                        // HeroArrived stage, so they are never repeated.
                        for( int i = 0; i < p.FgPlayerUnits.Count; i++ )
                        {
                            ForegroundObject obj = p.FgPlayerUnits[i];
                            switch( obj.UnitData.Immutable.Type )
                            {
                                case ForegroundObjectType.HumanMinerStarbaseSmall:
                                    // Each helper call creates the given number of ships of one
                                    // type at the starbase centre. The calls run in source order,
                                    // so advanced ships are created before normal ones for each
                                    // starbase.
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.HumanMinerAdvancedCombatShip, 1 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.HumanMinerNormalCombatShip, 2 );
                                    break;
                                case ForegroundObjectType.HumanMinerStarbaseLarge:
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.HumanMinerCommandShip, 1 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.HumanMinerAdvancedCombatShip, 2 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.HumanMinerNormalCombatShip, 4 );
                                    break;
                                case ForegroundObjectType.HumanMarauderStarbaseSmall:
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.HumanMarauderAdvancedCombatShip, 1 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.HumanMarauderNormalCombatShip, 2 );
                                    break;
                                case ForegroundObjectType.HumanMarauderStarbaseLarge:
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.HumanMarauderCommandShip, 1 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.HumanMarauderAdvancedCombatShip, 2 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.HumanMarauderNormalCombatShip, 4 );
                                    break;
                            }
                        }
                    break;
                    // Runs on every second after activation. TimePassedCounter goes up before
                    // anything else, so it is at least 1 whenever it serves as the divisor in the
                    // reward formula below, and it counts whole seconds since activation.
                    case OffroadScenarioStage.HumanMinersVsHumanMarauders_1_HeroArrived:
                        this.TimePassedCounter++;
                        Planet curr = Game.Instance.planets[this.InvolvedPlanetIDs[0]];
                        FInt allyMult, enemyMult;
                        // allyMult and enemyMult come back from
                        // ComputeAllyAndEnemyStrengthMultiplier for this planet. In this stage
                        // they only scale the per-pass production of the large starbases below.
                        // The two fractional values and the counts 7 and 7 are passed through as
                        // fixed tuning inputs and differ from scenario to scenario.
                        this.ComputeAllyAndEnemyStrengthMultiplier( curr, FInt.FromParts( 0, 200 ), FInt.FromParts( 0, 500 ), 7, 7, out allyMult, out enemyMult );

                        // Loss is tested before victory. If the last starbases of both sides
                        // disappear in the same second, the result is a loss, and the reward
                        // branch is never reached.
                        bool remainingMinerStarbasesExist = curr.GetCountOfType( ForegroundObjectType.HumanMinerStarbaseSmall ) > 0
                            ||  curr.GetCountOfType( ForegroundObjectType.HumanMinerStarbaseLarge ) > 0;
                        if(!remainingMinerStarbasesExist )
                        {
                            // The Lost stage has no case in this region, so from the next call on
                            // the scenario does nothing further for this planet.
                            this.Stage = OffroadScenarioStage.HumanMinersVsHumanMarauders_Lost_MinersDestroyed;
                            JournalEntry.GenerateNewJournalEntry(
                                JournalEntryType.OffroadScenario_HumanMinersVsHumanMarauders_Lost_MinersDestroyed,
                                curr.PlanetNumber
                            );
                        }
                        else
                        {
                            // Reached only while at least one miner starbase stands. The reward
                            // can therefore never be granted in the same second as the loss entry.
                            bool remainingMarauderStarbasesExist = curr.GetCountOfType( ForegroundObjectType.HumanMarauderStarbaseSmall ) > 0
                                ||  curr.GetCountOfType( ForegroundObjectType.HumanMarauderStarbaseLarge ) > 0;
                            if(!remainingMarauderStarbasesExist )
                            {
                                // Speed bonus: 2100 divided by the seconds elapsed, capped at 5.
                                // Finishing at second 420 or earlier gives 5, second 700 gives 3
                                // and second 2100 gives 1. Slower finishes fall below 1 and shrink
                                // the reward further. Because the counter is always at least 1
                                // here, the division always has a positive divisor.
                                FInt modifier = (FInt)2100 / this.TimePassedCounter;
                                if( modifier > 5 ) modifier = 5;
                                // The third and fourth arguments sit in the slots that other
                                // scenarios fill from numberOfPartialRewards and
                                // numberOfFullRewards. Here they are one and zero, scaled by the
                                // speed modifier. The four trailing flags are passed through as
                                // fixed values, and their pattern differs between scenarios.
                                OffroadScenarioLogic.GiveSuccessRewards(
                                    this.TypeData.Type, curr.PlanetNumber,
                                    1, 0, modifier,
                                    true, false, false, false );

                                // Stage moves to the success stage right after the reward is paid.
                                // That stage has no case here, so the reward cannot be paid a
                                // second time.
                                this.Stage = OffroadScenarioStage.HumanMinersVsHumanMarauders_2_MaraudersDestroyed;
                                JournalEntry.GenerateNewJournalEntry(
                                    JournalEntryType.OffroadScenario_HumanMinersVsHumanMarauders_1_MaraudersDestroyed,
                                    curr.PlanetNumber
                                );
                            }
                            else
                            {
                                // Production pass, run on every second that ends in neither loss
                                // nor victory. Each starbase of either side advances its own
                                // queue. Small starbases add one point per second. Large starbases
                                // refill an empty queue with a whole weighted list and add an
                                // amount scaled by their side's multiplier.
                                for( int i = 0; i < curr.FgPlayerUnits.Count; i++ )
                                {
                                    ForegroundObject fg = curr.FgPlayerUnits[i];
                                    switch( fg.UnitData.Immutable.Type )
                                    {
                                        case ForegroundObjectType.HumanMinerStarbaseSmall:
                                            // GetEntryForObject gives the per-starbase record that
                                            // holds queued ship types and the build-point goal.
                                            // The single-pick helper is called on every second,
                                            // whatever is already queued. Its third type slot is
                                            // None with zero figures, so only normal and advanced
                                            // ships are offered to small miner starbases.
                                            OffroadScenarioObjectEntry entry = this.GetEntryForObject( fg );
                                            this.Helper_PickSingleRandomShipType( entry, ForegroundObjectType.HumanMinerNormalCombatShip, 50, 16, ForegroundObjectType.HumanMinerAdvancedCombatShip, 80, 34, ForegroundObjectType.None, 0, 0 );
                                            // Small starbases advance by a fixed 1 point per
                                            // second, with no multiplier. Their output therefore
                                            // does not change as the fight shifts on this planet.
                                            this.Helper_DoQuasiBuildingIncrement( curr, fg, entry, 1 );
                                            break;
                                        case ForegroundObjectType.HumanMinerStarbaseLarge:
                                            // entry is not redeclared here. It was declared in the
                                            // small-starbase section above, and C# gives a
                                            // variable declared in one switch section the scope of
                                            // the whole switch block. Each section must therefore
                                            // assign it before use, as this line does; removing
                                            // the assignment would leave entry unassigned on this
                                            // path.
                                            entry = this.GetEntryForObject( fg );
                                            // Restocking loop: draw a list if the queue is empty,
                                            // add this pass's production, then stop if the queue
                                            // still holds types. It only goes round again when an
                                            // increment used up every queued type. In that case a
                                            // new list is drawn and fed within the same second.
                                            while( true )
                                            {
                                                if(!entry.GetHasAnyQuasiBuildingType() )
                                                {
                                                    // One roll from the shared GameRandomSim picks among
                                                    // three fixed lists, split at thresholds 34 and 67.
                                                    // The existing percentages show the intended shares.
                                                    // Every large starbase draws its own roll, so how
                                                    // many large starbases exist and their order in
                                                    // FgPlayerUnits decide which roll each one gets.
                                                    int indexToPick = Game.Instance.GameRandomSim.Next(0,100);
                                                    if( indexToPick < 34 )//34%
                                                    {
                                                        // Command-heavy list of nine types: three command,
                                                        // three advanced and three normal ships, with a
                                                        // command ship both first and last. Its goal is 402
                                                        // * 10 = 4020 build points.
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerCommandShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerCommandShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerCommandShip );
                                                        entry.AccumulatedQuasiBuildPointGoal = 402 * 10;
                                                    }
                                                    else if( indexToPick < 67 )//33%
                                                    {
                                                        // Advanced-heavy list of twelve types: two command,
                                                        // six advanced and four normal ships, with a goal of
                                                        // 3940 build points.
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerCommandShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerCommandShip );
                                                        entry.AccumulatedQuasiBuildPointGoal = 394 * 10;
                                                    }
                                                    else if( indexToPick < 100 )//33%
                                                    {
                                                        // Normal-heavy list of sixteen types: two command,
                                                        // three advanced and eleven normal ships, with a
                                                        // goal of 4040. All three goals stay within a
                                                        // hundred points of each other, even though the
                                                        // lists differ in length from nine to sixteen types.
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerCommandShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMinerCommandShip );
                                                        entry.AccumulatedQuasiBuildPointGoal = 404 * 10;
                                                    }
                                                }

                                                // Per-pass production is ten times allyMult, with a
                                                // floor of 20. Example: an allyMult of 3 gives 30,
                                                // and any allyMult under 2 ends at 20. Because the
                                                // loop can pass again within the same second, a
                                                // starbase that finishes its queue can add this
                                                // amount more than once in that second.
                                                int toProduce = (10 * allyMult).IntValue;
                                                if( toProduce < 20 ) toProduce = 20;
                                                // The planet and the starbase are passed along with
                                                // the entry. Right after the increment,
                                                // GetHasAnyQuasiBuildingType shows whether the queue
                                                // emptied. That result decides between leaving the
                                                // loop and drawing a fresh list.
                                                this.Helper_DoQuasiBuildingIncrement( curr, fg, entry, toProduce );
                                                if( entry.GetHasAnyQuasiBuildingType() )
                                                    break;//otherwise we'll procure more
                                            }
                                            break;
                                        // Marauder small starbases use the same 50, 16 / 80, 34
                                        // figures and the same 1 point per second as the miner
                                        // ones, so small starbases on both sides produce at one
                                        // base rate.
                                        case ForegroundObjectType.HumanMarauderStarbaseSmall:
                                            entry = this.GetEntryForObject( fg );
                                            this.Helper_PickSingleRandomShipType( entry, ForegroundObjectType.HumanMarauderNormalCombatShip, 50, 16, ForegroundObjectType.HumanMarauderAdvancedCombatShip, 80, 34, ForegroundObjectType.None, 0, 0 );
                                            this.Helper_DoQuasiBuildingIncrement( curr, fg, entry, 1 );
                                            break;
                                        // The large marauder starbase uses the same three lists,
                                        // thresholds and goals as the miner one. Its only
                                        // difference is below, where enemyMult replaces allyMult.
                                        case ForegroundObjectType.HumanMarauderStarbaseLarge:
                                            entry = this.GetEntryForObject( fg );
                                            while( true )
                                            {
                                                if(!entry.GetHasAnyQuasiBuildingType() )
                                                {
                                                    // This roll comes from the same GameRandomSim stream
                                                    // as the miner rolls earlier in this pass. Adding or
                                                    // removing a large starbase on either side therefore
                                                    // shifts the rolls every later starbase receives.
                                                    int indexToPick = Game.Instance.GameRandomSim.Next(0,100);
                                                    if( indexToPick < 34 )//34%
                                                    {
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderCommandShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderCommandShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderCommandShip );
                                                        entry.AccumulatedQuasiBuildPointGoal = 402 * 10;
                                                    }
                                                    else if( indexToPick < 67 )//33%
                                                    {
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderCommandShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderCommandShip );
                                                        entry.AccumulatedQuasiBuildPointGoal = 394 * 10;
                                                    }
                                                    else if( indexToPick < 100 )//33%
                                                    {
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderCommandShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.HumanMarauderCommandShip );
                                                        entry.AccumulatedQuasiBuildPointGoal = 404 * 10;
                                                    }
                                                }

                                                // Enemy production is ten times enemyMult, with a
                                                // floor of 20, the same floor the miners get. The
                                                // side whose multiplier comes back higher outbuilds
                                                // the other once both are above 2.
                                                int toProduce = (10 * enemyMult).IntValue;
                                                if( toProduce < 20 ) toProduce = 20;
                                                this.Helper_DoQuasiBuildingIncrement( curr, fg, entry, toProduce );
                                                if( entry.GetHasAnyQuasiBuildingType() )
                                                    break;//otherwise we'll procure more
                                            }
                                            break;
                                    }
                                }
                            }
                        }
                    break;
                }
            break;
            #endregion
            #region ZenithRefugeesVsNeinzulAstridsVsDarkSpire
            // Three-sided scenario. Refugees are the allied side; Neinzul Astrids and the Dark
            // Spire are both enemies. Victory needs both enemy factions' starbases gone. The
            // intermediate stages record which enemy fell first so that only the survivor is
            // tracked afterwards.
            case OffroadScenarioType.ZenithRefugeesVsNeinzulAstridsVsDarkSpire:
                switch( this.Stage )
                {
                    case OffroadScenarioStage.NotActive:
                        Planet p = Game.Instance.planets[this.InvolvedPlanetIDs[0]];
                        // Activation needs a large refugee starbase on the first involved planet.
                        // Small refugee starbases, or enemy starbases alone, never start it.
                        bool atLeastOneHeroUnit = p.GetCountOfType( ForegroundObjectType.ZenithRefugeeStarbaseLarge ) > 0;
                        if(!atLeastOneHeroUnit) return;//can't activate yet, no heroes present
                        //if we're still here, then we're good to go with the activation!
                        this.Stage = OffroadScenarioStage.ZenithRefugeesVsNeinzulAstridsVsDarkSpire_1_HeroArrived;
                        JournalEntry.GenerateNewJournalEntry(
                            JournalEntryType.OffroadScenario_ZenithRefugeesVsNeinzulAstridsVsDarkSpire_0_HeroArrived,
                            this.InvolvedPlanetIDs[0]
                            );
                        // Opening escorts use the same per-starbase counts as the miners scenario
                        // and apply them to refugee, Astrid and Dark Spire starbases alike. All
                        // three factions therefore start with forces in proportion to their
                        // starbases.
                        for( int i = 0; i < p.FgPlayerUnits.Count; i++ )
                        {
                            ForegroundObject obj = p.FgPlayerUnits[i];
                            switch( obj.UnitData.Immutable.Type )
                            {
                                case ForegroundObjectType.ZenithRefugeeStarbaseSmall:
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.ZenithRefugeeAdvancedCombatShip, 1 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.ZenithRefugeeNormalCombatShip, 2 );
                                    break;
                                case ForegroundObjectType.ZenithRefugeeStarbaseLarge:
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.ZenithRefugeeCommandShip, 1 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.ZenithRefugeeAdvancedCombatShip, 2 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.ZenithRefugeeNormalCombatShip, 4 );
                                    break;
                                case ForegroundObjectType.NeinzulAstridStarbaseSmall:
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.NeinzulAstridAdvancedCombatShip, 1 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.NeinzulAstridNormalCombatShip, 2 );
                                    break;
                                case ForegroundObjectType.NeinzulAstridStarbaseLarge:
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.NeinzulAstridCommandShip, 1 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.NeinzulAstridAdvancedCombatShip, 2 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.NeinzulAstridNormalCombatShip, 4 );
                                    break;
                                case ForegroundObjectType.DarkSpireStarbaseSmall:
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.DarkSpireAdvancedCombatShip, 1 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.DarkSpireNormalCombatShip, 2 );
                                    break;
                                case ForegroundObjectType.DarkSpireStarbaseLarge:
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.DarkSpireCommandShip, 1 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.DarkSpireAdvancedCombatShip, 2 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.DarkSpireNormalCombatShip, 4 );
                                    break;
                            }
                        }
                    break;
                    // Three stages share this body: the first after activation, and 2a and 2b,
                    // which each record which enemy faction was wiped out first. The counter, the
                    // multipliers, the loss check and production run the same way in all three.
                    case OffroadScenarioStage.ZenithRefugeesVsNeinzulAstridsVsDarkSpire_1_HeroArrived:
                    case OffroadScenarioStage.ZenithRefugeesVsNeinzulAstridsVsDarkSpire_2a_AstridsDestroyedFirst:
                    case OffroadScenarioStage.ZenithRefugeesVsNeinzulAstridsVsDarkSpire_2b_DarkSpireDestroyedFirst:
                        // The counter keeps rising through 2a and 2b without reset. The reward
                        // divisor below therefore measures the whole fight from activation, not
                        // just the time since the last stage change.
                        this.TimePassedCounter++;
                        Planet curr = Game.Instance.planets[this.InvolvedPlanetIDs[0]];
                        FInt allyMult, enemyMult;
                        // This scenario uses different tuning inputs than the miners one (a
                        // different second fraction and the counts 5 and 8), so allyMult and
                        // enemyMult come out differently for the same forces. Only the two outputs
                        // are used afterwards.
                        this.ComputeAllyAndEnemyStrengthMultiplier( curr, FInt.FromParts( 0, 200 ), FInt.FromParts( 1, 0 ), 5, 8, out allyMult, out enemyMult );

                        // Loss is tested first in all three stages. Even from 2a or 2b, losing the
                        // last refugee starbase ends in the Lost stage, with no reward for the
                        // enemy faction already beaten.
                        bool remainingZenithRefugeeStarbasesExist = curr.GetCountOfType( ForegroundObjectType.ZenithRefugeeStarbaseSmall ) > 0
                            ||  curr.GetCountOfType( ForegroundObjectType.ZenithRefugeeStarbaseLarge ) > 0;
                        if(!remainingZenithRefugeeStarbasesExist )
                        {
                            this.Stage = OffroadScenarioStage.ZenithRefugeesVsNeinzulAstridsVsDarkSpire_Lost_RefugeesDestroyed;
                            JournalEntry.GenerateNewJournalEntry(
                                JournalEntryType.OffroadScenario_ZenithRefugeesVsNeinzulAstridsVsDarkSpire_Lost_RefugeesDestroyed,
                                curr.PlanetNumber
                            );
                        }
                        else
                        {
                            // goodToCheckForSuccess stays false in the first stage, because only
                            // the 2a and 2b sections set it. Victory therefore always needs at
                            // least one stage change first. If both enemies vanish in the same
                            // second, the Astrid check runs first and moves to 2a. On the next
                            // second, 2a sees no Dark Spire starbase and the reward is paid.
                            bool goodToCheckForSuccess = false;
                            switch( this.Stage )
                            {
                                case OffroadScenarioStage.ZenithRefugeesVsNeinzulAstridsVsDarkSpire_1_HeroArrived:
                                    bool remainingNeinzulAstridStarbasesExist = curr.GetCountOfType( ForegroundObjectType.NeinzulAstridStarbaseSmall ) > 0
                                        ||  curr.GetCountOfType( ForegroundObjectType.NeinzulAstridStarbaseLarge ) > 0;
                                    // Astrids gone first: the scenario records it and moves to 2a.
                                    // The Dark Spire check in the else branch is skipped for this
                                    // second.
                                    if(!remainingNeinzulAstridStarbasesExist )
                                    {
                                        this.Stage = OffroadScenarioStage.ZenithRefugeesVsNeinzulAstridsVsDarkSpire_2a_AstridsDestroyedFirst;
                                        JournalEntry.GenerateNewJournalEntry(
                                            JournalEntryType.OffroadScenario_ZenithRefugeesVsNeinzulAstridsVsDarkSpire_1a_AstridsDestroyedFirst,
                                            curr.PlanetNumber
                                        );
                                    }
                                    else
                                    {
                                        // This check runs only while Astrid starbases remain.
                                        // Stage 2b therefore means the Dark Spire fell while
                                        // Astrids still stood.
                                        bool remainingDarkSpireStarbasesExist = curr.GetCountOfType( ForegroundObjectType.DarkSpireStarbaseSmall ) > 0
                                            ||  curr.GetCountOfType( ForegroundObjectType.DarkSpireStarbaseLarge ) > 0;
                                        if(!remainingDarkSpireStarbasesExist )
                                        {
                                            this.Stage = OffroadScenarioStage.ZenithRefugeesVsNeinzulAstridsVsDarkSpire_2b_DarkSpireDestroyedFirst;
                                            JournalEntry.GenerateNewJournalEntry(
                                                JournalEntryType.OffroadScenario_ZenithRefugeesVsNeinzulAstridsVsDarkSpire_1b_DarkSpireDestroyedFirst,
                                                curr.PlanetNumber
                                            );
                                        }
                                    }
                                break;
                                case OffroadScenarioStage.ZenithRefugeesVsNeinzulAstridsVsDarkSpire_2a_AstridsDestroyedFirst:
                                    // In 2a only Dark Spire starbases are counted; Astrid
                                    // starbases are not looked at again while in this stage.
                                    bool darkSpireStarbasesStillExist = curr.GetCountOfType( ForegroundObjectType.DarkSpireStarbaseSmall ) > 0
                                        ||  curr.GetCountOfType( ForegroundObjectType.DarkSpireStarbaseLarge ) > 0;
                                    if(!darkSpireStarbasesStillExist )
                                        goodToCheckForSuccess = true;
                                break;
                                case OffroadScenarioStage.ZenithRefugeesVsNeinzulAstridsVsDarkSpire_2b_DarkSpireDestroyedFirst:
                                    // 2b mirrors 2a with the roles swapped: only Astrid starbases
                                    // are counted, and their absence sets the success flag.
                                    bool astridStarbasesStillExist = curr.GetCountOfType( ForegroundObjectType.NeinzulAstridStarbaseSmall ) > 0
                                        ||  curr.GetCountOfType( ForegroundObjectType.NeinzulAstridStarbaseLarge ) > 0;
                                    if(!astridStarbasesStillExist )
                                        goodToCheckForSuccess = true;//no remaining enemies here
                                break;
                            }
                            if( goodToCheckForSuccess )
                            {
                                // Speed bonus: 2400 over seconds elapsed, capped at 5. Second 480
                                // or earlier gives 5, second 800 gives 3 and second 2400 gives 1.
                                // The numerator is larger than the miners' 2100, giving more time
                                // for the same bonus in this three-sided fight.
                                FInt modifier = (FInt)2400 / this.TimePassedCounter;
                                if( modifier > 5 ) modifier = 5;
                                // One partial and one full reward are granted here, against one
                                // partial and none in the miners scenario, and the flag pattern
                                // differs as well.
                                OffroadScenarioLogic.GiveSuccessRewards(
                                    this.TypeData.Type, curr.PlanetNumber,
                                    1, 1, modifier,
                                    false, true, false, false );

                                this.Stage = OffroadScenarioStage.ZenithRefugeesVsNeinzulAstridsVsDarkSpire_3_EnemiesDestroyed;
                                JournalEntry.GenerateNewJournalEntry(
                                    JournalEntryType.OffroadScenario_ZenithRefugeesVsNeinzulAstridsVsDarkSpire_2_EnemiesDestroyed,
                                    curr.PlanetNumber
                                );
                            }
                            else
                            {
                                // Production runs on every second without victory, including while
                                // in 2a or 2b. The surviving enemy faction keeps building, and so
                                // does the faction already beaten if it still has starbases of the
                                // other size; the stage checks only look for the absence of both
                                // sizes.
                                for( int i = 0; i < curr.FgPlayerUnits.Count; i++ )
                                {
                                    ForegroundObject fg = curr.FgPlayerUnits[i];
                                    switch( fg.UnitData.Immutable.Type )
                                    {
                                        case ForegroundObjectType.ZenithRefugeeStarbaseSmall:
                                            // Small refugee starbases use the same figures and 1
                                            // point per second as every small starbase in this
                                            // scenario.
                                            OffroadScenarioObjectEntry entry = this.GetEntryForObject( fg );
                                            this.Helper_PickSingleRandomShipType( entry, ForegroundObjectType.ZenithRefugeeNormalCombatShip, 50, 16, ForegroundObjectType.ZenithRefugeeAdvancedCombatShip, 80, 34, ForegroundObjectType.None, 0, 0 );
                                            this.Helper_DoQuasiBuildingIncrement( curr, fg, entry, 1 );
                                            break;
                                        case ForegroundObjectType.ZenithRefugeeStarbaseLarge:
                                            // The large refugee starbase uses the same three
                                            // hand-written lists and goals as the large miner
                                            // starbase.
                                            entry = this.GetEntryForObject( fg );
                                            while( true )
                                            {
                                                if(!entry.GetHasAnyQuasiBuildingType() )
                                                {
                                                    int indexToPick = Game.Instance.GameRandomSim.Next(0,100);
                                                    if( indexToPick < 34 )//34%
                                                    {
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeCommandShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeCommandShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeCommandShip );
                                                        entry.AccumulatedQuasiBuildPointGoal = 402 * 10;
                                                    }
                                                    else if( indexToPick < 67 )//33%
                                                    {
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeCommandShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeCommandShip );
                                                        entry.AccumulatedQuasiBuildPointGoal = 394 * 10;
                                                    }
                                                    else if( indexToPick < 100 )//33%
                                                    {
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeCommandShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeCommandShip );
                                                        entry.AccumulatedQuasiBuildPointGoal = 404 * 10;
                                                    }
                                                }

                                                // Large refugee starbases floor their per-pass
                                                // production at 30, where the enemy large starbases
                                                // in this scenario floor at 20. At low multipliers
                                                // the allied side therefore builds half again as
                                                // fast per pass.
                                                int toProduce = (10 * allyMult).IntValue;
                                                if( toProduce < 30 ) toProduce = 30;
                                                this.Helper_DoQuasiBuildingIncrement( curr, fg, entry, toProduce );
                                                if( entry.GetHasAnyQuasiBuildingType() )
                                                    break;//otherwise we'll procure more
                                            }
                                            break;
                                        case ForegroundObjectType.NeinzulAstridStarbaseSmall:
                                            // Astrid small starbases use the same 50, 16 / 80, 34
                                            // figures as refugee small starbases, so small
                                            // starbases on all three sides build alike.
                                            entry = this.GetEntryForObject( fg );
                                            this.Helper_PickSingleRandomShipType( entry, ForegroundObjectType.NeinzulAstridNormalCombatShip, 50, 16, ForegroundObjectType.NeinzulAstridAdvancedCombatShip, 80, 34, ForegroundObjectType.None, 0, 0 );
                                            this.Helper_DoQuasiBuildingIncrement( curr, fg, entry, 1 );
                                            break;
                                        case ForegroundObjectType.NeinzulAstridStarbaseLarge:
                                            // Astrid and Dark Spire large starbases use shorter
                                            // lists than the refugees, with five, eight and eleven
                                            // types and lower goals. Each list completes sooner,
                                            // so these starbases restock more often for the same
                                            // production.
                                            entry = this.GetEntryForObject( fg );
                                            while( true )
                                            {
                                                if(!entry.GetHasAnyQuasiBuildingType() )
                                                {
                                                    int indexToPick = Game.Instance.GameRandomSim.Next(0,100);
                                                    if( indexToPick < 34 )//34%
                                                    {
                                                        // Five types: three command, one advanced and one
                                                        // normal ship, with a goal of 3020.
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.NeinzulAstridCommandShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.NeinzulAstridCommandShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.NeinzulAstridAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.NeinzulAstridNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.NeinzulAstridCommandShip );
                                                        entry.AccumulatedQuasiBuildPointGoal = 302 * 10;
                                                    }
                                                    else if( indexToPick < 67 )//33%
                                                    {
                                                        // Eight types: two command, four advanced and two
                                                        // normal ships, with a goal of 2940.
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.NeinzulAstridCommandShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.NeinzulAstridAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.NeinzulAstridAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.NeinzulAstridAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.NeinzulAstridAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.NeinzulAstridNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.NeinzulAstridNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.NeinzulAstridCommandShip );
                                                        entry.AccumulatedQuasiBuildPointGoal = 294 * 10;
                                                    }
                                                    else if( indexToPick < 100 )//33%
                                                    {
                                                        // Eleven types: two command, two advanced and seven
                                                        // normal ships, with a goal of 3060.
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.NeinzulAstridCommandShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.NeinzulAstridAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.NeinzulAstridAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.NeinzulAstridNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.NeinzulAstridNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.NeinzulAstridNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.NeinzulAstridNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.NeinzulAstridNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.NeinzulAstridNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.NeinzulAstridNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.NeinzulAstridCommandShip );
                                                        entry.AccumulatedQuasiBuildPointGoal = 306 * 10;
                                                    }
                                                }

                                                // Enemy production here is ten times enemyMult with
                                                // a floor of 20. The refugee floor is 30, so when
                                                // both multipliers are low the refugees get more per
                                                // pass.
                                                int toProduce = (10 * enemyMult).IntValue;
                                                if( toProduce < 20 ) toProduce = 20;
                                                this.Helper_DoQuasiBuildingIncrement( curr, fg, entry, toProduce );
                                                if( entry.GetHasAnyQuasiBuildingType() )
                                                    break;//otherwise we'll procure more
                                            }
                                            break;
                                        case ForegroundObjectType.DarkSpireStarbaseSmall:
                                            entry = this.GetEntryForObject( fg );
                                            this.Helper_PickSingleRandomShipType( entry, ForegroundObjectType.DarkSpireNormalCombatShip, 50, 16, ForegroundObjectType.DarkSpireAdvancedCombatShip, 80, 34, ForegroundObjectType.None, 0, 0 );
                                            this.Helper_DoQuasiBuildingIncrement( curr, fg, entry, 1 );
                                            break;
                                        case ForegroundObjectType.DarkSpireStarbaseLarge:
                                            // Same three lists, goals and thresholds as the Astrid
                                            // large starbase, filled with Dark Spire types.
                                            entry = this.GetEntryForObject( fg );
                                            while( true )
                                            {
                                                if(!entry.GetHasAnyQuasiBuildingType() )
                                                {
                                                    int indexToPick = Game.Instance.GameRandomSim.Next(0,100);
                                                    if( indexToPick < 34 )//34%
                                                    {
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.DarkSpireCommandShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.DarkSpireCommandShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.DarkSpireAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.DarkSpireNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.DarkSpireCommandShip );
                                                        entry.AccumulatedQuasiBuildPointGoal = 302 * 10;
                                                    }
                                                    else if( indexToPick < 67 )//33%
                                                    {
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.DarkSpireCommandShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.DarkSpireAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.DarkSpireAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.DarkSpireAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.DarkSpireAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.DarkSpireNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.DarkSpireNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.DarkSpireCommandShip );
                                                        entry.AccumulatedQuasiBuildPointGoal = 294 * 10;
                                                    }
                                                    else if( indexToPick < 100 )//33%
                                                    {
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.DarkSpireCommandShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.DarkSpireAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.DarkSpireAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.DarkSpireNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.DarkSpireNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.DarkSpireNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.DarkSpireNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.DarkSpireNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.DarkSpireNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.DarkSpireNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.DarkSpireCommandShip );
                                                        entry.AccumulatedQuasiBuildPointGoal = 306 * 10;
                                                    }
                                                }

                                                // Dark Spire large starbases also use enemyMult with
                                                // a floor of 20. Both enemy factions therefore scale
                                                // together from the one multiplier instead of each
                                                // having its own.
                                                int toProduce = (10 * enemyMult).IntValue;
                                                if( toProduce < 20 ) toProduce = 20;
                                                this.Helper_DoQuasiBuildingIncrement( curr, fg, entry, toProduce );
                                                if( entry.GetHasAnyQuasiBuildingType() )
                                                    break;//otherwise we'll procure more
                                            }
                                            break;
                                    }
                                }
                            }
                        }
                    break;
                }
            break;
            #endregion
            #region MournersArcade
            // Arcade scenario with no time-based bonus. It keeps mourner ships from leaving
            // through wormholes and lets prison controllers fall once no prisoners remain. It
            // scores the run by the largest total experience value seen on the planet in any one
            // second.
            case OffroadScenarioType.MournersArcade:
                switch( this.Stage )
                {
                    case OffroadScenarioStage.NotActive:
                        Planet p = Game.Instance.planets[this.InvolvedPlanetIDs[0]];
                        // Activation needs a small mourner starbase. This region never counts
                        // large mourner starbases at all, either for activation or for loss.
                        bool atLeastOneHeroUnit = p.GetCountOfType( ForegroundObjectType.NeinzulMournerStarbaseSmall ) > 0;
                        if(!atLeastOneHeroUnit) return;//can't activate yet, no heroes present
                        //if we're still here, then we're good to go with the activation!
                        this.Stage = OffroadScenarioStage.MournersArcade_1_HeroArrived;
                        JournalEntry.GenerateNewJournalEntry(
                            JournalEntryType.OffroadScenario_MournersArcade_0_HeroArrived,
                            this.InvolvedPlanetIDs[0]
                            );
                        for( int i = 0; i < p.FgPlayerUnits.Count; i++ )
                        {
                            ForegroundObject obj = p.FgPlayerUnits[i];
                            switch( obj.UnitData.Immutable.Type )
                            {
                                // Small mourner starbases get the large-style escort here, with
                                // one command, two advanced and four normal ships. Small starbases
                                // in the other scenarios only get one advanced and two normal
                                // ships.
                                case ForegroundObjectType.NeinzulMournerStarbaseSmall:
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.NeinzulMournerCommandShip, 1 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.NeinzulMournerAdvancedCombatShip, 2 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.NeinzulMournerNormalCombatShip, 4 );
                                    break;
                            }
                        }
                    break;
                    // TimePassedCounter is not touched in this stage. The reward is driven by
                    // HighestExperienceValueOfEnemiesAtOnce instead.
                    case OffroadScenarioStage.MournersArcade_1_HeroArrived:
                        Planet curr = Game.Instance.planets[this.InvolvedPlanetIDs[0]];

                        // Only small mourner starbases count as the allied side, so losing the
                        // last of them loses the scenario.
                        bool remainingMournerStarbasesExist = curr.GetCountOfType( ForegroundObjectType.NeinzulMournerStarbaseSmall ) > 0;
                        if(!remainingMournerStarbasesExist )
                        {
                            this.Stage = OffroadScenarioStage.MournersArcade_Lost_MournersDestroyed;
                            JournalEntry.GenerateNewJournalEntry(
                                JournalEntryType.OffroadScenario_MournersArcade_Lost_MournersDestroyed,
                                curr.PlanetNumber
                            );
                            // On loss, every prison controller is removed from the planet, so no
                            // controller is left behind after the scenario ends.
                            this.RemoveAllOfType( curr, ForegroundObjectType.DimensionalPrisonController, true );
                        }
                        else
                        {
                            // A prison controller with no prisoners left still blocks victory. The
                            // loop below then removes controllers one per second until none
                            // remain.
                            bool remainingPrison = curr.GetCountOfType( ForegroundObjectType.DimensionalPrisonController ) > 0;
                            // Prisoners are any units whose type appears in the sub-type lists of
                            // buy categories 146, 147 or 148. Victory needs both no controller and
                            // none of those units on the planet.
                            bool prisonersExistAndAreEasyToDestroy = curr.GetCountOfTypes( DatabaseContent.BuyCategories[146].SubTypes ) > 0
                                                                    ||  curr.GetCountOfTypes( DatabaseContent.BuyCategories[147].SubTypes ) > 0
                                                                    ||  curr.GetCountOfTypes( DatabaseContent.BuyCategories[148].SubTypes ) > 0;
                            if(!remainingPrison &&!prisonersExistAndAreEasyToDestroy )
                            {//win!
                                // The final modifier is the peak experience total divided by 1000,
                                // capped at 5. Rewards start at one partial and no full reward;
                                // reaching 1 adds a full reward, 2 a second partial and 4 a third
                                // partial. Example: a peak of 2500 gives 2.5, so two partial and
                                // one full reward, scaled by 2.5. A peak of 800 yields one partial
                                // and no full reward.
                                FInt finalModifier = (FInt)this.HighestExperienceValueOfEnemiesAtOnce / (FInt)1000;
                                if( finalModifier > 5 ) finalModifier = 5;

                                int numberOfPartialRewards = 1;
                                int numberOfFullRewards = 0;
                                if( finalModifier >= 1 )
                                    numberOfFullRewards++;
                                if( finalModifier >= 2 )
                                    numberOfPartialRewards++;
                                if( finalModifier >= 4 )
                                    numberOfPartialRewards++;


                                // The flag pattern differs from the miners and refugee scenarios.
                                // The partial and full counts are the ones computed from the
                                // thresholds just above.
                                OffroadScenarioLogic.GiveSuccessRewards(
                                    this.TypeData.Type, curr.PlanetNumber,
                                    numberOfPartialRewards, numberOfFullRewards, finalModifier,
                                    false, false, true, false );

                                this.Stage = OffroadScenarioStage.MournersArcade_2_PrisonsAndPrisonersCleared;
                                JournalEntry.GenerateNewJournalEntry(
                                    JournalEntryType.OffroadScenario_MournersArcade_1_PrisonsAndPrisonersCleared,
                                    curr.PlanetNumber
                                );
                            }
                            else
                            {//time to change up some stuff, such as killing certain wormhole battle things if they've already gotten away
                                // This flag limits controller removal to one per second. The first
                                // controller reached in FgPlayerUnits dies, and any later ones
                                // wait for the following seconds.
                                bool killedPrisonerAfterController = false;
                                // Experience is totalled afresh each second from the units
                                // present. Only afterwards is it compared against the stored peak.
                                int ExperienceValueOfEnemiesThisCycle = 0;
                                for( int i = 0; i < curr.FgPlayerUnits.Count; i++ )
                                {
                                    ForegroundObject fg = curr.FgPlayerUnits[i];
                                    // Units already marked ToBeRemoved are skipped. A controller
                                    // killed earlier in this pass, or any unit already on its way
                                    // out, is neither acted on again nor counted toward
                                    // experience.
                                    if( fg.ToBeRemoved ) continue;
                                    switch( fg.UnitData.Immutable.Type )
                                    {
                                        case ForegroundObjectType.NeinzulMournerStarbaseSmall:
                                            OffroadScenarioObjectEntry entry = this.GetEntryForObject( fg );
                                            // The figures 60, 12 / 100, 24 replace the 50, 16 /
                                            // 80, 34 used by the miner-style small starbases, and
                                            // the third type slot is unused here.
                                            this.Helper_PickSingleRandomShipType( entry, ForegroundObjectType.NeinzulMournerNormalCombatShip, 60, 12, ForegroundObjectType.NeinzulMournerAdvancedCombatShip, 100, 24, ForegroundObjectType.None, 0, 0 );
                                            this.Helper_DoQuasiBuildingIncrement( curr, fg, entry, 1 );
                                            break;
                                        // A controller dies only once no prisoner units remain;
                                        // while prisoners exist, every controller is left alone.
                                        // It dies with the prison cause and no killer.
                                        case ForegroundObjectType.DimensionalPrisonController:
                                            if(!prisonersExistAndAreEasyToDestroy && !killedPrisonerAfterController )
                                            {
                                                fg.Die( DeathCause.OffroadScenario_DimensionalPrison, null );
                                                killedPrisonerAfterController = true;
                                            }
                                            break;
                                        // Mourner ships are held on the planet by clearing their
                                        // command list whenever the first queued command is a
                                        // wormhole move. Other first commands are left alone, so
                                        // ships that only fight or move within the planet keep
                                        // their orders.
                                        case ForegroundObjectType.NeinzulMournerNormalCombatShip://the below cases are units that must not leave through a wormhole
                                        case ForegroundObjectType.NeinzulMournerAdvancedCombatShip:
                                        case ForegroundObjectType.NeinzulMournerCommandShip:
                                            if(fg.CurrentCommands != null && fg.CurrentCommands.Count > 0 && fg.CurrentCommands[0].Type == UnitCommandType.Wormhole )
                                            {
                                                //cancel the order to leave through the wormhole
                                                fg.ClearCommands(true, false, false, true);
                                            }
                                        break;
                                        // Every unit that reaches this default branch adds its
                                        // positive experience worth to this second's total,
                                        // whatever its side. Mourner starbases, controllers and
                                        // mourner ships fall into the cases above and are never
                                        // counted.
                                        default:
                                            if( fg.UnitData.Immutable.WorthThisManyExperiencePoints > 0 )
                                                ExperienceValueOfEnemiesThisCycle += fg.UnitData.Immutable.WorthThisManyExperiencePoints;
                                        break;
                                    }
                                }
                                // Only the peak is kept, so the score depends on the largest force
                                // present at one time rather than on how much was destroyed.
                                // Example: totals of 900, 1500 and 1200 over three seconds leave a
                                // peak of 1500 and a later modifier of 1.5.
                                if( ExperienceValueOfEnemiesThisCycle > this.HighestExperienceValueOfEnemiesAtOnce )
                                    this.HighestExperienceValueOfEnemiesAtOnce = ExperienceValueOfEnemiesThisCycle;
                            }
                        }
                    break;
                }
            break;
            #endregion
            #region GraySpireArcade
            // Timed defence. For 480 seconds, malfunctioning Dyson gatlings are spawned 60000
            // units from the planet origin, at an angle taken from the wormhole to a normal-space
            // neighbour. Once that time has passed and none remain, the scenario succeeds, scored
            // by how many spawn rounds happened.
            case OffroadScenarioType.GraySpireArcade:
                switch( this.Stage )
                {
                    case OffroadScenarioStage.NotActive:
                        Planet p = Game.Instance.planets[this.InvolvedPlanetIDs[0]];
                        // Either size of Gray Spire starbase activates this scenario, and either
                        // size also keeps it from being lost.
                        bool atLeastOneHeroUnit = p.GetCountOfType( ForegroundObjectType.GraySpireStarbaseLarge ) > 0
                                                    || p.GetCountOfType( ForegroundObjectType.GraySpireStarbaseSmall ) > 0;
                        if(!atLeastOneHeroUnit) return;//can't activate yet, no heroes present
                        //if we're still here, then we're good to go with the activation!
                        this.Stage = OffroadScenarioStage.GraySpireArcade_1_HeroArrived;
                        JournalEntry.GenerateNewJournalEntry(
                            JournalEntryType.OffroadScenario_GraySpireArcade_0_HeroArrived,
                            this.InvolvedPlanetIDs[0]
                            );
                        for( int i = 0; i < p.FgPlayerUnits.Count; i++ )
                        {
                            ForegroundObject obj = p.FgPlayerUnits[i];
                            switch( obj.UnitData.Immutable.Type )
                            {
                                // Only Gray Spire starbases get escorts, since no enemy starbases
                                // are handled in this scenario's opening.
                                case ForegroundObjectType.GraySpireStarbaseLarge:
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.GraySpireCommandShip, 1 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.GraySpireAdvancedCombatShip, 2 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.GraySpireNormalCombatShip, 4 );
                                    break;
                                case ForegroundObjectType.GraySpireStarbaseSmall:
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.GraySpireAdvancedCombatShip, 1 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.GraySpireNormalCombatShip, 2 );
                                    break;
                            }
                        }
                    break;
                    case OffroadScenarioStage.GraySpireArcade_1_HeroArrived:
                        // No TimePassedCounter increment happens here. It is raised only inside
                        // the spawning branch below and so stops at 480.
                        Planet curr = Game.Instance.planets[this.InvolvedPlanetIDs[0]];

                        bool remainingSpireStarbasesExist = curr.GetCountOfType( ForegroundObjectType.GraySpireStarbaseLarge ) > 0
                                                            || curr.GetCountOfType( ForegroundObjectType.GraySpireStarbaseSmall ) > 0;
                        if(!remainingSpireStarbasesExist )
                        {
                            this.Stage = OffroadScenarioStage.GraySpireArcade_Lost_GraySpireDestroyed;
                            JournalEntry.GenerateNewJournalEntry(
                                JournalEntryType.OffroadScenario_GraySpireArcade_Lost_GraySpireDestroyed,
                                curr.PlanetNumber
                            );

                            // Losing still spawns ten malfunctioning gatlings on the spawn ring.
                            // If no normal-space neighbour or no wormhole to it is found, nothing
                            // is spawned and only the stage and the journal change.
                            Planet startPlanet = this.GetNormalSpaceNeighborToPlanet( curr );
                            if(startPlanet != null )
                            {
                                OtherObject startPoint = curr.GetWormholeToPlanet( startPlanet );
                                if( startPoint != null )
                                {
                                    // Spawn placement: the angle between the wormhole and the
                                    // planet origin is shifted through SafeAddAngle by a sway from
                                    // the -22 to 22 call. The result picks a point 60000 units
                                    // from the origin. The spawning branch below repeats this same
                                    // recipe.
                                    FInt startAngle = Mat.AngleBetweenPointsDegrees( startPoint.LocationCenter, ZenmevelPoint.ZeroZeroInstance );
                                    FInt randomSway = this.SafeAddAngle( startAngle, Game.Instance.GameRandomSim.Next( -22, 22 ) );
                                    ZenmevelPoint startingLocation = Mat.GetPointFromCircleCenter( ZenmevelPoint.ZeroZeroInstance, 60000, randomSway );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( curr, startingLocation, ForegroundObjectType.MalfunctioningDysonGatling, 10 );
                                }
                            }
                        }
                        else
                        {
                            // The count is taken before the timer check, so both the spawn cap and
                            // the success test see the gatlings alive at the start of this second.
                            int countOfRemainingMalfunctions = curr.GetCountOfType( ForegroundObjectType.MalfunctioningDysonGatling );
                            // Spawning lasts 480 seconds. TimePassedCounter stops rising at 480,
                            // so later seconds neither grow the spawn cap nor the per-round limit.
                            int rawMalfunctionTimeInSeconds = 8 * 60;
                            if( this.TimePassedCounter < rawMalfunctionTimeInSeconds )
                            {
                                this.TimePassedCounter++;
                                // The cap factor grows linearly from just over 1 at the first
                                // second to 3 at second 480, as 1 plus counter/480 times 2.
                                // Example: second 240 gives 2, so with a difficulty multiplier of
                                // 1 up to 10 gatlings may be alive at once; second 480 gives 3, so
                                // 15.
                                FInt arcadeSpawnModifier = Mat.One + (FInt)this.TimePassedCounter / (FInt)rawMalfunctionTimeInSeconds * 2;
                                // Difficulty multiplies the cap as well. With a multiplier of 2 at
                                // the end of the window, 5 * 2 * 3 = 30 gatlings may be alive
                                // together.
                                int maximumSpawnsAtThisPoint = ((FInt)5 * this.GetDifficultyMultiplier() * arcadeSpawnModifier).IntValue;
                                // Nothing spawns while the live count is at or above the cap.
                                // Destroying gatlings quickly therefore makes room for new ones,
                                // and holding them off lets the cap rise without new arrivals.
                                if( countOfRemainingMalfunctions < maximumSpawnsAtThisPoint )
                                {
                                    Planet startPlanet = this.GetNormalSpaceNeighborToPlanet( curr );
                                    if(startPlanet != null )
                                    {
                                        OtherObject startPoint = curr.GetWormholeToPlanet( startPlanet );
                                        if( startPoint != null )
                                        {
                                            FInt startAngle = Mat.AngleBetweenPointsDegrees( startPoint.LocationCenter, ZenmevelPoint.ZeroZeroInstance );
                                            FInt randomSway = this.SafeAddAngle( startAngle, Game.Instance.GameRandomSim.Next( -22, 22 ) );
                                            ZenmevelPoint startingLocation = Mat.GetPointFromCircleCenter( ZenmevelPoint.ZeroZeroInstance, 60000, randomSway );
                                            // At most counter/10 gatlings join per round, so for
                                            // the first nine seconds that limit is 0. The gap to
                                            // the cap is clipped to the limit. Example: cap 7 with
                                            // 2 alive and counter 35 gives a gap of 5, clipped to
                                            // 3.
                                            int spawnsThisRoundMax = this.TimePassedCounter / 10;
                                            int spawnsThisRound = maximumSpawnsAtThisPoint - countOfRemainingMalfunctions;
                                            if( spawnsThisRound > spawnsThisRoundMax ) spawnsThisRound = spawnsThisRoundMax;
                                            this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( curr, startingLocation, ForegroundObjectType.MalfunctioningDysonGatling, spawnsThisRound );
                                            // EnemySpawnCounter counts rounds that reached this
                                            // call, not gatlings. It rises even when
                                            // spawnsThisRound works out to 0, as in the first nine
                                            // seconds, and it alone drives the final reward.
                                            this.EnemySpawnCounter++;
                                        }
                                    }
                                }
                            }
                            else if( countOfRemainingMalfunctions <= 0 )
                            {//success!
                                // The score is rounds over 22, capped at 5. Rewards start at one
                                // partial reward; 2 adds a second partial and 3 adds one full
                                // reward. Example: 66 rounds give 3, so two partial and one full
                                // reward.
                                FInt finalModifier = (FInt)this.EnemySpawnCounter / (FInt)22;
                                if( finalModifier > 5 ) finalModifier = 5;

                                int numberOfPartialRewards = 1;
                                int numberOfFullRewards = 0;
                                if( finalModifier >= 2 )
                                    numberOfPartialRewards++;
                                if( finalModifier >= 3 )
                                    numberOfFullRewards++;


                                // This flag pattern is the only one in this method that sets just
                                // the last flag.
                                OffroadScenarioLogic.GiveSuccessRewards(
                                    this.TypeData.Type, curr.PlanetNumber,
                                    numberOfPartialRewards, numberOfFullRewards, finalModifier,
                                    false, false, false, true );

                                // The number of player gatlings is five times the modifier,
                                // converted by IntValue and used directly as the spawn count.
                                // Example: a modifier of 3 gives 15.
                                int playerDysonGatlingsAsPercentOfQuantitySentAgainstPlayer = ((FInt)5 * finalModifier).IntValue;

                                // These are spawned at the fixed point (1000, 1000) on the same
                                // planet, not at a starbase or on the ring.
                                this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( curr, ZenmevelPoint.Create( 1000, 1000 ), ForegroundObjectType.PlayerControlledDysonGatling, playerDysonGatlingsAsPercentOfQuantitySentAgainstPlayer );

                                // Stage changes after the spawn, so the player gatlings are
                                // already present when the success journal entry is written.
                                this.Stage = OffroadScenarioStage.GraySpireArcade_2_MalfunctionsStopped;
                                JournalEntry.GenerateNewJournalEntry(
                                    JournalEntryType.OffroadScenario_GraySpireArcade_1_MalfunctionsStopped,
                                    curr.PlanetNumber
                                );
                                // This break leaves the stage section at once, skipping the
                                // production loop below in the success second.
                                break;
                            }

                            //business as usual - spawn production, stop leaving units
                            for( int i = 0; i < curr.FgPlayerUnits.Count; i++ )
                            {
                                // This loop runs whenever success was not reached, including after
                                // the 480-second window while gatlings remain. Starbases keep
                                // producing until the last gatling dies.
                                ForegroundObject fg = curr.FgPlayerUnits[i];
                                // Units marked ToBeRemoved are passed over, so a starbase or ship
                                // already being removed neither produces nor has its orders
                                // changed.
                                if( fg.ToBeRemoved ) continue;
                                switch( fg.UnitData.Immutable.Type )
                                {
                                    case ForegroundObjectType.GraySpireStarbaseSmall:
                                        OffroadScenarioObjectEntry entry = this.GetEntryForObject( fg );
                                        // The 60, 12 / 100, 24 figures match the Mourners arcade
                                        // small starbase, and production is 1 point per second.
                                        this.Helper_PickSingleRandomShipType( entry, ForegroundObjectType.GraySpireNormalCombatShip, 60, 12, ForegroundObjectType.GraySpireAdvancedCombatShip, 100, 24, ForegroundObjectType.None, 0, 0 );
                                        this.Helper_DoQuasiBuildingIncrement( curr, fg, entry, 1 );
                                        break;
                                    case ForegroundObjectType.GraySpireStarbaseLarge:
                                        entry = this.GetEntryForObject( fg );
                                        // Large Gray Spire starbases here use the single-pick
                                        // helper with all three slots filled (60, 12; 90, 24; 100,
                                        // 72) and add 2 points per second. Large starbases
                                        // elsewhere use the weighted lists instead.
                                        this.Helper_PickSingleRandomShipType( entry, ForegroundObjectType.GraySpireNormalCombatShip, 60, 12, ForegroundObjectType.GraySpireAdvancedCombatShip, 90, 24, ForegroundObjectType.GraySpireCommandShip, 100, 72 );
                                        this.Helper_DoQuasiBuildingIncrement( curr, fg, entry, 2 );
                                        break;
                                    // Gray Spire ships are kept on the planet in the same way as
                                    // the mourner ships: their commands are cleared when the first
                                    // queued command is a wormhole move.
                                    case ForegroundObjectType.GraySpireNormalCombatShip://the below cases are units that must not leave through a wormhole
                                    case ForegroundObjectType.GraySpireAdvancedCombatShip:
                                    case ForegroundObjectType.GraySpireCommandShip:
                                        if(fg.CurrentCommands != null && fg.CurrentCommands.Count > 0 && fg.CurrentCommands[0].Type == UnitCommandType.Wormhole )
                                        {
                                            //cancel the order to leave through the wormhole
                                            fg.ClearCommands(true, false, false, true);
                                        }
                                    break;
                                }
                            }
                        }
                    break;
                }
            break;
            #endregion
            #region ZenithRefugeesVZenithArchitectsAndColonyShips
            // Refugees defend against Zenith Architect starbases while colony ships arrive in
            // groups every five seconds. Victory needs no small architect starbase and no colony
            // ship left on the planet.
            case OffroadScenarioType.ZenithRefugeesVZenithArchitectsAndColonyShips:
                switch( this.Stage )
                {
                    case OffroadScenarioStage.NotActive:
                        Planet p = Game.Instance.planets[this.InvolvedPlanetIDs[0]];
                        // Either size of refugee starbase activates the scenario, and either size
                        // keeps it from being lost.
                        bool atLeastOneHeroUnit = p.GetCountOfType( ForegroundObjectType.ZenithRefugeeStarbaseLarge ) > 0
                                                    || p.GetCountOfType( ForegroundObjectType.ZenithRefugeeStarbaseSmall ) > 0;
                        if(!atLeastOneHeroUnit) return;//can't activate yet, no heroes present
                        //if we're still here, then we're good to go with the activation!
                        this.Stage = OffroadScenarioStage.ZenithRefugeesVZenithArchitectsAndColonyShips_1_HeroArrived;
                        JournalEntry.GenerateNewJournalEntry(
                            JournalEntryType.OffroadScenario_ZenithRefugeesVZenithArchitectsAndColonyShips_0_HeroArrived,
                            this.InvolvedPlanetIDs[0]
                            );
                        for( int i = 0; i < p.FgPlayerUnits.Count; i++ )
                        {
                            ForegroundObject obj = p.FgPlayerUnits[i];
                            switch( obj.UnitData.Immutable.Type )
                            {
                                case ForegroundObjectType.ZenithRefugeeStarbaseLarge:
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.ZenithRefugeeCommandShip, 1 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.ZenithRefugeeAdvancedCombatShip, 2 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.ZenithRefugeeNormalCombatShip, 4 );
                                    break;
                                case ForegroundObjectType.ZenithRefugeeStarbaseSmall:
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.ZenithRefugeeAdvancedCombatShip, 1 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.ZenithRefugeeNormalCombatShip, 2 );
                                    break;
                                // Small architect starbases get the large-style escort here. The
                                // victory check below counts only small architect starbases, and
                                // large ones get no escort case in this opening.
                                case ForegroundObjectType.ZenithArchitectStarbaseSmall:
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.ZenithArchitectCommandShip, 1 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.ZenithArchitectAdvancedCombatShip, 2 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.ZenithArchitectNormalCombatShip, 4 );
                                    break;
                            }
                        }
                    break;
                    case OffroadScenarioStage.ZenithRefugeesVZenithArchitectsAndColonyShips_1_HeroArrived:
                        // The counter advances once per second in this stage. It times the
                        // colony-ship waves and divides 900 for the reward.
                        this.TimePassedCounter++;
                        Planet curr = Game.Instance.planets[this.InvolvedPlanetIDs[0]];

                        bool remainingZenithRefugeeStarbasesExist = curr.GetCountOfType( ForegroundObjectType.ZenithRefugeeStarbaseLarge ) > 0
                                                                    ||  curr.GetCountOfType( ForegroundObjectType.ZenithRefugeeStarbaseSmall ) > 0;
                        if(!remainingZenithRefugeeStarbasesExist )
                        {
                            this.Stage = OffroadScenarioStage.ZenithRefugeesVZenithArchitectsAndColonyShips_Lost_RefugeesDestroyed;
                            JournalEntry.GenerateNewJournalEntry(
                                JournalEntryType.OffroadScenario_ZenithRefugeesVZenithArchitectsAndColonyShips_Lost_RefugeesDestroyed,
                                curr.PlanetNumber
                            );

                            // On loss, 200 colony ships arrive on the 60000 ring, placed as in the
                            // Gray Spire arcade with a -22 to 22 sway.
                            Planet startPlanet = this.GetNormalSpaceNeighborToPlanet( curr );
                            if(startPlanet != null )
                            {
                                OtherObject startPoint = curr.GetWormholeToPlanet( startPlanet );
                                if( startPoint != null )
                                {
                                    FInt startAngle = Mat.AngleBetweenPointsDegrees( startPoint.LocationCenter, ZenmevelPoint.ZeroZeroInstance );
                                    FInt randomSway = this.SafeAddAngle( startAngle, Game.Instance.GameRandomSim.Next( -22, 22 ) );
                                    ZenmevelPoint startingLocation = Mat.GetPointFromCircleCenter( ZenmevelPoint.ZeroZeroInstance, 60000, randomSway );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( curr, startingLocation, ForegroundObjectType.MysteriousColonyShip, 200 );
                                }
                            }
                        }
                        else
                        {
                            // Only small architect starbases are counted, and colony ships are
                            // counted separately. Both must reach zero for the win.
                            bool remainingZenithArchitectStarbasesExist = curr.GetCountOfType( ForegroundObjectType.ZenithArchitectStarbaseSmall ) > 0;
                            bool remainingColonyShips = curr.GetCountOfType( ForegroundObjectType.MysteriousColonyShip ) > 0;
                            if(!remainingZenithArchitectStarbasesExist && !remainingColonyShips )
                            {
                                // Speed bonus: 900 over seconds elapsed, capped at 5. Second 180
                                // or earlier gives 5, second 300 gives 3 and second 900 gives 1,
                                // the tightest timing of the scenarios here.
                                FInt modifier = (FInt)900 / this.TimePassedCounter;
                                if( modifier > 5 ) modifier = 5;
                                OffroadScenarioLogic.GiveSuccessRewards(
                                    this.TypeData.Type, curr.PlanetNumber,
                                    1, 1, modifier,
                                    false, true, false, false );

                                this.Stage = OffroadScenarioStage.ZenithRefugeesVZenithArchitectsAndColonyShips_2_ArchitectsDestroyed;
                                JournalEntry.GenerateNewJournalEntry(
                                    JournalEntryType.OffroadScenario_ZenithRefugeesVZenithArchitectsAndColonyShips_1_ArchitectsDestroyed,
                                    curr.PlanetNumber
                                );
                            }
                            else
                            {
                                // Colony ships arrive only while an architect starbase survives,
                                // and only on seconds whose counter leaves remainder 1 when
                                // divided by 5: 1, 6, 11 and so on. Once the architects fall, the
                                // colony ships already present must still be cleared for the win.
                                if( remainingZenithArchitectStarbasesExist && this.TimePassedCounter % 5 == 1 )
                                {
                                    Planet startPlanet = this.GetNormalSpaceNeighborToPlanet( curr );
                                    if(startPlanet != null )
                                    {
                                        OtherObject startPoint = curr.GetWormholeToPlanet( startPlanet );
                                        if( startPoint != null )
                                        {
                                            FInt startAngle = Mat.AngleBetweenPointsDegrees( startPoint.LocationCenter, ZenmevelPoint.ZeroZeroInstance );
                                            // The sway here spans -120 to 120 degrees, much wider
                                            // than the other spawn paths, so groups can appear far
                                            // around the ring.
                                            FInt randomSway = this.SafeAddAngle( startAngle, Game.Instance.GameRandomSim.Next( -120, 120 ) );
                                            ZenmevelPoint startingLocation = Mat.GetPointFromCircleCenter( ZenmevelPoint.ZeroZeroInstance, 60000, randomSway );
                                            // Difficulty is halved around 1 before scaling, as (d
                                            // - 1) / 2 + 1. Example: d = 3 gives 2, so 10 colony
                                            // ships per group; d = 1 gives 1, so 5.
                                            FInt extraModifier = this.GetDifficultyMultiplier();
                                            extraModifier -= Mat.One;
                                            extraModifier /= 2;
                                            extraModifier += Mat.One;
                                            int spawnsThisRound = ((FInt)5 * extraModifier).IntValue;
                                            this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( curr, startingLocation, ForegroundObjectType.MysteriousColonyShip, spawnsThisRound );
                                        }
                                    }
                                }

                                for( int i = 0; i < curr.FgPlayerUnits.Count; i++ )
                                {
                                    ForegroundObject fg = curr.FgPlayerUnits[i];
                                    if( fg.ToBeRemoved ) continue;
                                    switch( fg.UnitData.Immutable.Type )
                                    {
                                        case ForegroundObjectType.ZenithRefugeeStarbaseSmall:
                                            OffroadScenarioObjectEntry entry = this.GetEntryForObject( fg );
                                            // Small refugee starbases in this scenario use far
                                            // larger figures (1200 and 2400) and add 135 points
                                            // per second, where small starbases in the other
                                            // scenarios add 1 point.
                                            this.Helper_PickSingleRandomShipType( entry, ForegroundObjectType.ZenithRefugeeNormalCombatShip, 60, 1200, ForegroundObjectType.ZenithRefugeeAdvancedCombatShip, 100, 2400, ForegroundObjectType.None, 0, 0 );
                                            this.Helper_DoQuasiBuildingIncrement( curr, fg, entry, 135 );
                                            break;
                                        case ForegroundObjectType.ZenithRefugeeStarbaseLarge:
                                            // This large refugee starbase keeps the restocking
                                            // loop and the three hand-written lists, but its
                                            // production does not depend on any strength
                                            // multiplier.
                                            entry = this.GetEntryForObject( fg );
                                            while( true )
                                            {
                                                if(!entry.GetHasAnyQuasiBuildingType() )
                                                {
                                                    int indexToPick = Game.Instance.GameRandomSim.Next(0,100);
                                                    if( indexToPick < 34 )//34%
                                                    {
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeCommandShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeCommandShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeCommandShip );
                                                        entry.AccumulatedQuasiBuildPointGoal = 402 * 10;
                                                    }
                                                    else if( indexToPick < 67 )//33%
                                                    {
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeCommandShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeCommandShip );
                                                        entry.AccumulatedQuasiBuildPointGoal = 394 * 10;
                                                    }
                                                    else if( indexToPick < 100 )//33%
                                                    {
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeCommandShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeAdvancedCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeNormalCombatShip );
                                                        entry.AddQuasiBuildingType( ForegroundObjectType.ZenithRefugeeCommandShip );
                                                        entry.AccumulatedQuasiBuildPointGoal = 404 * 10;
                                                    }
                                                }

                                                // Large refugee starbases here add a flat 10 * 7 =
                                                // 70 points per pass. The loop still draws a new
                                                // list within the same second if that finishes the
                                                // queue.
                                                int toProduce = 10 * 7;
                                                this.Helper_DoQuasiBuildingIncrement( curr, fg, entry, toProduce );
                                                if( entry.GetHasAnyQuasiBuildingType() )
                                                    break;//otherwise we'll procure more
                                            }
                                            break;
                                        case ForegroundObjectType.ZenithArchitectStarbaseSmall:
                                            entry = this.GetEntryForObject( fg );
                                            this.Helper_PickSingleRandomShipType( entry, ForegroundObjectType.ZenithArchitectNormalCombatShip, 60, 1200, ForegroundObjectType.ZenithArchitectAdvancedCombatShip, 100, 2400, ForegroundObjectType.None, 0, 0 );
                                            // Small architect starbases build at 120 times the
                                            // difficulty multiplier per second. Harder games raise
                                            // enemy production directly: with d = 2 that is 240
                                            // points, against the refugee small starbases' fixed
                                            // 135.
                                            this.Helper_DoQuasiBuildingIncrement( curr, fg, entry, ((FInt)120 * this.GetDifficultyMultiplier()).IntValue );
                                            break;
                                    }
                                }
                            }
                        }
                    break;
                }
            break;
            #endregion
            #region HumanRebelsRoamingEnclaveRescue
            // Escort scenario. Up to 47 enclaves arrive one by one and head for the planet's exit
            // wormhole, while Ravenous Shadows hunt them and the resistance starbases. Reaching
            // the wormhole counts as a rescue. Victory comes when no Ravenous Shadow remains,
            // scored by starbase health and by how many enclaves are accounted for.
            case OffroadScenarioType.HumanRebelsRoamingEnclaveRescue:
                switch( this.Stage )
                {
                    case OffroadScenarioStage.NotActive:
                        Planet p = Game.Instance.planets[this.InvolvedPlanetIDs[0]];
                        bool atLeastOneHeroUnit = p.GetCountOfType( ForegroundObjectType.HumanResistanceStarbaseLarge ) > 0
                                                    || p.GetCountOfType( ForegroundObjectType.HumanResistanceStarbaseSmall ) > 0;
                        if(!atLeastOneHeroUnit) return;//can't activate yet, no heroes present
                        //if we're still here, then we're good to go with the activation!
                        this.Stage = OffroadScenarioStage.HumanRebelsRoamingEnclaveRescue_1_HeroArrived;
                        // EnclaveSpawnsLeft is set once at activation, and in this method it only
                        // decreases, by one per spawn, so at most 47 enclaves appear from here.
                        this.EnclaveSpawnsLeft = 47;
                        JournalEntry.GenerateNewJournalEntry(
                            JournalEntryType.OffroadScenario_HumanRebelsRoamingEnclaveRescue_0_HeroArrived,
                            this.InvolvedPlanetIDs[0]
                            );
                        // Resistance starbases get the usual escorts. Ravenous Shadows are not
                        // spawned or escorted anywhere in this method.
                        for( int i = 0; i < p.FgPlayerUnits.Count; i++ )
                        {
                            ForegroundObject obj = p.FgPlayerUnits[i];
                            switch( obj.UnitData.Immutable.Type )
                            {
                                case ForegroundObjectType.HumanResistanceStarbaseLarge:
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.HumanResistanceCommandShip, 1 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.HumanResistanceAdvancedCombatShip, 2 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.HumanResistanceNormalCombatShip, 4 );
                                    break;
                                case ForegroundObjectType.HumanResistanceStarbaseSmall:
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.HumanResistanceAdvancedCombatShip, 1 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.HumanResistanceNormalCombatShip, 2 );
                                    break;
                            }
                        }
                    break;
                    case OffroadScenarioStage.HumanRebelsRoamingEnclaveRescue_1_HeroArrived:
                        Planet curr = Game.Instance.planets[this.InvolvedPlanetIDs[0]];

                        bool remainingHumanResistanceStarbasesExist = curr.GetCountOfType( ForegroundObjectType.HumanResistanceStarbaseLarge ) > 0
                                                                    ||  curr.GetCountOfType( ForegroundObjectType.HumanResistanceStarbaseSmall ) > 0;
                        if(!remainingHumanResistanceStarbasesExist )
                        {
                            // On loss, the surviving enclaves are removed from the planet before
                            // the stage changes.
                            this.RemoveAllOfType( curr, ForegroundObjectType.NebulaFleeingPlayerAllyRoamingEnclave, false );
                            this.Stage = OffroadScenarioStage.HumanRebelsRoamingEnclaveRescue_Lost_AlliesDestroyed;
                            JournalEntry.GenerateNewJournalEntry(
                                JournalEntryType.OffroadScenario_HumanRebelsRoamingEnclaveRescue_Lost_AlliesDestroyed,
                                curr.PlanetNumber
                            );
                        }
                        else
                        {
                            // Victory depends only on the Ravenous Shadows being gone. Enclaves
                            // still travelling, or not yet spawned, still count toward the score
                            // below.
                            bool remainingRavenousShadows = curr.GetCountOfType( ForegroundObjectType.RavenousShadow ) > 0;
                            if(!remainingRavenousShadows )
                            {
                                FInt modifier = Mat.Zero;
                                // Health bonus: each large resistance starbase adds its health
                                // fraction times FInt.FromParts(1, 500), and each small one times
                                // FInt.FromParts(0, 750). A destroyed starbase is not in the list
                                // and adds nothing, so starbases kept whole raise the score.
                                for( int i = 0; i < curr.FgPlayerUnits.Count; i++ )
                                {
                                    ForegroundObject fg = curr.FgPlayerUnits[i];
                                    switch( fg.UnitData.Immutable.Type )
                                    {
                                        case ForegroundObjectType.HumanResistanceStarbaseLarge:
                                            modifier += (FInt)fg.Health / (FInt)fg.UnitData.MaxHealth * FInt.FromParts( 1, 500 );
                                        break;
                                        case ForegroundObjectType.HumanResistanceStarbaseSmall:
                                            modifier += (FInt)fg.Health / (FInt)fg.UnitData.MaxHealth * FInt.FromParts( 0, 750 );
                                        break;
                                    }
                                }
                                // Enclave term: enclaves never spawned, enclaves rescued and
                                // enclaves still alive on the planet are summed, then scaled.
                                // Enclaves killed by the shadows are the only ones missing from
                                // this sum. The living count is taken before RemoveAllOfType
                                // clears them on the next line; swapping the two lines would turn
                                // that part of the term into zero.
                                modifier += ((FInt)this.EnclaveSpawnsLeft + (FInt)this.NumberOfEnclavesSaved + curr.GetCountOfType( ForegroundObjectType.NebulaFleeingPlayerAllyRoamingEnclave )) * FInt.FromParts( 0, 30 );
                                this.RemoveAllOfType( curr, ForegroundObjectType.NebulaFleeingPlayerAllyRoamingEnclave, false );
                                // The cap at 5 is applied only after both terms are summed, so
                                // neither term alone is capped.
                                if( modifier > 5 ) modifier = 5;

                                // Reward counts follow the same thresholds as the Mourners arcade:
                                // reaching 1 adds a full reward, and reaching 2 and 4 each add a
                                // partial one.
                                int numberOfPartialRewards = 1;
                                int numberOfFullRewards = 0;
                                if( modifier >= 1 )
                                    numberOfFullRewards++;
                                if( modifier >= 2 )
                                    numberOfPartialRewards++;
                                if( modifier >= 4 )
                                    numberOfPartialRewards++;


                                OffroadScenarioLogic.GiveSuccessRewards(
                                    this.TypeData.Type, curr.PlanetNumber,
                                    numberOfPartialRewards, numberOfFullRewards, modifier,
                                    true, false, true, false );

                                // Bonus allies: these spawn only if the human home command station
                                // exists, stands on a planet, and the ChildrenOfNeinzul expansion
                                // is enabled. They appear at that station, not on this scenario's
                                // planet.
                                ForegroundObject HumanHomeCommandStation = EventAttackLogic.Instance.GetHumanHomeCommandStation();
                                if( HumanHomeCommandStation != null && HumanHomeCommandStation.CurrentPlanet != null
                                    && Game.Instance.Options.EnabledExpansions[(int)Expansion.ChildrenOfNeinzul] )
                                {
                                    // Two times the modifier, with a floor of 1. Example: a
                                    // modifier of 3 gives 6 allied roaming enclaves, and a
                                    // modifier of 0.3 gives the floor of 1.
                                    int HowManyToSpawn = ((FInt)2 * modifier).IntValue;
                                    if( HowManyToSpawn < 1 ) HowManyToSpawn = 1;
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( HumanHomeCommandStation.CurrentPlanet, HumanHomeCommandStation.LocationCenter, ForegroundObjectType.NeinzulRoamingEnclaveHumanAlly, HowManyToSpawn );
                                }

                                this.Stage = OffroadScenarioStage.HumanRebelsRoamingEnclaveRescue_2_BossDestroyed;
                                JournalEntry.GenerateNewJournalEntry(
                                    JournalEntryType.OffroadScenario_HumanRebelsRoamingEnclaveRescue_1_BossDestroyed,
                                    curr.PlanetNumber
                                );
                            }
                            else
                            {
                                // The normal-space neighbour and its wormhole are looked up once
                                // per second. The enclave, shadow and spawn logic that follows all
                                // share that result.
                                Planet normalSpacePlanet = this.GetNormalSpaceNeighborToPlanet( curr );
                                OtherObject normalSpaceWormhole = curr.GetWormholeToPlanet( normalSpacePlanet );

                                for( int i = 0; i < curr.FgPlayerUnits.Count; i++ )
                                {
                                    ForegroundObject fg = curr.FgPlayerUnits[i];
                                    if( fg.ToBeRemoved ) continue;
                                    switch( fg.UnitData.Immutable.Type )
                                    {
                                        case ForegroundObjectType.HumanResistanceStarbaseSmall:
                                            OffroadScenarioObjectEntry entry = this.GetEntryForObject( fg );
                                            // Small resistance starbases use the 60, 12 / 100, 24
                                            // figures and 1 point per second.
                                            this.Helper_PickSingleRandomShipType( entry, ForegroundObjectType.HumanResistanceNormalCombatShip, 60, 12, ForegroundObjectType.HumanResistanceAdvancedCombatShip, 100, 24, ForegroundObjectType.None, 0, 0 );
                                            this.Helper_DoQuasiBuildingIncrement( curr, fg, entry, 1 );
                                            break;
                                        case ForegroundObjectType.HumanResistanceStarbaseLarge:
                                            entry = this.GetEntryForObject( fg );
                                            // Large resistance starbases here draw at most one
                                            // list per second and add a flat 70, with no
                                            // restocking loop. If the increment empties the queue,
                                            // the next list is drawn on the following second.
                                            if(!entry.GetHasAnyQuasiBuildingType() )
                                            {
                                                int indexToPick = Game.Instance.GameRandomSim.Next(0,100);
                                                if( indexToPick < 34 )//34%
                                                {
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceCommandShip );
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceCommandShip );
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceAdvancedCombatShip );
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceAdvancedCombatShip );
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceAdvancedCombatShip );
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceNormalCombatShip );
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceNormalCombatShip );
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceNormalCombatShip );
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceCommandShip );
                                                    entry.AccumulatedQuasiBuildPointGoal = 402 * 10;
                                                }
                                                else if( indexToPick < 67 )//33%
                                                {
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceCommandShip );
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceAdvancedCombatShip );
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceAdvancedCombatShip );
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceAdvancedCombatShip );
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceAdvancedCombatShip );
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceAdvancedCombatShip );
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceAdvancedCombatShip );
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceNormalCombatShip );
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceNormalCombatShip );
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceNormalCombatShip );
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceNormalCombatShip );
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceCommandShip );
                                                    entry.AccumulatedQuasiBuildPointGoal = 394 * 10;
                                                }
                                                else if( indexToPick < 100 )//33%
                                                {
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceCommandShip );
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceAdvancedCombatShip );
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceAdvancedCombatShip );
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceAdvancedCombatShip );
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceNormalCombatShip );
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceNormalCombatShip );
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceNormalCombatShip );
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceNormalCombatShip );
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceNormalCombatShip );
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceNormalCombatShip );
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceNormalCombatShip );
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceNormalCombatShip );
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceNormalCombatShip );
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceNormalCombatShip );
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceNormalCombatShip );
                                                    entry.AddQuasiBuildingType( ForegroundObjectType.HumanResistanceCommandShip );
                                                    entry.AccumulatedQuasiBuildPointGoal = 404 * 10;
                                                }
                                            }

                                            int toProduce = 10 * 7;
                                            this.Helper_DoQuasiBuildingIncrement( curr, fg, entry, toProduce );
                                            break;
                                        case ForegroundObjectType.NebulaFleeingPlayerAllyRoamingEnclave:
                                            // An enclave within the 3000 check of the exit
                                            // wormhole dies with the rescue cause and counts as
                                            // saved. Its death takes it out of the living count
                                            // and moves it into NumberOfEnclavesSaved, so the
                                            // reward term is unchanged by the move.
                                            if( Mat.ApproxDistanceBetweenPointsFast( fg.LocationCenter, normalSpaceWormhole.LocationCenter, 3000 ) <= 3000 )
                                            {//die if close enough to the exit, which counts as rescued
                                                fg.Die( DeathCause.RescuedEnclaveInNebulaMission, null );
                                                this.NumberOfEnclavesSaved++;
                                            }
                                            else
                                            {//keep moving towards the exit
                                                // The destination is rewritten only when it does not
                                                // already end near the exit. Enclaves already
                                                // heading there keep their current path instead of
                                                // being re-ordered every second.
                                                if( Mat.ApproxDistanceBetweenPointsFast( fg.DestinationPoint, normalSpaceWormhole.LocationCenter, 1000 ) >= 1000 )
                                                {//change the destination to the exit directly if our destination doesn't end up near to the exit
                                                    fg.SetDestination( normalSpaceWormhole.LocationCenter, false, true );
                                                }
                                            }
                                        break;
                                        case ForegroundObjectType.RavenousShadow:
                                            // Target priority for each shadow: the nearest enclave
                                            // first, then the nearest small resistance starbase,
                                            // then the nearest large one. Each fallback runs only
                                            // when the previous call did not leave the shadow
                                            // chasing a unit of the requested type.
                                            this.MakeSureIsChasingNearestOfTypes( curr, fg, new ForegroundObjectType[]{ ForegroundObjectType.NebulaFleeingPlayerAllyRoamingEnclave } );//make sure
                                            //this unit does not go off to another planet just yet - prioritize the enclaves at these nearby missions
                                            if( fg.TargetOfGalaxyWideChase == null
                                                ||  fg.TargetOfGalaxyWideChase.UnitData.Immutable.Type != ForegroundObjectType.NebulaFleeingPlayerAllyRoamingEnclave )
                                            {
                                                // Reached only when no enclave became the chase
                                                // target, for example before the first enclave
                                                // spawns or after all have been rescued or killed.
                                                this.MakeSureIsChasingNearestOfTypes( curr, fg, new ForegroundObjectType[]{ ForegroundObjectType.HumanResistanceStarbaseSmall } );
                                                if( fg.TargetOfGalaxyWideChase == null
                                                    ||  fg.TargetOfGalaxyWideChase.UnitData.Immutable.Type != ForegroundObjectType.HumanResistanceStarbaseSmall )
                                                {
                                                    this.MakeSureIsChasingNearestOfTypes( curr, fg, new ForegroundObjectType[]{ ForegroundObjectType.HumanResistanceStarbaseLarge } );
                                                }
                                            }
                                        break;
                                    }
                                }
                                
                                //then, spawn any possible enclaves, if the timer has hit zero
                                this.TimePassedCounter++;
                                // TimePassedCounter, raised just before this line, times the
                                // enclave arrivals. The period comes from
                                // Helper_RoamingEnclaveRescue_GetNumberOfSecondsPerSpawn and is
                                // bumped by one whenever IntValue leaves a positive fraction
                                // behind. Example: a period of 6 plus a fraction, which IntValue
                                // turns into 6, becomes 7.
                                FInt evenSpawns = this.Helper_RoamingEnclaveRescue_GetNumberOfSecondsPerSpawn();
                                int evenSpawnsInt = evenSpawns.IntValue;
                                if( evenSpawns - evenSpawnsInt > Mat.Zero )
                                    evenSpawnsInt++;
                                // An enclave appears on each second whose counter is a multiple of
                                // the period, as long as spawns remain. Example: a period of 7
                                // gives arrivals at seconds 7, 14, 21 and so on, so all 47 are out
                                // by second 329.
                                if( this.TimePassedCounter % evenSpawnsInt == 0
                                    && this.EnclaveSpawnsLeft > 0 )
                                {
                                    //spawn near the direction of the exit wormhole, with up to 40 degrees of jitter either way
                                    int directionInDegrees = Game.Instance.GameRandomSim.Next(-40,40);
                                    // Enclaves spawn around the exit wormhole's angle from the
                                    // origin, with a random offset from the -40 to 40 call added
                                    // through SafeAddAngle.
                                    FInt twoPointAngleInDegrees = Mat.AngleBetweenPointsDegrees( normalSpaceWormhole.LocationCenter, ZenmevelPoint.ZeroZeroInstance );

                                    FInt angleToSpawnAt = this.SafeAddAngle( twoPointAngleInDegrees, directionInDegrees );
                                    // A distance of 45000 to 50000 from the origin places enclaves
                                    // inside the 60000 ring used for hostile spawns in the arcade
                                    // scenarios.
                                    int distance = Game.Instance.GameRandomSim.Next( 45000, 50000 );
                                    ZenmevelPoint placeToSpawn = Mat.GetPointFromCircleCenter( ZenmevelPoint.ZeroZeroInstance, distance, angleToSpawnAt );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( curr, placeToSpawn, ForegroundObjectType.NebulaFleeingPlayerAllyRoamingEnclave, 1 );
                                    // Decremented only after a successful spawn call, so
                                    // EnclaveSpawnsLeft always matches the enclaves still to come
                                    // for the reward term.
                                    this.EnclaveSpawnsLeft--;
                                }
                            }
                        }
                    break;
                }
            break;
            #endregion
            #region HumanRebelsAndNeinzulMournersVsZenithArchitectsAndDarkSpire
            // Two allied factions against two enemy factions. Losing every resistance and mourner
            // starbase loses, and clearing every architect and Dark Spire starbase wins.
            case OffroadScenarioType.HumanRebelsAndNeinzulMournersVsZenithArchitectsAndDarkSpire:
                switch( this.Stage )
                {
                    case OffroadScenarioStage.NotActive:
                        Planet p = Game.Instance.planets[this.InvolvedPlanetIDs[0]];
                        // Any one of the four allied starbase types activates the scenario. Enemy
                        // starbases alone never do.
                        bool atLeastOneHeroUnit = p.GetCountOfTypes( new ForegroundObjectType[]{ ForegroundObjectType.HumanResistanceStarbaseLarge,
                                                                                                ForegroundObjectType.HumanResistanceStarbaseSmall,
                                                                                                ForegroundObjectType.NeinzulMournerStarbaseLarge,
                                                                                                ForegroundObjectType.NeinzulMournerStarbaseSmall} ) > 0;
                        if(!atLeastOneHeroUnit) return;//can't activate yet, no heroes present
                        //if we're still here, then we're good to go with the activation!
                        this.Stage = OffroadScenarioStage.HumanRebelsAndNeinzulMournersVsZenithArchitectsAndDarkSpire_1_HeroArrived;
                        JournalEntry.GenerateNewJournalEntry(
                            JournalEntryType.OffroadScenario_HumanRebelsAndNeinzulMournersVsZenithArchitectsAndDarkSpire_0_HeroArrived,
                            this.InvolvedPlanetIDs[0]
                            );
                        for( int i = 0; i < p.FgPlayerUnits.Count; i++ )
                        {
                            ForegroundObject obj = p.FgPlayerUnits[i];
                            switch( obj.UnitData.Immutable.Type )
                            {
                                case ForegroundObjectType.HumanResistanceStarbaseSmall:
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.HumanResistanceAdvancedCombatShip, 1 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.HumanResistanceNormalCombatShip, 2 );
                                    break;
                                case ForegroundObjectType.HumanResistanceStarbaseLarge:
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.HumanResistanceCommandShip, 1 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.HumanResistanceAdvancedCombatShip, 2 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.HumanResistanceNormalCombatShip, 4 );
                                    break;
                                case ForegroundObjectType.NeinzulMournerStarbaseSmall:
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.NeinzulMournerAdvancedCombatShip, 1 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.NeinzulMournerNormalCombatShip, 2 );
                                    break;
                                case ForegroundObjectType.NeinzulMournerStarbaseLarge:
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.NeinzulMournerCommandShip, 1 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.NeinzulMournerAdvancedCombatShip, 2 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.NeinzulMournerNormalCombatShip, 4 );
                                    break;
                                case ForegroundObjectType.ZenithArchitectStarbaseSmall:
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.ZenithArchitectAdvancedCombatShip, 1 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.ZenithArchitectNormalCombatShip, 2 );
                                    break;
                                case ForegroundObjectType.ZenithArchitectStarbaseLarge:
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.ZenithArchitectCommandShip, 1 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.ZenithArchitectAdvancedCombatShip, 2 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.ZenithArchitectNormalCombatShip, 4 );
                                    break;
                                case ForegroundObjectType.DarkSpireStarbaseSmall:
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.DarkSpireAdvancedCombatShip, 1 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.DarkSpireNormalCombatShip, 2 );
                                    break;
                                case ForegroundObjectType.DarkSpireStarbaseLarge:
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.DarkSpireCommandShip, 1 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.DarkSpireAdvancedCombatShip, 2 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.DarkSpireNormalCombatShip, 4 );
                                    break;
                            }
                        }
                    break;
                    case OffroadScenarioStage.HumanRebelsAndNeinzulMournersVsZenithArchitectsAndDarkSpire_1_HeroArrived:
                        // The counter is raised here and again further down when enemies remain,
                        // so each fighting second adds two. The reward formula 1800 / counter
                        // therefore reaches 5 only if the fight ends within about 180 seconds.
                        this.TimePassedCounter++;
                        Planet curr = Game.Instance.planets[this.InvolvedPlanetIDs[0]];
                        FInt allyMult, enemyMult;
                        // A zero first argument and counts of 8 and 8 are passed as this
                        // scenario's tuning inputs for allyMult and enemyMult.
                        this.ComputeAllyAndEnemyStrengthMultiplier( curr, Mat.Zero, FInt.FromParts( 0, 200 ), 8, 8, out allyMult, out enemyMult );

                        // Loss requires all four allied starbase types to be gone together; losing
                        // one faction entirely is not enough.
                        bool remainingHumanAndNeinzulMournerStarbasesExist = curr.GetCountOfTypes( new ForegroundObjectType[]{
                                                                                ForegroundObjectType.HumanResistanceStarbaseLarge,
                                                                                ForegroundObjectType.HumanResistanceStarbaseSmall,
                                                                                ForegroundObjectType.NeinzulMournerStarbaseLarge,
                                                                                ForegroundObjectType.NeinzulMournerStarbaseSmall} ) > 0;
                        if(!remainingHumanAndNeinzulMournerStarbasesExist )
                        {
                            this.Stage = OffroadScenarioStage.HumanRebelsAndNeinzulMournersVsZenithArchitectsAndDarkSpire_Lost_AlliesDestroyed;
                            JournalEntry.GenerateNewJournalEntry(
                                JournalEntryType.OffroadScenario_HumanRebelsAndNeinzulMournersVsZenithArchitectsAndDarkSpire_Lost_AlliesDestroyed,
                                curr.PlanetNumber
                            );
                        }
                        else
                        {
                            bool remainingZenithArchitectAndDarkSpireStarbasesExist = curr.GetCountOfTypes( new ForegroundObjectType[]{
                                                                                ForegroundObjectType.ZenithArchitectStarbaseLarge,
                                                                                ForegroundObjectType.ZenithArchitectStarbaseSmall,
                                                                                ForegroundObjectType.DarkSpireStarbaseLarge,
                                                                                ForegroundObjectType.DarkSpireStarbaseSmall} ) > 0;
                            if(!remainingZenithArchitectAndDarkSpireStarbasesExist )
                            {
                                // Example: enemies cleared after 300 fighting seconds leave the
                                // counter near 600, giving 1800 / 600 = 3.
                                FInt modifier = (FInt)1800 / this.TimePassedCounter;
                                if( modifier > 5 ) modifier = 5;
                                // Flags differ from the miners and refugee scenarios; the partial
                                // and full counts are one each.
                                OffroadScenarioLogic.GiveSuccessRewards(
                                    this.TypeData.Type, curr.PlanetNumber,
                                    1, 1, modifier,
                                    true, false, true, false );

                                this.Stage = OffroadScenarioStage.HumanRebelsAndNeinzulMournersVsZenithArchitectsAndDarkSpire_2_EnemiesDestroyed;
                                JournalEntry.GenerateNewJournalEntry(
                                    JournalEntryType.OffroadScenario_HumanRebelsAndNeinzulMournersVsZenithArchitectsAndDarkSpire_1_EnemiesDestroyed,
                                    curr.PlanetNumber
                                );
                            }
                            else
                            {
                                // This is the second increment of this second. It runs only on
                                // seconds that end in neither loss nor victory.
                                this.TimePassedCounter++;
                                for( int i = 0; i < curr.FgPlayerUnits.Count; i++ )
                                {
                                    ForegroundObject fg = curr.FgPlayerUnits[i];
                                    switch( fg.UnitData.Immutable.Type )
                                    {
                                        case ForegroundObjectType.HumanResistanceStarbaseSmall:
                                            OffroadScenarioObjectEntry entry = this.GetEntryForObject( fg );
                                            // Allied small resistance starbases use 65, 16 / 100,
                                            // 34, while the mourner, architect and Dark Spire
                                            // small starbases below use 50, 16 / 80, 34.
                                            this.Helper_PickSingleRandomShipType( entry, ForegroundObjectType.HumanResistanceNormalCombatShip, 65, 16, ForegroundObjectType.HumanResistanceAdvancedCombatShip, 100, 34, ForegroundObjectType.None, 0, 0 );
                                            this.Helper_DoQuasiBuildingIncrement( curr, fg, entry, 1 );
                                            break;
                                        case ForegroundObjectType.HumanResistanceStarbaseLarge:
                                            entry = this.GetEntryForObject( fg );
                                            while( true )
                                            {
                                                if(!entry.GetHasAnyQuasiBuildingType() )
                                                {
                                                    // DoStandardLargeStarbaseProductionSelection takes
                                                    // the three-way choice as numbers: thresholds 34, 67
                                                    // and 100, each followed by three counts and a goal.
                                                    // The groups 3, 3, 3 / 2, 6, 4 / 2, 3, 11 and the
                                                    // goals 4020, 3940, 4040 line up with the command,
                                                    // advanced and normal tallies of the hand-written
                                                    // lists earlier.
                                                    this.DoStandardLargeStarbaseProductionSelection(
                                                        entry,
                                                        ForegroundObjectType.HumanResistanceNormalCombatShip,
                                                        ForegroundObjectType.HumanResistanceAdvancedCombatShip,
                                                        ForegroundObjectType.HumanResistanceCommandShip,
                                                        34, 3, 3, 3, 402*10, 67, 2, 6, 4, 394*10, 100, 2, 3, 11, 404*10 );
                                                }
                                                // Allied large starbases floor at 30 per pass here,
                                                // the same as the enemy large starbases in this
                                                // scenario.
                                                int toProduce = (10 * allyMult).IntValue;
                                                if( toProduce < 30 ) toProduce = 30;
                                                this.Helper_DoQuasiBuildingIncrement( curr, fg, entry, toProduce );
                                                if( entry.GetHasAnyQuasiBuildingType() )
                                                    break;//otherwise we'll procure more
                                            }
                                            break;
                                        case ForegroundObjectType.NeinzulMournerStarbaseSmall:
                                            entry = this.GetEntryForObject( fg );
                                            // Mourner small starbases, though allied, use the same
                                            // 50, 16 / 80, 34 figures as the enemy small
                                            // starbases, unlike the resistance ones.
                                            this.Helper_PickSingleRandomShipType( entry, ForegroundObjectType.NeinzulMournerNormalCombatShip, 50, 16, ForegroundObjectType.NeinzulMournerAdvancedCombatShip, 80, 34, ForegroundObjectType.None, 0, 0 );
                                            this.Helper_DoQuasiBuildingIncrement( curr, fg, entry, 1 );
                                            break;
                                        case ForegroundObjectType.NeinzulMournerStarbaseLarge:
                                            entry = this.GetEntryForObject( fg );
                                            while( true )
                                            {
                                                if(!entry.GetHasAnyQuasiBuildingType() )
                                                {
                                                    this.DoStandardLargeStarbaseProductionSelection(
                                                        entry,
                                                        ForegroundObjectType.NeinzulMournerNormalCombatShip,
                                                        ForegroundObjectType.NeinzulMournerAdvancedCombatShip,
                                                        ForegroundObjectType.NeinzulMournerCommandShip,
                                                        34, 3, 3, 3, 402*10, 67, 2, 6, 4, 394*10, 100, 2, 3, 11, 404*10 );
                                                }
                                                int toProduce = (10 * allyMult).IntValue;
                                                if( toProduce < 30 ) toProduce = 30;
                                                this.Helper_DoQuasiBuildingIncrement( curr, fg, entry, toProduce );
                                                if( entry.GetHasAnyQuasiBuildingType() )
                                                    break;//otherwise we'll procure more
                                            }
                                            break;
                                        case ForegroundObjectType.ZenithArchitectStarbaseSmall:
                                            entry = this.GetEntryForObject( fg );
                                            this.Helper_PickSingleRandomShipType( entry, ForegroundObjectType.ZenithArchitectNormalCombatShip, 50, 16, ForegroundObjectType.ZenithArchitectAdvancedCombatShip, 80, 34, ForegroundObjectType.None, 0, 0 );
                                            this.Helper_DoQuasiBuildingIncrement( curr, fg, entry, 1 );
                                            break;
                                        case ForegroundObjectType.ZenithArchitectStarbaseLarge:
                                            entry = this.GetEntryForObject( fg );
                                            while( true )
                                            {
                                                if(!entry.GetHasAnyQuasiBuildingType() )
                                                {
                                                    this.DoStandardLargeStarbaseProductionSelection(
                                                        entry,
                                                        ForegroundObjectType.ZenithArchitectNormalCombatShip,
                                                        ForegroundObjectType.ZenithArchitectAdvancedCombatShip,
                                                        ForegroundObjectType.ZenithArchitectCommandShip,
                                                        34, 3, 3, 3, 402*10, 67, 2, 6, 4, 394*10, 100, 2, 3, 11, 404*10 );
                                                }
                                                // Architect large starbases use enemyMult with a
                                                // floor of 30.
                                                int toProduce = (10 * enemyMult).IntValue;
                                                if( toProduce < 30 ) toProduce = 30;
                                                this.Helper_DoQuasiBuildingIncrement( curr, fg, entry, toProduce );
                                                if( entry.GetHasAnyQuasiBuildingType() )
                                                    break;//otherwise we'll procure more
                                            }

                                            // Extra colony-ship waves come from each large
                                            // architect starbase, but only if a
                                            // ZenithRefugeesVZenithArchitectsAndColonyShips
                                            // scenario has already ended unsuccessfully. With the
                                            // counter rising by two each fighting second, counter
                                            // % 20 == 2 comes round every tenth second whenever it
                                            // matches at all.
                                            if( OffroadScenarioLogic.Instance.GetNumberOfScenariosOfTypeCompletedUnsuccessfully( OffroadScenarioType.ZenithRefugeesVZenithArchitectsAndColonyShips ) > 0 )
                                            {
                                                if( this.TimePassedCounter % 20 == 2 )
                                                {
                                                    ZenmevelPoint placeToStartPickingSpawnPoints = fg.LocationCenter;
                                                    ZenmevelPoint startingLocation = Mat.GetRandomPointFromCircleCenter( Game.Instance.GameRandomSim, placeToStartPickingSpawnPoints, 4000,6000,false );
                                                    // Each large architect starbase spawns its own
                                                    // group, 5 times the difficulty multiplier, 4000 to
                                                    // 6000 units from itself.
                                                    int playerDysonGatlingsAsPercentOfQuantitySentAgainstPlayer = ((FInt)5 * this.GetDifficultyMultiplier()).IntValue;
                                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( curr, startingLocation, ForegroundObjectType.MysteriousColonyShip, playerDysonGatlingsAsPercentOfQuantitySentAgainstPlayer );
                                                }
                                            }
                                            // Malfunctioning gatlings join if a GraySpireArcade
                                            // has been lost before. With a step of two, counter %
                                            // 23 == 1 repeats every 23 seconds; for an even
                                            // counter it fires at 24, 70, 116 and so on.
                                            if( OffroadScenarioLogic.Instance.GetNumberOfScenariosOfTypeCompletedUnsuccessfully( OffroadScenarioType.GraySpireArcade ) > 0 )
                                            {
                                                if( this.TimePassedCounter % 23 == 1 )
                                                {
                                                    ZenmevelPoint placeToStartPickingSpawnPoints = fg.LocationCenter;
                                                    ZenmevelPoint startingLocation = Mat.GetRandomPointFromCircleCenter( Game.Instance.GameRandomSim, placeToStartPickingSpawnPoints, 4000,6000,false );
                                                    // The group size is the difficulty multiplier alone,
                                                    // so one gatling per group at a multiplier of 1.
                                                    int playerDysonGatlingsAsPercentOfQuantitySentAgainstPlayer = (Mat.One * this.GetDifficultyMultiplier()).IntValue;
                                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( curr, startingLocation, ForegroundObjectType.MalfunctioningDysonGatling, playerDysonGatlingsAsPercentOfQuantitySentAgainstPlayer );
                                                }
                                            }
                                        break;
                                        case ForegroundObjectType.DarkSpireStarbaseSmall:
                                            entry = this.GetEntryForObject( fg );
                                            this.Helper_PickSingleRandomShipType( entry, ForegroundObjectType.DarkSpireNormalCombatShip, 50, 16, ForegroundObjectType.DarkSpireAdvancedCombatShip, 80, 34, ForegroundObjectType.None, 0, 0 );
                                            this.Helper_DoQuasiBuildingIncrement( curr, fg, entry, 1 );
                                            break;
                                        case ForegroundObjectType.DarkSpireStarbaseLarge:
                                            entry = this.GetEntryForObject( fg );
                                            while( true )
                                            {
                                                if(!entry.GetHasAnyQuasiBuildingType() )
                                                {
                                                    this.DoStandardLargeStarbaseProductionSelection(
                                                        entry,
                                                        ForegroundObjectType.DarkSpireNormalCombatShip,
                                                        ForegroundObjectType.DarkSpireAdvancedCombatShip,
                                                        ForegroundObjectType.DarkSpireCommandShip,
                                                        34, 3, 3, 3, 402*10, 67, 2, 6, 4, 394*10, 100, 2, 3, 11, 404*10 );
                                                }
                                                int toProduce = (10 * enemyMult).IntValue;
                                                if( toProduce < 30 ) toProduce = 30;
                                                this.Helper_DoQuasiBuildingIncrement( curr, fg, entry, toProduce );
                                                if( entry.GetHasAnyQuasiBuildingType() )
                                                    break;//otherwise we'll procure more
                                            }
                                            break;
                                    }
                                }
                            }
                        }
                    break;
                }
            break;
            #endregion
            #region HumanMinersAndZenithRefugeesAndGraySpireVsHumanMaraudersAndNeinzulAstrids
            // Three allied factions against two enemy factions. The Astrid side here uses the
            // EnemyToAll starbase and ship types. Allied large starbases gain a pressure
            // multiplier that grows with time.
            case OffroadScenarioType.HumanMinersAndZenithRefugeesAndGraySpireVsHumanMaraudersAndNeinzulAstrids:
                switch( this.Stage )
                {
                    case OffroadScenarioStage.NotActive:
                        Planet p = Game.Instance.planets[this.InvolvedPlanetIDs[0]];
                        // Any one of the six allied starbase types activates the scenario.
                        bool atLeastOneHeroUnit = p.GetCountOfTypes( new ForegroundObjectType[]{ ForegroundObjectType.HumanMinerStarbaseLarge,
                                                                                                ForegroundObjectType.HumanMinerStarbaseSmall,
                                                                                                ForegroundObjectType.ZenithRefugeeStarbaseLarge,
                                                                                                ForegroundObjectType.ZenithRefugeeStarbaseSmall,
                                                                                                ForegroundObjectType.GraySpireStarbaseLarge,
                                                                                                ForegroundObjectType.GraySpireStarbaseSmall} ) > 0;
                        if(!atLeastOneHeroUnit) return;//can't activate yet, no heroes present
                        //if we're still here, then we're good to go with the activation!
                        this.Stage = OffroadScenarioStage.HumanMinersAndZenithRefugeesAndGraySpireVsHumanMaraudersAndNeinzulAstrids_1_HeroArrived;
                        JournalEntry.GenerateNewJournalEntry(
                            JournalEntryType.OffroadScenario_HumanMinersAndZenithRefugeesAndGraySpireVsHumanMaraudersAndNeinzulAstrids_0_HeroArrived,
                            this.InvolvedPlanetIDs[0]
                            );
                        for( int i = 0; i < p.FgPlayerUnits.Count; i++ )
                        {
                            ForegroundObject obj = p.FgPlayerUnits[i];
                            switch( obj.UnitData.Immutable.Type )
                            {
                                case ForegroundObjectType.HumanMinerStarbaseSmall:
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.HumanMinerAdvancedCombatShip, 1 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.HumanMinerNormalCombatShip, 2 );
                                    break;
                                case ForegroundObjectType.HumanMinerStarbaseLarge:
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.HumanMinerCommandShip, 1 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.HumanMinerAdvancedCombatShip, 2 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.HumanMinerNormalCombatShip, 4 );
                                    break;
                                case ForegroundObjectType.ZenithRefugeeStarbaseSmall:
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.ZenithRefugeeAdvancedCombatShip, 1 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.ZenithRefugeeNormalCombatShip, 2 );
                                    break;
                                case ForegroundObjectType.ZenithRefugeeStarbaseLarge:
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.ZenithRefugeeCommandShip, 1 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.ZenithRefugeeAdvancedCombatShip, 2 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.ZenithRefugeeNormalCombatShip, 4 );
                                    break;
                                case ForegroundObjectType.GraySpireStarbaseSmall:
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.GraySpireAdvancedCombatShip, 1 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.GraySpireNormalCombatShip, 2 );
                                    break;
                                case ForegroundObjectType.GraySpireStarbaseLarge:
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.GraySpireCommandShip, 1 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.GraySpireAdvancedCombatShip, 2 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.GraySpireNormalCombatShip, 4 );
                                    break;
                                case ForegroundObjectType.HumanMarauderStarbaseSmall:
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.HumanMarauderAdvancedCombatShip, 1 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.HumanMarauderNormalCombatShip, 2 );
                                    break;
                                case ForegroundObjectType.HumanMarauderStarbaseLarge:
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.HumanMarauderCommandShip, 1 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.HumanMarauderAdvancedCombatShip, 2 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.HumanMarauderNormalCombatShip, 4 );
                                    break;
                                // Astrid starbases here are the EnemyToAll variants, a separate
                                // set of types from the plain Astrid starbases of the three-sided
                                // refugee scenario.
                                case ForegroundObjectType.NeinzulAstridEnemyToAllStarbaseSmall:
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.NeinzulAstridEnemyToAllAdvancedCombatShip, 1 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.NeinzulAstridEnemyToAllNormalCombatShip, 2 );
                                    break;
                                case ForegroundObjectType.NeinzulAstridEnemyToAllStarbaseLarge:
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.NeinzulAstridEnemyToAllCommandShip, 1 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.NeinzulAstridEnemyToAllAdvancedCombatShip, 2 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.NeinzulAstridEnemyToAllNormalCombatShip, 4 );
                                    break;
                            }
                        }
                    break;
                    case OffroadScenarioStage.HumanMinersAndZenithRefugeesAndGraySpireVsHumanMaraudersAndNeinzulAstrids_1_HeroArrived:
                        // This is the first of two increments per fighting second. The pressure
                        // value on the next line reads the counter after this increment only.
                        this.TimePassedCounter++;
                        // Pressure grows with time as 1 plus counter/1380, capped at
                        // FInt.FromParts(2, 200). It multiplies only the allied large starbases'
                        // production. Example: a counter of 690, reached after about 345 fighting
                        // seconds, gives 1.5, so a floored 30 becomes 45.
                        FInt pressureMultiplier = Mat.One + (FInt)this.TimePassedCounter / (FInt)1380;
                        if( pressureMultiplier > FInt.FromParts( 2,200 ) ) pressureMultiplier = FInt.FromParts( 2,200 );
                        Planet curr = Game.Instance.planets[this.InvolvedPlanetIDs[0]];
                        FInt allyMult, enemyMult;
                        // A zero first argument and counts of 6 and 10 are passed as this
                        // scenario's tuning inputs.
                        this.ComputeAllyAndEnemyStrengthMultiplier( curr, Mat.Zero, FInt.FromParts( 0, 200 ), 6, 10, out allyMult, out enemyMult );

                        bool remainingHumanAndZenithAndSpireStarbasesExist = curr.GetCountOfTypes( new ForegroundObjectType[]{
                                                                                ForegroundObjectType.HumanMinerStarbaseLarge,
                                                                                ForegroundObjectType.HumanMinerStarbaseSmall,
                                                                                ForegroundObjectType.ZenithRefugeeStarbaseLarge,
                                                                                ForegroundObjectType.ZenithRefugeeStarbaseSmall,
                                                                                ForegroundObjectType.GraySpireStarbaseLarge,
                                                                                ForegroundObjectType.GraySpireStarbaseSmall} ) > 0;
                        if(!remainingHumanAndZenithAndSpireStarbasesExist )
                        {
                            this.Stage = OffroadScenarioStage.HumanMinersAndZenithRefugeesAndGraySpireVsHumanMaraudersAndNeinzulAstrids_Lost_AlliesDestroyed;
                            JournalEntry.GenerateNewJournalEntry(
                                JournalEntryType.OffroadScenario_HumanMinersAndZenithRefugeesAndGraySpireVsHumanMaraudersAndNeinzulAstrids_Lost_AlliesDestroyed,
                                curr.PlanetNumber
                            );
                        }
                        else
                        {
                            // Victory needs both marauder starbase sizes and both EnemyToAll
                            // Astrid starbase sizes gone.
                            bool remainingHumanMarauderAndNeinzulAstridStarbasesExist = curr.GetCountOfTypes( new ForegroundObjectType[]{
                                                                                    ForegroundObjectType.HumanMarauderStarbaseLarge,
                                                                                    ForegroundObjectType.HumanMarauderStarbaseSmall,
                                                                                    ForegroundObjectType.NeinzulAstridEnemyToAllStarbaseLarge,
                                                                                    ForegroundObjectType.NeinzulAstridEnemyToAllStarbaseSmall} ) > 0;
                            if(!remainingHumanMarauderAndNeinzulAstridStarbasesExist )
                            {
                                // The 1800 / counter reward with two increments per second reaches
                                // 5 within about 180 fighting seconds.
                                FInt modifier = (FInt)1800 / this.TimePassedCounter;
                                if( modifier > 5 ) modifier = 5;
                                OffroadScenarioLogic.GiveSuccessRewards(
                                    this.TypeData.Type, curr.PlanetNumber,
                                    1, 1, modifier,
                                    true, true, false, true );

                                this.Stage = OffroadScenarioStage.HumanMinersAndZenithRefugeesAndGraySpireVsHumanMaraudersAndNeinzulAstrids_2_EnemiesDestroyed;
                                JournalEntry.GenerateNewJournalEntry(
                                    JournalEntryType.OffroadScenario_HumanMinersAndZenithRefugeesAndGraySpireVsHumanMaraudersAndNeinzulAstrids_1_EnemiesDestroyed,
                                    curr.PlanetNumber
                                );
                            }
                            else
                            {
                                // This is the second increment of the second. It runs only on
                                // seconds without loss or victory.
                                this.TimePassedCounter++;
                                for( int i = 0; i < curr.FgPlayerUnits.Count; i++ )
                                {
                                    ForegroundObject fg = curr.FgPlayerUnits[i];
                                    switch( fg.UnitData.Immutable.Type )
                                    {
                                        case ForegroundObjectType.HumanMinerStarbaseSmall:
                                            OffroadScenarioObjectEntry entry = this.GetEntryForObject( fg );
                                            // Allied small starbases use 65, 16 / 100, 34 and 1
                                            // point per second, with no pressure applied.
                                            this.Helper_PickSingleRandomShipType( entry, ForegroundObjectType.HumanMinerNormalCombatShip, 65, 16, ForegroundObjectType.HumanMinerAdvancedCombatShip, 100, 34, ForegroundObjectType.None, 0, 0 );
                                            this.Helper_DoQuasiBuildingIncrement( curr, fg, entry, 1 );
                                            break;
                                        case ForegroundObjectType.HumanMinerStarbaseLarge:
                                            entry = this.GetEntryForObject( fg );
                                            while( true )
                                            {
                                                if(!entry.GetHasAnyQuasiBuildingType() )
                                                {
                                                    this.DoStandardLargeStarbaseProductionSelection(
                                                        entry,
                                                        ForegroundObjectType.HumanMinerNormalCombatShip,
                                                        ForegroundObjectType.HumanMinerAdvancedCombatShip,
                                                        ForegroundObjectType.HumanMinerCommandShip,
                                                        34, 3, 3, 3, 402*10, 67, 2, 6, 4, 394*10, 100, 2, 3, 11, 404*10 );
                                                }
                                                int toProduce = (10 * allyMult).IntValue;
                                                if( toProduce < 30 ) toProduce = 30;
                                                // Pressure is applied after the floor of 30, so the
                                                // allied minimum itself rises over time, up to the
                                                // cap.
                                                toProduce = (((FInt)toProduce) * pressureMultiplier).IntValue;
                                                this.Helper_DoQuasiBuildingIncrement( curr, fg, entry, toProduce );
                                                if( entry.GetHasAnyQuasiBuildingType() )
                                                    break;//otherwise we'll procure more
                                            }
                                            break;
                                        case ForegroundObjectType.ZenithRefugeeStarbaseSmall:
                                            entry = this.GetEntryForObject( fg );
                                            this.Helper_PickSingleRandomShipType( entry, ForegroundObjectType.ZenithRefugeeNormalCombatShip, 65, 16, ForegroundObjectType.ZenithRefugeeAdvancedCombatShip, 100, 34, ForegroundObjectType.None, 0, 0 );
                                            this.Helper_DoQuasiBuildingIncrement( curr, fg, entry, 1 );
                                            break;
                                        case ForegroundObjectType.ZenithRefugeeStarbaseLarge:
                                            entry = this.GetEntryForObject( fg );
                                            while( true )
                                            {
                                                if(!entry.GetHasAnyQuasiBuildingType() )
                                                {
                                                    this.DoStandardLargeStarbaseProductionSelection(
                                                        entry,
                                                        ForegroundObjectType.ZenithRefugeeNormalCombatShip,
                                                        ForegroundObjectType.ZenithRefugeeAdvancedCombatShip,
                                                        ForegroundObjectType.ZenithRefugeeCommandShip,
                                                        34, 3, 3, 3, 402*10, 67, 2, 6, 4, 394*10, 100, 2, 3, 11, 404*10 );
                                                }
                                                int toProduce = (10 * allyMult).IntValue;
                                                if( toProduce < 30 ) toProduce = 30;
                                                toProduce = (((FInt)toProduce) * pressureMultiplier).IntValue;
                                                this.Helper_DoQuasiBuildingIncrement( curr, fg, entry, toProduce );
                                                if( entry.GetHasAnyQuasiBuildingType() )
                                                    break;//otherwise we'll procure more
                                            }
                                            break;
                                        case ForegroundObjectType.GraySpireStarbaseSmall:
                                            entry = this.GetEntryForObject( fg );
                                            this.Helper_PickSingleRandomShipType( entry, ForegroundObjectType.GraySpireNormalCombatShip, 65, 16, ForegroundObjectType.GraySpireAdvancedCombatShip, 100, 34, ForegroundObjectType.None, 0, 0 );
                                            this.Helper_DoQuasiBuildingIncrement( curr, fg, entry, 1 );
                                            break;
                                        case ForegroundObjectType.GraySpireStarbaseLarge:
                                            entry = this.GetEntryForObject( fg );
                                            while( true )
                                            {
                                                if(!entry.GetHasAnyQuasiBuildingType() )
                                                {
                                                    this.DoStandardLargeStarbaseProductionSelection(
                                                        entry,
                                                        ForegroundObjectType.GraySpireNormalCombatShip,
                                                        ForegroundObjectType.GraySpireAdvancedCombatShip,
                                                        ForegroundObjectType.GraySpireCommandShip,
                                                        34, 3, 3, 3, 402*10, 67, 2, 6, 4, 394*10, 100, 2, 3, 11, 404*10 );
                                                }
                                                int toProduce = (10 * allyMult).IntValue;
                                                if( toProduce < 30 ) toProduce = 30;
                                                toProduce = (((FInt)toProduce) * pressureMultiplier).IntValue;
                                                this.Helper_DoQuasiBuildingIncrement( curr, fg, entry, toProduce );
                                                if( entry.GetHasAnyQuasiBuildingType() )
                                                    break;//otherwise we'll procure more
                                            }
                                            break;
                                        case ForegroundObjectType.HumanMarauderStarbaseSmall:
                                            entry = this.GetEntryForObject( fg );
                                            // Enemy small starbases use 50, 16 / 80, 34 and 1
                                            // point per second.
                                            this.Helper_PickSingleRandomShipType( entry, ForegroundObjectType.HumanMarauderNormalCombatShip, 50, 16, ForegroundObjectType.HumanMarauderAdvancedCombatShip, 80, 34, ForegroundObjectType.None, 0, 0 );
                                            this.Helper_DoQuasiBuildingIncrement( curr, fg, entry, 1 );
                                            break;
                                        case ForegroundObjectType.HumanMarauderStarbaseLarge:
                                            entry = this.GetEntryForObject( fg );
                                            while( true )
                                            {
                                                if(!entry.GetHasAnyQuasiBuildingType() )
                                                {
                                                    this.DoStandardLargeStarbaseProductionSelection(
                                                        entry,
                                                        ForegroundObjectType.HumanMarauderNormalCombatShip,
                                                        ForegroundObjectType.HumanMarauderAdvancedCombatShip,
                                                        ForegroundObjectType.HumanMarauderCommandShip,
                                                        34, 3, 3, 3, 402*10, 67, 2, 6, 4, 394*10, 100, 2, 3, 11, 404*10 );
                                                }
                                                // Enemy large starbases use enemyMult with a floor
                                                // of 30 and get no pressure, so the allied side
                                                // gains ground the longer the fight lasts.
                                                int toProduce = (10 * enemyMult).IntValue;
                                                if( toProduce < 30 ) toProduce = 30;
                                                this.Helper_DoQuasiBuildingIncrement( curr, fg, entry, toProduce );
                                                if( entry.GetHasAnyQuasiBuildingType() )
                                                    break;//otherwise we'll procure more
                                            }
                                            break;
                                        case ForegroundObjectType.NeinzulAstridEnemyToAllStarbaseSmall:
                                            entry = this.GetEntryForObject( fg );
                                            this.Helper_PickSingleRandomShipType( entry, ForegroundObjectType.NeinzulAstridEnemyToAllNormalCombatShip, 50, 16, ForegroundObjectType.NeinzulAstridEnemyToAllAdvancedCombatShip, 80, 34, ForegroundObjectType.None, 0, 0 );
                                            this.Helper_DoQuasiBuildingIncrement( curr, fg, entry, 1 );
                                            break;
                                        case ForegroundObjectType.NeinzulAstridEnemyToAllStarbaseLarge:
                                            entry = this.GetEntryForObject( fg );
                                            while( true )
                                            {
                                                if(!entry.GetHasAnyQuasiBuildingType() )
                                                {
                                                    this.DoStandardLargeStarbaseProductionSelection(
                                                        entry,
                                                        ForegroundObjectType.NeinzulAstridEnemyToAllNormalCombatShip,
                                                        ForegroundObjectType.NeinzulAstridEnemyToAllAdvancedCombatShip,
                                                        ForegroundObjectType.NeinzulAstridEnemyToAllCommandShip,
                                                        34, 3, 3, 3, 402*10, 67, 2, 6, 4, 394*10, 100, 2, 3, 11, 404*10 );
                                                }
                                                int toProduce = (10 * enemyMult).IntValue;
                                                if( toProduce < 30 ) toProduce = 30;
                                                this.Helper_DoQuasiBuildingIncrement( curr, fg, entry, toProduce );
                                                if( entry.GetHasAnyQuasiBuildingType() )
                                                    break;//otherwise we'll procure more
                                            }
                                            break;
                                    }
                                }
                            }
                        }
                    break;
                }
            break;
            #endregion
            #region BrawlRoyale - the idea is to perform visually-impressive, equitable all-to-all combat
            // Five allied factions against four enemy factions at once. Build goals and production
            // per pass are ten times those of the other scenarios.
            case OffroadScenarioType.BrawlRoyale:
                switch( this.Stage )
                {
                    case OffroadScenarioStage.NotActive:
                        Planet p = Game.Instance.planets[this.InvolvedPlanetIDs[0]];
                        // Any one of the ten allied starbase types activates the scenario.
                        bool atLeastOneHeroUnit = p.GetCountOfTypes( new ForegroundObjectType[]{ ForegroundObjectType.HumanMinerStarbaseLarge,
                                                                                                ForegroundObjectType.HumanMinerStarbaseSmall,

                                                                                                ForegroundObjectType.HumanResistanceStarbaseLarge,
                                                                                                ForegroundObjectType.HumanResistanceStarbaseSmall,

                                                                                                ForegroundObjectType.ZenithRefugeeStarbaseLarge,
                                                                                                ForegroundObjectType.ZenithRefugeeStarbaseSmall,

                                                                                                ForegroundObjectType.NeinzulMournerStarbaseLarge,
                                                                                                ForegroundObjectType.NeinzulMournerStarbaseSmall,

                                                                                                ForegroundObjectType.GraySpireStarbaseLarge,
                                                                                                ForegroundObjectType.GraySpireStarbaseSmall} ) > 0;
                        if(!atLeastOneHeroUnit) return;//can't activate yet, no heroes present
                        //if we're still here, then we're good to go with the activation!
                        this.Stage = OffroadScenarioStage.BrawlRoyale_1_HeroArrived;
                        JournalEntry.GenerateNewJournalEntry(
                            JournalEntryType.OffroadScenario_BrawlRoyale_0_HeroArrived,
                            this.InvolvedPlanetIDs[0]
                            );
                        for( int i = 0; i < p.FgPlayerUnits.Count; i++ )
                        {
                            ForegroundObject obj = p.FgPlayerUnits[i];
                            switch( obj.UnitData.Immutable.Type )
                            {
                                case ForegroundObjectType.HumanMinerStarbaseSmall:
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.HumanMinerAdvancedCombatShip, 1 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.HumanMinerNormalCombatShip, 2 );
                                    break;
                                case ForegroundObjectType.HumanMinerStarbaseLarge:
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.HumanMinerCommandShip, 1 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.HumanMinerAdvancedCombatShip, 2 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.HumanMinerNormalCombatShip, 4 );
                                    break;

                                case ForegroundObjectType.HumanResistanceStarbaseSmall:
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.HumanResistanceAdvancedCombatShip, 1 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.HumanResistanceNormalCombatShip, 2 );
                                    break;
                                case ForegroundObjectType.HumanResistanceStarbaseLarge:
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.HumanResistanceCommandShip, 1 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.HumanResistanceAdvancedCombatShip, 2 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.HumanResistanceNormalCombatShip, 4 );
                                    break;

                                case ForegroundObjectType.ZenithRefugeeStarbaseSmall:
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.ZenithRefugeeAdvancedCombatShip, 1 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.ZenithRefugeeNormalCombatShip, 2 );
                                    break;
                                case ForegroundObjectType.ZenithRefugeeStarbaseLarge:
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.ZenithRefugeeCommandShip, 1 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.ZenithRefugeeAdvancedCombatShip, 2 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.ZenithRefugeeNormalCombatShip, 4 );
                                    break;

                                case ForegroundObjectType.NeinzulMournerStarbaseSmall:
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.NeinzulMournerAdvancedCombatShip, 1 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.NeinzulMournerNormalCombatShip, 2 );
                                    break;
                                case ForegroundObjectType.NeinzulMournerStarbaseLarge:
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.NeinzulMournerCommandShip, 1 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.NeinzulMournerAdvancedCombatShip, 2 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.NeinzulMournerNormalCombatShip, 4 );
                                    break;

                                case ForegroundObjectType.GraySpireStarbaseSmall:
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.GraySpireAdvancedCombatShip, 1 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.GraySpireNormalCombatShip, 2 );
                                    break;
                                case ForegroundObjectType.GraySpireStarbaseLarge:
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.GraySpireCommandShip, 1 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.GraySpireAdvancedCombatShip, 2 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.GraySpireNormalCombatShip, 4 );
                                    break;

                                case ForegroundObjectType.HumanMarauderStarbaseSmall:
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.HumanMarauderAdvancedCombatShip, 1 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.HumanMarauderNormalCombatShip, 2 );
                                    break;
                                case ForegroundObjectType.HumanMarauderStarbaseLarge:
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.HumanMarauderCommandShip, 1 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.HumanMarauderAdvancedCombatShip, 2 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.HumanMarauderNormalCombatShip, 4 );
                                    break;

                                case ForegroundObjectType.ZenithArchitectStarbaseSmall:
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.ZenithArchitectAdvancedCombatShip, 1 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.ZenithArchitectNormalCombatShip, 2 );
                                    break;
                                case ForegroundObjectType.ZenithArchitectStarbaseLarge:
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.ZenithArchitectCommandShip, 1 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.ZenithArchitectAdvancedCombatShip, 2 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.ZenithArchitectNormalCombatShip, 4 );
                                    break;

                                case ForegroundObjectType.NeinzulAstridEnemyToAllStarbaseSmall:
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.NeinzulAstridEnemyToAllAdvancedCombatShip, 1 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.NeinzulAstridEnemyToAllNormalCombatShip, 2 );
                                    break;
                                case ForegroundObjectType.NeinzulAstridEnemyToAllStarbaseLarge:
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.NeinzulAstridEnemyToAllCommandShip, 1 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.NeinzulAstridEnemyToAllAdvancedCombatShip, 2 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.NeinzulAstridEnemyToAllNormalCombatShip, 4 );
                                    break;

                                case ForegroundObjectType.DarkSpireStarbaseSmall:
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.DarkSpireAdvancedCombatShip, 1 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.DarkSpireNormalCombatShip, 2 );
                                    break;
                                case ForegroundObjectType.DarkSpireStarbaseLarge:
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.DarkSpireCommandShip, 1 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.DarkSpireAdvancedCombatShip, 2 );
                                    this.Helper_SpawnMinorFactionOrFirstNormalPlayerUnit( p, obj.LocationCenter, ForegroundObjectType.DarkSpireNormalCombatShip, 4 );
                                    break;
                            }
                        }
                    break;
                    case OffroadScenarioStage.BrawlRoyale_1_HeroArrived:
                        // This is the first of two increments per fighting second.
                        this.TimePassedCounter++;
                        Planet curr = Game.Instance.planets[this.InvolvedPlanetIDs[0]];
                        FInt allyMult, enemyMult;
                        // Counts of 20 and 20 are passed, then allyMult and enemyMult are each
                        // scaled by a different fixed factor before use.
                        this.ComputeAllyAndEnemyStrengthMultiplier( curr, Mat.Zero, FInt.FromParts( 0, 200 ), 20, 20, out allyMult, out enemyMult );
                        allyMult *= FInt.FromParts( 1, 100 );
                        enemyMult *= FInt.FromParts( 0,650 );

                        bool remainingAllyStarbasesExist = curr.GetCountOfTypes( new ForegroundObjectType[]{ ForegroundObjectType.HumanMinerStarbaseLarge,
                                                                                                ForegroundObjectType.HumanMinerStarbaseSmall,

                                                                                                ForegroundObjectType.HumanResistanceStarbaseLarge,
                                                                                                ForegroundObjectType.HumanResistanceStarbaseSmall,

                                                                                                ForegroundObjectType.ZenithRefugeeStarbaseLarge,
                                                                                                ForegroundObjectType.ZenithRefugeeStarbaseSmall,

                                                                                                ForegroundObjectType.NeinzulMournerStarbaseLarge,
                                                                                                ForegroundObjectType.NeinzulMournerStarbaseSmall,

                                                                                                ForegroundObjectType.GraySpireStarbaseLarge,
                                                                                                ForegroundObjectType.GraySpireStarbaseSmall} ) > 0;
                        if(!remainingAllyStarbasesExist )
                        {
                            this.Stage = OffroadScenarioStage.BrawlRoyale_Lost_AlliesDestroyed;
                            JournalEntry.GenerateNewJournalEntry(
                                JournalEntryType.OffroadScenario_BrawlRoyale_Lost_AlliesDestroyed,
                                curr.PlanetNumber
                            );
                        }
                        else
                        {
                            // Victory needs all eight enemy starbase types gone.
                            bool remainingEnemyBasesExist = curr.GetCountOfTypes( new ForegroundObjectType[]{ ForegroundObjectType.HumanMarauderStarbaseLarge,
                                                                                                ForegroundObjectType.HumanMarauderStarbaseSmall,

                                                                                                ForegroundObjectType.ZenithArchitectStarbaseLarge,
                                                                                                ForegroundObjectType.ZenithArchitectStarbaseSmall,

                                                                                                ForegroundObjectType.NeinzulAstridEnemyToAllStarbaseLarge,
                                                                                                ForegroundObjectType.NeinzulAstridEnemyToAllStarbaseSmall,

                                                                                                ForegroundObjectType.DarkSpireStarbaseLarge,
                                                                                                ForegroundObjectType.DarkSpireStarbaseSmall} ) > 0;
                            if(!remainingEnemyBasesExist )
                            {
                                // With two increments per fighting second, 2400 / counter reaches
                                // 5 only if the fight ends within about 240 seconds. This is the
                                // only reward here that sets all four flags.
                                FInt modifier = (FInt)2400 / this.TimePassedCounter;
                                if( modifier > 5 ) modifier = 5;
                                OffroadScenarioLogic.GiveSuccessRewards(
                                    this.TypeData.Type, curr.PlanetNumber,
                                    1, 1, modifier,
                                    true, true, true, true );

                                this.Stage = OffroadScenarioStage.BrawlRoyale_2_EnemiesDestroyed;
                                JournalEntry.GenerateNewJournalEntry(
                                    JournalEntryType.OffroadScenario_BrawlRoyale_1_EnemiesDestroyed,
                                    curr.PlanetNumber
                                );
                            }
                            else
                            {
                                // This is the second increment of the second. It runs only on
                                // seconds without loss or victory.
                                this.TimePassedCounter++;
                                // Every large starbase on both sides shares this floor, so at low
                                // multipliers allies and enemies produce equally.
                                int minimumFromLargeStarbases = 250; // 100 * 2.5
                                for( int i = 0; i < curr.FgPlayerUnits.Count; i++ )
                                {
                                    ForegroundObject fg = curr.FgPlayerUnits[i];
                                    switch( fg.UnitData.Immutable.Type )
                                    {
                                        case ForegroundObjectType.HumanMinerStarbaseSmall:
                                            OffroadScenarioObjectEntry entry = this.GetEntryForObject( fg );
                                            this.Helper_PickSingleRandomShipType( entry, ForegroundObjectType.HumanMinerNormalCombatShip, 65, 16, ForegroundObjectType.HumanMinerAdvancedCombatShip, 100, 34, ForegroundObjectType.None, 0, 0 );
                                            this.Helper_DoQuasiBuildingIncrement( curr, fg, entry, 1 );
                                            break;
                                        case ForegroundObjectType.HumanMinerStarbaseLarge:
                                            entry = this.GetEntryForObject( fg );
                                            while( true )
                                            {
                                                if(!entry.GetHasAnyQuasiBuildingType() )
                                                {
                                                    // The goals are given as *100, ten times those of
                                                    // the other scenarios, to match production per pass
                                                    // of 100 times the multiplier.
                                                    this.DoStandardLargeStarbaseProductionSelection(
                                                        entry,
                                                        ForegroundObjectType.HumanMinerNormalCombatShip,
                                                        ForegroundObjectType.HumanMinerAdvancedCombatShip,
                                                        ForegroundObjectType.HumanMinerCommandShip,
                                                        34, 3, 3, 3, 402*100, 67, 2, 6, 4, 394*100, 100, 2, 3, 11, 404*100 );
                                                }
                                                // Example: a scaled allyMult of 4 gives 400 per
                                                // pass, and anything under 250 is lifted to 250.
                                                int toProduce = (100 * allyMult).IntValue;
                                                if( toProduce < minimumFromLargeStarbases ) toProduce = minimumFromLargeStarbases;
                                                this.Helper_DoQuasiBuildingIncrement( curr, fg, entry, toProduce );
                                                if( entry.GetHasAnyQuasiBuildingType() )
                                                    break;//otherwise we'll procure more
                                            }
                                            break;

                                        case ForegroundObjectType.HumanResistanceStarbaseSmall:
                                            entry = this.GetEntryForObject( fg );
                                            this.Helper_PickSingleRandomShipType( entry, ForegroundObjectType.HumanResistanceNormalCombatShip, 65, 16, ForegroundObjectType.HumanResistanceAdvancedCombatShip, 100, 34, ForegroundObjectType.None, 0, 0 );
                                            this.Helper_DoQuasiBuildingIncrement( curr, fg, entry, 1 );
                                            break;
                                        case ForegroundObjectType.HumanResistanceStarbaseLarge:
                                            entry = this.GetEntryForObject( fg );
                                            while( true )
                                            {
                                                if(!entry.GetHasAnyQuasiBuildingType() )
                                                {
                                                    this.DoStandardLargeStarbaseProductionSelection(
                                                        entry,
                                                        ForegroundObjectType.HumanResistanceNormalCombatShip,
                                                        ForegroundObjectType.HumanResistanceAdvancedCombatShip,
                                                        ForegroundObjectType.HumanResistanceCommandShip,
                                                        34, 3, 3, 3, 402*100, 67, 2, 6, 4, 394*100, 100, 2, 3, 11, 404*100 );
                                                }
                                                int toProduce = (100 * allyMult).IntValue;
                                                if( toProduce < minimumFromLargeStarbases ) toProduce = minimumFromLargeStarbases;
                                                this.Helper_DoQuasiBuildingIncrement( curr, fg, entry, toProduce );
                                                if( entry.GetHasAnyQuasiBuildingType() )
                                                    break;//otherwise we'll procure more
                                            }
                                            break;

                                        case ForegroundObjectType.ZenithRefugeeStarbaseSmall:
                                            entry = this.GetEntryForObject( fg );
                                            this.Helper_PickSingleRandomShipType( entry, ForegroundObjectType.ZenithRefugeeNormalCombatShip, 65, 16, ForegroundObjectType.ZenithRefugeeAdvancedCombatShip, 100, 34, ForegroundObjectType.None, 0, 0 );
                                            this.Helper_DoQuasiBuildingIncrement( curr, fg, entry, 1 );
                                            break;
                                        case ForegroundObjectType.ZenithRefugeeStarbaseLarge:
                                            entry = this.GetEntryForObject( fg );
                                            while( true )
                                            {
                                                if(!entry.GetHasAnyQuasiBuildingType() )
                                                {
                                                    this.DoStandardLargeStarbaseProductionSelection(
                                                        entry,
                                                        ForegroundObjectType.ZenithRefugeeNormalCombatShip,
                                                        ForegroundObjectType.ZenithRefugeeAdvancedCombatShip,
                                                        ForegroundObjectType.ZenithRefugeeCommandShip,
                                                        34, 3, 3, 3, 402*100, 67, 2, 6, 4, 394*100, 100, 2, 3, 11, 404*100 );
                                                }
                                                int toProduce = (100 * allyMult).IntValue;
                                                if( toProduce < minimumFromLargeStarbases ) toProduce = minimumFromLargeStarbases;
                                                this.Helper_DoQuasiBuildingIncrement( curr, fg, entry, toProduce );
                                                if( entry.GetHasAnyQuasiBuildingType() )
                                                    break;//otherwise we'll procure more
                                            }
                                            break;

                                        case ForegroundObjectType.NeinzulMournerStarbaseSmall:
                                            entry = this.GetEntryForObject( fg );
                                            this.Helper_PickSingleRandomShipType( entry, ForegroundObjectType.NeinzulMournerNormalCombatShip, 65, 16, ForegroundObjectType.NeinzulMournerAdvancedCombatShip, 100, 34, ForegroundObjectType.None, 0, 0 );
                                            this.Helper_DoQuasiBuildingIncrement( curr, fg, entry, 1 );
                                            break;
                                        case ForegroundObjectType.NeinzulMournerStarbaseLarge:
                                            entry = this.GetEntryForObject( fg );
                                            while( true )
                                            {
                                                if(!entry.GetHasAnyQuasiBuildingType() )
                                                {
                                                    this.DoStandardLargeStarbaseProductionSelection(
                                                        entry,
                                                        ForegroundObjectType.NeinzulMournerNormalCombatShip,
                                                        ForegroundObjectType.NeinzulMournerAdvancedCombatShip,
                                                        ForegroundObjectType.NeinzulMournerCommandShip,
                                                        34, 3, 3, 3, 402*100, 67, 2, 6, 4, 394*100, 100, 2, 3, 11, 404*100 );
                                                }
                                                int toProduce = (100 * allyMult).IntValue;
                                                if( toProduce < minimumFromLargeStarbases ) toProduce = minimumFromLargeStarbases;
                                                this.Helper_DoQuasiBuildingIncrement( curr, fg, entry, toProduce );
                                                if( entry.GetHasAnyQuasiBuildingType() )
                                                    break;//otherwise we'll procure more
                                            }
                                            break;

                                        case ForegroundObjectType.GraySpireStarbaseSmall:
                                            entry = this.GetEntryForObject( fg );
                                            this.Helper_PickSingleRandomShipType( entry, ForegroundObjectType.GraySpireNormalCombatShip, 65, 16, ForegroundObjectType.GraySpireAdvancedCombatShip, 100, 34, ForegroundObjectType.None, 0, 0 );
                                            this.Helper_DoQuasiBuildingIncrement( curr, fg, entry, 1 );
                                            break;
                                        case ForegroundObjectType.GraySpireStarbaseLarge:
                                            entry = this.GetEntryForObject( fg );
                                            while( true )
                                            {
                                                if(!entry.GetHasAnyQuasiBuildingType() )
                                                {
                                                    this.DoStandardLargeStarbaseProductionSelection(
                                                        entry,
                                                        ForegroundObjectType.GraySpireNormalCombatShip,
                                                        ForegroundObjectType.GraySpireAdvancedCombatShip,
                                                        ForegroundObjectType.GraySpireCommandShip,
                                                        34, 3, 3, 3, 402*100, 67, 2, 6, 4, 394*100, 100, 2, 3, 11, 404*100 );
                                                }
                                                int toProduce = (100 * allyMult).IntValue;
                                                if( toProduce < minimumFromLargeStarbases ) toProduce = minimumFromLargeStarbases;
                                                this.Helper_DoQuasiBuildingIncrement( curr, fg, entry, toProduce );
                                                if( entry.GetHasAnyQuasiBuildingType() )
                                                    break;//otherwise we'll procure more
                                            }
                                            break;

                                        // Enemy small starbases use 50, 16 / 80, 34, while allied
                                        // small starbases in this brawl use 65, 16 / 100, 34.
                                        case ForegroundObjectType.HumanMarauderStarbaseSmall:
                                            entry = this.GetEntryForObject( fg );
                                            this.Helper_PickSingleRandomShipType( entry, ForegroundObjectType.HumanMarauderNormalCombatShip, 50, 16, ForegroundObjectType.HumanMarauderAdvancedCombatShip, 80, 34, ForegroundObjectType.None, 0, 0 );
                                            this.Helper_DoQuasiBuildingIncrement( curr, fg, entry, 1 );
                                            break;
                                        case ForegroundObjectType.HumanMarauderStarbaseLarge:
                                            entry = this.GetEntryForObject( fg );
                                            while( true )
                                            {
                                                if(!entry.GetHasAnyQuasiBuildingType() )
                                                {
                                                    this.DoStandardLargeStarbaseProductionSelection(
                                                        entry,
                                                        ForegroundObjectType.HumanMarauderNormalCombatShip,
                                                        ForegroundObjectType.HumanMarauderAdvancedCombatShip,
                                                        ForegroundObjectType.HumanMarauderCommandShip,
                                                        34, 3, 3, 3, 402*100, 67, 2, 6, 4, 394*100, 100, 2, 3, 11, 404*100 );
                                                }
                                                // Enemy large starbases use the scaled enemyMult
                                                // with the shared floor of 250.
                                                int toProduce = (100 * enemyMult).IntValue;
                                                if( toProduce < minimumFromLargeStarbases ) toProduce = minimumFromLargeStarbases;
                                                this.Helper_DoQuasiBuildingIncrement( curr, fg, entry, toProduce );
                                                if( entry.GetHasAnyQuasiBuildingType() )
                                                    break;//otherwise we'll procure more
                                            }
                                            break;

                                        case ForegroundObjectType.ZenithArchitectStarbaseSmall:
                                            entry = this.GetEntryForObject( fg );
                                            this.Helper_PickSingleRandomShipType( entry, ForegroundObjectType.ZenithArchitectNormalCombatShip, 50, 16, ForegroundObjectType.ZenithArchitectAdvancedCombatShip, 80, 34, ForegroundObjectType.None, 0, 0 );
                                            this.Helper_DoQuasiBuildingIncrement( curr, fg, entry, 1 );
                                            break;
                                        case ForegroundObjectType.ZenithArchitectStarbaseLarge:
                                            entry = this.GetEntryForObject( fg );
                                            while( true )
                                            {
                                                if(!entry.GetHasAnyQuasiBuildingType() )
                                                {
                                                    this.DoStandardLargeStarbaseProductionSelection(
                                                        entry,
                                                        ForegroundObjectType.ZenithArchitectNormalCombatShip,
                                                        ForegroundObjectType.ZenithArchitectAdvancedCombatShip,
                                                        ForegroundObjectType.ZenithArchitectCommandShip,
                                                        34, 3, 3, 3, 402*100, 67, 2, 6, 4, 394*100, 100, 2, 3, 11, 404*100 );
                                                }
                                                int toProduce = (100 * enemyMult).IntValue;
                                                if( toProduce < minimumFromLargeStarbases ) toProduce = minimumFromLargeStarbases;
                                                this.Helper_DoQuasiBuildingIncrement( curr, fg, entry, toProduce );
                                                if( entry.GetHasAnyQuasiBuildingType() )
                                                    break;//otherwise we'll procure more
                                            }
                                            break;

                                        case ForegroundObjectType.NeinzulAstridEnemyToAllStarbaseSmall:
                                            entry = this.GetEntryForObject( fg );
                                            this.Helper_PickSingleRandomShipType( entry, ForegroundObjectType.NeinzulAstridEnemyToAllNormalCombatShip, 50, 16, ForegroundObjectType.NeinzulAstridEnemyToAllAdvancedCombatShip, 80, 34, ForegroundObjectType.None, 0, 0 );
                                            this.Helper_DoQuasiBuildingIncrement( curr, fg, entry, 1 );
                                            break;
                                        case ForegroundObjectType.NeinzulAstridEnemyToAllStarbaseLarge:
                                            entry = this.GetEntryForObject( fg );
                                            while( true )
                                            {
                                                if(!entry.GetHasAnyQuasiBuildingType() )
                                                {
                                                    this.DoStandardLargeStarbaseProductionSelection(
                                                        entry,
                                                        ForegroundObjectType.NeinzulAstridEnemyToAllNormalCombatShip,
                                                        ForegroundObjectType.NeinzulAstridEnemyToAllAdvancedCombatShip,
                                                        ForegroundObjectType.NeinzulAstridEnemyToAllCommandShip,
                                                        34, 3, 3, 3, 402*100, 67, 2, 6, 4, 394*100, 100, 2, 3, 11, 404*100 );
                                                }
                                                int toProduce = (100 * enemyMult).IntValue;
                                                if( toProduce < minimumFromLargeStarbases ) toProduce = minimumFromLargeStarbases;
                                                this.Helper_DoQuasiBuildingIncrement( curr, fg, entry, toProduce );
                                                if( entry.GetHasAnyQuasiBuildingType() )
                                                    break;//otherwise we'll procure more
                                            }
                                            break;

                                        case ForegroundObjectType.DarkSpireStarbaseSmall:
                                            entry = this.GetEntryForObject( fg );
                                            this.Helper_PickSingleRandomShipType( entry, ForegroundObjectType.DarkSpireNormalCombatShip, 50, 16, ForegroundObjectType.DarkSpireAdvancedCombatShip, 80, 34, ForegroundObjectType.None, 0, 0 );
                                            this.Helper_DoQuasiBuildingIncrement( curr, fg, entry, 1 );
                                            break;
                                        // This is the last case of the brawl's production switch.
                                        // Units of any other type, including every combat ship,
                                        // pass through untouched, and no wormhole orders are
                                        // cancelled in this scenario.
                                        case ForegroundObjectType.DarkSpireStarbaseLarge:
                                            entry = this.GetEntryForObject( fg );
                                            while( true )
                                            {
                                                if(!entry.GetHasAnyQuasiBuildingType() )
                                                {
                                                    this.DoStandardLargeStarbaseProductionSelection(
                                                        entry,
                                                        ForegroundObjectType.DarkSpireNormalCombatShip,
                                                        ForegroundObjectType.DarkSpireAdvancedCombatShip,
                                                        ForegroundObjectType.DarkSpireCommandShip,
                                                        34, 3, 3, 3, 402*100, 67, 2, 6, 4, 394*100, 100, 2, 3, 11, 404*100 );
                                                }
                                                int toProduce = (100 * enemyMult).IntValue;
                                                if( toProduce < minimumFromLargeStarbases ) toProduce = minimumFromLargeStarbases;
                                                this.Helper_DoQuasiBuildingIncrement( curr, fg, entry, toProduce );
                                                if( entry.GetHasAnyQuasiBuildingType() )
                                                    break;//otherwise we'll procure more
                                            }
                                            break;
                                    }
                                }
                            }
                        }
                    break;
                }
            break;
            #endregion
        }
    }
}
