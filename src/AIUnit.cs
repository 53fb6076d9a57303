/*
 * Mirrors one game object on the AI side and scores how well other units can attack it.
 * SendStateToAI copies a simulation object into an AIUnitUpdate and queues it. ParseDataIntoAILoop
 * later finds or creates the matching AIUnit and calls ReadStateAtAI, which copies each field and
 * turns object and planet numbers back into AIUnit and AIPlanet references through
 * AILoop.Instance. Setting PlanetNumber moves the unit between the per-team rollups of its
 * planets. RecalculateIsProtectedBy reads those rollups and sets the protection fields that
 * GetAttackPowerAgainstThis and GetHasAttackPenaltyAgainstThis use. AppendMission and
 * GetMayAcceptMoreCommands compare command numbers so the AI waits until the simulation has run
 * the last command it was sent.
 */
using System;
using System.Collections.Generic;

public class AIUnit
{
    /// <summary>
    /// Key for this record in AILoop's unit lookups. It is set only by the constructor, and the
    /// other units' *Number link fields hold these values.
    /// </summary>
    public readonly int FGObjectNumber = -1;

    /// <summary>
    /// Written once, when ParseDataIntoAILoop creates the record. ReadStateAtAI never overwrites
    /// it.
    /// </summary>
    public int ExistedSinceGameSecond = -1;

    /// <summary>
    /// Stays -1 until the first ReadStateAtAI. After that it is never negative, because a negative
    /// number in an update is stored as 8.
    /// </summary>
    public int PlayerNumber = -1;
    /// <summary>
    /// Derived from PlayerNumber in ReadStateAtAI. The PlanetNumber setter uses it as the index
    /// into TeamUnits, so it must be current before the planet is set; ReadStateAtAI sets the team
    /// first.
    /// </summary>
    public int TeamNumber = -1;
    public ForegroundObjectType Type;
    public ZenmevelPoint LocationCenter = ZenmevelPoint.Create(0, 0);
    public ZenmevelPoint DestinationPoint = ZenmevelPoint.Create(0, 0);

    /// <summary>
    /// -1 means the unit is on no planet. It is changed only through the PlanetNumber setter.
    /// </summary>
    private int planetNumber = -1;
    public int PlanetNumber
    {
        get
        {
            return this.planetNumber;
        }
        set
        {
            // Returning early when the planet is unchanged keeps the unit from being removed and
            // re-added to the same rollup. It also stops LastCurrentPlanetSetGameSecond from
            // moving forward on every sync.
            if (this.planetNumber == value)
            {
                return;
            }
            // The unit is removed through the old CurrentPlanet before planetNumber changes, so
            // RemoveShip runs on the rollup the unit was last added to.
            if (this.CurrentPlanet != null)
            {
                this.CurrentPlanet.TeamUnits[this.TeamNumber].RemoveShip(this);
            }
            this.planetNumber = value;
            // TryGetAIPlanet can return null, for example for -1. The unit then belongs to no
            // rollup until a later change, which is why the add below is guarded.
            this.CurrentPlanet = AILoop.Instance.TryGetAIPlanet(this.planetNumber);
            // The timestamp is recorded even when the new planet is null, so it marks the last
            // planet change of any kind.
            this.LastCurrentPlanetSetGameSecond = AILoop.Instance.GameSecond;
            if (this.CurrentPlanet != null)
            {
                this.CurrentPlanet.TeamUnits[this.TeamNumber].AddShip(this);
            }
        }
    }
    /// <summary>
    /// Written only by the PlanetNumber setter. RecalculateIsProtectedBy returns early while it is
    /// null.
    /// </summary>
    public AIPlanet CurrentPlanet;
    public int LastCurrentPlanetSetGameSecond;

    public bool BeingCoordinatedByGuardedObject;
    public int NumberOfCoordinatedShips;
    public int NumberOfTransportedShips;

    public AIBehaviorType AIBehaviorType;
    public bool IsDestinationAIBlocking;

    /// <summary>
    /// Each *Number field below comes straight from the sync. Its matching reference is resolved
    /// from that number: ObjectToKill and FirstTargetInKillQueue in ReadStateAtAI, GuardingUnit and
    /// ExoShieldUnit in CheckLinkedUnits. The reference is null when the number is -1 or not known
    /// to AILoop.
    /// </summary>
    public int ObjectToKillNumber = -1;
    public AIUnit ObjectToKill;
    public int FirstTargetInKillQueueNumber = -1;
    public AIUnit FirstTargetInKillQueue;
    public int GuardingUnitNumber = -1;
    public AIUnit GuardingUnit;
    public int ExoShieldUnitNumber = -1;
    public AIUnit ExoShieldUnit;

    /// <summary>
    /// The reverse list of units whose GuardingUnit is this unit, kept by those units'
    /// CheckLinkedUnits. It is created lazily, so it stays null until something guards this unit.
    /// </summary>
    public List<AIUnit> ObjectsGuardingThis;

    /// <summary>
    /// Raw health from the last sync. GetHealth(true) adds the exo-shield on top of it.
    /// </summary>
    private int health = -1;
    /// <summary>
    /// Replaced by the value from the first sync.
    /// </summary>
    public int LastAngeredGameSecond = -40;
    public int EngineDamage = -1;

    public bool IsForceFieldOn;
    public int CurrentForceFieldRadius;

    public int EffectiveMoveSpeed;
    public int EffectiveArmorBoostedCount;
    /// <summary>
    /// A fractional boost: strength and attack are scaled by (amount + 1). For example, 0.5 scales
    /// 10 to 15.
    /// </summary>
    public FInt EffectiveMunitionsBoostedAmount = Mat.Zero;
    /// <summary>
    /// Starts at -1. GetCurrentStrength adds it only when it is positive, so both the default and 0
    /// add nothing.
    /// </summary>
    public FInt ContainedUnitsStrength = (FInt)(-1);

    public CloakingLevel CloakingLevel;
    public ActionStatus ActionStatus;

    public int NextWormholePathPlanetNumber = -1;
    public AIPlanet NextWormholePathPlanet;
    public int UltimateWormholePathDestinationPlanetNumber = -1;
    public AIPlanet UltimateWormholePathDestinationPlanet;
    public int DoneWaitingOnPlanetNumber = -1;
    public int GameSecondWaitOrderWasGiven = -1;

    public bool IsSettledAtLocation;

    public AIUnit TargetOfGalaxyWideChase;

    public bool IsAttackingCommandStation;

    public bool IsRadarJammed;
    public bool HasUnitsInTractorBeam;
    public bool IsFreeRoaming;
    public bool IsAttackMoving;

    public bool WasAIShipLastMarkedAsAttackOrThreatSim;

    public bool IsSelfBuilding;
    public bool IsBuyQueueEnabled;

    /// <summary>
    /// LastAISyncCycle and LastAICommandExecutedBeforeSync are written by each sync.
    /// GetMayAcceptMoreCommands compares the second one with LastAICommand.
    /// </summary>
    public int LastAISyncCycle;
    public int LastAICommandExecutedBeforeSync;

    public AISubroutineType SubroutineType;
    /// <summary>
    /// Can be null. AppendMission adds to it with no null check, so a list must be assigned before
    /// that call. ParseDataIntoAILoop clears it when the subroutine type changes.
    /// </summary>
    public List<AISubroutineMissionDescription> SubroutineMissions;
    public ForegroundObjectType[] ModuleTypes;

    public ForegroundUnitType UnitData;
    
    public ZenmevelPoint WaitPoint = ZenmevelPoint.Create(0, 0);

    public int WorkingRangeTier;
    /// <summary>
    /// The number of the last command AppendMission sent for this unit.
    /// </summary>
    public int LastAICommand;
    public bool WorkingIsInAttackRange;
    public bool WorkingHasAttackPenaltyAgainstThis;
    public bool WorkingIsReallyAnnoyingGravTurretIWantToGoKillRightNow;
    public double WorkingDamagePercent;
    public int WorkingAttackPowerAgainstThis;
    public bool WorkingIsNormalThreatThatCanBeReassigned;

    /// <summary>
    /// This group is recalculated by RecalculateIsProtectedBy, which first resets every field here
    /// to false, null or zero.
    /// </summary>
    public bool IsProtectedByCounterMissiles;
    public bool IsProtectedByCounterSnipers;
    public bool IsProtectedByCounterDarkMatter;
    public bool IsProtectedByLaserReducers;
    public bool IsProtectedByCounterAll;
    public AIUnit ProtectingForceField;
    public AIUnit ProtectingHumanOnlyAttackReducingForceField;
    public FInt NearbyMilitaryUnitStrength_UseOnlyInShipTacticsAndOnlyForIrreplaceables = Mat.Zero;

    public int AttackedByCount;

    public int CurrentCommandCount;

    /// <summary>
    /// Only the number is stored. Type, UnitData, team and planet stay unset until the first
    /// ReadStateAtAI, so the other methods must not run on a record that has not been read yet.
    /// </summary>
    public AIUnit(int FGObjectNumber)
    {
        this.FGObjectNumber = FGObjectNumber;
    }

