using System;
using System.Collections.Generic;

/// <summary>
/// Groups friendly units of one type on one planet so one leader computes target lists and
/// followers copy them, each follower getting a rotated copy. All working state is static, so calls
/// must not overlap.
/// </summary>
public static class AggregateTargetting {

    public const int GAME_SECONDS_BETWEEN_AGGREGATE_TARGET_CHECKS = 4; //It avoids overhead to check every single frame, and the targetting isn't really that granular anyway.  4 seconds should be pretty good

    /// <summary>
    /// Player numbers index the outer table directly, so a player number of MAX_PLAYER_COUNT or
    /// more throws IndexOutOfRangeException.
    /// </summary>
    const int MAX_PLAYER_COUNT = 10;
    /// <summary>
    /// Planet numbers index the second level directly, so a planet number of MAX_PLANET_COUNT or
    /// more throws.
    /// </summary>
    const int MAX_PLANET_COUNT = 200; //I am pretty sure there's no places where we exceed 150 planets, and this gives a little leeway there

    const int STARTING_LIST_SIZE = 25;

    /// <summary>
    /// Caps how many entries a follower copies from each leader list. With 150 targets and roll 10,
    /// the follower gets entries 10..109 and never wraps to the front.
    /// </summary>
    const int MAX_ITEMS_TO_COPY = 100; //this is kind of the max number of enemies you should have on any planet, short of like 10 mouseclick flags

    //Imagine that you have a giant ball of friendly slugs, or maybe a giant ball of super-cheap DOTs, or whatever sort
    //of crazy spam you can think of.  It will often be the case that every one of those units wants to, on any given tick, attack
    //a different foe.  That's wasteful to calculate-- so instead, we group them up into one aggregate, and calculate just for it
    //and then distribute the results.

    private static int TargettingLeaderListIndex = 0;
    private static bool FoundTargettingLeader = false;
    private static bool HadTargettingLeader = false;

    private static int ListCopyingIndex = 0;
    private static int NumberOfCopiesMadeForList = 0;

    public static bool UseAbsolutelyNoAutoTargetting = false;

    public static bool UseAggregateTargetting = true;


    //Structure is: index into targettingLeaderListsByPlayerPlanetAndType with player number, then index into this with planet number, and then planet object, and THEN index by object type, which will take you to a fast object dump
    private static readonly FastForegroundObjectDump[][][] targettingLeaderListsByPlayerPlanetAndType = new FastForegroundObjectDump[MAX_PLAYER_COUNT][][];

