using System;
using System.Collections.Generic;
using Ionic.Zip;

public partial class ForegroundObject
{
    /// <summary>
    /// Rebuilds the tachyon target list from the rollup's enemy cloakers; returns 1 if it scanned,
    /// 0 if it bailed out early, so the caller can count work done.
    /// </summary>
    private int TryFindTachyonTargets()
    {
        int numLooked = 0;
        // With negative energy, or on a planet holding tachyon jammers when this unit is not on
        // team 8, the beam shuts off entirely and the current targets are dropped.
        if ( this.PlayerHasNegativeEnergy ||
            ( this.CurrentPlanet != null && this.CurrentPlanet.FgAITachyonJammers.Count > 0 && !this.GetIsOnPlayersTeam( 8 ) ) )
        {
            if ( this.TachyonBeamObjects != null )
                this.TachyonBeamObjects.Clear();
            return numLooked;
        }


        if ( TachyonBeamObjects == null )
            TachyonBeamObjects = new List<ForegroundObject>();


        // The list is cleared only after confirming there is something to scan; an empty rollup
        // falls to the else branch, which also clears, so stale targets never survive a pass.
        List<ForegroundObject> list = this.CurrentRollup.EnemyCloaking;
        if ( list.Count > 0 )
        {
            TachyonBeamObjects.Clear();

            int range = this.UnitData.Immutable.TachyonBeamRange;
            numLooked = 1;
            ForegroundObject fgo;
            for ( int i = 0; i < list.Count; i++ )
            {
                fgo = list[i];
                if ( fgo.Health <= 0 || fgo.ToBeRemoved || fgo.CloakingLevel == CloakingLevel.None || fgo.UnitData.Immutable.IsImmuneToTachyonBeams )
                    continue;

                // A range of 100000 or more acts as planet-wide: such units skip the boosted-cloak
                // and distance checks and never add to TachyonBeamObjects, yet still refresh
                // decloaking below.
                if ( range < 100000 )
                {
                    // Boosted cloaking resists a ranged beam but not a planet-wide one, because
                    // this check only runs inside the ranged branch.
                    if ( fgo.IsCloakingBoosted )
                        continue;

                    // The range is passed as the third argument so the fast approximation can stop
                    // early once the result is known to exceed it.
                    if ( range < 100000 && Mat.ApproxDistanceBetweenPointsFast( this.LocationCenter, fgo.LocationCenter, range ) > range )
                        continue;

                    this.TachyonBeamObjects.Add( fgo );
                }

                //refresh their decloaking
                fgo.CloakingNoneSeconds = 15;
            } //for i, foregroundObject
        } //if cloaked units list size > 0
        else
        {
            TachyonBeamObjects.Clear();
        }

        return numLooked;
    } //TryFindTachyonTargets()

    /// <summary>
    /// Sends an unarmed AI civilian toward the nearest allied force field, or else the nearest
    /// same-team command post, when it has nothing else to do.
    /// </summary>
    private int TryFindPlaceToHideAICivilianShip()
    {
        if ( this.IsWaitingAtFocalPoint )
            return 0;

        int numLooked = 0;

        if ( this.ObjectToAssist != null )
            return numLooked;


        if ( this.MultiRepairObjects != null && this.MultiRepairObjects.Count > 0 )
            return numLooked; //if we're on a repair mission, we don't need to go hide

        if ( !Mat.IsPointEmpty( this.DestinationPoint ) )
            return numLooked; //if we have a destination set, we don't need to go hide

        // Any nonzero attack power exits here, so only ships with zero attack power ever hide.
        if ( this.UnitData.AttackPower != 0 )
            return numLooked; //combat ships fudge the rules a bit to stick around

        if ( this.CurrentRollup != null )
        {
            ForegroundObject minDistanceForegroundObject = null;
            numLooked = 1;
            for ( int i = 0; i < this.CurrentRollup.AlliedForceFields.Count; i++ )
            {
                ForegroundObject fgo = this.CurrentRollup.AlliedForceFields[i];
                // The third argument of -1 asks for a full distance with no early cutoff, since
                // every candidate must be compared.
                fgo.WorkingRange = Mat.ApproxDistanceBetweenPointsFast( LocationCenter, fgo.LocationCenter, -1 );
                if ( minDistanceForegroundObject == null )
                    minDistanceForegroundObject = fgo;
                else if ( minDistanceForegroundObject.WorkingRange > fgo.WorkingRange )
                    minDistanceForegroundObject = fgo;                
            } //for each forcefield
            // Command posts are only a fallback, used when no allied force field exists on the
            // planet rollup.
            if ( minDistanceForegroundObject == null )
            {
                for ( int i = 0; i < this.CurrentPlanet.CommandPosts.Count; i++ )
                {
                    ForegroundObject fgo = this.CurrentPlanet.CommandPosts[i];
                    if ( !Player.AreSameTeam( fgo.UnitData.PlayerNumber, this.UnitData.PlayerNumber ) )
                        continue;
                    fgo.WorkingRange = Mat.ApproxDistanceBetweenPointsFast( LocationCenter, fgo.LocationCenter, -1 );
                    if ( minDistanceForegroundObject == null )
                        minDistanceForegroundObject = fgo;
                    else if ( minDistanceForegroundObject.WorkingRange > fgo.WorkingRange )
                        minDistanceForegroundObject = fgo;             
                } //for each command post
            }
            // Example: a post 800 away causes no move; one 1500 away sets the destination, which
            // keeps ships already in position from jittering.
            if ( minDistanceForegroundObject != null && minDistanceForegroundObject.WorkingRange > 1000 ) //don't bother moving if we're already basically there
            {
                this.SetDestination( minDistanceForegroundObject.LocationCenter, false, false );
                //a lot of freeroaming cargo ships have focal points, for reasons I don't remember any more
                //it's a little unhelpful for them to be spinning around at those, though, so I'm going to 
                //give them a new one here
                if ( !Mat.IsPointEmpty( this.FocalPoint ) )
                    this.FocalPoint = minDistanceForegroundObject.LocationCenter;
            }
        }

        return numLooked;
    } //TryFindPlaceToHideAICivilianShip()