    /// <summary>
    /// With modifiers on, the exo-shield's health is added, and it is itself computed with
    /// modifiers, so chained shields add up recursively. For example, health 1000 under a shield at
    /// 400 gives 1400. Without modifiers only the raw synced value is returned.
    /// </summary>
    public int GetHealth(bool AllowForModifiers)
    {
        if (AllowForModifiers && this.ExoShieldUnit != null)
        {
            return this.ExoShieldUnit.GetHealth(true) + this.health;
        }
        return this.health;
    }

    /// <summary>
    /// A unit that is still building itself counts as zero strength. Otherwise the result is base
    /// strength, times (1 + munitions boost) when requested, plus any positive contained-unit
    /// strength. For example, strength 10, boost 0.5 and contained 4 give 10 × 1.5 + 4 = 19. The
    /// boost is applied before contained strength is added, so contained strength is not boosted.
    /// </summary>
    public FInt GetCurrentStrength(bool IncludeMunitionsBoostingAndSimilar)
    {
        if (this.IsSelfBuilding)
        {
            return Mat.Zero;
        }
        FInt toReturn = this.UnitData.Strength;
        // Testing the raw value skips the fixed-point multiply when there is no boost; multiplying
        // by one would give the same result.
        if (IncludeMunitionsBoostingAndSimilar && this.EffectiveMunitionsBoostedAmount.RawValue != 0)
        {
            toReturn *= this.EffectiveMunitionsBoostedAmount + Mat.One;
        }
        if (this.ContainedUnitsStrength > 0)
        {
            toReturn += this.ContainedUnitsStrength;
        }
        return toReturn;
    }

    /// <summary>
    /// The mission is added to the local list and also sent to the simulation as a command. Storing
    /// the command number in LastAICommand makes GetMayAcceptMoreCommands return false until a sync
    /// reports that command has run.
    /// </summary>
    public void AppendMission(AISubroutineMissionDescription Mission)
    {
        this.SubroutineMissions.Add(Mission);
        GameCommand command = GameCommand.Create(GameCommandType.AppendAISubroutineMission, true);
        // The command carries the unit number and the mission serialized to a string.
        command.Fill(this.FGObjectNumber, Mission.SerializeToString());
        this.LastAICommand = command.AICommand;
        if (this.FGObjectNumber == AILoop.Debug_LogAILogicConcerningUnitID) AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("Sending AppendMission Command for unit, CommandNumber=").Add(this.LastAICommand).Add(Environment.NewLine);
        AILoop.Instance.RequestCommand(command);
    }

    /// <summary>
    /// This unit is the target, and AttackingUnit fires. A negative RangeBetweenShips means the
    /// distance is computed here. The checks run in this order: radar dampening can block, snipers
    /// pass, jamming doubles the distance, then weapon range is compared, and finally the melee or
    /// explosive contact range.
    /// </summary>
    public bool GetIsInAttackRangeAgainstThis(AIUnit AttackingUnit, int RangeBetweenShips)
    {
        if ((this.UnitData.Immutable.RadarDampeningRange <= 0 || AttackingUnit.UnitData.Immutable.ImmuneToRadarDampening)
            && AttackingUnit.UnitData.Immutable.ShotIsSniper)
        {
            //special case: don't calculate rangeBetweenShips (can be expensive) if we have sniper weapons and aren't getting dampened
            return true;
        }
        // Both branches run the same checks. They differ only in whether the distance came from
        // the caller or is computed from the two centers.
        if (RangeBetweenShips >= 0)
        {
            if (!AttackingUnit.UnitData.Immutable.ImmuneToRadarDampening && this.UnitData.Immutable.RadarDampeningRange > 0 && RangeBetweenShips > this.UnitData.Immutable.RadarDampeningRange)
            {//if the shooter doesn't get radar, and the target has radar range greater than 0... and our range to the target is bigger than the defenses say they can go... then skip out; they may not buy weapons range upgrades, but that's their problem
                return false;
            }
            if (AttackingUnit.UnitData.Immutable.ShotIsSniper)
            {
                return true;//they're sniping with sniper missiles... beams... lasers... j-beams... etc
            }
            if (AttackingUnit.IsRadarJammed && !AttackingUnit.UnitData.Immutable.ShotIsMelee && !AttackingUnit.UnitData.Immutable.ExplosionsEqualsDeath)
            {//a radar jammed shooter with ranged weapons treats the target as twice as far away
                // For example, a jammed ranged shooter 3000 away with range 5000 treats the
                // distance as 6000 and misses.
                RangeBetweenShips += RangeBetweenShips;
            }
            // The comparison is strict, so a target exactly at AttackRange is not in range here.
            if (AttackingUnit.UnitData.Immutable.AttackRange > RangeBetweenShips)
            {//if we have target-specific attack weapons in range
                return true;
            }
        }
        else
        {
            // The computed distance replaces the negative input, so the melee check after this
            // branch uses it too.
            RangeBetweenShips = Mat.ApproxDistanceBetweenPointsFast(this.LocationCenter, AttackingUnit.LocationCenter, AttackingUnit.UnitData.Immutable.AttackRange);
            if (!AttackingUnit.UnitData.Immutable.ImmuneToRadarDampening && this.UnitData.Immutable.RadarDampeningRange > 0 && RangeBetweenShips > this.UnitData.Immutable.RadarDampeningRange)
            {//if the shooter doesn't get radar, and the target has radar range greater than 0... and our range to the target is bigger than the defenses say they can go... then skip out; they may not buy weapons range upgrades, but that's their problem
                return false;
            }
            if (AttackingUnit.UnitData.Immutable.ShotIsSniper)
            {
                return true;//they're sniping with sniper missiles... beams... lasers... j-beams... etc
            }
            if (AttackingUnit.IsRadarJammed && !AttackingUnit.UnitData.Immutable.ShotIsMelee && !AttackingUnit.UnitData.Immutable.ExplosionsEqualsDeath)
            {//a radar jammed shooter with ranged weapons treats the target as twice as far away
                RangeBetweenShips += RangeBetweenShips;
            }
            if (AttackingUnit.UnitData.Immutable.AttackRange > RangeBetweenShips)
            {//if we have target-specific attack weapons in range
                return true;
            }
        }
        // Reached only when ranged range failed. Melee and exploding shooters skip the jamming
        // doubling, so the undoubled distance is used. For example, radii 100 and 150 reach a
        // target 240 away, because 250 ≥ 240.
        if (AttackingUnit.UnitData.Immutable.ShotIsMelee || AttackingUnit.UnitData.Immutable.ExplosionsEqualsDeath)
        {//if we have melee weapons, (or something that explodes, which is as close as we get in other cases) see if we are close enough
                if (AttackingUnit.UnitData.Immutable.LoneUnitRadius + this.UnitData.Immutable.LoneUnitRadius >= RangeBetweenShips)
                {//if we have target-specific melee weapons, and we're in melee range
                    return true;
                }
        }
        return false;
    }