    //This function should return true if this ForegroundObject can use the targetting lists from another object, and it should do the switch-over.
    //Otherwise, it returns false.
    public static bool SetAggregateTargeting( ForegroundObject fgObject, bool eligibleForNormalTargetSearch ) {
        // A unit that others copy from never looks for a leader of its own, so copying never
        // chains through more than one leader.
        if ( fgObject.AggregateTargettingDataSubscriberCount > 0 )
        {   //if it has as many subscribers as it declares that it should, we must ignore it, because others are attempting to use IT

            //however, if we have any DataSubscribers, then we need to reset their rolls, because it means that our data is changing
            if ( fgObject.UnitData.Immutable.AggregateTargettingRollsCopiedLists ) {
                fgObject.AggregateTargettingRollAmount_All = 0;
                fgObject.AggregateTargettingRollAmount_InRange = 0;
            }

            return false;
        }

        // Previous-leader state is kept in statics, so it is reset on every call.
        AggregateTargetting.HadTargettingLeader = fgObject.AggregateTargettingDataSource != null;
        AggregateTargetting.FoundTargettingLeader = false;

        ForegroundObject potentialTargettingLeader = null;

        if ( AggregateTargetting.HadTargettingLeader ) {
            // Any of these breaks the link: the leader is being removed, it is on another planet,
            // buying is disabled, the two differ in moving free-roaming status, or the leader is
            // out of inclusion radius when range matters. The subscriber count must be decremented
            // here, or the old leader stays counted as busy and stops looking for a leader.
            if ( fgObject.AggregateTargettingDataSource.ToBeRemoved ||
                fgObject.AggregateTargettingDataSource.CurrentPlanet != fgObject.CurrentPlanet ||
                !fgObject.IsBuyQueueEnabled || //not quite the same as focus fire but eh
                ( fgObject.IsFreeRoaming && fgObject.EffectiveMoveSpeed > 0 ) != ( fgObject.AggregateTargettingDataSource.IsFreeRoaming && fgObject.AggregateTargettingDataSource.EffectiveMoveSpeed > 0 ) ||
                ( !fgObject.UnitData.Immutable.AggregateTargettingIncludesAllOnPlanet && Mat.VeryBasicWrongRange( fgObject.LocationCenter, fgObject.AggregateTargettingDataSource.LocationCenter ) > fgObject.UnitData.Immutable.AggregateTargettingInclusionRadius ) )
            { //If that is no longer true, then unsubscribe, and we are not looking to be "found"
                fgObject.AggregateTargettingDataSource.AggregateTargettingDataSubscriberCount--;
                fgObject.AggregateTargettingDataSource = null;
            } else { //Sweet, we're currently covered
                AggregateTargetting.FoundTargettingLeader = true;
                potentialTargettingLeader = fgObject.AggregateTargettingDataSource;
            }
        }

        ///############# SO whether or not we still have our old leader, you then need to check if it is even worth it to attempt to find a new one!

        //If we didn't have one or if it was no good, then look through to see if someone else has been designated as the owner
        //of this job--
        if ( !AggregateTargetting.FoundTargettingLeader ) {

            //###Go check our dictionary of targetting lists to see if there is anything to see
            FastForegroundObjectDump[][] pairedPointer = targettingLeaderListsByPlayerPlanetAndType[fgObject.UnitData.PlayerNumber];
            // Per-player and per-planet tables are created lazily on first use. They are cleared
            // only by PerformCleanupForClearEntireGame.
            if ( pairedPointer == null ) {
                pairedPointer = targettingLeaderListsByPlayerPlanetAndType[fgObject.UnitData.PlayerNumber] = new FastForegroundObjectDump[MAX_PLANET_COUNT][];
            }
            FastForegroundObjectDump[] valuesPointer = pairedPointer[fgObject.CurrentPlanet.PlanetNumber];
            if ( valuesPointer == null ) {
                // The fixed size 2291 must exceed every unit type value cast to int, or the type
                // lookup below throws.
                valuesPointer = pairedPointer[fgObject.CurrentPlanet.PlanetNumber] = new FastForegroundObjectDump[2291];
            }

            //see, it did enter into the dictionary the first time it was checked, but it will NEVER remove itself unless ANOTHER thing
            //performs the check that makes things get removed

            FastForegroundObjectDump list = valuesPointer[((int)fgObject.UnitData.Immutable.Type) ];
            if ( list == null ) {
                list = valuesPointer[((int)fgObject.UnitData.Immutable.Type) ] = new FastForegroundObjectDump(STARTING_LIST_SIZE);
            }

            // The removals below shift the list down, so the index steps back once to avoid
            // skipping the next entry.
            for ( AggregateTargetting.TargettingLeaderListIndex = 0; AggregateTargetting.TargettingLeaderListIndex < list.NumberOfValidElements; AggregateTargetting.TargettingLeaderListIndex++ ) {
                potentialTargettingLeader = (ForegroundObject)list.InternalArray[AggregateTargetting.TargettingLeaderListIndex];

                // Stale candidates are only pruned when another unit scans this list. A unit that
                // never scans again can stay listed.
                if ( potentialTargettingLeader.ToBeRemoved ||
                    fgObject.CurrentPlanet != potentialTargettingLeader.CurrentPlanet ||
                    !potentialTargettingLeader.IsBuyQueueEnabled ) {
                    list.RemoveAt( AggregateTargetting.TargettingLeaderListIndex );
                    AggregateTargetting.TargettingLeaderListIndex--;

                    // Clears the back-reference so this unit can be added again later.
                    potentialTargettingLeader.IsPotentialLeaderInThisAggregateTargettingList = null;

                    continue;
                }
                // A unit that is in its own list is never its own leader.
                if ( potentialTargettingLeader == fgObject ) {
                    continue;
                }

                // A follower must match the leader in moving free-roaming status and ActionStatus,
                // and be within range unless the type includes everything on the planet.
                if ( fgObject.IsBuyQueueEnabled ) {
                    if ( ( fgObject.IsFreeRoaming && fgObject.EffectiveMoveSpeed > 0 ) == ( potentialTargettingLeader.IsFreeRoaming && potentialTargettingLeader.EffectiveMoveSpeed > 0 ) &&
                        //not sure if this would matter for targetting alone, but hey could it maybe?  used to be ignited, should be fine, but could be fine and affecting their targetting due to preexisting in-range target lists
                        fgObject.ActionStatus == potentialTargettingLeader.ActionStatus ) {
                        // The rejoin test uses strict < radius, but the keep test above drops only
                        // on > radius. A follower at exactly the radius keeps its old leader but
                        // can't join a new one.
                        if ( fgObject.UnitData.Immutable.AggregateTargettingIncludesAllOnPlanet || Mat.VeryBasicWrongRange( fgObject.LocationCenter, potentialTargettingLeader.LocationCenter ) < fgObject.UnitData.Immutable.AggregateTargettingInclusionRadius ) {
                            //This is something we can use as a targetting leader
                            AggregateTargetting.FoundTargettingLeader = true;
                            //but do not "add the object to the in-range list" because it is already there
                            break;
                        }
                    }
                }

            }
            if ( !AggregateTargetting.FoundTargettingLeader ) {
                // The back-reference keeps a unit from being added to the same list twice.
                if ( eligibleForNormalTargetSearch && fgObject.IsPotentialLeaderInThisAggregateTargettingList != list ) {
                    list.AddItem( fgObject );
                    fgObject.IsPotentialLeaderInThisAggregateTargettingList = (FastForegroundObjectDump)list;
                }
            }
        }

        // Reached either by keeping the old leader or finding a new one. The follower's lists are
        // rebuilt each time.
        if ( AggregateTargetting.FoundTargettingLeader && potentialTargettingLeader != fgObject ) {
            if ( fgObject.UnitData.Immutable.PrioritizesSpreadingAcrossTargets ) {
                fgObject.useAggressiveFocusFiringAlgorithm = false;
            } else if ( fgObject.UnitData.Immutable.AlwaysUsesFocusFire ) {
                fgObject.useAggressiveFocusFiringAlgorithm = true;
            } else {
                fgObject.useAggressiveFocusFiringAlgorithm = potentialTargettingLeader.useAggressiveFocusFiringAlgorithm;
            }

            //ROLL----
            if ( potentialTargettingLeader.UnitData.Immutable.AggregateTargettingRollsCopiedLists ) {
                potentialTargettingLeader.AggregateTargettingRollAmount_All++;
                // A Count of 0 makes the offset 0, so the copy loops below add nothing.
                if ( potentialTargettingLeader.BestObjectsToKillAll == null || potentialTargettingLeader.AggregateTargettingRollAmount_All >= potentialTargettingLeader.BestObjectsToKillAll.Count ) {
                    potentialTargettingLeader.AggregateTargettingRollAmount_All = 0;
                }
                potentialTargettingLeader.AggregateTargettingRollAmount_InRange++;
                if ( potentialTargettingLeader.BestObjectsToKillInRange == null || potentialTargettingLeader.AggregateTargettingRollAmount_InRange >= potentialTargettingLeader.BestObjectsToKillInRange.Count ) {
                    potentialTargettingLeader.AggregateTargettingRollAmount_InRange = 0;
                }
            }

            //### FOCUS FIRE LISTS ROLLING
            if ( fgObject.BestObjectsToKillAll == null ) {
                fgObject.BestObjectsToKillAll = new List<ForegroundObject>();
            } else {
                fgObject.BestObjectsToKillAll.Clear();
            }
            if ( potentialTargettingLeader.BestObjectsToKillAll != null ) {

                NumberOfCopiesMadeForList = 0;

                //this creates a shifted list, so that even if only one item gets boosted, the whole list will shift
                //since the topmost item will then move down.  We break the list into two parts-- everything at or below
                //the roll index, and everything above it.  We then invert those two parts

                ListCopyingIndex = potentialTargettingLeader.AggregateTargettingRollAmount_All;
                NumberOfCopiesMadeForList = 0;
                while ( ListCopyingIndex < potentialTargettingLeader.BestObjectsToKillAll.Count && NumberOfCopiesMadeForList < MAX_ITEMS_TO_COPY ) {
                    fgObject.BestObjectsToKillAll.Add( potentialTargettingLeader.BestObjectsToKillAll[ListCopyingIndex] );
                    ListCopyingIndex++;
                    NumberOfCopiesMadeForList++;
                }
                ListCopyingIndex = 0;
                while ( ListCopyingIndex < potentialTargettingLeader.AggregateTargettingRollAmount_All && NumberOfCopiesMadeForList < MAX_ITEMS_TO_COPY ) {
                    fgObject.BestObjectsToKillAll.Add( potentialTargettingLeader.BestObjectsToKillAll[ListCopyingIndex] );
                    ListCopyingIndex++;
                    NumberOfCopiesMadeForList++;
                }

            }

            //### IN RANGE LISTS ROLLING
            if ( fgObject.BestObjectsToKillInRange == null ) {
                fgObject.BestObjectsToKillInRange = new List<ForegroundObject>();
            } else {
                fgObject.BestObjectsToKillInRange.Clear();
            }
            if ( potentialTargettingLeader.BestObjectsToKillInRange != null ) {

                NumberOfCopiesMadeForList = 0;

                //this creates a shifted list, so that even if only one item gets boosted, the whole list will shift
                //since the topmost item will then move down.  We break the list into two parts-- everything at or below
                //the roll index, and everything above it.  We then invert those two parts

                ListCopyingIndex = potentialTargettingLeader.AggregateTargettingRollAmount_InRange;
                NumberOfCopiesMadeForList = 0;
                while ( ListCopyingIndex < potentialTargettingLeader.BestObjectsToKillInRange.Count && NumberOfCopiesMadeForList < MAX_ITEMS_TO_COPY ) {
                    fgObject.BestObjectsToKillInRange.Add( potentialTargettingLeader.BestObjectsToKillInRange[ListCopyingIndex] );
                    ListCopyingIndex++;
                    NumberOfCopiesMadeForList++;
                }
                ListCopyingIndex = 0;
                while ( ListCopyingIndex < potentialTargettingLeader.AggregateTargettingRollAmount_InRange && NumberOfCopiesMadeForList < MAX_ITEMS_TO_COPY ) {
                    fgObject.BestObjectsToKillInRange.Add( potentialTargettingLeader.BestObjectsToKillInRange[ListCopyingIndex] );
                    ListCopyingIndex++;
                    NumberOfCopiesMadeForList++;
                }

            }

            //### SELECTION OF WORKING LIST
            if ( fgObject.BestObjectsToKillInRange.Count < 50 && fgObject.BestObjectsToKillAll.Count > fgObject.BestObjectsToKillInRange.Count ) {
                fgObject.BestObjectsToKillWorking = fgObject.BestObjectsToKillAll;
            } else {
                fgObject.BestObjectsToKillWorking = fgObject.BestObjectsToKillInRange;
            }

            // Leaves the previous leader before joining the new one, so counts stay balanced when
            // a follower keeps its old leader.
            if ( fgObject.AggregateTargettingDataSource != null ) {
                fgObject.AggregateTargettingDataSource.AggregateTargettingDataSubscriberCount -= 1;
            }
            fgObject.AggregateTargettingDataSource = potentialTargettingLeader;
            fgObject.AggregateTargettingDataSource.AggregateTargettingDataSubscriberCount += 1;

            return true;
        } else {
            // No leader found, so any existing subscription is released.
            if ( fgObject.AggregateTargettingDataSource != null ) {
                fgObject.AggregateTargettingDataSource.AggregateTargettingDataSubscriberCount -= 1;
            }
            fgObject.AggregateTargettingDataSource = null;

            return false;
        }

    }

