using System;
using System.Collections.Generic;

public partial class ForegroundObject {
    #region Buy queue
    /// <summary>
    /// Spawns the funded head of the queue under the object number allocated for it. Modules go
    /// to DestinationModuleIndex of this ship (or of the ship this module builder sits on); other
    /// units come out at this unit and head for its gather point. Returns null when the spawn is
    /// refused.
    /// </summary>
    public ForegroundObject BuyNextItemInQueue( int NewFGObjectNumber, ForegroundObjectType Type, int TemplateIndex, int DestinationModuleIndex ) {
        if ( this.CurrentPlanet == null )
            return null;
        ForegroundObject moduleParent = null;
        if ( DestinationModuleIndex >= 0 )
            moduleParent = this.Modules != null ? this : this.ParentShip;
        bool isLocalPlayer = this.UnitData.PlayerNumber == Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor );
        AddFGObjectFailureReason failureReason;
        ForegroundObject newUnit = Game.Instance.AddFgObject( NewFGObjectNumber, this.LocationCenter.X, this.LocationCenter.Y, this.CurrentPlanet, Type,
            this.UnitData.PlayerNumber, false, true, isLocalPlayer, true, false, false, false, this.ActionStatus,
            moduleParent, DestinationModuleIndex, false, false, false, false, null, out failureReason );
        if ( newUnit == null )
            return null;

        ForegroundUnitType builtData = this.NextBuildUnitData != null ? this.NextBuildUnitData : newUnit.UnitData;
        this.SetStoredBuildResources( this.StoredBuildMetal - builtData.MetalCost, false );
        if ( builtData.Immutable.OnBuildSecondsDelayUntilSomethingElseWithThisFlagCanProceed > 0 )
            this.UnitData.Player.CannotBuildWarheadFlaggedThingsUntil = Game.Instance.GameSecond + builtData.Immutable.OnBuildSecondsDelayUntilSomethingElseWithThisFlagCanProceed;
        if ( moduleParent == null && newUnit.UnitData.MoveSpeed > 0 && !Mat.IsPointEmpty( this.GatherPoint ) )
            newUnit.SetDestination( this.GatherPoint, false, false );
        this.AfterBuyQueueBuild( false, false );
        return newUnit;
    }

    /// <summary>
    /// Moves the queue on after its head was built, or skipped (WasSkipped). A built item counts
    /// one more; when all are built it leaves the queue, or goes to the back of a looping queue. A
    /// skipped item leaves the queue, except one held by the warhead delay or in a looping queue,
    /// which goes to the back to wait. NextBuildType is left to the queue logic, which refunds or
    /// keeps funding as the next head requires.
    /// </summary>
    public void AfterBuyQueueBuild( bool WasSkipped, bool IsWarheadDelaySkip ) {
        if ( this.BuyQueue == null || this.BuyQueue.Count == 0 )
            return;
        if ( this.IsSelectedNonSim )
            Game.Instance.SelectedChangedNonSim = true;
        BuyQueueItem head = this.BuyQueue[0];
        if ( WasSkipped ) {
            this.BuyQueue.RemoveAt( 0 );
            if ( IsWarheadDelaySkip || this.IsBuyQueueLooping )
                this.BuyQueue.Add( head );
            return;
        }
        head.NumberBuilt++;
        if ( head.NumberBuilt >= head.NumberScheduled ) {
            this.BuyQueue.RemoveAt( 0 );
            if ( this.IsBuyQueueLooping ) {
                head.NumberBuilt = 0;
                this.BuyQueue.Add( head );
            }
        }
    }

    /// <summary>
    /// Production can be paused where the type allows it; a unit still building itself only when
    /// the type does not forbid it.
    /// </summary>
    public bool GetEffectiveCanPause() {
        if ( this.IsSelfBuilding )
            return !this.UnitData.Immutable.CannotBePausedEvenWhileSelfBuilding;
        return this.UnitData.Immutable.CanPauseProduction;
    }

    /// <summary>
    /// A unit that builds inside itself does so while it is on a planet, working, and has room.
    /// </summary>
    public bool GetEffectiveMayAutoCreateUnit() {
        if ( this.CurrentPlanet == null || this.IsSelfBuilding || this.ParalysisSeconds > 0 || this.ToBeRemoved )
            return false;
        int capacity = this.UnitData.Immutable.TransportCapacity;
        if ( capacity > 0 ) {
            int contained = this.BarracksContainedUnits != null ? this.BarracksContainedUnits.Count : ( this.TransportObjects != null ? this.TransportObjects.Count : 0 );
            if ( contained >= capacity )
                return false;
        }
        return true;
    }
    #endregion

    #region Modules
    /// <summary>
    /// The free attachment point that can take a module of Type, counting down from the last so
    /// that the first slots (the highest priority) are filled first; -1 when there is none.
    /// </summary>
    public int GetIndexOfLowestPriorityAttachmentPointCapableOfMounting( ForegroundObjectType Type ) {
        ShipAttachmentPoint[] points = this.UnitData.Immutable.ShipAttachmentPoints;
        if ( points == null )
            return -1;
        int found = -1;
        for ( int i = points.Length - 1; i >= 0; i-- ) {
            if ( !points[i].CanMountModule( Type ) )
                continue;
            if ( this.Modules != null && i < this.Modules.Length ) {
                ForegroundObject module = this.Modules[i];
                if ( module != null && module.Health > 0 && !module.ToBeRemoved )
                    continue;
            }
            found = i;
        }
        return found;
    }

    /// <summary>
    /// An AI ship has each lost module put back in its slot, as the type last mounted there, once
    /// a game second; only the host asks for it.
    /// </summary>
    public void CheckForModuleRebuild() {
        if ( this.UnitData.Player.Type != PlayerType.AI || this.CurrentPlanet == null || this.IsSelfBuilding )
            return;
        if ( this.LastModuleTypeToAttachmentPointMappings == null || !Game.Instance.IsSimulatingFirstCycleOfThisGameSecond || !Game.Instance.IsGameHostNonSim )
            return;
        for ( int i = 0; i < this.LastModuleTypeToAttachmentPointMappings.Length; i++ ) {
            ForegroundObjectType type = this.LastModuleTypeToAttachmentPointMappings[i];
            if ( type == ForegroundObjectType.None )
                continue;
            ForegroundObject module = this.Modules != null && i < this.Modules.Length ? this.Modules[i] : null;
            if ( module != null && module.Health > 0 && !module.ToBeRemoved )
                continue;
            GameCommand cmd = GameCommand.Create( GameCommandType.AIReplaceModule, true );
            cmd.Fill( -1, this.FGObjectNumber, i, 0, (int)type );
            Game.Instance.RequestGameCommand( cmd );
        }
    }
    #endregion

    #region Replication
    public int GetEffectiveBuildPointsToReplicate() {
        return this.UnitData.Immutable.ReplicatesAtBuildPointCount;
    }

    /// <summary>
    /// A unit replicates only while it has at least half its health.
    /// </summary>
    public bool HasEnoughHealthToReplicate() {
        return this.Health * 2 >= this.UnitData.MaxHealth;
    }
    #endregion
}
