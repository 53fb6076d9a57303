/*
 * Creates, validates and removes units and other objects for the running game. The long
 * AddFgObject runs ordered placement checks: expansion, command station replacement, harvester and
 * module snapping, energy and ship cap, collision and proximity rules, and disabled or locked
 * types. A failed check returns null with a FailureReason, and many also play a "Buzz" for the
 * locally shown player. A unit that passes is built, set up and handed to the short AddFgObject
 * overload, which records it in globalFgObjectsInternal, the owner's ship list and the galaxy-wide
 * type counts. RemoveFgObject reverses that registration, queues an AI removal command and tears
 * the object down.
 */
using Zenmevel.Universal;
using Steamworks;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
/// <summary>
/// Main root object for a given game instance
/// </summary>
public partial class Game
{
    #region command methods
    /// <summary>
    /// Returns the new unit with FailureReason None, or null with the reason of the first failed
    /// check. Checks run in the order written, and earlier steps can already have changed game
    /// state by the time a later check returns null: remains or an old command station killed, a
    /// module slot mapping recorded, score added. A negative FGObjectNumber skips the uniqueness
    /// check, and the overload that finishes the job does not register such a unit globally. X and
    /// Y can be rewritten on the way by harvester or module snapping.
    /// </summary>
    public ForegroundObject AddFgObject( int FGObjectNumber,
                                            int X,
                                            int Y,
                                            Planet Planet,
                                            ForegroundObjectType Type,
                                            int PlayerNumber,
                                            bool OffsetFromPlanetAreaCenter,
                                            bool IsPlayerBuying,
                                            bool PlaySound,
                                            bool ScheduleCollisionDetection,
                                            bool SkipCollisionDetection,
                                            bool IgnoreCaps,
                                            bool IgnoreDisabled,
                                            ActionStatus AStatus,
                                            ForegroundObject OverrideParentShipForModule,
                                            int OverrideSlotIndexForModule,
                                            bool CancelIfCollides,
                                            bool IsPartOfGiftingOperation,
                                            bool IsParasiteReclaim,
                                            bool SuppressOnDeathBuildStalling,
                                            List<ForegroundObject> IgnoreCollisionsWith,
                                            out AddFGObjectFailureReason FailureReason)
    {
        #region frequently used temp vars
        // Holds several different results over the method's run: a collision hit when
        // CancelIfCollides is set, the unit an exo shield will guard, or the unit to be built on
        // and consumed. The post-create section reads it to set the guarded object or to mark the
        // consumed unit for removal.
        ForegroundObject ExoShieldTarget = null;
        // Set only by the module snapping section. Together with ShipModuleAttachPointIndex, where
        // -1 means no slot was chosen, it decides whether the new unit is placed into a parent
        // ship's Modules array after construction.
        ForegroundObject ShipToTackModuleOnTo = null;
        int ShipModuleAttachPointIndex = -1;
        #endregion
        #region null planet checks
        if ( Planet.IsRemovedFromGame )
        {
            FailureReason = AddFGObjectFailureReason.PlanetRemovedFromGame;
            return null;
        }
        #endregion
        #region fg object number already in use check
        // Only non-negative numbers are checked, because only those are stored in
        // globalFgObjectsInternal by the registering overload.
        if ( FGObjectNumber >= 0 && globalFgObjectsInternal.ContainsKey( FGObjectNumber ) )
        {
            FailureReason = AddFGObjectFailureReason.FGObjectNumberAlreadyInUse;
            return null;
        }
        #endregion
        #region initial expansion checks
        // While a unit relative chart is being exported, the expansion gate is skipped, so types
        // from disabled expansions can still be created.
        if ( !this.IsExportingUnitRelativeChart )
        {
            if ( DatabaseContent.UnitTypes[(int)Type] != null )
            {
                Expansion expRequired = DatabaseContent.UnitTypes[(int)Type].Immutable.AssociatedExpansion;
                // Expansion.Length is treated as an invalid value and always fails. Expansion.None
                // never needs enabling. Any other value fails when its EnabledExpansions entry is
                // false.
                if (expRequired == Expansion.Length || (expRequired != Expansion.None && !this.Options.EnabledExpansions[(int)expRequired]))
                {
                    //fail, because it's a disabled expansion
                    if (PlayerNumber == Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor))
                    {
                        // This pattern repeats for most failures below: the buzz plays only when
                        // the placing player is the one this process shows the UI for and the
                        // caller asked for sound, so AI and remote placements fail silently.
                        if (PlaySound)
                        {
                            this.PlaySound("Buzz", SoundType.Interface);
                        }
                    }
                    FailureReason = AddFGObjectFailureReason.RequiresDisabledExpansion;
                    return null;
                }
            }
        }
        #endregion
        #region get player and stuff checks
        // A negative PlayerNumber leaves PlayerToUse null. The ship module, cap and type-check
        // sections test for that before using it.
        Player PlayerToUse = null;
        if ( PlayerNumber >= 0 )
            PlayerToUse = this.players[PlayerNumber];
        else
            PlayerToUse = null;