    /// <summary>
    /// Picks the nearest enemy remains or mine on this planet for cleanup; isFRDRangeLimited adds
    /// an 80000 coarse range cap.
    /// </summary>
    private int TryFindCleanupTarget( bool isFRDRangeLimited )
    {
        int numLooked = 0;
        if ( this.PlayerHasNegativeEnergy )
        {
            this.SetObjectToAssist( null, "cune", false );
            return numLooked;
        }


        if ( this.ObjectToAssist != null )
        {
            // A target that left the planet or is pending removal is dropped before a new search,
            // so the search below can run on the same pass.
            if ( this.ObjectToAssist.CurrentPlanet != this.CurrentPlanet || this.ObjectToAssist.ToBeRemoved )
                this.SetObjectToAssist( null, "cu1", false );
        }
        if ( this.ObjectToAssist == null )
        {
            List<ForegroundObject> list = this.CurrentRollup.EnemyRemainsAndMines;
            bool isPlayerAI = this.UnitData.Player.Type == PlayerType.AI;
            int allowableCleanupDualUseResearchDistance = 0;
            // Only non-AI, non-free-roaming units with a secondary engineering range are limited
            // by distance; 0 means unlimited, both for the approximation cutoff and the skip
            // below.
            if ( !isPlayerAI &&
                !this.IsFreeRoaming && this.UnitData.Immutable.SecondaryEngineeringRange > 0 && !Game.Instance.IsExportingUnitRelativeChart )
            {
                allowableCleanupDualUseResearchDistance = this.UnitData.Immutable.SecondaryEngineeringRange;
            }

            bool hasFriendlyCommandStation = CurrentPlanet != null && CurrentPlanet.OrbitalCommandStation != null && Player.AreSameTeam( this.UnitData.PlayerNumber, CurrentPlanet.OrbitalCommandStation.UnitData.PlayerNumber );

            ForegroundObject cleanupTarget = null;
            numLooked = 1;
            ForegroundObject fgo;
            for ( int i = 0; i < list.Count; i++ )
            {
                fgo = list[i];

                if ( fgo.CurrentPlanet != this.CurrentPlanet || fgo.ToBeRemoved )
                    continue;

                if ( fgo.CloakingLevel == CloakingLevel.Full )
                    continue;

                // Mines are cleared only where this team holds the orbital command station.
                if ( !hasFriendlyCommandStation && fgo.UnitData.Immutable.ShipType == ShipType.Mine )
                    continue;

                if ( isFRDRangeLimited )
                {
                    //if the check done previously at the coarse level is not satisfied,
                    //we're done here
                    if ( !Mat.BasicRangeCheck( this.LocationCenter, fgo.LocationCenter, 80000 ) )
                        continue;
                }

                fgo.WorkingDistance = Mat.ApproxDistanceBetweenPointsFast( this.LocationCenter, fgo.LocationCenter, allowableCleanupDualUseResearchDistance );
                if ( allowableCleanupDualUseResearchDistance > 0 && allowableCleanupDualUseResearchDistance < fgo.WorkingDistance )
                    continue;

                if ( cleanupTarget == null || fgo.WorkingDistance < cleanupTarget.WorkingDistance )
                    cleanupTarget = fgo;
            } //for i

            // Assigned straight to the field, so the assistant bookkeeping done by
            // SetObjectToAssist is bypassed here; a null result also clears the target.
            this.objectToAssist = cleanupTarget;
        } //if ObjectToAssist is null

        return numLooked;
    } //TryFindCleanupTarget()

    /// <summary>
    /// Chooses the enemy mobile unit with the highest metal cost that this unit may swallow and
    /// that no teammate has claimed yet.
    /// </summary>
    private int TryFindTargetToSwallow()
    {
        int numLooked = 0;
        if ( this.PlayerHasNegativeEnergy )
        {
            this.SetObjectToAssist( null, "cune", false );
            return numLooked;
        }

        if ( this.ObjectToAssist != null )
        {
            if ( this.ObjectToAssist.CurrentPlanet != this.CurrentPlanet || this.ObjectToAssist.ToBeRemoved )
                this.SetObjectToAssist( null, "cu1", false );
        }

        if ( this.ObjectToAssist == null )
        {
            List<ForegroundObject> list = this.CurrentRollup.EnemyMobile;
            int engineeringRange = this.UnitData.Immutable.SecondaryEngineeringRange;

            numLooked = 1;


            ForegroundObject swallowTarget = null;

            ForegroundObject fgo;
            bool didBreak = false;
            for ( int i = 0; i < list.Count; i++ )
            {
                fgo = list[i];

                //check to see that it's time to even run the actual computation
                if ( fgo.CurrentPlanet != this.CurrentPlanet || fgo.ToBeRemoved )
                    continue;

                if ( fgo.CloakingLevel == CloakingLevel.Full ||
                    !fgo.UnitData.Immutable.CanBeTransported ||
                    !fgo.UnitData.Immutable.CanBeSwallowed )
                    continue; //fail the general 'can I swallow you' check

                // Swallowers of starships take only starships, and the others take only
                // non-starships.
                if ( this.UnitData.Immutable.SwallowsEnemyStarshipsOnly != fgo.UnitData.Immutable.IsStarship )
                    continue; //fail the various types of ships check

                //if it's already assigned to be swallowed by a friendly, we're good
                if ( fgo.AssistingObjects != null && fgo.AssistingObjects.Count > 0 )
                {
                    // didBreak is reset for each target because it is shared across the outer
                    // loop.
                    didBreak = false;
                    for ( int j = 0; j < fgo.AssistingObjects.Count; j++ )
                    {
                        if ( Player.AreSameTeam( fgo.AssistingObjects[j].UnitData.Player.Number, this.UnitData.Player.Number ) )
                        {
                            didBreak = true;
                            break;
                        }
                    }
                    if ( didBreak )
                        continue;
                }

                fgo.WorkingDistance = Mat.ApproxDistanceBetweenPointsFast( this.LocationCenter, fgo.LocationCenter, engineeringRange );
                
                if ( engineeringRange > 0 && engineeringRange < fgo.WorkingDistance )
                    continue; //fail distance check

                // WorkingDamage is reused to hold metal cost, so the highest-cost ship wins; ties
                // keep the earlier one in the list.
                fgo.WorkingDamage = fgo.UnitData.MetalCost;

                if ( swallowTarget == null || fgo.WorkingDamage > swallowTarget.WorkingDamage )
                    swallowTarget = fgo;
            } //for i

            this.objectToAssist = swallowTarget;
            if ( this.objectToAssist != null )
            {
                // The swallower registers itself as an assistant so the teammate check above makes
                // other swallowers skip this target.
                if ( this.objectToAssist.AssistingObjects == null )
                    this.objectToAssist.AssistingObjects = new List<ForegroundObject>();
                this.objectToAssist.AssistingObjects.Add( this );
            }
        } //if ObjectToAssist is null

        return numLooked;
    } //TryFindTargetToSwallow()