    /// <summary>
    /// Recomputes the protection fields from the allied lists of this unit's team rollup on its
    /// current planet. Linked units are refreshed first so ExoShieldUnit is current, and every
    /// field is reset before the early returns, so those returns leave a cleared state.
    /// </summary>
    public void RecalculateIsProtectedBy(bool CalculateNearbyUnitStrength)
    {
        this.CheckLinkedUnits();
        this.IsProtectedByCounterMissiles = false;
        this.IsProtectedByCounterSnipers = false;
        this.IsProtectedByCounterDarkMatter = false;
        this.IsProtectedByLaserReducers = false;
        this.IsProtectedByCounterAll = false;
        this.ProtectingForceField = null;
        this.ProtectingHumanOnlyAttackReducingForceField = null;
        this.NearbyMilitaryUnitStrength_UseOnlyInShipTacticsAndOnlyForIrreplaceables = Mat.Zero;
        this.AttackedByCount = 0;
        this.IsRadarJammed = false;
        // With no planet or no rollup, every protection stays off and the unit does not count as
        // radar jammed.
        if (CurrentPlanet == null)
        {
            return;
        }
        AIUnitRollup rollup = CurrentPlanet.TeamUnits[this.TeamNumber];
        if (rollup == null)
        {
            return;
        }
        // Set before the enemy-count check, so it is kept even when the method returns there.
        this.IsRadarJammed = rollup.EnemyRadarJammers.Count > 0;
        // With no enemy units on the planet, the counter and force-field scans and the
        // nearby-strength sum are skipped, so those fields keep their reset values.
        if (rollup.EnemyUnits.Count == 0)
        {
            return;
        }

        AIUnit otherUnit;
        // The five counter lists are scanned the same way. Self-building units and units with the
        // buy queue disabled are skipped. The first unit whose CounterShooterRadius reaches this
        // unit sets the flag and ends that scan. The boundary counts: a distance equal to the
        // radius is protected.
        List<AIUnit> sourceList = rollup.AlliedCounterMissiles;
        for (int i = 0; i < sourceList.Count; i++)
        {
            otherUnit = sourceList[i];
            if (otherUnit.IsSelfBuilding || !otherUnit.IsBuyQueueEnabled)
            {
                continue;
            }
            if (Mat.ApproxDistanceBetweenPointsFast(otherUnit.LocationCenter, this.LocationCenter, otherUnit.UnitData.Immutable.CounterShooterRadius) <= otherUnit.UnitData.Immutable.CounterShooterRadius) 
            {
                this.IsProtectedByCounterMissiles = true;
                break;
            }
        }
        sourceList = rollup.AlliedCounterSnipers;
        for (int i = 0; i < sourceList.Count; i++)
        {
            otherUnit = sourceList[i];
            if (otherUnit.IsSelfBuilding || !otherUnit.IsBuyQueueEnabled)
            {
                continue;
            }
            if (Mat.ApproxDistanceBetweenPointsFast(otherUnit.LocationCenter, this.LocationCenter, otherUnit.UnitData.Immutable.CounterShooterRadius) <= otherUnit.UnitData.Immutable.CounterShooterRadius)
            {
                this.IsProtectedByCounterSnipers = true;
                break;
            }
        }
        sourceList = rollup.AlliedCounterNegativeEnergy;
        for (int i = 0; i < sourceList.Count; i++)
        {
            otherUnit = sourceList[i];
            if (otherUnit.IsSelfBuilding || !otherUnit.IsBuyQueueEnabled)
            {
                continue;
            }
            if (Mat.ApproxDistanceBetweenPointsFast(otherUnit.LocationCenter, this.LocationCenter, otherUnit.UnitData.Immutable.CounterShooterRadius) <= otherUnit.UnitData.Immutable.CounterShooterRadius)
            {
                this.IsProtectedByCounterDarkMatter = true;
                break;
            }
        }
        sourceList = rollup.AlliedLaserReducers;
        for (int i = 0; i < sourceList.Count; i++)
        {
            otherUnit = sourceList[i];
            if (otherUnit.IsSelfBuilding || !otherUnit.IsBuyQueueEnabled)
            {
                continue;
            }
            if (Mat.ApproxDistanceBetweenPointsFast(otherUnit.LocationCenter, this.LocationCenter, otherUnit.UnitData.Immutable.CounterShooterRadius) <= otherUnit.UnitData.Immutable.CounterShooterRadius)
            {
                this.IsProtectedByLaserReducers = true;
                break;
            }
        }
        sourceList = rollup.AlliedCounterAll;
        for (int i = 0; i < sourceList.Count; i++)
        {
            otherUnit = sourceList[i];
            if (otherUnit.IsSelfBuilding || !otherUnit.IsBuyQueueEnabled)
            {
                continue;
            }
            if (Mat.ApproxDistanceBetweenPointsFast(otherUnit.LocationCenter, this.LocationCenter, otherUnit.UnitData.Immutable.CounterShooterRadius) <= otherUnit.UnitData.Immutable.CounterShooterRadius)
            {
                this.IsProtectedByCounterAll = true;
                break;
            }
        }

        // A unit that creates a force field does not look for a covering field, so
        // ProtectingForceField stays null for it.
        if (!this.UnitData.Immutable.CreatesForceField)
        {
            sourceList = rollup.AlliedForceFields;

            // Only non-AI teams get this pass. It finds the first covering field that is on or
            // marked weak, and GetAttackPowerAgainstThis cuts the attacks of units inside it.
            if (!rollup.IsAITeam)
            {
                //human-only special case; first see if we're inside a weak force field and need to tone our attacks down
                for (int i = 0; i < sourceList.Count; i++)
                {
                    otherUnit = sourceList[i];
                    // Only fields that are both off and not weak are skipped, so a weak field
                    // still counts here while it is off.
                    if (!otherUnit.IsForceFieldOn && !otherUnit.UnitData.Immutable.IsWeakForceField)
                    {//Ignore forcefields that aren't on. so anything bombshielded will no longer be counted
                        continue;
                    }
                    if (otherUnit.IsSelfBuilding || !otherUnit.IsBuyQueueEnabled)
                    {
                        continue;
                    }
                    // The live CurrentForceFieldRadius from the sync is used, so a field that is
                    // shrinking or growing is measured at its current size.
                    if (Mat.ApproxDistanceBetweenPointsFast(otherUnit.LocationCenter, this.LocationCenter, otherUnit.CurrentForceFieldRadius) <= otherUnit.CurrentForceFieldRadius)
                    {
                        this.ProtectingHumanOnlyAttackReducingForceField = otherUnit;
                        break;
                    }
                }
            }
            // This pass counts only fields that are on. Its first match is what
            // GetAttackPowerAgainstThis passes on, ahead of the exo-shield.
            for (int i = 0; i < sourceList.Count; i++)
            {
                otherUnit = sourceList[i];
                if (!otherUnit.IsForceFieldOn)
                {//Ignore forcefields that aren't on. so anything bombshielded will no longer be counted
                    continue;
                }
                if (otherUnit.IsSelfBuilding || !otherUnit.IsBuyQueueEnabled)
                {
                    continue;
                }
                if (Mat.ApproxDistanceBetweenPointsFast(otherUnit.LocationCenter, this.LocationCenter, otherUnit.CurrentForceFieldRadius) <= otherUnit.CurrentForceFieldRadius)
                {
                    this.ProtectingForceField = otherUnit;
                    break;
                }
            }
        }

        // Sums the strength of allied military ships inside a square of 12000 on each side of this
        // unit's center, on each axis. A square is tested rather than a circle, so no square root
        // or multiply is needed. Fully cloaked and self-building ships are left out, and each ship
        // counts with munitions boosting.
        if (CalculateNearbyUnitStrength)
        {
            List<AIUnit> sourceListForIrreplaceables = rollup.AlliedMilitaryShips;
            AIUnit potentiallyNearbyUnit;
            int irreplaceableListCount = rollup.AlliedMilitaryShips.Count;
            int potentialUnitPlotX, potentialUnitPlotChecker, sourcePlotX, sourcePlotChecker;
            // sourcePlotChecker holds this unit's Y coordinate, the counterpart of sourcePlotX.
            sourcePlotX = this.LocationCenter.X; sourcePlotChecker = this.LocationCenter.Y;
            for (int j = 0; j < irreplaceableListCount; j++)
            {
                potentiallyNearbyUnit = sourceListForIrreplaceables[j];
                potentialUnitPlotX = potentiallyNearbyUnit.LocationCenter.X - sourcePlotX;
                if (potentialUnitPlotX < 0)
                {//PERF: absolutes are faster than squares
                    potentialUnitPlotX = -potentialUnitPlotX;
                }
                // The test is strict, so an offset of exactly 12000 passes and 12001 is skipped.
                // For example, dx = -13000 becomes 13000 and is skipped.
                if (potentialUnitPlotX > 12000)
                {
                    continue;//check the plot X against the plot checker range
                }
                potentialUnitPlotChecker = potentiallyNearbyUnit.LocationCenter.Y - sourcePlotChecker;
                if (potentialUnitPlotChecker < 0)
                {//PERF: absolutes are faster than squares
                    potentialUnitPlotChecker = -potentialUnitPlotChecker;
                }
                if (potentialUnitPlotChecker > 12000)
                {
                    continue;//check the plot Y against the plot checker range
                    //at this point, both X and Y are known to pass the range check
                }
                if (potentiallyNearbyUnit.CloakingLevel == CloakingLevel.Full)
                {
                    continue;
                }
                if (potentiallyNearbyUnit.IsSelfBuilding)
                {
                    continue;
                }
                this.NearbyMilitaryUnitStrength_UseOnlyInShipTacticsAndOnlyForIrreplaceables += potentiallyNearbyUnit.GetCurrentStrength(true);
            }
        }
    }

