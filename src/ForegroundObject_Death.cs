using System;
using System.Collections.Generic;

public partial class ForegroundObject {
    #region Die
    public void Die( DeathCause Cause ) {
        this.Die( Cause, null );
    }

    /// <summary>
    /// Kills the unit and marks it ToBeRemoved: the simulation takes it out of the game in its batch
    /// after the loop over the planets' units, so a caller's loop over a unit list keeps its list.
    /// Killer may be null. Causes that are not a real death (replacement, absorption, gifting and
    /// the like) skip the dying actions.
    /// </summary>
    public void Die( DeathCause Cause, ForegroundObject Killer ) {
        if ( this.HasBeenRemoved )
            return;
        // A parked unit is put back on its planet, so the dying actions see it and the removal batch
        // reaches it; it stays on the cold-storage list, which the batch's cleanup empties.
        if ( this.CurrentPlanet == null && this.ColdStoragePlanet != null )
            this.SetCurrentPlanet( this.ColdStoragePlanet, false, false );
        Planet formerPlanet = this.CurrentPlanet;
        this.ToBeRemoved = true;

        if ( GetDoesDeathCauseDoDyingActions( Cause ) ) {
            this.DoJustGotKilledCheckingForReclamationReprocessingEtc( Killer );
            OtherObject.CheckForOverloadingOnDeath( this, formerPlanet );
            if ( formerPlanet != null ) {
                if ( this.GetEligibleForSalvage( Killer ) )
                    formerPlanet.CheckForAddingSalvageOnDeath( this.UnitData, Killer );
                this.GrantExperienceForDeath( formerPlanet );
                // A carrier or barracks that dies with units still inside lets them out.
                if ( this.BarracksContainedUnits != null && this.BarracksContainedUnits.Count > 0 )
                    this.CarrierOrBarracksDeploy( formerPlanet, this.CurrentRollup, this.UnitData.Player, 0, false );
                // A batch that was ready to come out comes out where the unit died.
                if ( ( this.UnitData.Immutable.AutoCreatesInside.Count > 0 || this.UnitData.Immutable.AutoCreatesOneFromCategoryInside.Count > 0 ) &&
                     this.UnitData.AutoCreateAtBuildPointCount > 0 && this.InternalBuildPoints >= this.UnitData.AutoCreateAtBuildPointCount )
                    this.DoOneExecutionOfAutoCreatesInsideLogic( true, formerPlanet );
            }
        }

        // Units riding inside go down with their transport; being on no planet's list, they are
        // out of the batch's reach and are removed at once.
        if ( this.TransportObjects != null ) {
            while ( this.TransportObjects.Count > 0 ) {
                ForegroundObject passenger = this.TransportObjects[this.TransportObjects.Count - 1];
                this.TransportObjects.RemoveAt( this.TransportObjects.Count - 1 );
                passenger.transportingObject = null;
                passenger.Die( Cause, Killer );
                Game.Instance.RemoveFgObject( passenger, true );
            }
        }
    }

    private static bool GetDoesDeathCauseDoDyingActions( DeathCause Cause ) {
        switch ( Cause ) {
            case DeathCause.AbosrbedIntoBarracksCarrierOrStrategicReserveOrCPA:
            case DeathCause.AutoupgradedUnit:
            case DeathCause.CommandStationBeingGifted:
            case DeathCause.CommandStationBeingReplaced_WithStall:
            case DeathCause.CommandStationBeingReplaced_WithoutStall:
            case DeathCause.CommandStationRemainsBeingRebuilt:
            case DeathCause.ConquestCreateFoldout:
            case DeathCause.ConstructionModuleDeployed:
            case DeathCause.ExcessOrOrphanFoldoutBeingRemoved:
            case DeathCause.FullyDeployedCarrierOrBarracks:
            case DeathCause.OffroadScenario_RemoveAllOfType_NoExplosionAndDyingActions:
            case DeathCause.RescuedEnclaveInNebulaMission:
            case DeathCause.ResetMetalHarvester:
                return false;
            default:
                return true;
        }
    }

    /// <summary>
    /// Salvage is left only on a planet, and not when the killer's after-death explosion destroys
    /// salvage.
    /// </summary>
    private bool GetEligibleForSalvage( ForegroundObject Killer ) {
        if ( this.CurrentPlanet == null )
            return false;
        if ( Killer != null && Killer.UnitData.Immutable.ExplosionAfterDeathDestroysSalvage )
            return false;
        return true;
    }