    /// <summary>
    /// Chooses a remains to rebuild from this player's own remains and, when allowed, from allies
    /// of the same AI or human type; a command station rebuild wins at once.
    /// </summary>
    private int TryFindRebuildTarget( bool isFRDRangeLimited )
    {
        int numLooked = 0;
        bool preventRepairs = false;
        if ( this.PlayerHasNegativeEnergy )
        {
            // Negative energy does not abort: only remains flagged ShouldBeRebuiltEvenInABrownout
            // are still taken.
            preventRepairs = true;
            this.SetObjectToAssist( null, "rbne", false );
            //no return here because repairs should not be assisted with negative energy, but rebuilds should
        }

        //deassign when necessary
        if ( this.ObjectToAssist != null )
        {
            if ( this.ObjectToAssist.CurrentPlanet != this.CurrentPlanet || this.ObjectToAssist.ToBeRemoved )
                this.SetObjectToAssist( null, "rbm", false );
        }

        if ( this.ObjectToAssist == null && this.CurrentPlanet != null )
        {
            //maybe look on someone else's side
            bool isPlayerAI = this.UnitData.Player.Type == PlayerType.AI;
            bool doFriendlyEnginesComputationsHere = !isPlayerAI && !this.UnitData.Player.GalaxySettings.EngineersDoNotAutoAssistAllies;

            List<ForegroundObject> list;
            ForegroundObject rebuildTarget = null;
            ForegroundObject workingWithCurrentRebuildTarget, fgo;
            int numAlreadyAssigned = 0, numAlreadyAssignedToCurrentTarget=0;

            for ( int j = 0; j < Game.Instance.players.Length; j++ )
            {
                Player otherPlayer = Game.Instance.players[j];
                // Compares AI-ness: AI units scan only AI players and humans scan only humans.
                if ( otherPlayer.Type == PlayerType.AI != isPlayerAI )
                    continue; //just looking for others of the same type, really

                // Another player's remains are scanned only when this player auto-assists allies
                // and that player lets ally rebuilders touch its remains.
                if ( otherPlayer.Number != this.UnitData.PlayerNumber )
                {
                    //for a friendly player's units
                    if ( !doFriendlyEnginesComputationsHere || !otherPlayer.GalaxySettings.AllowAllyRebuildersToRebuildMyRemains )
                        continue;
                }

                list = CurrentPlanet.PlayerUnits[ otherPlayer.Number ].MyRemains; 
                {
                    int allowableResearchDualUseDistance = 0;
                    if ( !isPlayerAI &&
                        !this.IsFreeRoaming && this.UnitData.Immutable.SecondaryEngineeringRange > 0 && !Game.Instance.IsExportingUnitRelativeChart )
                    {
                        allowableResearchDualUseDistance = this.UnitData.Immutable.SecondaryEngineeringRange;
                    }

                    // Remains must be a few seconds old, and for AI about two minutes old (3 + 117
                    // seconds). For example, at second 500 an AI needs ExistedSinceGameSecond
                    // below 380.
                    int mustExistBeforeConsideredForBuilding = Game.Instance.GameSecond - 3;
                    if ( isPlayerAI )
                        mustExistBeforeConsideredForBuilding = mustExistBeforeConsideredForBuilding - 117; //make sure to wait long enough to get out of the way before rebuilding

                    numLooked = 1;
                    for ( int i = 0; i < list.Count; i++ )
                    {
                        fgo = list[i];

                        //check to see if its time to even run these checks on this unit
                        if ( fgo.CurrentPlanet != this.CurrentPlanet || fgo.ToBeRemoved )
                            continue;

                        if ( fgo.ExistedSinceGameSecond >= mustExistBeforeConsideredForBuilding )
                            continue;

                        if ( fgo.UnitData.Immutable.CannotBeRebuiltWithoutCommandStation &&
                            ( fgo.CurrentPlanet == null || fgo.CurrentPlanet.OrbitalCommandStation == null ||
                              !Player.AreSameTeam( fgo.CurrentPlanet.OrbitalCommandStation.UnitData.PlayerNumber,
                                            fgo.UnitData.PlayerNumber ) ) )
                            continue;

                        if ( preventRepairs )
                        {
                            if ( !fgo.UnitData.Immutable.ShouldBeRebuiltEvenInABrownout )
                                continue;
                        }

                        if ( isFRDRangeLimited )
                        {
                            //if the check done previously at the coarse level is not satisfied,
                            //we're done here
                            if ( !Mat.BasicRangeCheck( this.LocationCenter, fgo.LocationCenter, 80000 ) )
                                continue;
                        }

                        //skip remains whose rebuild is stalled after a human command station died
                        if ( fgo.UnitData.Immutable.RebuildsInto != ForegroundObjectType.None && DatabaseContent.ImmutableUnitTypes[(int)fgo.UnitData.Immutable.RebuildsInto].OnDeathPreventsConstructionProgressOnHumanCommandStationForThisManySeconds > 0 &&
                                fgo.CurrentPlanet != null && fgo.CurrentPlanet.HumanCommandStationDeathRebuildStalledUntil > Game.Instance.GameSecond )
                        {
                            continue;
                        }

                        fgo.WorkingDistance = Mat.ApproxDistanceBetweenPointsFast( this.LocationCenter, fgo.LocationCenter, allowableResearchDualUseDistance );
                        if ( allowableResearchDualUseDistance > 0 && allowableResearchDualUseDistance < fgo.WorkingDistance )
                            continue;

                        if ( fgo.UnitData.Immutable.RebuildsInto != ForegroundObjectType.None && DatabaseContent.ImmutableUnitTypes[(int)fgo.UnitData.Immutable.RebuildsInto].ShipType == ShipType.Command_Station )
                        {
                            //well, we found a command station build, so that is the high priority thing, go with it
                            rebuildTarget = fgo;
                            // This break ends only the current player's loop, so a later player's
                            // remains can still replace this choice, since rebuildTarget is
                            // overwritten afterwards.
                            break;
                        } //if it is rebuilding into a command station

                        // This counts other rebuilders already on the remains, leaving out this
                        // unit and non-rebuilders.
                        numAlreadyAssignedToCurrentTarget = 0;
                        if ( fgo.AssistingObjects != null )
                        {
                            for ( int j2 = 0; j2 < fgo.AssistingObjects.Count; j2++ )
                            {
                                workingWithCurrentRebuildTarget = fgo.AssistingObjects[j2];
                                if ( workingWithCurrentRebuildTarget.FGObjectNumber == FGObjectNumber )
                                    continue;
                                if ( !workingWithCurrentRebuildTarget.UnitData.Immutable.RebuildsShips )
                                    continue;
                                numAlreadyAssignedToCurrentTarget++;
                            }
                        }
                        if ( rebuildTarget != null )
                        {
                            // Order of preference: fewer rebuilders already assigned, then not
                            // giving up a non-collector for an energy collector, then staying
                            // within the dual-use distance, then nearer.
                            if ( numAlreadyAssignedToCurrentTarget > numAlreadyAssigned )
                                continue;
                            if ( rebuildTarget.UnitData.Immutable.RebuildsInto == ForegroundObjectType.EnergyCollector &&
                                fgo.UnitData.Immutable.RebuildsInto != ForegroundObjectType.EnergyCollector )
                                continue; //don't let cheap energy collectors pull engineers away from bigger structures
                            if ( allowableResearchDualUseDistance > 0 && rebuildTarget.WorkingDistance <= allowableResearchDualUseDistance &&
                                fgo.WorkingDistance > allowableResearchDualUseDistance )
                                continue;
                            if ( rebuildTarget.WorkingDistance <= fgo.WorkingDistance )
                                continue;
                        }
                        rebuildTarget = fgo;
                        numAlreadyAssigned = numAlreadyAssignedToCurrentTarget;
                    } //for i (up to number of units)
                }
            }

            // Always called, so when nothing qualifies the target becomes null.
            this.SetObjectToAssist( rebuildTarget, string.Empty, false );
        } //if ObjectToAssist is null

        return numLooked;
    } //TryFindRebuildTarget()

