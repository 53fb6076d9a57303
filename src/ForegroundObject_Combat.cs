using System;
using System.Collections.Generic;

public partial class ForegroundObject {
    #region Damage
    /// <summary>
    /// The damage one shot of Attacker does to this unit, from the unit type's base figure with
    /// this unit's armor, health and shielding field, then the attacker's armor and health
    /// multipliers, its munitions boost, and the laser and attack-reducing fields. Integer
    /// division truncates.
    /// </summary>
    public int GetAttackPowerAgainstThis( ForegroundObject Attacker ) {
        ForegroundObject shield = this.ProtectingForceField;
        if ( shield == null && this.CurrentExoShield != null && this.CurrentExoShield.IsForceFieldOn )
            shield = this.CurrentExoShield;
        int toReturn = this.UnitData.GetAttackPowerAgainstThis( Attacker, this.EffectiveArmorBoostedCount, this.ArmorDamage, this.Health, shield );

        if ( Attacker.UnitData.Immutable.AttackMultipliedByTargetArmor ) {
            int mul;
            if ( this.EffectiveArmorBoostedCount > 0 )
                mul = this.UnitData.SquareRootOf100TimesArmorRating * this.EffectiveArmorBoostedCount;
            else
                mul = this.UnitData.SquareRootOf100TimesArmorRating;
            if ( mul < Attacker.UnitData.Immutable.MinimumAttackMultiplier )
                mul = Attacker.UnitData.Immutable.MinimumAttackMultiplier;
            if ( mul > Attacker.UnitData.Immutable.MaximumAttackMultiplier )
                mul = Attacker.UnitData.Immutable.MaximumAttackMultiplier;
            toReturn *= mul;
        }
        if ( Attacker.UnitData.Immutable.AttackIncreasesAsTargetHealthPercentGoesDown ) {
            // The percent of health missing: 250 of 1000 left gives 75.
            int healthPercent = 100 - (int)( ( this.Health * 100L ) / this.UnitData.MaxHealth );
            if ( healthPercent < Attacker.UnitData.Immutable.MinimumAttackMultiplier )
                healthPercent = Attacker.UnitData.Immutable.MinimumAttackMultiplier;
            if ( healthPercent > Attacker.UnitData.Immutable.MaximumAttackMultiplier )
                healthPercent = Attacker.UnitData.Immutable.MaximumAttackMultiplier;
            toReturn *= healthPercent;
        }
        if ( Attacker.EffectiveMunitionsBoostedAmount.RawValue != 0 ) {
            FInt toCalculate = (FInt)toReturn * ( Attacker.EffectiveMunitionsBoostedAmount + Mat.One );
            toReturn = toCalculate.ToInt();
        }
        if ( this.ProtectingLaserReducer != null && Attacker.UnitData.Immutable.ShotIsLazer )
            toReturn /= 4;
        if ( Attacker.ProtectingHumanOnlyAttackReducingForceField != null )
            toReturn /= 4;
        return toReturn;
    }

    /// <summary>
    /// Finds what stands between this shooter and Target: the force field that blocks the shot
    /// (BlockingShield), the exo shield that takes it instead (ObstructorShield), and an enemy
    /// counter unit that shoots it down (CounterShooter). Every ref is written on each call.
    /// CounterResult is 1 when the shot is countered, else 0.
    /// </summary>
    public void GetCounterShooterIfAny( ForegroundObject Target, ref ForegroundObject BlockingShield, ref ForegroundObject CounterShooter,
        ref ForegroundObject ObstructorShield, out int CounterResult ) {
        CounterResult = 0;
        BlockingShield = null;
        CounterShooter = null;
        ObstructorShield = null;
        if ( Target == null )
            return;
        ForegroundUnitTypeImmutable shooter = this.UnitData.Immutable;
        if ( Target.CurrentExoShield != null && Target.CurrentExoShield.IsForceFieldOn && Target.CurrentExoShield.Health > 0 )
            ObstructorShield = Target.CurrentExoShield;
        if ( !shooter.CanShootThroughForcefields && Target.ProtectingForceField != null && Target.ProtectingForceField != Target )
            BlockingShield = Target.ProtectingForceField;

        ForegroundObject counter = null;
        if ( shooter.ShotIsMissile )
            counter = Target.ProtectingCounterMissile ?? Target.ProtectingDecoyMissile;
        else if ( shooter.ShotIsSniper )
            counter = Target.ProtectingCounterSniper;
        else if ( shooter.ShotIsDarkMatter )
            counter = Target.ProtectingCounterDarkMatter;
        else if ( shooter.ShotIsLazer )
            counter = Target.ProtectingDecoyLaser;
        if ( counter == null )
            counter = Target.ProtectingCounterAll;
        if ( counter == null && Target.ProtectingFiniteCounters != null && Target.ProtectingFiniteCounters.Count > 0 )
            counter = Target.ProtectingFiniteCounters[0];
        if ( counter != null && counter != this && counter.Health > 0 && !counter.ToBeRemoved && this.IsEnemyOf( counter ) ) {
            CounterShooter = counter;
            CounterResult = 1;
        }
    }

