/*
 * Recomputes one unit's per-tick support state and returns a tally of the work that took.
 * TryProtections does three things in order. It drops the assist, repair, beam and boost links the
 * unit can no longer keep up. It spreads units that share a destination into a ring of free
 * points. It then picks, for each kind of protection, the allied unit that currently covers it.
 * CheckForTargetListUpdate decides whether the target list is stale, picks a throttling category
 * from the aggregate-targeting role, and spends throttle permits to refresh the list through the
 * aggregate source or by a full rebuild.
 */
using System;
using System.Collections.Generic;

public partial class ForegroundObject {
    /// <summary>
    /// Returns CapThis, a running tally of the work done. It starts at 1 and grows by one for each
    /// cleared link and by the size of each list scanned, so callers get a cost estimate even when
    /// nothing changed.
    /// </summary>
    public int TryProtections( bool IsInitialLoad )
    {
        int CapThis = 1;
        // A unit with its buy queue enabled and supply keeps all its links. Otherwise every link
        // below is dropped, except during the initial load, when links are kept so loaded state is
        // not torn down.
        if ( IsBuyQueueEnabled
          && HasSupply )
        {
            //fine
        }
        else
        {
            //lose some things if we can't tend to them directly because we're doing something else
            if ( !IsInitialLoad )
            {
                CapThis++;
                // The "ns" string and false flag are passed through to SetObjectToAssist as they
                // stand.
                if ( ObjectToAssist != null )
                    SetObjectToAssist( null, "ns", false );
                if ( MultiRepairObjects != null && MultiRepairObjects.Count > 0 )
                    MultiRepairObjects.Clear();
                if ( TractorBeamObjects != null )
                {
                    CapThis += TractorBeamObjects.Count;
                    // The index is stepped back after each call, so the loop keeps reading index
                    // 0. It ends only once TractorBeamObjects is empty, so it depends on
                    // RemoveTractorBeamObject shrinking the list each time.
                    for ( int i = 0; i < TractorBeamObjects.Count; i++ )
                    {
                        RemoveTractorBeamObject( TractorBeamObjects[ i ] );
                        i--;
                    }
                }
                if ( TachyonBeamObjects != null )
                    TachyonBeamObjects.Clear();
                if ( CloakingBoostObjects != null )
                    CloakingBoostObjects.Clear();
                if ( MunitionsBoostObjects != null )
                {
                    // Each boosted target has its munitions boost zeroed before the list is
                    // cleared, so no target keeps a boost from a unit that stopped supplying it.
                    CapThis += MunitionsBoostObjects.Count;
                    for ( int i = 0; i < MunitionsBoostObjects.Count; i++ )
                    {
                        ForegroundObject fluxTarget = MunitionsBoostObjects[ i ];
                        fluxTarget.InternalMunitionsBoostedAmount = Mat.Zero;
                    }
                    MunitionsBoostObjects.Clear();
                }
                if ( ArmorBoostObjects != null )
                {
                    CapThis += ArmorBoostObjects.Count;
                    for ( int i = 0; i < ArmorBoostObjects.Count; i++ )
                    {
                        ForegroundObject repairTarget = ArmorBoostObjects[ i ];
                        // Armor boost is kept as a count on the target, so removing this booster
                        // decrements it rather than zeroing it; other boosters on the same target
                        // still count. The refresh flag asks the target to reconsider its AI.
                        repairTarget.InternalArmorBoostedCount--;
                        repairTarget.IsAIRefreshNeededNonSim = true;
                    }
                    ArmorBoostObjects.Clear();
                }
            }
        }

        //move if someone almost this same place
        if (HasCheckedDestination == false &&
             Mat.IsPointEmpty( DestinationPoint) == false &&
             CurrentRollup != null)
        {
            // Spreading only runs for a unit with a fresh, non-empty destination and a rollup. A
            // unit chasing a kill target, moving towards another object, or in the initial load is
            // left where it is.
            if (ShouldChaseObjectToKill == false ||
                   ObjectToKill == null)
            {
                if ( OtherObjectToMoveTowards == null &&
                     IsInitialLoad == false )
                {
                    CapThis++;
                    // Marked as checked before the work, so this unit is not spread again until
                    // HasCheckedDestination is reset.
                    HasCheckedDestination = true;
                    bool moveMe = true;
                    // Units under a coordinating ship, or whose first command is a wormhole,
                    // assist or transport-boarding order, keep their exact destination, since
                    // those commands need the precise point.
                    if ( CoordinatingShip != null )
                        moveMe = false;
                    else if ( CurrentCommands != null && CurrentCommands.Count > 0 )
                    {
                        switch ( CurrentCommands[ 0 ].Type )
                        {
                            case UnitCommandType.Wormhole:
                            case UnitCommandType.Assist:
                            case UnitCommandType.GetInTransport:
                                moveMe = false;
                                break;
                            default:
                                break;
                        }
                    }
                    if ( moveMe )
                    {
                        #region Set Destination Setup
                        // sameDestinationObjects, sameDestinationSet and the two "last point"
                        // arrays are scratch state kept outside this method, so they are reset at
                        // the start of each pass.
                        sameDestinationObjects.Clear();
                        sameDestinationSet.Clear();
                        for ( int i = 0; i < sameDestinationLastX.Length; i++ )
                        {
                            sameDestinationLastX[ i ] = 0;
                        }
                        for ( int i = 0; i < sameDestinationLastY.Length; i++ )
                        {
                            sameDestinationLastY[ i ] = 0;
                        }
                        ZenmevelPoint locationToCheck = DestinationPoint;
                        ForegroundObject equalDestinationUnit;
                        #endregion
                        #region find near destination list
                        // Gathers the other mobile, non-teleporting units in the rollup whose
                        // destination has exactly the same X and Y as this one.
                        CapThis += CurrentRollup.MobileNonTeleportingUnits.Count;
                        for ( int i = 0; i < CurrentRollup.MobileNonTeleportingUnits.Count; i++ )
                        {
                            equalDestinationUnit = CurrentRollup.MobileNonTeleportingUnits[ i ];
                            if ( equalDestinationUnit == this )
                                continue;
                            if ( equalDestinationUnit.DestinationPoint.X != locationToCheck.X ||
                                    equalDestinationUnit.DestinationPoint.Y != locationToCheck.Y )
                                continue;
                            // Units chasing a kill target are left out, as they will not stop at
                            // the shared point.
                            if ( equalDestinationUnit.ShouldChaseObjectToKill && equalDestinationUnit.ObjectToKill != null ||
                                   OtherObjectToMoveTowards != null )
                                continue;
                            if ( equalDestinationUnit.CoordinatingShip != null && equalDestinationUnit.CoordinatingShip == CoordinatingShip )
                                continue;

                            // Gathered units are marked checked too, so they are not each spread
                            // again when their own TryProtections runs.
                            equalDestinationUnit.HasCheckedDestination = true;
                            sameDestinationObjects.Add( equalDestinationUnit );
                            equalDestinationUnit.WorkingToBeSkipped = false;
                        }
                        #endregion
                        #region spread objects
                        // Spreading happens only when more than
                        // OLD_TARGET_LIST_THRESHOLD_IN_SECONDS other units share the point.
                        // Smaller groups keep the shared destination, and the scratch lists are
                        // still cleared below.
                        if (sameDestinationObjects.Count > OLD_TARGET_LIST_THRESHOLD_IN_SECONDS )
                        {
                            // This unit joins the group, so it is spread along with the others.
                            sameDestinationObjects.Add( this );
                            int rotation = 0;
                            FInt rotationInRadians = Mat.Zero;
                            ForegroundObject collidingUnit = null;
                            int xOffset, yOffset;

                            // sameDestinationSet was cleared above, so this is the group size. For
                            // example, with 6 units the sum is 6 + 0 × 6 = 6. Using long and
                            // capping at short.MaxValue keeps the addition to CapThis from
                            // overflowing.
                            long potentialCount = (long)sameDestinationObjects.Count + (long)sameDestinationSet.Count * (long)sameDestinationObjects.Count;
                            if ( potentialCount < short.MaxValue )
                                CapThis += (int)potentialCount;
                            else
                                CapThis += short.MaxValue;

                            for ( int i = 0; i < sameDestinationObjects.Count; i++ )
                            {
                                ForegroundObject attemptingUnit = sameDestinationObjects[ i ];
                                // Each unit picks a random direction in degrees. The same value
                                // indexes the two "last point" arrays, which cache the last free
                                // point found in that direction.
                                rotation = Game.Instance.GameRandomSim.Next( 0, 360 );
                                // A cached point is reused only when both coordinates are nonzero,
                                // since zero marks an unused slot. A free point lying on an axis
                                // is therefore never reused.
                                if ( sameDestinationLastX[ rotation ] != 0 &&
                                        sameDestinationLastY[ rotation ] != 0 )
                                {
                                    //set a previously good enough point at the same rotational offset
                                    attemptingUnit.WorkingDestination.X = sameDestinationLastX[ rotation ];
                                    attemptingUnit.WorkingDestination.Y = sameDestinationLastY[ rotation ];
                                }
                                else
                                {
                                    // With no cached point, the search starts from the shared
                                    // destination itself.
                                    attemptingUnit.WorkingDestination = locationToCheck;
                                }
                                int unitSpacingRadius = attemptingUnit.UnitData.Immutable.LoneUnitRadius;
                                // The spacing radius starts at twice the unit's lone radius; for
                                // example, 15 becomes 30.
                                unitSpacingRadius += unitSpacingRadius;
                                int collisionCount = 0;
                                // The skip flag and last distance belong to the units already
                                // placed, and they must be reset for each new unit being placed. A
                                // WorkingDistance of -1 means "not measured yet".
                                for ( int c = 0; c < sameDestinationSet.Count; c++ )
                                {
                                    equalDestinationUnit = sameDestinationSet[ c ];
                                    equalDestinationUnit.WorkingToBeSkipped = false;
                                    equalDestinationUnit.WorkingDistance = -1;
                                }
                                // Loops until the candidate point clears every placed unit. The
                                // rotation is fixed for one unit, so each retry steps the point
                                // further out along the same ray.
                                while ( true )
                                {
                                    #region Check collision
                                    collidingUnit = null;

                                    CapThis += sameDestinationSet.Count;
                                    for ( int c = 0; c < sameDestinationSet.Count; c++ )
                                    {
                                        equalDestinationUnit = sameDestinationSet[ c ];
                                        if ( equalDestinationUnit == attemptingUnit )
                                            continue;
                                        // An exact match with a placed unit's destination is a
                                        // collision even if that unit was marked to be skipped.
                                        if ( equalDestinationUnit.DestinationPoint == attemptingUnit.WorkingDestination )
                                        {
                                            //stack is bad, rotate until not stacked
                                            collidingUnit = equalDestinationUnit;
                                            break;
                                        }
                                        // A unit marked skipped was getting further away on
                                        // earlier steps along this ray, so its distance check is
                                        // no longer run.
                                        if ( equalDestinationUnit.WorkingToBeSkipped )
                                            continue;

                                        int unitCollisionDistance = equalDestinationUnit.UnitData.Immutable.LoneUnitRadius + UnitData.Immutable.LoneUnitRadius;
                                        int thisDistance = Mat.ApproxDistanceBetweenPointsFast( 
                                            equalDestinationUnit.DestinationPoint, 
                                            attemptingUnit.WorkingDestination,
                                            unitCollisionDistance );
                                        // The point collides when it is closer than the sum of
                                        // both lone radii. For example, radii of 10 and 15 need a
                                        // distance of at least 25.
                                        if ( thisDistance < unitCollisionDistance )
                                        {
                                            //stack is bad, rotate until not stacked
                                            equalDestinationUnit.WorkingDistance = thisDistance;
                                            collidingUnit = equalDestinationUnit;
                                            break;
                                        }
                                        // When the distance grew since the last step and a
                                        // previous distance exists, the ray is moving away from
                                        // that unit. It is marked skipped so later steps stop
                                        // measuring it.
                                        if ( thisDistance > equalDestinationUnit.WorkingDistance &&
                                                equalDestinationUnit.WorkingDistance >= 0 )
                                        {
                                            equalDestinationUnit.WorkingToBeSkipped = true;
                                        }
                                        equalDestinationUnit.WorkingDistance = thisDistance;
                                    }
                                    #endregion
                                    if ( collidingUnit != null )
                                    {
                                        //stack is bad, rotate until not stacked
                                        rotationInRadians = Mat.DegreesToRadiansF( rotation );
                                        // The step length is the colliding unit's CollisionShiftBy
                                        // plus 20 plus the spacing radius, split by the rotation's
                                        // cosine and sine. For example, shift 30 and spacing 30
                                        // give 80; at rotation 0 the step is about 80 on X and 0
                                        // on Y.
                                        xOffset = ( ( collidingUnit.UnitData.Immutable.CollisionShiftBy + 20 + unitSpacingRadius ) * Mat.Cos( rotationInRadians ) ).IntValue;
                                        yOffset = ( ( collidingUnit.UnitData.Immutable.CollisionShiftBy + 20 + unitSpacingRadius ) * Mat.Sin( rotationInRadians ) ).IntValue;
                                        attemptingUnit.WorkingDestination.X += xOffset;
                                        attemptingUnit.WorkingDestination.Y += yOffset;

                                        collisionCount++;
                                        // Every third collision widens the spacing by this unit's
                                        // CollisionShiftBy, so the steps get longer in crowded
                                        // spots. For example, spacing 30 with shift 30 becomes 60
                                        // after three hits.
                                        if ( collisionCount > 2 )
                                        {
                                            collisionCount = 0;
                                            unitSpacingRadius += attemptingUnit.UnitData.Immutable.CollisionShiftBy;
                                        }
                                    }
                                    else
                                    {
                                        //no stack present! store last location and set destination
                                        sameDestinationLastX[ rotation ] = attemptingUnit.WorkingDestination.X;
                                        sameDestinationLastY[ rotation ] = attemptingUnit.WorkingDestination.Y;
                                        break;
                                    }
                                }
                                if ( attemptingUnit.CurrentCommands != null &&
                                        attemptingUnit.CurrentCommands.Count > 0 )
                                {
                                    UnitCommand firstCommand = attemptingUnit.CurrentCommands[ 0 ];
                                    // A leading Move command aimed at the old shared destination
                                    // is redirected to the new point, keeping the command and the
                                    // movement target in agreement. This is checked before
                                    // SetDestinationInner is called with the new point.
                                    if ( firstCommand.Type == UnitCommandType.Move &&
                                            firstCommand.TargetPoint == attemptingUnit.DestinationPoint )
                                    {
                                        firstCommand.TargetPoint = attemptingUnit.WorkingDestination;
                                    }
                                }
                                //set new destination to their movement logic
                                attemptingUnit.SetDestinationInner( attemptingUnit.WorkingDestination, false );
                                attemptingUnit.IsAIRefreshNeededNonSim = true;
                                // Adding the placed unit to the set makes every later unit in the
                                // group avoid it.
                                sameDestinationSet.Add( attemptingUnit );
                            }
                        }
                        #endregion
                        // Cleared again so the scratch collections hold no unit references between
                        // calls.
                        sameDestinationObjects.Clear();
                        sameDestinationSet.Clear();
                    }
                }
            }
        }

        //picking out protections for special circumstances; needs to go after aggregate targeting and destination setting though so things are up to date
        if ( UnitData.Immutable.MinorFactionStance != MinorFactionStance.EnemyToAll )
        {
            // Only non-AI units in normal status search for the human-only attack-reducing field.
            // The value is reset first so a field that switched off or moved away is dropped.
            if ( CurrentRollup != null &&
                 UnitData.Player.Type != PlayerType.AI &&
                 this.ActionStatus == ActionStatus.Normal )
            {//for you and I, just see if we have this protection directly, or something good enough nearby. Enemy AI might not even get this far, so don't clutter up the list with it.
                ProtectingHumanOnlyAttackReducingForceField = null;
                // A unit projecting such a field counts as its own protection. Any qualifying
                // field found in the loop below replaces it.
                if ( UnitData.Immutable.CreatesForceField &&
                     IsForceFieldOn &&
                     UnitData.Immutable.IsHumanOnlyAttackReducingForceField )
                    ProtectingHumanOnlyAttackReducingForceField = this;
                List<ForegroundObject> listToTest = CurrentRollup.AlliedForceFields;
                ForegroundObject bestProtection = null;
                CapThis += listToTest.Count;
                for ( int i = 0; i < listToTest.Count; i++ ) {
                    ForegroundObject protectingUnit = listToTest[ i ];
                    // A field qualifies only when it is of the human-only type, switched on, and
                    // its radius reaches this unit's centre.
                    if ( !protectingUnit.UnitData.Immutable.IsHumanOnlyAttackReducingForceField )
                        continue;
                    if ( !protectingUnit.IsForceFieldOn )
                        continue;
                    if ( Mat.ApproxDistanceBetweenPointsFast( protectingUnit.LocationCenter, this.LocationCenter, protectingUnit.CurrentForceFieldRadius )
                        > protectingUnit.CurrentForceFieldRadius ) {
                        continue;
                    }
                    // The first match is taken, then replaced by a field that fully contains the
                    // current best. That holds when the distance between centres plus the best's
                    // radius is less than the new radius. For example, radius 100 and radius 300
                    // with centres 150 apart: 150 + 100 = 250 < 300, so the larger field wins.
                    if ( bestProtection == null )
                        bestProtection = protectingUnit;
                    else if ( Mat.ApproxDistanceBetweenPointsFast( protectingUnit.LocationCenter, bestProtection.LocationCenter, -1 ) + bestProtection.CurrentForceFieldRadius
                             < protectingUnit.CurrentForceFieldRadius ) {
                        bestProtection = protectingUnit;//this is now a better one than the current best
                    }
                }
                if ( bestProtection != null )
                    ProtectingHumanOnlyAttackReducingForceField = bestProtection;
            }

            if ( CurrentRollup != null )
            {
                ProtectingForceField = null;
                // The general force-field choice starts from the human-only field when one was
                // found. Otherwise it starts from the unit's own field if that is on.
                if ( ProtectingHumanOnlyAttackReducingForceField != null )
                { //for allied AI, we can take the value we check from above, so skip it if we got it
                    ProtectingForceField = ProtectingHumanOnlyAttackReducingForceField;
                }
                else if ( UnitData.Immutable.CreatesForceField &&
                          IsForceFieldOn )
                    ProtectingForceField = this;
                // The search runs unless the chosen field is already the human-only type. It takes
                // any switched-on field in range and uses the same containment rule to choose
                // among several.
                if ( ProtectingForceField == null || !ProtectingForceField.UnitData.Immutable.IsHumanOnlyAttackReducingForceField )
                {//if they didn't have the human only attack one, then keep checking for a force field
                    List<ForegroundObject> listToTest = CurrentRollup.AlliedForceFields;
                    ForegroundObject bestProtection = null;
                    CapThis += listToTest.Count;
                    for ( int i = 0; i < listToTest.Count; i++ ) {
                        ForegroundObject protectingUnit = listToTest[ i ];
                        if ( !protectingUnit.IsForceFieldOn )
                            continue;
                        if ( Mat.ApproxDistanceBetweenPointsFast( protectingUnit.LocationCenter, this.LocationCenter, protectingUnit.CurrentForceFieldRadius )
                            > protectingUnit.CurrentForceFieldRadius ) {
                            continue;
                        }
                        if ( bestProtection == null )
                            bestProtection = protectingUnit;
                        else if ( Mat.ApproxDistanceBetweenPointsFast( protectingUnit.LocationCenter, bestProtection.LocationCenter, -1 ) + bestProtection.CurrentForceFieldRadius
                                 < protectingUnit.CurrentForceFieldRadius ) {
                            bestProtection = protectingUnit;//this is now a better one than the current best
                        }
                    }
                    if ( bestProtection != null )
                        ProtectingForceField = bestProtection;
                }
            }


            // A unit that fires counter missiles, is built and has supply protects itself.
            // Otherwise the first allied counter-missile unit in range is taken. With no rollup,
            // the previous value is left as it was.
            if ( UnitData.Immutable.FiresCounterMissiles && !IsSelfBuilding && IsBuyQueueEnabled && HasSupply )
                ProtectingCounterMissile = this;
            else if ( this.CurrentRollup != null )
            {
                ProtectingCounterMissile = null;
                List<ForegroundObject> listToTest = CurrentRollup.AlliedCounterMissiles;
                CapThis += listToTest.Count;
                for ( int i = 0; i < listToTest.Count; i++ )
                {
                    ForegroundObject protectingUnit = listToTest[ i ];
                    // Units still building, dead, pending removal, or without buy queue or supply
                    // are skipped. Any unit stored here therefore met these conditions at the time
                    // of the scan.
                    if ( protectingUnit.IsSelfBuilding || protectingUnit.Health <= 0 || protectingUnit.ToBeRemoved || !protectingUnit.IsBuyQueueEnabled || !protectingUnit.HasSupply ) //checking this here, so always setting the protectingUnit is safe
                        continue;
                    // In range means the approximate distance between centres does not exceed the
                    // protector's CounterShooterRadius.
                    if ( Mat.ApproxDistanceBetweenPointsFast( protectingUnit.LocationCenter, this.LocationCenter, protectingUnit.UnitData.Immutable.CounterShooterRadius )
                        > protectingUnit.UnitData.Immutable.CounterShooterRadius )
                    {
                        continue;
                    }
                    ProtectingCounterMissile = protectingUnit;
                    break;
                }
            }
            // Finite counters are collected as a list of every qualifying unit in range, not a
            // single one. The list is created only when the first match is found and is cleared on
            // each call with a rollup.
            if ( this.CurrentRollup != null )
            {
                if ( ProtectingFiniteCounters != null )
                    ProtectingFiniteCounters.Clear();
                List<ForegroundObject> listToTest = CurrentRollup.AlliedFiniteCounters;
                CapThis += listToTest.Count;
                for ( int i = 0; i < listToTest.Count; i++ )
                {
                    ForegroundObject protectingUnit = listToTest[ i ];
                    if ( protectingUnit.IsSelfBuilding || protectingUnit.Health <= 0 || protectingUnit.ToBeRemoved || !protectingUnit.IsBuyQueueEnabled || !protectingUnit.HasSupply ) //checking this here, so always setting the protectingUnit is safe
                        continue;
                    if ( Mat.ApproxDistanceBetweenPointsFast( protectingUnit.LocationCenter, this.LocationCenter, protectingUnit.UnitData.Immutable.CounterShooterRadius )
                        > protectingUnit.UnitData.Immutable.CounterShooterRadius )
                    {
                        continue;
                    }
                    if ( ProtectingFiniteCounters == null )
                        ProtectingFiniteCounters = new List<ForegroundObject>();
                    ProtectingFiniteCounters.Add( protectingUnit );
                }
            }
            // Same self-first, then first-in-range rule as counter missiles, applied to dark
            // matter flares and the negative-energy list.
            if ( UnitData.Immutable.FiresCounterDarkMatterFlares && !IsSelfBuilding && IsBuyQueueEnabled && HasSupply )
                ProtectingCounterDarkMatter = this;
            else if ( this.CurrentRollup != null )
            {
                ProtectingCounterDarkMatter = null;
                List<ForegroundObject> listToTest = CurrentRollup.AlliedCounterNegativeEnergy;
                CapThis += listToTest.Count;
                for ( int i = 0; i < listToTest.Count; i++ )
                {
                    ForegroundObject protectingUnit = listToTest[ i ];
                    if ( protectingUnit.IsSelfBuilding || protectingUnit.Health <= 0 || protectingUnit.ToBeRemoved || !protectingUnit.IsBuyQueueEnabled || !protectingUnit.HasSupply ) //checking this here, so always setting the protectingUnit is safe
                        continue;
                    if ( Mat.ApproxDistanceBetweenPointsFast( protectingUnit.LocationCenter, this.LocationCenter, protectingUnit.UnitData.Immutable.CounterShooterRadius )
                        > protectingUnit.UnitData.Immutable.CounterShooterRadius )
                    {
                        continue;
                    }
                    ProtectingCounterDarkMatter = protectingUnit;
                    break;
                }
            }

            //always searching here - this is for enemies to watch for specific shields, so we can decide whether to try to kill them off first or not
            ProtectingCounterSniper = null;
            if ( CurrentRollup != null )
            {
                List<ForegroundObject> listToTest = CurrentRollup.AlliedCounterSniper;
                CapThis += listToTest.Count;
                for ( int i = 0; i < listToTest.Count; i++ )
                {
                    ForegroundObject protectingUnit = listToTest[ i ];
                    if ( protectingUnit.IsSelfBuilding || protectingUnit.Health <= 0 || protectingUnit.ToBeRemoved || !protectingUnit.IsBuyQueueEnabled || !protectingUnit.HasSupply ) //checking this here, so always setting the protectingUnit is safe
                        continue;
                    if ( Mat.ApproxDistanceBetweenPointsFast( protectingUnit.LocationCenter, this.LocationCenter, protectingUnit.UnitData.Immutable.CounterShooterRadius )
                        > protectingUnit.UnitData.Immutable.CounterShooterRadius )
                    {
                        continue;
                    }
                    ProtectingCounterSniper = protectingUnit;
                    break;
                }
            }

            // Same pattern for laser reduction: a unit that reduces lasers covers itself,
            // otherwise the first qualifying ally in range is taken.
            if ( UnitData.Immutable.ReducesLazers && !IsSelfBuilding && IsBuyQueueEnabled && HasSupply )
                ProtectingLaserReducer = this;
            else if ( this.CurrentRollup != null )
            {
                ProtectingLaserReducer = null;
                List<ForegroundObject> listToTest = CurrentRollup.AlliedLaserReducers;
                CapThis += listToTest.Count;
                for ( int i = 0; i < listToTest.Count; i++ ) {
                    ForegroundObject protectingUnit = listToTest[ i ];
                    if ( protectingUnit.IsSelfBuilding || protectingUnit.Health <= 0 || protectingUnit.ToBeRemoved || !protectingUnit.IsBuyQueueEnabled || !protectingUnit.HasSupply ) //checking this here, so always setting the protectingUnit is safe
                        continue;
                    if ( Mat.ApproxDistanceBetweenPointsFast( protectingUnit.LocationCenter, this.LocationCenter, protectingUnit.UnitData.Immutable.CounterShooterRadius )
                        > protectingUnit.UnitData.Immutable.CounterShooterRadius )
                    {
                        continue;
                    }
                    ProtectingLaserReducer = protectingUnit;
                    break;
                }
            }
            // A unit that attracts all incoming shots is its own catch-all protector. Otherwise
            // the first qualifying ally from AlliedCounterAll in range is taken.
            if ( UnitData.Immutable.AttractsAllIncomingShots && !IsSelfBuilding && IsBuyQueueEnabled && HasSupply )
                ProtectingCounterAll = this;
            else if ( this.CurrentRollup != null )
            {
                ProtectingCounterAll = null;
                List<ForegroundObject> listToTest = CurrentRollup.AlliedCounterAll;
                CapThis += listToTest.Count;
                for ( int i = 0; i < listToTest.Count; i++ ) {
                    ForegroundObject protectingUnit = listToTest[ i ];
                    if ( protectingUnit.IsSelfBuilding || protectingUnit.Health <= 0 || protectingUnit.ToBeRemoved || !protectingUnit.IsBuyQueueEnabled || !protectingUnit.HasSupply ) //checking this here, so always setting the protectingUnit is safe
                        continue;
                    if ( Mat.ApproxDistanceBetweenPointsFast( protectingUnit.LocationCenter, this.LocationCenter, protectingUnit.UnitData.Immutable.CounterShooterRadius )
                        > protectingUnit.UnitData.Immutable.CounterShooterRadius )
                    {
                        continue;
                    }
                    ProtectingCounterAll = protectingUnit;
                    break;
                }
            }
            // Attracting all shots also counts as a missile decoy, so such a unit covers itself
            // here as well as in the catch-all slot.
            if ( ( UnitData.Immutable.AttractsAllIncomingShots ||
                  UnitData.Immutable.AttractsAllIncomingMissiles ) &&
                !IsSelfBuilding && IsBuyQueueEnabled && HasSupply )
                ProtectingDecoyMissile = this;
            else if ( this.CurrentRollup != null )
            {
                ProtectingDecoyMissile = null;
                List<ForegroundObject> listToTest = CurrentRollup.AlliedDecoyMissiles;
                CapThis += listToTest.Count;
                for ( int i = 0; i < listToTest.Count; i++ ) {
                    ForegroundObject protectingUnit = listToTest[ i ];
                    if ( protectingUnit.IsSelfBuilding || protectingUnit.Health <= 0 || protectingUnit.ToBeRemoved || !protectingUnit.IsBuyQueueEnabled || !protectingUnit.HasSupply ) //checking this here, so always setting the protectingUnit is safe
                        continue;
                    if ( Mat.ApproxDistanceBetweenPointsFast( protectingUnit.LocationCenter, this.LocationCenter, protectingUnit.UnitData.Immutable.CounterShooterRadius )
                        > protectingUnit.UnitData.Immutable.CounterShooterRadius )
                    {
                        continue;
                    }
                    ProtectingDecoyMissile = protectingUnit;
                    break;
                }
            }
            // Likewise, attracting all shots or just lasers makes the unit its own laser decoy.
            // Otherwise the first qualifying ally in range is taken.
            if ( ( UnitData.Immutable.AttractsAllIncomingShots ||
                  UnitData.Immutable.AttractsAllIncomingLasers ) &&
                !IsSelfBuilding && IsBuyQueueEnabled && HasSupply )
                ProtectingDecoyLaser = this;
            else if ( this.CurrentRollup != null )
            {
                ProtectingDecoyLaser = null;
                List<ForegroundObject> listToTest = CurrentRollup.AlliedDecoyLasers;
                CapThis += listToTest.Count;
                for ( int i = 0; i < listToTest.Count; i++ ) {
                    ForegroundObject protectingUnit = listToTest[ i ];
                    if ( protectingUnit.IsSelfBuilding || protectingUnit.Health <= 0 || protectingUnit.ToBeRemoved || !protectingUnit.IsBuyQueueEnabled || !protectingUnit.HasSupply ) //checking this here, so always setting the protectingUnit is safe
                        continue;
                    if ( Mat.ApproxDistanceBetweenPointsFast( protectingUnit.LocationCenter, this.LocationCenter, protectingUnit.UnitData.Immutable.CounterShooterRadius )
                        > protectingUnit.UnitData.Immutable.CounterShooterRadius )
                    {
                        continue;
                    }
                    ProtectingDecoyLaser = protectingUnit;
                    break;
                }
            }
        }

        return CapThis;
    }//TryProtections