    /// <summary>
    /// Fills MultiRepairObjects with damaged allied units in engineering range; when
    /// SimultaneousRepairCap is nonzero it keeps only the best cap-many.
    /// </summary>
    private int TryFindMultiRepairTargets( bool isFRDRangeLimited )
    {
        int numLooked = 0;
        // Also stops while the ability is recharging; the list is cleared so no repair continues
        // through the cooldown.
        if ( this.PlayerHasNegativeEnergy ||
            this.AbilityRechargeSeconds > 0 )
        {
            if ( this.MultiRepairObjects != null )
                this.MultiRepairObjects.Clear();
            
            return numLooked;
        }

        if ( this.MultiRepairObjects == null )
            this.MultiRepairObjects = new List<ForegroundObject>();

        List<ForegroundObject> list = this.CurrentRollup.AlliedUnits;
        if ( list.Count > 0 )
        {
            this.MultiRepairObjects.Clear();

            int engineeringRange = this.UnitData.Immutable.EngineeringRange;
            numLooked = 1;

            bool playerNisRelevant = this.ActionStatus == ActionStatus.Normal && this.UnitData.Player.GalaxySettings.EngineersDoNotAutoAssistAllies;
            bool isPlayerAI = this.UnitData.Player.Type == PlayerType.AI;
            ForegroundObject repairable;

            for (int i = 0; i < list.Count; i++ )
            {
                repairable = list[i];
                if ( repairable.Health <= 0 || repairable.ToBeRemoved )
                    continue;

                if ( !repairable.UnitData.CanBeRepaired )
                    continue;

                if ( repairable.IsSelfBuilding )
                    continue;

                if ( repairable.Health >= repairable.UnitData.MaxHealth && repairable.EngineDamage == 0 )
                    continue;

                //skip anything damaged too recently
                if ( repairable.LastDamagedGameSecond + (repairable.UnitData.Player.Type != PlayerType.AI ? 6 : 30 ) >= Game.Instance.GameSecond )
                    continue;

                if ( repairable.UnitData.Immutable.ShipType == ShipType.Remains )
                    continue; //we already made a pass over the remains, that's all we need to do

                if ( playerNisRelevant )
                {
                    if ( repairable.UnitData.PlayerNumber != this.UnitData.PlayerNumber )
                        continue;
                }

                if ( isPlayerAI )
                {
                    if ( !repairable.UnitData.Immutable.AIAutomaticallyAssistsConstruction )
                        continue;
                }

                // Here the engineering range is the only full distance gate; the 80000 coarse
                // check that follows can only narrow it further.
                if ( Mat.ApproxDistanceBetweenPointsFast( this.LocationCenter, repairable.LocationCenter, engineeringRange ) > engineeringRange )
                    continue;

                if ( isFRDRangeLimited )
                {
                    //if the check done previously at the coarse level is not satisfied,
                    //we're done here
                    if ( !Mat.BasicRangeCheck( this.LocationCenter, repairable.LocationCenter, 80000 ) )
                        continue;
                }

                //free repairers skip golems
                if ( this.UnitData.Immutable.RepairsAndAssistsForFree )
                {
                    switch ( repairable.UnitData.Immutable.ShipType )
                    {
                        case ShipType.Golem:
                        case ShipType.BrokenGolem:
                            continue;
                    }
                }

                //if it is rebuilding or turning into, BecomesAtFullHealth, because it will deconstruct at full health
                //Do not repair
                if ( repairable.UnitData.Immutable.BecomesAtFullHealth != ForegroundObjectType.None )
                    continue;

                this.MultiRepairObjects.Add( repairable );
                if ( this.UnitData.Immutable.SimultaneousRepairCap != 0 )
                {
                    // Health percent is filled in only when a cap applies, since only the sort
                    // below reads it.
                    repairable.WorkingRange = 0; //pass up getting the working distance, to save time; if it gets used at all, it'll get set then
                    repairable.WorkingHealthPercent = //inline the computation, so we never have to call into get_Health
                            (FInt)repairable.Health / (FInt)repairable.UnitData.MaxHealth;
                }
            } //for i (up to number of units)

            if ( this.UnitData.Immutable.SimultaneousRepairCap != 0 && this.MultiRepairObjects.Count > this.UnitData.Immutable.SimultaneousRepairCap )
            {
                // An engine health under 0.750 counts as substantial engine damage in the ranking.
                FInt engineDamageThreshold = FInt.FromParts(0, 750);

                this.MultiRepairObjects.Sort( delegate( ForegroundObject Left, ForegroundObject Right )
                {
                    // Right is passed as the incumbent, so a true result puts Left first; equal
                    // objects return 0 to keep the comparison consistent for a unit compared with
                    // itself.
                    if ( Left.FGObjectNumber == Right.FGObjectNumber )
                        return 0;
                    bool isBetter = GetIsObjPreferableToOtherObj( false, false, Right, Right.UnitData.MetalCost, Right.EngineHealthRemaining < engineDamageThreshold, Right.WorkingHealthPercent < Mat.One,
                                                                Left, Left.UnitData.MetalCost, Left.EngineHealthRemaining < engineDamageThreshold, Left.WorkingHealthPercent < Mat.One );
                    if ( isBetter )
                        return -1;
                    else
                        return 1;
                } );

                // Example: with a cap of 3 and 5 candidates, RemoveRange(3, 2) keeps the top
                // three.
                this.MultiRepairObjects.RemoveRange( this.UnitData.Immutable.SimultaneousRepairCap, this.MultiRepairObjects.Count - this.UnitData.Immutable.SimultaneousRepairCap );
            }
        }
        else
        {
            this.MultiRepairObjects.Clear();
        }

        return numLooked;
    } //TryFindMultiRepairTargets()