    /// <summary>
    /// Works out one shot's damage against Target, or against ObstructorShield when one takes the
    /// hit (Target then becomes that shield). IsCounterShot and SkipInstaKillCheck rule out
    /// insta-kills.
    /// </summary>
    public void ComputeShotDamage( ref ForegroundObject Target, ForegroundObject ObstructorShield, ref int ShotDamage, ref int ShotEngineDamage,
        ref bool IsInstaKilling, ref int FinalDamageDoneIfAnyEvenIfUnderFriendlyForcefield, bool IsCounterShot, bool SkipInstaKillCheck ) {
        if ( ObstructorShield != null )
            Target = ObstructorShield;
        ShotDamage = Target.GetAttackPowerAgainstThis( this );
        if ( ShotDamage < 0 )
            ShotDamage = 0;
        FinalDamageDoneIfAnyEvenIfUnderFriendlyForcefield = ShotDamage;
        ShotEngineDamage = 0;
        if ( this.UnitData.Immutable.EngineDamageStrength > 0 && Target.UnitData.EngineHealth < INFINITE_ENGINE_HEALTH )
            ShotEngineDamage = this.UnitData.Immutable.EngineDamageStrength;
        IsInstaKilling = false;
        if ( !IsCounterShot && !SkipInstaKillCheck && ObstructorShield == null && !Target.UnitData.Immutable.IsInvincible ) {
            if ( this.UnitData.Immutable.InstaKillsCloakedShips && Target.CloakingLevel == CloakingLevel.Full && Target.UnitData.Immutable.CanBeCloakingInstaKilled )
                IsInstaKilling = true;
            else if ( this.UnitData.Immutable.InstaKillsLowerShips && Target.UnitData.Immutable.ShipLevel < this.UnitData.Immutable.ShipLevel )
                IsInstaKilling = true;
        }
    }

    /// <summary>
    /// Restarts the reload. Clear ends it at once; SetToFull restarts it at the unit's full reload
    /// time; OnlyIfLonger keeps a longer reload already running.
    /// </summary>
    public void SetAttackRecharge( bool Clear, bool SetToFull, bool OnlyIfLonger ) {
        if ( Clear ) {
            this.AttackRechargeSeconds = 0;
            return;
        }
        int full = this.UnitData.AttackRechargeSeconds;
        this.FullAttackRechargeSeconds = full;
        if ( SetToFull && ( !OnlyIfLonger || full > this.AttackRechargeSeconds ) )
            this.AttackRechargeSeconds = full;
    }

    /// <summary>
    /// Secondary shots, counting a carrier's contents or a transport's passengers where the type
    /// gains shots from them.
    /// </summary>
    public int GetEffectiveNumberOfSecondaryShots() {
        int transported = this.TransportObjects == null ? 0 : this.TransportObjects.Count;
        int contained = this.BarracksContainedUnits != null ? this.BarracksContainedUnits.Count : transported;
        return this.UnitData.Immutable.GetEffectiveNumberOfSecondaryShots( (FInt)contained, transported );
    }

    /// <summary>
    /// True when this unit is within Attacker's attack range (measured to this unit's edge).
    /// </summary>
    public bool GetEffectiveIsInAttackRange( ForegroundObject Attacker ) {
        if ( Attacker == null || Attacker.CurrentPlanet != this.CurrentPlanet || this.CurrentPlanet == null )
            return false;
        int range = Attacker.UnitData.Immutable.AttackRange + this.UnitData.Immutable.LoneUnitRadius;
        return Mat.ApproxDistanceBetweenPointsFast( Attacker.LocationCenter, this.LocationCenter, range ) <= range;
    }

