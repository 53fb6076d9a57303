public partial class ForegroundUnitTypeImmutable
{
    /// <summary>
    /// Fields here are public and writable, and one instance is shared by every unit of the type,
    /// so any write made after loading changes all of those units at once. If BaseArmorPiercing is
    /// tripled into ArmorDamageStrength as described below, this ceiling becomes 999999 * 3 =
    /// 2,999,997, which still fits in an int.
    /// </summary>
    public const int MAX_ARMOR_PIERCING = 999999;
    /// <summary>
    /// The old and new standard caps differ by 4 (196 - 192). 196 is not a multiple of
    /// SmallestScalingCapIncrement, since 196 / 8 = 24.5.
    /// </summary>
    public const int OldStandardShipCap = 196;
    /// <summary>
    /// 192 divides evenly into 24 steps of 8, so the new standard cap lands exactly on this
    /// increment.
    /// </summary>
    private const int SmallestScalingCapIncrement = 8;
    private const int TemporaryCapPaddingIncrement = 1;
    /// <summary>
    /// Both standard caps are public constants. Changing either one changes every place that
    /// compares against it, with no field here to soften the change.
    /// </summary>
    public const int NewStandardShipCap = 192;

    public ForegroundObjectType Type;
    public ForegroundObjectType EnclosureRelatedType;
    /// <summary>
    /// This field has the same name as its type, which C# allows. Inside this class the bare name
    /// refers to the field, so the enum's members must be reached through the type in a way the
    /// compiler resolves as the type, not the field.
    /// </summary>
    public ShipType ShipType;
    public ShipType IntelShipTypeEnemyTeam;
    public ShipType IntelShipTypeMyTeam;
    public int BaseMoveSpeed;
    public int AttritionDamagePerSecond;
    public int AttackRangeOuter;
    public int AttackRangeGuardOuter;
    /// <summary>
    /// Nothing in this class derives AttackRangeOuterAndRadius or the 5X value from
    /// AttackRangeOuter. Whatever fills these fields must keep all three consistent, or they will
    /// silently disagree.
    /// </summary>
    public int AttackRangeOuterAndRadius;
    public int AttackRangeOuterAndRadius5X;
    public int AggregateTargettingInclusionRadius;
    public int DamageMultiplierOnEnemyPlanets;
    /// <summary>
    /// Nothing here ties this value to its ShouldSetOnCreation_ flag. The flag only decides whether
    /// the value is also applied on creation, so the two must be set together.
    /// </summary>
    public int MovementCausesAbilityRechargeCounterToBeSetTo;
    public bool ShouldSetOnCreation_MovementCausesAbilityRechargeCounterToBeSetTo;
    public bool MovementCausesReloadTimeToBeSetToMax;
    public bool AggregateTargettingIncludesAllOnPlanet;
    public bool AggregateTargettingRollsCopiedLists;
    public bool CanSetGatherPoint;
    public bool CanNotSetGatherPointDespiteBuyMenu;
    public bool PlayersSkipAttackingIfHasNotBeenAngered;
    public bool PlayersSkipAttackingIfHasNotBeenAngeredAndIsGuarding;
    public bool ChecksForAutomaticFreeUpgrading;
    public bool SpeedDoesNotScaleUpWithCombatStyle;
    public bool SpeedIsAbsolutelyPositivelyNotSupposedToBeChangedOutsideInitializeType;
    public bool StartWithRandomRotation;
    /// <summary>
    /// Used for ships that may want to chase but not if that will take forever or if they strayed too far
    /// from their initial point. If this is 1, then it will just be set to half the radar range, so this is not
    /// really required unless they need something different than that
    /// </summary>
    public int TargetSeekRange;
    /// <summary>
    /// Used under several cases, retreat is the most obvious
    /// </summary>
    public int RetreatRange;
    public bool IsMassiveShip;
    /// <summary>
    /// This flag makes the ship ignore the "I prefer to attack mobile units in FRD" all-around for AI and players
    /// </summary>
    public bool DoesNotPreferMobileTargetsInFRD;

    /// <summary>
    /// Any ship that damages us is eligible to be attacked, (if we only have one target list and not several)
    /// unless that ship is one of these
    /// </summary>
    public System.Collections.Generic.List<ShipType> AbsolutelyPrefersTheseTargetShipTypesIfAvailable;
    public int PlanetOnlyNuclearExplosionAfterSeconds;
    public bool AttackIncreasesAsTargetHealthPercentGoesDown;


    /// <summary>
    /// LoneUnitRadius, its circle, the 2X value and the Times100 value are stored separately. For a
    /// radius of 40, the companions should hold 80 and 4000, and the circle should use 40. Changing
    /// only the radius leaves the others stale.
    /// </summary>
    public int LoneUnitRadius;
    public Circle LoneUnitRadiusCircle;
    public int LoneUnitRadius2X;
    public int LoneUnitRadiusTimes100;
    public int CollisionShiftBy;
    public int ClosesAttackDistanceTo;
    public int BaseArmorRating;
    /// <summary>
    /// This field shares its name with its type, as ShipType does above.
    /// </summary>
    public HullType HullType;
    /// <summary>
    /// you want this for warpgates if you are human
    /// </summary>
    public bool IsHumanWarpGate;
    public int ParalyzesCreatedShipsFromQueueForSeconds;
    public int BaseMaxHealth;
    public bool UsingCapHealthBalanceComputation;
    public int MinRegenerationHealth;
    public int BaseStartingHealth;
    public int MineDamage;
    public int BuildScore;
    public int KillScore;
    public int KillNegativeAIProgression;
    public int PositiveAIProgressionOnDeath;
    public int PositiveAIProgressionOnDeathAIOnly;
    public int AIPFloorIncreaseOnDeathIfNonLazyAI;
    public int TriggersExoOfThisBudgetOnDeathIfNonLazyAI;
    public int TriggersExoOfThisBudgetTimesAIPOnDeathIfVengefulAI;
    public int OnDeathTriggersExoOfThisBudgetTimesAIPIfSharkPlotIsOn;
    public int OnDeathAIPIncreaseIfSharkPlotIsOn;
    public int OnDeathSharkPointIncreaseIfSharkPlotIsOn;
    public int BasePositiveAIProgressionOnMetamorphosis;
    public int AIReinforceBonus;
    public bool OnlyAppliesAIReinforceBonusOnceForThisType;
    /// <summary>
    /// This causes the object to be eligible to spawn in the mercenaries system, otherwise it can't.
    /// </summary>
    public bool IsMercenaryShip;
    public int TransportCapacity;
    public int TransportUnloadsPerGameSecond;
    public bool TransportUnloadsShipsAtHalfReloadTimeInsteadOfFull;
    public bool CannotScrapOnEnemyPlanet;
    public int EngineeringRange;
    public int SecondaryEngineeringRange;

    /// <summary>
    /// If this is true and you have no AFO built, it can't be done, period.
    /// </summary>
    public bool RequiresConstructionModuleFactory;
    public GameImage NicheImage;
    public int NicheImageYOffsetOnFullsize;
    public bool CanBeTransported;
    public bool ShowIconOnIntelSummary;
    public bool InterferesWithSupply;
    public bool OmitMarkNumerals;
    public bool UseMaturityToPickMarkNicheIcon;
    public bool AIAlwaysChoosesStronglyDefendedTarget;
    public bool AITreatsCommandStationAsHighestPriority;
    /// <summary>
    /// This is a giant flag that just means "hey, we've got somethine not here handled in a simple data way, but
    /// complex from a special AI perspective, we need to avoid more generic logic for this unit type" basically
    /// </summary>
    public bool AIUniqueBehavior;
    public bool AIProvidesExternalInvincibilityForAICommandStations;
    public bool AIGetsExternalInvincibilityWhenCoreAIGuardPostProtectorsExist;
    public bool AIDoNotAttackIfItCanHitYou;
    public bool BlocksShipsFromEnteringTransport;
    public int AIStrongestAgainstPriority;
    public bool RequiresSupply;
    public bool RequiresSupplyToOperate;
    public bool ShouldCauseDoubleConfirmationOfScrapping;
    public bool ScrapsInefficiently;
    public bool IsUnaffectedByNegativeEnergy;
    public bool CanPauseProduction;
    /// <summary>
    /// Normally, you can pause building something, (even a graveyard factory) while it is self-building something, EXCEPT
    /// if this flag is set.
    /// </summary>
    public bool CannotBePausedEvenWhileSelfBuilding;
    public int IrreplaceableRelativeValue;
    public bool IsIrreplaceableOnlyIfAIHasLocalSuperiority;
    public bool AIAttacksForceFields;
    public bool AIHuntsHumanHomeCommandStations;
    public bool SendsChatMessageOnCreation;
    public bool AIWillNeverScrap;
    public bool OverridesAbsoluteAIPerPlanetShipCap;
    public bool AutomaticallyDiesIfProtectingNothingAndNotOnAIPlanet;
    public int AICoordinatorPoints;
    public AICoordinatorType AICoordinatorType;
    public bool UsesAISubroutineLogic;
    public AISubroutineType DefaultSubroutine;
    public ForegroundObjectAnimator Animator;
    public Circle FarZoomCircle;
    public bool IsStackedOnPriorBuyEntry;
    public bool PrioritizesEngineDamage;
    public bool PrioritizesSpreadingAcrossTargets;
    public bool AlwaysUsesFocusFire;
    public bool IsTurret;
    public bool IsStarship;
    /// <summary>
    /// you may want to just reference both of these separately, but if you're blasting someone who is in the Fleet or the Bonus Fleet
    /// </summary>
    public bool IsTriangleOrBonusFleetShip;
    public bool IsNonTriangleBonusFleetShip;
    public bool IsUnableToHitFleetShips;
    public bool IsUnableToHitNonStarships;
    /// <summary>
    /// Shots which are entering a forcefield network and aren't targetting whatever police the forcefield
    /// will automatically stop directed shots aimed at anything guarded by the forcefield, thus splashing the damage instead
    /// </summary>

    public bool DoesSplashDamageToAllEnemyUnitsUnderHitForcefieldNet;
    public bool ImmuneToPlasmaSiegeSplashDamage;
    public bool IsMajorWeapon;
    public bool IsSpirecraft;
    public bool IsSpireFleetShip;
    public bool PatrolsAtRandomWhenNoTargets;
    public bool DoesNotMoveToPursueUnlessOrderGivenByPlayer;
    public int BaseEnergyProduction;
    public int ShadowCapacitorCost;
    /// <summary>
    /// If the you enter a brownout state, then this item will draw less energy.
    /// </summary>
    public bool UsesLessEnergyInLowPowerMode;
    /// <summary>
    /// This is for Dyson Pulses in particular
    /// </summary>
    public bool IsActuallyFreeToBuild;
    public int BaseMetalProduction;
    public int BaseMetalCost;
    public int BaseOtherMetalProduction;
    public int BaseOtherMetalCost;
    public int BaseKnowledgeProduction;
    public bool UsesSpireArchiveKnowledgeProductionRules;
    public bool IsActuallyInstantBuild;
    public bool RegenHappensPerFrameInsteadOfPerSecond;
    /// <summary>
    /// BaseRegenPerSecond10X is a separate stored field, so it must be kept in step with this one.
    /// For example, a regen of 15 per second pairs with 150.
    /// </summary>
    public int BaseRegenPerSecond;
    public int BaseRegenPerSecond10X;
    public int BaseGetsEatenPerSecond;

    //boosters themselves
    public int BaseLoneUnitCircularAreaForPurposesOfBoostCapacityCalculation;
    public int BaseMunitionsBoostCircularArea;
    public int BaseShieldBoostCircularArea;

    //autocreators
    public int BaseAutoCreateAtBuildPointCount;
    public bool GainsBuildPointsWhenTakesDamage;
    public bool DoesAutoCreationEvenInAbsenceOfEnemyUnits;
    public bool OnlyIncrementsBuildPointsWhenOnAlertedPlanet;
    /// <summary>
    /// This breaks a lot of balance if you do it for enemy ships, but for mercs it is fine.
    /// </summary>
    public bool PassesTargetListToAutoCreatedUnits;
    public int AutoScrapsAfterThisManySeconds;
    public ForegroundObjectType OnScrap_ContributesHealthTo;
    public int OnDeath_DoesThisManyAutoCreationCyclesImmediately;
    public int BaseAbstractedAutoFactoryBuildPointsPerShip;
    public int BaseAbstractedAutoFactoryMaxShipsQuasiStored;
    public int BaseAbstractedAutoFactoryMinimumShipsForSpawn;
    public bool IsFastDroneLauncher;
    public int InternalRegenSecondsToTake;
    public bool RegenOnlyHappensOnHigherMarkAIWorlds;
    public bool RegenOnlyHappensOnHumanWorlds;
    public bool RequiresFriendlyPlanetWithSupplyToRegen;
    public bool SelfAttritionAcceleratesWhenTractorsOrBeamsAreActive;

    /// <summary>
    /// This allows a unit to have a secondary (non-configurable) attack that only gets shot every nth shot of the main weapon
    /// </summary>
    private int NumberSecondaryShots;
    /// <summary>
    /// This by defintion does not require you to have any need for NumberSecondaryShots, building that constructor just
    /// grants an additional secondary shot for every nth carrier list entry.
    /// </summary>
    public int GainsOneSecondaryShotPerThisManyCarrierListEntries;
    /// <summary>
    /// This by defintion does not require you to have any need for NumberSecondaryShots, building that constructor just
    /// grants an additional secondary shot for every nth carrier list entry.
    /// </summary>
    public int GainsOneSecondaryShotPerThisManyTransportedUnits;

    /// <summary>
    /// This allows a unit to fire extra tractor beams that are not configurable from equipment 
    /// </summary>
    public int NumberTractorBeams;
    /// <summary>
    /// This allows a unit to have a tractor beam that can grav-lock objects to it
    /// </summary>
    public int GravitationalBeamRange;
    /// <summary>
    /// This allows a unit to have a gravitational beam that limits how fast ships can move within range 
    /// </summary>
    public int GravitationalBeamMaxSpeed;
    /// <summary>
    /// This allows the unit to slow down enemy ships within a radius by the given factor 
    /// </summary>
    public bool ReducesEnemySpeedByEighteenPointSevenFivePercent;
    /// <summary>
    /// This allows the unit to slow down enemy ships within a radius by the given factor 
    /// </summary>
    public bool ReducesEnemySpeedByThirtySevenPointFivePercent;
    /// <summary>
    /// This allows the unit to slow down enemy ships within a radius by the given factor 
    /// </summary>
    public bool ReducesEnemySpeedByFiftyPercent;
    /// <summary>
    /// This allows the unit to speed up friendly ships within a radius by the given factor 
    /// </summary>
    public bool IncreasesAllySpeedByOneHundredPercent;
    /// <summary>
    /// This allows the unit to speed up friendly ships within a radius by the given factor 
    /// </summary>
    public bool IncreasesAllySpeedByTwoHundredPercent;
    /// <summary>
    /// This item prevents enemy galaxy gate hopping and wormholing. Each command unit can only protect on planet, in a
    /// system with a command station, or (if it is a local planet command unit) one link away, (but not if enemy command station
    /// is on that next planet or system)
    /// </summary>
    public bool PreventsEnemyTeleportation;
    /// <summary>
    /// This item prevents galaxy gate hopping and wormholing entirely regardless of team
    /// other negatives and balance considerations apply, (hence iconic status in game balance)
    /// </summary>
    public bool PreventsAllTeleportation;
    /// <summary>
    /// This makes a ship less attackable for a certain amount of time, (has to be zero to start with, and if its
    /// zero you can't attack it automatically, even if its right next to you)
    /// </summary>
    public int InvisibilityCloakTimer;
    public int TractorBeamRange;
    public bool TractorBeamsDoParalysisDamage;
    public int TachyonBeamRange;
    public int MunitionsBoostRange;
    public int SimultaneousMunitionsBoostCap;
    public int ShieldBoostRange;
    public int CloakingBoostRange;
    public bool HasSuperCloakingBooster;
    public bool ReflectsIncomingAttacks;
    public bool ImmuneToRadarDampening;
    public bool ImmuneToGravity;
    public bool ImmuneToSpeedBoosting;
    public bool ImmuneToAttrition;
    public bool AIIsActiveGuard;
    public int SpeedBoostCount;
    public int ExplosionRange;
    public int ExplosionAfterDeathRange;
    public int TachyonSecondsOnDeath;
    public int AttackParalysisSeconds;
    public bool ShotsResetAttackRecharge;
    public int AreaOfEffectPlanetChargeTime;
    public AreaOfEffectStaggerType AreaOfEffectPlanetChargeStaggerType;
    public ForegroundObjectType SelfAttritionIfNotNearThisType;
    public ForegroundObjectType CanSpawnShipsAtIntragalacticWarpGate;
    public int SelfAttritionHealthAmount;
    public bool IsSelfAttritionPreventer;
    public Expansion AssociatedExpansion;
    public ForegroundObjectType ExplosionType;
    public ForegroundObjectType ExplosionAfterDeathType;
    public ForegroundObjectType SimulationType;
    public ForegroundObjectType LoadedNameType;
    public ForegroundObjectType LoadedDescriptionType;
    public ForegroundObjectType LoadedCloseZoomImageType;
    public ForegroundObjectType NameAddendumTextType;
    public ForegroundObjectType BuildLimitedToType;
    public ForegroundObjectType MustBeBuiltOnAndConsumes;
    public int BuildLimitedToCount;
    public MinorFactionStance MinorFactionStance;
    public SplinterFactionType SplinterFactionType;
    public bool CannotBeNonMinorFaction;
    public bool AutoBuildsLimitedToTypeWhenComplete;
    public bool MustNeverBeAbleToFreeAIShips;
    public bool IsUnhittableByShipsThatShouldNotFreeAIShips;
    public bool IsUnableToHitTractorImmuneShips;
    public bool ShouldNotBeAutoAssistedDuringSelfBuilding;
    public bool BuildQueueShouldObeyGarrisonConstraints;
    public bool HasWarpDetection;
    public bool HasAdvancedWarpDetection;
    public bool IsInvincible;
    public bool DoesNotCareWhetherAPotentialTargetIsLowPower;
    public bool ShowMinimumHoverInfo;
    public bool BuiltViaDirectPlacement;
    public bool CanAutoPlaceAtPlanet;
    /// <summary>
    /// This field is private and shares its name with its type. Code outside this class cannot read
    /// it directly.
    /// </summary>
    private PlayerAutoTargetLevel PlayerAutoTargetLevel;
    public bool ImmuneToMunitionsBoosting;
    public bool ImmuneToShieldBoosting;
    public bool IsGeneralLowPriorityTarget;
    public bool VeryLowPriorityTarget;
    public bool VeryLowPriorityTargetToChivalricAI;
    public bool AILowPriorityTarget;
    /// <summary>
    /// This causes all processing for this unit type to be skipped - for processing when commands aren't in radar range
    /// </summary>
    public bool IsAllProcessingSkipped;
    /// <summary>
    /// This causes the unit to be  skipped entirely for purposes of sensing for threats or checking anything else it could attack
    /// </summary>
    public bool IsSkippedFromEnemyUnitChecking;
    public bool UsesBasicSavegameFormat;
    public bool IsReclamator;
    public bool IsReprocessor;

    /// <summary>
    /// This is the ability that adds back a ton of content to ships
    /// </summary>
    public bool IsOverloader;
    public bool IsZombieReclamator;
    public bool IsUnableToHitNonReclaimableShips;
    public bool IsUnableToHitNonMobileMilitary;
    public bool IsUnableToHitCoreShips;
    public bool IsUnableToHitHeroShips;

    public bool IsVampire;
    public bool IsRegenerator;
    public bool AlwaysDiesWhenProvidingRegeneration;
    public bool HasInterplanetaryEffect;
    public bool SkipFarZoomColorization;
    public bool RepairsAllNearby;
    public bool RepairsAndAssistsForFree;
    public int SimultaneousRepairCap;
    public bool HasMineAvoidance;
    public bool MovesLikeACow;
    /// <summary>
    /// I broke this up into two tiers of control now, both to not make things two powerful and for efficiency purposes
    /// </summary>
    public bool UsesTeleportation;
    public bool UsesAdvancedTeleportation;
    public bool AIAlwaysStrikeStrongestAgainst;
    public bool AIUsesBullheadedTargeting;
    public int BullheadedTargetingValue;
    public bool AIIgnoresInMiddleOfLargeBattle;
    /// <summary>
    /// We should not command these actively,
    /// but obviously they will try to murder 
    /// things they run into during a random patrol
    /// </summary>
    public bool AIIgnoresExceptAsTargetOfOpportunity;
    public HackerType HackerType;
    public bool CanBeDestroyedBySabotage;
    public bool HasCloaking;
    public bool LosesCloakingWhenFriendlyCommandStationDies;
    public bool IsAbsolutelyPositivelyAlwaysCloaked;
    public int CloakingBoosterCount;
    public bool IsOmittedFromAttackStrengthExport;
    public bool IsOmittedFromReferenceComparison;
    public bool IsOmittedFromPlanetarySummaryGuide;
    public bool IsInvisibleToTechPrototypeSelection;
    public bool IsSkippedInStrongWeakXML;
    public bool IsImmuneToTractorBeams;
    public bool IsImmuneToTachyonBeams;
    public bool IsImmuneToReclamation;
    public bool CanUseNeinzulRegenerator;
    public bool IsImmuneToParalysisAttacks;
    public bool CanMoveThroughForcefields;
    public bool CanShootThroughForcefields;
    public bool IsImmuneToMissiles;
    public bool IsImmuneToDarkMatter;
    public bool IsImmuneToAntimatterBombs;
    public bool IsImmuneToSnipers;
    public bool IsImmuneToBlades;
    public bool IsImmuneToFusionCutter;
    public bool IsImmuneToMassDriver;
    public bool IsImmuneToArtillery;
    public bool IsImmuneToAreaOfEffectDamage;
    public bool IsImmuneToWarheadDamage;
    public bool IsImmuneToImmunityToAreaOfEffectDamage;
    public bool IsImmuneToLineAttackDamage;
    public bool IsImmuneToShotReflection;
    public bool IsImmuneToNuclearExplosions;
    public bool IsImmuneToBlackHoleMachines;
    public bool IsImmuneToTranslocation;
    /// <summary>
    /// The majority of AOE weapons cannot shoot AOE immuned targets directly, this overrides that
    /// </summary>
    public bool CanShootAOEImmuneTargetsDirectly;
    public bool IsSelfDamaging;

    /// <summary>
    /// If this is true, the unit must be moving faster than 2.5 when it dies, (which is exactly 50% of max speed) or else it won't die from self-damage.
    /// </summary>
    public bool SelfDamageShouldDestroyUnit;
    /// <summary>
    /// If this is true, the unit in question will self-destruct and at time of death will have taken 50% of its max health plus one exactly. 
    /// </summary>
    public bool SelfDamageShouldDoExactly50PercentPlusOneOfMaxHealthToUnit;
    public bool IsGuardedUnit;
    public bool AbsorbsEMPs;
    public bool ImmuneToEMPs;
    public int EMPSecondsOnDeath;
    public int EMPSecondsOnWormholeEmergeOrEntranceEnemyOnly;
    public bool NukePlanetOnWormholeEmergeEnemyOnly;
    public bool SpawnsShipsOnDeath;
    public bool SpawnsResourcesOnDeath;
    public bool ExplosionsEqualsDeath;
    /// <summary>
    /// If this is set to -1, it is intended to be set to the health of the unit
    /// </summary>
    public long ExplosionAfterDeathPower;
    public int ExplosionAfterDeathPerUnitMaximum;
    public bool ExplosionAfterDeathDestroysSalvage;
    public bool ExplosionAfterDeathPrefersToughestTargets;
    public bool ExplosionsEqualsDeathHurtsFriendly;
    public bool SelfDestructsAtGravLimit;
    public bool CannotBeRebuiltWithoutCommandStation;
    public bool IsDestroyedWhenNoGuardPosts;
    public bool IsDestroyedWithCommandStation;
    public bool DescriptionIncludesAIBonusTypesFromThisPlanet;
    public bool ProtectsCoreAIGuardPosts;
    public bool AllAreDestroyedWhenAnyAreDestroyed;
    public bool LastIsDestroyedWhenOnlyOneRemains;
    public bool IsInvulnerableExceptInPresenceOfEnemyCommandStation;
    public bool IsDestroyedWithConstructionOfEnemyCommandStation;
    /// <summary>
    /// A value of 0 doesn't do anything and won't flag on-death checks to occur, just set to higher than 0 to turn it on
    /// </summary>
    public int NuclearExplosionLevelOnDeath;
    /// <summary>
    /// If this is true, then when you capture a planet with this object on it, you own the object as well.
    /// </summary>
    public bool IsCapturedOnPlanetOwnershipChange;
    /// <summary>
    /// If we were just planet-captured and our master type enum isn't the same as the hacker type,
    /// we die if we aren't given this as our hacker type.
    /// </summary>
    public HackerType DiesOnPlanetOwnershipChangeIfNotHackedWith;
    /// <summary>
    /// This allows a plot to be 'copied' when the human player captures a planet. Useful for things like parasites.
    /// </summary>
    public bool ReplicatesForEachHumanPlayerWhenCaptured;
    /// <summary>
    /// If this is not null, then unless there is a deciding condition at the game instance level, when the unit dies
    /// on an offplanet map, it is being moved back to a planet and placed at the warp gate there
    /// <para>This is not necessarily akin to testing the enum directly since the unit may determine there is still a fight
    /// and not move at all</para>
    /// </summary>
    public ForegroundObjectType FoldsOutIntoOneOfThesePerPlayerInWonOffroadSpace;
    public int OnDeathPreventsConstructionProgressOnHumanCommandStationForThisManySeconds;
    public bool IsFoldout;
    /// <summary>
    /// This causes the ship to instakill ships one type lower than it if it hits them, and 
    /// to instakill non-ships if they have the ArmorAndShieldsMakesUnitInvincibleToDamageUnderAntimatterStrengthOfThis
    /// less than or equal to exactly the ArmorPiercing of this unit
    /// </summary>
    public bool InstaKillsLowerShips;
    /// <summary>
    /// This just causes instakilling of cloaked ships when hit, but not lower than ourselves if we are also InstaKillsLowerShips.
    /// </summary>
    public bool InstaKillsCloakedShips;
    /// <summary>
    /// This just causes instakilling of warheads only - theoretically no other kind of attack should have a chance of hitting them
    /// </summary>
    public bool InstaKillsWarheads;
    public bool ShouldNotContributeKillsToDarkSpire;
    /// <summary>
    /// This is usually used for the 'capture a human champion' and it causes it to show correctly in planetary guides as
    /// well as causing the automatic dialogue popup to open when you capture a planet. It is a pretty underused ability otherwise.
    /// </summary>
    public bool UnlocksShipTypeOnCapture;
    /// <summary>
    /// This is usually used for the 'capture a human champion' and it gives the player a little bit of reward knowledge
    /// for capturing the spire ship. Doesn't really have to be one if it doesn't have UnlocksShipTybe set to true, (it't just UI)
    /// might as well as people get automatically notified about it, but its flexible.
    /// </summary>
    public int KnowledgeGainOnCapture;
    public int AlternateChampionUnlockMagnitudeOnCapture;
    /// <summary>
    /// This is used for various things where you dump out a unit for the AI onto jump galaxies, and also the worlds that are
    /// built for you as a human combat tester. It causes extra descriptive text for spectator mode.
    /// </summary>
    public bool BeginsAsPlanetaryRoamer;
    /// <summary>
    /// This is the only important armor penetration number - used to prevent hitting units that you can't reasonably hit due to not being strong enough.
    /// <para></para>
    /// We only use BaseArmorPiercing, used to determine what types you can hit.
    /// This is then tripled into the ArmorDamageStrength field for internal use!
    /// </summary>
    public int BaseArmorPiercing;
    /// <summary>
    /// This num,ber it is 3x of the externalized BaseArmorPiercing;
    /// This is the only important armor penetration number - used to prevent hitting units that you can't reasonably hit due to not being strong enough.
    /// <para></para>
    /// We only use BaseArmorPiercing randomization, used to determine what types you can hit.
    /// </summary>
    public int ArmorDamageStrength;
    public int RadarDampeningRange;
    public bool IsWarpGateWave; //this causes the ship to be able to spawn in mission EventAttackWarpGate
    public bool IsWarpGateReinforce;
    public bool IsWarpJammer;
    public bool IsAtBottom;
    public bool IsOmittedFromControlGroupSelection;
    public bool AIUsesNonCombatTactics;
    public bool AIThreadNeverIssuesOrdersToThis;
    /// <summary>
    /// Many units sit and wait for stuff, but don't if this flag is set.
    /// </summary>
    public bool AIClosesOnTargets;
    /// <summary>
    /// Don't auto-assign this to one thing, but just hand them one or two manually;
    /// </summary>
    public bool MustBeManuallyTargeted;
    /// <summary>
    /// This flag makes it so that in the FindNextDestination step, minor factions will default to planet-first
    /// instead of sometimes doing exactly that. Planet-only can be achieved by giving the unit type no
    /// other destinations associated with it.
    /// </summary>
    public bool MinorFactionGetsDistractedInFRD;
    public bool AlwaysDoesAtLeastOneDamage;
    public int FarZoomCircleSize;
    public bool IsScout;
    /// <summary>
    /// Because it just doesn't work since I don't have any interface for changing orders for the scout AI type
    /// </summary>
    public bool IsScoutForListings;
    public bool RespondsToBraveScoutControl;
    public bool RespondsToBraveCloakerStarshipsControl;
    public bool RespondsToBraveEnclaveStarshipsControl;
    public bool RespondsToBraveMobileSpaceDockControl;
    public bool IsMilitaryUnitForSelection;
    /// <summary>
    /// This unit will pick up and go almost immediately if it gets to a wormhole and it belongs to another planet
    /// </summary>
    public bool EvadeAtWormholeEnds;
    /// <summary>
    /// This makes it disappear from Planetary guides, which is usually for humans because they usually shouldn't see these
    /// </summary>
    public bool IsBlind;
    /// <summary>
    /// This is started by the boolean to hide this from planetary summary, but will still show if there is someone else with a valid ship there
    /// </summary>
    public bool DoesNotShowOnPlanetarySummaryUnlessPlayerHasSomeVisibility;
    /// <summary>
    /// This means that the AI can build this, and so it should be counted by other AI units, and farmed by support/repair creeps
    /// </summary>
    public bool IsOfficialMobileMilitary;
    /// <summary>
    /// This means that the AI might build this, and so it should be counted by other AI units, and farmed by support/repair creeps
    /// </summary>
    public bool IsExtendedMobileMilitary;
    /// <summary>
    /// This means that the AI will never ever use this unless there is a procedure, (handwritten program) to allow it, and so it shouldn't be counted by other AI units,
    /// or farmed by support/repair creeps.
    /// </summary>
    public bool IsUnofficialMobileMilitary;
    public SummaryIconType SummaryIconType;
    public bool CollidesWithDestination;
    /// <summary>
    /// This is usually just controlled by death, not capturable - and not hittable
    /// </summary>
    public bool IsCapturableBad;
    public bool IsCapturableGood;
    public bool CreatesEventFlareAlways;
    //This is mostly specialized at icons for autocreate being enabled or not
    public bool CreatesEventFlareIfMinorFaction;
    public bool IsCapturableOnePerPlanet;
    public bool UsesCamouflageWhenNotMoving;
    public bool ImmuneToCamouflaging;
    public bool ImmuneToCloaking;
    public bool IsMinorFactionSelectable;
    public bool SkipDetailsExceptOfFirstIconInPlanetarySummary;
    public bool SkipNonDescriptionDetailsExceptOfFirstIconInPlanetarySummary;
    public int EngineDamageStrength;
    public int ReplicatesAtBuildPointCount;
    public bool StoresDetonationPowerByAttacking;
    public int StoresDetonationPower_MaxAdditionalPartMultiplier;
    public int StoresDetonationPower_MaxTargets;
    public int CounterShooterRadius;
    public int MaxForceFieldRadius;
    public int CollisionPriority;
    public bool AbsolutelyShouldNotMoveOnLoad;
    public bool RebuildsShips;
    public bool ShouldBeRebuiltEvenInABrownout;
    public bool CleansUpRemains;
    /// <summary>
    /// This causes the unit to swallow enemy ships that have been destroyed - like a greedy little vacuum
    /// </summary>
    public bool SwallowsEnemyShips;
    /// <summary>
    /// This makes the planet eat ships as well, as long as they are unalived. It does not disintegrate those ships 
    /// according to its special setting. This is used, (probably now the only thing actually), for ScannerCrystals.
    /// <para></para>Only the ScannerCrystal is set up to have it's ships drain power constantly, so not going to 
    /// make it a general boolean until I make another graveyard that can do that...
    /// </summary>
    public bool SwallowsEnemyStarshipsOnly;
    public bool DrawsPowerFromSwallowedEnemyShips;

    /// <summary>
    /// Units with the photon lance style weapon can use the incoming beams to damage planets
    /// </summary>
    public int BeamWeaponLevel;

    /// <summary>
    /// This causes each attack to consume an equal result of the total amount of planet damage done by the
    /// shot instead of the normal behavior which degrades the beam strength without actually destroying the beam
    /// </summary>
    public bool BeamWeaponStrengthConsumedByDoingDamage;
    public bool BeamWeaponUsesPerFrameLogic;
    /// <summary>
    /// This allows a beam weapon to change direction even if it has only half its stored power,
    /// so long as the reaimable shot goes with the flow of the direction it was originally going.
    /// </summary>
    public bool BeamWeaponUsesReaimablePhotonLanceLogic;
    public bool BeamWeaponAdjustsWithRotation;
    public bool DoesTryTractorBeams;
    public bool DoesTryOtherFind;
    public bool DoesTryOtherFindEvenWhenInStandDown;
    public bool AIHidesAtNearestCommandPost;
    public bool AngersAICommandStations;
    public bool CanBeCloakingInstaKilled;
    /// <summary>
    /// This is mainly used for skipping commands when building drag select and click select lists, but could also apply to some uniquely long range stuff
    /// </summary>
    public bool ShouldNeverBeConsideredForCollisionChecks;
    public bool HasAnUncommonAutotargetingComparisonCase;
    public ForegroundObjectType ShipCapIsAlwaysZeroUnlessThisFabricatorIsHeld;
    public int BaseShipCap;
    public bool UsesScaledShipCaps;
    public bool IsAlwaysTreatedAsStrengthOneForReinforcementPurposes;
    public TechType Prerequisite;
    public bool RequiresAdvancedFactoryForNormalProduction;
    public bool RequiresAdvancedStarshipConstructorForNormalProduction;
    /// <summary>
    /// This is used to get a subtype - can't get a fabricator with its clones, for instance - or some extra non-tech
    /// type prereq such as having a Discord vultcep after winning the sortie without sacrificing the real yellow vultcep.
    /// </summary>
    public ForegroundObjectType AIOnly_SpecialTypePrerequisite;
    /// <summary>
    /// If this value is true, you will get credit if any human player has unlocked the tech
    /// <para></para>
    /// If it is false, it defaults to checking in contexts when the local player or the relevant player in an iterator
    /// has unlocked said tech
    /// </summary>
    public bool TechPrereqSatisfiedByAnyHumanPlayerHavingIt;
    /// <summary>
    /// Possibly leave multiple of these, but for now i'll just use one as a test
    /// </summary>
    private TechType ShipDesignOnly_ObsoletedBy;
    public bool DoNotShowUnlessUnlocked;
    /// <summary>
    /// List of desired types to appear in the 
    /// buy menus for various planets. This is normally
    /// null, in which case Humans will pick those buyable at
    /// the automatic mark of the command station (or all, if
    /// standard human unit group) and the AI can pick types
    /// not on their base populace type but can build higher
    /// tier ships
    /// </summary>
    public TechType[] AvailableTechTypes;

    public BuyCategory[] BuyCategories;
    public bool CopiesObjectToKillToProducedUnits;
    public FInt[] AttackAgainstHullTypeBonuses;
    public string StoreDescription;
    public bool LoadButtonText;
    public bool NeedToDisplayLocalPlayerShipCapOnBuyUI;
    public bool RotatesToTarget;
    public bool NeverRotates;
    /// <summary>
    /// The purpose of these is to allow different display graphics, allow repairs, and allow something to morph from the new object into the old one
    /// </summary>
    public ForegroundObjectType BecomesAtFullHealth;
    /// <summary>
    /// The purpose of these is to allow different display graphics, allow repairs, and allow something to morph from the new object into the old one
    /// </summary>
    public ForegroundObjectType RebuildsInto;
    public ForegroundObjectType DropsOnDeath;
    /// <summary>
    /// might want to use list instead eventually - definitely not random list though
    /// </summary>
    public ForegroundObjectType[] AutoCreatesOutsidePossibilities;
    public bool AutoCreatesOutsideSpawningHasPopulationCap;
    /// <summary>
    /// This is used only for spire-like spawners, nothing else - it means that the autocreate spawner will wait for a unit in range of it to die,
    /// and then also always take that unit's place
    /// </summary>
    public bool AutoCreatesOutsideConsumesSelf;
    /// <summary>
    /// This is used by Vultrex Pulse only at this point
    /// </summary>
    public bool AutoCreatesOutsideInsteadProducesDysonPulse;
    /// <summary>
    /// AutoCreatesOutside itself is 'level 1' in this case since that isn't how plot stuff works
    /// <para></para>
    /// Causes the autocreation spawns to be blocked by the plucking up of dysonpulesemitter
    /// The -2 on dyson thing is Vultrix and Fallen Spire Sovereign - so this centers on
    /// - 0 - any AI, doesn't matter
    /// - 1 - base vultrix, main expert vultrix, and expert greenvultcep all activate at AT LEAST this
    /// - 2 - charged vitriol pulse, fallen spire sovereign, and discord vultcep all activate at AT LEAST this
    /// </summary>
    public int AutoCreatesOutsideRequiresAIPlotMagnitude;
    /// <summary>
    /// This requires AutoCreatesOutside to have a 1-01 distribution in PossibleTypes
    /// </summary>
    public int AutoCreatesShipsOfThisTechLevelForHybridHives;
    /// <summary>
    /// If the unit has cargo and dies, it will open cargo up.
    /// </summary>
    public bool LaunchesTransportContentsWhenHasObjectToKill;
    public bool ShouldGrantExperienceToPlayerForNearbyKills;
    public int WorthThisManyExperiencePoints;
    public int ConstructionModuleChargeBuildPoints;
    /// <summary>
    /// This allows an unit to autocreate a structure with a given constraint - used to be IDs but changed to type
    /// to better map to Modular ship building logic
    /// </summary>
    public ForegroundObjectType[][] ConstructionModulePossibleResults;
    public bool ConstructionModulePreferPlacingNearCommandStation;
    public bool AbstractedAutoFactoryUsesHeterogenousProduction;
    public bool IsAngeredByScoutProximity;
    public bool IsAngeredByAllyDeathOnPlanetOrLinkedPlanet;
    public bool IsAngeredByAdjacentNonAIPlanet;
    public bool IsAlwaysAngry;
    public bool IsPreservationWarden;
    /// <summary>
    /// This puts the new galactic roaming enclave logic involving these ships, where they build a roaming enclave,
    /// and sit or roam around. - technically this isn't the enclave its self, this is a structure on the enclave
    /// that makes ships go out to vulpix and save them and stuff.
    /// </summary>
    public bool IsRoamingEnclave;
    /// <summary>
    /// This means that a human player who got the enclave's enclosure structure will take control of that enclave's ships automatically and deal with
    /// the various save-the-hurt-vulpix commands
    /// </summary>
    public bool IsControlledByHumanFriendlyRoamingEnclaveLogic;
    public bool ChasesAllHumanCommandStations;
    public string AlertLocaKeyForWhenOnHumanPlanet;
    public string AlertLocaValueForWhenOnHumanPlanet;
    public bool DisplayLocaValueForWhenOnHumanPlanetOnAnyPlanetWithScouting;
    public bool DisplayLocaValueForWhenOnHumanPlanetOnAnyPlanetAtAll;
    public string AlertLocaKeyForExistingAtAll;
    public string AlertLocaValueForExistingAtAll;
    /// <summary>
    /// This can be a command station variety - anything which should be removed when bought can also theoretically be made a command station variety
    /// </summary>
    public bool IsConsumedAfterBuy;
    public bool CreatesForceField;
    /// <summary>
    /// and ship based forcefields don't follow the rules of standard forcefields,(to the point of blocking all forcefield net logic)
    /// they instead simply entirely prevent hits by any shots from a short distance of an arbitrary length, and of a certain
    /// number of degrees offset from the forcefield's facing. When all ship based forcefields are destroyed, the hazards
    /// disappear. This means that multiple ship forcefields overlapping could lead to interesting stuff, for attackers.
    /// </summary>
    public bool IsShipBasedForceField;
    /// <summary>
    /// This is quite arbitrary - it means it doesn't slow enemies down when they move into range, and the AI doesn't bother
    /// with special logic to see if it can pass through it more easily
    /// </summary>
    public bool IsWeakForceField;
    public bool IsHumanOnlyAttackReducingForceField;
    public bool IsVeryStrongForceField;
    /// <summary>
    /// This just means that it doesn't shrink with range, (generally it shrinks from 12 to like 8.75 or something after you enter the ship's radar range)
    /// and is used by HomeFort and TheGauntlet
    /// </summary>
    public bool IsNonShrinkingForceField;
    public bool FiresCounterMissiles;
    public bool FiresCounterSniperFlares;
    public bool IsFiniteCounterPlatform;
    public int MaxFiniteCounterMissiles;
    public int MaxFiniteCounterShells;
    public int MaxFiniteCounterLasers;
    public int MaxFiniteCounterEnergyShots;
    public int NumberOfFiniteCounterReloadsPerSecond;
    /// <summary>
    /// This makes lazers not work when near the ship, if you use a lazer
    /// </summary>
    public bool ReducesLazers;
    public bool AttractsAllIncomingShots;
    public bool AttractsAllIncomingMissiles;
    public bool AttractsAllIncomingLasers;
    public bool ImmuneToElectricShots;
    public bool Bulletproof;
    /// <summary>
    /// This isn't really a shot - it is used by the AlwaysDiagonalCounterPlatform
    /// </summary>
    public bool FiresCounterDarkMatterFlares;
    public bool AutoTargetsClosest;
    public bool IncludeSelfInStrongAgainst;
    /// <summary>
    /// AI units multiply their armor, or that of their forcefields, by the level of the player, (usually)
    /// </summary>
    public bool AttackMultipliedByTargetArmor;
    public int MaximumTargetsHit;
    public bool ImmuneToBeingInstaKilled;
    public bool ProvidesSelfSupply;
    public bool ShowAbilityRechargeCountdown;
    /// <summary>
    /// This simply causes ability recharge text to not be shown in the normal situation where it would, 
    /// the graveyard when you can't hack it. Its not a big deal, but this flag is here for it.
    /// </summary>
    public bool SuppressAbilityRechargeCountdownIfPlanetNotHackable;
    public bool ShowAttackRechargeCountdown;
    public bool AlwaysGetsProcessed;
    public bool SkipsMinorFactionFRD;
    public bool IsColdStorageOnlyWhenGuard;
    public bool SkipsDeceleration;
    public bool AlwaysMovesAtMaxVelocity;
    public bool ShotIsMassDriver;
    public bool ShotIsArtillery;
    public bool ShotIsBlades;
    public bool ShotIsFusionCutter;
    public bool ShotIsMelee;
    /// <summary>
    /// This makes shots only hit non-immune-to-AOE, -and do collision checks for aoe-immune units.
    /// </summary>
    public bool ShotIsAreaOfEffect;
    /// <summary>
    /// This status isn't used for blocking purposes, the bypass checks are always on speicific things
    /// on both ends. It is used to allow certain things to get counter missiles though, which is used on
    /// ship forcefield ships and perhaps elsewhere.
    /// </summary>
    public bool ShotIsMissile;
    public bool ShotIsDarkMatter;
    public bool ShotIsAntimatterBomb;
    public bool ShotIsSniper;
    public bool ShotIsVeryLongRange;
    public bool ShotIsSniperBlockable;
    public bool ShotIsLazer;
    public bool ShotIsShell;
    /// <summary>
    /// EMP has elvis in this group :P
    /// </summary>
    public bool ShotIsInEnergyShotCategory;
    /// <summary>
    /// It can be shot-based, though it is 99% an aggregate behavior thing, and not a true shot base target choosing type
    /// </summary>
    public bool ShotIsElectric;
    public bool ShotIsBeamWeapon;
    public bool ShotIsRailgun;
    public bool ShotIsImpulseReactive;
    public bool ShotUsesKnockbackLogic;
    public ShipAttachmentPoint[] ShipAttachmentPoints;
    public bool IgnoresAttachmentPointOffset;
    public GameButtonRenderStatus BuyButtonBackgroundColor;
    public ModularShipTemplate[] ModularShipTemplates; //Used for prototyping a new engine-aware ship cap system
    /// <summary>
    /// This optional variable just causes the mod support to treat the first thing which recurs in multiple, (hardcoded)
    /// modular ship templates, as most important, and second-most important matches them between the two, etc.
    /// </summary>
    public System.Collections.Generic.Dictionary<FInt, int[]> DifficultyLevelToDefaultConfigurationListMappings; // used to specify modular ship templates to use based on difficulty. Format is percent, int[].
    public bool CannotBePlacedInIconGroup;
    public int GameSecondsUntilAutomaticallyDisappears;
    public int GameSecondsToSurvey;
    public ForegroundObjectType CanBeSurveyedByType;
    public bool IsRelatedToFallenSpireSpecialLogic;
    public ForegroundObjectType[] CannotBeBuiltInAbsenceOfAnyOfTheseTypes;
    public ForegroundObjectType[] CannotBeBuiltInPresenceOfAnyOfTheseTypes;
    public ForegroundObjectType[] CannotBeBuiltInAbsenceOfAllOfTheseTypes;
    /// <summary>
    /// Turrets check return wormholes but not teleportation wormholes, and normal habs check just teleportation wormholes
    /// as well
    /// </summary>
    public int CannotBeBuiltIfPlanetHasLessThanThisManyWormholes;
    /// <summary>
    /// For moving an anchored field, for instance. This also works with the
    /// constructor system for ships so ships can't be built or the build stopped
    /// if no construction module remains.
    /// </summary>
    public ForegroundObjectType[] MustBeBuiltWithinCertainDistanceOfOneOfTheseTypes;
    /// <summary>
    /// This is intended to be merged into when you play with the 
    /// due to needing to be near a constructor requirement - NOT
    /// to stack with MustBeBuiltWithinCertainDistanceOfOneOfTheseTypes. It
    /// simply makes it so any constructor can be the one that counts.
    /// <para></para>
    /// Modular ships don't have MustBeBuiltWithinCertainDistanceOfOneOfTheseTypes,
    /// they have this flag instead, but they do have the distance
    /// </summary>
    public bool MustBeBuiltWithinCertainDistanceOfConstructor;
    /// <summary>
    /// If not 0, then unit must be built within this many planet lengths
    /// of the types given in either of these type arrays
    /// </summary>
    public int MustBeBuiltWithinThisDistanceOfDesignatedTypes;
    public bool IgnoreMustBeBuiltWithinLimitsIfThisIsConstructor;
    /// <summary>
    /// This causes the AI to act weird when used
    /// </summary>
    public bool MustBeBuiltOnAIPlanet;
    public ForegroundObjectType[] CannotBeBuiltWithinCertainNumberOfHopsOfAnyOfTheseTypes;
    public int NumberOfHopsForBuildRestriction;
    public ForegroundObjectType[] ShipCapIncrementsByEachShipOfTheseTypesInTheGalaxy;
    public int NumberOfSupportingShipTypesRequiredForShipCapIncrement;
    public int SizeOfShipCapIncrement;
    public bool ShipCapIncrementsByEachShipOfTheseTypesInTheGalaxyShouldNotMultiplyByNumberOfHumanHomeCommandStations;
    public bool ShipCapMultipliesByNumberOfChampsIfGreaterThanNumberOfHomeworlds;
    public ForegroundObjectType[] CannotBeBuiltIfCertainCombinedNumberOfTheseTypesExist;
    /// <summary>
    /// This array has no fixed length here. Its entries only line up with
    /// CannotBeBuiltIfCertainCombinedNumberOfTheseTypesExist by tier index, so both must be filled
    /// with that pairing in mind.
    /// </summary>
    public int[] AllowedCombinedNumberOfRestrictedTypesByDevelopmentTier;
    /// <summary>
    /// This is only used to have one structure automatically build other structures at 
    /// manually set spots offset from themselves - used to build a factory and a shipyard,
    /// as well as a Grav Ultrafactor
    /// <para></para>
    /// This cannot autoplace AI Factories anywhere, only structures that the player owns
    /// </summary>
    public ZenmevelPoint[] BuiltUnitPlacementOffsets;
    /// <summary>
    /// The local check will look for either the simulation sector, or the planet itself, of the relevant category
    /// <para></para>
    /// The galaxy check must exclude the simulation sector, and exclude any outer ring of the sector of the planet being built on,
    /// and if said check has less than requisite number of objects without being built on, it will fail unless the planet we are
    /// trying to build on is in the outer ring of the sector. (basically you can discount the relevant ship by building on the edges 
    /// of a sector)
    /// </summary>
    public ForegroundObjectType[][] LocalTypesRequiredForAdvancementByDevelopmentTier;
    /// <summary>
    /// The "Fore" spelling is part of the field name. It must be used as written wherever the field
    /// is referenced, unlike its Local counterpart above.
    /// </summary>
    public ForegroundObjectType[][] GalaxyTypesRequiredForeAdvancementByDevelopmentTier;
    /// <summary>
    /// This curently can't be 0 if the above is not 0. The array indexing is different between the different development tier types due
    /// to the legacy behavior of highly-moddable XML for the legacy properties.
    /// </summary>
    public int RequiresDevelopmentTier;

    public bool DisallowMultiPlace;

    public int IncrementsEventWaveCounterByThisPerMinute;
    public int AddsThisToMaximumEventAttackThreshold;
    /// <summary>
    /// false by default, in which case squadroned upgraders are intentionally inefficient, and players must manually
    /// micromanage tight ships vs squdroned with extra micro controls
    /// <para></para>
    /// This is mainly for conduits and fabricators theoretically
    /// </summary>
    public bool UseTightCoordinationRules;
    /// <summary>
    /// This is used in game balance tooling in particular - to allow ships that are the same exact level to be removed differently in ship designs.
    /// Normally, hull size is the level above all (ergo burrowers in hull are the exact same exp level as an Ares but are used separately) but setting this to 1, or setting very small squadrons, will 
    /// allow shifting torwards the opposite direction.
    /// </summary>
    public int ShipDesignSizeShiftTowardsSmaller;
    public EventAttackTier EventAttackTier;
    public EventAttackSubTier EventAttackSubTier;
    public bool IsNotEligibleForExosDespiteHavingAnEventAttackTier;
    /// <summary>
    /// the territory exo method springs royalty into existence on another player when they have enough fodder controlled
    /// </summary>
    public bool HasExoticMoveCase;
    /// <summary>
    /// This is the most powerful of the exo spawn things
    /// </summary>
    public bool HasExoticRunNextCycleCase;
    /// <summary>
    /// Used for ShieldBearerUltimo currently, (which uses it as well as exotic move really) - needed for the specific way I built it with its
    /// scanner being powerful, but intensive
    /// </summary>
    public bool HasExoticCheckForTargetListUpdateCase;
    public ShipType ExoShieldShipType;
    public bool ShouldBeTrackedInGalaxyWideCountsByType;
    public bool IsHeroShip;

    public SpecialModuleType SpecialModuleType;
    public AIEyeBehaviorType AIEyeBehaviorType;
    /// <summary>
    /// This should manually select target_for_eto on a few of the units up, even if it is the nonsensical kinda stuff, and should also be a bit more jittery.
    /// </summary>
    public bool DoesReallyWeirdStuffWhenDeployingBarracksUnitsInsteadOfGettingInvincibility;
    public TargetListSortingType TargetListSortingType;
    /// <summary>
    /// This causes ships to come to a dead stop when they damage me
    /// </summary>
    public bool HaltsShipsThatItDamages;
    /// <summary>
    /// This is kinda like master simulation, but not quite - its use case is things that bugs target that don't have classic self-bombers/tachyon jams/regenerators, but which
    /// still want to randomly occasionally have their targets invincible, and also can run the NextTargetID methods looking for an unadjacent ship because we've got a system
    /// for it doing two-thirds of a round trip to make them behave more intelligently.
    /// </summary>
    public bool StartsInFRD;
    public bool LocksInFirstChaseDestinationForAttackRun;
    public bool IsAIHomeCommandStation;
    public bool IsMobileAIHomeCommand;
    public bool IsBugForBugsprayPurposes;
    public bool IsBugsprayerForBugsprayPurposes;
    public bool IsAITachyonJammer;
    public bool IsAITractorJammer;
    public bool IsAIGravityJammer;
    public bool IsAIForcefieldJammer;
    public bool IsAISupplyJammer;
    public int RadarJammerLevel;
    /// <summary>
    /// The two planetary armor inhibitor flags are separate bools. Nothing in this class enforces
    /// the exclusivity stated in their comments, so whatever loads the data must avoid setting
    /// both.
    /// </summary>
    public bool IsOldStylePlanetaryArmorInhibitor; //old style or new style, cannot be both
    public bool IsNewStylePlanetaryArmorInhibitor; //old style or new style, cannot be both
    public bool IsPlanetaryArmorBooster;//This being true makes the remover ignore the entire sphere
    /// <summary>
    /// This is used for setting where each ship (non-station) stands in the calculations when creating the world context per planet for the AI
    /// The idea is to take the total attack of that ship, and assign it to each enemy's threat list, then divide by a reverse formula -
    /// the more rare the defender of a planet, the less attack gets pushed to them (yes, even factoring out for their rarity, the less rare
    /// ships get a higher percentage of attack from rare ships)
    /// ALSO THIS IS THE MOST IMPORTANT NUMBER IN THE ENTIRE AI! OMG. Balance the enemy ships around having the AI not suck, omg...
    /// </summary>
    public int AttackDesirabilityForAIThreat;
    /// <summary>
    /// True means CounterMissiles and Parasites don't define AttackDesirabilityForAIThreat as 20 times higher than standard, and also don't shoot stuff
    /// </summary>
    public bool ShouldNeverBeConsideredAttackOrThreat;
    public bool DoesNotAutotargetUnlessHasNoTarget;
    public bool DoNotSeedIntoNewGames;
    public int MetalStorage;
    /// <summary>
    /// This is mainly used so that the human champion spire memorial ships, built by playerspires and galaxygates and
    /// those duplicated to the startworlds, can ensure they are built after the corresponding player commandstation is finished.
    /// <para></para>
    /// If you don't have a commandstation bound on the game instance, it builds commandstation, then you cannot start construction
    /// on Memorial ship or Memory Mower 3 until the commandstation is done.
    /// </summary>
    public int OnBuildSecondsDelayUntilSomethingElseWithThisFlagCanProceed;
    public bool DoNotDoDivideBy100Rescale;
    public ForegroundObjectType MimeType;
    /// <summary>
    /// These counts are private and have no initializer, so they start at zero until code inside
    /// this class sets them.
    /// </summary>
    private int abilityCharacterCount;
    private int immunityCharacterCount;
    /// <summary>
    /// The array may be null or empty, since nothing here initializes it. Any reader has to handle
    /// both cases before indexing.
    /// </summary>
    public UnitDataScaledStatisticsSet[] scaleAlternatives;

    public RelativeStrengths RelativeStrengths;
    public RelativeWeaknesses RelativeWeaknesses;

    public RelativeStrengthComputationType StrengthComputationType;
}
