using System;
using System.Collections.Generic;

public partial class ForegroundObject {
    #region Properties over private fields
    /// <summary>
    /// A disabled queue pauses the unit: no building, no force field, no protections.
    /// </summary>
    public bool IsBuyQueueEnabled {
        get { return this.isBuyQueueEnabled; }
        set { this.isBuyQueueEnabled = value; }
    }

    /// <summary>
    /// Set through SetObjectToAssist, which keeps the target's AssistingObjects in step.
    /// </summary>
    public ForegroundObject ObjectToAssist {
        get { return this.objectToAssist; }
    }

    /// <summary>
    /// Metal paid so far toward the item being built; set through SetStoredBuildResources.
    /// </summary>
    public FInt StoredBuildMetal {
        get { return this.storedBuildMetal; }
    }

    /// <summary>
    /// The type at the head of the buy queue that is being funded; None when nothing is. Setting it
    /// also points NextBuildUnitData at the owner's data for that type.
    /// </summary>
    public ForegroundObjectType NextBuildType {
        get { return this.nextBuildType; }
        set {
            this.nextBuildType = value;
            if ( value == ForegroundObjectType.None || this.UnitData == null || this.UnitData.Player == null )
                this.NextBuildUnitData = null;
            else
                this.NextBuildUnitData = this.UnitData.Player.UnitTypes[(int)value];
        }
    }

    /// <summary>
    /// Damage to the engines, kept between 0 and the engine health. The remaining engine fraction
    /// and the damaged move speed follow it.
    /// </summary>
    public int EngineDamage {
        get { return this.engineDamage; }
        set {
            int newValue = value;
            if ( newValue < 0 )
                newValue = 0;
            if ( this.UnitData != null && newValue > this.UnitData.EngineHealth )
                newValue = this.UnitData.EngineHealth;
            if ( newValue == this.engineDamage )
                return;
            this.engineDamage = newValue;
            if ( this.UnitData == null || this.UnitData.EngineHealth <= 0 || this.UnitData.EngineHealth >= INFINITE_ENGINE_HEALTH ) {
                this.EngineHealthRemaining = Mat.One;
                this.damagedMoveSpeed = this.UnitData == null ? 0 : this.UnitData.MoveSpeed;
            } else {
                // For example 25 damage out of 100 engine health leaves 0.75, and the unit moves at
                // three quarters of its speed.
                this.EngineHealthRemaining = (FInt)( this.UnitData.EngineHealth - this.engineDamage ) / (FInt)this.UnitData.EngineHealth;
                this.damagedMoveSpeed = ( (FInt)this.UnitData.MoveSpeed * this.EngineHealthRemaining ).IntValue;
            }
            this.RecalculateHealthAfter();
            this.IsAIRefreshNeededNonSim = true;
        }
    }

    /// <summary>
    /// The transport this unit is riding in, or null.
    /// </summary>
    public ForegroundObject TransportingObject {
        get { return this.transportingObject; }
    }

    /// <summary>
    /// True while an ally's cloaking boost, given within the last second, cloaks this unit.
    /// </summary>
    public bool IsCloakingBoosted {
        get { return this.LastCloakingBoostedGameSecond >= Game.Instance.GameSecond - 1; }
    }

    /// <summary>
    /// True when the last boost was given this second, so it still holds during the next one.
    /// </summary>
    public bool WillStillBeCloakingBoostedNextSecond {
        get { return this.LastCloakingBoostedGameSecond >= Game.Instance.GameSecond; }
    }
    #endregion