    /// <summary>
    /// Shows a hit that did not kill, as a small explosion on the unit when its planet is in view.
    /// </summary>
    public void DisplayShotImpact() {
        if ( this.CurrentPlanet == null || this.CurrentPlanet != Game.Instance.LocalCurrentPlanetNonSim || Game.Instance.IsExportingUnitRelativeChart )
            return;
        OtherObject added = DatabaseContent.GetNewReusableObject( this.LocationCenter.X, this.LocationCenter.Y, this.CurrentPlanet, ForegroundObjectType.ExplosionSmall );
        added.RotationRadians = Mat.DegreesToRadiansF( (FInt)Configuration.NonSimRandom.Next( 0, 360 ) );
    }

    /// <summary>
    /// A shot stopped by this unit's shield: the blocked-shot flash is shown where it struck.
    /// </summary>
    public void ShieldBlockNonSim( ZenmevelPoint HitPoint ) {
        if ( this.CurrentPlanet == null || this.CurrentPlanet != Game.Instance.LocalCurrentPlanetNonSim || Game.Instance.IsExportingUnitRelativeChart )
            return;
        OtherObject added = DatabaseContent.GetNewReusableObject( HitPoint.X, HitPoint.Y, this.CurrentPlanet, ForegroundObjectType.ExplosionShotBlocked );
        added.RotationRadians = Mat.DegreesToRadiansF( (FInt)Configuration.NonSimRandom.Next( 0, 360 ) );
    }
    #endregion

    #region Targeting
    /// <summary>
    /// Rebuilds the target lists from the enemies on this planet: BestObjectsToKillAll holds every
    /// target it may shoot, nearest first, and BestObjectsToKillInRange those within range.
    /// Returns how many units were looked at, the cost charged to the throttle.
    /// </summary>
    public int UpdateTargetList() {
        if ( this.CurrentRollup == null )
            return 0;
        return this.FillTargetLists( this.CurrentRollup.EnemyUnits, false );
    }

    /// <summary>
    /// Zombies and minor factions have their own sides, so every unit on the planet is checked
    /// for being an enemy.
    /// </summary>
    private int UpdateZombieOrMinorFactionTargetList() {
        if ( this.CurrentPlanet == null )
            return 0;
        return this.FillTargetLists( this.CurrentPlanet.FgPlayerUnits, true );
    }

    private int FillTargetLists( List<ForegroundObject> Candidates, bool CheckSides ) {
        if ( this.AggregateTargettingDataSource != null ) {
            this.AggregateTargettingDataSource.AggregateTargettingDataSubscriberCount--;
            this.AggregateTargettingDataSource = null;
        }
        if ( this.BestObjectsToKillAll == null )
            this.BestObjectsToKillAll = new List<ForegroundObject>();
        if ( this.BestObjectsToKillInRange == null )
            this.BestObjectsToKillInRange = new List<ForegroundObject>();
        this.BestObjectsToKillAll.Clear();
        this.BestObjectsToKillInRange.Clear();
        tempSortingTargetList.Clear();
        int looked = 0;
        for ( int i = 0; i < Candidates.Count; i++ ) {
            ForegroundObject fg = Candidates[i];
            looked++;
            if ( !this.GetIsValidTarget( fg, CheckSides ) )
                continue;
            fg.WorkingDistance = Mat.ApproxDistanceBetweenPointsFast( this.LocationCenter, fg.LocationCenter, -1 );
            tempSortingTargetList.Add( fg );
        }
        tempSortingTargetList.Sort( delegate( ForegroundObject Left, ForegroundObject Right ) {
            int result = Left.WorkingDistance.CompareTo( Right.WorkingDistance );
            if ( result != 0 )
                return result;
            return Left.FGObjectNumber.CompareTo( Right.FGObjectNumber );
        } );
        int range = this.UnitData.Immutable.AttackRange;
        for ( int i = 0; i < tempSortingTargetList.Count; i++ ) {
            ForegroundObject fg = tempSortingTargetList[i];
            this.BestObjectsToKillAll.Add( fg );
            if ( fg.WorkingDistance <= range + fg.UnitData.Immutable.LoneUnitRadius )
                this.BestObjectsToKillInRange.Add( fg );
        }
        tempSortingTargetList.Clear();
        this.BestObjectsToKillWorking = this.BestObjectsToKillInRange.Count > 0 ? this.BestObjectsToKillInRange : this.BestObjectsToKillAll;
        return looked;
    }

