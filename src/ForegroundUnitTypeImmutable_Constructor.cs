/*
 * Builds the fixed, per-type description of a unit from its ForegroundObjectType. The constructor
 * seeds a few values, calls InitializeType to fill in the type-specific settings, and then runs a
 * long chain of derivation steps over what InitializeType left behind. Those steps set category
 * flags, immunities, attack ranges, scores, localized names, hull type and collision priority.
 * Many steps read flags or values that earlier steps set, such as IsStarship, IsSpirecraft,
 * IsMajorWeapon and the adjusted AttackRange, so the order of steps matters. Validation throws
 * when ShipLevel, ShipType, BuildScore or KillScore end up unset. The constructor finishes by
 * dividing most health and attack numbers by 100 and computing strength from the final values.
 */
using Zenmevel.Universal;
using UnityEngine;

public partial class ForegroundUnitTypeImmutable
{
    /// <summary>
    /// TypeName and ShortName are filled from the ship language table only when the unit's
    /// expansion is not missing; otherwise they keep this empty default.
    /// </summary>
    public string TypeName = string.Empty;
    /// <summary>
    /// Looked up in ShipTypeData by the numeric ShipType once the IsInitialized gate has passed, so
    /// an instance that returns early keeps this empty string.
    /// </summary>
    public string ShipTypeName = string.Empty;
    public string ButtonText = string.Empty;
    public string ShortName = string.Empty;
    /// <summary>
    /// Becomes the localized "_Wave" entry only for mobile military, insta-killers and mines; every
    /// other unit whose names are loaded gets the literal "NoWaveName".
    /// </summary>
    public string WaveName = string.Empty;
    /// <summary>
    /// If this is still empty after localization, the constructor falls back to the enum name of
    /// LoadedCloseZoomImageType, or to Type when that field holds the Length sentinel.
    /// </summary>
    public string BuyText = string.Empty;

    public FInt FeedbackAmplificationMultiplier = Mat.Zero;

    /// <summary>
    /// The constructor tests this many times on its unscaled scale, for example BaseAttackPower
    /// &gt; 0 for summary icons, guard, danger and selection flags. It is divided by 100 only in
    /// the rescale block near the end, where any value from 1 to 99 becomes 1 rather than 0.
    /// </summary>
    public int BaseAttackPower = 100;
    
    /// <summary>
    /// A ranged attacker with no explosion range and a range below the sniper threshold gains 3000
    /// in the constructor. The outer, guard, quarter and aggregate ranges are all derived from the
    /// adjusted value.
    /// </summary>
    public int AttackRange = 100;

    /// <summary>
    /// Overwritten near the end as a quarter of the adjusted AttackRange, truncated to an int, so
    /// 8000 gives 2000. The initial 100 survives only when the constructor returns early.
    /// </summary>
    public int AttackRangeQuarter = 100;

    public bool BaseCanBeRegenerated = true;

    /// <summary>
    /// Cleared when the game settings suppress the explosion sound for this type.
    /// </summary>
    public bool MakesExplosionSoundOnDeath = true;

    public bool EffectsLostBuiltAndScore = true;

    public bool PlayersSkipAttackingIfLowPower = true;
    
    /// <summary>
    /// The constructor only ever narrows this flag and never sets it back to true. It stays true
    /// for ranges of 20000 or more, or for ranged attackers with no explosion below the sniper
    /// threshold. It is cleared for units whose movement resets their recharge or reload, for
    /// ranges above 60000 and for tractor-beam users.
    /// </summary>
    public bool EligibleForAutoRetreatBehavior = true;

    /// <summary>
    /// Cleared together with auto-retreat when movement resets the ability recharge counter or sets
    /// reload time to its maximum.
    /// </summary>
    public bool EligibleForAutoFRDBehavior = true;

    public int BaseAttackRechargeSeconds = 2;
    public int AbilityRechargeSeconds = 2;
    private bool LoadColorMask = true;

    /// <summary>
    /// -1 marks the level as unset, and the constructor throws unless InitializeType assigns a
    /// value of 0 or more; the check sits after the IsInitialized gate. The level drives energy
    /// halving at 1, advanced production requirements at 4, and reclamation, nuclear and EMP
    /// immunity at 5. It also drives BuildScore and KillScore.
    /// </summary>
    public int ShipLevel = -1;

    public bool DoNotScaleShipCapByShipLevel = true;

    /// <summary>
    /// Left negative, it is derived from ShipLevel near the end. Starships and turrets get one
    /// level more, and the result is capped at 5.
    /// </summary>
    public int RelativeShipLevel = -1;
    public int ModuleTechLevel = -1;
    public string InvisiblePlanetarySummaryGroup = string.Empty;

    /// <summary>
    /// Stays true only for transportable, moving units that neither swallow ships, carry a
    /// transport capacity or attachment points, nor are a Guardian or AISentinel.
    /// </summary>
    public bool CanBeSwallowed = true;
    
    public bool NicheImageIsUnique = true;

    public FInt AttritionRatePerWormholeHopToPlanetOutOfSupply = Mat.Zero;

    /// <summary>
    /// Cleared for foldouts in the scoring step.
    /// </summary>
    public bool CanScrap = true;

    /// <summary>
    /// Divided by 10 for mercenary ships right after InitializeType runs, so a mercenary left at
    /// Mat.One ends up with a tenth of it.
    /// </summary>
    public FInt SalvageEfficiency = Mat.One;

    /// <summary>
    /// Cleared for Remains, for units that grant experience for nearby kills, and for hero ships or
    /// hero module types.
    /// </summary>
    public bool CanGive = true;

    /// <summary>
    /// Cleared for units that can use the Neinzul regenerator.
    /// </summary>
    public bool AIWaitsForOtherShips = true;

    public bool AIUsesGroupMove = true;

    public int AIHuntsHumanHomeCommandStationsIfTransportingMoreThan = -1;

    /// <summary>
    /// Kept true only if Type is listed among the subtypes of one of the categories in
    /// buyCategoriesEligibleForConstructionTemplates; the search near the end clears it otherwise.
    /// </summary>
    public bool IsEligibleForConstructionTemplates = true;

    /// <summary>
    /// Also forced to true for command stations, together with DisallowMultiPlace.
    /// </summary>
    public bool RetryProtectionsImmediatelyAfterLosingForcefieldProtections = true;

    public bool IsChampionOrNebulaUnitThatShouldCheckTryAssistEvenWithOrders = true;

    public bool IsEligibleForHomogenousWave = true;

    /// <summary>
    /// Halved at ship level 1 for triangle and bonus fleet ships, so 100 becomes 50. It is set to 0
    /// for ship modules that belong to a minor faction stance.
    /// </summary>
    public int BaseEnergyUse = 100;

    /// <summary>
    /// -1 means no self-build time. The constructor only logs a mismatch with
    /// BuiltViaDirectPlacement and then halves any value above 4, so 9 becomes 4 and 4 stays 4.
    /// </summary>
    public int SelfBuildTime = -1;

    public bool SelfAttritionOnlyHappensWhenNotInLowPower = true;

    public FInt EmissionDelayBetweenSecondaryShots = Mat.Zero;

    public FInt MunitionsBoostAmount = Mat.Zero;

    /// <summary>
    /// Capped at 1 for turrets and at StandardStarshipMaximumPersonalMunitionsBoost for starships;
    /// every other unit keeps the value InitializeType leaves.
    /// </summary>
    public FInt MaximumPersonalMunitionsBoost = (FInt)4;

    public int NumberShipsInExport = 10;

    /// <summary>
    /// This default list is replaced by a single green explosion for types that DatabaseContent
    /// marks as Zenith, or a single blue one for Spire types.
    /// </summary>
    public ForegroundObjectType[] SelfExplosionTypes = {
        ForegroundObjectType.ExplosionLarge,
        ForegroundObjectType.ExplosionLarge,
        ForegroundObjectType.ExplosionLarge,
        ForegroundObjectType.ExplosionLargeGrenade,
        ForegroundObjectType.ExplosionLarge2,
        ForegroundObjectType.ExplosionLarge2,
        ForegroundObjectType.ExplosionLarge2,
        ForegroundObjectType.ExplosionLarge,
        ForegroundObjectType.ExplosionLarge,
        ForegroundObjectType.ExplosionLarge
    };

    /// <summary>
    /// When non-empty and localization runs, this is appended to StoreDescription after a blank
    /// line.
    /// </summary>
    public string DescriptionSuffix = string.Empty;

    /// <summary>
    /// Defaults to true and is cleared for the listed ship types, for spirecraft and spire fleet
    /// ships, for DecoyDrone and for any unit flagged as massive.
    /// </summary>
    public bool IsUnhittableByShipsThatCannotHitFleetShips = true;

    public FInt BuildRateForNormalQueueProduction = Mat.One;

    public FInt RepairBoostRate = Mat.Zero;

    public FInt BuildAssistBoostRate = Mat.Zero;
    
    /// <summary>
    /// Cleared for Golem and BrokenGolem ship types.
    /// </summary>
    public bool AIAutomaticallyAssistsConstruction = true;

    /// <summary>
    /// Cleared for units with an AI eye behavior. It is also cleared for units that are never
    /// auto-targetable, unless AIGetsExternalInvincibilityWhenCoreAIGuardPostProtectorsExist is
    /// set.
    /// </summary>
    public bool CountsForHumanFriendlyMinorFactionEvaluationOfAIStrength = true;

    public bool CanBeIssuedPlayerCommands = true;

    /// <summary>
    /// Cleared for mines and remains, which also move and shoot through forcefields.
    /// </summary>
    public bool CanBeProtected = true;

    /// <summary>
    /// readonly only fixes the list reference. The list itself starts empty and stays mutable.
    /// </summary>
    public readonly System.Collections.Generic.List<Pair<TechType, ForegroundObjectType>> FoldsOutIntoOneOfThesePerExtraPlayerOnceCaptured = new System.Collections.Generic.List<Pair<TechType, ForegroundObjectType>>();

    /// <summary>
    /// Cleared for every starship, and for units with no attack power whose ExoShieldShipType is
    /// still the Length sentinel.
    /// </summary>
    public bool CanGuard = true;

    /// <summary>
    /// When false, the constructor makes engine health infinite. Ship modules are reset to true.
    /// </summary>
    public bool BaseCanBeRepaired = true;

    public FInt RepairCostMultiplier = Mat.One;

    /// <summary>
    /// Forced to true for units with zero speed that do not use teleportation. The flag is also one
    /// of the gates for IsMilitaryUnitForSelection.
    /// </summary>
    public bool CanGoThroughWormholes = true;

    public bool MinorFactionCanGoThroughWormholes = true;

    /// <summary>
    /// Cleared for spire fleet ships, which also get a fixed FarZoomCircleSize of 20.
    /// </summary>
    public bool IsHalfHeightFarZoom = true;

    public bool IsInGeneralShipCount = true;

    public bool ConcentratesSecondaryShots = true;

    public FInt EngineDamagePercentFloor = Mat.Zero;

    /// <summary>
    /// Replaced by ForegroundObject.INFINITE_ENGINE_HEALTH for spirecraft, for units with zero
    /// speed and for units that cannot be repaired.
    /// </summary>
    public int BaseEngineHealth = 100;

    public FInt ReplicationHealthMultiplier = Mat.One;

    public FInt ReplicationHealthPercentMinimum = Mat.Zero;

    public int BeamWeaponWidthInBeams = 1;

    public FInt BeamWeaponDurationInSeconds = Mat.Zero;

