using System;
using System.Collections.Generic;

public partial class ForegroundObject {
    #region Destination
    /// <summary>
    /// Sends the unit to Point. SetByPlayer marks an order the unit should not be pulled away
    /// from; IsAIBlocking marks a destination the AI logic must not replace.
    /// </summary>
    public void SetDestination( ZenmevelPoint Point, bool IsAIBlocking, bool SetByPlayer ) {
        this.IsDestinationSetByPlayer = SetByPlayer;
        this.IsDestinationLockedInForAttackRun = false;
        this.SetDestinationInner( Point, IsAIBlocking );
    }

    /// <summary>
    /// Sets the point alone, leaving the player flags as they are (loading, and spreading units
    /// that share one destination).
    /// </summary>
    public void SetDestinationInner( ZenmevelPoint Point, bool IsAIBlocking ) {
        this.DestinationPoint = Point;
        this.IsDestinationAIBlocking = IsAIBlocking;
        this.HasCheckedDestination = false;
        this.IsSettledAtLocation = false;
        this.IsAIRefreshNeededNonSim = true;
    }

    /// <summary>
    /// Stops the unit where it is. ClearFormationOffsets also forgets its place in a formation;
    /// a planet change keeps it, so a group arrives in the same shape.
    /// </summary>
    public void ClearDestination( bool ClearFormationOffsets ) {
        this.DestinationPoint = ZenmevelPoint.Create( 0, 0 );
        this.IsDestinationSetByPlayer = false;
        this.IsDestinationAIBlocking = false;
        this.IsDestinationLockedInForAttackRun = false;
        this.HasCheckedDestination = false;
        this.IsMoving = false;
        if ( ClearFormationOffsets ) {
            this.FormationOffsetX = 0;
            this.FormationOffsetY = 0;
        }
        this.IsAIRefreshNeededNonSim = true;
    }
    #endregion

    #region Moving
    /// <summary>
    /// One movement step: runs the order queue, keeps engineers and boarding units heading for
    /// their target, moves toward the destination by the effective speed, and takes the unit
    /// through the wormhole its first order names once it reaches it.
    /// </summary>
    public void MovePlayerUnit( bool IsFullRecalculationCycle, bool IsFirstCycle ) {
        if ( this.CurrentPlanet == null )
            return;
        // Reload, ability and paralysis timers count down once a game second.
        if ( Game.Instance.IsSimulatingFirstCycleOfThisGameSecond ) {
            if ( this.AttackRechargeSeconds > 0 )
                this.AttackRechargeSeconds--;
            if ( this.AbilityRechargeSeconds > 0 )
                this.AbilityRechargeSeconds--;
            if ( this.ParalysisSeconds > 0 )
                this.ParalysisSeconds--;
        }
        this.ProcessCommands();
        if ( this.ToBeRemoved || this.CurrentPlanet == null )
            return;

        if ( this.objectToAssist != null ) {
            int range = this.UnitData.Immutable.EngineeringRange > 0 ? this.UnitData.Immutable.EngineeringRange : this.UnitData.Immutable.LoneUnitRadius2X;
            this.IsInAssistanceRange = this.objectToAssist.CurrentPlanet == this.CurrentPlanet &&
                Mat.ApproxDistanceBetweenPointsFast( this.LocationCenter, this.objectToAssist.LocationCenter, range ) <= range;
            if ( !this.IsInAssistanceRange && this.EffectiveMoveSpeed > 0 && this.objectToAssist.CurrentPlanet == this.CurrentPlanet &&
                 this.DestinationPoint != this.objectToAssist.LocationCenter )
                this.SetDestinationInner( this.objectToAssist.LocationCenter, this.IsDestinationAIBlocking );
        }

        if ( this.ObjectToTransport != null ) {
            ForegroundObject transport = this.ObjectToTransport;
            if ( transport.Health <= 0 || transport.ToBeRemoved || transport.CurrentPlanet != this.CurrentPlanet ) {
                this.ObjectToTransport = null;
            } else if ( Mat.ApproxDistanceBetweenPointsFast( this.LocationCenter, transport.LocationCenter, transport.UnitData.Immutable.LoneUnitRadius2X ) <= transport.UnitData.Immutable.LoneUnitRadius2X ) {
                this.BoardTransport( transport );
                return;
            } else if ( this.DestinationPoint != transport.LocationCenter ) {
                this.SetDestinationInner( transport.LocationCenter, this.IsDestinationAIBlocking );
            }
        }

        if ( !Mat.IsPointEmpty( this.DestinationPoint ) && this.EffectiveMoveSpeed > 0 && this.ParalysisSeconds <= 0 &&
             !this.IsSelfBuilding && this.HeldByTractorBeam == null ) {
            ZenmevelPoint start = this.LocationCenter;
            ZenmevelPoint destination = this.DestinationPoint;
            int distance = Mat.DistanceBetweenPoints( start, destination );
            int step = this.EffectiveMoveSpeed;
            ZenmevelPoint next;
            bool arrived = distance <= step;
            if ( arrived )
                next = destination;
            else
                next = Mat.GetPointOnLine( start, destination, distance, step );
            if ( next != start )
                this.RotationRadiansSim = Mat.AngleBetweenPointsRadians( start, destination );
            this.LastMovedX = next.X - start.X;
            this.LastMovedY = next.Y - start.Y;
            this.IsMoving = this.LastMovedX != 0 || this.LastMovedY != 0;
            // A hacker's recharge starts over whenever it moves.
            if ( this.IsMoving && this.UnitData.Immutable.MovementCausesAbilityRechargeCounterToBeSetTo > 0 )
                this.AbilityRechargeSeconds = this.UnitData.Immutable.MovementCausesAbilityRechargeCounterToBeSetTo;
            this.LocationCenter = next;
            if ( arrived ) {
                // Cleared on arrival, so the unit settles through collision checks.
                this.DestinationPoint = ZenmevelPoint.Create( 0, 0 );
                this.IsDestinationAIBlocking = false;
                this.IsDestinationLockedInForAttackRun = false;
                this.IsSettledAtLocation = false;
                // A move order finishes only on the exact point, so it is checked now, before a
                // collision check can nudge the unit off it; the next order then starts.
                this.ProcessCommands();
            }
        } else {
            this.IsMoving = false;
            this.LastMovedX = 0;
            this.LastMovedY = 0;
        }

        this.CheckForWormholeTransit();
    }