    /// <summary>
    /// Keeps or drops the current assist target, then searches allied units for a better one; this
    /// runs only while no one is assisting this unit.
    /// </summary>
    private int TryFindAssistTarget( bool isFRDRangeLimited )
    {
        int numLooked = 0;

        //maybe deassign first
        bool doNotAutoAssistQueues = UnitData.Player.GalaxySettings.EngineersDoNotAutoAssistQueues;
        bool preferAssistNonMilitary = UnitData.Player.GalaxySettings.EngineersPreferNonMilitary;
        bool dontAutoAssistIfImmobile = UnitData.Player.GalaxySettings.EngineersDoNotAutoAssistLowPowerShips;

        if ( this.ObjectToAssist != null )
        {
            // Drop the target when it dies or leaves, when it is itself helping a damaged unit and
            // has nothing to build, when it self-builds with its queue off, or, for automatic
            // picks, when it was hit within 6 seconds (human) or 30 (AI).
            if ( this.ObjectToAssist.Health <= 0 || this.ObjectToAssist.CurrentPlanet != CurrentPlanet ||
                ( ObjectToAssist.ObjectToAssist != null && ObjectToAssist.ObjectToAssist.Health < ObjectToAssist.ObjectToAssist.UnitData.MaxHealth &&
                    !this.ObjectToAssist.HasAssistableBuildQueue && !this.ObjectToAssist.IsSelfBuilding )
                || ( this.ObjectToAssist.IsSelfBuilding && !this.ObjectToAssist.IsBuyQueueEnabled )
                || ( !this.ObjectToAssistSetByPlayer
                    && this.ObjectToAssist.LastDamagedGameSecond + (this.ObjectToAssist.UnitData.Player.Type != PlayerType.AI ? 6 : 30 ) >= Game.Instance.GameSecond ) )
            {
                this.SetObjectToAssist( null, "fsta", false );
                if ( this.UnitData.Player.Type == PlayerType.AI )
                    this.ClearDestination( true );
            }
        }

        bool preferredObject = false;
        // A fully repaired target is kept only while its build queue needs help; player-set
        // targets keep their queue with no checks.
        if ( this.ObjectToAssist != null && this.ObjectToAssist.Health >= this.ObjectToAssist.UnitData.MaxHealth && this.ObjectToAssist.EngineDamage <= 0 )
        {
            if ( this.ObjectToAssist.UnitData.Immutable.ShipType != ShipType.Remains || Player.AreSameTeam( this.ObjectToAssist.UnitData.PlayerNumber, this.UnitData.PlayerNumber ) )
            {
                if ( this.ObjectToAssist.UnitData.Immutable.BuyCategories.Length > 0 && this.ObjectToAssist.UnitData.Immutable.HasBuildQueue ) //remains no longer have production lists, expensive or otherwise
                {
                    //it is now this unit's job to help with the expensive build queue
                    if ( !ObjectToAssistSetByPlayer )
                    {
                        if ( !ObjectToAssist.HasAssistableBuildQueue || ObjectToAssist.GetEffectiveShouldSuspendSpendingDueToLowReserves() )
                        {
                            //then we're done with the buildQueue
                            this.SetObjectToAssist( null, "pus1", false );
                            if ( this.UnitData.Player.Type == PlayerType.AI )
                                this.ClearDestination( true );
                        }
                        else
                        {
                            // preferredObject makes the search below run even while assigned, but
                            // a switch happens only when the candidate is damaged.
                            preferredObject = true; //very important to keep helping build queues
                        }
                    }
                }
                else
                {
                    //then we're done
                    this.SetObjectToAssist( null, "pus2", false );
                    if ( this.UnitData.Player.Type == PlayerType.AI )
                        this.ClearDestination( true );
                }
            }
        }

        //then maybe find something else if that left us deassigned
        if ( this.ObjectToAssist == null || preferredObject )
        {
            if ( this.AssistingObjects == null || this.AssistingObjects.Count == 0 )
            {
                List<ForegroundObject> list = this.CurrentRollup.AlliedUnits;

                bool isPlayerAI = this.UnitData.Player.Type == PlayerType.AI;

                int allowableAssistDualUseResearchDistance = 0;
                // Immobile units are always held to their engineering range, and AI units are held
                // to it too when they are immobile.
                if ( this.UnitData.MoveSpeed <= 0 || ( !isPlayerAI &&
                    !this.IsFreeRoaming && this.UnitData.Immutable.EngineeringRange > 0 && !Game.Instance.IsExportingUnitRelativeChart ) )
                {
                    allowableAssistDualUseResearchDistance = this.UnitData.Immutable.EngineeringRange;
                }

                numLooked = 1;

                if ( isFRDRangeLimited )
                {
                    // Under the coarse limit, unlimited (0) or anything larger becomes 80000.
                    if ( allowableAssistDualUseResearchDistance == 0 || allowableAssistDualUseResearchDistance > 80000 )
                        allowableAssistDualUseResearchDistance = 80000;
                }


                bool playerNIsRelevant = this.ActionStatus == ActionStatus.Normal && this.UnitData.Player.GalaxySettings.EngineersDoNotAutoAssistAllies;
                bool usesTeleporting = this.UnitData.Immutable.UsesTeleportation && Game.Instance.Options.HasTeleporting && this.CurrentRollup.EnemyTeleportPreventers.Count==0;

                //this replaced client prefs cacheing, so that you could set one up per planet to avoid evil shenanigans
                int preventAssistsOnSelfBuildingThisLarge = this.UnitData.Player.GalaxySettings.EngineersDoNotAutoAssistSelfBuildingProjectsThisLarge;
                int currentPlanetNumber = CurrentRollup.Planet.PlanetNumber;
                // The per-planet entry is created on first use; a nonzero per-planet threshold
                // overrides the galaxy-wide one.
                if ( !UnitData.Player.PerPlanetSettings.ContainsKey( currentPlanetNumber ) )
                    UnitData.Player.PerPlanetSettings[ currentPlanetNumber ] = new PlayerPlanetSettings();

                PlayerPlanetSettings currentPlanetSettings = UnitData.Player.PerPlanetSettings[ currentPlanetNumber ];
                if ( currentPlanetSettings.EngineersDoNotAutoAssistSelfBuildingProjectsThisLarge != 0 )
                    preventAssistsOnSelfBuildingThisLarge = currentPlanetSettings.EngineersDoNotAutoAssistSelfBuildingProjectsThisLarge;

                FInt engineDamageThreshold = FInt.FromParts( 0, 750 );

                numLooked += list.Count;
                ForegroundObject assistTarget = null;
                ForegroundObject focusUnit;
                int repairCost = 0, focusUnitCost;
                bool hasEngineDamage = false, focusUnitHasEngineDamage, focusUnitIsIrreplaceable = false, assistTargetIsIrreplaceable = false;

                for ( int l = 0; l < list.Count; l++ )
                {
                    focusUnit = list[l];
                    if ( focusUnit.Health <= 0 || focusUnit.ToBeRemoved ||
                            focusUnit == this ||
                            ( focusUnit.ObjectToAssist != null && focusUnit.ObjectToAssist.Health < focusUnit.ObjectToAssist.UnitData.MaxHealth &&
                            !focusUnit.IsSelfBuilding ) )
                        continue; //unit dead or assisting another damaged unit

                    if ( focusUnit.IsSelfBuilding )
                    {
                        if ( !focusUnit.IsBuyQueueEnabled )
                            continue; //disabled ones will never get assistance

                        //under certain conditions, a unit might have suspended autoassising
                        if ( focusUnit.UnitData.Immutable.ShouldNotBeAutoAssistedDuringSelfBuilding )
                            continue;

                        //after the command center dies, all units are suspended
                        if ( focusUnit.UnitData.Immutable.OnDeathPreventsConstructionProgressOnHumanCommandStationForThisManySeconds > 0 &&
                                focusUnit.CurrentPlanet != null && focusUnit.CurrentPlanet.HumanCommandStationDeathRebuildStalledUntil > Game.Instance.GameSecond )
                            continue;

                        if ( preventAssistsOnSelfBuildingThisLarge > 0 && focusUnit.UnitData.BuildMetalPerSecond >= preventAssistsOnSelfBuildingThisLarge )
                            continue; //area denial measure on crazy planets where this should be applied fairly liberally in the face of the ridiculous speed
                    } //self building

                    //max health building
                    if ( ( focusUnit.Health >= focusUnit.UnitData.MaxHealth && focusUnit.EngineDamage == 0 || //if fully functional  
                        !focusUnit.UnitData.CanBeRepaired || ( preventAssistsOnSelfBuildingThisLarge > 0 && focusUnit.UnitData.RepairMetalPerSecond >= preventAssistsOnSelfBuildingThisLarge ) ) && //OR we don't have a good repair hull for you
                        (!focusUnit.IsSelfBuilding && (!focusUnit.HasAssistableBuildQueue || doNotAutoAssistQueues)) )// OR it has a useless build queue we don't need to care about, carry on
                        continue;

                    if ( dontAutoAssistIfImmobile && !focusUnit.IsBuyQueueEnabled )
                    {
                        continue;
                    }

                    //skip anything damaged too recently
                    if ( focusUnit.LastDamagedGameSecond + (focusUnit.UnitData.Player.Type != PlayerType.AI ? 6 : 30 ) >= Game.Instance.GameSecond )
                        continue;

                    if ( focusUnit.UnitData.Immutable.ShipType == ShipType.Remains )
                        continue;

                    if ( playerNIsRelevant )
                    {
                        if ( focusUnit.UnitData.PlayerNumber != this.UnitData.PlayerNumber )
                            continue;
                    }

                    if ( isPlayerAI )
                    {
                        if ( !focusUnit.UnitData.Immutable.AIAutomaticallyAssistsConstruction )
                            continue;
                    }

                    if ( focusUnit.GetEffectiveShouldSuspendSpendingDueToLowReserves() )
                        continue;

                    //shouldn't normally come into play, only if there's a strange mod option or whatever
                    if ( allowableAssistDualUseResearchDistance > 0 && !Mat.BasicRangeCheck( this.LocationCenter,
                            focusUnit.LocationCenter, allowableAssistDualUseResearchDistance ) )
                        continue;

                    // Once a target with an enabled buy queue is held, candidates without one are
                    // skipped before any ranking.
                    if ( assistTarget != null && assistTarget.IsBuyQueueEnabled && !focusUnit.IsBuyQueueEnabled )
                        continue;

                    if ( assistTarget != null && preferAssistNonMilitary && !assistTarget.UnitData.Immutable.IsUnofficialMobileMilitary &&
                        focusUnit.UnitData.Immutable.IsUnofficialMobileMilitary )
                        continue;

                    focusUnit.WorkingDistance = Mat.ApproxDistanceBetweenPointsFast( this.LocationCenter, focusUnit.LocationCenter, allowableAssistDualUseResearchDistance );
                    if ( allowableAssistDualUseResearchDistance > 0 && allowableAssistDualUseResearchDistance < focusUnit.WorkingDistance )
                        continue;

                    // Units inside engineering range tie at 0; farther ones are shifted right by
                    // 12. For example, 10000 becomes 2, so close-enough distances rank alike.
                    if ( focusUnit.WorkingDistance < this.UnitData.Immutable.EngineeringRange )
                        focusUnit.WorkingDistance = 0;
                    else
                        focusUnit.WorkingDistance = focusUnit.WorkingDistance >> 12; //maintain as much granularity as is practical here

                    focusUnit.WorkingHealthPercent = //inline the computation, so we never have to call into get_Health
                              (FInt)focusUnit.Health / (FInt)focusUnit.UnitData.MaxHealth;

                    focusUnitIsIrreplaceable = focusUnit.WorkingHealthPercent < Mat.One && focusUnit.UnitData.Immutable.IrreplaceableRelativeValue > 0;
                    focusUnitCost = focusUnit.UnitData.MetalCost;
                    focusUnitHasEngineDamage = focusUnit.EngineHealthRemaining < engineDamageThreshold;
                    bool isBetter = false;
                    if ( assistTarget == null )
                        isBetter = true;
                    else
                        isBetter = GetIsObjPreferableToOtherObj( preferAssistNonMilitary, usesTeleporting, assistTarget, repairCost, hasEngineDamage, assistTargetIsIrreplaceable, 
                                                                 focusUnit, focusUnitCost, focusUnitHasEngineDamage, focusUnitIsIrreplaceable );
                    if ( isBetter )
                    {
                        assistTarget = focusUnit;
                        hasEngineDamage = focusUnitHasEngineDamage;
                        assistTargetIsIrreplaceable = focusUnitIsIrreplaceable;
                        repairCost = focusUnitCost;
                    }
                } //for i (up to number of units)

                if ( assistTarget != null && assistTarget.AssistingObjects == null )
                    assistTarget.AssistingObjects = new List<ForegroundObject>();

                if ( this.ObjectToAssist != null && this.ObjectToAssist.AssistingObjects == null )
                    this.ObjectToAssist.AssistingObjects = new List<ForegroundObject>();

                //go towards the new assist target
                //if it's a better target or if we didn't save a target from prior passes (the default)
                if ( assistTarget != null )
                {
                    if ( this.ObjectToAssist == null || !this.ObjectToAssistSetByPlayer )
                    {
                        if ( assistTarget != this.ObjectToAssist )
                        {
                            // Switch when unassigned, when the current target has more than 6 more
                            // helpers than the candidate, or when a preferred queue target loses
                            // out to a damaged unit.
                            if ( this.ObjectToAssist == null || this.ObjectToAssist.AssistingObjects.Count > assistTarget.AssistingObjects.Count + 6 ||
                                (preferredObject && (assistTarget.Health < assistTarget.UnitData.MaxHealth || assistTarget.EngineDamage > 0 ) ) ) //go towards the new assist target
                            {
                                this.SetObjectToAssist( assistTarget, "ft", false );
                            }
                        }
                    }
                }
            }
        }

        return numLooked;
    } //TryFindAssistTarget()