    /// <summary>
    /// Many behaviors clear this, as do command-type ship types and a fixed list of named types.
    /// </summary>
    public bool CanBePutInColdStorage = true;

    /// <summary>
    /// Cleared for units with no attack power, and for mines, astro trains and remains even when
    /// they do have attack power.
    /// </summary>
    public bool IsDangerousShip = true;

    /// <summary>
    /// Overwritten with ShipLevel, or with 1000 when the unit is immune to insta-kills or
    /// invincible.
    /// </summary>
    public int InstaKillShipLevel = 10000;

    private string abilities = "N";
    private UnitCapScaleType capScaleTypeUsedForLastAbilitiesString = UnitCapScaleType.High;
    
    /// <summary>
    /// Filled from GroupIdentifier.GetGroupIdentifier(this) after the Animator check passes; it
    /// stays -1 on an early return.
    /// </summary>
    public int GroupIdentifierField = -1;

    public int HumanPerPlanetShipCap = -1;

    public int AIPerPlanetShipCap = -1;

    /// <summary>
    /// -1 means no override. Hero and corvette module types get fixed values, and units with no
    /// attack power and no irreplaceable value get zero.
    /// </summary>
    public FInt OverrideRelativeStrengthInCaps = (FInt)(-1);

    public FInt RelativeStrengthSpecialMultiplier = Mat.One;

    public int AbsoluteShipCap = 1500;

    /// <summary>
    /// Scaled by FInt.FromParts(1, 500) for units that can use the Neinzul regenerator.
    /// </summary>
    public FInt UsefulnessInAIWaveMultiplier = Mat.One;

    /// <summary>
    /// Cleared for ship modules.
    /// </summary>
    public bool UsesShipCap = true;

    public FInt GlobalAttackBonusAgainstThis = Mat.Zero;

    public FInt RotationSpeed = Mat.Zero;

    /// <summary>
    /// Selects the shot-category flags in the large shot switch: melee, counterable, energy,
    /// area-of-effect and so on.
    /// </summary>
    public ForegroundObjectType ShotType = ForegroundObjectType.ShotBasic;
    public ForegroundObjectType ShieldType = ForegroundObjectType.Shield;

    /// <summary>
    /// One flag per index, all false when created; this constructor sets none of them.
    /// </summary>
    public bool[] UnhittableTypes = new bool[2291];

    public readonly System.Collections.Generic.List<Pair<TechType, ForegroundObjectType>> AutoCreatesInside = new System.Collections.Generic.List<Pair<TechType, ForegroundObjectType>>();
    
    public readonly System.Collections.Generic.List<Pair<TechType, BuyCategory>> AutoCreatesOneFromCategoryInside = new System.Collections.Generic.List<Pair<TechType, BuyCategory>>();

    public int AutoCreatesInsideBatchSize = 1;

    public AIPlot AutoCreatesOutsideRequiresAIPlot = AIPlot.Length;

    public int OnlyDisplayAlertsIfInternalBuildPointsGreaterThan = -1;

    public FInt AttackMultiplierWhenUnderAttackReducingForceField = FInt.FromParts(0, 250);

    public bool HasBuildQueue = true;

    public int MinimumAttackMultiplier = 1;

    public int MaximumAttackMultiplier = 1;

    public bool ShotCanBeCountered = true;
    
    /// <summary>
    /// Set from the implosion shot types in the shot switch. For example, ShotImplosionTwoPercent
    /// gives (FInt)2.
    /// </summary>
    public FInt ShotImplosionPercent = Mat.Zero;

    public int ShipAttachmentPointIndexOfConstructionModuleBay = -1;

    public bool AIAutoRebuildModules = true;

    public Color TemplateTextColor = ColorMath.AlmostBlack;

    /// <summary>
    /// Cleared for units with ship attachment points or a force field radius.
    /// </summary>
    public bool CanReceiveConstructionAssistanceUnderFire = true;

    public ZenmevelPoint ShipDesignPositioningOffset = ZenmevelPoint.ZeroZeroInstance;

    public FInt SalvageRate = Mat.Zero;

    public FInt SpecialStrengthCostForWave = Mat.Zero;
    
    public FInt ImplosionResistance = Mat.Zero;

    private string attackHullBonusesString = "N";
    private string immunities = "N";

    /// <summary>
    /// readonly, and assigned once at the end of the constructor from ComputeStrength after the
    /// divide-by-100 rescale. It stays -1 when the constructor returns early.
    /// </summary>
    public readonly FInt BaseStrength = (FInt)(-1);
    public readonly FInt BaseStrengthIgnoringMark = (FInt)(-1);
    /// <summary>
    /// Derived last from GetNumberThatFitInOneStrengthIgnoringMark, after both strength values
    /// exist.
    /// </summary>
    public FInt BaseNumberThatFitInOneStrengthIgnoringMark = (FInt)(-1);

    /// <summary>
    /// If InitializeType leaves this false, the constructor returns before validation,
    /// localization, scoring, rescaling and strength computation.
    /// </summary>
    public bool IsInitialized = true;