    /// <summary>
    /// When the first order is a wormhole jump and the unit has reached that wormhole, it comes
    /// out of the matching wormhole on the target planet.
    /// </summary>
    private void CheckForWormholeTransit() {
        if ( this.CurrentCommands == null || this.CurrentCommands.Count == 0 )
            return;
        UnitCommand first = this.CurrentCommands[0];
        if ( first.Type != UnitCommandType.Wormhole || first.TargetPlanet == null || first.TargetPlanet == this.CurrentPlanet )
            return;
        if ( !this.GetEffectiveCanGoThroughWormholes() )
            return;
        OtherObject wormhole = this.GetWormholeToPlanet( first.TargetPlanet );
        if ( wormhole == null )
            return;
        int reach = wormhole.TypeData.Radius + this.EffectiveMoveSpeed;
        if ( Mat.ApproxDistanceBetweenPointsFast( this.LocationCenter, wormhole.LocationCenter, reach ) > reach )
            return;
        Planet oldPlanet = this.CurrentPlanet;
        Planet newPlanet = first.TargetPlanet;
        bool wasAttackMoving = this.IsAttackMoving;
        bool wasFreeRoaming = this.IsFreeRoaming;
        this.SetCurrentPlanet( newPlanet, true, true );
        OtherObject exit = newPlanet.GetWormholeToPlanet( oldPlanet );
        if ( exit != null )
            this.LocationCenter = exit.LocationCenter;
        this.IsAttackMoving = wasAttackMoving;
        this.SetIsFreeRoaming( wasFreeRoaming );
        this.IsSettledAtLocation = false;
    }

    /// <summary>
    /// Modules ride on their parent ship at their attachment point's offset.
    /// </summary>
    public void MovePlayerUnitModules() {
        if ( this.Modules == null || this.UnitData.Immutable.ShipAttachmentPoints == null )
            return;
        for ( int i = 0; i < this.Modules.Length && i < this.UnitData.Immutable.ShipAttachmentPoints.Length; i++ ) {
            ForegroundObject module = this.Modules[i];
            if ( module == null || module.ToBeRemoved )
                continue;
            ShipAttachmentPoint point = this.UnitData.Immutable.ShipAttachmentPoints[i];
            ZenmevelPoint location = ZenmevelPoint.Create( this.LocationCenter.X + point.XOffset, this.LocationCenter.Y + point.YOffset );
            if ( module.LocationCenter != location )
                module.LocationCenter = location;
            module.IsSettledAtLocation = true;
        }
    }

    public OtherObject GetWormholeToPlanet( Planet TargetPlanet ) {
        if ( this.CurrentPlanet == null || TargetPlanet == null )
            return null;
        return this.CurrentPlanet.GetWormholeToPlanet( TargetPlanet );
    }

    /// <summary>
    /// The wormhole the first order heads for, or null.
    /// </summary>
    private OtherObject CalcOtherObjectToMoveTowards() {
        if ( this.CurrentCommands == null || this.CurrentCommands.Count == 0 )
            return null;
        UnitCommand first = this.CurrentCommands[0];
        if ( first.Type != UnitCommandType.Wormhole || first.TargetPlanet == null )
            return null;
        return this.GetWormholeToPlanet( first.TargetPlanet );
    }