    /// <summary>
    /// Returns true when Obj should replace OtherObj. Tiebreaks run in order: non-military, fewer
    /// helpers, distance unless teleporting, irreplaceable damage, enabled queue, health, engine
    /// damage, metal.
    /// </summary>
    private static bool GetIsObjPreferableToOtherObj( bool PreferAssistNonMilitary, bool RepairerIsTeleporting,
            ForegroundObject OtherObj, int OtherObjMetal, bool OtherObjHasTakenSubstantialEngineDamage, bool OtherObjIsDamagedAndIrreplaceable, 
            ForegroundObject Obj, int ObjMetal, bool ObjHasTakenSubstantialEngineDamage, bool ObjIsDamagedAndIrreplaceable )
    {
        //prefer non-military units first, if so configured
        if ( PreferAssistNonMilitary && OtherObj.UnitData.Immutable.IsUnofficialMobileMilitary != Obj.UnitData.Immutable.IsUnofficialMobileMilitary )
            return OtherObj.UnitData.Immutable.IsUnofficialMobileMilitary; //if it is not alike, return the one that is not mobile military

        int objSwarmCount = Obj.AssistingObjects == null ? 0 : Obj.AssistingObjects.Count;
        int assistTargetSwarmCount = OtherObj.AssistingObjects == null ? 0 : OtherObj.AssistingObjects.Count;

        if ( objSwarmCount != assistTargetSwarmCount )
            return objSwarmCount < assistTargetSwarmCount; //we want to go to the one with the lowest swarm count

        //general case distance check
        if ( !RepairerIsTeleporting && Obj.WorkingDistance != OtherObj.WorkingDistance )
            return Obj.WorkingDistance < OtherObj.WorkingDistance; //we want to go to the closest respective object in percentage terms

        //damaged but irreplaceable structures are heavily preferred over a generic build queue

        if ( ObjIsDamagedAndIrreplaceable != OtherObjIsDamagedAndIrreplaceable )
            return ObjIsDamagedAndIrreplaceable; // and go there if at all possible (which it will basically always be anyway)


        //enabled buy queues next
        if ( Obj.IsBuyQueueEnabled != OtherObj.IsBuyQueueEnabled )
            return Obj.IsBuyQueueEnabled; //general purpose repair structures have no building queue, so if we can go to a buying thing, we probably should


        // Health wins only if it is under half of the other's. For example, 0.3 beats 0.7, but 0.4
        // does not beat 0.6.
        if ( Obj.WorkingHealthPercent.RawValue < OtherObj.WorkingHealthPercent.RawValue >> 1 )
            return true; //I don't know if the '>> 1' is necessarily a great idea or not, but it does fix a lot of weird behavior so I'm keeping it
        if ( OtherObj.WorkingHealthPercent.RawValue < Obj.WorkingHealthPercent.RawValue >> 1 )
            return false;

        //engine damage safe
        if ( ObjHasTakenSubstantialEngineDamage != OtherObjHasTakenSubstantialEngineDamage )
            return ObjHasTakenSubstantialEngineDamage;

        // Metal wins only when it is more than double; full ties keep OtherObj.
        if ( ObjMetal > OtherObjMetal << 1 )
            return true;
        if ( OtherObjMetal > ObjMetal << 1 )
            return false;


        return false;
    }