    #region Setters that keep related state in step
    /// <summary>
    /// Reason is a short code written to the unit's AI log when that unit is being logged.
    /// </summary>
    public void SetObjectToAssist( ForegroundObject Target, string Reason, bool SetByPlayer ) {
        if ( AILoop.Debug_LogAILogicConcerningUnitID == this.FGObjectNumber )
            Game.Instance.debugBuffer_LogAILogicConcerningUnitID.Add( "SetObjectToAssist (" ).Add( Reason ).Add( ") on FGObjectNumber " ).Add( this.FGObjectNumber ).Add( Environment.NewLine );
        if ( this.objectToAssist != Target ) {
            if ( this.objectToAssist != null && this.objectToAssist.AssistingObjects != null )
                this.objectToAssist.AssistingObjects.Remove( this );
            this.objectToAssist = Target;
            this.IsInAssistanceRange = false;
            if ( Target != null ) {
                if ( Target.AssistingObjects == null )
                    Target.AssistingObjects = new List<ForegroundObject>();
                if ( !Target.AssistingObjects.Contains( this ) )
                    Target.AssistingObjects.Add( this );
            }
        }
        this.ObjectToAssistSetByPlayer = Target != null && SetByPlayer;
    }

    /// <summary>
    /// Keeps the guarded unit's GuardingObjects in step; an exo shield also becomes the guarded
    /// unit's CurrentExoShield. ReleaseCoordination also takes the unit out of the guarded unit's
    /// coordination when that unit was coordinating it.
    /// </summary>
    public void SetGuardingObject( ForegroundObject Target, bool ReleaseCoordination ) {
        ForegroundObject oldTarget = this.GuardingObject;
        if ( oldTarget != null && oldTarget != Target ) {
            if ( oldTarget.GuardingObjects != null )
                oldTarget.GuardingObjects.Remove( this );
            if ( oldTarget.CurrentExoShield == this )
                oldTarget.CurrentExoShield = null;
            if ( ReleaseCoordination && this.CoordinatingShip == oldTarget )
                this.AssignToCoordinator( null );
            oldTarget.IsAIRefreshNeededNonSim = true;
        }
        this.GuardingObject = Target;
        if ( Target != null ) {
            if ( Target.GuardingObjects == null )
                Target.GuardingObjects = new List<ForegroundObject>();
            if ( !Target.GuardingObjects.Contains( this ) )
                Target.GuardingObjects.Add( this );
            if ( this.UnitData.Immutable.ExoShieldShipType != ShipType.None )
                Target.CurrentExoShield = this;
            Target.IsAIRefreshNeededNonSim = true;
        }
        this.IsAIRefreshNeededNonSim = true;
    }

    public void SetIsForceFieldOn( bool NewValue ) {
        this.IsForceFieldOn = NewValue;
    }

    /// <summary>
    /// Keeps the TargetedBy counters of the old and new targets in step (and TargetedByParalyzers
    /// for paralyzing units). ShouldChase makes the unit move after the target.
    /// </summary>
    public void SetObjectToKill( ForegroundObject Target, bool SetByPlayer, string Reason, bool ShouldChase ) {
        if ( AILoop.Debug_LogAILogicConcerningUnitID == this.FGObjectNumber )
            Game.Instance.debugBuffer_LogAILogicConcerningUnitID.Add( "SetObjectToKill (" ).Add( Reason ).Add( ") on FGObjectNumber " ).Add( this.FGObjectNumber ).Add( Environment.NewLine );
        bool isParalyzer = this.UnitData.Immutable.AttackParalysisSeconds > 0;
        if ( this.ObjectToKill != Target ) {
            if ( this.ObjectToKill != null ) {
                this.ObjectToKill.TargetedBy--;
                if ( isParalyzer )
                    this.ObjectToKill.TargetedByParalyzers--;
            }
            this.ObjectToKill = Target;
            if ( Target != null ) {
                Target.TargetedBy++;
                if ( isParalyzer )
                    Target.TargetedByParalyzers++;
            }
            this.HasBeenFiringAtSameTargetSinceSecond = Game.Instance.GameSecond;
        }
        this.ObjectToKillSetByPlayer = Target != null && SetByPlayer;
        this.ShouldChaseObjectToKill = Target != null && ShouldChase;
        this.IsAIRefreshNeededNonSim = true;
    }

    public void SetPreferredTargetType( ForegroundObjectType Type ) {
        this.PreferredTargetType = Type;
        if ( Type == ForegroundObjectType.None || this.UnitData == null || this.UnitData.Player == null )
            this.PreferredTargetUnitType = null;
        else
            this.PreferredTargetUnitType = this.UnitData.Player.UnitTypes[(int)Type];
    }