    #region Some statistics gathering
    public static int Debug_TargetListRequests = 0;
    public static int Debug_TargetListRequestsAnsweredByAggregateDataSource = 0;
    public static int Debug_TargetListRequestsAnsweredByNormalCalculation = 0;
    public static long Debug_TotalOfAvgProcessTimes = 0;
    public static int Debug_CountOfAvgProcessTimes = 0;

    public static int Debug_FastDumpsAllocated = 0;
    public static int Debug_FastDumpResizes = 0;
    #endregion

    /// <summary>
    /// Clears every pooled list and drops the tables, so the next game starts with fresh
    /// allocations.
    /// </summary>
    public static void PerformCleanupForClearEntireGame() {
        for ( int i = 0; i < targettingLeaderListsByPlayerPlanetAndType.Length; i++ ) {
            FastForegroundObjectDump[][] planetData = targettingLeaderListsByPlayerPlanetAndType[i];
            if ( planetData == null ) {
                continue;
            }
            for ( int i2 = 0; i2 < planetData.Length; i2++ ) {
                FastForegroundObjectDump[] typeData = planetData[i2];
                if ( typeData == null ) {
                    continue;
                }
                for ( int i3 = 0; i3 < typeData.Length; i3++ ) {
                    FastForegroundObjectDump dump = typeData[i3];
                    if ( dump == null ) {
                        continue;
                    }
                    dump.SlowClear();
                    typeData[i3] = null;
                }
                planetData[i2] = null;
            }
            targettingLeaderListsByPlayerPlanetAndType[i] = null;
        }
    }

}