    /// <summary>
    /// Each enemy player with an experience-gaining unit on the planet receives the kill's
    /// experience once.
    /// </summary>
    private void GrantExperienceForDeath( Planet FormerPlanet ) {
        int granted = this.GetExperienceThatShouldBeGrantedForKill( FormerPlanet );
        if ( granted <= 0 || FormerPlanet.FgExperienceGainingUnits.Count == 0 )
            return;
        for ( int i = 0; i < staticTemp_HasPlayerReceivedExperienceForThis.Length; i++ )
            staticTemp_HasPlayerReceivedExperienceForThis[i] = false;
        for ( int i = 0; i < FormerPlanet.FgExperienceGainingUnits.Count; i++ ) {
            ForegroundObject gainer = FormerPlanet.FgExperienceGainingUnits[i];
            if ( gainer == this || gainer.Health <= 0 || gainer.ToBeRemoved )
                continue;
            Player player = gainer.UnitData.Player;
            if ( staticTemp_HasPlayerReceivedExperienceForThis[player.Number] )
                continue;
            if ( this.GetIsOnPlayersTeam( player.Number ) || !player.GetShouldReceiveExperiencePoints() )
                continue;
            staticTemp_HasPlayerReceivedExperienceForThis[player.Number] = true;
            player.ExperiencePoints += granted;
        }
    }
    #endregion

    #region Removal
    /// <summary>
    /// Takes the unit off its planet and out of every other unit's lists, and marks it removed.
    /// Called by Game.RemoveFgObject; TriggerEvents is true for a removal during play and false
    /// when every unit is cleared for an export run. The cleanup is the same for both.
    /// </summary>
    public void RemovalEventCleanup( bool TriggerEvents ) {
        if ( this.HasBeenRemoved )
            return;
        this.HasBeenRemoved = true;
        this.ToBeRemoved = true;

        if ( this.ColdStoragePlanet != null ) {
            this.ColdStoragePlanet.FgColdStorageUnits.Remove( this );
            this.ColdStoragePlanet = null;
        }
        if ( this.CurrentPlanet != null )
            this.SetCurrentPlanet( null, true, true );

        this.SetObjectToKill( null, false, "die", false );
        this.SetObjectToAssist( null, "die", false );
        this.SetGuardingObject( null, true );
        this.AssignToCoordinator( null );
        if ( this.CoordinatedShips != null ) {
            while ( this.CoordinatedShips.Count > 0 )
                this.CoordinatedShips[this.CoordinatedShips.Count - 1].AssignToCoordinator( null );
        }
        if ( this.HeldByTractorBeam != null )
            this.HeldByTractorBeam.RemoveTractorBeamObject( this );
        if ( this.TractorBeamObjects != null ) {
            while ( this.TractorBeamObjects.Count > 0 )
                this.RemoveTractorBeamObject( this.TractorBeamObjects[0] );
        }
        if ( this.transportingObject != null ) {
            if ( this.transportingObject.TransportObjects != null )
                this.transportingObject.TransportObjects.Remove( this );
            this.transportingObject = null;
        }
        if ( this.AggregateTargettingDataSource != null ) {
            this.AggregateTargettingDataSource.AggregateTargettingDataSubscriberCount--;
            this.AggregateTargettingDataSource = null;
        }
        if ( this.ParentShip != null && this.ParentShip.Modules != null ) {
            for ( int i = 0; i < this.ParentShip.Modules.Length; i++ ) {
                if ( this.ParentShip.Modules[i] == this )
                    this.ParentShip.Modules[i] = null;
            }
        }
    }