    public bool GetEffectiveCanGoThroughWormholes() {
        if ( !this.UnitData.Immutable.CanGoThroughWormholes )
            return false;
        if ( this.AIBehaviorType == AIBehaviorType.StrategicReserve )
            return false;
        return true;
    }

    /// <summary>
    /// Teleporting units jump instead of flying, where the game has teleporting at all.
    /// </summary>
    public bool GetEffectiveShouldTeleport() {
        return this.UnitData.Immutable.UsesTeleportation && Game.Instance.Options.HasTeleporting;
    }

    /// <summary>
    /// True while the unit moves held to its group's slowest speed.
    /// </summary>
    public bool GetIsGroupMovingForOnlyDisplay() {
        return !Mat.IsPointEmpty( this.DestinationPoint ) &&
            ( this.SlowestBoostableGroupMoveSpeed > 0 || this.SlowestNonBoostableGroupMoveSpeed > 0 );
    }

    /// <summary>
    /// Sends the unit to its player's rally post on this planet (or an ally's, unless the player
    /// turned that off). Non-military units stay unless the player lets them rally or
    /// IgnoreNonMilitaryRule is set.
    /// </summary>
    public void CheckForRally( bool FreeRoaming, bool AttackMoving, PlayerPlanetSettings Settings, bool IgnoreNonMilitaryRule ) {
        if ( this.CurrentPlanet == null || this.EffectiveMoveSpeed <= 0 )
            return;
        PlayerGalaxySettings galaxySettings = this.UnitData.Player.GalaxySettings;
        if ( !IgnoreNonMilitaryRule && galaxySettings != null && galaxySettings.NonMilitaryDoesNotRallyToRallyPost && this.UnitData.AttackPower <= 0 )
            return;
        ForegroundObject rallyPost = null;
        for ( int i = 0; i < this.CurrentPlanet.FgPlayerUnits.Count; i++ ) {
            ForegroundObject fg = this.CurrentPlanet.FgPlayerUnits[i];
            if ( fg.UnitData.Immutable.ShipType != ShipType.RallyPost || fg.Health <= 0 || fg.ToBeRemoved )
                continue;
            if ( fg.UnitData.PlayerNumber == this.UnitData.PlayerNumber ) {
                rallyPost = fg;
                break;
            }
            if ( rallyPost == null && Player.AreSameTeam( fg.UnitData.PlayerNumber, this.UnitData.PlayerNumber ) &&
                 ( galaxySettings == null || !galaxySettings.NoRallyingToAlliedRallyPost ) )
                rallyPost = fg;
        }
        if ( rallyPost == null )
            return;
        this.SetDestination( rallyPost.LocationCenter, false, false );
        this.IsAttackMoving = AttackMoving;
        this.SetIsFreeRoaming( FreeRoaming );
        if ( AttackMoving || FreeRoaming )
            this.FocalPoint = rallyPost.LocationCenter;
    }
    #endregion

    #region Collision
    /// <summary>
    /// Pushes the unit out of the nearest unit it overlaps and reports whether it moved. A unit
    /// that overlaps nothing is settled. OnlyPlayersUnits limits the test to its owner's units
    /// (parked units are tested against everything, so an enemy that is only cloaked still pushes
    /// them out); UseCollisionPriority lets units of lower priority be ignored.
    /// </summary>
    public bool RunCollisionDetection( bool OnlyPlayersUnits, bool IsInitialPlacement, bool UseCollisionPriority, List<ForegroundObject> IgnoreCollisionsWith ) {
        Planet planet = this.CurrentPlanet != null ? this.CurrentPlanet : this.ColdStoragePlanet;
        if ( planet == null || this.ToBeRemoved )
            return false;
        if ( this.UnitData.Immutable.ShipType == ShipType.ShipModule || ( this.UnitData.MoveSpeed <= 0 && !IsInitialPlacement ) ) {
            this.IsSettledAtLocation = true;
            return false;
        }
        workingUnits.Clear();
        if ( IgnoreCollisionsWith != null )
            workingUnits.AddRange( IgnoreCollisionsWith );
        workingUnits.Add( this );
        // A ship and the modules riding on it never push each other.
        if ( this.Modules != null ) {
            for ( int i = 0; i < this.Modules.Length; i++ ) {
                if ( this.Modules[i] != null )
                    workingUnits.Add( this.Modules[i] );
            }
        }
        ForegroundObject other = Configuration.ObjectCollidesWithList( this.LocationCenter, this.UnitData.Immutable.LoneUnitRadius, planet.FgPlayerUnits,
            OnlyPlayersUnits, this.UnitData.PlayerNumber, this.UnitData.Immutable.Type, this.UnitData.Immutable.CollisionPriority, UseCollisionPriority, workingUnits );
        workingUnits.Clear();
        if ( other == null ) {
            this.IsSettledAtLocation = true;
            return false;
        }
        int wantedDistance = this.UnitData.Immutable.LoneUnitRadius + other.UnitData.Immutable.LoneUnitRadius + 1;
        ZenmevelPoint from = other.LocationCenter;
        ZenmevelPoint here = this.LocationCenter;
        ZenmevelPoint target;
        if ( from == here ) {
            target = ZenmevelPoint.Create( here.X + wantedDistance, here.Y );
        } else {
            int distance = Mat.DistanceBetweenPoints( from, here );
            if ( distance <= 0 )
                distance = 1;
            target = Mat.GetPointOnLine( from, here, distance, wantedDistance );
        }
        this.LocationCenter = target;
        this.IsSettledAtLocation = false;
        return true;
    }
    #endregion