    private bool GetIsValidTarget( ForegroundObject Target, bool CheckSides ) {
        if ( Target == null || Target == this || Target.Health <= 0 || Target.ToBeRemoved || Target.FadeInAmount < 255 )
            return false;
        if ( Target.CurrentPlanet != this.CurrentPlanet )
            return false;
        if ( CheckSides && !this.IsEnemyOf( Target ) )
            return false;
        if ( Target.UnitData.Immutable.IsInvincible || Target.GetHasTemporaryInvincibility() )
            return false;
        if ( this.UnitData.Immutable.UnhittableTypes[(int)Target.UnitData.Immutable.Type] )
            return false;
        if ( Target.CloakingLevel == CloakingLevel.Full && !this.UnitData.Immutable.InstaKillsCloakedShips )
            return false;
        if ( Target != this.ObjectToKill && !Target.UnitData.Immutable.GetIsAutoTargetable( this, this.UnitData.Player ) )
            return false;
        return true;
    }

    /// <summary>
    /// Fires at the kill target when it is in range, or else at the nearest target in range, plus
    /// one more target per secondary shot, then starts the reload.
    /// </summary>
    public void TryAttack() {
        if ( this.AttackRechargeSeconds > 0 || this.UnitData.AttackPower <= 0 || this.CurrentPlanet == null || this.ParalysisSeconds > 0 )
            return;
        ForegroundObject target = null;
        if ( this.ObjectToKill != null && this.GetIsValidTarget( this.ObjectToKill, false ) && this.ObjectToKill.GetEffectiveIsInAttackRange( this ) )
            target = this.ObjectToKill;
        if ( target == null && this.BestObjectsToKillInRange != null ) {
            for ( int i = 0; i < this.BestObjectsToKillInRange.Count; i++ ) {
                ForegroundObject fg = this.BestObjectsToKillInRange[i];
                if ( this.GetIsValidTarget( fg, false ) && fg.GetEffectiveIsInAttackRange( this ) ) {
                    target = fg;
                    break;
                }
            }
        }
        if ( target == null ) {
            this.FailedToFindAttackTarget = true;
            // The chart export's two sides start out of each other's range: each heads for the
            // nearest target it has, which the simulation then chases.
            if ( Game.Instance.IsExportingUnitRelativeChart && this.ObjectToKill == null && this.BestObjectsToKillWorking != null && this.BestObjectsToKillWorking.Count > 0 )
                this.SetObjectToKill( this.BestObjectsToKillWorking[0], false, "ta", true );
            return;
        }
        this.FailedToFindAttackTarget = false;
        if ( this.ObjectToKill == null )
            this.SetObjectToKill( target, false, "ta", this.IsAttackMoving || this.IsFreeRoaming || this.UnitData.Player.Type == PlayerType.AI );

        ObjectsShotSoFarInCycle.Clear();
        this.FireShotAt( target );
        ObjectsShotSoFarInCycle.Add( target );
        int secondaryShots = this.GetEffectiveNumberOfSecondaryShots();
        if ( secondaryShots > 0 && this.BestObjectsToKillInRange != null ) {
            for ( int i = 0; i < this.BestObjectsToKillInRange.Count && secondaryShots > 0; i++ ) {
                ForegroundObject fg = this.BestObjectsToKillInRange[i];
                if ( ObjectsShotSoFarInCycle.Contains( fg ) || !this.GetIsValidTarget( fg, false ) || !fg.GetEffectiveIsInAttackRange( this ) )
                    continue;
                this.FireShotAt( fg );
                ObjectsShotSoFarInCycle.Add( fg );
                secondaryShots--;
            }
        }
        ObjectsShotSoFarInCycle.Clear();

        this.SetAttackRecharge( false, true, false );
        this.LastShotFiredGameSecond = Game.Instance.GameSecond;
    }