    /// <summary>
    /// Starts from the unit type's base attack power for this attacker, using this unit's armor
    /// boost, raw health and covering shield (the force field if there is one, else the
    /// exo-shield). Multipliers then apply in order: armor, missing health, the attacker's
    /// munitions boost, and the type bonuses. Last come two divisions by four: one for laser
    /// reducers, and one when the attacker itself sits in a human-only weakening field.
    /// </summary>
    public int GetAttackPowerAgainstThis(AIUnit AttackingObject, bool IncludeTypeBonuses)
    {
        int toReturn = this.UnitData.GetAttackPowerAgainstThis(AttackingObject, this.EffectiveArmorBoostedCount, 0, this.GetHealth(false), this.ProtectingForceField ?? this.ExoShieldUnit);

        if (AttackingObject.UnitData.Immutable.AttackMultipliedByTargetArmor)
        {
            // Armor scaling uses this unit's armor figure, times the boost count when that is
            // positive, clamped to the attacker's min and max multipliers. For example, figure 20
            // with boost 2 gives 40; if the max is 30, the result is ×30. A boost count of 1 gives
            // the same result as no boost.
            int mul;
            if (this.EffectiveArmorBoostedCount > 0)
            {
                mul = this.UnitData.SquareRootOf100TimesArmorRating * this.EffectiveArmorBoostedCount;
            }
            else
            {
                mul = this.UnitData.SquareRootOf100TimesArmorRating;
            }
            if (mul < AttackingObject.UnitData.Immutable.MinimumAttackMultiplier)
            {
                mul = AttackingObject.UnitData.Immutable.MinimumAttackMultiplier;
            }
            if (mul > AttackingObject.UnitData.Immutable.MaximumAttackMultiplier)
            {
                mul = AttackingObject.UnitData.Immutable.MaximumAttackMultiplier;
            }
            toReturn *= mul;
        }

        if (AttackingObject.UnitData.Immutable.AttackIncreasesAsTargetHealthPercentGoesDown)
        {
            // The percentage of health missing. The product is done in long so large health values
            // can't overflow int. For example, health 250 of max 1000 gives 100 − 25000 / 1000 =
            // 75. The whole number is clamped and then multiplies the power, so 75 means ×75, not
            // ×0.75.
            int healthPercent = 100 - (int)((this.GetHealth(false) * 100L) / this.UnitData.MaxHealth);
            if (healthPercent < AttackingObject.UnitData.Immutable.MinimumAttackMultiplier)
            {
                healthPercent = AttackingObject.UnitData.Immutable.MinimumAttackMultiplier;
            }
            if (healthPercent > AttackingObject.UnitData.Immutable.MaximumAttackMultiplier)
            {
                healthPercent = AttackingObject.UnitData.Immutable.MaximumAttackMultiplier;
            }
            toReturn *= healthPercent;
        }
        if (AttackingObject.EffectiveMunitionsBoostedAmount.RawValue != 0)
        {
            // The fixed-point product goes back to int through ToInt, so any fractional part is
            // lost by the conversion.
            FInt toCalculate = (FInt)toReturn * (AttackingObject.EffectiveMunitionsBoostedAmount + Mat.One);
            toReturn = toCalculate.ToInt();
        }

        // Home command stations get ×15, other command stations ×5, and otherwise certain building
        // types get ×5 or ×3. The Resource switch after that chain runs on its own, so its ×2
        // stacks with whatever was applied above.
        if (IncludeTypeBonuses)
        {
            if (this.UnitData.Immutable.IsAIHomeCommandStation)
            {
                toReturn *= 15;
            }
            else if (this.UnitData.Immutable.ShipType == ShipType.Command_Station)
            {
                toReturn *= 5;
            }
            else
            {
                switch (this.Type)
                {
                    case ForegroundObjectType.AdvancedFactory:
                    case ForegroundObjectType.AdvancedStarshipConstructor:
                        toReturn *= 5;
                        break;
                    case ForegroundObjectType.SpaceDock:
                    case ForegroundObjectType.StarshipConstructor:
                    case ForegroundObjectType.MissileSilo:
                        toReturn *= 3;
                        break;
                }
            }
            switch (this.UnitData.Immutable.ShipType)
            {//specific cases to "do work"
                case ShipType.Resource:
                toReturn *= 2; break;
            }
        }
        // Integer division truncates, so 10 becomes 2. When both divisions apply the power is cut
        // sixteenfold.
        if (this.IsProtectedByLaserReducers && AttackingObject.UnitData.Immutable.ShotIsLazer)
        {
            toReturn /= 4;
        }


        // This reads the attacker's field, not the target's. The attacker's own
        // RecalculateIsProtectedBy sets it, and only on non-AI teams.
        if (AttackingObject.ProtectingHumanOnlyAttackReducingForceField != null)
        {
            toReturn /= 4;
        }
        return toReturn;
    }

