/*
 * Models a world object such as a shot, explosion, energy capsule or wormhole, and runs its
 * per-tick simulation, impact handling and drawing. Assigning CurrentPlanet files the object into
 * one of the planet's category lists, chosen from its shared TypeData; the constructor sets type
 * and mobile data before assigning it, and RemovalEventCleanup clears it once at the end. For
 * shots, MoveOther steers toward DestinationPoint, retargets or expires shots that lost their
 * target and detects force-field blocks, while SetShotObjectToKill keeps each target's
 * incoming-damage totals in step with the shot's current target. DoShotHit applies an impact as a
 * beam sweep, a railgun marker, an area burst or a direct hit with side effects, sending area and
 * beam damage through TryHitTargetWithAreaDamage and deaths through KillTargetFromShotHit. Static
 * helpers settle reclamation, reprocessing and overload amounts when a unit dies, and static
 * scratch buffers are shared by every instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OtherObject
{
    #region Instance Fields

    /// <summary>
    /// Shots whose ShotAttackRange is above this value book their damage on a target's
    /// SniperIncomingShotDamage; all other shots book it on NonSniperIncomingShotDamage.
    /// SetShotObjectToKill runs the same test when it adds and when it removes a booking, so a
    /// shot's range must not change between those calls or the target's totals drift.
    /// </summary>
    public const int SNIPER_SHOT_RANGE_THRESHOLD = 10000000;

    /// <summary>
    /// Taken from the type in InitializeOtherObjeect. Render may replace it with the offroad
    /// wormhole animator, and types flagged DiesWithAnimatorNonSim are marked for removal once its
    /// counter reports HasHitEnd.
    /// </summary>
    public ForegroundObjectAnimator Animator;

    /// <summary>
    /// Per-type data shared by every object of the same type through OtherObjectTypeData.List. It
    /// decides which planet list the object joins in the CurrentPlanet setter, so it must not
    /// change while the object sits on a planet.
    /// </summary>
    public OtherObjectTypeData TypeData;
    /// <summary>
    /// Created only when the type needs it. Shot and wormhole data hang off it, and the shot,
    /// wormhole and capsule paths below read it without a null check, so those types must have it.
    /// </summary>
    public OtherObjectMobileData MobileData;
    /// <summary>
    /// Degree copy of RotationRadians, refreshed only by the property setter, so Render can pass
    /// degrees without converting on every frame.
    /// </summary>
    private float rotationDegreesNonSim;

    /// <summary>
    /// Center of the object in game units; movement, emission delay and knockback all write here,
    /// and display bounds are built around it.
    /// </summary>
    public ZenmevelPoint LocationCenter = ZenmevelPoint.Create(0, 0);

    /// <summary>
    /// Scratch arrays used only inside one beam pass of DoShotHit and shared by every instance.
    /// Each grows to twice the needed length when too small, and every slot is set back to null
    /// after the pass so no references survive between hits.
    /// </summary>
    private static ForegroundObject[] objectsInTheLineOfFire = null;
    private static ForegroundObject[] objectsInTheLineOfFireSortedByRange = null;
    /// <summary>
    /// Force fields already placed in the line of fire during one sub-beam, so a field reached
    /// through several protected units is listed only once; cleared before and after each sub-beam.
    /// </summary>
    private static readonly List<ForegroundObject> forcefieldsInvolvedInBeam = new List<ForegroundObject>();

    /// <summary>
    /// Scratch list used both for an area shot's secondary targets and for overload damage on
    /// death; each user clears it before filling and after finishing.
    /// </summary>
    private static readonly List<ForegroundObject> possibleTargetsForRandomSecondaryDamage = new List<ForegroundObject>();
    /// <summary>
    /// Backing field for RotationRadians; write it only through the property so the cached degrees
    /// stay in step.
    /// </summary>
    private FInt rotationRadians = Mat.Zero;
    #endregion

    #region non-simulation flags that don't need to be saved

    /// <summary>
    /// Marks the object for removal; MoveOther, MoveNonSim and Render all stop early once it is
    /// set.
    /// </summary>
    public bool ToBeRemoved = false;
    /// <summary>
    /// Set by RemovalEventCleanup so a second call does nothing.
    /// </summary>
    public bool HasBeenRemoved = false;

    public bool DidRender = false;

    #endregion


    public FInt RotationRadians
    {
        get { return rotationRadians; }
        // Compares raw fixed-point values, so assigning an unchanged angle skips the degree
        // conversion; any other assignment updates both the radians and the cached degrees.
        set
        {
            if (rotationRadians.RawValue == value.RawValue)
                return;
            rotationRadians = value;
            rotationDegreesNonSim = value.ToFloatNonSimRadiansToDegrees();
        }
    }

    #region methods run before saving

    /// <summary>
    /// Returns a square whose top-left corner is the center minus Radius on each axis and whose
    /// width and height are both Radius2X. With center (100,200), Radius 50 and Radius2X 100 that
    /// gives (50,150,100,100).
    /// </summary>
    public ZenmevelRectangle CalculateDisplayBounds()
    {
        return ZenmevelRectangle.Create(LocationCenter.X - TypeData.Radius,
            LocationCenter.Y - TypeData.Radius,
            TypeData.Radius2X,
            TypeData.Radius2X);
    }
    #endregion

    #region link methods

    public Planet currentPlanet;
    /// <summary>
    /// Moving the object between planets takes it out of the old planet's list, then changes the
    /// backing field, then adds it to the new planet's list. Capsules go to FgEnergyCapsules and
    /// wormholes to FgWormholes, both also to FgResources; every other type goes to exactly one of
    /// shots-and-explosions, moving, or other. A null on either side skips that half, so setting
    /// null only unregisters.
    /// </summary>
    public Planet CurrentPlanet
    {
        get
        {
            return currentPlanet;
        }
        set
        {
            // CurrentPlanet still returns the old planet inside this block because the backing
            // field is changed only after removal.
            if (currentPlanet != null)
            {
                switch (TypeData.Type)
                {
                    case ForegroundObjectType.EnergyCapsule:
                        CurrentPlanet.FgEnergyCapsules.Remove(this);
                        CurrentPlanet.FgResources.Remove(this);
                        break;
                    case ForegroundObjectType.Wormhole:
                        CurrentPlanet.FgWormholes.Remove(this);
                        CurrentPlanet.FgResources.Remove(this);
                        break;
                    default:
                        // Shots and explosions are tested before movement, so a moving shot is
                        // filed in FgOtherShotsExplosions, not FgOtherMoving; the add branch below
                        // must keep the same order to find the same list.
                        if (TypeData.IsShot || TypeData.IsExplosion)
                            CurrentPlanet.FgOtherShotsExplosions.Remove(this);
                        else if (TypeData.MoveSpeed > 0 || TypeData.MovesNonSim)
                            CurrentPlanet.FgOtherMoving.Remove(this);
                        else
                            CurrentPlanet.FgOther.Remove(this);
                        break;
                }
            }
            currentPlanet = value;
            if (currentPlanet != null)
            {
                switch (TypeData.Type)
                {
                    case ForegroundObjectType.EnergyCapsule:
                        CurrentPlanet.FgEnergyCapsules.Add(this);
                        CurrentPlanet.FgResources.Add(this);
                        break;
                    case ForegroundObjectType.Wormhole:
                        CurrentPlanet.FgWormholes.Add(this);
                        CurrentPlanet.FgResources.Add(this);
                        break;
                    default:
                        if (TypeData.IsShot || TypeData.IsExplosion)
                            CurrentPlanet.FgOtherShotsExplosions.Add(this);
                        else if (TypeData.MoveSpeed > 0 || TypeData.MovesNonSim)
                            CurrentPlanet.FgOtherMoving.Add(this);
                        else
                            CurrentPlanet.FgOther.Add(this);
                        break;
                }
            }
        }
    }
    #endregion

    #region recycling methods


    /// <summary>
    /// Builds an object of the given type at a position and registers it on a planet. Mobile, shot
    /// and wormhole data are created only when the type asks for them, and the planet is assigned
    /// last so the object joins the planet's list with its position and animator already set.
    /// </summary>
    public OtherObject(int CenterX, int CenterY, Planet CurrentPlanet, ForegroundObjectType Type)
    {
        TypeData = OtherObjectTypeData.List[(int)Type];
        // The first object of a type fills that type's slot in the shared list, and every later
        // object of the type reuses that same instance.
        if (TypeData == null)
        {
            OtherObjectTypeData.List[(int)Type] = new OtherObjectTypeData(Type);
            this.TypeData = OtherObjectTypeData.List[(int)Type];
        }
        if (TypeData.NeedsMobileData)
            MobileData = new OtherObjectMobileData();
        // ShotData and WormholeData are attached to MobileData, so a type that needs either must
        // also need mobile data.
        if (TypeData.NeedsShotData)
            MobileData.ShotData = new OtherObjectShotData();
        if (TypeData.NeedsWormholeData)
            MobileData.WormholeData = new OtherObjectWormholeData();

        InitializeOtherObjeect(CenterX, CenterY);
        this.CurrentPlanet = CurrentPlanet;
    }


    /// <summary>
    /// Resets position, age, non-sim lifetime and animator; it does not touch the planet lists or
    /// the shot target, so a caller reusing an object must handle those separately.
    /// </summary>
    public void InitializeOtherObjeect(int CenterX, int CenterY)
    {
        LocationCenter = ZenmevelPoint.Create(CenterX, CenterY);
        if (MobileData != null)
        {
            MobileData.ExistedSinceGameSecond = Game.Instance.GameSecond;
            // Age is never stored below 1; an object created at game second 0 records 1.
            if (MobileData.ExistedSinceGameSecond < 1)
                MobileData.ExistedSinceGameSecond = 1;

            // MoveNonSim counts this down only while it is zero or more, so a type with a negative
            // starting value gets no time limit there.
            MobileData.RemainingSecondsNonSim = TypeData.StartingRemainingSecondsNonSim;
        }
        Animator = TypeData.GetAnimatorForUse();
    }

    #endregion


    #region simulation
    /// <summary>
    /// One simulation step. Shots first check their target: a target on another planet is hit at
    /// once, a lost target is replaced from the shooter's list or the shot expires, and every 25th
    /// step a shot too far from its target is dropped. Then come visibility delay, animator end,
    /// spin and emission delay, and finally a step toward DestinationPoint. RecalculateFull forces
    /// a fresh direction instead of reusing the cached step.
    /// </summary>
    public void MoveOther(bool RecalculateFull)
    {
        // Types that move only in non-sim are advanced by MoveNonSim instead.
        if (TypeData.MovesNonSim)
            return; //it moves in non-sim only, see below
        if (TypeData.IsShot)
        {
            // Shots recompute their step on every tick because their destination follows a moving
            // target.
            RecalculateFull = true;
            // A foreground target that has left this planet receives the hit immediately, with
            // cross-planet hits allowed; the shot then releases its damage booking and is marked
            // for removal.
            if (MobileData.ShotData.FGObjectToKill != null
                && MobileData.ShotData.FGObjectToKill.CurrentPlanet != CurrentPlanet)
            {
                DoShotHit(true);
                SetShotObjectToKill(null, null, false, 0, 0, null);
                ToBeRemoved = true;
                return;
            }
            else
            {
                //if anything is null, try to find a new target that is in range and actually still valid
                if (MobileData.ShotData.FGObjectToKill == null
                    || MobileData.ShotData.FGObjectToKill.ToBeRemoved
                    || MobileData.ShotData.FGObjectToKill.CurrentPlanet != CurrentPlanet)
                {
                    // A replacement is searched only when both the foreground target and the
                    // other-object target are missing, removed or off this planet.
                    if (MobileData.ShotData.OtherObjectToKill == null
                        || MobileData.ShotData.OtherObjectToKill.ToBeRemoved
                        || MobileData.ShotData.OtherObjectToKill.CurrentPlanet != CurrentPlanet)
                    {
                        //This is our fallback in case we can't find a new target, after first SetShotObjectToKill
                        bool DoRemoveShotIfCountered = true;
                        //If we didn't have permission to find a new guy, then don't try.
                        if (MobileData.ShotData.ShotBy != null)
                        {
                            // Retargeting needs both a shooter and a type that allows it; the
                            // candidates are the shooter's BestObjectsToKillWorking list, which is
                            // read in order.
                            if (TypeData.CanAcquireNewTargetIfFirstGoesAway)
                            {
                                ForegroundObject shotBy = MobileData.ShotData.ShotBy;
                                if (shotBy != null)
                                {
                                    List<ForegroundObject> objectsBySpeed = shotBy.BestObjectsToKillWorking;
                                    if (objectsBySpeed != null)
                                    {
                                        ForegroundObject workingTarget = null;
                                        int range = 0;
                                        ForegroundObject theoreticalBlockingForceField = null;
                                        ForegroundObject obstructorShield = null;
                                        ForegroundObject exoShield = null;
                                        ForegroundObject counterShooter = null;
                                        ForegroundObject exoObstructorShield = null;
                                        // Dead, removed, off-planet and regenerating candidates
                                        // are skipped. A later candidate replaces the current pick
                                        // only when it is more than 500 closer by
                                        // Mat.VeryBasicWrongRange: with a pick at 3000, a
                                        // candidate at 2600 is ignored and one at 2400 wins. A
                                        // candidate for which the shooter reports a counter
                                        // shooter is skipped.
                                        for (int i = 0; i < objectsBySpeed.Count; i++)
                                        {
                                            ForegroundObject potentialTarget = objectsBySpeed[i];
                                            if (potentialTarget.ToBeRemoved
                                                || potentialTarget.CurrentPlanet != CurrentPlanet
                                                || potentialTarget.Health <= 0
                                                || potentialTarget.ToBeRegeneratedOnAnotherPlanet)
                                                continue;
                                            int theoreticalRange = Mat.VeryBasicWrongRange(this.LocationCenter, potentialTarget.LocationCenter);
                                            if (workingTarget == null || theoreticalRange + 500 < range)
                                            {
                                                int counterResult;
                                                shotBy.GetCounterShooterIfAny(potentialTarget, ref exoShield, ref counterShooter, ref exoObstructorShield, out counterResult);
                                                if (counterShooter != null)
                                                    continue;

                                                workingTarget = potentialTarget;
                                                range = theoreticalRange;
                                                obstructorShield = exoObstructorShield;
                                                // When an obstructor shield stands in front of the
                                                // pick, the counter query is repeated against that
                                                // shield, so exoShield reflects what would block a
                                                // shot aimed at the shield itself.
                                                if (obstructorShield != null)
                                                    shotBy.GetCounterShooterIfAny(obstructorShield, ref exoShield, ref counterShooter, ref exoObstructorShield, out counterResult);
                                                // Besides the close-enough stop, the search also
                                                // ends as soon as the pick, or the shield in front
                                                // of it, attracts all incoming missiles, so such
                                                // units win over anything later in the list.
                                                theoreticalBlockingForceField = exoShield;
                                                //If we are close enough to the entry in this list (which is the fastest target available), then just stop; no sense in trying to find something faster
                                                if (range <= 500 || workingTarget.UnitData.Immutable.AttractsAllIncomingMissiles || (obstructorShield != null && obstructorShield.UnitData.Immutable.AttractsAllIncomingMissiles))
                                                    break;
                                            }
                                        }
                                        if (workingTarget != null)
                                        {
                                            //We found a valid target! Wa-hey!
                                            DoRemoveShotIfCountered = false;
                                            int ShotDamage = 0;
                                            int ShotEngineDamage = 0;
                                            bool IsInstaKilling = false;
                                            int FinalDamageDoneIfAnyEvenIfUnderFriendlyForcefield = 0;
                                            // Damage is computed for the chosen candidate; the
                                            // call takes workingTarget by reference. The shot is
                                            // then aimed at the obstructor shield if there is one,
                                            // otherwise at that target, and its damage is booked
                                            // on it through SetShotObjectToKill.
                                            shotBy.ComputeShotDamage(ref workingTarget,
                                                obstructorShield,
                                                ref ShotDamage,
                                                ref ShotEngineDamage,
                                                ref IsInstaKilling,
                                                ref FinalDamageDoneIfAnyEvenIfUnderFriendlyForcefield,
                                                false,
                                                false);
                                            workingTarget = (obstructorShield == null ? workingTarget : obstructorShield);
                                            SetShotObjectToKill(workingTarget, null, false, ShotDamage, ShotEngineDamage, theoreticalBlockingForceField);
                                            // With a blocking shield found, the shot records a
                                            // circle where it will be stopped: the field's current
                                            // radius around the field if it creates a force field,
                                            // otherwise the new target's lone-unit radius around
                                            // the target. The movement code explodes the shot when
                                            // it enters this circle.
                                            if (theoreticalBlockingForceField != null)
                                            {
                                                if (theoreticalBlockingForceField.UnitData.Immutable.CreatesForceField)
                                                {
                                                    MobileData.ShotData.ShotBlockedRadius = theoreticalBlockingForceField.CurrentForceFieldRadius;
                                                    MobileData.ShotData.ShotBlockedCenter = theoreticalBlockingForceField.LocationCenter;
                                                }
                                                else
                                                {
                                                    MobileData.ShotData.ShotBlockedRadius = workingTarget.UnitData.Immutable.LoneUnitRadius;
                                                    MobileData.ShotData.ShotBlockedCenter = workingTarget.LocationCenter;
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // When no replacement was found and the shooter's recharge is above 1,
                            // it has no secondary shots, the shot is not being countered and the
                            // weapon is not a per-frame beam, the shooter's recharge is set to 1.
                            if (DoRemoveShotIfCountered
                                && MobileData.ShotData.ShotBy.AttackRechargeSeconds > 1
                                && MobileData.ShotData.ShotBy.GetEffectiveNumberOfSecondaryShots() == 0
                                && !MobileData.ShotData.IsShotBeingCountered
                                && !MobileData.ShotData.ShotBy.UnitData.Immutable.BeamWeaponUsesPerFrameLogic)
                            {
                                //So that counters maintain their proper rhythm
                                MobileData.ShotData.ShotBy.AttackRechargeSeconds = 1;
                            }
                        }
                        // Reached when there is no valid target and none was found, including when
                        // there is no shooter or retargeting is not allowed; the shot releases its
                        // booking and is removed.
                        if (DoRemoveShotIfCountered)
                        {
                            SetShotObjectToKill(null, null, false, 0, 0, null);
                            ToBeRemoved = true;
                            return;
                        }
                    }
                }
                // The reach test runs on every 25th call (the counter must pass 24) and is skipped
                // for counter shots and shots being countered.
                MobileData.CheckSkipCount++;
                if (MobileData.CheckSkipCount > 24
                    && !MobileData.ShotData.IsCounterShot
                    && !MobileData.ShotData.IsShotBeingCountered)
                    //we do this latter condition because we kind of want to force it to continue along
                    //after the initial object is gone, until it can't possibly reach that point before
                    //the initial object is back... we can assume it did reach that point, since the object being countered
                    //must have moved in that little time
                {
                    MobileData.CheckSkipCount = 0;
                    // Allowed reach is the shot's attack range plus the target's lone-unit radius
                    // plus 10000; with range 5000 and radius 200 a target more than 15200 away by
                    // the approximate distance ends the shot.
                    int checkRange = MobileData.ShotData.ShotAttackRange + (MobileData.ShotData.FGObjectToKill == null ? 0 : MobileData.ShotData.FGObjectToKill.UnitData.Immutable.LoneUnitRadius) + 10000;
                    if (MobileData.ShotData.FGObjectToKill != null)
                    {
                        if (Mat.ApproxDistanceBetweenPointsFast(LocationCenter, MobileData.ShotData.FGObjectToKill.LocationCenter, checkRange) > checkRange)
                        {
                            SetShotObjectToKill(null, null, false, 0, 0, null);
                            ToBeRemoved = true;
                            return;
                        }
                    }
                    else if (MobileData.ShotData.OtherObjectToKill != null)
                    {
                        if (Mat.ApproxDistanceBetweenPointsFast(LocationCenter, MobileData.ShotData.OtherObjectToKill.LocationCenter, checkRange) > checkRange)
                        {
                            SetShotObjectToKill(null, null, false, 0, 0, null);
                            ToBeRemoved = true;
                            return;
                        }
                    }
                }
            }
        }
        // While the visibility delay lasts, the object neither moves nor spins, and Render draws
        // nothing.
        if (MobileData.VisibilityDelay > 0)
        {
            MobileData.VisibilityDelay--;
            return;
        }
        // Types tied to their animation are marked for removal here once the animator has played
        // to its end.
        if (TypeData.DiesWithAnimatorNonSim)
        {
            if (Animator != null && Animator.counter.HasHitEnd)
                ToBeRemoved = true;
        }
        if (ToBeRemoved)
            return;

        // Spin adds the type's rotation speed each tick; once past a full turn the angle restarts
        // at one step instead of subtracting a full turn.
        if (TypeData.OtherRotationSpeed > 0)
        {
            RotationRadians += TypeData.OtherRotationSpeed;
            if (RotationRadians > Mat.TwoPIF)
                RotationRadians = TypeData.OtherRotationSpeed;
        }
        // During the emission delay the shot sits on its shooter's center and counts down by this
        // frame's fraction of a second; if the shooter is gone the delay ends at once and the shot
        // starts moving next tick.
        if (TypeData.IsShot && MobileData.ShotData.RemainingEmissionDelayInPartsOfASecond > Mat.Zero)
        {
            if (MobileData.ShotData.ShotBy != null)
            {
                MobileData.ShotData.RemainingEmissionDelayInPartsOfASecond -= Game.Instance.Options.Performance.PercentOfSecondPerFrame;
                this.LocationCenter = MobileData.ShotData.ShotBy.LocationCenter;
            }
            else
            {
                MobileData.ShotData.RemainingEmissionDelayInPartsOfASecond = Mat.Zero;
            }
        }
        else
        {
            // Movement needs a positive type speed and a non-empty destination; otherwise IsMoving
            // is cleared and the position stays.
            if (TypeData.MoveSpeed > 0 && !Mat.IsPointEmpty(MobileData.DestinationPoint))
            {
                int x = LocationCenter.X;
                int y = LocationCenter.Y;
                ZenmevelPoint startingPoint = LocationCenter;
                // FinalMoveSpeed starts at the type speed; for shots that are neither blocked nor
                // countered it is raised below so the shot can catch a moving target.
                int FinalMoveSpeed = TypeData.MoveSpeed;
                //Check for catch-up based on the relative speed of the target compared to us
                //we check for TypeData.IsShot because if the TypeData.MoveSpeed was <= 0, we couldn't be in this code at all
                if (TypeData.IsShot && !MobileData.ShotData.IsShotBlocked && !MobileData.ShotData.IsShotBeingCountered)
                {
                    // Target speed comes from MoveSpeedTable at the target's EffectiveMoveSpeed
                    // (raw MoveSpeed for other-object targets), and likewise for a tractor beam
                    // holding it; each is padded by 40. Combat style doubles or quadruples all
                    // three, and the shot uses the largest. Example: type speed 100 and table
                    // speed 80 give 120; under Blitz that is 400 against 480, so 480.
                    int TargetSpeed = 0;
                    int HeldSpeed = 0;
                    if (MobileData.ShotData.FGObjectToKill != null)
                    {
                        TargetSpeed = MobileData.ShotData.FGObjectToKill.EffectiveMoveSpeed;
                        TargetSpeed = Game.Instance.Options.Performance.MoveSpeedTable[TargetSpeed];
                        if (MobileData.ShotData.FGObjectToKill.HeldByTractorBeam != null)
                        {
                            HeldSpeed = MobileData.ShotData.FGObjectToKill.HeldByTractorBeam.EffectiveMoveSpeed;
                            HeldSpeed = Game.Instance.Options.Performance.MoveSpeedTable[HeldSpeed];
                        }
                    }
                    else if (MobileData.ShotData.OtherObjectToKill != null)
                    {
                        TargetSpeed = MobileData.ShotData.OtherObjectToKill.TypeData.MoveSpeed;
                    }
                    TargetSpeed += 40; //do some padding speed to make sure we're definitely outpacing normal speed... while not *quite* too much, as the rest is covered by the circular collision essentially
                    HeldSpeed += 40; //do some padding speed to make sure we're definitely outpacing normal speed

                    switch (Game.Instance.Options.CurrentCombatStyle)
                    {
                        case CombatStyle.FastAndDangerous:
                            FinalMoveSpeed <<= 1;
                            TargetSpeed <<= 1;
                            HeldSpeed <<= 1;
                            break;
                        case CombatStyle.Blitz:
                            FinalMoveSpeed <<= 2;
                            TargetSpeed <<= 2;
                            HeldSpeed <<= 2;
                            break;
                    }

                    if (TargetSpeed > FinalMoveSpeed)
                        FinalMoveSpeed = TargetSpeed;
                    if (HeldSpeed > FinalMoveSpeed)
                        FinalMoveSpeed = HeldSpeed;
                }
                // mainDistance only decides whether to recalculate and whether the shot has
                // arrived; the step length itself is scaled by ApproxDistanceBetweenPointsFast
                // below.
                int mainDistance = Mat.VeryBasicWrongRange(startingPoint, MobileData.DestinationPoint); //very very rough approximation. Do not rely on this without sanity-checking it
                // The direction is recomputed when no step is cached, when a full recalculation is
                // asked for, or when the goal is within one step plus 10; otherwise the cached
                // step from the last recalculation is applied again.
                if ((MobileData.LastMovedX == 0 && MobileData.LastMovedY == 0)
                    || RecalculateFull
                    || mainDistance < FinalMoveSpeed + 10 /*approx accuracy is too high close to the goal, so we need to recalculate regularly there*/)
                {
                    /*We can skip recalcuations of angles because most of the angles are static, and we 
                     * only need to recalculate when a large fraction of the angle will be skipped in that one calc 
                     * WE CAN'T TEST THE ACTUAL ANGLE, BECAUSE ANGLES ARE EXPENSIVE TO COMPUTE!!! SO THIS LOGIC IS REQUIRED!
                     * JUST TRUST IT!! */
                    ZenmevelPoint thisDestination = MobileData.DestinationPoint;
                    // Each axis starts with its full gap and is cut to speed times gap over
                    // distance, so the object never overshoots an axis. Example: gaps (300,400),
                    // distance about 500 and speed 50 give a step of (30,40). If the scaled step
                    // rounds to 0 while speed is nonzero, that axis still moves 1, so a steep path
                    // keeps advancing on its short axis.
                    int xDistance = Math.Abs(startingPoint.X - thisDestination.X);
                    int yDistance = Math.Abs(startingPoint.Y - thisDestination.Y);
                    int xMove = xDistance;
                    int yMove = yDistance;
                    int newXMove;
                    int newYMove;
                    // A zero x gap skips the division and gives the whole speed to y; the y gap
                    // still caps it below.
                    if (xMove == 0)
                    {
                        //Angle is 90
                        newXMove = 0;
                        newYMove = FinalMoveSpeed;
                    }
                    else
                    {
                        //general case of SOH CAH TOA
                        FInt moveFInt = (FInt)FinalMoveSpeed;
                        FInt mainDistanceFInt = (FInt)Mat.ApproxDistanceBetweenPointsFast(startingPoint, thisDestination, -1);
                        newXMove = ((moveFInt * xMove) / mainDistanceFInt).ToInt();
                        newYMove = ((moveFInt * yMove) / mainDistanceFInt).ToInt();
                    }
                    bool ApplyPlusForX = startingPoint.X < thisDestination.X;
                    if (xMove > newXMove)
                    {
                        if (newXMove == 0 && FinalMoveSpeed != 0)
                        {
                            xMove = 1;
                        }
                        else
                        {
                            xMove = newXMove;
                        }
                    }

                    bool ApplyPlusForY = startingPoint.Y < thisDestination.Y;
                    if (yMove > newYMove)
                    {
                        if (newYMove == 0 && FinalMoveSpeed != 0)
                        {
                            yMove = 1;
                        }
                        else
                        {
                            yMove = newYMove;
                        }
                    }

                    // Facing is updated only while the goal is farther than the object's radius,
                    // so it does not snap around as it arrives.
                    if (mainDistance > TypeData.Radius)
                    {
                        if (xDistance == 0)
                        {
                            if (yDistance == 0)
                            {
                                //no angle
                                RotationRadians = Mat.CommonRotationAngleRadians_0;
                            }
                            else if (ApplyPlusForY)
                            {
                                //90 degrees
                                RotationRadians = Mat.CommonRotationAngleRadians_90;
                            }
                            else
                            {
                                //270 degrees
                                RotationRadians = Mat.CommonRotationAngleRadians_270;
                            }
                        }
                        else if (yDistance == 0)
                        {
                            if (ApplyPlusForX)
                            {
                                //0 degrees
                                RotationRadians = Mat.CommonRotationAngleRadians_0;
                            }
                            else
                            {
                                //180 degress
                                RotationRadians = Mat.CommonRotationAngleRadians_180;
                            }

                        }
                        else
                        {
                            //both distances are > 0
                            //So, we need to figure out where in the axes intercept we are.
                            bool YLessThanX = yDistance < xDistance;
                            // With both gaps nonzero, the quadrant comes from the move direction
                            // and the octant from whether the y gap is smaller than the x gap. The
                            // smaller gap divided by the larger, a value from 0 to 1, indexes
                            // SlopeToAngleConversionTable_InRawFIntUnits by its raw FInt value;
                            // octants that count back from the next 45-degree mark use one minus
                            // that ratio. Example: a move toward +x,+y with gaps 400 and 100
                            // starts at 0 and adds the entry for 100/400.
                            FInt angle;
                            if (ApplyPlusForY)
                            {
                                if (ApplyPlusForX)
                                {
                                    if (YLessThanX)
                                    {
                                        angle = Mat.CommonRotationAngleRadians_0;
                                        angle.RawValue += Mat.SlopeToAngleConversionTable_InRawFIntUnits[((FInt)yDistance / (FInt)xDistance).RawValue];
                                    }
                                    else
                                    {
                                        angle = Mat.CommonRotationAngleRadians_45;
                                        angle.RawValue += Mat.SlopeToAngleConversionTable_InRawFIntUnits[(Mat.One - ((FInt)xDistance / (FInt)yDistance)).RawValue];
                                    }
                                }
                                else
                                {
                                    if (YLessThanX)
                                    {
                                        angle = Mat.CommonRotationAngleRadians_135;
                                        angle.RawValue += Mat.SlopeToAngleConversionTable_InRawFIntUnits[(Mat.One - ((FInt)yDistance / (FInt)xDistance)).RawValue];
                                    }
                                    else
                                    {
                                        angle = Mat.CommonRotationAngleRadians_90;
                                        angle.RawValue += Mat.SlopeToAngleConversionTable_InRawFIntUnits[((FInt)xDistance / (FInt)yDistance).RawValue];
                                    }
                                }
                            }
                            else
                            {
                                if (ApplyPlusForX)
                                {
                                    if (YLessThanX)
                                    {
                                        angle = Mat.CommonRotationAngleRadians_315;
                                        angle.RawValue += Mat.SlopeToAngleConversionTable_InRawFIntUnits[(Mat.One - ((FInt)yDistance / (FInt)xDistance)).RawValue];
                                    }
                                    else
                                    {
                                        angle = Mat.CommonRotationAngleRadians_270;
                                        angle.RawValue += Mat.SlopeToAngleConversionTable_InRawFIntUnits[((FInt)xDistance / (FInt)yDistance).RawValue];
                                    }
                                }
                                else
                                {
                                    if (YLessThanX)
                                    {
                                        angle = Mat.CommonRotationAngleRadians_180;
                                        angle.RawValue += Mat.SlopeToAngleConversionTable_InRawFIntUnits[((FInt)yDistance / (FInt)xDistance).RawValue];
                                    }
                                    else
                                    {
                                        angle = Mat.CommonRotationAngleRadians_225;
                                        angle.RawValue += Mat.SlopeToAngleConversionTable_InRawFIntUnits[(Mat.One - ((FInt)xDistance / (FInt)yDistance)).RawValue];
                                    }
                                }
                            }
                            RotationRadians = angle;
                        }
                    }
                    // Signs come from the comparisons above, so each axis moves toward the
                    // destination.
                    if (ApplyPlusForX)
                        x = x + xMove;
                    else
                        x = x - xMove;
                    if (ApplyPlusForY)
                        y = y + yMove;
                    else
                        y = y - yMove;
                    // The arrival test compares the position from before this step. A shot with a
                    // live target also counts as arrived once within one step, since its
                    // destination keeps moving.
                    bool hasReachedDestination = LocationCenter == MobileData.DestinationPoint;
                    if (!hasReachedDestination && TypeData.IsShot)
                    {
                        if (MobileData.ShotData.FGObjectToKill != null ||
                            MobileData.ShotData.OtherObjectToKill != null)
                        {
                            hasReachedDestination = mainDistance <= FinalMoveSpeed;
                        }
                    }
                    if (hasReachedDestination)
                    {
                        // On arrival the destination is set to (0,0); types flagged
                        // RemovedAtDestination are also marked for removal.
                        if (TypeData.RemovedAtDestination)
                        {
                            ToBeRemoved = true;
                            MobileData.DestinationPoint = ZenmevelPoint.Create(0, 0);
                        }
                        else
                        {
                            MobileData.DestinationPoint = ZenmevelPoint.Create(0, 0);
                        }
                    }
                    else if (TypeData.IsShot)
                    {
                        // Otherwise a shot's destination follows its target's current center,
                        // provided the target is still on this planet.
                        if (MobileData.ShotData.FGObjectToKill != null
                            && MobileData.ShotData.FGObjectToKill.CurrentPlanet == CurrentPlanet)
                        {
                            MobileData.DestinationPoint = MobileData.ShotData.FGObjectToKill.LocationCenter;
                        }
                        else if (MobileData.ShotData.OtherObjectToKill != null
                            && MobileData.ShotData.OtherObjectToKill.CurrentPlanet == CurrentPlanet)
                        {
                            MobileData.DestinationPoint = MobileData.ShotData.OtherObjectToKill.LocationCenter;
                        }
                    }
                    // IsMoving and the cached step come from the new position against the old one;
                    // the cache is what non-recalculating ticks apply.
                    MobileData.IsMoving = (x != LocationCenter.X) || (y != LocationCenter.Y);
                    MobileData.LastMovedX = x - LocationCenter.X;
                    MobileData.LastMovedY = y - LocationCenter.Y;
                }
                else
                {
                    x += MobileData.LastMovedX;
                    y += MobileData.LastMovedY;
                }

                if (MobileData.IsMoving)
                {
                    // Before committing the move, a shot with a recorded block circle that is not
                    // a counter shot tests the new position offset by its radius on both axes;
                    // inside the circle it explodes as blocked, exactly on its center, and is
                    // removed without moving.
                    if (TypeData.IsShot
                        && MobileData.ShotData.ShotBlockedRadius > 0
                        && !MobileData.ShotData.IsCounterShot
                        && Mat.ApproxDistanceBetweenPointsFast(ZenmevelPoint.Create(x + TypeData.Radius, y + TypeData.Radius), MobileData.ShotData.ShotBlockedCenter, MobileData.ShotData.ShotBlockedRadius) <= MobileData.ShotData.ShotBlockedRadius)
                    {
                        ExplodeNonSim(true, true);
                        ToBeRemoved = true;
                    }
                    else
                    {
                        LocationCenter = ZenmevelPoint.Create(x, y);
                    }
                }
            }
            else
            {
                MobileData.IsMoving = false;
            }
        }
    }

    #endregion

    #region non simulation

    /// <summary>
    /// Per-frame, real-time counterpart of MoveOther for non-sim objects: counts the lifetime down
    /// by real frame time, removes the object when the lifetime runs out or its animation ends, and
    /// spins it as MoveOther does. It reads MobileData without a null check.
    /// </summary>
    public void MoveNonSim()
    {
        if (MobileData.RemainingSecondsNonSim >= 0)
        {
            // A lifetime that starts at zero still enters here, goes negative on the first frame
            // and removes the object.
            MobileData.RemainingSecondsNonSim -= Game.Instance.RealFullDeltaTime;
            if (MobileData.RemainingSecondsNonSim <= 0)
                ToBeRemoved = true;
        }

        if (TypeData.DiesWithAnimatorNonSim)
        {
            if (Animator != null && Animator.counter.HasHitEnd)
                ToBeRemoved = true;
        }
        if (ToBeRemoved)
            return;


        if (TypeData.OtherRotationSpeed > 0)
        {
            RotationRadians += TypeData.OtherRotationSpeed;
            if (RotationRadians > Mat.TwoPIF)
                RotationRadians = TypeData.OtherRotationSpeed;
        }
    }
    #endregion

    #region Removal Handling
    /// <summary>
    /// Runs once per removal: unregisters from the planet's lists by setting the planet to null,
    /// then, for shots that still have a target, releases the incoming-damage booking so the
    /// target's totals no longer count this shot.
    /// </summary>
    public void RemovalEventCleanup()
    {
        if (HasBeenRemoved == true)
            return; //already done it!
        HasBeenRemoved = true;

        CurrentPlanet = null;

        //Clear them up
        if (MobileData != null &&
            MobileData.ShotData != null)
        {
            if (MobileData.ShotData.FGObjectToKill != null
                || MobileData.ShotData.OtherObjectToKill != null)
                this.SetShotObjectToKill(null, null, false, 0, 0, null);

        }
    }
    #endregion

    #region Explosions

    /// <summary>
    /// Only shots explode. ExplodeOnCenter places the explosion exactly on the shot; otherwise each
    /// axis gets a small offset from the non-sim random source.
    /// </summary>
    public void ExplodeNonSim(bool WasBlocked, bool ExplodeOnCenter)
    {
        if (TypeData.IsShot == false)
            return;
        MersenneTwister random = Configuration.NonSimRandom;
        AddExplosionNonSim(LocationCenter.X + (ExplodeOnCenter ? 0 : random.Next(-4, 4)), LocationCenter.Y + (ExplodeOnCenter ? 0 : random.Next(-4, 4)), WasBlocked);
    }
    /// <summary>
    /// A blocked shot spawns ExplosionShotBlocked, any other spawns ShieldBlock, each on the shot's
    /// planet with a random facing from the non-sim random source.
    /// </summary>
    private void AddExplosionNonSim(int X, int Y, bool WasBlocked)
    {
        OtherObject added = DatabaseContent.GetNewReusableObject(X, Y, CurrentPlanet, WasBlocked ? ForegroundObjectType.ExplosionShotBlocked : ForegroundObjectType.ShieldBlock);
        added.RotationRadians = Mat.DegreesToRadiansF((FInt)Configuration.NonSimRandom.Next(0, 360));
    }
    #endregion

    #region Link in our Shot Target

    /// <summary>
    /// Points the shot at a new target and moves its damage booking. The old booking is removed
    /// from the object it was added to, the new values are stored, and the new booking is added
    /// only for an unblocked, uncountered foreground target with positive damage. Non-shots are
    /// ignored.
    /// </summary>
    public void SetShotObjectToKill(ForegroundObject FGTarget, OtherObject OtherTarget, bool IsShotBlocked, int ShotDamage, int ShotEngineDamage, ForegroundObject ShotBlockedForceField)
    {
        // When both targets are given, the foreground target wins.
        if (FGTarget != null && OtherTarget != null)
            OtherTarget = null; //sanity checking

        if (!TypeData.IsShot)
            return;
        // Repeating the same targets returns here, so the damage and block values passed in are
        // ignored in that case.
        if (this.MobileData.ShotData.FGObjectToKill == FGTarget &&
            this.MobileData.ShotData.OtherObjectToKill == OtherTarget)
            return;  //already set

        if (this.MobileData.ShotData.FGObjectToKill != null)
        {
            // The booking is removed from the blocking force field when one is stored, else from
            // the target; this runs before ShotBlockedForceField is overwritten so removal uses
            // the same object the earlier add used.
            ForegroundObject ObjectAlreadySet = MobileData.ShotData.ShotBlockedForceField == null ? MobileData.ShotData.FGObjectToKill : MobileData.ShotData.ShotBlockedForceField;
            if (ObjectAlreadySet != null)
            {
                if (ObjectAlreadySet.TargetedByShots != null &&
                    ObjectAlreadySet.TargetedByShots.Contains(this))
                    ObjectAlreadySet.TargetedByShots.Remove(this);
                if (MobileData.ShotData.ShotAttackRange > SNIPER_SHOT_RANGE_THRESHOLD)
                    ObjectAlreadySet.SniperIncomingShotDamage -= MobileData.ShotData.ShotDamage;
                else
                    ObjectAlreadySet.NonSniperIncomingShotDamage -= MobileData.ShotData.ShotDamage;
                ObjectAlreadySet.IncomingEngineDamage -= MobileData.ShotData.ShotEngineDamage;
                ObjectAlreadySet.RecalculateHealthAfter();
            }
        }

        this.MobileData.ShotData.IsShotBlocked = IsShotBlocked;
        // Blocked or countered shots store zero damage; since the add below also skips them, a
        // later removal for such a shot subtracts nothing.
        this.MobileData.ShotData.ShotDamage =
            (MobileData.ShotData.IsShotBlocked || MobileData.ShotData.IsShotBeingCountered) ? 0 : ShotDamage;
        this.MobileData.ShotData.ShotEngineDamage =
            (MobileData.ShotData.IsShotBlocked || MobileData.ShotData.IsShotBeingCountered) ? 0 : ShotEngineDamage;
        MobileData.ShotData.ShotBlockedForceField = ShotBlockedForceField;
        this.MobileData.ShotData.LastShotObjectToKillSetGameSecond =
            Game.Instance.GameSecond;
        this.MobileData.ShotData.FGObjectToKill = FGTarget;
        this.MobileData.ShotData.OtherObjectToKill = OtherTarget;

        // The booking adds the shot to TargetedByShots (list created on demand, never duplicated),
        // adds its damage to the sniper or non-sniper total by attack range, adds its engine
        // damage, and has the target recalculate its expected health.
        if (this.MobileData.ShotData.FGObjectToKill != null)
        {
            ForegroundObject ObjectToSetForIncoming = (MobileData.ShotData.ShotBlockedForceField == null ? MobileData.ShotData.FGObjectToKill : MobileData.ShotData.ShotBlockedForceField);
            if (ObjectToSetForIncoming != null
                && !MobileData.ShotData.IsShotBlocked
                && !MobileData.ShotData.IsShotBeingCountered
                && MobileData.ShotData.ShotDamage > 0)
            {
                if (ObjectToSetForIncoming.TargetedByShots == null)
                    ObjectToSetForIncoming.TargetedByShots = new List<OtherObject>();
                if (!ObjectToSetForIncoming.TargetedByShots.Contains(this))
                    ObjectToSetForIncoming.TargetedByShots.Add(this);
                if (MobileData.ShotData.ShotAttackRange > OtherObject.SNIPER_SHOT_RANGE_THRESHOLD)
                    ObjectToSetForIncoming.SniperIncomingShotDamage += MobileData.ShotData.ShotDamage;
                else
                    ObjectToSetForIncoming.NonSniperIncomingShotDamage += MobileData.ShotData.ShotDamage;
                ObjectToSetForIncoming.IncomingEngineDamage += MobileData.ShotData.ShotEngineDamage;
                ObjectToSetForIncoming.RecalculateHealthAfter();
            }
        }
    }
    #endregion

    #region Do Shot Stuff

    /// <summary>
    /// Applies a shot's impact. An other-object target is simply destroyed. For a foreground target
    /// the target may first turn to attack the shooter; then, for same-planet hits only, beams
    /// sweep their line and return, railguns record aim points and fall through, and area shots
    /// damage their radius and return. Everything else gets the direct hit at the end.
    /// AllowHitIfOnAnotherPlanet lets a hit land across planets but skips the weapon-specific
    /// paths.
    /// </summary>
    public void DoShotHit(bool AllowHitIfOnAnotherPlanet)
    {
        bool ShowEnemyShieldMessage = false;

        if (MobileData.ShotData.OtherObjectToKill != null)
        {
            if (MobileData.ShotData.OtherObjectToKill.ToBeRemoved)
                return;

            //if we're on another planet
            if (MobileData.ShotData.OtherObjectToKill.CurrentPlanet != CurrentPlanet)
            {
                if (AllowHitIfOnAnotherPlanet)
                    ShowEnemyShieldMessage = true;
                else
                    return;
            }
            // Hitting an other object clears its own target booking, explodes it on its center and
            // marks it for removal.
            MobileData.ShotData.OtherObjectToKill.SetShotObjectToKill(null, null, false, 0, 0, null);
            MobileData.ShotData.OtherObjectToKill.ExplodeNonSim(false, true);
            MobileData.ShotData.OtherObjectToKill.ToBeRemoved = true;
            return;
        }
        else
        {
            // A missing or removed foreground target means no hit at all.
            if (MobileData.ShotData.FGObjectToKill == null ||
                MobileData.ShotData.FGObjectToKill.ToBeRemoved)
                return;

            //if we're on another planet
            if (MobileData.ShotData.FGObjectToKill.CurrentPlanet != CurrentPlanet)
            {
                if (AllowHitIfOnAnotherPlanet)
                    ShowEnemyShieldMessage = true;
                else
                    return;
            }

            //ApplyShotRemoteAutoTargeting
            if (MobileData.ShotData.FGObjectToKill.ObjectToKill == null &&
                MobileData.ShotData.FGObjectToKill.UnitData.AttackPower > 0)
            {
                // When the target has no current target, can attack and is not under an Attack
                // command, it turns on the shooter if it is attack-moving and may auto-target the
                // shooter, or if it is AI-owned. A further filter requires a mobile, non-melee
                // target without a player-set destination, a shooter that is neither an
                // Astro_Train nor a sniper, and a shot with no recorded block.
                if (MobileData.ShotData.FGObjectToKill.CurrentCommands == null ||
                    MobileData.ShotData.FGObjectToKill.CurrentCommands.Count == 0 ||
                    MobileData.ShotData.FGObjectToKill.CurrentCommands[0].Type != UnitCommandType.Attack)
                {
                    if ((MobileData.ShotData.FGObjectToKill.IsAttackMoving
                        && MobileData.ShotData.ShotBy != null
                        && MobileData.ShotData.ShotBy.UnitData.Immutable.GetIsAutoTargetable(MobileData.ShotData.FGObjectToKill,
                            MobileData.ShotData.FGObjectToKill.UnitData.Player))
                            ||
                            MobileData.ShotData.FGObjectToKill.UnitData.Player.Type == PlayerType.AI)
                    {
                        if (MobileData.ShotData.FGObjectToKill.EffectiveMoveSpeed > 0 //no static defense
                            && MobileData.ShotData.ShotBy != null
                            && !MobileData.ShotData.FGObjectToKill.UnitData.Immutable.ShotIsMelee
                            && !MobileData.ShotData.FGObjectToKill.IsDestinationSetByPlayer //We may add an option for this later, but I feel like for now it's fine
                            && MobileData.ShotData.ShotBy.UnitData.Immutable.ShipType != ShipType.Astro_Train
                            && !MobileData.ShotData.ShotBy.UnitData.Immutable.ShotIsSniper
                            && MobileData.ShotData.ShotBlockedForceField == null
                            && MobileData.ShotData.ShotBlockedRadius <= 0)
                        {
                            // Human-owned targets retarget only when they have no destination; AI
                            // targets retarget regardless.
                            if (Mat.IsPointEmpty(MobileData.ShotData.FGObjectToKill.DestinationPoint)
                                || MobileData.ShotData.FGObjectToKill.UnitData.Player.Type == PlayerType.AI)
                            {
                                MobileData.ShotData.FGObjectToKill.SetObjectToKill(MobileData.ShotData.ShotBy, true, "rtbs", true);
                            }
                        }
                    }
                }
            }

        }

        // Weapon-specific handling runs only for same-planet hits; cross-planet hits go straight
        // to the direct hit below.
        if (!ShowEnemyShieldMessage)
        {
            if (TypeData.Type == ForegroundObjectType.ShotBeamWeapon)
            {
                ForegroundObject beamer = MobileData.ShotData.ShotBy;
                ForegroundObject targetObj = MobileData.ShotData.FGObjectToKill;
                // A beam needs its shooter and either a target or re-aimable photon lance logic,
                // in which case it aims at the stored beam point; the shooter also needs a current
                // rollup to find enemies.
                if (beamer != null && (targetObj != null || beamer.UnitData.Immutable.BeamWeaponUsesReaimablePhotonLanceLogic))
                {
                    if (beamer.CurrentRollup != null)
                    {
                        int range = beamer.UnitData.Immutable.AttackRangeOuterAndRadius;

                        int rangeToEdge;
                        ZenmevelPoint newActual;
                        // newActual is the beam's aim end: the stored beam point when there is no
                        // target, a point on the beamer-to-target line from the current distance
                        // and the full range when the target is within range, else the target's
                        // center.
                        if (targetObj == null)
                        {
                            rangeToEdge = range;
                            newActual = beamer.BeamWeaponPoint;
                        }
                        else
                        {
                            rangeToEdge = Mat.ApproxDistanceBetweenPointsFast(beamer.LocationCenter, targetObj.LocationCenter, range);
                            if (rangeToEdge <= range)
                                newActual = Mat.GetPointOnLine(beamer.LocationCenter, targetObj.LocationCenter, rangeToEdge, range);
                            else
                                newActual = targetObj.LocationCenter;
                        }

                        List<ForegroundObject> enemyUnits = beamer.CurrentRollup.GetEnemyUnitsForObject(beamer, false);
                        // Beams whose strength is consumed spend a damage pool on everything along
                        // the line, nearest first, and are shortened to the last thing that used
                        // the pool up.
                        if (beamer.UnitData.Immutable.BeamWeaponStrengthConsumedByDoingDamage)
                        {
                            // A per-frame beam still running with a stored end point is treated as
                            // already extended: its end is pushed back out to full range along its
                            // current direction instead of being re-aimed.
                            bool isAlreadyExtended = beamer.UnitData.Immutable.BeamWeaponUsesPerFrameLogic
                                                        && beamer.BeamWeaponSecondsRemaining > Mat.Zero
                                                        && !Mat.IsPointEmpty(beamer.BeamWeaponPoint);
                            if (isAlreadyExtended)
                            {
                                int currentRangeToEdge;
                                if (beamer.UnitData.Immutable.BeamWeaponAdjustsWithRotation)
                                {
                                    currentRangeToEdge = Mat.DistanceBetweenPoints(beamer.LocationCenter, beamer.BeamWeaponPoint);
                                }
                                else
                                {
                                        currentRangeToEdge = Mat.ApproxDistanceBetweenPointsFast(beamer.LocationCenter, beamer.BeamWeaponPoint, range);
                                }
                                beamer.BeamWeaponPoint = Mat.GetPointOnLine(beamer.LocationCenter, beamer.BeamWeaponPoint, currentRangeToEdge, range);
                            }
                            else
                            {
                                beamer.BeamWeaponPoint = newActual;
                            }
                            // The extra beam list is created on first use and cleared each shot
                            // unless the beam adjusts with rotation, in which case earlier extra
                            // points are kept.
                            if (beamer.ExtraBeamWeaponPoints == null)
                            {
                                beamer.ExtraBeamWeaponPoints = new List<ZenmevelPoint>();
                            }
                            else
                            {
                                if (!beamer.UnitData.Immutable.BeamWeaponAdjustsWithRotation)
                                    beamer.ExtraBeamWeaponPoints.Clear();
                            }
                            // A beam wider than one line gets BeamWeaponWidthInBeams minus one
                            // extra lines on a perpendicular spaced 40 apart, each then pushed out
                            // to full range along its own direction.
                            if (beamer.UnitData.Immutable.BeamWeaponWidthInBeams > 1)
                            {
                                Mat.GetPointsOnPerpendicularLine(beamer.LocationCenter, beamer.BeamWeaponPoint, 40, beamer.UnitData.Immutable.BeamWeaponWidthInBeams - 1, beamer.ExtraBeamWeaponPoints);
                                for (int i = 0; i < beamer.ExtraBeamWeaponPoints.Count; i++)
                                {
                                    beamer.ExtraBeamWeaponPoints[i] = Mat.GetPointOnLine(beamer.LocationCenter, beamer.ExtraBeamWeaponPoints[i],
                                        Mat.ApproxDistanceBetweenPointsFast(beamer.LocationCenter, beamer.ExtraBeamWeaponPoints[i], range), range);
                                }
                            }
                            // Index -1 handles the main beam and 0 upward the extra lines, each
                            // with its own damage pool.
                            for (int i = -1; i < beamer.ExtraBeamWeaponPoints.Count; i++)
                            {
                                ZenmevelPoint beamerPointToUse;
                                if (i == -1)
                                    beamerPointToUse = beamer.BeamWeaponPoint;
                                else
                                    beamerPointToUse = beamer.ExtraBeamWeaponPoints[i];

                                // Capacity check against the enemy count; the array grows to twice
                                // that count when too small.
                                if (objectsInTheLineOfFire == null || objectsInTheLineOfFire.Length < enemyUnits.Count)
                                    objectsInTheLineOfFire = new ForegroundObject[enemyUnits.Count * 2];
                                int objectsInTheLineOfFireLength = 0;
                                forcefieldsInvolvedInBeam.Clear();
                                for (int j = 0; j < enemyUnits.Count; j++)
                                {
                                    ForegroundObject enemyUnit = enemyUnits[j];
                                    // Dead, removed, temporarily invincible and
                                    // non-auto-targetable units are skipped; the chosen target
                                    // itself is kept even if not auto-targetable.
                                    if (enemyUnit.Health <= 0 || enemyUnit.ToBeRemoved)
                                        continue;
                                    if (!enemyUnit.UnitData.Immutable.GetIsAutoTargetable(beamer, beamer.UnitData.Player) &&
                                        enemyUnit != targetObj)
                                        continue; //sanity check, in case the logic on entering ApplyShotCommand isn't perfect
                                    if (enemyUnit.GetHasTemporaryInvincibility())
                                        continue;
                                    // WorkingRange is stored on the unit for the sort below; an
                                    // active field's radius is subtracted so shielded units rank
                                    // by the edge of their field.
                                    enemyUnit.WorkingRange = Mat.ApproxDistanceBetweenPointsFast(beamer.LocationCenter, enemyUnit.LocationCenter, -1);
                                    if (enemyUnit.CurrentForceFieldRadius > 0
                                        && enemyUnit.IsForceFieldOn)
                                        enemyUnit.WorkingRange -= enemyUnit.CurrentForceFieldRadius;
                                    if (enemyUnit.WorkingRange <= range)
                                    {
                                        if (Mat.PotentiallySlowLineIntersectsCircle(beamer.LocationCenter,
                                            beamerPointToUse,
                                            enemyUnit.LocationCenter,
                                            enemyUnit.UnitData.Immutable.LoneUnitRadius
                                                + (enemyUnit.IsForceFieldOn ? enemyUnit.CurrentForceFieldRadius : 0)))
                                        {
                                            // A unit under another unit's active field puts that
                                            // field in the line once, and the unit itself is
                                            // skipped unless it has its own active field. A unit
                                            // that is its own protecting field is skipped here
                                            // because it was already added as the field.
                                            if (enemyUnit.ProtectingForceField != null
                                                && enemyUnit.ProtectingForceField.IsForceFieldOn)
                                            {
                                                if (!forcefieldsInvolvedInBeam.Contains(enemyUnit.ProtectingForceField))
                                                {
                                                    forcefieldsInvolvedInBeam.Add(enemyUnit.ProtectingForceField);
                                                    objectsInTheLineOfFire[objectsInTheLineOfFireLength] = enemyUnit.ProtectingForceField;
                                                    objectsInTheLineOfFireLength++;
                                                }
                                                if (enemyUnit.ProtectingForceField == enemyUnit
                                                    || enemyUnit.CurrentForceFieldRadius <= 0
                                                    || !enemyUnit.IsForceFieldOn)
                                                    continue;
                                            }
                                            if (enemyUnit.CurrentForceFieldRadius > 0 && enemyUnit.IsForceFieldOn)
                                            {
                                                // An active field generator is listed at most once
                                                // per sub-beam, however many entries reach it.
                                                if (forcefieldsInvolvedInBeam.Contains(enemyUnit))
                                                    continue;
                                                forcefieldsInvolvedInBeam.Add(enemyUnit);
                                            }
                                            objectsInTheLineOfFire[objectsInTheLineOfFireLength] = enemyUnit;
                                            objectsInTheLineOfFireLength++;
                                        }
                                    }
                                }
                                forcefieldsInvolvedInBeam.Clear();
                                if (objectsInTheLineOfFireSortedByRange == null || objectsInTheLineOfFireSortedByRange.Length < objectsInTheLineOfFireLength)
                                    objectsInTheLineOfFireSortedByRange = new ForegroundObject[objectsInTheLineOfFireLength * 2];
                                // Stable counting sort by WorkingRange: each entry's slot is the
                                // number of entries with a smaller range plus equal-range entries
                                // before it. Ranges [5,3,5] place the 3 at slot 0, the first 5 at
                                // slot 1 and the second 5 at slot 2.
                                for (int j = 0; j < objectsInTheLineOfFireLength; j++)
                                {
                                    ForegroundObject objectBeingPlaced = objectsInTheLineOfFire[j];
                                    int range_OBP = objectBeingPlaced.WorkingRange;
                                    bool allowEqual_OBP = false;
                                    int position_OBP = 0;
                                    for (int k = 0; k < objectsInTheLineOfFireLength; k++)
                                    {
                                        ForegroundObject comparisonObject = objectsInTheLineOfFire[k];
                                        if (comparisonObject.WorkingRange < range_OBP)
                                        {
                                            position_OBP++;
                                        }
                                        else if (comparisonObject.WorkingRange == range_OBP)
                                        {
                                            if (k == j)
                                            {
                                                allowEqual_OBP = true;
                                            }
                                            else if (!allowEqual_OBP)
                                            {
                                                position_OBP++;
                                            }
                                        }
                                    }

                                    objectsInTheLineOfFireSortedByRange[position_OBP] = objectBeingPlaced;
                                }

                                // Every slot is cleared, not just the used ones, so the shared
                                // array keeps no references.
                                for (int x = 0; x < objectsInTheLineOfFire.Length; x++)
                                    objectsInTheLineOfFire[x] = null;

                                // Per-frame beams split attack power over the beam's lifetime in
                                // simulation cycles; 600 power over 2 seconds at 20 cycles per
                                // second gives 15 per cycle. Other beams spend full attack power
                                // at once.
                                int totalBeamAttackAmount;
                                if (beamer.UnitData.Immutable.BeamWeaponUsesPerFrameLogic)
                                {
                                    totalBeamAttackAmount = ((FInt)beamer.UnitData.AttackPower / (beamer.UnitData.Immutable.BeamWeaponDurationInSeconds * (FInt)Game.Instance.Options.Performance.CyclesPerSecond)).IntValue;
                                }
                                else
                                {
                                    totalBeamAttackAmount = beamer.UnitData.AttackPower;
                                }
                                ForegroundObject finalBeamTarget = null;
                                for (int j = 0; j < objectsInTheLineOfFireLength; j++)
                                {
                                    ForegroundObject enemyUnit = objectsInTheLineOfFireSortedByRange[j];
                                    // The beam stops at the first unit reached after the pool is
                                    // spent, so farther units along the line are spared.
                                    if (totalBeamAttackAmount <= 0)
                                        break;

                                    // Damage is the pool scaled by the attack bonus against this
                                    // unit; a unit taking none is passed over without stopping the
                                    // beam.
                                    int actualDamage = ((enemyUnit.UnitData.GetAttackBonusAgainstThis(beamer.UnitData) * (FInt)totalBeamAttackAmount)).ToInt();
                                    if (actualDamage <= 0)
                                        continue;
                                    // The multiplier turns damage dealt back into pool units. With
                                    // pool 100 and bonus 2 the damage is 200 and the multiplier
                                    // about 0.5 plus a small constant, so dealing 200 takes
                                    // slightly more than 100 from the pool.
                                    FInt damageMultiplier = (FInt)totalBeamAttackAmount / (FInt)actualDamage + FInt.FromParts(0, 10); //rounding error calculation to make sure it *never* gets into an infinite loop
                                    int damageDone;
                                    // The line test is already done, so the beam flag skips it;
                                    // area-of-effect immunity is ignored only for units that
                                    // create force fields.
                                    TryHitTargetWithAreaDamage(enemyUnit, range, true, true, actualDamage, enemyUnit.UnitData.Immutable.CreatesForceField, out damageDone);
                                    totalBeamAttackAmount -= ((FInt)damageDone * damageMultiplier).ToInt();
                                    finalBeamTarget = enemyUnit;
                                }
                                // The sorted array is cleared in full so the shared buffer keeps
                                // no references.
                                for (int j = 0; j < objectsInTheLineOfFireSortedByRange.Length; j++)
                                    objectsInTheLineOfFireSortedByRange[j] = null;

                                //OK, this one made it all the way through, lock it in
                                if (totalBeamAttackAmount <= 0 && finalBeamTarget != null)
                                {
                                    // When the pool ran out on a target, that sub-beam is pulled
                                    // back to the target's WorkingRange, never below 10, along its
                                    // current direction or, for a fresh main beam, toward the
                                    // target. A beam whose pool was not spent keeps its full
                                    // length.
                                    int finalRangeToEdge = finalBeamTarget.WorkingRange;
                                    if (finalRangeToEdge < 10)
                                        finalRangeToEdge = 10; //rounding error precaution

                                    if (i == -1)
                                    {
                                        if (isAlreadyExtended)
                                            beamer.BeamWeaponPoint = Mat.GetPointOnLine(beamer.LocationCenter, beamer.BeamWeaponPoint,
                                                Mat.ApproxDistanceBetweenPointsFast(beamer.LocationCenter, beamer.BeamWeaponPoint, range), finalRangeToEdge);
                                        else if (targetObj != null)
                                            beamer.BeamWeaponPoint = Mat.GetPointOnLine(beamer.LocationCenter, targetObj.LocationCenter,
                                                Mat.ApproxDistanceBetweenPointsFast(beamer.LocationCenter, targetObj.LocationCenter, -1), finalRangeToEdge);
                                    }
                                    else
                                    {
                                        if (isAlreadyExtended)
                                            beamer.ExtraBeamWeaponPoints[i] = Mat.GetPointOnLine(beamer.LocationCenter, beamer.ExtraBeamWeaponPoints[i],
                                                Mat.ApproxDistanceBetweenPointsFast(beamer.LocationCenter, beamer.ExtraBeamWeaponPoints[i], -1), finalRangeToEdge);
                                        else
                                            beamer.ExtraBeamWeaponPoints[i] = Mat.GetPointOnLine(beamer.LocationCenter, beamer.ExtraBeamWeaponPoints[i],
                                                Mat.ApproxDistanceBetweenPointsFast(beamer.LocationCenter, beamer.ExtraBeamWeaponPoints[i], -1), finalRangeToEdge);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Non-consuming beams hit up to MaximumTargetsHit minus one other
                            // units on the line besides the primary; MaximumTargetsHit 3 allows 2
                            // extras, and 0 means no cap below the enemy count.
                            ForegroundObject enemyPlanetUnit;
                            int numHit;
                            if (beamer.UnitData.Immutable.MaximumTargetsHit > 0)
                                numHit = beamer.UnitData.Immutable.MaximumTargetsHit - 1;
                            else
                                numHit = enemyUnits.Count;
                            for (int i = 0; i < enemyUnits.Count; i++)
                            {
                                if (numHit <= 0)
                                    break;
                                enemyPlanetUnit = enemyUnits[i];
                                if (enemyPlanetUnit == targetObj)
                                    continue;
                                if (!enemyPlanetUnit.UnitData.Immutable.GetIsAutoTargetable(beamer, beamer.UnitData.Player))
                                    continue;
                                // Only units within range whose lone-unit circle the line crosses
                                // are hit; the target itself is handled after the loop.
                                if (Mat.ApproxDistanceBetweenPointsFast(beamer.LocationCenter, enemyPlanetUnit.LocationCenter, range) > range)
                                    continue;
                                //if the line goes through the unit...
                                if (!Mat.LineIntersectsCircle(beamer.LocationCenter, newActual,
                                    enemyPlanetUnit.LocationCenter, enemyPlanetUnit.UnitData.Immutable.LoneUnitRadius))
                                    continue;

                                int totalDamageDone;
                                if (TryHitTargetWithAreaDamage(enemyPlanetUnit, range, true, true, MobileData.ShotData.ShotDamage, false, out totalDamageDone))
                                    numHit--;
                            }
                            int ignored;
                            // The primary target is hit last and may ignore area immunity when the
                            // shooter can shoot such targets directly; the beam end is then set to
                            // the aim point.
                            TryHitTargetWithAreaDamage(targetObj, range, true, true, MobileData.ShotData.ShotDamage,
                                MobileData.ShotData.ShotBy != null && MobileData.ShotData.ShotBy.UnitData.Immutable.CanShootAOEImmuneTargetsDirectly,
                                out ignored);

                            beamer.BeamWeaponPoint = newActual;
                        }
                        // Beams with a duration restart their timer, except per-frame beams still
                        // running, which keep counting down; beams without a duration get a short
                        // timer instead.
                        if (beamer.UnitData.Immutable.BeamWeaponDurationInSeconds > Mat.Zero)
                        {
                            if (!beamer.UnitData.Immutable.BeamWeaponUsesPerFrameLogic
                                || beamer.BeamWeaponSecondsRemaining <= Mat.Zero)
                            {
                                beamer.BeamWeaponSecondsRemaining = beamer.UnitData.Immutable.BeamWeaponDurationInSeconds;
                            }
                        }
                        else
                        {
                            //just make really sure it happens right away on the next cycle, and then goes away
                            beamer.BeamWeaponSecondsRemaining = FInt.FromParts(0, 250);
                        }
                    }
                }
                return;
            }
            else if (TypeData.Type == ForegroundObjectType.ShotRailgun)
            {
                // The first railgun shot after the shooter's timer ran out resets the aim point to
                // the target and clears extra points; later shots append the target's center to
                // the extra points. Each shot sets a short timer, and the hit then falls through
                // to the direct-hit code below.
                if (MobileData.ShotData.ShotBy != null
                    && MobileData.ShotData.FGObjectToKill != null)
                {
                    if (MobileData.ShotData.ShotBy.BeamWeaponSecondsRemaining <= Mat.Zero)
                    {
                        //This is the first shot from this ship since its prior cooldown ran out (or ever), so reset its reference points.
                        MobileData.ShotData.ShotBy.BeamWeaponPoint = MobileData.ShotData.FGObjectToKill.LocationCenter;

                        if (MobileData.ShotData.ShotBy.ExtraBeamWeaponPoints != null)
                            MobileData.ShotData.ShotBy.ExtraBeamWeaponPoints.Clear();
                    }
                    else
                    {
                        if (MobileData.ShotData.ShotBy.ExtraBeamWeaponPoints == null)
                        {
                            MobileData.ShotData.ShotBy.ExtraBeamWeaponPoints = new List<ZenmevelPoint>();
                        }

                        MobileData.ShotData.ShotBy.ExtraBeamWeaponPoints.Add(MobileData.ShotData.FGObjectToKill.LocationCenter);
                    }

                    MobileData.ShotData.ShotBy.BeamWeaponSecondsRemaining = FInt.FromParts(0, 100);
                }
            }
            else
            {
                // Area shots get their radius, maximum secondary hit count, explosion type and
                // pierce exponent from the shot type; a radius of zero skips the area path
                // entirely.
                int areaRange;
                int maxHit;
                ForegroundObjectType areaExplosionType;
                int pierceOffsetMultiplierExponent;
                //NEW: AOE hits below will *not* ignore forcefields
                ForegroundUnitTypeImmutable.GetShotTypeData(TypeData.Type,
                    out areaRange, out maxHit, out areaExplosionType, out pierceOffsetMultiplierExponent);
                if (areaRange > 0)
                {
                    if (CurrentPlanet == null)
                        return;
                    bool isAIShip = MobileData.ShotData.ShotBy.UnitData.Player.Type == PlayerType.AI;
                    // Candidates are the enemy auto units of the shooter's team rollup on this
                    // planet, so the shooter must still exist here.
                    List<ForegroundObject> enemyUnits = CurrentPlanet.TeamUnits[Player.PlayerToTeam(MobileData.ShotData.ShotBy.UnitData.PlayerNumber, false)].GetEnemyAutoUnitsForObject(MobileData.ShotData.ShotBy, false);
                    bool hasActuallyHitAnything = false;
                    // With a cap, candidates in the radius other than the primary are shuffled
                    // with the simulation random source and hit until the cap is used up; only
                    // hits that land count against it.
                    if (maxHit != -1)
                    {
                        possibleTargetsForRandomSecondaryDamage.Clear();

                        // Distance is approximated only up to ten times the radius, which is
                        // enough to compare against the radius itself.
                        int possibleTargetRange = areaRange * 10;
                        for (int i2 = 0; i2 < enemyUnits.Count; i2++)
                        {
                            ForegroundObject unit = enemyUnits[i2];
                            if (unit == MobileData.ShotData.FGObjectToKill
                                || (Mat.ApproxDistanceBetweenPointsFast(LocationCenter, unit.LocationCenter, possibleTargetRange) > areaRange
                                || !unit.UnitData.Immutable.GetIsAutoTargetable(MobileData.ShotData.ShotBy, MobileData.ShotData.ShotBy.UnitData.Player)))
                                continue;
                            possibleTargetsForRandomSecondaryDamage.Add(unit);
                        }
                        if (possibleTargetsForRandomSecondaryDamage.Count > 0)
                        {
                            Configuration.Randomize(possibleTargetsForRandomSecondaryDamage, Game.Instance.GameRandomSim);
                            int totalDamageDone;
                            for (int i2 = 0; i2 < possibleTargetsForRandomSecondaryDamage.Count; i2++)
                            {
                                ForegroundObject unit = possibleTargetsForRandomSecondaryDamage[i2];
                                //NEW: Pierce offset is applied here
                                if (TryHitTargetWithAreaDamage(unit, areaRange, false, false, MobileData.ShotData.ShotDamage >> pierceOffsetMultiplierExponent, false, out totalDamageDone))
                                {
                                    hasActuallyHitAnything = true;
                                    maxHit--;
                                    if (maxHit <= 0)
                                        break;
                                }
                            }
                        }
                        possibleTargetsForRandomSecondaryDamage.Clear();
                    }
                    else
                    {
                        int totalDamageDone;
                        // With no cap (maxHit of -1) every enemy other than the primary is tried,
                        // and the range check happens inside TryHitTargetWithAreaDamage.
                        for (int i2 = 0; i2 < enemyUnits.Count; i2++)
                        {
                            ForegroundObject unit = enemyUnits[i2];
                            if (unit == MobileData.ShotData.FGObjectToKill)
                                continue;
                            if (!unit.UnitData.Immutable.GetIsAutoTargetable(MobileData.ShotData.ShotBy, MobileData.ShotData.ShotBy.UnitData.Player))
                                continue;
                            //NEW: Pierce offset is applied here
                            if (TryHitTargetWithAreaDamage(unit, areaRange, false, false, MobileData.ShotData.ShotDamage >> pierceOffsetMultiplierExponent, false, out totalDamageDone))
                                hasActuallyHitAnything = true;
                        }
                    }

                    int finalDamageDone;
                    // The primary target takes full shot damage and may ignore area immunity when
                    // the shooter can shoot such targets directly.
                    if (TryHitTargetWithAreaDamage(MobileData.ShotData.FGObjectToKill, areaRange, false, false, MobileData.ShotData.ShotDamage,
                        MobileData.ShotData.ShotBy != null && MobileData.ShotData.ShotBy.UnitData.Immutable.CanShootAOEImmuneTargetsDirectly,
                        out finalDamageDone))
                        hasActuallyHitAnything = true;

                    if (hasActuallyHitAnything && MobileData.ShotData.ShotBy != null)
                    {
                        //If one of my planetary strikes actually hit something, then that's considered "actually using it",
                        //and we need to start the chain of next-planetary-strikes!
                        if (MobileData.ShotData.ShotBy.CurrentRollup != null)
                        {
                            // A landed area hit adds the shooter's charge time to its rollup's
                            // delay for its stagger type; the SimultaneousOnlyFirstUnitIsChecked
                            // type adds nothing.
                            if (MobileData.ShotData.ShotBy.UnitData.Immutable.AreaOfEffectPlanetChargeStaggerType != AreaOfEffectStaggerType.SimultaneousOnlyFirstUnitIsChecked)
                            {
                                MobileData.ShotData.ShotBy.CurrentRollup.CurrentAreaOfEffectPlanetDelay[(int)MobileData.ShotData.ShotBy.UnitData.Immutable.AreaOfEffectPlanetChargeStaggerType] += MobileData.ShotData.ShotBy.UnitData.Immutable.AreaOfEffectPlanetChargeTime;
                            }
                        }
                    }

                    if (CurrentPlanet == Game.Instance.LocalCurrentPlanetNonSim)
                    {
                        Game.Instance.PlaySound("ShipExplode", SoundType.Explosion);
                    }
                    // After the central explosion area shots return, so they never get the
                    // direct-hit effects below.
                    AddSpecialCentralExplosionShotSim(LocationCenter.X, LocationCenter.Y,
                        MobileData.ShotData.ShotBy == null ? -1 : MobileData.ShotData.ShotBy.UnitData.PlayerNumber,
                        CurrentPlanet, areaExplosionType, areaRange);
                    return;
                }
            }
        }

        bool wasBlocked = false;
        // A hit counts as blocked when the shot was marked blocked, or the target is fully cloaked
        // and the shooter cannot insta-kill it. A blocked hit shows a shield block and skips the
        // health damage below, but other on-hit effects still apply.
        if (MobileData.ShotData.IsShotBlocked
            || (MobileData.ShotData.FGObjectToKill.CloakingLevel == CloakingLevel.Full
            && (!MobileData.ShotData.ShotBy.UnitData.Immutable.InstaKillsCloakedShips
            || !MobileData.ShotData.FGObjectToKill.UnitData.Immutable.CanBeCloakingInstaKilled)))
        {
            MobileData.ShotData.FGObjectToKill.ShieldBlockNonSim(LocationCenter);
            wasBlocked = true;
        }

        // An active exo shield takes the hit in place of the target.
        ForegroundObject actualTarget = MobileData.ShotData.FGObjectToKill;
        if (actualTarget.CurrentExoShield != null && actualTarget.CurrentExoShield.IsForceFieldOn)
        {
            actualTarget = actualTarget.CurrentExoShield;
        }
        // A protecting force field takes the hit unless the shooter shoots through force fields;
        // actualHitTarget then stays false, so no impact is shown on a surviving field.
        ForegroundObject obstructionForcefield = MobileData.ShotData.ShotBy != null && MobileData.ShotData.ShotBy.UnitData.Immutable.CanShootThroughForcefields
            ? null : actualTarget.ProtectingForceField;
        bool actualHitTarget = true;

        if (obstructionForcefield != null)
        {
            actualTarget = obstructionForcefield;
            actualHitTarget = false;
        }

        //THEN, the actual damage calculation is done
        if (MobileData.ShotData.IsInstaKilling
            && MobileData.ShotData.FGObjectToKill == actualTarget) //ignore blocked targets, i.e. if we hit the shield, don't delete the target itself
        {
            // Insta-kill applies only when the shot lands on its intended target, not on a shield;
            // the local player's planet records when and by what type it lost a unit this way.
            actualTarget.SetHealth(0, true, true, false, MobileData.ShotData.ShotBy);
            actualTarget.Die(DeathCause.Instakilled, MobileData.ShotData.ShotBy);
            if (actualTarget.UnitData.PlayerNumber == Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor) &&
                    MobileData.ShotData.ShotBy != null && actualTarget.ActionStatus != ActionStatus.MinorFaction)
            {
                CurrentPlanet.LocalPlayerLastInstaKilledNonSim = Game.Instance.GameSecond;
                CurrentPlanet.LocalPlayerLastInstaKilledByTypeNonSim = MobileData.ShotData.ShotBy.UnitData.Immutable.Type;
            }
        }

        int hitShotDamage = MobileData.ShotData.ShotDamage;
        if (MobileData.ShotData.ShotBy != null)
        {
            if (actualTarget != null)
            {
                // Damage is recomputed against whatever actually got hit, so this hit uses the
                // real value against the shield or force field rather than the value set when
                // the shot was fired.
                hitShotDamage = actualTarget.GetAttackPowerAgainstThis(MobileData.ShotData.ShotBy);

                // Reclamation, reprocessing and overload amounts use the recomputed damage against
                // what was hit, before any cap.
                if (MobileData.ShotData.ShotBy.UnitData.Immutable.IsReclamator)
                    CheckForReclamationDamage(MobileData.ShotData.ShotBy, actualTarget, hitShotDamage);

                if (MobileData.ShotData.ShotBy.UnitData.Immutable.IsReprocessor)
                    CheckForReprocessingDamage(MobileData.ShotData.ShotBy, actualTarget, hitShotDamage);

                if (MobileData.ShotData.ShotBy.UnitData.Immutable.IsOverloader)
                    CheckForOverloadDamage(MobileData.ShotData.ShotBy, actualTarget, hitShotDamage);

                // Damage capped at the target's health, e.g. 500 against 120 health gives 120;
                // vampire healing, self-damage and build points use this capped value.
                int effectiveShotDamage = hitShotDamage;
                if (effectiveShotDamage > actualTarget.Health)
                    effectiveShotDamage = actualTarget.Health;

                // Paralysis adds the shooter's seconds and caps the total at 180, then angers the
                // target.
                if (MobileData.ShotData.ShotBy.UnitData.Immutable.AttackParalysisSeconds > 0
                    && !actualTarget.UnitData.Immutable.IsImmuneToParalysisAttacks
                    && !actualTarget.IsSelfBuilding)
                {
                    actualTarget.ParalysisSeconds += MobileData.ShotData.ShotBy.UnitData.Immutable.AttackParalysisSeconds;
                    if (actualTarget.ParalysisSeconds > 180)
                        actualTarget.ParalysisSeconds = 180;
                    actualTarget.Anger();
                }

                if (MobileData.ShotData.ShotBy.UnitData.Immutable.IsVampire
                    && effectiveShotDamage > 0)
                {
                    MobileData.ShotData.ShotBy.SetHealth(MobileData.ShotData.ShotBy.Health + effectiveShotDamage, false, false, false, null);
                }

                if (MobileData.ShotData.ShotBy.UnitData.Immutable.IsSelfDamaging
                    && MobileData.ShotData.ShotBy.Health > 0
                    && effectiveShotDamage > 0)
                {
                    // Self-damage starts at the capped damage, is raised to the shooter's whole
                    // health when the hit should destroy it, or set to half of max health plus one
                    // when that rule is on: max health 1000 gives 501. The shooter dies if its
                    // health falls to zero.
                    int selfDamageAmount = effectiveShotDamage;
                    if (selfDamageAmount > actualTarget.Health)
                        selfDamageAmount = actualTarget.Health;
                    if (MobileData.ShotData.ShotBy.UnitData.Immutable.SelfDamageShouldDestroyUnit
                        && selfDamageAmount < MobileData.ShotData.ShotBy.Health)
                    {
                        selfDamageAmount = MobileData.ShotData.ShotBy.Health;
                    }

                    if (MobileData.ShotData.ShotBy.UnitData.Immutable.SelfDamageShouldDoExactly50PercentPlusOneOfMaxHealthToUnit)
                    {
                        selfDamageAmount = (MobileData.ShotData.ShotBy.UnitData.MaxHealth >> 1) + 1;
                    }

                    MobileData.ShotData.ShotBy.SetHealth(MobileData.ShotData.ShotBy.Health - selfDamageAmount, false, false, false, null);
                    if (MobileData.ShotData.ShotBy.Health <= 0)
                        MobileData.ShotData.ShotBy.Die(DeathCause.SelfDamagingShot, actualTarget);
                }

                // Replicating shooters bank capped damage as build points; once they have enough
                // points and health the points are spent, and the host requests a replicate
                // command. AI-owned shooters request it only when the non-sim random draw is at
                // least 10.
                if (MobileData.ShotData.ShotBy.UnitData.Immutable.ReplicatesAtBuildPointCount > 0)
                {
                    MobileData.ShotData.ShotBy.InternalBuildPoints += effectiveShotDamage;
                    if (MobileData.ShotData.ShotBy.HasEnoughBuildPointsToReplicate() && MobileData.ShotData.ShotBy.HasEnoughHealthToReplicate())
                    {
                        MobileData.ShotData.ShotBy.InternalBuildPoints -= MobileData.ShotData.ShotBy.GetEffectiveBuildPointsToReplicate();
                        if (Game.Instance.IsGameHostNonSim)
                        {
                            if (MobileData.ShotData.ShotBy.UnitData.Player.Type != PlayerType.AI ||
                                Configuration.NonSimRandom.Next(0, 100) >= 10)
                            {
                                GameCommand gc = GameCommand.Create(GameCommandType.ReplicateUnit, false);
                                gc.Fill(new object[] {
                                                    -1, //player is assigned later
                                                    MobileData.ShotData.ShotBy.FGObjectNumber});
                                Game.Instance.RequestGameCommand(gc);
                            }
                        }
                    }
                }

                if (MobileData.ShotData.ShotBy.UnitData.Immutable.StoresDetonationPowerByAttacking)
                {
                    MobileData.ShotData.ShotBy.InternalBuildPoints += effectiveShotDamage;
                }

                // Reflection needs a live shooter on the target's planet, a same-planet hit, a
                // shot that is not melee, missile or railgun, a shooter not immune to reflection,
                // and a shooter inside the target's attack range.
                if (actualTarget.UnitData.Immutable.ReflectsIncomingAttacks
                    && !ShowEnemyShieldMessage
                    && MobileData.ShotData.ShotBy.Health > 0
                    && !MobileData.ShotData.ShotBy.ToBeRemoved
                    && MobileData.ShotData.ShotBy.CurrentPlanet == actualTarget.CurrentPlanet
                    && !MobileData.ShotData.ShotBy.UnitData.Immutable.ShotIsMelee
                    && !MobileData.ShotData.ShotBy.UnitData.Immutable.ShotIsMissile
                    && !MobileData.ShotData.ShotBy.UnitData.Immutable.ShotIsRailgun
                     && !MobileData.ShotData.ShotBy.UnitData.Immutable.IsImmuneToShotReflection
                    && Mat.ApproxDistanceBetweenPointsFast(MobileData.ShotData.ShotBy.LocationCenter, actualTarget.LocationCenter, actualTarget.UnitData.Immutable.AttackRange) < actualTarget.UnitData.Immutable.AttackRange)
                {
                    // Reflected power is the hit damage, or the target's own attack against the
                    // shooter when that is zero, then quadrupled; under the human-only
                    // attack-reducing field it is scaled by the target's multiplier.
                    int reflectedShotPower = hitShotDamage;
                    if (reflectedShotPower <= 0)
                        reflectedShotPower = actualTarget.UnitData.GetAttackPowerAgainstThis(MobileData.ShotData.ShotBy, MobileData.ShotData.ShotBy.EffectiveArmorBoostedCount, MobileData.ShotData.ShotBy.ArmorDamage, MobileData.ShotData.ShotBy.Health, MobileData.ShotData.ShotBy.ProtectingForceField ?? MobileData.ShotData.ShotBy.CurrentExoShield);
                    reflectedShotPower <<= 2; //Quadruple it! Pleeeeease?
                    if (reflectedShotPower > 0 && actualTarget.ProtectingHumanOnlyAttackReducingForceField != null)
                    {
                        reflectedShotPower = ((FInt)reflectedShotPower * actualTarget.UnitData.Immutable.AttackMultiplierWhenUnderAttackReducingForceField).IntValue;
                    }
                    // When exporting the unit chart the reflection hurts the shooter instantly;
                    // otherwise a new shot of the same type flies from the target to the shooter,
                    // owned by the target and booked against the shooter.
                    if (Game.Instance.IsExportingUnitRelativeChart)
                    {
                        MobileData.ShotData.ShotBy.SetHealth(MobileData.ShotData.ShotBy.Health - reflectedShotPower, false, false, false, MobileData.ShotData.ShotBy);
                        if (MobileData.ShotData.ShotBy.Health <= 0)
                            MobileData.ShotData.ShotBy.Die(DeathCause.ExportChartInstantShotReflection, actualTarget);
                    }
                    else
                    {
                        OtherObject newObject = DatabaseContent.GetNewReusableObject(actualTarget.LocationCenter.X,
                        actualTarget.LocationCenter.Y, actualTarget.CurrentPlanet, this.TypeData.Type);
                        newObject.MobileData.DestinationPoint = MobileData.ShotData.ShotBy.LocationCenter;
                        newObject.SetShotObjectToKill(MobileData.ShotData.ShotBy, null, false, reflectedShotPower, 0, null);
                        newObject.MobileData.ShotData.ShotFrom = newObject.LocationCenter;
                        newObject.MobileData.ShotData.ShotBy = actualTarget;
                        newObject.MobileData.ShotData.ShotAttackRange = actualTarget.UnitData.Immutable.AttackRange + actualTarget.UnitData.Immutable.LoneUnitRadius;
                        if (actualTarget.CurrentPlanet == Game.Instance.LocalCurrentPlanetNonSim && !Game.Instance.IsExportingUnitRelativeChart)
                        {
                            string shotSound = newObject.GetShotSoundNonSim();
                            if (!Player.AreSameTeam(Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor), actualTarget.UnitData.PlayerNumber))
                            {
                                Game.Instance.PlaySound(shotSound + "Enemy", SoundType.Weapon);
                            }
                            else
                            {
                                Game.Instance.PlaySound(shotSound, SoundType.Weapon);
                            }
                        }
                    }
                    actualTarget.LastShotFiredGameSecond = Game.Instance.GameSecond;
                }
            }
        }

        // Only unblocked hits lower health; engine, armor and alert effects follow only when
        // damage is positive.
        if (!wasBlocked)
        {
            int priorHealth = actualTarget.Health;
            actualTarget.SetHealth(actualTarget.Health - hitShotDamage, true, true, false, MobileData.ShotData.ShotBy);
            if (hitShotDamage > 0)
            {
                if (MobileData.ShotData.ShotBy.UnitData.Immutable.EngineDamageStrength > 0)
                {
                    // With no floor, the engine damage booked for this shot is added. With a
                    // floor, damage stops at it: remaining fraction 0.8 and floor 0.5 leave 0.3,
                    // so with engine health 1000 at most 300, and a strength of 200 adds 200. At
                    // or below the floor nothing is added.
                    if (MobileData.ShotData.ShotBy.UnitData.Immutable.EngineDamagePercentFloor == Mat.Zero)
                    {
                        actualTarget.EngineDamage += MobileData.ShotData.ShotEngineDamage;
                    }
                    else
                    {
                        FInt PercentLeftUntilOneShotFloorReached = (actualTarget.EngineHealthRemaining - MobileData.ShotData.ShotBy.UnitData.Immutable.EngineDamagePercentFloor);
                        int potentialAmountOfHealthLeft = ((FInt)actualTarget.UnitData.EngineHealth * PercentLeftUntilOneShotFloorReached).ToInt();
                        if (potentialAmountOfHealthLeft == 0 && PercentLeftUntilOneShotFloorReached != Mat.Zero)
                            potentialAmountOfHealthLeft = 1;
                        int amountOfDamageWeCanDo = MobileData.ShotData.ShotBy.UnitData.Immutable.EngineDamageStrength < potentialAmountOfHealthLeft ?
                                MobileData.ShotData.ShotBy.UnitData.Immutable.EngineDamageStrength : potentialAmountOfHealthLeft;
                        if (PercentLeftUntilOneShotFloorReached > Mat.Zero)
                            actualTarget.EngineDamage += amountOfDamageWeCanDo;
                    }
                }
                if (MobileData.ShotData.ShotBy.UnitData.Immutable.ArmorDamageStrength > 0)
                {
                    // Armor damage grows by the shooter's strength and is capped at the target's
                    // armor rating.
                    actualTarget.ArmorDamage += MobileData.ShotData.ShotBy.UnitData.Immutable.ArmorDamageStrength;
                    if (actualTarget.ArmorDamage > actualTarget.UnitData.ArmorRating)
                        actualTarget.ArmorDamage = actualTarget.UnitData.ArmorRating;
                }

                // When a local player's command station is hit, an alert sound plays at most once
                // every few game seconds: home cores need more than 2 seconds since the last one,
                // other stations more than 1; hit times are recorded either way.
                if (actualTarget.UnitData.PlayerNumber == Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor)
                    && actualTarget.CurrentPlanet != null
                    && actualTarget.UnitData.Immutable.ShipType == ShipType.Command_Station)
                {
                    switch (actualTarget.UnitData.Immutable.Type)
                    {
                        case ForegroundObjectType.OrbitalCommandStationHomeCore:
                        case ForegroundObjectType.OrbitalCommandStationHomeCoreII:
                        case ForegroundObjectType.OrbitalCommandStationHomeCoreIII:
                        case ForegroundObjectType.OrbitalCommandStationHome:
                            if (actualTarget.LastHomeHitSoundGameSecond < Game.Instance.GameSecond - 2)
                            {
                                actualTarget.LastHomeHitSoundGameSecond = Game.Instance.GameSecond;
                                Game.Instance.PlaySound("HomeHit", SoundType.Alerts);
                            }
                            Game.Instance.LastLocalPlayerHomeHitNonSim = Game.Instance.GameSecond;
                            actualTarget.CurrentPlanet.LastLocalPlayerCommandHitNonSim = Game.Instance.GameSecond;
                            break;
                        default:
                            if (actualTarget.LastHomeHitSoundGameSecond < Game.Instance.GameSecond - 1)
                            {
                                actualTarget.LastHomeHitSoundGameSecond = Game.Instance.GameSecond;
                                Game.Instance.PlaySound("CommandHit", SoundType.Alerts);
                            }
                            actualTarget.CurrentPlanet.LastLocalPlayerCommandHitNonSim = Game.Instance.GameSecond;
                            break;
                    }
                }
            }
            // Kills the target if this hit took it from alive to dead; otherwise the impact is
            // shown only when the shot reached its intended target.
            KillTargetFromShotHit(MobileData.ShotData.ShotBy, priorHealth, actualTarget, actualHitTarget);
            bool hasKnockbackLogic = MobileData.ShotData.ShotBy != null && MobileData.ShotData.ShotBy.UnitData.Immutable.ShotUsesKnockbackLogic;
            if (this.TypeData.Type == ForegroundObjectType.ShotTranslocationLightning || hasKnockbackLogic)
            {
                // Knockback and translocation need damage, a surviving mobile target not held by a
                // tractor beam and not immune to translocation.
                if (hitShotDamage > 0
                    && actualTarget.Health > 0
                    && actualTarget.UnitData.MoveSpeed > 0
                    && actualTarget.HeldByTractorBeam == null
                    && !actualTarget.UnitData.Immutable.IsImmuneToTranslocation)
                {
                    ZenmevelPoint Origin;
                    FInt Angle;
                    int dist = 0;
                    ZenmevelPoint newLocation;
                    bool isTeleportingInPlace = false;
                    // Knockback places the target on the shooter-to-target line at the shooter's
                    // attack range plus 2000 from the shooter; a target already that far or
                    // farther stays put. Translocation instead picks a random angle and a distance
                    // from 1000 to 80000 around (0,0) with the simulation random source.
                    if (hasKnockbackLogic)
                    {
                        //Cause it to fly along in the opposite direction. Get the angle from the origin first
                        Origin = MobileData.ShotData.ShotBy.LocationCenter;
                        Angle = Mat.AngleBetweenPointsRadians(MobileData.ShotData.ShotBy.LocationCenter, actualTarget.LocationCenter);
                        dist = this.MobileData.ShotData.ShotBy.UnitData.Immutable.AttackRange + 2000;
                        if (Mat.ApproxDistanceBetweenPointsFast(MobileData.ShotData.ShotBy.LocationCenter, actualTarget.LocationCenter, dist) >= dist)
                        {
                            newLocation = Origin;
                            isTeleportingInPlace = true;
                        }
                        else
                        {
                            newLocation = Origin;
                            newLocation.Y += (dist * Mat.Sin(Angle)).IntValue;
                            newLocation.X += (dist * Mat.Cos(Angle)).IntValue;
                        }
                    }
                    else
                    {
                        //Just have it teleport in a random location near the planet
                        Origin = ZenmevelPoint.ZeroZeroInstance;
                        Angle = Mat.DegreesToRadiansF((FInt)Game.Instance.GameRandomSim.Next(0, 360));
                        dist = Game.Instance.GameRandomSim.Next(1000, 80000);
                        newLocation = Origin;
                        newLocation.Y += (dist * Mat.Sin(Angle)).IntValue;
                        newLocation.X += (dist * Mat.Cos(Angle)).IntValue;
                    }
                    if (!isTeleportingInPlace)
                    {
                        actualTarget.LocationCenter = newLocation;
                    }
                }
            }

            // Shooters that halt their victims cut acceleration above 1 down to 1, unless the
            // target ignores gravity.
            if (MobileData.ShotData.ShotBy.UnitData.Immutable.HaltsShipsThatItDamages
                && !actualTarget.UnitData.Immutable.ImmuneToGravity
                && actualTarget.CurrentAcceleration > 1)
            {
                actualTarget.CurrentAcceleration = 1;
            }

            // Shots that reset recharge apply it to any target that is not self-building.
            if (MobileData.ShotData.ShotBy.UnitData.Immutable.ShotsResetAttackRecharge)
            {
                if (!actualTarget.IsSelfBuilding)
                    actualTarget.SetAttackRecharge(false, true, false);
            }
        }
    }

    /// <summary>
    /// Books reclamation progress on the target for the shooter's player; immune targets and
    /// zombies take none. Zombie reclamators book raw shot power; others scale it by level
    /// difference.
    /// </summary>
    public static void CheckForReclamationDamage(ForegroundObject Reclamator, ForegroundObject Reclamatee, int ShotPower)
    {
        if (Reclamatee.UnitData.Immutable.IsImmuneToReclamation
            || Reclamatee.ActionStatus == ActionStatus.Zombie)
            return;
        if (Reclamatee.PlayerReclamationAmounts == null)
        {
            Reclamatee.PlayerReclamationAmounts = new int[10];
        }
        int AmountToApply;
        if (Reclamator.UnitData.Immutable.IsZombieReclamator)
        {
            AmountToApply = ShotPower;
        }
        else
        {
            // Difference is the target's level minus the shooter's: a level-2 target hit by a
            // level-3 shooter gives -1, so power is multiplied by 16. Differences above 3 or below
            // -4 use the raw power.
            switch (Reclamatee.UnitData.Immutable.ShipLevel - Reclamator.UnitData.Immutable.ShipLevel)
            {

                case -4: //*64
                    AmountToApply = ShotPower << 6;
                    break;
                case -3: //*48
                    AmountToApply = (ShotPower << 5) + (ShotPower << 4);
                    break;
                case -2: //*32
                    AmountToApply = ShotPower << 5;
                    break;
                case -1: //*16
                    AmountToApply = ShotPower << 4;
                    break;
                case 0://*8
                    AmountToApply = ShotPower << 3;
                    break;
                case 1://*4
                    AmountToApply = ShotPower << 2;
                    break;
                case 2://*2
                    AmountToApply = ShotPower << 1;
                    break;
                case 3://*1
                    AmountToApply = ShotPower;
                    break;
                default:
                    AmountToApply = ShotPower;
                    break;
            }
        }
        // The per-player array has 10 slots and is indexed by the shooter's player number.
        Reclamatee.PlayerReclamationAmounts[Reclamator.UnitData.PlayerNumber] += AmountToApply;
    }

    /// <summary>
    /// Books raw shot power as reprocessing progress for the shooter's player; reclamation-immune
    /// targets and zombies take none.
    /// </summary>
    public static void CheckForReprocessingDamage(ForegroundObject Reprocessor, ForegroundObject Reprocessee, int ShotPower)
    {
        if (Reprocessee.UnitData.Immutable.IsImmuneToReclamation
             || Reprocessee.ActionStatus == ActionStatus.Zombie)
            return;
        if (Reprocessee.PlayerReprocessingAmounts == null)
        {
            Reprocessee.PlayerReprocessingAmounts = new int[10];
        }
        int AmountToApply = ShotPower; //No adjustments for problem differences
        Reprocessee.PlayerReprocessingAmounts[Reprocessor.UnitData.PlayerNumber] += AmountToApply;
    }

    /// <summary>
    /// Books raw shot power as overload progress for the shooter's player, with no immunity check.
    /// </summary>
    public static void CheckForOverloadDamage(ForegroundObject Overloader, ForegroundObject Overloadee, int ShotPower)
    {
        if (Overloadee.PlayerOverloadingAmounts == null)
        {
            Overloadee.PlayerOverloadingAmounts = new int[10];
        }
        int AmountToApply = ShotPower; //No adjustments for problem differences
        Overloadee.PlayerOverloadingAmounts[Overloader.UnitData.PlayerNumber] += AmountToApply;
    }

    /// <summary>
    /// Applies one area or beam hit to a unit and reports whether it landed. It rejects missing,
    /// dead, removed, invincible, fading-in, remains and temporarily invincible units, then
    /// immunities, then range; a protecting field takes the hit unless the shooter shoots through
    /// fields. Paralysis, engine, armor and halt effects apply before damage, and a kill is handled
    /// without an impact display.
    /// </summary>
    private bool TryHitTargetWithAreaDamage(ForegroundObject obj, int maxRange, bool UseBeam,
        bool HaveAlreadyPerformedBeamHitCheck,
        int DamageToDo, bool IgnoreAreaOfEffectDamageImmunity, out int TotalDamageDone)
    {
        TotalDamageDone = 0;
        if (obj == null)
            return false;
        ForegroundObject attacker = MobileData.ShotData.ShotBy;
        if (attacker == null)
            return false;
        if (obj.Health <= 0 || obj.ToBeRemoved || obj.UnitData.Immutable.IsInvincible || obj.FadeInAmount < 255)
            return false;
        if (obj.UnitData.Immutable.ShipType == ShipType.Remains)
            return false;
        if (obj.GetHasTemporaryInvincibility())
            return false;

        // Beam hits respect line-attack immunity; area hits respect area immunity unless the
        // shooter is immune to that immunity.
        if (!IgnoreAreaOfEffectDamageImmunity)
        {
            if (UseBeam)
            {
                if (obj.UnitData.Immutable.IsImmuneToLineAttackDamage)
                    return false;
            }
            else if (obj.UnitData.Immutable.IsImmuneToAreaOfEffectDamage)
            {
                if (attacker == null || !attacker.UnitData.Immutable.IsImmuneToImmunityToAreaOfEffectDamage)
                    return false;
            }
        }

        ForegroundObject FGObjectToKill = null;
        if (obj.ProtectingForceField != null
            && (attacker == null || !attacker.UnitData.Immutable.CanShootThroughForcefields))
            FGObjectToKill = obj.ProtectingForceField;
        else
            FGObjectToKill = obj;
        if (UseBeam)
        {
            // When the caller has not already checked the line, the range is measured from the
            // attacker, widened by the field radius, and the line must cross the target's
            // lone-unit circle.
            if (!HaveAlreadyPerformedBeamHitCheck)
            {
                //to save calcs, we use the target object... this is a micro-opt that I don't really think is
                //necessary... or possibly not working correctly...
                int totalRangeToUse = maxRange;
                if (FGObjectToKill.CurrentForceFieldRadius > 0
                    && FGObjectToKill.IsBuyQueueEnabled)
                    totalRangeToUse += FGObjectToKill.CurrentForceFieldRadius;
                if (Mat.ApproxDistanceBetweenPointsFast(attacker.LocationCenter, FGObjectToKill.LocationCenter, totalRangeToUse) > totalRangeToUse)
                    return false;
                if (!Mat.LineIntersectsCircle(attacker.LocationCenter, FGObjectToKill.LocationCenter,
                    FGObjectToKill.LocationCenter, FGObjectToKill.UnitData.Immutable.LoneUnitRadius))
                    return false;
            }
        }
        else
        {
            // Area hits measure from the shot's own center, not the attacker's, widened by a field
            // radius when present.
            int totalRangeToUse = maxRange;
            if (FGObjectToKill.CurrentForceFieldRadius > 0
                && FGObjectToKill.IsBuyQueueEnabled)
                totalRangeToUse += FGObjectToKill.CurrentForceFieldRadius;
            if (Mat.ApproxDistanceBetweenPointsFast(LocationCenter, FGObjectToKill.LocationCenter, totalRangeToUse) > totalRangeToUse)
                return false;
        }
        // A damage value of -1 means compute the attacker's power against what is being hit.
        if (DamageToDo == -1)
            DamageToDo = FGObjectToKill.GetAttackPowerAgainstThis(attacker);

        if (attacker.UnitData.Immutable.AttackParalysisSeconds > 0
                    && !FGObjectToKill.UnitData.Immutable.IsImmuneToParalysisAttacks
                    && !FGObjectToKill.IsSelfBuilding)
        {
            FGObjectToKill.ParalysisSeconds += attacker.UnitData.Immutable.AttackParalysisSeconds;
            if (FGObjectToKill.ParalysisSeconds > 180)
                FGObjectToKill.ParalysisSeconds = 180;
            FGObjectToKill.Anger();
        }

        if (attacker.UnitData.Immutable.EngineDamageStrength > 0
            && FGObjectToKill.UnitData.EngineHealth < ForegroundObject.INFINITE_ENGINE_HEALTH)
        {
            //if my shot is actually *effective* (i.e. the shot has the potential for doing damage to this shot... so not Bubble Beam)
            FGObjectToKill.EngineDamage += attacker.UnitData.Immutable.EngineDamageStrength;
        }

        if (attacker.UnitData.Immutable.ArmorDamageStrength > 0)
        {
            FGObjectToKill.ArmorDamage += attacker.UnitData.Immutable.ArmorDamageStrength;
            if (FGObjectToKill.ArmorDamage > FGObjectToKill.UnitData.ArmorRating)
                FGObjectToKill.ArmorDamage = FGObjectToKill.UnitData.ArmorRating;

        }

        if (MobileData.ShotData.ShotBy.UnitData.Immutable.HaltsShipsThatItDamages
                    && !FGObjectToKill.UnitData.Immutable.ImmuneToGravity
                    && FGObjectToKill.CurrentAcceleration > 1)
        {
            FGObjectToKill.CurrentAcceleration = 1;
        }
        //THEN, the actual damage calculation is done
        int priorHealth = FGObjectToKill.Health;
        int shieldDamageDone;
        // TotalDamageDone adds the health actually lost plus shield damage, and also the value
        // SetHealth returns when positive.
        int healthDamageDone = FGObjectToKill.SetHealth(FGObjectToKill.Health - DamageToDo, true, true, false, attacker, out shieldDamageDone);
        int damageDone = (priorHealth - FGObjectToKill.Health) + shieldDamageDone;
        if (damageDone > 0)
            TotalDamageDone += damageDone;
        if (healthDamageDone > 0)
            TotalDamageDone += healthDamageDone;
        KillTargetFromShotHit(attacker, priorHealth, FGObjectToKill, false);
        return true;
    }

    /// <summary>
    /// Dies only when this hit took health from above zero to zero or below and the unit is not
    /// already leaving; otherwise the impact effect is optional.
    /// </summary>
    public static void KillTargetFromShotHit(ForegroundObject Killer, int PriorHealth, ForegroundObject objectToDamage, bool showShotImpact)
    {
        if (PriorHealth > 0 && objectToDamage.Health <= 0 && !objectToDamage.ToBeRemoved && !objectToDamage.ToBeRegeneratedOnAnotherPlanet)
        {
            objectToDamage.Die(DeathCause.KilledFromShotHit, Killer);
        }
        else if (showShotImpact)
            objectToDamage.DisplayShotImpact();
    }

    #endregion

    #region Do Post-Death Trigger Stuff

    /// <summary>
    /// On death, a unit whose reclamation reached the critical level is reclaimed by the host for
    /// the leading player; any reclamation beyond max health spreads to nearby allies.
    /// Minor-faction killers, immune, self-building and zombie units, and units off any planet are
    /// excluded. Returns whether the critical level was reached.
    /// </summary>
    public static bool CheckForReclamationOnDeath(ForegroundObject ShipDoingTheKilling, ForegroundObject ShipDoingTheDying)
    {
        bool hasDoneRealReclamation = false;
        if (ShipDoingTheDying.PlayerReclamationAmounts != null
            && ShipDoingTheKilling.ActionStatus != ActionStatus.MinorFaction
            && !ShipDoingTheDying.UnitData.Immutable.IsImmuneToReclamation
            && !ShipDoingTheDying.IsSelfBuilding
            && ShipDoingTheDying.ActionStatus != ActionStatus.Zombie
            && ShipDoingTheDying.CurrentPlanet != null)
        {
            int totalReclamationAmount;
            int playerReclaiming;
            bool hasReclamationLevelBeenReached = GetHasTargetTakenCriticalReclamationDamage(ShipDoingTheDying, out totalReclamationAmount, out playerReclaiming);
            hasDoneRealReclamation = hasReclamationLevelBeenReached;
            int LeftoverReclamationDamage = totalReclamationAmount;
            if (hasReclamationLevelBeenReached)
            {
                if (Game.Instance.IsGameHostNonSim)
                {
                    GameCommand gc = GameCommand.Create(GameCommandType.ReclaimUnits, false);
                    gc.Fill(new object[] {
                        -1, //to be filled in logic
                        playerReclaiming,
                        ShipDoingTheDying.CurrentPlanet.PlanetNumber,
                        totalReclamationAmount,
                        ShipDoingTheDying.LocationCenter.X,
                        ShipDoingTheDying.LocationCenter.Y,
                        (int)ShipDoingTheDying.UnitData.Immutable.Type,
                        ShipDoingTheKilling.UnitData.Immutable.IsZombieReclamator ? 1 : 0});
                    Game.Instance.RequestGameCommand(gc);
                }

                // Leftover is the total minus max health: 1500 against 1000 leaves 500 to gift.
                // Below the critical level the whole total is leftover.
                LeftoverReclamationDamage -= ShipDoingTheDying.UnitData.MaxHealth;
            }
            if (LeftoverReclamationDamage > 0
                && ShipDoingTheDying.CurrentRollup != null
                && !ShipDoingTheKilling.UnitData.Immutable.IsZombieReclamator
                && ShipDoingTheDying.CurrentRollup != null)
            {
                // Leftover goes to normal allies within 2000 by Mat.VeryBasicWrongRange that are
                // targetable by the killer and alive; each takes at most its max health minus the
                // reclamation it already carries, booked for the leading player, until the
                // leftover runs out. Zombie reclamators gift nothing.
                for (int i = 0; i < ShipDoingTheDying.CurrentRollup.AlliedUnits.Count; i++)
                {
                    ForegroundObject possiblyGiftedUnit = ShipDoingTheDying.CurrentRollup.AlliedUnits[i];
                    if (possiblyGiftedUnit.UnitData.Immutable.IsImmuneToReclamation)
                        continue;
                    if (possiblyGiftedUnit.ActionStatus != ActionStatus.Normal)
                        continue;
                    if (!possiblyGiftedUnit.UnitData.Immutable.GetIsAutoTargetable(ShipDoingTheKilling, ShipDoingTheKilling.UnitData.Player))
                        continue;
                    if (Mat.VeryBasicWrongRange(ShipDoingTheDying.LocationCenter, possiblyGiftedUnit.LocationCenter) > 2000)
                        continue;
                    if (possiblyGiftedUnit.ToBeRemoved || possiblyGiftedUnit.ToBeRegeneratedOnAnotherPlanet || possiblyGiftedUnit.Health <= 0)
                        continue;
                    int existingDamage = 0;
                    if (possiblyGiftedUnit.PlayerReclamationAmounts != null)
                    {
                        for (int p = 0; p < possiblyGiftedUnit.PlayerReclamationAmounts.Length; p++)
                        {
                            int amount = possiblyGiftedUnit.PlayerReclamationAmounts[p];
                            if (amount > 0)
                                existingDamage += amount;
                        }
                    }

                    int maxGiftAmount = possiblyGiftedUnit.UnitData.MaxHealth - existingDamage;
                    if (maxGiftAmount > 0)
                    {
                        if (maxGiftAmount > LeftoverReclamationDamage)
                            maxGiftAmount = LeftoverReclamationDamage;
                        if (possiblyGiftedUnit.PlayerReclamationAmounts == null)
                            possiblyGiftedUnit.PlayerReclamationAmounts = new int[10];
                        possiblyGiftedUnit.PlayerReclamationAmounts[playerReclaiming] += maxGiftAmount;
                        LeftoverReclamationDamage -= maxGiftAmount;
                        if (LeftoverReclamationDamage <= 0)
                            break;
                    }
                }
            }
        }

        return hasDoneRealReclamation;
    }

    /// <summary>
    /// Sums all positive per-player amounts and finds the largest; ties go to the lower player
    /// number because only a strictly larger amount replaces it.
    /// </summary>
    public static bool GetHasTargetTakenCriticalReclamationDamage(ForegroundObject ShipDoingTheDying, out int totalReclamationAmount, out int playerNumberWithHighestReclamationAmount)
    {
        totalReclamationAmount = 0;
        playerNumberWithHighestReclamationAmount = -1;
        if (ShipDoingTheDying.PlayerReclamationAmounts == null)
            return false;
        int highestAmountSoFar = -1;
        for (int p = 0; p < ShipDoingTheDying.PlayerReclamationAmounts.Length; p++)
        {
            int amount = ShipDoingTheDying.PlayerReclamationAmounts[p];
            if (amount > 0)
            {
                totalReclamationAmount += amount;
                if (amount > highestAmountSoFar)
                {
                    highestAmountSoFar = amount;
                    playerNumberWithHighestReclamationAmount = p;
                }
            }
        }

        // Critical when twice the total reaches max health: 500 against 1000 qualifies, 499 does
        // not.
        return totalReclamationAmount > 0 && ShipDoingTheDying.UnitData.MaxHealth <= (totalReclamationAmount<<1); //need twice as much just to be *halfway* there!
    }

    /// <summary>
    /// Converts reprocessing progress into metal for the leading eligible player when the unit dies
    /// on a planet.
    /// </summary>
    public static bool CheckForReprocessingOnDeath(ForegroundObject ShipDoingTheDying)
    {
        bool hasDoneRealReprocessing = false;
        if (ShipDoingTheDying.PlayerReprocessingAmounts != null
            && !ShipDoingTheDying.UnitData.Immutable.IsImmuneToReclamation
            && !ShipDoingTheDying.IsSelfBuilding
            && ShipDoingTheDying.ActionStatus != ActionStatus.Zombie
            && ShipDoingTheDying.CurrentPlanet != null)
        {
            int playerReprocessing;
            FInt percentProcessed = GetPercentOfTargetReprocessed(ShipDoingTheDying, out playerReprocessing);
            if (percentProcessed > Mat.Zero)
            {
                FInt metalToApply = percentProcessed * (FInt)ShipDoingTheDying.UnitData.MetalCost;
                // Metal is the reprocessed fraction times metal cost, e.g. 0.5 of 400 gives 200,
                // added only for player numbers 0 to 7.
                if (playerReprocessing >= 0 && playerReprocessing < 8)
                {
                    Player pl = Game.Instance.players[playerReprocessing];
                    pl.StoredMetal += metalToApply;
                }
            }
        }

        return hasDoneRealReprocessing;
    }

    /// <summary>
    /// When an overloaded unit dies, nearby enemies of the leading player take damage and a
    /// lightning-ball explosion spawns; returns true whenever a player was found, even if nothing
    /// was in reach.
    /// </summary>
    public static bool CheckForOverloadingOnDeath(ForegroundObject ShipDoingTheDying, Planet FormerPlanet)
    {
        if (ShipDoingTheDying.PlayerOverloadingAmounts == null
            || FormerPlanet == null)
            return false;
        int playerOverloading;
        FInt percentProcessed = GetPercentOfTargetOverloaded(ShipDoingTheDying, out playerOverloading);
        if (percentProcessed <= Mat.Zero
            || playerOverloading < 0)
            return false;
        Player pl = Game.Instance.players[playerOverloading];
        // Damage is the overloaded fraction times max health divided by 10, capped at max health:
        // 2000 booked on a 1000-health unit gives fraction 2 and 200 damage.
        int damageToApply = ((percentProcessed * (FInt)ShipDoingTheDying.UnitData.MaxHealth) / (FInt)10).IntValue;
        if (damageToApply > ShipDoingTheDying.UnitData.MaxHealth)
            damageToApply = ShipDoingTheDying.UnitData.MaxHealth;

        PlanetUnitRollup allEnemyUnits = FormerPlanet.TeamUnits[pl.Team];
        List<ForegroundObject> List = allEnemyUnits.AllAutoUnits;
        possibleTargetsForRandomSecondaryDamage.Clear();
        // Victims must be within 3000 of the dying unit, widened by the field radius for active
        // field generators, and not area-immune or non-targetable.
        int rangeOfOverload = 3000;
        for (int i = 0; i < List.Count; i++)
        {
            ForegroundObject unit = List[i];
            if (unit.Health <= 0 || unit.ToBeRemoved || unit.UnitData.Immutable.IsInvincible)
                continue;
            if (unit.GetIsOnPlayersTeam(pl.Number))
                continue;
            int totalRange = rangeOfOverload;
            if (unit.UnitData.Immutable.CreatesForceField && unit.IsBuyQueueEnabled)
                totalRange += unit.CurrentForceFieldRadius;
            if (Mat.ApproxDistanceBetweenPointsFast(ShipDoingTheDying.LocationCenter, unit.LocationCenter, totalRange) > totalRange)
                continue;
            if (unit.UnitData.Immutable.IsImmuneToAreaOfEffectDamage)
                continue;
            if (!unit.UnitData.Immutable.GetIsAutoTargetable(null, pl))
                continue;
            possibleTargetsForRandomSecondaryDamage.Add(unit);
        }
        if (possibleTargetsForRandomSecondaryDamage.Count > 0)
        {
            // At most 40 victims are hit; the list is shuffled with the simulation random source
            // only when more than 40 qualify.
            int maxHit = 40;
            if (maxHit < possibleTargetsForRandomSecondaryDamage.Count)
                Configuration.Randomize(possibleTargetsForRandomSecondaryDamage, Game.Instance.GameRandomSim);
            for (int i2 = 0; i2 < possibleTargetsForRandomSecondaryDamage.Count; i2++)
            {
                ForegroundObject unit = possibleTargetsForRandomSecondaryDamage[i2];
                unit.SetHealth(unit.Health - damageToApply, true, true, false, null);
                if (unit.Health <= 0)
                    unit.Die(DeathCause.SaboteurOverloardDamage, null);
                maxHit--;
                if (maxHit <= 0)
                    break;
            }
        }
        possibleTargetsForRandomSecondaryDamage.Clear();

        ShipDoingTheDying.AddSpecialCentralExplosionSim(FormerPlanet, ForegroundObjectType.ExplosionLightningBall, rangeOfOverload);

        return true;
    }

    /// <summary>
    /// Finds the leading player among those allowed to receive resources or ships, but the fraction
    /// counts every player's amount; it is total divided by max health and can exceed 1.
    /// </summary>
    public static FInt GetPercentOfTargetReprocessed(ForegroundObject ShipDoingTheDying, out int playerNumberWithHighestReprocessingAmount)
    {
        int totalReprocessingAmount = 0;
        playerNumberWithHighestReprocessingAmount = -1;
        if (ShipDoingTheDying.PlayerReprocessingAmounts == null)
            return Mat.Zero;
        int highestAmountSoFar = -1;
        for (int p = 0; p < ShipDoingTheDying.PlayerReprocessingAmounts.Length; p++)
        {
            int amount = ShipDoingTheDying.PlayerReprocessingAmounts[p];
            if (amount > 0)
            {
                totalReprocessingAmount += amount;
                if (amount > highestAmountSoFar)
                {
                    Player pl = Game.Instance.players[p];
                    if (pl.GetMayBeGivenResourcesOrShips())
                    {
                        highestAmountSoFar = amount;
                        playerNumberWithHighestReprocessingAmount = p;
                    }
                }
            }
        }
        return (FInt)totalReprocessingAmount / ShipDoingTheDying.UnitData.MaxHealth;
    }

    /// <summary>
    /// Same rule as reprocessing, applied to overload amounts.
    /// </summary>
    public static FInt GetPercentOfTargetOverloaded(ForegroundObject ShipDoingTheDying, out int playerNumberWithHighestOverloadingAmount)
    {
        int totalReprocessingAmount = 0;
        playerNumberWithHighestOverloadingAmount = -1;
        if (ShipDoingTheDying.PlayerOverloadingAmounts == null)
            return Mat.Zero;
        int highestAmountSoFar = -1;
        for (int p = 0; p < ShipDoingTheDying.PlayerOverloadingAmounts.Length; p++)
        {
            int amount = ShipDoingTheDying.PlayerOverloadingAmounts[p];
            if (amount > 0)
            {
                totalReprocessingAmount += amount;
                if (amount > highestAmountSoFar)
                {
                    Player pl = Game.Instance.players[p];
                    if (pl.GetMayBeGivenResourcesOrShips())
                    {
                        highestAmountSoFar = amount;
                        playerNumberWithHighestOverloadingAmount = p;
                    }
                }
            }
        }
        return (FInt)totalReprocessingAmount / ShipDoingTheDying.UnitData.MaxHealth;
    }

    /// <summary>
    /// Returns an empty string when the type has no sounds, the only sound when there is one, else
    /// a random pick from the non-sim random source.
    /// </summary>
    public string GetShotSoundNonSim()
    {
        if (TypeData.ShotSounds == null || TypeData.ShotSounds.Length <= 0)
            return string.Empty;
        if (TypeData.ShotSounds.Length == 1)
            return TypeData.ShotSounds[0];
        return TypeData.ShotSounds[Configuration.NonSimRandom.Next(0, TypeData.ShotSounds.Length)];
    }

    /// <summary>
    /// Spawns an area explosion scaled so its drawn size matches the area: range 600 on a type
    /// radius of 200 gives draw scale 3. Nothing spawns during chart export, and the sound plays
    /// only on the viewed planet, with the enemy variant for other teams.
    /// </summary>
    public static void AddSpecialCentralExplosionShotSim(int CenterX, int CenterY, int PlayerNumber, Planet PlanetToAdd, ForegroundObjectType ExplosionType, int ExplosionRange)
    {
        if (Game.Instance.IsExportingUnitRelativeChart)
            return;

        OtherObject added = DatabaseContent.GetNewReusableObject(CenterX, CenterY, PlanetToAdd, ExplosionType);
        added.MobileData.DrawScale = (float)ExplosionRange / (float)added.TypeData.Radius;
        added.RotationRadians = Mat.DegreesToRadiansF((FInt)Game.Instance.GameRandomSim.Next(0, 360));

        if (PlanetToAdd == Game.Instance.LocalCurrentPlanetNonSim)
        {
            string shotSound = added.GetShotSoundNonSim();
            if (!Player.AreSameTeam(Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor), PlayerNumber))
            {
                Game.Instance.PlaySound(shotSound + "Enemy", SoundType.Weapon);
            }
            else
            {
                Game.Instance.PlaySound(shotSound, SoundType.Weapon);
            }
        }
    }


    #endregion

    #region Rendering Data and Methods

    /// <summary>
    /// Draws the object unless removed, still delayed, in its emission delay, or an offroad
    /// wormhole in a game without champions. At far zoom an icon is drawn first, then the main
    /// sprite is skipped when too small on screen, or scaled so shots and explosions stay visible.
    /// </summary>
    public void Render(UnityRenderer R, DrawLayer Layer)
    {
        if (ToBeRemoved)
            return;
        if (MobileData != null)
        {
            if (MobileData.VisibilityDelay > 0)
                return;
            if (TypeData.IsShot && MobileData.ShotData.RemainingEmissionDelayInPartsOfASecond > Mat.Zero)
                return;
            if (MobileData.WormholeData != null
                && MobileData.WormholeData.WormholeEndpoint != null
                && MobileData.WormholeData.WormholeEndpoint.IsOffroad)
            {
                if (!OffroadScenarioLogic.Instance.GetDoesGameHaveAnyChampionPlayers())
                    return;
                // The offroad animator replaces the stored Animator, so later frames keep using
                // it.
                Animator = ForegroundObject.TypeAnimators[ForegroundObjectType.WormholeOffroad];
            }
        }
        if (R.IsFarZoom
            && Animator.FarZoomImage != null)
        {
            ZenmevelPoint p = Game.Instance.PointToCursor(LocationCenter);
            R.DrawImage(Animator.FarZoomImage,
            p.X, p.Y, ColorMath.White, ShaderType.Normal, Animator.FarZoomImageRotates
                        ? (RotationRadians - Animator.FarZoomImageRotationOffsetRadians).ToFloatNonSim()
                        : 0f,
            DrawFrom.CenterScreen, Layer);
        }
        if (Animator.Image != null)
        {
            // Sprites narrower on screen than the animator's threshold are skipped, and the
            // renderer is told half that threshold for the next draw.
            if (Animator.SkipIfSmallerThan > 0)
            {
                float pixelWidth = Animator.Image.SpriteWidth * Game.Instance.renderer.RenderScale;
                if (pixelWidth < Animator.SkipIfSmallerThan)
                    return;
                R.NextSkipIfSmallerThan = Animator.SkipIfSmallerThan / 2f;
            }
            if (MobileData != null)
            {
                float drawScale = MobileData.DrawScale;
                if (TypeData.IsShot || TypeData.IsExplosion)
                {
                    if (Animator.Image != null && Animator.Image.SpriteWidth > 0)
                    {
                        // Shots and explosions are enlarged to a minimum size: a sixteenth of the
                        // sprite width, capped at 16. A 128-wide sprite at render scale 0.05 and
                        // draw scale 1 is 6.4 wide against a minimum of 8, so draw scale becomes
                        // 1.25.
                        float curSize = R.RenderScale * drawScale * Animator.Image.SpriteWidth;
                        
                        float minSize = Animator.Image.SpriteWidth >> 4; //max of 1/16th the size of the image at zoom = 1
                        if (minSize > 16)
                            minSize = 16;
                        if (curSize < minSize && curSize > 0)
                            drawScale *= (minSize / curSize);
                        
                    }
                }
                if (drawScale != 1f)
                    R.DrawImageScaled(Animator.Image, LocationCenter.X, LocationCenter.Y,
                        ColorMath.White, TypeData.Shader, rotationDegreesNonSim, drawScale, DrawFrom.CenterGameUnits, Layer);
                else
                    R.DrawImage(Animator.Image, LocationCenter.X, LocationCenter.Y,
                        ColorMath.White, TypeData.Shader, rotationDegreesNonSim, DrawFrom.CenterGameUnits, Layer);
            }
            else
                R.DrawImage(Animator.Image, LocationCenter.X, LocationCenter.Y,
                    ColorMath.White, TypeData.Shader, rotationDegreesNonSim, DrawFrom.CenterGameUnits, Layer);
        }
    }

    /// <summary>
    /// Draws hover and label text: wormholes show the destination name tinted by ownership and
    /// hover text, energy capsules show hover text only when no metal harvester sits on the same
    /// spot. Both paths read MobileData without a null check.
    /// </summary>
    public void RenderTextOverlay(UnityRenderer R)
    {
        if (MobileData != null)
            MobileData.SetCursorIsOver(this, R.IsFarZoom, false);

        switch (TypeData.Type)
        {
            case ForegroundObjectType.Wormhole:
                if (MobileData.WormholeData.WormholeEndpoint != null 
                    && CurrentPlanet != null)
                {
                    if (CurrentPlanet.HumansCanSeeLinkTo(MobileData.WormholeData.WormholeEndpoint))
                    {
                        Color color = ColorMath.White;
                        // White unless the local player has a last-known controller for the
                        // destination: green when allied, light red when this planet has no warp
                        // jammers and the destination has a non-allied wave warp gate, salmon when
                        // it has any other controller.
                        if (MobileData.WormholeData.WormholeEndpoint.LastKnownControllingPlayers[Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor)] >= 0)
                        {
                            if (Player.AreSameTeam(MobileData.WormholeData.WormholeEndpoint.ControllingPlayer, Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor)))
                            {
                                color = ColorMath.LightGreen;
                            }
                            else
                            {
                                bool MightHaveTerraformer = false;
                                if (CurrentPlanet.FgWarpJammers.Count == 0)
                                {
                                    foreach (ForegroundObject gate in MobileData.WormholeData.WormholeEndpoint.FgWarpGatesWave)
                                    {
                                        if (!Player.AreSameTeam(gate.UnitData.PlayerNumber, Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor)))
                                        {
                                            MightHaveTerraformer = true;
                                            break;
                                        }
                                    }
                                }
                                if (MightHaveTerraformer)
                                {
                                    color = ColorMath.LightRed;
                                }
                                else
                                {
                                    if (MobileData.WormholeData.WormholeEndpoint.ControllingPlayer >= 0)
                                        color = ColorMath.LightSalmon;
                                }
                            }
                        }
                        // A priority of zero or more is appended between two language strings;
                        // negative priority shows only the name.
                        int priority = MobileData.WormholeData.WormholeEndpoint.PlanetPriorities[Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor)];
                        ZenmevelPoint point = Game.Instance.PointToCursor(LocationCenter.X,
                            LocationCenter.Y - TypeData.Radius);
                        R.DrawDelayedGUITextAutosized(MobileData.WormholeData.WormholeEndpoint.Name
                            + (priority >= 0 ? Language.HoverPlanetPriority1 + priority + Language.HoverPlanetPriority2 : string.Empty)
                            , point.X
                            , point.Y
                            , 10000
                            , AnchorLocation.Up
                            , color
                            , FontType.IngameOverlay
                            , DrawIn.ScreenUnits
                            , 6);
                    }
                    // The hover hint for offroad wormholes appears only when the game has champion
                    // players.
                    if (!MobileData.WormholeData.WormholeEndpoint.IsOffroad
                        || OffroadScenarioLogic.Instance.GetDoesGameHaveAnyChampionPlayers())
                    {
                        if (MobileData.CursorIsOver)
                        {
                            ZenmevelPoint point = Game.Instance.PointToCursor(this.LocationCenter.X,
                                this.LocationCenter.Y);
                            R.DrawDelayedGUITextAutosized(Language.HoverWormhole
                                        , point.X
                                        , point.Y
                                        , 10000
                                        , AnchorLocation.Down
                                        , ColorMath.A120White
                                        , FontType.IngameOverlay
                                        , DrawIn.ScreenUnits
                                        , 6);
                        }
                    }
                }
                break;
            case ForegroundObjectType.EnergyCapsule:
                if (MobileData.CursorIsOver)
                {
                    bool ParentMetalFieldExists = false;
                    // A capsule whose spot already holds a metal harvester gets no hover text.
                    foreach (ForegroundObject Field in this.CurrentPlanet.FgMetalHarvesters)
                    {
                        if (Field.LocationCenter == this.LocationCenter)
                        {
                            ParentMetalFieldExists = true;
                            break;
                        }
                    }

                    if (!ParentMetalFieldExists)
                    {
                        ZenmevelPoint point = Game.Instance.PointToCursor(LocationCenter.X, LocationCenter.Y - TypeData.Radius);
                        R.DrawDelayedGUITextAutosized(Language.HoverMetal
                            , point.X
                            , point.Y
                            , 10000
                            , AnchorLocation.Up
                            , ColorMath.A120White
                            , FontType.IngameOverlay
                            , DrawIn.ScreenUnits
                            , 6);
                    }
                }
                break;
        }
    }
    #endregion
}