        // IsValidPlayer is true only for a buying, non-AI player. It gates harvester snapping and
        // the whole cap, collision and placement block, so AI and scripted creation skip those
        // rules.
        bool IsValidPlayer = IsPlayerBuying && PlayerToUse != null && PlayerToUse.Type != PlayerType.AI;
        #endregion
        #region command station checks
        // The command station and gate rules apply to every player, AI included, whenever the
        // player has data for this type.
        if ( PlayerToUse.UnitTypes[(int)Type] != null )
        {
            ForegroundUnitType fdat = PlayerToUse.UnitTypes[ (int)Type ];
            if ( fdat.Immutable.ShipType == ShipType.Command_Station )
            {
                //first, stomp any remains that are capable of rebuilding into command stations
                for ( int i = 0; i < Instance.players.Length; i++ )
                {
                    Player p = Instance.players[i];
                    if ( p.Type == PlayerType.AI )
                        continue;

                    // For each non-AI player, remains on this planet are examined. Only remains
                    // that rebuild into a type with a positive construction-stall time on death
                    // are removed. Remains with RebuildsInto None, or whose rebuild type has zero
                    // stall seconds, are left alone.
                    List<ForegroundObject> remains = Planet.PlayerUnits[p.Number].MyRemains;
                    for ( int j = 0; j < remains.Count; j++ )
                    {
                        ForegroundObject remain = remains[j];
                        if ( remain.UnitData.Immutable.RebuildsInto == ForegroundObjectType.None )
                            continue; //this one was a dud

                        ForegroundUnitType rebuildingInto = p.UnitTypes[(int)remain.UnitData.Immutable.RebuildsInto];
                        if ( rebuildingInto.Immutable.OnDeathPreventsConstructionProgressOnHumanCommandStationForThisManySeconds <= 0 )
                            continue; //this one doesn't trigger any sort of blocked behavior that needs to be cleared

                        // Health is zeroed before Die is called, and the death cause marks that
                        // command station remains are being rebuilt.
                        remain.SetHealth( 0, false, false, false, null );
                        remain.Die( DeathCause.CommandStationRemainsBeingRebuilt, null );
                    }
                }
                // An existing station can be replaced only when the same player owns it, or when
                // this is part of a gift. A home station is never replaced. Any other case fails
                // with TriedToPlaceCommandStationWhenOneAlreadyPresent.
                if ( Planet.OrbitalCommandStation != null )
                {
                    if ( Planet.OrbitalCommandStation.UnitData.PlayerNumber == PlayerNumber || IsPartOfGiftingOperation )
                    {
                        if ( Planet.OrbitalCommandStation.UnitData.Immutable.Type != ForegroundObjectType.OrbitalCommandStationHome )
                        {
                            //we'll replace the old one ourselves
                            if ( IsPartOfGiftingOperation )
                            {
                                //give -no- stall on command station gifting
                                Planet.OrbitalCommandStation.Die( DeathCause.CommandStationBeingGifted, null );
                            }
                            else
                            {
                                // The death cause chooses between no stall for a gift, a
                                // replacement without stall when SuppressOnDeathBuildStalling is
                                // set, and a replacement with stall otherwise.
                                if ( SuppressOnDeathBuildStalling )
                                    Planet.OrbitalCommandStation.Die( DeathCause.CommandStationBeingReplaced_WithoutStall, null );
                                else
                                    Planet.OrbitalCommandStation.Die( DeathCause.CommandStationBeingReplaced_WithStall, null );
                            }
                            // Clearing the reference matters because the human cap section later
                            // rejects placement when Planet.OrbitalCommandStation is still set,
                            // and that would block this replacement.
                            Planet.OrbitalCommandStation = null;
                        }
                        else
                        {
                            FailureReason = AddFGObjectFailureReason.TriedToPlaceCommandStationWhenOneAlreadyPresent;
                            return null;
                        }
                    }
                    else
                    {
                        FailureReason = AddFGObjectFailureReason.TriedToPlaceCommandStationWhenOneAlreadyPresent;
                        return null;
                    }
                }
            }
            else if ( fdat.Immutable.ShipType == ShipType.Gate && fdat.Immutable.Type != ForegroundObjectType.WarpRelay )
            {
                // Warp relays are exempt from this rule. Other gates that are not human warp gates
                // can be added only at game second 0, or when the planet has no warp gates yet.
                if ( !fdat.Immutable.IsHumanWarpGate && Instance.GameSecond > 0 && Planet.FgWarpGatesWave.Count > 0 )
                {
                    FailureReason = AddFGObjectFailureReason.NotAllowedToPlaceAdditionalWarpGateAfterGameStart;
                    return null;
                }
            }
        }
        #endregion
        #region if it's a harvester, finds the nearest resource spot and replaces the coordinates
        // Snapping runs only for a valid buying player and not during chart export. AI placements
        // keep their given X and Y here and rely on later handling.
        if ( Type == ForegroundObjectType.MetalHarvester || Type == ForegroundObjectType.MetalHarvesterII || Type == ForegroundObjectType.MetalHarvesterIII )
        {
            //note that we don't necessarily have to check that they -want- to place it on a resource spot...largely because
            //we want to let AI in here, and AI should let the harvester find the nearest spot.  That said, we do 
            //need to make sure they're allowed to be placing a harvester on this planet at all!
            if ( !IsExportingUnitRelativeChart && IsValidPlayer )
            {
                // The rule here is exact ownership of the planet. The later harvester check in the
                // collision block only requires being on the controller's team.
                if ( Planet.ControllingPlayer != PlayerNumber )
                {
                    FailureReason = AddFGObjectFailureReason.CannotPlaceWhenNotControllingPlayer;
                    return null;
                }
                ZenmevelPoint placementNIP = ZenmevelPoint.Create( X, Y );
                OtherObject nearestEnergyCapsuleStill = null;

                // Each capsule's WorkingDistance is stored on the capsule itself. A capsule is
                // skipped only if the current best is strictly closer, so a capsule at equal
                // distance can replace the best. Capsules that already have a harvester centered
                // on them never become the best. Example with capsules in list order A at 300, B
                // at 200 but occupied, C at 250: A is chosen first, B is not skipped by distance
                // but is occupied, and C at 250 beats 300. The result is C.
                foreach ( OtherObject obj in Planet.FgEnergyCapsules )
                {
                    obj.MobileData.WorkingDistance = Mat.ApproxDistanceBetweenPointsFast( obj.LocationCenter, placementNIP );
                    if ( nearestEnergyCapsuleStill != null && nearestEnergyCapsuleStill.MobileData.WorkingDistance < obj.MobileData.WorkingDistance )
                        continue;
                    if ( !Configuration.ObjectInListHasCenterAtLocation( obj.LocationCenter, Planet.FgMetalHarvesters ) )
                        nearestEnergyCapsuleStill = obj;
                }
                if ( nearestEnergyCapsuleStill == null )
                {
                    FailureReason = AddFGObjectFailureReason.NoNearbyEnergyCapsule;
                    return null;
                }
                // Setting SkipCollisionDetection here also bypasses the team, harvester count,
                // distance, exo shield, built-on and wormhole checks in the direct placement
                // block. The resource-spot checks further down still run.
                SkipCollisionDetection = true;//we're snapping to a legitimate spot
                X = nearestEnergyCapsuleStill.LocationCenter.X;
                Y = nearestEnergyCapsuleStill.LocationCenter.Y;
            }
        }
        #endregion
        #region if it's a ship module, finds the nearest parent ship with room and replaces the coordinates
        // Module snapping is not limited to valid buying players. It also runs for AI callers, for
        // any player with data for this type.
        if ( PlayerToUse != null && PlayerToUse.UnitTypes[(int)Type] != null )
        {
            if ( PlayerToUse.UnitTypes[ (int)Type ].Immutable.ShipType == ShipType.ShipModule )
            {
                // The override path is used only when the slot index is at least 1 and below the
                // parent's attachment point count. Here the slot offset is added to the caller's X
                // and Y, unlike the search path below, which adds it to the parent ship's center.
                if ( OverrideParentShipForModule != null && OverrideSlotIndexForModule > 0 && OverrideSlotIndexForModule < OverrideParentShipForModule.UnitData.Immutable.ShipAttachmentPoints.Length )
                {
                    SkipCollisionDetection = true;//we're snapping to a legitimate spot
                    X += OverrideParentShipForModule.UnitData.Immutable.ShipAttachmentPoints[OverrideSlotIndexForModule].XOffset;
                    Y += OverrideParentShipForModule.UnitData.Immutable.ShipAttachmentPoints[OverrideSlotIndexForModule].YOffset;
                    // The module type is recorded against the slot before construction and before
                    // later checks that may still return null.
                    OverrideParentShipForModule.LastModuleTypeToAttachmentPointMappings[OverrideSlotIndexForModule] = Type;
                    ShipToTackModuleOnTo = OverrideParentShipForModule;
                    ShipModuleAttachPointIndex = OverrideSlotIndexForModule;
                }
                else
                {
                    ZenmevelPoint placementNIP = ZenmevelPoint.Create( X, Y );
                    int shortestDistance = -1;
                    ForegroundObject nearestShipStillWithValidSlot = null;
                    int nearestValidSlotIndex = -1;
                    int workingDistance;
                    int workingSlotIndex;
                    // Any unit in Planet.FgPlayerUnits with attachment points and a slot that can
                    // mount Type is a candidate. The shown code does not filter by owner.
                    foreach ( ForegroundObject obj in Planet.FgPlayerUnits )
                    {
                        if ( obj.UnitData.Immutable.ShipAttachmentPoints != null )
                        {
                            workingSlotIndex = obj.GetIndexOfLowestPriorityAttachmentPointCapableOfMounting( Type );//count down from greatest index to lowest index, so that the highest priority (=lowest index) slots get hit first
                            if ( workingSlotIndex != -1 )
                            {
                                workingDistance = Mat.ApproxDistanceBetweenPointsFast( placementNIP, obj.LocationCenter );
                                // The comparison is strict, so among ships at equal distance the
                                // first one in list order is kept.
                                if ( shortestDistance == -1 || workingDistance < shortestDistance )
                                {
                                    nearestShipStillWithValidSlot = obj;
                                    shortestDistance = workingDistance;
                                    nearestValidSlotIndex = workingSlotIndex;
                                }
                            }
                        }
                    }
                    // The nearest candidate must be strictly closer than 50 in approximate
                    // distance units. Example: candidates at 30 and 70 pick the one at 30. A
                    // nearest candidate at exactly 50, or no candidate at all, fails with
                    // NoParentShipForModule.
                    if ( shortestDistance != -1 && shortestDistance < 50 )//50 could be ~133 in radius
                    {
                        SkipCollisionDetection = true;//we're snapping to a legitimate spot
                        // The offset is added to the ship's center, so the module lands on its
                        // slot wherever near the ship the click was.
                        X = nearestShipStillWithValidSlot.LocationCenter.X + nearestShipStillWithValidSlot.UnitData.Immutable.ShipAttachmentPoints[nearestValidSlotIndex].XOffset;
                        Y = nearestShipStillWithValidSlot.LocationCenter.Y + nearestShipStillWithValidSlot.UnitData.Immutable.ShipAttachmentPoints[nearestValidSlotIndex].YOffset;
                        nearestShipStillWithValidSlot.LastModuleTypeToAttachmentPointMappings[nearestValidSlotIndex] = Type;
                        ShipToTackModuleOnTo = nearestShipStillWithValidSlot;
                        ShipModuleAttachPointIndex = nearestValidSlotIndex;
                    }
                    else
                    {
                        if (PlayerNumber == Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor))
                        {
                            if (PlaySound)
                            {
                                this.PlaySound("Buzz", SoundType.Interface);
                            }
                        }
                        FailureReason = AddFGObjectFailureReason.NoParentShipForModule;
                        return null;
                    }
                }
            }
        }
        #endregion
        #region cap checks
        if ( IsValidPlayer )//we only do collision checks on human-initiated actions, and skip capping if it's from a script...which is needed in case the human just manually built a port core and destroyed a resource node and is trying to send the drones
        {
            // Only here, on the valid-player path, does missing unit data for the type become a
            // failure. Elsewhere, missing data just skips the section.
            if ( PlayerToUse.UnitTypes[(int)Type] == null )
            {
                FailureReason = AddFGObjectFailureReason.UnitDataWasNull;
                return null;
            }
            ForegroundUnitType UnitDataToCheckCapsOn = PlayerToUse.UnitTypes[ (int)Type ];

            if ( UnitDataToCheckCapsOn.Immutable.ShipType == ShipType.Command_Station )
            {
                if ( Planet == null )
                {
                    FailureReason = AddFGObjectFailureReason.TriedToPlaceCommandStationOnNonPlanet;
                    return null;
                }
                else
                {
                    if ( Planet.OrbitalCommandStation != null )
                    {
                        if (PlayerNumber == Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor))
                        {
                            if (PlaySound)
                            {
                                this.PlaySound("Buzz", SoundType.Interface);
                            }
                        }
                        FailureReason = AddFGObjectFailureReason.TriedToPlaceCommandStationWhenOneAlreadyPresent;
                        return null;
                    }
                }
            }
            // Energy and cap limits apply only to ActionStatus.Normal. The condition reads as
            // (EnergyUse above net energy minus buffer, and EnergyUse positive) or (no ship cap
            // left, and ship caps enabled). Example: EnergyUse 10 with net-minus-buffer 5 fails. A
            // unit with EnergyUse 0 can fail only on the cap.
            if ( AStatus == ActionStatus.Normal )
            {
                if ( UnitDataToCheckCapsOn.EnergyUse > PlayerToUse.GetNetEnergyMinusBuffer() && UnitDataToCheckCapsOn.EnergyUse > 0 || (UnitDataToCheckCapsOn.GetShipCapRemaining( Planet ) <= 0 && Instance.Options.UseShipCap ) )
                {
                    //fail, because not enough juice, or not enough caps
                    if (PlayerNumber == Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor))
                    {
                        if (PlaySound)
                        {
                            this.PlaySound("Buzz", SoundType.Interface);
                        }
                    }
                    FailureReason = AddFGObjectFailureReason.InsufficientEnergyOrShipCap;
                    return null;
                }
            }
            // Placement geometry is checked only for types built by direct placement. Everything
            // inside the !SkipCollisionDetection branch is skipped when snapping has already
            // chosen a position.
            if ( UnitDataToCheckCapsOn.Immutable.BuiltViaDirectPlacement )
            {
                ZenmevelPoint center = ZenmevelPoint.Create( X, Y );
                if ( !SkipCollisionDetection )
                {
                    if ( CancelIfCollides )
                    {
                        // With CancelIfCollides, any overlap with a player unit within the
                        // lone-unit radius rejects the placement. IgnoreCollisionsWith is passed
                        // through so the listed units do not count.
                        ExoShieldTarget = Configuration.ObjectCollidesWithList( center, UnitDataToCheckCapsOn.Immutable.LoneUnitRadius, Planet.FgPlayerUnits, true, PlayerNumber, UnitDataToCheckCapsOn.Immutable.Type, UnitDataToCheckCapsOn.Immutable.CollisionPriority, false, IgnoreCollisionsWith );
                        if ( ExoShieldTarget != null )
                        {
                            if (PlayerNumber == Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor))
                            {
                                if (PlaySound)
                                {
                                    this.PlaySound("Buzz", SoundType.Interface);
                                }
                            }
                            FailureReason = AddFGObjectFailureReason.CollisionWithExistingUnit;
                            return null;
                        }
                    }

                    // Harvester rules: the placing player must be on the same team as the planet's
                    // controller, and the planet cannot hold more harvesters than energy capsules.
                    if ( UnitDataToCheckCapsOn.Immutable.Type == ForegroundObjectType.MetalHarvester || UnitDataToCheckCapsOn.Immutable.Type == ForegroundObjectType.MetalHarvesterII || UnitDataToCheckCapsOn.Immutable.Type == ForegroundObjectType.MetalHarvesterIII )
                    {
                        //check the team of the controller
                        if (!Player.AreSameTeam(Planet.ControllingPlayer, PlayerNumber))
                        {
                            if (PlayerNumber == Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor))
                            {
                                if (PlaySound)
                                {
                                    this.PlaySound("Buzz", SoundType.Interface);
                                }
                            }
                            FailureReason = AddFGObjectFailureReason.CannotPlaceWhenNotOnSameTeamAsController;
                            return null;
                        }

                        // Example: 3 harvesters and 3 capsules fail. 2 harvesters and 3 capsules
                        // pass this check.
                        if (Planet.FgMetalHarvesters.Count >= Planet.FgEnergyCapsules.Count)
                        {
                            if (PlayerNumber == Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor))
                            {
                                if (PlaySound)
                                {
                                    this.PlaySound("Buzz", SoundType.Interface);
                                }
                            }
                            FailureReason = AddFGObjectFailureReason.TriedToPlaceMoreHarvestersThanResourceSpots;
                            return null;
                        }
                    }
                    if ( ! UnitDataToCheckCapsOn.Immutable.ShouldNeverBeConsideredForCollisionChecks )
                    {
                        // The allowed distance from the origin shrinks by twice the unit's lone
                        // radius. Example: LoneUnitRadius2X of 400 gives a limit of 58600, and a
                        // center farther than that from (0,0) fails with TooFarFromPlanetCenter.
                        int MaxAllowedDistance = 59000 - UnitDataToCheckCapsOn.Immutable.LoneUnitRadius2X;
                        if ( Mat.ApproxDistanceBetweenPointsFast( center, ZenmevelPoint.Create( 0, 0 ), MaxAllowedDistance ) > MaxAllowedDistance )
                        {
                            if (PlayerNumber == Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor))
                            {
                                if (PlaySound)
                                {
                                    this.PlaySound("Buzz", SoundType.Interface);
                                }
                            }
                            FailureReason = AddFGObjectFailureReason.TooFarFromPlanetCenter;
                            return null;
                        }
                    }

                    // A type with an exo shield ship type other than HumanLooking must overlap one
                    // of the player's own units of that ship type. The found unit is kept in
                    // ExoShieldTarget so the new unit can guard it after construction.
                    if ( UnitDataToCheckCapsOn.Immutable.ExoShieldShipType != ShipType.HumanLooking )
                    {
                        //make sure something eligible to be Exo Shields is present
                        ExoShieldTarget = Configuration.ObjectCollidesWithSpecificShipTypeOfMineFromList( center, UnitDataToCheckCapsOn.Immutable.LoneUnitRadius, Planet.FgPlayerUnits, UnitDataToCheckCapsOn.Immutable.ExoShieldShipType, PlayerNumber, true );
                        if (ExoShieldTarget == null)
                        {
                            if (PlayerNumber == Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor))
                            {
                                if (PlaySound)
                                {
                                    this.PlaySound("Buzz", SoundType.Interface);
                                }
                            }
                            FailureReason = AddFGObjectFailureReason.AnExoShieldWithNothingToProtect;
                            return null;
                        }
                        else
                        {
                            // A target that already has any guarding object is rejected, so at
                            // most one exo shield guards a given unit through this path.
                            if (ExoShieldTarget.GuardingObjects != null && ExoShieldTarget.GuardingObjects.Count > 0)
                            {
                                if (PlayerNumber == Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor))
                                {
                                    if (PlaySound)
                                    {
                                        this.PlaySound("Buzz", SoundType.Interface);
                                    }
                                }
                                FailureReason = AddFGObjectFailureReason.AnExoShieldTryingToProtectSomethingThatAlreadyHasAnExoShield;
                                return null;
                            }
                        }
                    }
                    // ExoShieldTarget is overwritten here with the colliding unit, with no ignore
                    // list. The placement passes only if that unit is exactly the required type,
                    // which is later marked for removal and whose position the new unit takes.
                    if ( UnitDataToCheckCapsOn.Immutable.MustBeBuiltOnAndConsumes != ForegroundObjectType.None )
                    {
                        //make sure something eligible to be BuiltOn is present
                        ExoShieldTarget = Configuration.ObjectCollidesWithList( center, UnitDataToCheckCapsOn.Immutable.LoneUnitRadius, Planet.FgPlayerUnits, true, PlayerNumber, UnitDataToCheckCapsOn.Immutable.Type, UnitDataToCheckCapsOn.Immutable.CollisionPriority, false, null );
                        if ( ExoShieldTarget == null || ExoShieldTarget.UnitData.Immutable.Type != UnitDataToCheckCapsOn.Immutable.MustBeBuiltOnAndConsumes )
                        {
                            if (PlayerNumber == Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor))
                            {
                                if (PlaySound)
                                {
                                    this.PlaySound("Buzz", SoundType.Interface);
                                }
                            }
                            FailureReason = AddFGObjectFailureReason.CouldNotFindThingMustBeBuiltOn;
                            return null;
                        }
                    }
                    // Wormhole overlap is tested with its own extra range argument, separate from
                    // the unit's radius.
                    if ( Configuration.DoesObjectCollidesWithList( center, UnitDataToCheckCapsOn.Immutable.LoneUnitRadius, Planet.FgWormholes, 120, false ) )
                    {
                        if (PlayerNumber == Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor))
                        {
                            if (PlaySound)
                            {
                                this.PlaySound("Buzz", SoundType.Interface);
                            }
                        }
                        //make sure we don't hit a wormhole!
                        FailureReason = AddFGObjectFailureReason.CollidedWithWormhole;
                        return null;
                    }
                }

                // Exo shields for harvesters skip the resource-spot rules. All other directly
                // placed types run them even when collision detection was skipped, which means
                // snapped harvesters are checked here too.
                if ( UnitDataToCheckCapsOn.Immutable.Type != ForegroundObjectType.HarvesterExoShield )
                {
                    //now, if it's a harvester check that we're actually on a spot for it
                    OtherObject energySpot = null;
                    if ( UnitDataToCheckCapsOn.Immutable.Type == ForegroundObjectType.MetalHarvester || UnitDataToCheckCapsOn.Immutable.Type == ForegroundObjectType.MetalHarvesterII || UnitDataToCheckCapsOn.Immutable.Type == ForegroundObjectType.MetalHarvesterIII )
                    {
                        // The closest capsule within the given range of the placement is taken. If
                        // none is found, the harvester is too far from any resource spot.
                        energySpot = Configuration.ObjectCollidesWithListClosest( center, UnitDataToCheckCapsOn.Immutable.LoneUnitRadius, Planet.FgEnergyCapsules, 600 );
                        if ( energySpot == null )
                        {
                            if (PlayerNumber == Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor))
                            {
                                if (PlaySound)
                                {
                                    this.PlaySound("Buzz", SoundType.Interface);
                                }
                            }
                            FailureReason = AddFGObjectFailureReason.TriedToPlaceHarvesterTooFarFromResourceSpot;
                            return null;
                        }
                        // Harvesters may not sit within the given range of any command post on the
                        // planet.
                        if ( Configuration.ObjectCollidesWithList( center, UnitDataToCheckCapsOn.Immutable.LoneUnitRadius, Planet.CommandPosts, 600, false ) != null )
                        {
                            if (PlayerNumber == Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor))
                            {
                                if (PlaySound)
                                {
                                    this.PlaySound("Buzz", SoundType.Interface);
                                }
                            }
                            FailureReason = AddFGObjectFailureReason.TriedToPlaceHarvesterTooCloseToGuardPost;
                            return null;
                        }
                        // This checks the capsule found above, not the exact click point. After
                        // snapping, the chosen capsule was already free, so this check passes.
                        if ( Configuration.ObjectInListHasCenterAtLocation( energySpot.LocationCenter, Planet.FgMetalHarvesters ) )
                        {
                            if (PlayerNumber == Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor))
                            {
                                if (PlaySound)
                                {
                                    this.PlaySound("Buzz", SoundType.Interface);
                                }
                            }
                            FailureReason = AddFGObjectFailureReason.TriedToPlaceHarvesterOnAlreadyHarvestedSpot;
                            return null;
                        }
                    }
                    else
                    {
                        // Non-harvesters may not crowd resource spots. Any energy capsule within
                        // the given extra range rejects the placement.
                        if ( Configuration.DoesObjectCollidesWithList( center, UnitDataToCheckCapsOn.Immutable.LoneUnitRadius, Planet.FgEnergyCapsules, 60, false ) )
                        {
                            if (PlayerNumber == Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor))
                            {
                                if (PlaySound)
                                {
                                    this.PlaySound("Buzz", SoundType.Interface);
                                }
                            }
                            FailureReason = AddFGObjectFailureReason.TriedToPlaceNonHarvesterTooCloseToResourceSpot;
                            return null;
                        }
                    }
                }
            }
            // On the human path, build score and the built-ship statistic are recorded before the
            // type checks below, which can still fail.
            if ( UnitDataToCheckCapsOn.Immutable.EffectsLostBuiltAndScore )
            {
                PlayerToUse.Score += UnitDataToCheckCapsOn.Immutable.BuildScore;
                PlayerToUse.Stats.LogBuiltShip( Type );
            }
        }
        else if ( PlayerToUse != null && PlayerToUse.UnitTypes[(int)Type] != null )
        {//AI path here
            // On the AI path, and for non-buying players with unit data, only score is added. No
            // stats are logged and no placement rules apply.
            ForegroundUnitType UnitDataToCheckCapsOn = PlayerToUse.UnitTypes[ (int)Type ];
            if ( UnitDataToCheckCapsOn.Immutable.EffectsLostBuiltAndScore )
            {
                PlayerToUse.Score += UnitDataToCheckCapsOn.Immutable.BuildScore;
            }
        }
        #endregion
        #region fg object type checks, number of ships checks
        //let's see if they're able to even build a ship of this type.
        if ( PlayerToUse != null && PlayerToUse.Type != PlayerType.AI && !this.IsExportingUnitRelativeChart && PlayerToUse.UnitTypes[(int)Type] != null )
        {
            // This block runs for every non-AI player with data for the type, buying or not,
            // unless a chart is being exported. It looks up the same unit data as PlayerToUse,
            // through this.players.
            ForegroundUnitType uVarForTypeMaxPossibleChecking = this.players[PlayerNumber].UnitTypes[(int)Type];
            
            // The second argument to GetShipCapRemaining is false for a parasite reclaim, so
            // reclaims are counted differently against the cap. The cap check takes priority: only
            // when it passes are the disabled and locked checks evaluated.
            if (!IgnoreCaps && uVarForTypeMaxPossibleChecking.GetShipCapRemaining(Planet, !IsParasiteReclaim) <= 0 && this.Options.UseShipCap )
            {
                FailureReason = AddFGObjectFailureReason.InsufficientShipCap;
                return null;
            }
            else if (!IgnoreDisabled && uVarForTypeMaxPossibleChecking.Immutable.ShipLevel < 5 )
            {
                // Only unit types with ShipLevel below 5 are checked against disabled triangle and
                // bonus types, and unless IgnoreDisabled is set.
                if ( DatabaseContent.IsTriangleOrBonusShipTypeDisabled( uVarForTypeMaxPossibleChecking.Immutable.ShipType, uVarForTypeMaxPossibleChecking.Immutable.IsMercenaryShip, false ) )
                {
                    FailureReason = AddFGObjectFailureReason.DisabledShipType;
                    return null;
                }

                // Bonus ship types the player has not unlocked fail with LockedShipType. Mercenary
                // ships are exempt from this check.
                if ( DatabaseContent.BonusShipTypeDictionary[ (int)uVarForTypeMaxPossibleChecking.Immutable.ShipType ] && ! PlayerToUse.GetCanUseBonusType( uVarForTypeMaxPossibleChecking.Immutable.ShipType ) && !uVarForTypeMaxPossibleChecking.Immutable.IsMercenaryShip )
                {
                    FailureReason = AddFGObjectFailureReason.LockedShipType;
                    return null;
                }
            }
        }
        #endregion
        #region finally create the shared ForegroundObject
        if ( OffsetFromPlanetAreaCenter )
        {
            X = X;
            Y = Y;
        }
        // The constructor receives the possibly snapped X and Y and the caller's action status.
        // Position and planet are set again just below.
        ForegroundObject newUnit = new ForegroundObject( FGObjectNumber, X, Y, PlayerNumber, Type, AStatus, true, null );
        // Types that cannot be non-minor-faction, and that have a non-neutral stance, are switched
        // from Normal to MinorFaction status.
        if ( newUnit.UnitData.Immutable.MinorFactionStance != MinorFactionStance.Neutral && newUnit.ActionStatus == ActionStatus.Normal && newUnit.UnitData.Immutable.CannotBeNonMinorFaction )
            newUnit.ActionStatus = ActionStatus.MinorFaction;
        // The parent-child link is made only when snapping picked both a ship and a slot. The
        // slot's type mapping was already recorded earlier.
        if (ShipToTackModuleOnTo != null && ShipModuleAttachPointIndex != -1 )
        {
            ShipToTackModuleOnTo.Modules[ShipModuleAttachPointIndex] = newUnit;
            newUnit.ParentShip = ShipToTackModuleOnTo;
        }
        #endregion
        #region are we enabling self-construction, if so tag for it
        // A bought directly placed unit starts self-building with zero stored build resources, and
        // plays the placement sound for the local UI player. Other bought units, unless all
        // processing is skipped for them, start with FadeInAmount 0.
        if ( IsPlayerBuying )
        {
            if ( newUnit.UnitData.Immutable.BuiltViaDirectPlacement )
            {
                newUnit.IsSelfBuilding = true;
                newUnit.SetStoredBuildResources( Mat.Zero, false );
                if (newUnit.UnitData.PlayerNumber == Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor))
                { 
                    if (PlaySound)
                    {
                        this.PlaySound("ShipPlacement", SoundType.Interface);
                    }
                }
            }
            else if ( !newUnit.UnitData.Immutable.IsAllProcessingSkipped )
                newUnit.FadeInAmount = 0;
        }
        #endregion
        #region tail end post create stuff
        // The planet is set before LocationCenter. An empty point is replaced with
        // Mat.DefaultNonEmptyPoint, so the unit never keeps the empty value.
        newUnit.SetCurrentPlanet( Planet, true, true );
        newUnit.LocationCenter = ZenmevelPoint.Create( X, Y );
        if ( Mat.IsPointEmpty( newUnit.LocationCenter ) )
            newUnit.LocationCenter = Mat.DefaultNonEmptyPoint;

        // Remains never run collision detection. Units with all processing skipped are not
        // scheduled, but would still run it immediately unless skipped.
        if ( newUnit.UnitData.Immutable.ShipType == ShipType.Remains )
        {
            SkipCollisionDetection = true;
        }
        else if ( newUnit.UnitData.Immutable.IsAllProcessingSkipped )
        {
            ScheduleCollisionDetection = false;
        }
        // An exo shield is bound to its target, and collision detection is then forced back on,
        // overriding any earlier skip from snapping.
        if ( newUnit.UnitData.Immutable.ExoShieldShipType != ShipType.HumanLooking )
        {
            newUnit.SetGuardingObject( ExoShieldTarget, true );
            SkipCollisionDetection = false;
        }
        // Consuming types take the consumed unit's position and mark it ToBeRemoved. They are then
        // settled in place with collision detection skipped, which also overrides the exo shield
        // line above for types that are both.
        if ( newUnit.UnitData.Immutable.MustBeBuiltOnAndConsumes != ForegroundObjectType.None )
        {
            if ( ExoShieldTarget != null )
            {
                ExoShieldTarget.ToBeRemoved = true; //make sure it is removed
                newUnit.LocationCenter = ExoShieldTarget.LocationCenter;
            }
            SkipCollisionDetection = true;
        }
        // There are three outcomes: settled at once with no detection, detection run immediately
        // when scheduling was not requested, or neither here when ScheduleCollisionDetection is
        // true.
        if ( SkipCollisionDetection )
        {
            newUnit.IsSettledAtLocation = true;
        }
        else if ( !ScheduleCollisionDetection )
        {
            // The third argument is true for units whose owner is not AI. IgnoreCollisionsWith is
            // passed on again.
            newUnit.RunCollisionDetection( IsValidPlayer, true, ! (newUnit.UnitData.Player.Type == PlayerType.AI), IgnoreCollisionsWith );
        }
        newUnit.IsAIRefreshNeededNonSim = true;

        // Only AI-owned units of a roamer type get the planetary roamer behavior.
        if (newUnit.UnitData.Immutable.BeginsAsPlanetaryRoamer && PlayerToUse.Type == PlayerType.AI)
            newUnit.AIBehaviorType = AIBehaviorType.PlantaryRoamer;

        // AI units, or units created with a non-normal action status, get their difficulty-based
        // default modules when their type defines a mapping and they have a current planet.
        if ( newUnit.CurrentPlanet != null && (newUnit.UnitData.Player.Type == PlayerType.AI || newUnit.ActionStatus != ActionStatus.Normal)  )
        {
            if ( newUnit.UnitData.Immutable.DifficultyLevelToDefaultConfigurationListMappings != null )
            {
                AddModulesForDefaultConfiguation( newUnit );
            }
        }
        // The new unit takes the latest LastDamagedGameSecond of any allied force field whose
        // current radius covers its center. Example: fields last damaged at seconds 40 and 55 both
        // covering it give the unit 55, unless its own value is already higher.
        if ( newUnit.UnitData.Immutable.MaxForceFieldRadius > 0 && newUnit.CurrentRollup != null )
        {//if it's a force field generator, force re-tag damage so that when the wave ticks, the units get immediately give force field protection
            ZenmevelPoint center = newUnit.LocationCenter;
            for ( int i = 0; i < newUnit.CurrentRollup.AlliedForceFields.Count; i++ )
            {
                ForegroundObject FF = newUnit.CurrentRollup.AlliedForceFields[i];
                if ( Mat.ApproxDistanceBetweenPointsFast( center, FF.LocationCenter, FF.CurrentForceFieldRadius ) <= FF.CurrentForceFieldRadius )
                {
                    if ( newUnit.LastDamagedGameSecond < FF.LastDamagedGameSecond )
                        newUnit.LastDamagedGameSecond = FF.LastDamagedGameSecond;
                }
            }
        }

        // Units that start in free-roaming mode use their creation point as their focal point.
        if ( newUnit.UnitData.Immutable.StartsInFRD )
        {
            newUnit.SetIsFreeRoaming( true );
            newUnit.FocalPoint = newUnit.LocationCenter;
        }

        // The recharge counter is primed at creation only when the type both defines a positive
        // value and opts in to setting it on creation.
        if (newUnit.UnitData.Immutable.MovementCausesAbilityRechargeCounterToBeSetTo > 0 && 
            newUnit.UnitData.Immutable.ShouldSetOnCreation_MovementCausesAbilityRechargeCounterToBeSetTo)
        {
            newUnit.AbilityRechargeSeconds = newUnit.UnitData.Immutable.MovementCausesAbilityRechargeCounterToBeSetTo;
        }
        FailureReason = AddFGObjectFailureReason.None;
        #endregion
        // Registration goes through the overload below. Only there does a non-negative-numbered
        // unit enter the global table and its owner's list.
        return AddFgObject( newUnit );//this command is async enabled, so that it shows up when drawn and things like that
    }
    /// <summary>
    /// Objects with a negative number are returned without any registration. Otherwise the object
    /// is stored by number, overwriting any entry with that number, and is added to the ship count,
    /// its owner's ship list and any special tracking.
    /// </summary>
    public ForegroundObject AddFgObject( ForegroundObject obj )
    {
        if (obj.FGObjectNumber >= 0)
        {
            this.globalFgObjectsInternal[ obj.FGObjectNumber ] = obj;
            GlobalShipCount++;
            players[ obj.UnitData.PlayerNumber ].AddShip( obj );
            if ( obj.UnitData.Immutable.IsRelatedToFallenSpireSpecialLogic )
                SpecialLogic_FallenSpire.Instance.PerformPostCreateLogicForObject( obj );
            if ( obj.UnitData.Immutable.ShouldBeTrackedInGalaxyWideCountsByType )
            {
                // The first unit of a tracked type adds a key with count 1. Each later unit adds
                // one to that key, and RemoveFgObject subtracts one.
                if ( ! galaxyWideUnitTypeCountsForSpecialTypesOnly.GetHasKey( obj.UnitData.Immutable.Type ) )
                    galaxyWideUnitTypeCountsForSpecialTypesOnly.AddPair( obj.UnitData.Immutable.Type, 1 );
                else
                    galaxyWideUnitTypeCountsForSpecialTypesOnly.SetItemForKey( obj.UnitData.Immutable.Type, galaxyWideUnitTypeCountsForSpecialTypesOnly.GetItemForKey( obj.UnitData.Immutable.Type ) + 1 );
            }
        }
        return obj;
    }

    /// <summary>
    /// Picks the highest mapping key that does not exceed the owner's AI difficulty, starting from
    /// zero. Example: keys 0, 3 and 6 with difficulty 5 choose 3. If no positive key qualifies, key
    /// zero is used only when the mapping contains it, otherwise nothing happens. A random template
    /// index is drawn from the chosen list.
    /// </summary>
    public void AddModulesForDefaultConfiguation(ForegroundObject obj)
    {
        FInt bestKeyInDictionary = Mat.Zero;
        foreach ( FInt key in obj.UnitData.Immutable.DifficultyLevelToDefaultConfigurationListMappings.Keys)
        {
            if ( key <= obj.UnitData.Player.AIDifficulty )
            {
                if ( key > bestKeyInDictionary )
                    bestKeyInDictionary = key;
            }
        }

        if ( obj.UnitData.Immutable.DifficultyLevelToDefaultConfigurationListMappings.ContainsKey( bestKeyInDictionary ) )
        {
            int[] moduleListIndex = obj.UnitData.Immutable.DifficultyLevelToDefaultConfigurationListMappings[ bestKeyInDictionary ];
            // used Game.Instance.GameRandomSim because obj.UnitData.Player.ScriptNonSim isn't yet created and for some reason cannot be called in this line for AI.
            int whichIndexToUse = moduleListIndex[Game.Instance.GameRandomSim.Next(0, moduleListIndex.Length)] ;
            ModularShipTemplate moduleList = ModularShipTemplate.GetModuleTemplateObjectFromTemplateIndex(obj.UnitData, whichIndexToUse);

            if(moduleList != null)
            {
                for ( int i = 0; i < moduleList.ModuleTypes.Length; i++ )
                {
                    ForegroundObjectType type = moduleList.ModuleTypes[i];
                    // Commands are requested only on the game host, one for each non-None module
                    // type in the template. Empty slots in the template are skipped.
                    if ( type != ForegroundObjectType.None && Instance.IsGameHostNonSim )
                    {
                        GameCommand cmd = GameCommand.Create( GameCommandType.AIReplaceModule, true );
                        // The unit's number and the slot index i identify where the module goes,
                        // and the module type is passed as an int.
                        cmd.Fill( -1, obj.FGObjectNumber, i, 0, (int)type );
                        Instance.RequestGameCommand( cmd );
                    }
                }
            }
        }
    }

    #region mostly utility processes

    //async safe
    public void RemoveFgObject( ForegroundObject obj, bool TriggerEvents )
    {
        // Null or already removed objects are ignored, so repeated removal calls do nothing.
        if ( obj == null || obj.HasBeenRemoved )
            return;

        //remove it from the list
        if (obj.FGObjectNumber >= 0)
        {
            // Unregistered numbered objects cause an early return, before any health or cleanup
            // changes are made. Objects with a negative number skip the table work and go straight
            // to cleanup.
            if ( ! this.globalFgObjectsInternal.ContainsKey( obj.FGObjectNumber ) )
                return; //something went wrong, so just bail
            
            this.globalFgObjectsInternal.Remove( obj.FGObjectNumber );
            
            // The AI loop is told of the removal by number through a queued command, not by a
            // direct call.
            AILoop.Instance.QueueAICommand(AICommand.Create(AICommandType.RemoveUnit, new object[] { obj.FGObjectNumber } ));

            GlobalShipCount--;
            this.players[ obj.UnitData.PlayerNumber ].RemoveShip( obj );

            if ( obj.UnitData.Immutable.IsRelatedToFallenSpireSpecialLogic )
                SpecialLogic_FallenSpire.Instance.PerformPreRemovalLogicForObject( obj );

            // The type count is decremented only when its key exists. This mirrors the increment
            // done at registration.
            if ( obj.UnitData.Immutable.ShouldBeTrackedInGalaxyWideCountsByType && galaxyWideUnitTypeCountsForSpecialTypesOnly.GetHasKey( obj.UnitData.Immutable.Type ) )
                galaxyWideUnitTypeCountsForSpecialTypesOnly.SetItemForKey( obj.UnitData.Immutable.Type, galaxyWideUnitTypeCountsForSpecialTypesOnly.GetItemForKey( obj.UnitData.Immutable.Type ) - 1 );
        }

        //set it to dead
        obj.SetHealth(0,false,false,false,null);

        //perform other object cleanup
        obj.RemovalEventCleanup( TriggerEvents );
        // Heap references are cleared last, after health is zeroed and removal cleanup has run,
        // since both of those still use the object.
        obj.ClearAllReferencesToTheHeap(true);
    }
    //this one is -not- async safe!
    //this is used for non-unit objects.  Normally MobileObjects need to handle their own cleanup, because they get into more lists and things like that.
    //however, non-unit objects are simpler, and all this method is is basically just a convenience method to let you do object cleanup
    //in the right order.
    //InRangeOf should be set up with OtherObject types and thus not deal in individual player lists.
    public OtherObject AddOtherObject( int CenterX, int CenterY,Planet Planet,ForegroundObjectType Type)
    {
        // The constructor gets the center, planet and type directly. Unlike foreground units,
        // nothing is registered in the global table here.
        return new OtherObject( CenterX, CenterY, Planet, Type );
    }
    public void RemoveOtherObject( OtherObject obj )
    {
        // Already removed or null objects are ignored, so the object is not cleaned up or pooled
        // twice.
        if ( obj == null || obj.HasBeenRemoved )
            return;
        obj.RemovalEventCleanup();

        // After its removal cleanup, the object is handed to DatabaseContent for reuse.
        DatabaseContent.ReplaceReusableObject( obj );
        //do -NOT- set HasBeenRemoved to true, it should stay as being true.
    }
    #endregion
    #endregion
}