    /// <summary>
    /// Sets a wormhole path to the nearest friendly planet unless the first command is already a
    /// wormhole; true means a path was set.
    /// </summary>
    private bool CheckForAIEngineerRetreat()
    {
        if ( (this.CurrentCommands == null || this.CurrentCommands.Count == 0 || this.CurrentCommands[ 0 ].Type != UnitCommandType.Wormhole ) )
        {
            List<Planet> path = Game.Instance.GetPathToNearestFriendlyPlanetSimOnly( this, false );
            if ( path.Count != 0 )
            {
                Game.Instance.SetWormholePathForShip( this, path );
                return true;
            }
        }

        return false;
    }


    /// <summary>
    /// Releases invalid tractor targets, then grabs new enemy mobiles up to NumberTractorBeams; the
    /// return includes the held and scanned counts.
    /// </summary>
    public int TryTractorBeams()
    {
        int numLooked = 1;
        if ( this.PlayerHasNegativeEnergy ||
             ( this.CurrentPlanet != null && this.CurrentPlanet.FgAITractorJammers.Count > 0 && !this.GetIsOnPlayersTeam( 8 ) ) )
        {
            if ( this.TractorBeamObjects != null )
            {
                // Removing always index 0 drains the list safely, because RemoveTractorBeamObject
                // shrinks it.
                while ( this.TractorBeamObjects.Count > 0 )
                    this.RemoveTractorBeamObject( this.TractorBeamObjects[ 0 ] );
            }
            return numLooked;
        }

        if ( this.CloakingLevel != CloakingLevel.Full ) //no need to check this stuff if the tractor beams aren't going to be able to work anyway
        {
            if ( this.TractorBeamObjects == null )
                this.TractorBeamObjects = new List<ForegroundObject>();

            numLooked += this.TractorBeamObjects.Count;
            for ( int i = 0; i < this.TractorBeamObjects.Count; i++ )
            {
                ForegroundObject fgo = TractorBeamObjects[ i ];
                if ( fgo.Health <= 0 || fgo.CloakingLevel == CloakingLevel.Full || fgo.ToBeRemoved ||
                        fgo.FadeInAmount < 255 || fgo.EffectiveMoveSpeed <= 0 || fgo.ProtectingForceField != null )
                {
                    this.RemoveTractorBeamObject( fgo );
                    this.IsAIRefreshNeededNonSim = true;
                    // Decrementing i offsets the removal, so the next element is not skipped.
                    i--;
                    continue;
                } 
                else if ( fgo.CurrentPlanet != this.CurrentPlanet )
                {
                    // Held targets are dragged along to the holder's planet.
                    fgo.SetCurrentPlanet( this.CurrentPlanet, true, true );
                }
            }

            List<ForegroundObject> list = this.CurrentRollup.EnemyMobile;
            if ( this.TractorBeamObjects.Count < this.UnitData.Immutable.NumberTractorBeams && list.Count > 0 )
            {
                int range = this.UnitData.Immutable.TractorBeamRange;


                int i = 0;
                ForegroundObject fgo;
                Planet planet = this.CurrentPlanet;
                for ( ; i < list.Count; i++ )
                {
                    fgo = list[ i ];
                    if ( fgo.Health <= 0 || fgo.ToBeRemoved || fgo.CloakingLevel == CloakingLevel.Full ||
                            fgo.UnitData.Immutable.IsImmuneToTractorBeams || fgo.FadeInAmount < 255 || fgo.ProtectingForceField != null || fgo.ToBeRegeneratedOnAnotherPlanet || fgo.CurrentPlanet != planet )
                        continue;

                    if ( fgo.HeldByTractorBeam != null )
                        continue;

                    // Skip targets with no base speed, and targets slowed to a stop unless both
                    // units can move.
                    if ( fgo.UnitData.MoveSpeed <= 0 ||
                         ( fgo.EffectiveMoveSpeed <= 0 && ( fgo.UnitData.MoveSpeed <= 0 || this.UnitData.MoveSpeed <= 0 ) ) ) //skip targets that cannot move
                        continue;

                    if ( range < Mat.ApproxDistanceBetweenPointsFast( this.LocationCenter, fgo.LocationCenter, range ) )
                        continue;

                    this.AddTractorBeamObject( fgo );
                    if ( this.TractorBeamObjects.Count >= this.UnitData.Immutable.NumberTractorBeams )
                        break; //break if we're already at our max
                } //for each enemy unit

                // i counts the scanned entries; on a break the last one grabbed is not counted.
                numLooked += i;


                //if we captured anything, and we're mostly just holding it in place so someone else can eat it, and we have RALLY mode set up for us to do that...
                if ( this.TractorBeamObjects.Count >= this.UnitData.Immutable.NumberTractorBeams && this.UnitData.Player != null &&
                        this.UnitData.Player.Type != PlayerType.AI && this.CurrentPlanet != null && this.CurrentRollup != null &&
                        this.CurrentMyRollup != null && this.UnitData.Player.GalaxySettings != null && this.UnitData.Player.GalaxySettings.MobileTractorsRally )
                {
                    
                    if ( !UnitData.Player.PerPlanetSettings.ContainsKey( CurrentPlanet.PlanetNumber ) )
                        UnitData.Player.PerPlanetSettings.Add( CurrentPlanet.PlanetNumber, new PlayerPlanetSettings() );

                    PlayerPlanetSettings pps = UnitData.Player.PerPlanetSettings[ CurrentPlanet.PlanetNumber ];
                    this.CheckForRally( this.IsFreeRoaming, this.IsAttackMoving, pps, true );
                }
            }
        }

        return numLooked;
    } //TryTractorBeams()
}