    #region Tractor beams and transports
    public void AddTractorBeamObject( ForegroundObject Target ) {
        if ( Target == null )
            return;
        if ( this.TractorBeamObjects == null )
            this.TractorBeamObjects = new List<ForegroundObject>();
        if ( Target.HeldByTractorBeam != null && Target.HeldByTractorBeam != this )
            Target.HeldByTractorBeam.RemoveTractorBeamObject( Target );
        if ( !this.TractorBeamObjects.Contains( Target ) )
            this.TractorBeamObjects.Add( Target );
        Target.HeldByTractorBeam = this;
        Target.IsAIRefreshNeededNonSim = true;
    }

    /// <summary>
    /// Lets go of Target and takes it out of TractorBeamObjects.
    /// </summary>
    public void RemoveTractorBeamObject( ForegroundObject Target ) {
        if ( Target == null )
            return;
        if ( this.TractorBeamObjects != null )
            this.TractorBeamObjects.Remove( Target );
        if ( Target.HeldByTractorBeam == this )
            Target.HeldByTractorBeam = null;
        Target.IsSettledAtLocation = false;
        Target.IsAIRefreshNeededNonSim = true;
    }

    /// <summary>
    /// The unit leaves its planet and rides inside the transport, if there is room.
    /// </summary>
    private void BoardTransport( ForegroundObject Transport ) {
        if ( Transport.TransportObjects == null )
            Transport.TransportObjects = new List<ForegroundObject>();
        this.ObjectToTransport = null;
        if ( Transport.TransportObjects.Count >= Transport.UnitData.Immutable.TransportCapacity )
            return;
        this.ClearCommands( true, false, false, true );
        this.SetCurrentPlanet( null, true, true );
        this.transportingObject = Transport;
        Transport.TransportObjects.Add( this );
        Transport.IsAIRefreshNeededNonSim = true;
    }

    /// <summary>
    /// Lets out up to MaxToUnload passengers at the transport's position. When an unload queue is
    /// set, only the queued types come out, in the queued amounts.
    /// </summary>
    public void ProgressGradualTransportUnloading( int MaxToUnload ) {
        if ( this.TransportObjects == null || this.CurrentPlanet == null )
            return;
        int unloaded = 0;
        bool useQueue = this.TransportUnloadQueue != null && this.TransportUnloadQueue.Count > 0;
        for ( int i = this.TransportObjects.Count - 1; i >= 0 && unloaded < MaxToUnload; i-- ) {
            ForegroundObject passenger = this.TransportObjects[i];
            if ( useQueue ) {
                TransportUnloadQueueItem item = null;
                for ( int q = 0; q < this.TransportUnloadQueue.Count; q++ ) {
                    if ( this.TransportUnloadQueue[q].Type == passenger.UnitData.Immutable.Type ) {
                        item = this.TransportUnloadQueue[q];
                        break;
                    }
                }
                if ( item == null )
                    continue;
                item.AmountToUnload--;
                if ( item.AmountToUnload <= 0 )
                    this.TransportUnloadQueue.Remove( item );
            }
            this.TransportObjects.RemoveAt( i );
            passenger.transportingObject = null;
            passenger.SetCurrentPlanet( this.CurrentPlanet, true, true );
            passenger.LocationCenter = this.LocationCenter;
            passenger.IsSettledAtLocation = false;
            unloaded++;
            if ( useQueue && this.TransportUnloadQueue.Count == 0 )
                break;
        }
        if ( useQueue && this.TransportUnloadQueue.Count == 0 )
            this.Unloading = false;
        if ( unloaded > 0 )
            this.IsAIRefreshNeededNonSim = true;
    }
    #endregion
}