    private void FireShotAt( ForegroundObject Target ) {
        ForegroundObject blockingShield = null;
        ForegroundObject counterShooter = null;
        ForegroundObject obstructorShield = null;
        int counterResult;
        this.GetCounterShooterIfAny( Target, ref blockingShield, ref counterShooter, ref obstructorShield, out counterResult );
        ForegroundObject hitTarget = Target;
        int shotDamage = 0;
        int shotEngineDamage = 0;
        bool isInstaKilling = false;
        int finalDamage = 0;
        this.ComputeShotDamage( ref hitTarget, obstructorShield, ref shotDamage, ref shotEngineDamage, ref isInstaKilling, ref finalDamage, false, false );

        OtherObject shot = DatabaseContent.GetNewReusableObject( this.LocationCenter.X, this.LocationCenter.Y, this.CurrentPlanet, this.UnitData.Immutable.ShotType );
        shot.MobileData.ShotData.ShotBy = this;
        shot.MobileData.ShotData.ShotFrom = this.LocationCenter;
        shot.MobileData.ShotData.ShotAttackRange = this.UnitData.Immutable.AttackRange + this.UnitData.Immutable.LoneUnitRadius;
        shot.MobileData.ShotData.IsInstaKilling = isInstaKilling;
        shot.MobileData.ShotData.IsShotBeingCountered = counterShooter != null;
        shot.MobileData.DestinationPoint = hitTarget.LocationCenter;
        shot.SetShotObjectToKill( hitTarget, null, false, shotDamage, shotEngineDamage, blockingShield );
        if ( blockingShield != null ) {
            if ( blockingShield.UnitData.Immutable.CreatesForceField ) {
                shot.MobileData.ShotData.ShotBlockedRadius = blockingShield.CurrentForceFieldRadius;
                shot.MobileData.ShotData.ShotBlockedCenter = blockingShield.LocationCenter;
            }
        }
        if ( this.HasBeenFiringAtSameTargetSinceSecond <= 0 || this.ObjectToKill != Target )
            this.HasBeenFiringAtSameTargetSinceSecond = Game.Instance.GameSecond;

        if ( this.CurrentPlanet == Game.Instance.LocalCurrentPlanetNonSim && !Game.Instance.IsExportingUnitRelativeChart ) {
            string shotSound = shot.GetShotSoundNonSim();
            if ( !Player.AreSameTeam( Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ), this.UnitData.PlayerNumber ) )
                Game.Instance.PlaySound( shotSound + "Enemy", SoundType.Weapon );
            else
                Game.Instance.PlaySound( shotSound, SoundType.Weapon );
        }
    }
    #endregion

    #region Chasing
    /// <summary>
    /// Heads for the kill target when the unit chases it and it is out of range. MaxRange limits how
    /// far away a target is chased; -1 means no limit. The path is renewed at most once a second.
    /// </summary>
    public void ChaseObjectToKill( int MaxRange ) {
        ForegroundObject target = this.ObjectToKill;
        if ( target == null || !this.ShouldChaseObjectToKill || this.EffectiveMoveSpeed <= 0 )
            return;
        if ( target.Health <= 0 || target.ToBeRemoved || target.CurrentPlanet != this.CurrentPlanet ) {
            this.SetObjectToKill( null, false, "cok", false );
            return;
        }
        if ( this.IsDestinationSetByPlayer && !this.ObjectToKillSetByPlayer )
            return;
        if ( target.GetEffectiveIsInAttackRange( this ) ) {
            if ( !Mat.IsPointEmpty( this.DestinationPoint ) && this.IWasChasingSomethingLastTimeIChecked && !this.IsDestinationSetByPlayer )
                this.ClearDestination( false );
            return;
        }
        if ( MaxRange >= 0 && Mat.ApproxDistanceBetweenPointsFast( this.LocationCenter, target.LocationCenter, MaxRange ) > MaxRange )
            return;
        if ( this.LastChaseObjectToKillGameSecond == Game.Instance.GameSecond && !Mat.IsPointEmpty( this.DestinationPoint ) )
            return;
        this.LastChaseObjectToKillGameSecond = Game.Instance.GameSecond;
        this.LastChaseObjectToKillHitPercent = target.HealthPercentAsInteger;
        this.SetDestinationInner( target.LocationCenter, this.IsDestinationAIBlocking );
        this.IWasChasingSomethingLastTimeIChecked = true;
    }

    /// <summary>
    /// Once a second, drops a kill target that is gone, has left the planet or has fully cloaked,
    /// and stops the chase that went with it.
    /// </summary>
    public void CheckIfIShouldStopChasing() {
        if ( this.GameSecondOfLast_CheckIfIShouldStopChasing == Game.Instance.GameSecond )
            return;
        this.GameSecondOfLast_CheckIfIShouldStopChasing = Game.Instance.GameSecond;
        ForegroundObject target = this.ObjectToKill;
        bool stop = target != null && ( target.Health <= 0 || target.ToBeRemoved || target.CurrentPlanet != this.CurrentPlanet ||
            ( target.CloakingLevel == CloakingLevel.Full && !this.UnitData.Immutable.InstaKillsCloakedShips ) );
        if ( stop ) {
            this.SetObjectToKill( null, false, "stop", false );
            if ( this.IWasChasingSomethingLastTimeIChecked && !this.IsDestinationSetByPlayer )
                this.ClearDestination( false );
        }
        this.IWasChasingSomethingLastTimeIChecked = this.ObjectToKill != null && this.ShouldChaseObjectToKill;
    }

    /// <summary>
    /// A guard with nothing to shoot and no orders goes back to the unit it guards once it has
    /// strayed beyond both their radii.
    /// </summary>
    public void CheckRetreatToGuardPost() {
        ForegroundObject post = this.GuardingObject;
        if ( post == null || post.CurrentPlanet != this.CurrentPlanet || this.EffectiveMoveSpeed <= 0 )
            return;
        if ( this.ObjectToKill != null || ( this.CurrentCommands != null && this.CurrentCommands.Count > 0 ) || !Mat.IsPointEmpty( this.DestinationPoint ) )
            return;
        int leash = post.UnitData.Immutable.LoneUnitRadius2X + this.UnitData.Immutable.LoneUnitRadius2X;
        if ( Mat.ApproxDistanceBetweenPointsFast( this.LocationCenter, post.LocationCenter, leash ) <= leash )
            return;
        this.SetDestination( post.LocationCenter, false, false );
    }
    #endregion

    #region Other targets
    /// <summary>
    /// Runs the searches this unit's abilities call for: tachyon beams, boosts, repairs, cleanup,
    /// swallowing, rebuilding, assisting, hiding, and a command station's auto-build.
    /// </summary>
    public void TryFindOtherTargets() {
        ForegroundUnitTypeImmutable immutable = this.UnitData.Immutable;
        bool isFRDRangeLimited = this.UnitData.Player.GalaxySettings != null && this.UnitData.Player.GalaxySettings.FRDLimitedTo80000;
        if ( immutable.TachyonBeamRange > 0 )
            this.TryFindTachyonTargets();
        if ( immutable.ShieldBoostRange > 0 )
            this.TryFindArmorBoostTargets();
        if ( immutable.MunitionsBoostRange > 0 )
            this.TryFindMunitionsBoostTargets();
        if ( immutable.CloakingBoostRange > 0 ) {
            this.TryFindCloakingBoostTargets( null );
            if ( this.CloakingBoostObjects != null ) {
                for ( int i = 0; i < this.CloakingBoostObjects.Count; i++ )
                    this.CloakingBoostObjects[i].LastCloakingBoostedGameSecond = Game.Instance.GameSecond;
            }
        }
        if ( immutable.RepairsAllNearby )
            this.TryFindMultiRepairTargets( isFRDRangeLimited );
        if ( immutable.CleansUpRemains )
            this.TryFindCleanupTarget( isFRDRangeLimited );
        if ( immutable.SwallowsEnemyShips )
            this.TryFindTargetToSwallow();
        if ( immutable.RebuildsShips )
            this.TryFindRebuildTarget( isFRDRangeLimited );
        if ( immutable.EngineeringRange > 0 && !immutable.RebuildsShips && !immutable.CleansUpRemains && !immutable.SwallowsEnemyShips )
            this.TryFindAssistTarget( isFRDRangeLimited );
        if ( this.UnitData.Player.Type == PlayerType.AI && this.UnitData.AttackPower <= 0 && immutable.AIHidesAtNearestCommandPost )
            this.TryFindPlaceToHideAICivilianShip();
        if ( immutable.ShipType == ShipType.Command_Station && this.UnitData.Player.Type != PlayerType.AI &&
             this.CurrentRollup != null && this.LastCommandStationLogicSecond < Game.Instance.GameSecond )
            this.DoCommandStationLogic( true, true );
    }
    #endregion
}