    /// <summary>
    /// Refreshes this unit's target list when it is stale or empty. The refresh goes through the
    /// aggregate-targeting leader/follower links and is spent from per-player throttle permits.
    /// </summary>
    public void CheckForTargetListUpdate()
    {
        // A list is stale once more than one game second has passed. For example, received at
        // second 100: at 101 the gap is 1 and no update is made, at 102 it is 2 and an update is
        // needed.
        int deltaLastTargetingTime = Game.Instance.GameSecond - GameSecondWhenTargetListWasReceived;
        bool needsUpdate = deltaLastTargetingTime > 1;
        if ( !needsUpdate )
        {
            // A unit with subscribers acts as a leader and refreshes early when both its lists are
            // empty.
            if ( AggregateTargettingDataSubscriberCount > 0 )
            {
                //I am the leader, so see if I have a bad or old target list, and set needsUpdate if so
                if ( ( BestObjectsToKillAll == null || BestObjectsToKillAll.Count == 0 ) &&
                     ( BestObjectsToKillInRange == null || BestObjectsToKillInRange.Count == 0 ) )
                {
                    needsUpdate = true;
                }
            }
            else if ( AggregateTargettingDataSource != null )
            {
                //if I have a source, is my list current
                if ( ( BestObjectsToKillAll == null || BestObjectsToKillAll.Count == 0 ) &&
                     ( BestObjectsToKillInRange == null || BestObjectsToKillInRange.Count == 0 ) )
                {//if I don't have a list, but the aggregate source does, set needsUpdate
                    if ( ( AggregateTargettingDataSource.BestObjectsToKillAll != null && AggregateTargettingDataSource.BestObjectsToKillAll.Count != 0 ) ||
                         ( AggregateTargettingDataSource.BestObjectsToKillInRange != null && AggregateTargettingDataSource.BestObjectsToKillInRange.Count != 0 ) )
                    {
                        needsUpdate = true;
                    }
                }
            }
        }
        if ( needsUpdate )
        {
            // Certain unit types skip the refresh in the listed situations and keep whatever list
            // they have. Examples are explosive or suicide units held by a human player in normal
            // status, fully cloaked AI units, melee units heading to a player-set point or a
            // wormhole, and units that must be targeted manually.
            if ( UnitData.Immutable.HasExoticCheckForTargetListUpdateCase )
            {
                if ( UnitData.Immutable.ExplosionRange > 0 && !IsAttackMoving && !IsFreeRoaming && !UnitData.Immutable.AutoTargetsClosest &&
                     ActionStatus == ActionStatus.Normal && UnitData.Player.Type != PlayerType.AI )
                    return;
                if ( UnitData.Immutable.ExplosionsEqualsDeath && !UnitData.Immutable.AutoTargetsClosest && !IsFreeRoaming && !IsAttackMoving &&
                     ActionStatus == ActionStatus.Normal && UnitData.Player.Type != PlayerType.AI )
                    return;
                if ( UnitData.Immutable.HasCloaking && CloakingLevel == CloakingLevel.Full &&
                     UnitData.Player.Type == PlayerType.AI && ActionStatus == ActionStatus.Normal )
                    return;
                if ( UnitData.Immutable.ShotIsMelee && !IsAttackMoving && !IsFreeRoaming && IsDestinationSetByPlayer && !Mat.IsPointEmpty( DestinationPoint ) )
                    return;
                if ( UnitData.Immutable.ShotIsMelee && CurrentCommands != null && CurrentCommands.Count != 0 &&
                     CurrentCommands[ 0 ].Type == UnitCommandType.Wormhole )
                    return;
                if ( UnitData.Immutable.MustBeManuallyTargeted )
                    return;
            }
        }
        else
        {
            // With no update needed, a receive time ahead of the current game second is pulled
            // back to now. This keeps the gap from going negative and holding off updates, then
            // the method returns.
            if ( GameSecondWhenTargetListWasReceived > Game.Instance.GameSecond )
                GameSecondWhenTargetListWasReceived = Game.Instance.GameSecond;
            return;
        }

        
        // A unit that is both a leader and a follower leaves its source. It decrements the
        // source's subscriber count and drops the link, so it works from its own list.
        if ( AggregateTargettingDataSubscriberCount > 0 &&
              AggregateTargettingDataSource != null ) {
            AggregateTargettingDataSource.AggregateTargettingDataSubscriberCount--;
            AggregateTargettingDataSource = null;
        }

        //see what kind of list we have so we can eval what kind of performance throttling to use
        bool listIsFine = ( BestObjectsToKillAll != null && BestObjectsToKillAll.Count > 0 ) ||
                          ( BestObjectsToKillInRange != null && BestObjectsToKillInRange.Count > 0 );
        // These flags feed the choice of throttling category below. timeIsFine compares the gap
        // against OLD_TARGET_LIST_THRESHOLD_IN_SECONDS.
        bool rangeIsFine = BestObjectsToKillInRange != null && BestObjectsToKillInRange.Count > 0;
        bool overkillIsFine = !IntentionallyOverkilling && !IntentionallyOverkillingEngines;
        bool timeIsFine = deltaLastTargetingTime < OLD_TARGET_LIST_THRESHOLD_IN_SECONDS;

        ActionThrottlingCategory actionUpToFile, actionRangeUpToFile;
        // For normal units, a leader whose list, in-range list or overkill state is not fine uses
        // the NO_TARGET_LIST category; otherwise it uses MAX_CHUNK. A follower always uses
        // AGGREGATE_LEADER_ND_UpdateThrottles. A unit with neither role uses NO_TARGET_LIST
        // without a list and MAX_CHUNK with one. The fallback category is always the _HELPER one.
        if ( ActionStatus == ActionStatus.Normal )
        {
            actionRangeUpToFile = ActionThrottlingCategory.GetTargets_AGGREGATE_LEADER_WITH_NO_TARGET_LIST_HELPER;
            if ( AggregateTargettingDataSubscriberCount > 0 )
            {
                if ( !listIsFine )
                    actionUpToFile = ActionThrottlingCategory.GetTargets_AGGREGATE_LEADER_WITH_NO_TARGET_LIST;
                else if ( !rangeIsFine )
                    actionUpToFile = ActionThrottlingCategory.GetTargets_AGGREGATE_LEADER_WITH_NO_TARGET_LIST;
                else if ( !overkillIsFine )
                    actionUpToFile = ActionThrottlingCategory.GetTargets_AGGREGATE_LEADER_WITH_NO_TARGET_LIST;
                else if ( !timeIsFine )
                    actionUpToFile = ActionThrottlingCategory.GetTargets_MAX_CHUNK;
                else
                    actionUpToFile = ActionThrottlingCategory.GetTargets_MAX_CHUNK;
            }
            else if ( AggregateTargettingDataSource != null )
            {
                if ( !listIsFine )
                    actionUpToFile = ActionThrottlingCategory.AGGREGATE_LEADER_ND_UpdateThrottles;
                else if ( !rangeIsFine )
                    actionUpToFile = ActionThrottlingCategory.AGGREGATE_LEADER_ND_UpdateThrottles;
                else if ( !timeIsFine )
                    actionUpToFile = ActionThrottlingCategory.AGGREGATE_LEADER_ND_UpdateThrottles;
                else
                    actionUpToFile = ActionThrottlingCategory.AGGREGATE_LEADER_ND_UpdateThrottles;
            }
            else
            {
                if ( !listIsFine )
                    actionUpToFile = ActionThrottlingCategory.GetTargets_AGGREGATE_LEADER_WITH_NO_TARGET_LIST;
                else if ( !timeIsFine )
                    actionUpToFile = ActionThrottlingCategory.GetTargets_MAX_CHUNK;
                else
                    actionUpToFile = ActionThrottlingCategory.GetTargets_MAX_CHUNK;
            }
        }
        else
        {
            actionRangeUpToFile = ActionThrottlingCategory.GetTargets_AGGREGATE_LEADER_WITH_NO_TARGET_LIST_HELPER;
            // Units not in normal status do not look at list quality. Zombies and leaders use
            // MAX_CHUNK, followers use AGGREGATE_LEADER_ND_UpdateThrottles, and others use
            // MAX_CHUNK.
            if ( ActionStatus == ActionStatus.Zombie )
                actionUpToFile = ActionThrottlingCategory.GetTargets_MAX_CHUNK;
            else
            {
                if ( AggregateTargettingDataSubscriberCount > 0 )
                    actionUpToFile = ActionThrottlingCategory.GetTargets_MAX_CHUNK;
                else if ( AggregateTargettingDataSource != null )
                    actionUpToFile = ActionThrottlingCategory.AGGREGATE_LEADER_ND_UpdateThrottles;
                else
                    actionUpToFile = ActionThrottlingCategory.GetTargets_MAX_CHUNK;
            }
        }

        // The role is captured before the calls below, so the branches act on the state the unit
        // had on entry. startingRange records whether a unit without a source held a permit before
        // anything was deducted.
        bool hadNoSubscribers = AggregateTargettingDataSubscriberCount <= 0;
        bool hadAggregateTargetSource = AggregateTargettingDataSource != null;
        bool startingRange = !hadAggregateTargetSource && PerformanceThrottling.GetThrottlePermits( UnitData.PlayerNumber, actionUpToFile );
        // Units not in normal status also refresh their zombie or minor-faction list when the
        // category grants a permit. Nothing is deducted for it here.
        if ( ActionStatus != ActionStatus.Normal &&
             PerformanceThrottling.GetThrottlePermits( UnitData.PlayerNumber, actionUpToFile ) )
        {
            UpdateZombieOrMinorFactionTargetList();
        }
        // A unit without subscribers spends one permit of its main category to ask aggregate
        // targeting for a list. The receive time is stamped only when SetAggregateTargeting
        // reports success.
        if ( hadNoSubscribers &&
             PerformanceThrottling.GetThrottlePermits( UnitData.PlayerNumber, actionUpToFile ) )
        {//the normal player update
            PerformanceThrottling.DeductFromThrottle( UnitData.PlayerNumber, actionUpToFile, 1 );
            if ( AggregateTargetting.SetAggregateTargeting( this, true ) )
            {
                GameSecondWhenTargetListWasReceived = Game.Instance.GameSecond;
            }
        }
        else if ( hadNoSubscribers &&
                 PerformanceThrottling.GetThrottlePermits( UnitData.PlayerNumber, actionRangeUpToFile ) )
        {//the normal player check to see if more aggregate data is available
            PerformanceThrottling.DeductFromThrottle( UnitData.PlayerNumber, actionRangeUpToFile, 1 );
            if ( AggregateTargetting.SetAggregateTargeting( this, true ) )
            {
                GameSecondWhenTargetListWasReceived = Game.Instance.GameSecond;
            }
        }

        // A unit that had no source and held a permit at entry also rebuilds its own list. The
        // throttle is charged afterwards with the cost returned by UpdateTargetList.
        if ( startingRange )
        {

            GameSecondWhenTargetListWasReceived = Game.Instance.GameSecond;
            //this is now the target list we're running off
            PerformanceThrottling.DeductFromThrottle( UnitData.PlayerNumber, actionUpToFile, UpdateTargetList() );
        }
    }//CheckForTargetListUpdate
}//ForegroundObject