    /// <summary>
    /// Drops the unit's lists so that nothing it points to is kept alive. IsRemovalDuringPlay is
    /// true when one unit is removed during play, so the units it was linked to are released first;
    /// false when the whole game is torn down.
    /// </summary>
    public void ClearAllReferencesToTheHeap( bool IsRemovalDuringPlay ) {
        if ( IsRemovalDuringPlay ) {
            if ( this.AssistingObjects != null ) {
                while ( this.AssistingObjects.Count > 0 )
                    this.AssistingObjects[this.AssistingObjects.Count - 1].SetObjectToAssist( null, "die", false );
            }
            if ( this.GuardingObjects != null ) {
                while ( this.GuardingObjects.Count > 0 )
                    this.GuardingObjects[this.GuardingObjects.Count - 1].SetGuardingObject( null, true );
            }
            if ( this.ArmorBoostObjects != null ) {
                for ( int i = 0; i < this.ArmorBoostObjects.Count; i++ )
                    this.ArmorBoostObjects[i].InternalArmorBoostedCount--;
            }
            if ( this.MunitionsBoostObjects != null ) {
                for ( int i = 0; i < this.MunitionsBoostObjects.Count; i++ )
                    this.MunitionsBoostObjects[i].InternalMunitionsBoostedAmount = Mat.Zero;
            }
        }
        this.ClearTargetingDataAndReleaseHeapSpace();
        this.CurrentCommands = null;
        this.TargetedByShots = null;
        this.AssistingObjects = null;
        this.GuardingObjects = null;
        this.CoordinatedShips = null;
        this.TachyonBeamObjects = null;
        this.CloakingBoostObjects = null;
        this.MultiRepairObjects = null;
        this.MunitionsBoostObjects = null;
        this.ArmorBoostObjects = null;
        this.TransportObjects = null;
        this.TransportUnloadQueue = null;
        this.TractorBeamObjects = null;
        this.ProtectingFiniteCounters = null;
        this.BuyQueue = null;
        this.SubroutineMissions = null;
        this.ExtraBeamWeaponPoints = null;
        this.OnlyForDuringLoadingData = null;
        this.ObjectToKill = null;
        this.objectToAssist = null;
        this.GuardingObject = null;
        this.CoordinatingShip = null;
        this.ObjectToTransport = null;
        this.HeldByTractorBeam = null;
        this.CurrentExoShield = null;
        this.ProtectingForceField = null;
        this.ProtectingHumanOnlyAttackReducingForceField = null;
        this.ProtectingCounterMissile = null;
        this.ProtectingCounterDarkMatter = null;
        this.ProtectingCounterSniper = null;
        this.ProtectingLaserReducer = null;
        this.ProtectingCounterAll = null;
        this.ProtectingDecoyMissile = null;
        this.ProtectingDecoyLaser = null;
        this.TargetOfGalaxyWideChase = null;
        this.ObjectThatTriggeredAreaDamage = null;
        this.LastMunitionsBoostedBy = null;
        this.OtherObjectToMoveTowards = null;
        this.FadingOutToWormhole = null;
        this.WorkingTargetOfParentOrCoordinatorShip = null;
        this.WorkingIconGroup = null;
        this.CurrentRollup = null;
        this.CurrentMyRollup = null;
    }

    /// <summary>
    /// Drops the target lists and the aggregate targeting link; they are rebuilt when enemies are
    /// next seen.
    /// </summary>
    public void ClearTargetingDataAndReleaseHeapSpace() {
        this.BestObjectsToKillWorking = null;
        this.BestObjectsToKillAll = null;
        this.BestObjectsToKillInRange = null;
        if ( this.AggregateTargettingDataSource != null ) {
            this.AggregateTargettingDataSource.AggregateTargettingDataSubscriberCount--;
            this.AggregateTargettingDataSource = null;
        }
        this.IntentionallyOverkilling = false;
        this.IntentionallyOverkillingEngines = false;
    }

    /// <summary>
    /// Trims the unit's working lists to their contents; TrimAggressively also drops empty ones.
    /// </summary>
    public void TrimHeapUsageDuringPlay( bool TrimAggressively ) {
        Configuration.SafelyTrim( this.BestObjectsToKillAll, TrimAggressively );
        Configuration.SafelyTrim( this.BestObjectsToKillInRange, TrimAggressively );
        Configuration.SafelyTrim( this.TargetedByShots, TrimAggressively );
        Configuration.SafelyTrim( this.AssistingObjects, TrimAggressively );
        Configuration.SafelyTrim( this.GuardingObjects, TrimAggressively );
        Configuration.SafelyTrim( this.CurrentCommands, TrimAggressively );
        Configuration.SafelyTrim( this.TractorBeamObjects, TrimAggressively );
        Configuration.SafelyTrim( this.TachyonBeamObjects, TrimAggressively );
        Configuration.SafelyTrim( this.CloakingBoostObjects, TrimAggressively );
        Configuration.SafelyTrim( this.MultiRepairObjects, TrimAggressively );
        Configuration.SafelyTrim( this.MunitionsBoostObjects, TrimAggressively );
        Configuration.SafelyTrim( this.ArmorBoostObjects, TrimAggressively );
    }

    /// <summary>
    /// Empties a barracks of every contained type that a nuclear blast would kill, so only the
    /// nuke-immune ones deploy when it dies.
    /// </summary>
    public void PruneNonNukeImmuneTypesFromBarracksContainedUnits() {
        if ( this.BarracksContainedUnits == null )
            return;
        for ( int i = this.BarracksContainedUnits.Count - 1; i >= 0; i-- ) {
            ForegroundUnitType unitType = this.UnitData.Player.UnitTypes[(int)this.BarracksContainedUnits[i]];
            if ( unitType == null || !unitType.Immutable.IsImmuneToNuclearExplosions )
                this.BarracksContainedUnits.RemoveAt( i );
        }
    }

    /// <summary>
    /// A dying unit's central explosion, drawn at its center with the given range.
    /// </summary>
    public void AddSpecialCentralExplosionSim( Planet PlanetToAdd, ForegroundObjectType ExplosionType, int ExplosionRange ) {
        OtherObject.AddSpecialCentralExplosionShotSim( this.LocationCenter.X, this.LocationCenter.Y, this.UnitData.PlayerNumber, PlanetToAdd, ExplosionType, ExplosionRange );
    }
    #endregion
}