    /// <summary>
    /// Steps run in a fixed order. InitializeType supplies the raw values, the switches and flag
    /// rules derive from them, localization follows, and the health and attack rescale and the
    /// strength computation come last. Moving a step above a rule it depends on changes its result.
    /// </summary>
    public ForegroundUnitTypeImmutable(ForegroundObjectType Type)
    {
        this.Type = Type;

        // MimeType starts as the type itself and becomes None for units the AI ignores except as
        // targets of opportunity.
        this.MimeType = Type;
        this.LoadedCloseZoomImageType = this.Type;
        // All seventeen hull bonuses are set to Mat.One before InitializeType is called, so every
        // entry holds that value when it runs.
        AttackAgainstHullTypeBonuses = new FInt[17];
        for (int i = 0; i < AttackAgainstHullTypeBonuses.Length; i++) AttackAgainstHullTypeBonuses[i] = Mat.One;
        // Every later step reads the values InitializeType leaves behind. A rule placed above this
        // call would see only the field initializers.
        InitializeType();
        if (AIIgnoresExceptAsTargetOfOpportunity) MimeType = ForegroundObjectType.None;
        if (IsMercenaryShip) SalvageEfficiency = SalvageEfficiency / 10;
        // Adds 10 to every positive speed, so 30 becomes 40. Types that set
        // SpeedIsAbsolutelyPositivelyNotSupposedToBeChangedOutsideInitializeType keep their exact
        // speed.
        if (BaseMoveSpeed > 0 && !SpeedIsAbsolutelyPositivelyNotSupposedToBeChangedOutsideInitializeType)
            BaseMoveSpeed += 10; //we do this nonsense because we documented these speeds before we had this behavior of adding 10 to all speeds
        // This switch sorts ship types into starship, turret, major weapon, spirecraft and spire
        // fleet ship. Later rules for immunities, scores, collision and hull type read these
        // flags.
        switch (ShipType)
        {
            case ShipType.Leech_Starship:
            case ShipType.SubroutineAvatar:
            case ShipType.EnclaveStarship:
            case ShipType.RefugeeShip:
            case ShipType.SpireFrigate:
            case ShipType.SpireDestroyer:
            case ShipType.SpireCruiser:
            case ShipType.SpireBattleship:
            case ShipType.SpireDreadnought:
            case ShipType.SpireSuperDreadnought:
            case ShipType.RiotStarship:
            case ShipType.SuperHybrid:
            case ShipType.FreeAgentMainShip:
            case ShipType.Raid_Starship:
            case ShipType.Fleet_Starship:
            case ShipType.Alien_Starship:
            case ShipType.Dreadnought:
            case ShipType.Bomber_Starship:
            case ShipType.Starship_All:
            case ShipType.Cloaker_Starship:
            case ShipType.ZenithStarship:
            case ShipType.SpireStarship:
            case ShipType.SpireCorvette:
            case ShipType.ZenithDevestator:
            case ShipType.ProtectorStarship:
            case ShipType.NeinzulCombatCarrier:
            case ShipType.LightningStarship:
            case ShipType.TranslocatorStarship:
            case ShipType.Scout_Starship:
            case ShipType.ExperimentalStarship:
                IsStarship = true;
                break;
            case ShipType.HeavyBeamTurret:
            case ShipType.Flak_Turret:
            case ShipType.Tractor_Beam:
            case ShipType.Turret_All:
            case ShipType.Basic_Turret:
            case ShipType.MLRS_Turret:
            case ShipType.Missile_Turret:
            case ShipType.Laser_Turret:
            case ShipType.Lightning_Turret:
            case ShipType.Counter_Turret:
            case ShipType.Grav_Turret:
            case ShipType.Sniper_Turret:
                IsTurret = true;
                break;
            case ShipType.Golem:
            case ShipType.BrokenGolem:
            case ShipType.Heavy_Defense:
                // Golem-type ship types become major weapons, except DysonSphereGolem and
                // MiniFortress, which keep whatever InitializeType set.
                if(Type != ForegroundObjectType.DysonSphereGolem && Type != ForegroundObjectType.MiniFortress) IsMajorWeapon = Type != ForegroundObjectType.DysonSphereGolem; //dyson site is not really a weapon; the other golems are
                break;
            case ShipType.SpirecraftAttritioner:
            case ShipType.SpirecraftImplosion:
            case ShipType.SpirecraftIon:
            case ShipType.SpirecraftJumpship:
            case ShipType.SpirecraftMartyr:
            case ShipType.SpirecraftPenetrator:
            case ShipType.SpirecraftRam:
            case ShipType.SpirecraftShieldBearer:
            case ShipType.SpirecraftSiegeTower:
                IsMajorWeapon = true;
                IsSpirecraft = true;
                break;
            case ShipType.SpirecraftScout:
                IsSpirecraft = true;
                break;
            case ShipType.SpireArmorRotter:
            case ShipType.SpireBladeSpawner:
            case ShipType.SpireGravityDrain:
            case ShipType.SpireGravityRipper:
            case ShipType.SpireMaw:
            case ShipType.SpireMiniRam:
            case ShipType.SpireStealthBattleship:
            case ShipType.SpireTeleportingLeech:
            case ShipType.SpireTractorPlatform:
            case ShipType.SpireRailcluster:
                IsSpireFleetShip = true;
                break;
        }
        // Heroes count as major weapons here. The later major-weapon immunity block excludes them
        // explicitly.
        if (IsHeroShip)
            IsMajorWeapon = true;
        // The triangle fleet ships are Fighter, Bomber and Cruiser. The bonus table, indexed by
        // ShipType, adds the other fleet ship types.
        IsNonTriangleBonusFleetShip = DatabaseContent.BonusShipTypeDictionary[(int)ShipType];
        IsTriangleOrBonusFleetShip = ShipType == ShipType.Fighter || ShipType == ShipType.Bomber || ShipType == ShipType.Cruiser || IsNonTriangleBonusFleetShip;
        // At ship level 4, fleet ships that are not mercenaries need an advanced factory, or an
        // advanced starship constructor if they are starships.
        if (IsTriangleOrBonusFleetShip && ShipLevel == 4)
        {
            if (!IsMercenaryShip)
            {
                if (!IsStarship) RequiresAdvancedFactoryForNormalProduction = true;
                else RequiresAdvancedStarshipConstructorForNormalProduction = true;
            }
        }
        if (IsSpireFleetShip)
        {
            IsHalfHeightFarZoom = false;
            FarZoomCircleSize = 20;
        }
        // Everything below, including the ShipLevel, ShipType and score checks, is skipped for
        // instances that are not initialized.
        if (!IsInitialized)
        {
            return;
        }
        // A missing Animator throws here, before the group identifier and the far zoom circle are
        // computed.
        if (this.Animator == null) { throw new System.Exception("No Animator set for " + Type + "!"); }
        GroupIdentifierField = GroupIdentifier.GetGroupIdentifier(this);
        SetFarZoomCircle();

        // Skipped in UI-less games. If the lookup for LoneUnitRadius in Circle.Sizes fails, the
        // failure is only logged and LoneUnitRadiusCircle is left unchanged.
        if (!Game.IsUILess)
        {
            try
            {
                LoneUnitRadiusCircle = Circle.Sizes[LoneUnitRadius];
            }
            catch
            {
                Debug.Log("No circle size " + LoneUnitRadius + " for " + Type);
            }
        }
        // Level 1 fleet ships halve their energy use with a right shift, so 100 becomes 50 and 101
        // also becomes 50.
        if (ShipLevel == 1)
        {
            if (ShipType == ShipType.Fighter || ShipType == ShipType.Bomber || ShipType == ShipType.Cruiser || DatabaseContent.BonusShipTypeDictionary[(int)ShipType])
                BaseEnergyUse >>= 1;
        }


        ShipTypeName = ShipTypeData.Dictionary[(int)ShipType].Name;

        // Command stations, posts, cores and wormhole guard posts cannot be hit by ships that
        // should not free AI ships.
        switch (ShipType)
        {
            case ShipType.Command_Station:
            case ShipType.Command_Post:
            case ShipType.Command_Station_Core:
            case ShipType.WormholeGuardPost:
                IsUnhittableByShipsThatShouldNotFreeAIShips = true;
                break;
        }
        // These types, and later spirecraft, spire fleet ships, DecoyDrone and massive ships, can
        // be hit even by ships that cannot hit fleet ships.
        switch (ShipType)
        {
            case ShipType.FreeAgentMainShip:
            case ShipType.HumanMinerStarbase:
            case ShipType.HumanMinerCombatShip:
            case ShipType.HumanMarauderStarbase:
            case ShipType.HumanMarauderCombatShip:
            case ShipType.ZenithRefugeeStarbase:
            case ShipType.ZenithRefugeeCombatShip:
            case ShipType.NeinzulAstridStarbase:
            case ShipType.NeinzulAstridCombatShip:
            case ShipType.DarkSpireStarbase:
            case ShipType.DarkSpireCombatShip:
            case ShipType.ZenithMedicFrigate:
            case ShipType.TackleDroneLauncher:
            case ShipType.NeinzulMournerStarbase:
            case ShipType.NeinzulMournerCombatShip:
            case ShipType.SpireRailcluster:
            case ShipType.GraySpireStarbase:
            case ShipType.GraySpireCombatShip:
            case ShipType.ZenithSiegeEngine:
            case ShipType.ZenithArchitectStarbase:
            case ShipType.ZenithArchitectCombatShip:
            case ShipType.SpireCorvette:
            case ShipType.HumanResistanceStarbase:
            case ShipType.HumanResistanceCombatShip:
            case ShipType.WormholeGuardPost:
            case ShipType.AISentinel:
            case ShipType.ZenithDevestator:
            case ShipType.ProtectorStarship:
            case ShipType.NeinzulCombatCarrier:
            case ShipType.SuperFortress:
            case ShipType.Launched_Missile: //missiles
            case ShipType.Force_Field:
            case ShipType.Astro_Train:
            case ShipType.Command_Post:
            case ShipType.Shield:
            case ShipType.Guardian:
            case ShipType.AIHunterKiller:
            case ShipType.Carrier:
            case ShipType.ZenithElectricBomber:
            case ShipType.SentinelFrigate:
            case ShipType.Command_Station_Core:
            case ShipType.Marauder:
            case ShipType.ResistanceFighter:
            case ShipType.Command_Station:
            case ShipType.Heavy_Defense:
            case ShipType.Golem:
            case ShipType.Avenger:
                IsUnhittableByShipsThatCannotHitFleetShips = false;
                break;
        }
        if (IsSpirecraft || IsSpireFleetShip)
            IsUnhittableByShipsThatCannotHitFleetShips = false;
        // Spirecraft get infinite engine health and tractor immunity. A later rule also makes them
        // massive.
        if (IsSpirecraft)
        {
            BaseEngineHealth = ForegroundObject.INFINITE_ENGINE_HEALTH;
            IsImmuneToTractorBeams = true;
        }
        switch (Type)
        {
            case ForegroundObjectType.DecoyDrone:
                IsUnhittableByShipsThatCannotHitFleetShips = false;
                break;

        }
        // Neinzul regenerator users do not wait for other ships, are immune to reclamation and are
        // weighted more heavily in AI waves.
        if (CanUseNeinzulRegenerator)
        {
            AIWaitsForOtherShips = false;
            IsImmuneToReclamation = true;
            UsefulnessInAIWaveMultiplier *= FInt.FromParts(1, 500);
        }
        // Starships never guard. Unarmed units may guard only when they have an exo-shield ship
        // type.
        if ((BaseAttackPower <= 0 && ExoShieldShipType == ShipType.Length) || IsStarship)
            CanGuard = false;
        // Null arrays are replaced with empty ones so later code such as BuyCategories.Length can
        // read them without null checks.
        if (AvailableTechTypes == null)
            AvailableTechTypes = new TechType[0];
        if (BuyCategories == null)
            BuyCategories = new BuyCategory[0];
        // Enforces the -1 sentinel on ShipLevel: a type that never set its level fails
        // construction here.
        if (ShipLevel < 0)
        {
            throw new System.Exception("ShipLevel not set for " + Type);
        }
        if (ShipLevel >= 5)
            IsImmuneToReclamation = true;
        // ShipType.Length is the unset sentinel.
        if (ShipType == ShipType.Length)
        {
            throw new System.Exception("ShipType not set for " + Type);
        }
        // The Length sentinel on these three types means "use this unit's own Type" for
        // simulation, description and name lookups.
        if (SimulationType == ForegroundObjectType.Length) SimulationType = Type;
        if (LoadedDescriptionType == ForegroundObjectType.Length) LoadedDescriptionType = Type;
        if (LoadedNameType == ForegroundObjectType.Length) LoadedNameType = Type;
        // Marauder, resistance fighter and experimental ships count as extended mobile military
        // and omit mark numerals. Guardians and free agents only count as extended mobile
        // military, and golems only omit the numerals.
        switch (ShipType)
        {
            case ShipType.Marauder:
            case ShipType.ResistanceFighter:
            case ShipType.Experimental:
                IsExtendedMobileMilitary = true;
                OmitMarkNumerals = true;
                break;
            case ShipType.Guardian:
            case ShipType.FreeAgentMainShip:
                IsExtendedMobileMilitary = true;
                break;
            case ShipType.Golem:
                OmitMarkNumerals = true; 
                break;

        }
        // Major weapons that are not heroes become immune to camouflage, EMPs, munitions and
        // shield boosting, and paralysis.
        if (IsMajorWeapon && !IsHeroShip)
        {
            ImmuneToCamouflaging = true;
            ImmuneToEMPs = true;
            ImmuneToMunitionsBoosting = true;
            ImmuneToShieldBoosting = true;
            IsImmuneToParalysisAttacks = true;
        }
        if (IsStarship || IsSpirecraft)
            ImmuneToCamouflaging = true;
        switch (ShipType)
        {
            case ShipType.Guardian:
            case ShipType.AIHunterKiller:
            case ShipType.AISentinel:
                ImmuneToCamouflaging = true;
                break;
        }
        if (CreatesForceField)
        {
            IsImmuneToParalysisAttacks = true;
        }
        // Official mobile military comes from a table indexed by ShipType and implies the extended
        // flag. The unofficial flag also covers any armed unit that moves.
        IsOfficialMobileMilitary = DatabaseContent.MobileMilitaryShipTypes[(int)ShipType];
        if (IsOfficialMobileMilitary)
        {
            IsExtendedMobileMilitary = true;
        }
        IsUnofficialMobileMilitary = IsExtendedMobileMilitary || (BaseAttackPower > 0 && BaseMoveSpeed > 0);
        if (IsExtendedMobileMilitary)
        {
            CollidesWithDestination = true;
        }

        // Official mobile military multiply their raw health by 7 before the later divide by 100,
        // so 1000 becomes 7000 and then 70. Scouts and units using cap health balance skip this.
        if (IsOfficialMobileMilitary && !UsingCapHealthBalanceComputation && ShipType != ShipType.Scout)
            BaseMaxHealth = BaseMaxHealth * 7;

        // Units with no associated expansion count as available. Names are loaded unless the
        // expansion's status is Missing.
        ExpansionsStatus status = ExpansionsStatus.Available;
        if (AssociatedExpansion != Expansion.None) status = Game.GetExpansionStatus(AssociatedExpansion);

        if (status != ExpansionsStatus.Missing)
        {
            // Language keys are the enum name of LoadedNameType or LoadedDescriptionType with a
            // suffix such as "_Full", "_Short", "_Desc" or "_But".
            TypeName = Language.CurrentShips.GetValue(LoadedNameType + "_Full");
            ShortName = Language.CurrentShips.GetValue(LoadedNameType + "_Short");
            StoreDescription = Language.CurrentShips.GetValue(LoadedDescriptionType + "_Desc");

            if (DescriptionSuffix.Length > 0)
                StoreDescription += "\n\n" + DescriptionSuffix;

            if (IsOfficialMobileMilitary || InstaKillsCloakedShips || InstaKillsLowerShips || ShipType == ShipType.Mine || InstaKillsWarheads)
                WaveName = Language.CurrentShips.GetValue(LoadedDescriptionType + "_Wave");
            else
                WaveName = "NoWaveName";

            // An addendum type adds its full name in front of TypeName, adds its short name after
            // ShortName, and appends its full name to the description.
            if (NameAddendumTextType != ForegroundObjectType.Length)
            {
                TypeName = Language.CurrentShips.GetValue(NameAddendumTextType + "_Full") + TypeName;
                ShortName = ShortName + Language.CurrentShips.GetValue(NameAddendumTextType + "_Short");
                StoreDescription = StoreDescription + Language.CurrentShips.GetValue(NameAddendumTextType + "_Full");
            }

            // With a limit of 3, TypeName gains a postfix of the localized "BuildLimitedTo" text
            // and 3 in parentheses, and ShortName gains " x3". A limit of 1 adds nothing.
            if (BuildLimitedToCount > 1)
            {
                string postfix = " (" + Language.Current.GetValue("BuildLimitedTo") + " " + BuildLimitedToCount + ")";
                TypeName += postfix;
                ShortName = ShortName + " x" + BuildLimitedToCount;
                StoreDescription += postfix;
            }

            // Appends, on a new line, the localized phrase and the full name of the type this unit
            // must be built on.
            if (MustBeBuiltOnAndConsumes != ForegroundObjectType.Length)
                StoreDescription += "\n" + Language.Current.GetValue("MustBeBuiltOnAndConsumes") + " " + Language.CurrentShips.GetValue(MustBeBuiltOnAndConsumes + "_Full");

            if (LoadButtonText)
                ButtonText = Language.CurrentShips.GetValue(LoadedNameType + "_But");

            // Alert texts are resolved only when their keys are non-null.
            if (AlertLocaKeyForWhenOnHumanPlanet != null)
                AlertLocaValueForWhenOnHumanPlanet = Language.Current.GetValue(AlertLocaKeyForWhenOnHumanPlanet);

            if (AlertLocaKeyForExistingAtAll != null)
                AlertLocaValueForExistingAtAll = Language.Current.GetValue(AlertLocaKeyForExistingAtAll);

        }

        // Fallback for BuyText when neither InitializeType nor localization set it.
        if (BuyText == string.Empty)
        {
            if (LoadedCloseZoomImageType != ForegroundObjectType.Length)
                BuyText = LoadedCloseZoomImageType.ToString();
            else
                BuyText = Type.ToString();
        }
        // Armed units that move are mobile military. Stationary armed units, mines, turrets, heavy
        // defenses and force fields are fixed military, even without attack. Unarmed movers are
        // mobile non-military, and everything else is fixed non-military.
        if (BaseAttackPower > 0 && BaseMoveSpeed > 0)
            SummaryIconType = SummaryIconType.MobileMilitary;
        else if ((BaseAttackPower > 0 || ShipType == ShipType.Mine || IsTurret || ShipType == ShipType.Heavy_Defense || ShipType == ShipType.Force_Field) && BaseMoveSpeed <= 0)
            SummaryIconType = SummaryIconType.FixedMilitary;
        else if (BaseAttackPower <= 0 && BaseMoveSpeed > 0)
            SummaryIconType = SummaryIconType.MobileNonMilitary;
        else
            SummaryIconType = SummaryIconType.FixedNonMilitary;

        // Raw health of 1,000,000 or more grants fusion cutter immunity, unless the unit is a
        // triangle or bonus fleet ship, Guardian or AISentinel. The test runs before the
        // divide-by-100 rescale.
        if (!IsImmuneToFusionCutter && BaseMaxHealth >= 1000000 &&
            ShipType != ShipType.Fighter &&
            ShipType != ShipType.Bomber &&
            ShipType != ShipType.Cruiser &&
            ShipType != ShipType.Guardian &&
            ShipType != ShipType.AISentinel &&
            DatabaseContent.BonusShipTypeDictionary[(int)ShipType] == false)
            IsImmuneToFusionCutter = true;
        switch (ShipType)
        {
            case ShipType.Heavy_Defense:
                // MiniFortress keeps munitions boosting. Every heavy defense loses shield
                // boosting.
                if (Type != ForegroundObjectType.MiniFortress) ImmuneToMunitionsBoosting = true;
                ImmuneToShieldBoosting = true;
                break;

            case ShipType.Launched_Missile: //missiles
                ImmuneToMunitionsBoosting = true;
                break;

        }
        // Turrets cap their personal munitions boost at 1, so a value of 4 becomes 1, and are
        // immune to shield boosting, electric shots and fusion cutters.
        if (IsTurret)
        {
            if (MaximumPersonalMunitionsBoost > (FInt)1)
                MaximumPersonalMunitionsBoost = (FInt)1;
            ImmuneToShieldBoosting = true;
            ImmuneToElectricShots = true;
            IsImmuneToFusionCutter = true;
        }

        if (IsStarship)
        {
            if (MaximumPersonalMunitionsBoost > StandardStarshipMaximumPersonalMunitionsBoost)
                MaximumPersonalMunitionsBoost = StandardStarshipMaximumPersonalMunitionsBoost;
            ImmuneToShieldBoosting = true;
        }

        // Enemies see a cloaked unit as ShipType.Cloaked unless it is immune to tachyon beams. The
        // owning team sees the real ShipType unless InitializeType chose otherwise.
        if (IntelShipTypeEnemyTeam == ShipType.Length)
        {
            if (HasCloaking && !IsImmuneToTachyonBeams)
                IntelShipTypeEnemyTeam = ShipType.Cloaked;
            else
                IntelShipTypeEnemyTeam = ShipType;
        }
        if (IntelShipTypeMyTeam == ShipType.Length)
            IntelShipTypeMyTeam = ShipType;
        // Sorts the shot type into categories. Melee shots, which are blades, fusion cutters and
        // rams, and beam weapons cannot be countered. ShotIsMelee later excludes the unit from the
        // range bump and switches the aggregate targeting radius to a speed-based one.
        switch (ShotType)
        {
            case ForegroundObjectType.ShotBlades:
                ShotIsBlades = true;
                ShotIsMelee = true;
                ShotCanBeCountered = false;
                break;
            case ForegroundObjectType.ShotFusionCutter:
                ShotIsFusionCutter = true;
                ShotIsMelee = true;
                ShotCanBeCountered = false;
                break;
            case ForegroundObjectType.ShotRam:
                ShotIsMelee = true;
                ShotCanBeCountered = false;
                break;
            case ForegroundObjectType.ShotImpulseReactive:
                ShotIsImpulseReactive = true;
                ShotIsInEnergyShotCategory = true;
                break;
            case ForegroundObjectType.ShotImplosionQuarterOfAPercent:
                // The quarter-percent and half-percent implosion shots use FInt.FromParts; the
                // whole-percent cases use plain integers.
                ShotImplosionPercent = FInt.FromParts(0, 250);
                ShotIsInEnergyShotCategory = true;
                break;
            case ForegroundObjectType.ShotImplosionHalfOfAPercent:
                ShotImplosionPercent = FInt.FromParts(0, 500);
                ShotIsInEnergyShotCategory = true;
                break;
            case ForegroundObjectType.ShotImplosionOnePercent:
                ShotImplosionPercent = (FInt)1;
                ShotIsInEnergyShotCategory = true;
                break;
            case ForegroundObjectType.ShotImplosionTwoPercent:
                ShotImplosionPercent = (FInt)2;
                ShotIsInEnergyShotCategory = true;
                break;
            case ForegroundObjectType.ShotImplosionThreePercent:
                ShotImplosionPercent = (FInt)3;
                ShotIsInEnergyShotCategory = true;
                break;
            case ForegroundObjectType.ShotImplosionFourPercent:
                ShotImplosionPercent = (FInt)4;
                ShotIsInEnergyShotCategory = true;
                break;
            case ForegroundObjectType.ShotImplosionFivePercent:
                ShotImplosionPercent = (FInt)5;
                ShotIsInEnergyShotCategory = true;
                break;
            case ForegroundObjectType.ShotBeamWeapon:
                ShotIsBeamWeapon = true;
                ShotCanBeCountered = false;
                break;
            case ForegroundObjectType.ShotRailgun:
                ShotIsRailgun = true;
                break;
            case ForegroundObjectType.ShotMissile:
            case ForegroundObjectType.ShotArmorPiercingMissleFast:
            case ForegroundObjectType.ShotMLRSMissile:
            case ForegroundObjectType.ShotArmorPiercingMissle:
                ShotIsMissile = true;
                break;
            case ForegroundObjectType.ShotNegativeEnergy:
                ShotIsDarkMatter = true;
                ShotIsInEnergyShotCategory = true;
                break;
            case ForegroundObjectType.ShotAntimatterBomb:
                ShotIsAntimatterBomb = true;
                ShotIsInEnergyShotCategory = true;
                break;
            case ForegroundObjectType.ShotMassDriver:
                ShotIsMassDriver = true;
                break;
            case ForegroundObjectType.ShotArtillery:
                ShotIsArtillery = true;
                break;
            case ForegroundObjectType.ShotBasicLazer:
            case ForegroundObjectType.ShotHitmanNLaserDoubleRed:
            case ForegroundObjectType.ShotHitmanNLaserDoubleOrange:
            case ForegroundObjectType.ShotHitmanNLaserDoubleGreen:
            case ForegroundObjectType.ShotHitmanNLaserDoubleBlue:
            case ForegroundObjectType.ShotHitmanNLaserDoublePurple:
            case ForegroundObjectType.ShotFastLazer:
            case ForegroundObjectType.ShotDoubleLazer:
                ShotIsLazer = true;
                break;
            case ForegroundObjectType.ShotElectric:
            case ForegroundObjectType.ShotLightning:
            case ForegroundObjectType.ShotTranslocationLightning:
                ShotIsElectric = true;
                ShotIsInEnergyShotCategory = true;
                break;
            case ForegroundObjectType.ShotDouble:
            case ForegroundObjectType.ShotTiny:
            case ForegroundObjectType.ShotTinyRapid:
            case ForegroundObjectType.ShotStar:
            case ForegroundObjectType.ShotShotgun:
            case ForegroundObjectType.ShotBasic:
                ShotIsShell = true;
                break;
            case ForegroundObjectType.ExplosionLightningBall:
            case ForegroundObjectType.ExplosionTazerLightningBall:
                ShotIsAreaOfEffect = true;
                break;
            case ForegroundObjectType.ExplosionGrenade:
            case ForegroundObjectType.ShotGrenade:
            case ForegroundObjectType.ShotGrenadeII:
            case ForegroundObjectType.ShotGrenadeIII:
            case ForegroundObjectType.ShotGrenadeIV:
            case ForegroundObjectType.ShotGrenadeV:
            case ForegroundObjectType.ShotFlakGrenadeII:
            case ForegroundObjectType.ShotFlakGrenadeIII:
            case ForegroundObjectType.ShotFlakGrenadeIV:
            case ForegroundObjectType.ShotFlakGrenadeV:
            case ForegroundObjectType.ShotFlakGrenade:
                ShotIsAreaOfEffect = true;
                CanShootAOEImmuneTargetsDirectly = true;
                break;
            case ForegroundObjectType.ShotSiegePlasma:
                ShotIsAreaOfEffect = true;
                CanShootAOEImmuneTargetsDirectly = true;
                ShotIsInEnergyShotCategory = true;
                break;
            case ForegroundObjectType.ShotNegativeEnergyFlare:
            case ForegroundObjectType.ShotEnergyWave:
            case ForegroundObjectType.ShotFlameWave:
            case ForegroundObjectType.ShotEnergyBomb:
            case ForegroundObjectType.ShotEnergyBurst:
            case ForegroundObjectType.ShotFlare:
            case ForegroundObjectType.ShotHaltingEnergyBurst:
                ShotIsInEnergyShotCategory = true;
                break;
        }
        // Level 5 units, starships and golems are immune to nuclear explosions and EMPs.
        if (ShipLevel == 5 || IsStarship || 
            ShipType == ShipType.Golem || ShipType == ShipType.BrokenGolem)
        {
            IsImmuneToNuclearExplosions = true;
            ImmuneToEMPs = true;
        }
        // Golems, hunter-killers, spirecraft and three named AI types are massive, and every
        // massive unit can be hit by ships that cannot hit fleet ships.
        switch (ShipType)
        {
            case ShipType.Golem:
            case ShipType.AIHunterKiller:
                IsMassiveShip = true;
                break;
        }
        if (IsSpirecraft)
        {
            IsMassiveShip = true;
        }
        switch (Type)
        {
            case ForegroundObjectType.Avenger:
            case ForegroundObjectType.AIMothership:
            case ForegroundObjectType.AIGalacticControlShip:
                IsMassiveShip = true;
                break;
        }
        if (IsMassiveShip)
        {
            IsUnhittableByShipsThatCannotHitFleetShips = false;
        }
        // This comes after every EMP-immunity rule, so a unit that absorbs EMPs always ends up
        // non-immune.
        if (AbsorbsEMPs)
            ImmuneToEMPs = false;
        // The sniper check uses the range before the 3000 bump below. Ion and mass driver snipers
        // are not blockable.
        if (AttackRange > OtherObject.SNIPER_SHOT_RANGE_THRESHOLD)
        {
            ShotIsSniper = true;
            if (ShotType != ForegroundObjectType.ShotIon && ShotType != ForegroundObjectType.ShotMassDriver)
                ShotIsSniperBlockable = true;
        }
        if (AttackRange >= 20000)
            ShotIsVeryLongRange = true;
        // Example: a ranged attacker with no explosion range and AttackRange 5000, below the
        // sniper threshold, becomes 8000. Melee units, explosive units and snipers keep their
        // range.
        if (!ShotIsMelee && BaseAttackPower > 0 && ExplosionRange <= 0 && AttackRange < OtherObject.SNIPER_SHOT_RANGE_THRESHOLD)
            AttackRange += 3000;
        // This uses the bumped range. A range just under the sniper threshold can cross it after
        // the +3000 and then fail this test.
        if (EligibleForAutoRetreatBehavior)
            EligibleForAutoRetreatBehavior = AttackRange >= 20000 ||
                (!ShotIsMelee && BaseAttackPower > 0 && ExplosionRange <= 0 && AttackRange < OtherObject.SNIPER_SHOT_RANGE_THRESHOLD);
        if (MovementCausesAbilityRechargeCounterToBeSetTo > 0 || MovementCausesReloadTimeToBeSetToMax)
        {
            EligibleForAutoRetreatBehavior = false;
            EligibleForAutoFRDBehavior = false;
        }
        if (AttackRange > 60000 || NumberTractorBeams > 0)
            EligibleForAutoRetreatBehavior = false;
        // Closest-target units use their seek range as the outer range. Others use AttackRange +
        // 2000, so 8000 gives 10000.
        if (AutoTargetsClosest)
            AttackRangeOuter = TargetSeekRange;
        else
            AttackRangeOuter = AttackRange + 2000;
        // The outer range never drops below 1500.
        if (AttackRangeOuter < 1500)
            AttackRangeOuter = 1500;
        // Guard reach is the outer range plus 14000, so an outer range of 10000 gives 24000.
        AttackRangeGuardOuter = AttackRangeOuter + 11000 + 3000;
        AttackRangeOuterAndRadius = AttackRangeOuter + LoneUnitRadius;
        // Outer range plus radius is multiplied by 5 only when it is at most 1,000,000; larger
        // values are copied unchanged.
        if (AttackRangeOuterAndRadius > 1000000)
            AttackRangeOuterAndRadius5X = AttackRangeOuterAndRadius;
        else
            AttackRangeOuterAndRadius5X = AttackRangeOuterAndRadius * 5;
        AttackRangeQuarter = ((FInt)AttackRange / 4).IntValue;
        // Melee and suicide units use 200 times speed, so speed 40 gives 8000. Ranged units use
        // half the range, so 8000 gives 4000. Units with no range use 0.
        if (ShotIsMelee || ExplosionsEqualsDeath)
        {
            AggregateTargettingInclusionRadius = 200 * BaseMoveSpeed;
            AggregateTargettingRollsCopiedLists = true;
        }
        else if (AttackRange > 0)
            AggregateTargettingInclusionRadius = AttackRange >> 1;
        else
            AggregateTargettingInclusionRadius = 0;
        AggregateTargettingIncludesAllOnPlanet = AttackRange > OtherObject.SNIPER_SHOT_RANGE_THRESHOLD;
        // This multiplies the radius by pi without squaring it, so a radius of 20 gives about 62.8
        // before conversion to an int.
        BaseLoneUnitCircularAreaForPurposesOfBoostCapacityCalculation = ((FInt)LoneUnitRadius * Mat.PI).ToInt();
        LoneUnitRadiusTimes100 = LoneUnitRadius * 100;
        LoneUnitRadius2X = LoneUnitRadius + LoneUnitRadius;
        // Collision shift follows the radius but is capped at 80.
        CollisionShiftBy = LoneUnitRadius;
        if (CollisionShiftBy > 80)
            CollisionShiftBy = 80;
        // Zero means no radius was set, and the chain takes the first matching ability. A starship
        // with no match still gets 300.
        if (CounterShooterRadius == 0)
        {
            if (FiresCounterMissiles)
                CounterShooterRadius = 6000;
            else if (IsFiniteCounterPlatform || MaxFiniteCounterMissiles > 0 || MaxFiniteCounterLasers > 0 || MaxFiniteCounterShells > 0 || MaxFiniteCounterEnergyShots > 0)
                CounterShooterRadius = FINITE_COUNTER_SHOOTER_RADIUS;
            else if (FiresCounterDarkMatterFlares)
                CounterShooterRadius = 8000;
            else if (FiresCounterSniperFlares)
                CounterShooterRadius = 4000;
            else if (ReducesLazers)
                CounterShooterRadius = 1000;
            else if (AttractsAllIncomingShots || AttractsAllIncomingMissiles || AttractsAllIncomingLasers)
                CounterShooterRadius = 9000;
            else if (TachyonBeamRange > 0 && TachyonBeamRange < 100000)
                CounterShooterRadius = TachyonBeamRange;
            else if (TractorBeamRange > 0)
                CounterShooterRadius = TractorBeamRange;
            else if (MaxForceFieldRadius > 0)
                CounterShooterRadius = MaxForceFieldRadius;
            else if (GravitationalBeamRange > 0)
                CounterShooterRadius = GravitationalBeamRange;
            else if (CloakingBoostRange > 0)
                CounterShooterRadius = CloakingBoostRange;
            if (IsStarship && CounterShooterRadius == 0)
                CounterShooterRadius = 300;
        }
        switch (ShipType)
        {
            case ShipType.Golem:
            case ShipType.BrokenGolem:
                AIAutomaticallyAssistsConstruction = false;
                break;
        }
        // A boost range of 3000 becomes a radius of 30, and the area is 30 × 30 × pi, which
        // truncates to 2827. A boost amount of 100000 or more uses an area of 1.
        if (MunitionsBoostRange > 0)
        {
            if (MunitionsBoostAmount >= 100000)
                BaseMunitionsBoostCircularArea = 1;
            else
            {
                FInt munitionsRadius = (FInt)MunitionsBoostRange / 100;
                BaseMunitionsBoostCircularArea = (munitionsRadius * munitionsRadius * Mat.PI).IntValue;
            }
        }
        // The same area formula applies to shield boost range.
        if (ShieldBoostRange > 0)
        {
            FInt shieldRadius = (FInt)ShieldBoostRange / 100;
            BaseShieldBoostCircularArea = (shieldRadius * shieldRadius * Mat.PI).IntValue;
        }
        switch (ShipType)
        {
            case ShipType.Guardian:
            case ShipType.AIHunterKiller:
            case ShipType.AIBeachhead:
            case ShipType.AISentinel:
                ImmuneToBeingInstaKilled = true;
                break;
        }
        // Stationary units that do not teleport are marked able to use wormholes.
        if (BaseMoveSpeed == 0 && !UsesTeleportation)
            CanGoThroughWormholes = true;
        // Only cloaked units that are neither insta-kill immune nor invincible can be insta-killed
        // by cloak hunters.
        CanBeCloakingInstaKilled = HasCloaking && !ImmuneToBeingInstaKilled && !IsInvincible;
        InstaKillShipLevel = ImmuneToBeingInstaKilled || IsInvincible ? 1000 : ShipLevel;
        // Starships and spirecraft start at 500, and the switch below can override them. In the
        // default case, only stationary units are raised to 10000. MobileRepairStation is set last
        // and always ends at 850.
        if (IsStarship || IsSpirecraft)
            CollisionPriority = 500;
        switch (ShipType)
        {
            case ShipType.Command_Station:
            case ShipType.Command_Station_Core:
            case ShipType.Force_Field:
                CollisionPriority = 10000;
                break;
            case ShipType.RallyPost:
                CollisionPriority = 900;
                break;
            case ShipType.EnclaveStarship:
            case ShipType.NeinzulCombatCarrier:
                // Enclave and Neinzul carriers get 875 only when they have no minor faction
                // stance.
                if (MinorFactionStance == MinorFactionStance.None)
                    CollisionPriority = 875;
                break;
            case ShipType.ZenithMedicFrigate:
                CollisionPriority = 845;
                break;
            case ShipType.ZenithSiegeEngine:
                CollisionPriority = 840;
                break;
            // Heavy defenses, transports and golems rank like fixed structures at 10000 when
            // stationary, and 800 when mobile.
            case ShipType.Heavy_Defense:
            case ShipType.Transport:
            case ShipType.Golem:
                if (BaseMoveSpeed <= 0)
                    CollisionPriority = 10000;
                else
                    CollisionPriority = 800;
                break;
            case ShipType.Cloaker_Starship:
                CollisionPriority = 600;
                break;
            case ShipType.SpirecraftShieldBearer:
                CollisionPriority = 566;
                break;
            case ShipType.Shield:
                CollisionPriority = 533;
                break;
            case ShipType.SpireMaw:
            case ShipType.SpireStealthBattleship:
            case ShipType.SpireTractorPlatform:
            case ShipType.TackleDroneLauncher:
            case ShipType.SpireBladeSpawner:
            case ShipType.Powerslaver:
                CollisionPriority = 500;
                break;
            case ShipType.Munitions:
                CollisionPriority = 200;
                break;
            case ShipType.Engineer:
                CollisionPriority = 100;
                break;
            case ShipType.Resource:
            case ShipType.Sensor:
            case ShipType.Launched_Missile:
            case ShipType.Colony_Ship:
            case ShipType.Advanced_Research:
                CollisionPriority = 50;
                break;
            default:
                if (BaseMoveSpeed <= 0)
                    CollisionPriority = 10000;
                break;
        }
        if (Type == ForegroundObjectType.MobileRepairStation)
            CollisionPriority = 850;
        // Foldouts score 1 for both scores and cannot be scrapped. Other leveled units score from
        // their level, and level 0 units use the per-type table below.
        if (IsFoldout)
        {
            CanScrap = false;
            BuildScore = 1;
            KillScore = 1;
        }
        else if (ShipLevel > 0)
        {
            // Example: a level 3 starship gets BuildScore 13 × 3 × 6 = 234 and KillScore 27 × 3 ×
            // 6 = 486.
            BuildScore = 13 * ShipLevel;
            KillScore = 27 * ShipLevel;
            if (IsStarship)
            {
                BuildScore *= 6;
                KillScore *= 6;
            }
            switch (ShipType)
            {
                case ShipType.Ion_Cannon:
                    BuildScore *= 6;
                    KillScore *= 6;
                    break;
                case ShipType.Heavy_Defense:
                case ShipType.Force_Field:
                    BuildScore *= 3;
                    KillScore *= 3;
                    break;
                case ShipType.Scout:
                    // Scouts scale both scores by the same FInt.FromParts(0, 500) factor that the
                    // half-percent implosion shot uses.
                    BuildScore = ((FInt)BuildScore * FInt.FromParts(0, 500)).IntValue;
                    KillScore = ((FInt)KillScore * FInt.FromParts(0, 500)).IntValue;
                    break;
            }
            // Both scores scale by BaseShipCap over OldStandardShipCap. If the cap is half the old
            // standard, 234 becomes 117. A nonzero score that truncates to 0 is raised to 1.
            if (BaseShipCap != 0)
            {
                FInt shipCapRatio = (FInt)BaseShipCap / (FInt)OldStandardShipCap;
                if (BuildScore != 0)
                {
                    BuildScore = ((FInt)BuildScore * shipCapRatio).IntValue;
                    if (BuildScore == 0)
                        BuildScore = 1;
                }
                if (KillScore != 0)
                {
                    KillScore = ((FInt)KillScore * shipCapRatio).IntValue;
                    if (KillScore == 0)
                        KillScore = 1;
                }
            }
        }
        else
        {
            // Level 0 units take fixed scores per ship type. A ship type missing from this table
            // keeps zero scores and fails the checks further down.
            switch (ShipType)
            {
                case ShipType.Remains:
                case ShipType.RallyPost:
                    BuildScore = 1;
                    KillScore = 1;
                    break;
                case ShipType.Mine:
                    BuildScore = 4;
                    KillScore = 12;
                    break;
                case ShipType.Constructor:
                case ShipType.Sensor:
                case ShipType.SpireCivilians:
                case ShipType.MiningShip:
                case ShipType.Science:
                    BuildScore = 11;
                    KillScore = 33;
                    break;
                case ShipType.FabricatorCore:
                case ShipType.FabricatorExperimental:
                case ShipType.FabricatorExperimentalStarship:
                case ShipType.CoreTurretController:
                    BuildScore = 1100;
                    KillScore = 3300;
                    break;
                case ShipType.Colony_Ship:
                case ShipType.Resource:
                case ShipType.Engineer:
                case ShipType.Transport:
                case ShipType.Command_Post:
                case ShipType.WormholeGuardPost:
                case ShipType.AIBeachhead:
                    BuildScore = 18;
                    KillScore = 73;
                    break;
                case ShipType.Gate:
                case ShipType.Advanced_Research:
                case ShipType.Asteroid:
                    BuildScore = 109;
                    KillScore = 356;
                    break;
                case ShipType.Command_Station:
                case ShipType.Heavy_Defense:
                case ShipType.Data_Center:
                case ShipType.Advanced_Factory:
                case ShipType.Launched_Missile:
                case ShipType.Force_Field:
                case ShipType.ResistanceFighter:
                    BuildScore = 203;
                    KillScore = 701;
                    break;
                case ShipType.BrokenGolem:
                case ShipType.Doomsday:
                    BuildScore = 1201;
                    KillScore = 3414;
                    break;
                case ShipType.Golem:
                    BuildScore = 8201;
                    KillScore = 16414;
                    break;
            }
            if (IsSpirecraft)
            {
                BuildScore = 1103 * ShipLevel;
                KillScore = 3419 * ShipLevel;
            }
        }
        // Neinzul regenerator users and mercenaries keep a tenth of their scores, with a floor of
        // 1, so 39 becomes 3 and 5 becomes 1.
        if (CanUseNeinzulRegenerator || IsMercenaryShip)
        {
            if (BuildScore != 0)
            {
                BuildScore /= 10;
                if (BuildScore == 0)
                    BuildScore = 1;
            }
            if (KillScore != 0)
            {
                KillScore /= 10;
                if (KillScore == 0)
                    KillScore = 1;
            }
        }
        // Mobile military, starships and experimental ships can be transported. Heroes, the fallen
        // spire refugee ship, guardians and sentinels cannot.
        if ((DatabaseContent.MobileMilitaryShipTypes[(int)ShipType] || IsStarship || ShipType == ShipType.Experimental) &&
            !IsHeroShip && Type != ForegroundObjectType.FallenSpire_RefugeeShip)
            CanBeTransported = true;
        if (ShipType == ShipType.Guardian || ShipType == ShipType.AISentinel)
            CanBeTransported = false;
        if (IsCapturedOnPlanetOwnershipChange || SwallowsEnemyShips || (ShipAttachmentPoints != null && ShipAttachmentPoints.Length > 0))
            ImmuneToCamouflaging = true;
        // CanBeSwallowed is only ever cleared here, by transportability, swallowing or carrying,
        // guardian status and zero speed.
        if (CanBeSwallowed && !CanBeTransported)
            CanBeSwallowed = false;
        if (SwallowsEnemyShips || TransportCapacity > 0 || (ShipAttachmentPoints != null && ShipAttachmentPoints.Length > 0) ||
            ShipType == ShipType.Guardian || ShipType == ShipType.AISentinel)
            CanBeSwallowed = false;
        if (BaseMoveSpeed <= 0)
            CanBeSwallowed = false;
        // Every initialized type must end with nonzero scores.
        if (BuildScore == 0)
        {
            throw new System.Exception("BuildScore not set for " + Type);
        }
        if (KillScore == 0)
        {
            throw new System.Exception("KillScore not set for " + Type);
        }
        // These only log. A mismatch between placement and self-build time does not stop
        // construction.
        if (BuiltViaDirectPlacement && SelfBuildTime <= 0)
            Debug.Log("SelfBuildTime not set for " + Type + ", which IS built via direct placement.");
        if (!BuiltViaDirectPlacement && SelfBuildTime > 0)
            Debug.Log("SelfBuildTime set for " + Type + ", which is NOT built via direct placement.");
        if (BaseMoveSpeed == 0)
            BaseEngineHealth = ForegroundObject.INFINITE_ENGINE_HEALTH;
        // CanPauseProduction is set in three stages: turrets and starships, then the ship-type
        // switch, then the buy-category rule further down. The later stages can override the
        // earlier ones.
        if (IsTurret || IsStarship)
            CanPauseProduction = true;
        switch (ShipType)
        {
            case ShipType.Heavy_Defense:
            case ShipType.Engineer:
            case ShipType.Golem:
            case ShipType.BrokenGolem:
            case ShipType.Force_Field:
                switch (Type)
                {
                    case ForegroundObjectType.RadarJammer:
                    case ForegroundObjectType.RadarJammerII:
                    case ForegroundObjectType.PlanetaryShieldBooster:
                    case ForegroundObjectType.PlanetaryShieldInhibitor:
                    case ForegroundObjectType.BlackHoleMachine:
                    case ForegroundObjectType.HarvesterExoShield:
                    case ForegroundObjectType.AttritionEmitter:
                    case ForegroundObjectType.BlackHoleMachineNoAIP:
                    case ForegroundObjectType.NewPlanetaryArmorInhibitor:
                        CanPauseProduction = false;
                        break;
                    default:
                        CanPauseProduction = true;
                        break;
                }
                break;
            default:
                if (IsExtendedMobileMilitary)
                    CanPauseProduction = true;
                break;
        }
        if (IsStarship)
            IsImmuneToShotReflection = true;
        if (ShipType == ShipType.Golem)
            IsImmuneToShotReflection = true;
        // A unit that is immune to itself, as GetIsImmune judges it, is also immune to shot
        // reflection.
        if (GetIsImmune(this, this))
            IsImmuneToShotReflection = true;
        // These rules only set the export omission flag. Nothing in this constructor clears it.
        switch (ShipType)
        {
            case ShipType.Astro_Train:
            case ShipType.Command_Post:
            case ShipType.Golem:
            case ShipType.BrokenGolem:
            case ShipType.Command_Station:
            case ShipType.Heavy_Defense:
            case ShipType.Command_Station_Core:
            case ShipType.Avenger:
            case ShipType.WormholeGuardPost:
                IsOmittedFromAttackStrengthExport = true;
                break;
        }
        // Ship modules without a force field are invincible and do not take shield boosts.
        if (ShipType == ShipType.ShipModule && !CreatesForceField)
        {
            IsInvincible = true;
            ImmuneToShieldBoosting = true;
        }
        if (IsStarship || IsTurret)
            IsOmittedFromAttackStrengthExport = true;
        if (!IsExtendedMobileMilitary)
            IsOmittedFromAttackStrengthExport = true;
        if (IsImmuneToTachyonBeams && HasCloaking)
            IsOmittedFromAttackStrengthExport = true;
        // 200,000,000 is compared against raw health, before the divide by 100.
        if (BaseMaxHealth >= 200000000 || IsInvincible)
            IsOmittedFromAttackStrengthExport = true;
        switch (ShipType)
        {
            case ShipType.Mine:
            case ShipType.Remains:
                IsOmittedFromAttackStrengthExport = true;
                break;
        }
        // Units that can never be auto-targeted are immune to attrition.
        if (GetIsEverAutoTargetable() == false)
            ImmuneToAttrition = true;
        // Example: a level 4 starship becomes relative level 5. A level 5 turret would be 6 and is
        // capped at 5. Level 0 stays 0.
        if (RelativeShipLevel < 0) 
        {
            RelativeShipLevel = ShipLevel;
            if (RelativeShipLevel > 0)
            {
                if (IsStarship || IsTurret)
                    RelativeShipLevel++;
                if (RelativeShipLevel > 5)
                    RelativeShipLevel = 5;
            }
        }
        // Non-starships with buy categories cannot pause production, whatever the earlier steps
        // set.
        if (BuyCategories.Length > 0 && !IsStarship)
            CanPauseProduction = false;
        switch (ShipType)
        {
            case ShipType.Command_Station:
            case ShipType.Command_Post:
            case ShipType.Command_Station_Core:
            case ShipType.WormholeGuardPost:
                IsGuardedUnit = true;
                break;
        }
        // Structures, mines, transports, golems, missiles and constructors are immune to
        // paralysis. So are starships and tractor-beam users.
        switch (ShipType)
        {
            case ShipType.Command_Station:
            case ShipType.Resource:
            case ShipType.Sensor:
            case ShipType.Heavy_Defense:
            case ShipType.Mine:
            case ShipType.Gate:
            case ShipType.Astro_Train:
            case ShipType.Command_Post:
            case ShipType.Data_Center:
            case ShipType.Doomsday:
            case ShipType.Transport:
            case ShipType.Golem:
            case ShipType.BrokenGolem:
            case ShipType.Launched_Missile: //missiles
            case ShipType.Force_Field:
            case ShipType.Constructor:
            case ShipType.RallyPost:
            case ShipType.WormholeGuardPost:
                IsImmuneToParalysisAttacks = true;
                break;
            default:
                if (IsStarship)
                    IsImmuneToParalysisAttacks = true;
                else if (TractorBeamRange > 0)
                {
                    IsImmuneToParalysisAttacks = true;
                }
                break;
        }
        switch (ShipType)
        {
            case ShipType.Mine:
            case ShipType.Remains:
                CanMoveThroughForcefields = true;
                CanShootThroughForcefields = true;
                CanBeProtected = false;
                break;
        }
        switch (ShipType)
        {
            case ShipType.Remains:
                CanGive = false;
                break;
        }
        switch (ShipType)
        {
            case ShipType.Astro_Train:
            case ShipType.Golem:
                IsImmuneToBlackHoleMachines = true;
                break;
        }
        // Zenith and Spire types replace the default explosion list with a single colored
        // explosion.
        if (DatabaseContent.IsZenithType[(int)Type])
        {
            SelfExplosionTypes = new ForegroundObjectType[] {
        ForegroundObjectType.ExplosionLargeGreen
    };
        }
        else if (DatabaseContent.IsSpireType[(int)Type])
        {
            SelfExplosionTypes = new ForegroundObjectType[] {
        ForegroundObjectType.ExplosionLargeBlue
    };
        }


        // Units that drop something on death are immune to reclamation.
        if (DropsOnDeath != ForegroundObjectType.Length)
            IsImmuneToReclamation = true;
        // Units with a radius of 120 or more, and force fields, are immune to translocation.
        if (LoneUnitRadius >= 120 ||
            ShipType == ShipType.Force_Field)
            IsImmuneToTranslocation = true;
        if (NumberTractorBeams > 0)
        {
            DoesTryTractorBeams = true;
            IsImmuneToTractorBeams = true;
        }
        if (RebuildsShips || CleansUpRemains || RepairsAllNearby || EngineeringRange > 0)
        {
            AIHidesAtNearestCommandPost = true;
        }
        // Any support, repair, detection or swallowing role makes the unit look for other units
        // besides targets.
        if (ShieldBoostRange > 0 || MunitionsBoostRange > 0 || CloakingBoostRange > 0 || TachyonBeamRange > 0 || RebuildsShips ||
            CleansUpRemains || RepairsAllNearby || EngineeringRange > 0 || ShipType == ShipType.Command_Station || Type == ForegroundObjectType.OrbitalCommandStationMobileBuilderFoldout ||
            SwallowsEnemyShips || ExoShieldShipType != ShipType.Length)
            DoesTryOtherFind = true;
        if (BaseAttackPower <= 0)
        {
            IsDangerousShip = false;
        }
        else
        {
            switch (ShipType)
            {
                case ShipType.Mine:
                case ShipType.Astro_Train:
                case ShipType.Remains:
                    IsDangerousShip = false;
                    break;

            }
        }
        // The deceleration table must cover four times the speed, including the +10 bump. A speed
        // of 50 needs at least 200 entries, or construction throws.
        if (BaseMoveSpeed + BaseMoveSpeed + BaseMoveSpeed + BaseMoveSpeed > DatabaseContent.DecelerationRangeTable1.Length)
        {
            throw new System.Exception("DecelerationRangeTable too small for ship speed: " + BaseMoveSpeed + "!");
        }
        if (AIUsesNonCombatTactics && ShipType == ShipType.Astro_Train)
        {
            AIThreadNeverIssuesOrdersToThis = true;
        }
        // Units with ongoing effects, together with the ship types and named types below, are kept
        // out of cold storage.
        if (AlwaysGetsProcessed || EngineeringRange > 0 || AIUsesNonCombatTactics || IsRegenerator || HasInterplanetaryEffect
            || RebuildsShips || RepairsAllNearby 
            || IsWarpGateReinforce || IsWarpGateWave || SpeedBoostCount > 0 || TachyonBeamRange > 0 || InstaKillsCloakedShips ||
            SwallowsEnemyShips)
            CanBePutInColdStorage = false;
        switch (ShipType)
        {
            //ship type exemptions
            case ShipType.Command_Station:
            case ShipType.Command_Post:
            case ShipType.Remains:
            case ShipType.Command_Station_Core:
            case ShipType.ShipModule:
            case ShipType.WormholeGuardPost:
                CanBePutInColdStorage = false;
                break;
        }
        switch (Type)
        {
            //named exceptions
            //command ships
            case ForegroundObjectType.AICarrier:
            case ForegroundObjectType.AICarrierII:
            case ForegroundObjectType.AICarrierIII:
            case ForegroundObjectType.AICarrierIV:
            case ForegroundObjectType.AICarrierV:
            case ForegroundObjectType.PlanetaryCloaker:
            case ForegroundObjectType.AttritionEmitter:
            case ForegroundObjectType.AlarmPost:
            case ForegroundObjectType.AlarmPostSpecialForces:
            case ForegroundObjectType.SpecialForcesCommandPostNoAIP:
            case ForegroundObjectType.AstroTrainStationNoAIP:
            case ForegroundObjectType.SpecialForcesCommandPost:
            case ForegroundObjectType.AstroTrainStation:
            case ForegroundObjectType.AITroopAccelerator:
            case ForegroundObjectType.GravityDrillStation:
            case ForegroundObjectType.AICoProcessor:
            case ForegroundObjectType.AIBarracks:
            case ForegroundObjectType.SpireCivilianLeaderOutpost:
                CanBePutInColdStorage = false;
                break;
        }
        // Selectable military units must be armed, mobile, able to use wormholes, and neither
        // scouts for listings nor launched missiles.
        if (BaseAttackPower > 0 && 
            BaseMoveSpeed > 0 && 
            !IsScoutForListings && 
            ShipType != ShipType.Launched_Missile &&
            CanGoThroughWormholes)
            IsMilitaryUnitForSelection = true;

        switch (ShipType)
        {
            case ShipType.Golem:
                PatrolsAtRandomWhenNoTargets = true;
                break;
        }
        if (IsStarship && !IsRoamingEnclave && !IsPreservationWarden && !UsesAISubroutineLogic)
            PatrolsAtRandomWhenNoTargets = true;

        // Extended mobile military that do not start as planetary roamers, other than guardians,
        // go into cold storage only while guarding.
        if (IsExtendedMobileMilitary && !BeginsAsPlanetaryRoamer && ShipType != ShipType.Guardian)
            IsColdStorageOnlyWhenGuard = true;
        // Raw health of 1,000,000,000 or more limits player auto-targeting to direct orders, if
        // the unit can be targeted at all.
        if (BaseMaxHealth >= 1000000000 && GetIsEverTargetable() == true)
        {
            PlayerAutoTargetLevel = PlayerAutoTargetLevel.DirectOnly;
        }
        // Ship module speed is forced to 0 only here, so earlier rules such as summary icon,
        // swallowing and engine health saw the speed InitializeType gave. Modules with a force
        // field stay vulnerable to area and line damage.
        if (ShipType == ShipType.ShipModule)
        {
            IsOmittedFromAttackStrengthExport = true;
            IsOmittedFromPlanetarySummaryGuide = true;
            IsImmuneToReclamation = true;
            ImmuneToBeingInstaKilled = true;
            IsImmuneToTractorBeams = true;
            IsImmuneToAreaOfEffectDamage = !CreatesForceField;
            IsImmuneToLineAttackDamage = !CreatesForceField;
            BaseMoveSpeed = 0;
            UsesShipCap = false;
            BaseCanBeRepaired = true;
        }
        if (ShipAttachmentPoints != null && ShipAttachmentPoints.Length > 0)
        {
            CanReceiveConstructionAssistanceUnderFire = false;
        }
        if (ShipType == ShipType.Constructor)
        {
            CannotBePlacedInIconGroup = true;
        }
        if (CreatesForceField)
        {
            IsImmuneToTractorBeams = true;
        }
        if (AIHuntsHumanHomeCommandStations || UsesAISubroutineLogic)
        {
            AIUniqueBehavior = true;
        }
        if (ShipType == ShipType.Command_Station)
        {
            RetryProtectionsImmediatelyAfterLosingForcefieldProtections = true;
            DisallowMultiPlace = true;
        }
        if (HasCloaking && BaseMoveSpeed == 0)
        {
            IsDestroyedWithConstructionOfEnemyCommandStation = true;
        }
        // Scans each eligible category's subtypes for Type. The break leaves only the inner loop,
        // and found stays true once set.
        if (IsEligibleForConstructionTemplates)
        {
            bool found = false;
            foreach (BuyCategory category in buyCategoriesEligibleForConstructionTemplates)
            {
                System.Collections.Generic.List<ForegroundObjectType> subTypes = DatabaseContent.BuyCategories[(int)category].SubTypes;
                for (int i = 0; i < subTypes.Count; i++)
                {
                    if (subTypes[i] == Type)
                    {
                        found = true;
                        break;
                    }
                }
            }
            if (!found) IsEligibleForConstructionTemplates = false;
        }
        if (ShipType == ShipType.ShipModule)
            OverridesAbsoluteAIPerPlanetShipCap = true;
        if (ShipType == ShipType.ShipModule)
            ShouldNeverBeConsideredForCollisionChecks = true;
        // Wardens, roaming enclaves, modules, habitats, transports, barracks and carriers are
        // never scrapped by the AI.
        if (IsPreservationWarden || IsRoamingEnclave || ShipType == ShipType.ShipModule || ShipType == ShipType.NeinzulHabitat || TransportCapacity > 0 || ShipType == ShipType.Barracks || ShipType == ShipType.Carrier)
            AIWillNeverScrap = true;

        switch (ShipType)
        {
            case ShipType.SurveyMarker:
            case ShipType.Shard: //survey shard
            case ShipType.SurveyShip:
            case ShipType.SubspaceReceiver:
            case ShipType.RefugeeShip:
            case ShipType.RefugeeOutpost:
            case ShipType.SpireColonyShip:
            case ShipType.SpireCityFacility:
            case ShipType.SpireExoGalacticTransceiver:
                IsRelatedToFallenSpireSpecialLogic = true;
                break;
            case ShipType.SpireFrigate:
            case ShipType.SpireDestroyer:
            case ShipType.SpireCruiser:
            case ShipType.SpireBattleship:
            case ShipType.SpireDreadnought:
            case ShipType.SpireSuperDreadnought:
                // Spire warships count as fallen spire special logic only when they have a minor
                // faction stance.
                if (MinorFactionStance != MinorFactionStance.None)
                    IsRelatedToFallenSpireSpecialLogic = true;
                break;
        }
        // Units that are unarmed or stationary take no part in event attack tiers.
        if (BaseAttackPower <= 0 || BaseMoveSpeed <= 0)
        {
            EventAttackTier = EventAttackTier.None;
            EventAttackSubTier = EventAttackSubTier.None;
        }
        if (ShouldGrantExperienceToPlayerForNearbyKills || IsHeroShip || SpecialModuleType.GetIsHeroType())
            CanGive = false;
        if (IsHeroShip || SpecialModuleType.GetIsHeroType())
        {
            IsUnaffectedByNegativeEnergy = true;
            if (!PrioritizesSpreadingAcrossTargets)
                ConcentratesSecondaryShots = true;
        }
        // Hero and corvette module types get fixed relative strengths that replace the -1
        // sentinel.
        switch (SpecialModuleType)
        {
            case SpecialModuleType.HeroSmall:
                OverrideRelativeStrengthInCaps = FInt.FromParts(0, 91);
                break;
            case SpecialModuleType.HeroLarge:
                OverrideRelativeStrengthInCaps = FInt.FromParts(0, 250);
                break;
            case SpecialModuleType.CorvetteSmall:
                OverrideRelativeStrengthInCaps = FInt.FromParts(0, 25);
                break;
            case SpecialModuleType.CorvetteLarge:
                OverrideRelativeStrengthInCaps = FInt.FromParts(0, 100);
                break;

        }
        // These fields collapse many separate conditions into single flags.
        HasExoticMoveCase = ShotIsBeamWeapon || ShotIsRailgun || SelfAttritionIfNotNearThisType != ForegroundObjectType.Length
            || ShotIsMelee || ExplosionsEqualsDeath || SelfDestructsAtGravLimit || AutoScrapsAfterThisManySeconds > 0;
        HasExoticRunNextCycleCase = AICoordinatorPoints > 0 || IsScout || BaseKnowledgeProduction > 0 || ShipAttachmentPoints != null || TransportCapacity > 0
            || AutoCreatesOutsidePossibilities != null || AutoCreatesShipsOfThisTechLevelForHybridHives != 0 || UsesAISubroutineLogic
            || BaseAbstractedAutoFactoryBuildPointsPerShip > 0 || IsRoamingEnclave || IsPreservationWarden || IsRelatedToFallenSpireSpecialLogic
            || ChasesAllHumanCommandStations || ShipType == ShipType.ShipModule;
        HasExoticCheckForTargetListUpdateCase = (ExplosionRange > 0 && !AutoTargetsClosest) || (HasCloaking || ShotIsMelee || ExplosionsEqualsDeath || MustBeManuallyTargeted);
        HasAnUncommonAutotargetingComparisonCase =
            ShotIsMelee || ExplosionsEqualsDeath || InstaKillsCloakedShips || InstaKillsLowerShips || AttackParalysisSeconds > 0 || IsReclamator || IsReprocessor;
        // Takes the first matching rule, so a unit that both paralyzes and insta-kills sorts by
        // paralysis.
        if (PrioritizesEngineDamage)
            TargetListSortingType = TargetListSortingType.PrioritizesEngineDamage;
        else if (AttackParalysisSeconds > 0)
            TargetListSortingType = TargetListSortingType.PrioritizesParalysisDamage;
        else if (IsReclamator || IsReprocessor)
            TargetListSortingType = TargetListSortingType.Reclamator;
        else if (InstaKillsLowerShips || InstaKillsCloakedShips)
            TargetListSortingType = TargetListSortingType.InstaKiller;
        else if (ShotIsAreaOfEffect)
            TargetListSortingType = TargetListSortingType.AOE;
        else
            TargetListSortingType = TargetListSortingType.Normal;

        if (CanShootThroughForcefields)
            AIAttacksForceFields = false;

        // Derived only when InitializeType left the Length sentinel. Turrets always end as Turret.
        // A type still unmatched is logged and keeps the sentinel.
        if (HullType == HullType.Length)
        {
            switch (ShipType)
            {
                case ShipType.Lazer_Gatling:
                case ShipType.Deflector:
                case ShipType.Infiltrator:
                case ShipType.Autocannon:
                case ShipType.BeamDrone:
                case ShipType.RailDrone:
                case ShipType.SpiderDrone:
                case ShipType.GravDrone:
                case ShipType.YounglingCommando:
                case ShipType.NeinzulLaserDrone:
                case ShipType.NeinzulNeedlerDrone:
                case ShipType.NeinzulMLRSDrone:
                case ShipType.NeinzulMissileDrone:
                    HullType = HullType.Swarmer;
                    break;
                case ShipType.Raider:
                case ShipType.Sniper:
                case ShipType.Parasite:
                case ShipType.Plane:
                case ShipType.Teleport_Raider:
                case ShipType.Raid_Starship:
                case ShipType.YounglingFirefly:
                case ShipType.YounglingShrike:
                    HullType = HullType.UltraLight;
                    break;
                case ShipType.Cutlass:
                case ShipType.ZenithAutoBomb:
                case ShipType.ZenithChameleon:
                case ShipType.ZenithViralShredder:
                case ShipType.AcidSprayer:
                case ShipType.TeuthidaDrone:
                case ShipType.GravityDrone:
                case ShipType.ImplosionDrone:
                case ShipType.ShredderDrone:
                case ShipType.YounglingNanoswarm:
                    HullType = HullType.CloseCombat;
                    break;
                case ShipType.Fighter:
                case ShipType.Anti_Armor:
                case ShipType.Spider:
                case ShipType.Bulletproof:
                case ShipType.MicroFighter:
                case ShipType.Saboteur:
                case ShipType.NeinzulCombatCarrier:
                    HullType = HullType.Light;
                    break;
                case ShipType.MLRS:
                case ShipType.Teleport_Station:
                case ShipType.SentinelFrigate:
                case ShipType.ZenithParalyzer:
                case ShipType.SpireCorvette:
                case ShipType.ZenithMedicFrigate:
                case ShipType.TackleDroneLauncher:
                case ShipType.ZenithReprocessor:
                    HullType = HullType.Medium;
                    break;
                case ShipType.Tank:
                case ShipType.Bomber:
                case ShipType.Bomber_Starship:
                case ShipType.ZenithDevestator:
                case ShipType.YounglingTiger:
                case ShipType.ZenithSiegeEngine:
                    HullType = HullType.Polycrystal;
                    break;
                case ShipType.Shield:
                case ShipType.Fleet_Starship:
                case ShipType.ExperimentalStarship:
                case ShipType.ProtectorStarship:
                case ShipType.Leech_Starship:
                case ShipType.SubroutineAvatar:
                case ShipType.EnclaveStarship:
                case ShipType.SpireSuperDreadnought:
                case ShipType.RiotStarship:
                case ShipType.SuperHybrid:
                case ShipType.FreeAgentMainShip:
                case ShipType.RefugeeShip:
                case ShipType.SpireFrigate:
                case ShipType.SpireDestroyer:
                case ShipType.SpireCruiser:
                case ShipType.SpireBattleship:
                case ShipType.SpireDreadnought:
                    HullType = HullType.Heavy;
                    break;
                case ShipType.Alien_Starship:
                case ShipType.ZenithElectricBomber:
                case ShipType.ZenithMirror:
                case ShipType.ZenithPolarizer:
                case ShipType.ImpulseReactionEmitter:
                case ShipType.YounglingVulture:
                    HullType = HullType.Neutron;
                    break;
                case ShipType.Scout:
                case ShipType.Scout_Starship:
                    HullType = HullType.Scout;
                    break;
                case ShipType.Raptor:
                case ShipType.EtherJet:
                case ShipType.Vampire:
                case ShipType.Munitions:
                case ShipType.Cloaker_Starship:
                case ShipType.ShieldBooster:
                    HullType = HullType.Refractive;
                    break;
                case ShipType.Electric_Shuttle:
                case ShipType.ZenithBeamFrigate:
                case ShipType.YounglingWeasel:
                    HullType = HullType.Composite;
                    break;
                case ShipType.Cruiser:
                case ShipType.Dreadnought:
                case ShipType.ZenithBombardment:
                case ShipType.GrenadeLauncher:
                    HullType = HullType.Artillery;
                    break;
                case ShipType.Armored:
                case ShipType.Golem:
                case ShipType.BrokenGolem:
                    HullType = HullType.UltraHeavy;
                    break;
                case ShipType.ShipModule:
                    if (CreatesForceField)
                        HullType = HullType.Structural;
                    else
                        HullType = HullType.Turret;
                    break;
                case ShipType.Command_Station:
                case ShipType.Command_Station_Core:
                    HullType = HullType.CommandGrade;
                    break;
                case ShipType.Remains:
                    HullType = HullType.Structural;
                    break;
                case ShipType.Launched_Missile:
                    HullType = HullType.Composite;
                    break;
            }
            if (IsTurret)
                HullType = HullType.Turret;
            if (HullType == HullType.Length)
            {
                Debug.Log("No Armor Type Defined For " + Type);
            }
        }
        // Force field generators cannot receive construction help while under fire.
        if (MaxForceFieldRadius > 0)
        {
            CanReceiveConstructionAssistanceUnderFire = false;
        }
        if (Game.Instance.GameSettings.GetDoesForegroundObjectTypeHaveExplosionSoundSuppressed(Type))
        {
            MakesExplosionSoundOnDeath = false;
        }
        if (!BaseCanBeRepaired)
        {
            BaseEngineHealth = ForegroundObject.INFINITE_ENGINE_HEALTH;
        }
        if (AIEyeBehaviorType != AIEyeBehaviorType.Length)
        {
            CountsForHumanFriendlyMinorFactionEvaluationOfAIStrength = false;
        }
        // Units that can never be auto-targeted do not count toward AI strength, unless they gain
        // invincibility from core guard post protectors.
        if (!GetIsEverAutoTargetable() && !AIGetsExternalInvincibilityWhenCoreAIGuardPostProtectorsExist)
        {
            CountsForHumanFriendlyMinorFactionEvaluationOfAIStrength = false;
        }
        if (BaseEnergyUse > MAX_ARMOR_PIERCING)
        {
            Debug.Log(Type + " Energy use greater than 999999 -- inadvisable");
        }
        // Ship modules with a minor faction stance use no energy.
        if (MinorFactionStance != MinorFactionStance.None
            && ShipType == ShipType.ShipModule)
            BaseEnergyUse = 0;
        if (IsFoldout || EnclosureRelatedType != ForegroundObjectType.Length || ShipType == ShipType.Remains)
        {
            IsOmittedFromReferenceComparison = true;
        }
        // Example: a SelfBuildTime of 10 becomes 5. Values up to 4 are left as they are.
        if (SelfBuildTime > 4)
            SelfBuildTime = SelfBuildTime / 2;
        // Unarmed units without an override or an irreplaceable value contribute zero relative
        // strength in caps.
        if (BaseAttackPower <= 0)
        {
            if (OverrideRelativeStrengthInCaps == (FInt)(-1)
                && IrreplaceableRelativeValue <= 0)
                OverrideRelativeStrengthInCaps = Mat.Zero;
        }

        // Divides raw stats by 100 unless the type opts out. A value of 250 becomes 2 and a value
        // of 50 becomes 1 because of the floor, while 0 and negative values are left untouched.
        if (!DoNotDoDivideBy100Rescale)
        {
            if (BaseMaxHealth >= 1)
            {
                BaseMaxHealth /= 100;
                if (BaseMaxHealth <= 0)
                    BaseMaxHealth = 1;
            }
            if (BaseStartingHealth >= 1)
            {
                BaseStartingHealth /= 100;
                if (BaseStartingHealth <= 0)
                    BaseStartingHealth = 1;
            }
            if (MinRegenerationHealth >= 1)
            {
                MinRegenerationHealth /= 100;
                if (MinRegenerationHealth <= 0)
                    MinRegenerationHealth = 1;
            }
            if (SelfAttritionHealthAmount >= 1)
            {
                SelfAttritionHealthAmount /= 100;
                if (SelfAttritionHealthAmount <= 0)
                    SelfAttritionHealthAmount = 1;
            }
            if (BaseAttackPower >= 1)
            {
                BaseAttackPower /= 100;
                if (BaseAttackPower <= 0)
                    BaseAttackPower = 1;
            }
            if (ReplicatesAtBuildPointCount >= 1)
            {
                ReplicatesAtBuildPointCount /= 100;
                if (ReplicatesAtBuildPointCount <= 0)
                    ReplicatesAtBuildPointCount = 1;
            }
            if (MineDamage >= 1)
            {
                MineDamage /= 100;
                if (MineDamage <= 0)
                    MineDamage = 1;
            }
            if (ExplosionAfterDeathPower >= 1)
            {
                ExplosionAfterDeathPower /= 100;
                if (ExplosionAfterDeathPower <= 0)
                    ExplosionAfterDeathPower = 1;
            }
            if (ExplosionAfterDeathPerUnitMaximum >= 1)
            {
                ExplosionAfterDeathPerUnitMaximum /= 100;
                if (ExplosionAfterDeathPerUnitMaximum <= 0)
                    ExplosionAfterDeathPerUnitMaximum = 1;
            }
            if (BaseArmorRating >= 1)
            {
                BaseArmorRating /= 100;
                if (BaseArmorRating <= 0)
                    BaseArmorRating = 1;
            }
            if (BaseArmorPiercing >= 1)
            {
                BaseArmorPiercing /= 100;
                if (BaseArmorPiercing <= 0)
                    BaseArmorPiercing = 1;
            }
        }
        // Strength is computed from the rescaled values. Both calls write StrengthComputationType,
        // so the value from the second, mark-ignoring call is the one that remains.
        BaseStrength = ComputeStrength(true, out StrengthComputationType);
        BaseStrengthIgnoringMark = ComputeStrength(false, out StrengthComputationType);
        BaseNumberThatFitInOneStrengthIgnoringMark = GetNumberThatFitInOneStrengthIgnoringMark();

        // Runs last, after every derived value and both strength values are in place.
        ComputeUnitScaleAlternates();
    }
}