    /// <summary>
    /// Sets the metal stored toward the item being built, never below zero. For a self-building
    /// unit the stored metal is its progress, so a unit that loses it all through damage
    /// (FromDamage) dies.
    /// </summary>
    public void SetStoredBuildResources( FInt NewValue, bool FromDamage ) {
        if ( NewValue < Mat.Zero )
            NewValue = Mat.Zero;
        this.storedBuildMetal = NewValue;
        if ( FromDamage && this.IsSelfBuilding && NewValue <= Mat.Zero && !this.ToBeRemoved )
            this.Die( DeathCause.KilledFromShotHit, null );
    }

    /// <summary>
    /// Starts the ability cooldown at the unit type's recharge time; AfterUse is true when the
    /// ability has just been used, false when it is reset without being used.
    /// </summary>
    public void SetAbilityRecharge( bool AfterUse ) {
        this.AbilityRechargeSeconds = this.UnitData.Immutable.AbilityRechargeSeconds;
    }

    /// <summary>
    /// The hover test runs at most once per turn unless OverrideLastTurn is set or the game isn't
    /// running, as for other objects. Far zoom tests against the far zoom icon in screen space;
    /// otherwise (or with no icon loaded) against the sprite in world space.
    /// </summary>
    public void SetCursorIsOver( bool IsFarZoom, bool OverrideLastTurn ) {
        if ( !Game.Instance.WaitingOnNextTurn ) {
            if ( this.lastCursorIsOverTurn >= Game.Instance.Turn &&
                Game.Instance.RunStatus == RunStatus.Running &&
                !OverrideLastTurn &&
                Game.Instance.RunStatus != RunStatus.Paused )
                return;
            this.lastCursorIsOverTurn = Game.Instance.Turn;
        }
        GameImage farZoomImage = this.UnitData.Immutable.Animator.FarZoomImageSmall;
        if ( IsFarZoom && farZoomImage != null ) {
            ZenmevelPoint pointToCenter = Game.Instance.PointToCursor( this.LocationCenter );
            int halfWidth = farZoomImage.SpriteHalfWidth;
            int distance = Mat.ApproxDistanceBetweenPointsFast( ZenmevelMouseInput.NonGUIInstance.ScreenPoint, pointToCenter, halfWidth );
            this.CursorIsOver = distance <= halfWidth;
        } else {
            int halfWidth = this.UnitData.Immutable.Animator.Image.SpriteHalfWidth;
            int distance = Mat.ApproxDistanceBetweenPointsFast( ZenmevelMouseInput.NonGUIInstance.WorldPoint, this.LocationCenter, halfWidth );
            this.CursorIsOver = distance <= halfWidth;
        }
    }
    #endregion

    #region Team checks
    /// <summary>
    /// Minor factions with a set stance take their side from that stance, as in
    /// GetEffectiveIsHostileToHumanTeam; every other unit goes by its player number.
    /// </summary>
    public bool GetIsOnPlayersTeam( int PlayerNumber ) {
        if ( this.ActionStatus == ActionStatus.MinorFaction ) {
            switch ( this.UnitData.Immutable.MinorFactionStance ) {
                case MinorFactionStance.PlayerAlly:
                    return PlayerNumber >= 0 && PlayerNumber < 8;
                case MinorFactionStance.AIAlly:
                    return PlayerNumber >= 8;
                case MinorFactionStance.EnemyToAll:
                    return false;
                case MinorFactionStance.AllyToAll:
                    return true;
            }
        }
        return Player.AreSameTeam( this.UnitData.PlayerNumber, PlayerNumber );
    }

    public bool IsEnemyOf( ForegroundObject Other ) {
        if ( Other == null || Other == this )
            return false;
        return !this.GetIsOnPlayersTeam( Other.UnitData.PlayerNumber ) || !Other.GetIsOnPlayersTeam( this.UnitData.PlayerNumber );
    }
    #endregion
}