    /// <summary>
    /// Reports a penalty when the type bonus against this unit is below one, or when base attack
    /// power is zero or less. The base uses the same arguments as the first step of
    /// GetAttackPowerAgainstThis but none of its later multipliers, so boosts can't remove a
    /// penalty found here.
    /// </summary>
    public bool GetHasAttackPenaltyAgainstThis(AIUnit AttackingObject)
    {
        FInt attackBonus = this.UnitData.GetAttackBonusAgainstThis(AttackingObject.UnitData);
        if (attackBonus < Mat.One)
        {
            return true;
        }
        int attackPower = this.UnitData.GetAttackPowerAgainstThis(AttackingObject, this.EffectiveArmorBoostedCount, 0, this.GetHealth(false), this.ProtectingForceField ?? this.ExoShieldUnit);
        if (attackPower <= 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// A value snapshot passed from the simulation side to the AI side. Links to other objects and
    /// planets travel as numbers, with -1 for none, and ReadStateAtAI resolves them again.
    /// </summary>
    public struct AIUnitUpdate
    {
        public int PlayerNumber;
        public int FgObjectNumber;
        public int ExistedSinceGameSecond;
        public ForegroundObjectType Type;
        public ZenmevelPoint LocationCenter;
        public ZenmevelPoint DestinationPoint;
        public int PlanetNumber;
        public CloakingLevel CloakingLevel;
        public ActionStatus ActionStatus;
        public int ObjectToKillNumber;
        public int FirstTargetInKillQueueNumber;
        public int Health;
        public int CurrentForceFieldRadius;
        public int GuardingObjectNumber;
        public int ExoShieldObjectNumber;
        public bool BeingCoordinatedByGuardedObject;
        public int NumberOfCoordinatedShips;
        public int NumberOfTransportedShips;
        public int CurrentCommandCount;
        public AIBehaviorType AIBehaviorType;
        public bool IsDestinationAIBlocking;
        public int EngineDamage;
        public int EffectiveMoveSpeed;
        public int EffectiveArmorBoostedCount;
        public FInt EffectiveMunitionsBoostedAmount;
        public FInt ContainedUnitsStrength;
        public bool IsForceFieldOn;
        public bool IsSettledAtLocation;
        public bool HasUnitsInTractorBeam;
        public bool IsFreeRoaming;
        public bool IsAttackMoving;
        public int LastAngeredGameSecond;
        public int NextWormholePathPlanetNumber;
        public int UltimateWormholePathDestinationPlanetNumber;
        public ZenmevelPoint WaitPoint;
        public bool IsSelfBuilding;
        public bool WasAIShipLastMarkedAsAttackOrThreatSim;
        public bool IsBuyQueueEnabled;
        public int TargetOfGalaxyWideChaseNumber;
        public int LastAISyncCycle;
        public int LastAICommandExecutedBeforeSync;
        public AISubroutineType SubroutineType;
        /// <summary>
        /// Null unless the object has a subroutine type and modules. Empty slots are sent as None
        /// so the positions still match the modules. ReadStateAtAI keeps the unit's previous array
        /// when this is null or empty.
        /// </summary>
        public ForegroundObjectType[] ModuleTypes;

        /// <summary>
        /// Applies one queued snapshot. Updates for removed units and missing players are dropped,
        /// and an existing record owned by another player is left alone. Otherwise the record is
        /// found or created, the fields are copied, and new records are registered. ReadStateAtAI
        /// must run before registration, because Type and UnitData only exist after it.
        /// </summary>
        public void ParseDataIntoAILoop()
        {
            bool doDebug = AILoop.Debug_LogAILogicConcerningUnitID == this.FgObjectNumber;
            if (doDebug) AILoop.debugBuffer_LogAILogicConcerningUnitID.Add(Environment.NewLine).Add("***AIUnitUpdate.ParseDataIntoAILoop called with FGObjectNumber ").Add(this.FgObjectNumber).Add(Environment.NewLine);
            // Without this check, a late update for a destroyed object would create a new record
            // for it.
            if (AILoop.Instance.globalUnitsRemoved.ContainsKey(this.FgObjectNumber))
            {
                //happens when you have a projectile flying towards a target you destroyed, or an explosion near a ship that you destroyed, etc, a few frames later
                if (doDebug) AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("Skipping update because the number was in globalUnitsRemoved.").Add(Environment.NewLine);
                return;
            }
            // SendStateToAI never queues a negative player number, so updates built there index
            // this array safely.
            AIPlayer player = AILoop.Instance.players[this.PlayerNumber];
            if (player == null)
            {
                if (doDebug) AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("Skipping update because the player was null.").Add(Environment.NewLine);
                return;
            }

            AIUnit unit = AILoop.Instance.TryGetAIUnit(this.FgObjectNumber, true); //we accept a null out parameter
            bool isNewUnit = false;
            if (unit == null)
            {
                if (doDebug) AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("Using update to create unit record for the first time.").Add(Environment.NewLine);
                // A new record goes into both the keyed map and the list, so lookups by number and
                // loops over all units both see it.
                unit = new AIUnit(this.FgObjectNumber);
                unit.ExistedSinceGameSecond = this.ExistedSinceGameSecond;
                AILoop.Instance.globalUnitsInternal[this.FgObjectNumber] = unit;
                AILoop.Instance.globalUnitsList.Add(unit);
                isNewUnit = true;
            }
            else
            {
                // Ownership comes from the existing record's UnitData. A mismatched update is
                // dropped, so this path never moves a record to another player.
                if (unit.UnitData.PlayerNumber != player.PlayerNumber)
                {
                    if (doDebug) AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("Found existing record, skipping update because the player number is wrong (update says ").Add(player.PlayerNumber).Add(" but our record says ").Add(unit.UnitData.PlayerNumber).Add(").").Add(Environment.NewLine);
                    return;//something weird happening, skip it so we don't break; this has been noticed on Friendly Fire matches where there is something invalid about a unit
                }
                if (doDebug) AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("Found existing record, performing update.").Add(Environment.NewLine);
            }
            // The subroutine type is captured before and after the read, so a change caused by
            // this update can be detected below.
            AISubroutineType subroutineTypeBefore = unit.SubroutineType;
            unit.ReadStateAtAI(this);//even for new units, we need this, mainly to ensure our "references" (really reindexes) are set up properly
            AISubroutineType subroutineTypeAfter = unit.SubroutineType;
            if (isNewUnit)
            {
                player.AddUnit(unit);
                // Missions waiting under this unit's number are moved onto the new unit, and the
                // entry is removed. The table is set to null once it is empty.
                if (SpecialAISubroutineLogic.InitialMissionTable != null && SpecialAISubroutineLogic.InitialMissionTable.ContainsKey(unit.FGObjectNumber))
                {
                    unit.SubroutineMissions = SpecialAISubroutineLogic.InitialMissionTable[unit.FGObjectNumber];
                    SpecialAISubroutineLogic.InitialMissionTable.Remove(unit.FGObjectNumber);
                    if (SpecialAISubroutineLogic.InitialMissionTable.Count <= 0)
                    {//cleanup of that thread-static to avoid collisions
                        SpecialAISubroutineLogic.InitialMissionTable = null;
                    }
                }

                // The per-type count is increased once, only when the record is first created. A
                // repeat update for the same unit does not count it again.
                if (unit.UnitData.Immutable.ShouldBeTrackedInGalaxyWideCountsByType)
                {//add if needed
                    if (!AILoop.Instance.unitTypeCountsForSpecialTypesOnly.GetHasKey(unit.Type))
                    {
                        AILoop.Instance.unitTypeCountsForSpecialTypesOnly.AddPair(unit.Type, 1);
                    }
                    else
                    {
                        AILoop.Instance.unitTypeCountsForSpecialTypesOnly.SetItemForKey(unit.Type, AILoop.Instance.unitTypeCountsForSpecialTypesOnly.GetItemForKey(unit.Type) + 1);
                    }
                }
            }

            // Only existing units are cleared, so missions just taken from the table by a new unit
            // are kept.
            if (!isNewUnit && unit.SubroutineMissions != null && subroutineTypeBefore != subroutineTypeAfter)
            {//reset the subroutine missions if the unit has morphed (which may have reset the subroutine, which definitely can't sustain its previous missions)
                unit.SubroutineMissions.Clear();
            }
            
        }

    }

    /// <summary>
    /// Keeps GuardingUnit and ExoShieldUnit in line with their numbers. A reference whose number no
    /// longer matches is dropped first, along with this unit's entry in the guard's reverse list.
    /// Then a missing reference is looked up. Numbers of 0 or below count as no link. Anything that
    /// reads these references should call this first.
    /// </summary>
    public void CheckLinkedUnits()
    {
        if (this.GuardingUnit != null && this.GuardingUnit.FGObjectNumber != this.GuardingUnitNumber)
        {
            if (this.GuardingUnit.ObjectsGuardingThis != null && this.GuardingUnit.ObjectsGuardingThis.Contains(this))
            {
                this.GuardingUnit.ObjectsGuardingThis.Remove(this);
            }
            this.GuardingUnit = null;
            // The coordination flag refers to the guard that was just dropped, so it is cleared
            // with it.
            this.BeingCoordinatedByGuardedObject = false;
        }
        if (this.GuardingUnitNumber > 0 && this.GuardingUnit == null)
        {
            this.GuardingUnit = AILoop.Instance.TryGetAIUnit(this.GuardingUnitNumber, false);
            if (this.GuardingUnit != null)
            {
                if (this.GuardingUnit.ObjectsGuardingThis == null)
                {
                    this.GuardingUnit.ObjectsGuardingThis = new List<AIUnit>();
                }
                // The Contains check keeps this unit from being listed twice when it is relinked
                // to the same guard.
                if (!this.GuardingUnit.ObjectsGuardingThis.Contains(this))
                {
                    this.GuardingUnit.ObjectsGuardingThis.Add(this);
                }
            }
            else
            {
                // With the guard not known yet, GuardingUnit stays null, so the lookup runs again
                // on the next call.
                this.BeingCoordinatedByGuardedObject = false;
            }
        }
        // The exo-shield keeps no reverse list, so dropping a stale one only clears the reference.
        if (this.ExoShieldUnit != null && this.ExoShieldUnit.FGObjectNumber != this.ExoShieldUnitNumber)
        {
            this.ExoShieldUnit = null;
        }
        if (this.ExoShieldUnitNumber > 0 && this.ExoShieldUnit == null)
        {
            this.ExoShieldUnit = AILoop.Instance.TryGetAIUnit(this.ExoShieldUnitNumber, false);
        }
    }

    /// <summary>
    /// Runs on the simulation side and builds a snapshot for the AI queue. The refresh flag is
    /// cleared before any early return, so skipped objects are not retried until flagged again.
    /// Unowned objects, non-host games, and objects that are dead or being removed send nothing.
    /// </summary>
    public static void SendStateToAI(ForegroundObject obj)
    {
        if (obj == null)
        {
            return;
        }

        obj.IsAIRefreshNeededNonSim = false;

        if (obj.UnitData.PlayerNumber < 0)
        {
            return;
        }
        if (!Game.Instance.IsGameHostNonSim)
        {
            return;
        }
        if (obj.Health <= 0 || obj.ToBeRemoved)
        {
            return;
        }

        AIUnit.AIUnitUpdate update = new AIUnit.AIUnitUpdate();
        update.PlayerNumber = obj.UnitData.PlayerNumber;
        update.FgObjectNumber = obj.FGObjectNumber;
        update.ExistedSinceGameSecond = obj.ExistedSinceGameSecond;
        update.Type = obj.UnitData.Immutable.Type;
        update.LocationCenter = obj.LocationCenter;
        update.DestinationPoint = obj.DestinationPoint;
        // A cold storage planet comes before the current planet, and -1 means neither is set.
        update.PlanetNumber = obj.ColdStoragePlanet != null ? obj.ColdStoragePlanet.PlanetNumber : (obj.CurrentPlanet == null ? -1 : obj.CurrentPlanet.PlanetNumber);
        update.CloakingLevel = obj.CloakingLevel;
        update.ActionStatus = obj.ActionStatus;
        // A target counts only when the player set it; otherwise the snapshot reports -1.
        update.ObjectToKillNumber = (obj.ObjectToKill == null || !obj.ObjectToKillSetByPlayer) ? -1 : obj.ObjectToKill.FGObjectNumber;
        update.FirstTargetInKillQueueNumber = update.ObjectToKillNumber;
        if (update.FirstTargetInKillQueueNumber == -1 && obj.CurrentCommands != null && obj.CurrentCommands.Count > 0)
        {//if we don't really know what a unit's "target" is because it isn't an attack order, but has attack orders inside its queue,
            //we take the first of those, since the Kill Queue is a good "current target" for human users (again, really easy to intuit and played high level games)
            for (int i = 0; i < obj.CurrentCommands.Count; i++)
            {
                UnitCommand uc = obj.CurrentCommands[i];
                if (uc.Type != UnitCommandType.Attack)
                {
                    continue;
                }
                if (uc.TargetObject == null)
                {
                    continue;
                }
                update.FirstTargetInKillQueueNumber = uc.TargetObject.FGObjectNumber;
                break;
            }
        }
        update.Health = obj.Health;
        update.CurrentForceFieldRadius = obj.CurrentForceFieldRadius;
        update.GuardingObjectNumber = obj.GuardingObject == null ? -1 : obj.GuardingObject.FGObjectNumber;
        // True only when the coordinating ship is the same object this one guards.
        update.BeingCoordinatedByGuardedObject = (obj.CoordinatingShip != null && obj.CoordinatingShip == obj.GuardingObject);
        update.NumberOfCoordinatedShips = obj.CoordinatedShips == null ? 0 : obj.CoordinatedShips.Count;
        update.NumberOfTransportedShips = obj.TransportObjects == null ? 0 : obj.TransportObjects.Count;
        update.CurrentCommandCount = obj.CurrentCommands == null ? 0 : obj.CurrentCommands.Count;
        update.AIBehaviorType = obj.AIBehaviorType;
        update.IsDestinationAIBlocking = obj.IsDestinationAIBlocking;
        update.EngineDamage = obj.EngineDamage;
        update.EffectiveMoveSpeed = obj.EffectiveMoveSpeed;
        update.EffectiveArmorBoostedCount = obj.EffectiveArmorBoostedCount;
        update.EffectiveMunitionsBoostedAmount = obj.EffectiveMunitionsBoostedAmount;
        update.ContainedUnitsStrength = obj.LastContainedUnitsStrength;
        update.IsForceFieldOn = obj.IsForceFieldOn;
        update.IsSettledAtLocation = obj.IsSettledAtLocation;
        update.HasUnitsInTractorBeam = obj.TractorBeamObjects != null && obj.TractorBeamObjects.Count > 0;
        update.LastAngeredGameSecond = obj.LastAngeredGameSecond;
        // Next is the first command's planet, but only if that command is a wormhole trip to a
        // different planet. Ultimate is the last wormhole command with a target, because the loop
        // never breaks. For example, with [Wormhole A, Move, Wormhole B] the snapshot gets Next =
        // A and Ultimate = B.
        update.NextWormholePathPlanetNumber = -1;
        update.UltimateWormholePathDestinationPlanetNumber = -1;
        if (obj.CurrentCommands != null && obj.CurrentCommands.Count != 0)
        {
            UnitCommand uc = obj.CurrentCommands[0];
            if (uc.Type == UnitCommandType.Wormhole && uc.TargetPlanet != null && uc.TargetPlanet != obj.CurrentPlanet)
            {
                update.NextWormholePathPlanetNumber = uc.TargetPlanet.PlanetNumber;
            }
            else
            {
                update.NextWormholePathPlanetNumber = -1;
            }
            for (int i = 0; i < obj.CurrentCommands.Count; i++)
            {
                uc = obj.CurrentCommands[i];
                if (uc.Type != UnitCommandType.Wormhole)
                {
                    continue;
                }
                if (uc.TargetPlanet == null)
                {
                    continue;
                }
                update.UltimateWormholePathDestinationPlanetNumber = uc.TargetPlanet.PlanetNumber;
            }
        }
        if (obj.IsWaitingAtFocalPoint)
        {
            update.WaitPoint = obj.FocalPoint;
        }
        else
        {
            update.WaitPoint = ZenmevelPoint.Create(0, 0);
        }

        update.IsFreeRoaming = obj.IsFreeRoaming;
        update.IsAttackMoving = obj.IsAttackMoving;
        update.IsSelfBuilding = obj.IsSelfBuilding;
        update.WasAIShipLastMarkedAsAttackOrThreatSim = obj.WasAIShipLastMarkedAsAttackOrThreatSim;
        update.IsBuyQueueEnabled = obj.IsBuyQueueEnabled;

        // An exo-shield is reported only while its field is on. Otherwise -1 is sent, and
        // CheckLinkedUnits on the AI side drops the old reference.
        update.ExoShieldObjectNumber = obj.CurrentExoShield != null && obj.CurrentExoShield.IsForceFieldOn ? obj.CurrentExoShield.FGObjectNumber : -1;
        update.TargetOfGalaxyWideChaseNumber = obj.TargetOfGalaxyWideChase == null ? -1 : obj.TargetOfGalaxyWideChase.FGObjectNumber;

        update.LastAISyncCycle = obj.LastAISyncCycleNonSim;
        // Read from the game-wide counter, so every snapshot built at the same moment carries the
        // same value.
        update.LastAICommandExecutedBeforeSync = Game.Instance.LastAICommandNonSim;
        update.SubroutineType = obj.SubroutineType;

        if (update.SubroutineType != AISubroutineType.None && obj.Modules != null && obj.Modules.Length > 0)
        {
            update.ModuleTypes = new ForegroundObjectType[obj.Modules.Length];
            for (int i = 0; i < obj.Modules.Length; i++)
            {
                ForegroundObject module = obj.Modules[i];
                if (module == null)
                {
                    update.ModuleTypes[i] = ForegroundObjectType.None;
                    continue;
                }
                update.ModuleTypes[i] = module.UnitData.Immutable.Type;
            }
        }
        else
        {
            update.ModuleTypes = null;
        }

        // The snapshot is only queued here. ParseDataIntoAILoop applies it later on the AI side.
        AILoop.Instance.QueueAIUnitUpdate(update);
    }

    /// <summary>
    /// Copies one snapshot into this record and logs each changed field for the unit chosen for
    /// debugging. Player, team, Type and UnitData are reread only when the player changed or Type
    /// or UnitData is unset; otherwise the update's Type is not applied. Link references are
    /// resolved after all numbers are copied.
    /// </summary>
    public void ReadStateAtAI(AIUnit.AIUnitUpdate unitUpdate)
    {
        bool doDebug = AILoop.Debug_LogAILogicConcerningUnitID == this.FGObjectNumber;

        int playerNumber = unitUpdate.PlayerNumber;
        if (playerNumber < 0)
        {
            playerNumber = 8;//use the independent player number
        }
        if (this.PlayerNumber != playerNumber || this.Type == ForegroundObjectType.None || this.UnitData == null)
        {
            if (doDebug && this.PlayerNumber != playerNumber) AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("PlayerNumber: ").Add(this.PlayerNumber).Add(" => ").Add(playerNumber).Add(Environment.NewLine);
            this.PlayerNumber = playerNumber;
            int teamNumber = AIPlayer.PlayerToTeam(this.PlayerNumber);
            if (doDebug && this.TeamNumber != teamNumber) AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("TeamNumber: ").Add(this.TeamNumber).Add(" => ").Add(teamNumber).Add(Environment.NewLine);
            this.TeamNumber = teamNumber;
            if (doDebug && this.Type != unitUpdate.Type) AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("Type: ").Add(this.Type.ToString()).Add(" => ").Add(unitUpdate.Type.ToString()).Add(Environment.NewLine);
            this.Type = unitUpdate.Type;
            // UnitData comes from the owning player's table, indexed by type. If that player is
            // missing, UnitData keeps its old value, which may be null and is logged at the end.
            if (this.PlayerNumber >= 0 && AILoop.Instance.players[this.PlayerNumber] != null)
            {
                this.UnitData = AILoop.Instance.players[this.PlayerNumber].UnitTypes[((int)this.Type)];
            }
        }
        
        if (doDebug && this.LocationCenter != unitUpdate.LocationCenter) AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("LocationCenter: ").Add(this.LocationCenter.ToString()).Add(" => ").Add(unitUpdate.LocationCenter.ToString()).Add(Environment.NewLine);
        this.LocationCenter = unitUpdate.LocationCenter;
        if (doDebug && this.DestinationPoint != unitUpdate.DestinationPoint) AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("DestinationPoint: ").Add(this.DestinationPoint.ToString()).Add(" => ").Add(unitUpdate.DestinationPoint.ToString()).Add(Environment.NewLine);
        this.DestinationPoint = unitUpdate.DestinationPoint;
        if (doDebug && this.CloakingLevel != unitUpdate.CloakingLevel) AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("CloakingLevel: ").Add(this.CloakingLevel.ToString()).Add(" => ").Add(unitUpdate.CloakingLevel.ToString()).Add(Environment.NewLine);
        this.CloakingLevel = unitUpdate.CloakingLevel;
        if (doDebug && this.ActionStatus != unitUpdate.ActionStatus) AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("ActionStatus: ").Add(this.ActionStatus.ToString()).Add(" => ").Add(unitUpdate.ActionStatus.ToString()).Add(Environment.NewLine);
        this.ActionStatus = unitUpdate.ActionStatus;
        if (doDebug && this.ObjectToKillNumber != unitUpdate.ObjectToKillNumber) AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("ObjectToKillNumber: ").Add(this.ObjectToKillNumber).Add(" => ").Add(unitUpdate.ObjectToKillNumber).Add(Environment.NewLine);
        this.ObjectToKillNumber = unitUpdate.ObjectToKillNumber;
        if (doDebug && this.FirstTargetInKillQueueNumber != unitUpdate.FirstTargetInKillQueueNumber) AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("FirstTargetInKillQueueNumber: ").Add(this.FirstTargetInKillQueueNumber).Add(" => ").Add(unitUpdate.FirstTargetInKillQueueNumber).Add(Environment.NewLine);
        this.FirstTargetInKillQueueNumber = unitUpdate.FirstTargetInKillQueueNumber;
        if (doDebug && this.health != unitUpdate.Health) AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("Health: ").Add(this.health).Add(" => ").Add(unitUpdate.Health).Add(Environment.NewLine);
        this.health = unitUpdate.Health;
        if (doDebug && this.CurrentForceFieldRadius != unitUpdate.CurrentForceFieldRadius) AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("CurrentForceFieldRadius: ").Add(this.CurrentForceFieldRadius).Add(" => ").Add(unitUpdate.CurrentForceFieldRadius).Add(Environment.NewLine);
        this.CurrentForceFieldRadius = unitUpdate.CurrentForceFieldRadius;
        if (doDebug && this.GuardingUnitNumber != unitUpdate.GuardingObjectNumber) AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("GuardingUnitNumber: ").Add(this.GuardingUnitNumber).Add(" => ").Add(unitUpdate.GuardingObjectNumber).Add(Environment.NewLine);
        this.GuardingUnitNumber = unitUpdate.GuardingObjectNumber;
        if (doDebug && this.ExoShieldUnitNumber != unitUpdate.ExoShieldObjectNumber) AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("ExoShieldUnitNumber: ").Add(this.ExoShieldUnitNumber).Add(" => ").Add(unitUpdate.ExoShieldObjectNumber).Add(Environment.NewLine);
        this.ExoShieldUnitNumber = unitUpdate.ExoShieldObjectNumber;
        if (doDebug && this.BeingCoordinatedByGuardedObject != unitUpdate.BeingCoordinatedByGuardedObject) AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("BeingCoordinatedByGuardedObject: ").Add(this.BeingCoordinatedByGuardedObject).Add(" => ").Add(unitUpdate.BeingCoordinatedByGuardedObject).Add(Environment.NewLine);
        this.BeingCoordinatedByGuardedObject = unitUpdate.BeingCoordinatedByGuardedObject;
        if (doDebug && this.NumberOfCoordinatedShips != unitUpdate.NumberOfCoordinatedShips) AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("NumberOfCoordinatedShips: ").Add(this.NumberOfCoordinatedShips).Add(" => ").Add(unitUpdate.NumberOfCoordinatedShips).Add(Environment.NewLine);
        this.NumberOfCoordinatedShips = unitUpdate.NumberOfCoordinatedShips;
        if (doDebug && this.NumberOfTransportedShips != unitUpdate.NumberOfTransportedShips) AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("NumberOfTransportedShips: ").Add(this.NumberOfTransportedShips).Add(" => ").Add(unitUpdate.NumberOfTransportedShips).Add(Environment.NewLine);
        this.NumberOfTransportedShips = unitUpdate.NumberOfTransportedShips;
        if (doDebug && this.CurrentCommandCount != unitUpdate.CurrentCommandCount) AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("CurrentCommandCount: ").Add(this.CurrentCommandCount).Add(" => ").Add(unitUpdate.CurrentCommandCount).Add(Environment.NewLine);
        this.CurrentCommandCount = unitUpdate.CurrentCommandCount;
        if (doDebug && this.AIBehaviorType != unitUpdate.AIBehaviorType) AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("AIBehaviorType: ").Add(this.AIBehaviorType.ToString()).Add(" => ").Add(unitUpdate.AIBehaviorType.ToString()).Add(Environment.NewLine);
        this.AIBehaviorType = unitUpdate.AIBehaviorType;
        if (doDebug && this.IsDestinationAIBlocking != unitUpdate.IsDestinationAIBlocking) AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("IsDestinationAIBlocking: ").Add(this.IsDestinationAIBlocking).Add(" => ").Add(unitUpdate.IsDestinationAIBlocking).Add(Environment.NewLine);
        this.IsDestinationAIBlocking = unitUpdate.IsDestinationAIBlocking;
        if (doDebug && this.PlanetNumber != unitUpdate.PlanetNumber)
        {
            AIPlanet newPlanet = AILoop.Instance.TryGetAIPlanet(unitUpdate.PlanetNumber);
            AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("PlanetNumber: ").Add(this.PlanetNumber).Add(" (").Add(this.CurrentPlanet == null ? "null" : (this.CurrentPlanet.Name)).Add(") => ").Add(unitUpdate.PlanetNumber).Add(" (").Add(newPlanet == null ? "null" : newPlanet.Name).Add(")").Add(Environment.NewLine);
        }
        // Assigning through the property moves the unit between rollups, and the team set above
        // decides which rollup it joins.
        this.PlanetNumber = unitUpdate.PlanetNumber;
        if (doDebug && this.EngineDamage != unitUpdate.EngineDamage) AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("EngineDamage: ").Add(this.EngineDamage).Add(" => ").Add(unitUpdate.EngineDamage).Add(Environment.NewLine);
        this.EngineDamage = unitUpdate.EngineDamage;
        if (doDebug && this.EffectiveMoveSpeed != unitUpdate.EffectiveMoveSpeed) AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("EffectiveMoveSpeed: ").Add(this.EffectiveMoveSpeed).Add(" => ").Add(unitUpdate.EffectiveMoveSpeed).Add(Environment.NewLine);
        this.EffectiveMoveSpeed = unitUpdate.EffectiveMoveSpeed;
        if (doDebug && this.EffectiveArmorBoostedCount != unitUpdate.EffectiveArmorBoostedCount) AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("EffectiveArmorBoostedCount: ").Add(this.EffectiveArmorBoostedCount).Add(" => ").Add(unitUpdate.EffectiveArmorBoostedCount).Add(Environment.NewLine);
        this.EffectiveArmorBoostedCount = unitUpdate.EffectiveArmorBoostedCount;
        if (doDebug && this.EffectiveMunitionsBoostedAmount != unitUpdate.EffectiveMunitionsBoostedAmount) AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("EffectiveMunitionsBoostedAmount: ").Add(this.EffectiveMunitionsBoostedAmount.ReadableString).Add(" => ").Add(unitUpdate.EffectiveMunitionsBoostedAmount.ReadableString).Add(Environment.NewLine);
        this.EffectiveMunitionsBoostedAmount = unitUpdate.EffectiveMunitionsBoostedAmount;
        if (doDebug && this.ContainedUnitsStrength != unitUpdate.ContainedUnitsStrength) AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("ContainedUnitsStrength: ").Add(this.ContainedUnitsStrength.ReadableString).Add(" => ").Add(unitUpdate.ContainedUnitsStrength.ReadableString).Add(Environment.NewLine);
        this.ContainedUnitsStrength = unitUpdate.ContainedUnitsStrength;
        if (doDebug && this.IsForceFieldOn != unitUpdate.IsForceFieldOn) AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("IsForceFieldOn: ").Add(this.IsForceFieldOn).Add(" => ").Add(unitUpdate.IsForceFieldOn).Add(Environment.NewLine);
        this.IsForceFieldOn = unitUpdate.IsForceFieldOn;
        if (doDebug && this.IsSettledAtLocation != unitUpdate.IsSettledAtLocation) AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("IsSettledAtLocation: ").Add(this.IsSettledAtLocation).Add(" => ").Add(unitUpdate.IsSettledAtLocation).Add(Environment.NewLine);
        this.IsSettledAtLocation = unitUpdate.IsSettledAtLocation;
        if (doDebug && this.HasUnitsInTractorBeam != unitUpdate.HasUnitsInTractorBeam) AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("HasUnitsInTractorBeam: ").Add(this.HasUnitsInTractorBeam).Add(" => ").Add(unitUpdate.HasUnitsInTractorBeam).Add(Environment.NewLine);
        this.HasUnitsInTractorBeam = unitUpdate.HasUnitsInTractorBeam;
        if (doDebug && this.LastAngeredGameSecond != unitUpdate.LastAngeredGameSecond) AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("LastAngeredGameSecond: ").Add(this.LastAngeredGameSecond).Add(" => ").Add(unitUpdate.LastAngeredGameSecond).Add(Environment.NewLine);
        this.LastAngeredGameSecond = unitUpdate.LastAngeredGameSecond;
        if (doDebug && this.IsFreeRoaming != unitUpdate.IsFreeRoaming) AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("IsFreeRoaming: ").Add(this.IsFreeRoaming).Add(" => ").Add(unitUpdate.IsFreeRoaming).Add(Environment.NewLine);
        this.IsFreeRoaming = unitUpdate.IsFreeRoaming;
        if (doDebug && this.IsAttackMoving != unitUpdate.IsAttackMoving) AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("IsAttackMoving: ").Add(this.IsAttackMoving).Add(" => ").Add(unitUpdate.IsAttackMoving).Add(Environment.NewLine);
        this.IsAttackMoving = unitUpdate.IsAttackMoving;
        if (doDebug && this.IsSelfBuilding != unitUpdate.IsSelfBuilding) AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("IsSelfBuilding: ").Add(this.IsSelfBuilding).Add(" => ").Add(unitUpdate.IsSelfBuilding).Add(Environment.NewLine);
        this.IsSelfBuilding = unitUpdate.IsSelfBuilding;
        if (doDebug && this.WasAIShipLastMarkedAsAttackOrThreatSim != unitUpdate.WasAIShipLastMarkedAsAttackOrThreatSim) AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("WasAIShipLastMarkedAsAttackOrThreatSim: ").Add(this.WasAIShipLastMarkedAsAttackOrThreatSim).Add(" => ").Add(unitUpdate.WasAIShipLastMarkedAsAttackOrThreatSim).Add(Environment.NewLine);
        this.WasAIShipLastMarkedAsAttackOrThreatSim = unitUpdate.WasAIShipLastMarkedAsAttackOrThreatSim;
        if (doDebug && this.IsBuyQueueEnabled != unitUpdate.IsBuyQueueEnabled) AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("IsBuyQueueEnabled: ").Add(this.IsBuyQueueEnabled).Add(" => ").Add(unitUpdate.IsBuyQueueEnabled).Add(Environment.NewLine);
        this.IsBuyQueueEnabled = unitUpdate.IsBuyQueueEnabled;
        if (doDebug && this.ExoShieldUnitNumber != unitUpdate.ExoShieldObjectNumber) AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("ExoShieldUnitNumber: ").Add(this.ExoShieldUnitNumber).Add(" => ").Add(unitUpdate.ExoShieldObjectNumber).Add(Environment.NewLine);
        this.ExoShieldUnitNumber = unitUpdate.ExoShieldObjectNumber;
        //don't need TargetOfGalaxyWideChase here as it's handled below
        if (doDebug && this.LastAISyncCycle != unitUpdate.LastAISyncCycle) AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("LastAISyncCycle: ").Add(this.LastAISyncCycle).Add(" => ").Add(unitUpdate.LastAISyncCycle).Add(Environment.NewLine);
        this.LastAISyncCycle = unitUpdate.LastAISyncCycle;
        if (doDebug && this.LastAICommandExecutedBeforeSync != unitUpdate.LastAICommandExecutedBeforeSync) AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("LastAICommandExecutedBeforeSync: ").Add(this.LastAICommandExecutedBeforeSync).Add(" => ").Add(unitUpdate.LastAICommandExecutedBeforeSync).Add(Environment.NewLine);
        this.LastAICommandExecutedBeforeSync = unitUpdate.LastAICommandExecutedBeforeSync;
        if (doDebug && this.SubroutineType != unitUpdate.SubroutineType) AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("SubroutineType: ").Add(this.SubroutineType.ToString()).Add(" => ").Add(unitUpdate.SubroutineType.ToString()).Add(Environment.NewLine);
        this.SubroutineType = unitUpdate.SubroutineType;
        if (unitUpdate.ModuleTypes != null && unitUpdate.ModuleTypes.Length > 0)
        {
            // The array is stored by reference, not copied.
            this.ModuleTypes = unitUpdate.ModuleTypes;//don't copy over a bunch of data, then copy over this array, just to see that nothing changed; garbage creation that's pointless unless we actually care!
        }
        // This runs after GuardingUnitNumber and ExoShieldUnitNumber are copied, so it links
        // against the new numbers.
        this.CheckLinkedUnits();//don't access ObjectToKill, CoordinatedByGuardingShip, important linked units, etc, without doing this first!
        AIUnit value = this.ObjectToKill;
        // Resolved again on every update. A target number AILoop doesn't know, or -1, gives null.
        this.ObjectToKill = AILoop.Instance.TryGetAIUnit(this.ObjectToKillNumber, false);
        if (doDebug && value != this.ObjectToKill) AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("ObjectToKill: ").Add(value == null ? "null" : value.FGObjectNumber + " " + value.UnitData.Immutable.Type.ToString()).Add(" => ").Add(this.ObjectToKill == null ? "null" : this.ObjectToKill.FGObjectNumber + " " + this.ObjectToKill.UnitData.Immutable.Type.ToString()).Add(Environment.NewLine);
        value = this.FirstTargetInKillQueue;
        this.FirstTargetInKillQueue = AILoop.Instance.TryGetAIUnit(this.FirstTargetInKillQueueNumber, false);
        if (doDebug && value != this.FirstTargetInKillQueue) AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("FirstTargetInKillQueue: ").Add(value == null ? "null" : value.FGObjectNumber + " " + value.UnitData.Immutable.Type.ToString()).Add(" => ").Add(this.FirstTargetInKillQueue == null ? "null" : this.FirstTargetInKillQueue.FGObjectNumber + " " + this.FirstTargetInKillQueue.UnitData.Immutable.Type.ToString()).Add(Environment.NewLine);

        // Targeting a command station or an AISuperFortress counts as attacking a command station.
        // With no resolved target the flag is false.
        bool attackIsCommand = this.IsAttackingCommandStation;
        if (this.ObjectToKill != null)
        {
            this.IsAttackingCommandStation = this.ObjectToKill.UnitData.Immutable.ShipType == ShipType.Command_Station || this.ObjectToKill.UnitData.Immutable.Type == ForegroundObjectType.AISuperFortress;
        }
        else
        {
            this.IsAttackingCommandStation = false;
        }
        if (doDebug && attackIsCommand != this.IsAttackingCommandStation) AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("IsAttackingCommandStation: ").Add(attackIsCommand).Add(" => ").Add(this.IsAttackingCommandStation).Add(Environment.NewLine);
        value = this.TargetOfGalaxyWideChase;
        int newValue = unitUpdate.TargetOfGalaxyWideChaseNumber;
        // The chase target is kept only as a reference. Its number is not stored, so a target not
        // yet known to AILoop stays null until a later update.
        this.TargetOfGalaxyWideChase = AILoop.Instance.TryGetAIUnit(newValue, false);
        if (doDebug && value != this.TargetOfGalaxyWideChase) AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("TargetOfGalaxyWideChase: ").Add(value == null ? "null" : value.FGObjectNumber + " " + value.UnitData.Immutable.Type.ToString()).Add(" => ").Add(this.TargetOfGalaxyWideChase == null ? "null" : this.TargetOfGalaxyWideChase.FGObjectNumber + " " + this.TargetOfGalaxyWideChase.UnitData.Immutable.Type.ToString()).Add(Environment.NewLine);

        AIPlanet planet = this.NextWormholePathPlanet;
        this.NextWormholePathPlanetNumber = unitUpdate.NextWormholePathPlanetNumber;
        this.NextWormholePathPlanet = AILoop.Instance.TryGetAIPlanet(this.NextWormholePathPlanetNumber);
        if (doDebug && planet != this.NextWormholePathPlanet) AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("NextWormholePathPlanet: ").Add(planet == null ? "null" : planet.Name).Add(" => ").Add(this.NextWormholePathPlanet == null ? "null" : this.NextWormholePathPlanet.Name).Add(Environment.NewLine);
        planet = this.UltimateWormholePathDestinationPlanet;
        this.UltimateWormholePathDestinationPlanetNumber = unitUpdate.UltimateWormholePathDestinationPlanetNumber;
        this.UltimateWormholePathDestinationPlanet = AILoop.Instance.TryGetAIPlanet(this.UltimateWormholePathDestinationPlanetNumber);
        if (doDebug && planet != this.UltimateWormholePathDestinationPlanet) AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("UltimateWormholePathDestinationPlanet: ").Add(planet == null ? "null" : planet.Name).Add(" => ").Add(this.UltimateWormholePathDestinationPlanet == null ? "null" : this.UltimateWormholePathDestinationPlanet.Name).Add(Environment.NewLine);
        if (doDebug && this.WaitPoint != unitUpdate.WaitPoint) AILoop.debugBuffer_LogAILogicConcerningUnitID.Add("WaitPoint: ").Add(this.WaitPoint.ToString()).Add(" => ").Add(unitUpdate.WaitPoint.ToString()).Add(Environment.NewLine);
        this.WaitPoint = unitUpdate.WaitPoint;
        //reset the done-waiting marker once the unit has left the planet it was waiting on
        if (this.DoneWaitingOnPlanetNumber >= 0 && this.DoneWaitingOnPlanetNumber != this.PlanetNumber)
        {
            this.DoneWaitingOnPlanetNumber = -1;
        }
        // A null UnitData is only logged. Most other methods read UnitData without a null check.
        if (this.UnitData == null) UnityEngine.Debug.Log("UnitData null on ship " + this.FGObjectNumber + ", of type " + this.Type + ", belonging to player " + this.PlayerNumber);
    }

    /// <summary>
    /// Uses the same guards as SendStateToAI, including clearing the refresh flag first. It then
    /// queues a command carrying a copy of the object's mission list, made with ToArray. An empty
    /// or null list sends nothing.
    /// </summary>
    public static void SendMissionDataToAI(ForegroundObject obj)
    {
        if (obj == null)
        {
            return;
        }

        obj.IsAIRefreshNeededNonSim = false;

        if (obj.UnitData.PlayerNumber < 0)
        {
            return;
        }
        if (!Game.Instance.IsGameHostNonSim)
        {
            return;
        }
        if (obj.Health <= 0 || obj.ToBeRemoved)
        {
            return;
        }
        if (obj.SubroutineMissions != null && obj.SubroutineMissions.Count > 0)
        {
            AILoop.Instance.QueueAICommand(AICommand.Create(AICommandType.SetInitialMissionsForUnit, obj.FGObjectNumber, obj.SubroutineMissions.ToArray()));
        }
    }
    public bool GetEffectiveCanGoThroughWormholes()
    {
        if (!this.UnitData.Immutable.CanGoThroughWormholes)
        {
            return false;
        }
        // The unit type's permission is checked first. A unit with that permission still can't use
        // wormholes while it is in the strategic reserve.
        if (this.AIBehaviorType == AIBehaviorType.StrategicReserve)
        {//we don't want anything on the strategic reserve going through wormholes (which should be so high strength, etc, that this should never come up anyway, but let's be safe!)
            return false;
        }
        return true;
    }

    /// <summary>
    /// True once the last sync reports that the simulation has run this unit's latest sent command.
    /// For example, if AppendMission recorded command 57 and the sync reports 55, the result is
    /// false; at 57 or later it is true. Both fields start at 0, so a fresh record accepts
    /// commands.
    /// </summary>
    public bool GetMayAcceptMoreCommands()
    {
        return this.LastAICommandExecutedBeforeSync >= this.LastAICommand;
    }
}
