using System;
using System.Collections.Generic;
using UnityEngine;

public partial class ForegroundObject {
    #region static stuff. And there is a lot!
    
    /// <summary>
    /// Indexed by ship mark level 0 to 5; slot 0 is empty because level 0 has no lookup key.
    /// </summary>
    public static readonly String[] ShipLevelStringLookups = {"", "MarkIShips", "MarkIIShips", "MarkIIIShips", "MarkIVShips", "MarkVShips" };

    /// <summary>
    /// Same indexing as ShipLevelStringLookups, with "-" shown for level 0.
    /// </summary>
    public static readonly String[] ShipLevelStrings = { "-", "I", "II", "III", "IV", "V" };

    /// <summary>
    /// One color per mark level 0 to 5, so its length must stay in step with the two level string
    /// tables.
    /// </summary>
    public static readonly Color[] ShipLevelColors = { ColorMath.DarkSlateGray, ColorMath.DarkSlateBlue, ColorMath.DarkOliveGreen, ColorMath.DarkRed, ColorMath.Crimson, ColorMath.DarkMagenta };

    /// <summary>
    /// Stays null until the images are loaded; readers must handle the null case before that.
    /// </summary>
    public static GameImage[] ShipLevelImages = null;

    public static readonly List<GameImage> ShipLevelImagesToDraw = new List<GameImage>();

    /// <summary>
    /// Stays null until loaded, like ShipLevelImages.
    /// </summary>
    public static GameImage[] ControlGroupImages = null;

    public static readonly Dictionary<ForegroundObjectType, ForegroundObjectAnimator> TypeAnimators = new Dictionary<ForegroundObjectType, ForegroundObjectAnimator>();

    public static readonly List<FarZoomIcon> AllFarZoomIcons = new List<FarZoomIcon>();

    /// <summary>
    /// Far zoom icons cached first by color, then by unit type, so each pair is created once and
    /// reused.
    /// </summary>
    public static readonly Dictionary<Color, Dictionary<ForegroundObjectType, FarZoomIcon>> ColorTypeFarZoomIcons = new Dictionary<Color, Dictionary<ForegroundObjectType, FarZoomIcon>>();

    public static GameImage StrongForceFieldImage = null;
    public static GameImage WeakForceFieldImage = null;
    public static GameImage CounterShotImage = null;
    public static GameImage EngineeringRangeImage = null;
    public static GameImage ShipBasedForceFieldImage = null;
    public static GameImage TemporaryInvincibilityForceFieldImage = null;
    public static GameImage BeamRepairImage = null;
    public static GameImage BeamRepairFailureImage = null;
    public static GameImage BeamTractorImage = null;
    public static GameImage BeamTachyonImage = null;
    public static GameImage BeamCloakingBoostImage = null;
    public static GameImage BeamShieldBoostImage = null;
    public static GameImage BeamMunitionsBoostImage = null;
    public static GameImage BeamWeaponImage = null;
    public static GameImage BeamWeaponIImage = null;
    public static GameImage BeamWeaponIIImage = null;
    public static GameImage BeamWeaponIIIImage = null;
    public static GameImage BeamWeaponIVImage = null;
    public static GameImage BeamWeaponVImage = null;
    /// <summary>
    /// Fixed table of 38 camouflage images; an index outside 0 to 37 throws.
    /// </summary>
    private static readonly GameImage[] CamouflageImages = new GameImage[38];

    /// <summary>
    /// Shared scratch lists like this one are reused between calls and must be cleared before each
    /// use. Only one caller may use a given list at a time.
    /// </summary>
    private static readonly List<ForegroundObject> staticTempUseList_PossibleAOETargets = new List<ForegroundObject>();

    private static readonly List<ForegroundObject> staticTempUseList_WorkingHitForcefields = new List<ForegroundObject>();

    /// <summary>
    /// One flag per player slot, 10 in all; the player number used to index it must stay below 10.
    /// </summary>
    private static readonly bool[] staticTemp_HasPlayerReceivedExperienceForThis = new bool[10];
    
    private static ZenmevelCharacterBuffer logStatic_CarrierOrBarracksDeploy = new ZenmevelCharacterBuffer();
    private static ZenmevelSparseLookup<ForegroundObjectType, int> static_CarrierOrBarracksDeploy_InputCounts = ZenmevelSparseLookup<ForegroundObjectType, int>.Create();
    public static readonly List<ForegroundObject> tempStatic_SplashDamageForcefieldList = new List<ForegroundObject>();
    public static readonly List<ForegroundObject> tempStatic_SplashDamageTargetList = new List<ForegroundObject>();

    private static readonly List<ForegroundObject> workingUnits = new List<ForegroundObject>();

    /// <summary>
    /// One slot per player, 10 in all, under the same limit as the experience flags.
    /// </summary>
    private static ForegroundObject[] workingPlayerHasThisFoldoutOnThisPlanet = new ForegroundObject[10];

    /// <summary>
    /// Seeded with 0 here; it gives a repeatable sequence only when reseeded the same way before
    /// each use.
    /// </summary>
    private static MersenneTwister workingPerUnitRandom = new MersenneTwister(0);
    public static List<ForegroundObject> temp_EligibleSpawnTargets = new List<ForegroundObject>();
        
    #region the update logic and work

    private static readonly List<ForegroundObject> sameDestinationObjects = new List<ForegroundObject>();
    private static readonly List<ForegroundObject> sameDestinationSet = new List<ForegroundObject>();
    /// <summary>
    /// 361 slots, one for each whole degree from 0 to 360 inclusive.
    /// </summary>
    private static readonly int[] sameDestinationLastX = new int[361];
    private static readonly int[] sameDestinationLastY = new int[361];

    private static List<ZenmevelPoint> tempStatic_WrathLanceBeamPoints = new List<ZenmevelPoint>();
    #endregion

    // ---------------
    // Move related
    // ---------------
    private static readonly List<ForegroundObject> objectsToRecheck = new List<ForegroundObject>();

    private static readonly List<ForegroundObject> objectsToMakeMove = new List<ForegroundObject>();

    private static readonly List<ForegroundObject> tempList_TryFindCloakingBoostTargets = new List<ForegroundObject>();
    #endregion

    // ---------------
    // Target/Attack related
    // ---------------
    private static readonly List<ForegroundObject> tempSortingTargetList = new List<ForegroundObject>();
    private static readonly ZenmevelComparer<ForegroundObject> tempComparer = new ZenmevelComparer<ForegroundObject>(null);
    #region AI
    private static readonly List<Planet> ProcessMinorFactionNeinzulEnclaveMainThreadLogic_tempPlanetList = new List<Planet>();
    /// <summary>
    /// Retreat cutoff as a whole percent, so 75 means three quarters.
    /// </summary>
    private const int ProcessMinorFactionNeinzulEnclaveMainThreadLogic_RetreatThresholdPercent = 75;

    private static readonly List<Planet> TryToFindHumanCommandStationToChase_tempList = new List<Planet>();
    #endregion

    public static List<RangeData> firingRanges = new List<RangeData>();
    public static List<RangeData> firingRangesFilled = new List<RangeData>();
    /// <summary>
    /// Returned by comparisons that pick between two ships: negative prefers the first, positive
    /// the second, zero neither.
    /// </summary>
    private const int PREFER_SHIP_1 = -1;
    private const int PREFER_SHIP_2 = 1;
    private const int PREFER_NEITHER_SHIP = 0;
    private static int SkippedFiringRanges = 0;
    /// <summary>
    /// Used with SkippedFiringRanges to decide when firing ranges are skipped; both are shared by
    /// all units.
    /// </summary>
    private static int FiringRangeCutoff = 5;

    public static List<RangeData> counterRanges = new List<RangeData>();
    public static List<RangeData> counterRangesFilled = new List<RangeData>();
    private static int SkippedCounterRanges = 0;
    /// <summary>
    /// Counterpart to FiringRangeCutoff for counter ranges.
    /// </summary>
    private static int CounterRangeCutoff = 5;

    private static readonly List<ForegroundObject> tempStatic_eligibleSabotageTargets = new List<ForegroundObject>();
    /// <summary>
    /// A target list older than 10 game seconds counts as stale.
    /// </summary>
    private const int OLD_TARGET_LIST_THRESHOLD_IN_SECONDS = 10;

    public static readonly List<ForegroundObject> ObjectsShotSoFarInCycle = new List<ForegroundObject>();

    #region Public Vars & Constants
    /// <summary>
    /// Written in place of a missing reference when saving, so "-1" must never be a real serialized
    /// value.
    /// </summary>
    private const string SERIALIZED_NULL = "-1";
    /// <summary>
    /// Engine health so large it works as unlimited for ordinary damage amounts.
    /// </summary>
    public const int INFINITE_ENGINE_HEALTH = 200000000;
    public const int MAX_COLLISION_RANGE = 20000;
    /// <summary>
    /// Version stamped into saved data; readers branch on it, so raise it whenever the saved layout
    /// changes.
    /// </summary>
    public const int FgVersionToWrite = 11;
    /// <summary>
    /// Equals 2^25 - 1. Damage is kept at or below this before being multiplied so the product
    /// stays inside a 32-bit int; for example, times 10 is about 335 million.
    /// </summary>
    private const int MaximumWorkingDamageValueToMultiply = 33554431;
    /// <summary>
    /// -1 marks a unit that has not been numbered yet.
    /// </summary>
    public int FGObjectNumber = -1;
    // ---------------
    // Simulation-related variables
    // ---------------
    // What is this thing's current rotation
    private FInt rotationRadiansSim = Mat.Zero;
    private ZenmevelPoint locationCenter;

    // ---------------
    // Non-simulation-related variables
    // ---------------
    // WorkingScreenCenter is a lazily-updated calculation of wherever this object WOULD be drawn right
    // now, based on its own MoveFraction, its ForegroundUnitTypeMove's MovementPercentageFraction,
    // and its spatial position
    public ZenmevelPoint WorkingScreenCenter;
    // WorkingIconGroup is a pointer that is maintained to this object's spot in its Planet-specific
    // Rollup. This can be null.
    public IconGroup WorkingIconGroup;
    // What is this thing's current rotation
    public float rotationDegreesNonSim;
    /// <summary>
    /// Starts true so a new unit gets its first AI refresh.
    /// </summary>
    public bool IsAIRefreshNeededNonSim = true;
    public int LastAISyncCycleNonSim;
    public ActionStatus ActionStatus;
    public ForegroundUnitType UnitData;
    public bool IsSelfBuilding;
    public bool IsFunctionRedundant;
    // AIBehaviorType governs how this object thinks, including how it moves, etc
    public AIBehaviorType AIBehaviorType;
    public bool IsSettledAtLocation;
    public bool HasCheckedDestination;
    public bool IsAttackMoving;
    public bool IsFreeRoaming;
    public bool IsAutoExploring;
    public bool IsWaitingAtFocalPoint;
    public List<ZenmevelPoint> ExtraBeamWeaponPoints;
    public int ExistedSinceGameSecond;
    public int BeenFreeThreatSinceGameSecond;
    public int LastDamagedByMineGameSecond;
    public int LastHomeHitSoundGameSecond;
    public int LastShotFiredGameSecond;
    /// <summary>
    /// Starting these at -60 makes a new unit look as if it was last angered, damaged or alerted a
    /// minute ago, so timers keyed on recent events are not active at spawn.
    /// </summary>
    public int LastAngeredGameSecond = -60;
    public int LastDamagedGameSecond = -60;
    public int LastAlertedGameSecond = -60;
    public int LastRebuildGameSecond;
    public int ParalysisSeconds;
    public int InvisibilityCloakFailCount;
    /// <summary>
    /// -1 means the unit has never been put into cold storage.
    /// </summary>
    public int PutIntoColdStorageCycle = -1;
    /// <summary>
    /// -1 means nothing has been produced yet, which is different from producing zero.
    /// </summary>
    public int LastMetalProduced = -1;
    public int LastEnergyProduced = -1;
    public int[] PlayerReclamationAmounts;
    public int[] PlayerReprocessingAmounts;
    public int[] PlayerOverloadingAmounts;
    // are we currently projecting an anti-detection aura
    public bool IsCamouflaged;
    // How many more seconds until we can begin using our cloaking ability again
    private int cloakingRechargeSeconds;
    // How many more seconds until our cloaking ability is unusable.
    private int cloakingNoneSeconds;
    public CloakingLevel CloakingLevel;

    public Planet ColdStoragePlanet;
    public Planet CurrentPlanet;
    public PlanetUnitRollup CurrentRollup;
    /// <summary>
    /// Only valid for the human player and only on the main thread; reading it elsewhere gives
    /// meaningless data.
    /// </summary>
    public PlanetUnitHumanRollup CurrentMyRollup; //only valid for the human player, only valid on the main thread
    public bool HasBeenRemoved;
    //Only change this with SetSelectedIfEligible, otherwise mayhem occurs.
    private bool isSelectedNonSim;
    public int CurrentForceFieldRadius;
    public List<ForegroundObjectType> BarracksContainedUnits;
    public bool HasAssistableBuildQueue;
    public List<UnitCommand> CurrentCommands;
    public ForegroundObject ObjectThatTriggeredAreaDamage;
    public ForegroundObject TargetOfGalaxyWideChase;
    public int TargetedBy;
    public int TargetedByParalyzers;
    public List<OtherObject> TargetedByShots;
    public int NonSniperIncomingShotDamage;
    public int SniperIncomingShotDamage;
    public int IncomingEngineDamage;
    public ForegroundObject ObjectToKill;
    public int LastTotalIncomingShotDamageSetGameSecond;

    public int HasBeenFiringAtSameTargetSinceSecond;
    public bool WasAIShipLastMarkedAsAttackOrThreatSim;
    public bool FailedToFindAttackTarget;
    public bool ObjectToKillSetByPlayer;
    public bool ShouldChaseObjectToKill;
    public ForegroundObjectType PreferredTargetType;
    public ForegroundUnitType PreferredTargetUnitType;
    // These are lists of targets in priority sorted order, used in many places
    public List<ForegroundObject> BestObjectsToKillWorking;
    public List<ForegroundObject> BestObjectsToKillAll;
    public List<ForegroundObject> BestObjectsToKillInRange;
    // Overkilling is when the AI is intentional about keeping a unit focused on whatever its
    // current target is instead of switching, when it otherwise would. In effect, this makes them
    // dumber, but can also prevent them from split-firing at multiple targets, all of which they
    // haven't done enough damage to kill yet.
    public bool IntentionallyOverkilling;
    public bool IntentionallyOverkillingEngines;
    /// <summary>
    /// Another unit whose target ranking this one can reuse instead of computing its own; the
    /// subscriber count tracks how many units share it.
    /// </summary>
    public ForegroundObject AggregateTargettingDataSource;
    public int AggregateTargettingDataSubscriberCount;
    public int AggregateTargettingRollAmount_All;
    public int AggregateTargettingRollAmount_InRange;
    public FastForegroundObjectDump IsPotentialLeaderInThisAggregateTargettingList;
    public bool useAggressiveFocusFiringAlgorithm;
    public ForegroundObject CoordinatingShip;
    public List<ForegroundObject> CoordinatedShips;
    public AISubroutineType SubroutineType;
    public int SubroutineMaturityExperiencePoints;
    public int LastGameSecond_SubroutineMaturityExperienceIncrement;
    public List<AISubroutineMissionDescription> SubroutineMissions;
    public List<ForegroundObject> TachyonBeamObjects;
    public List<ForegroundObject> CloakingBoostObjects;
    public List<ForegroundObject> MultiRepairObjects;
    public List<ForegroundObject> MunitionsBoostObjects;
    public List<ForegroundObject> ArmorBoostObjects;
    public ForegroundObject LastMunitionsBoostedBy;
    public int InternalArmorBoostedCount;
    public int EffectiveArmorBoostedCount;
    public List<ForegroundObject> TransportObjects;
    private ForegroundObject transportingObject;
    public List<TransportUnloadQueueItem> TransportUnloadQueue;
    public bool Unloading;
    public int LastTransportUnloadGameSecond;
    public ForegroundObject ObjectToTransport;
    public List<ForegroundObject> TractorBeamObjects;
    public ForegroundObject HeldByTractorBeam;
    public List<ForegroundObject> AssistingObjects;
    private ForegroundObject objectToAssist;
    public bool IsInAssistanceRange;
    public bool IsFailingToAssist;
    public bool ObjectToAssistSetByPlayer;
    public OtherObject OtherObjectToMoveTowards;
    public List<ForegroundObject> GuardingObjects;
    public ForegroundObject CurrentExoShield;
    public ForegroundObject GuardingObject;
    private ForegroundObjectType nextBuildType;
    public ForegroundUnitType NextBuildUnitData;
    private GameImage BuildImage;
    public bool IsForceFieldOn;
    public bool PlayerHasNegativeEnergy;
    public ForegroundObject ProtectingForceField;
    public ForegroundObject ProtectingHumanOnlyAttackReducingForceField;
    public ForegroundObject ProtectingCounterMissile;
    public ForegroundObject ProtectingCounterDarkMatter;
    public ForegroundObject ProtectingCounterSniper;
    public ForegroundObject ProtectingLaserReducer;
    public ForegroundObject ProtectingCounterAll;
    public ForegroundObject ProtectingDecoyMissile;
    public ForegroundObject ProtectingDecoyLaser;
    public List<ForegroundObject> ProtectingFiniteCounters;
    /// <summary>
    /// The buy queue starts enabled.
    /// </summary>
    private bool isBuyQueueEnabled = true;
    public List<BuyQueueItem> BuyQueue;
    public bool IsBuyQueueLooping;
    public ControlGroupTracker ControlGroup;
    public bool IsMoving;
    public int LastMovedX;
    public int LastMovedY;
    public int AttackRechargeSeconds;
    public int FullAttackRechargeSeconds;
    public int AbilityRechargeSeconds;
    /// <summary>
    /// Starts true so a new unit counts as supplied until checked.
    /// </summary>
    public bool HasSupply = true;
    public FInt PerSecondMetalGathered = Mat.Zero;
    private FInt storedBuildMetal = Mat.Zero;

    public int InternalBuildPoints;
    public int NextBuildFGObjectNumber;
    public ScrappedType WasScrapped;
    public bool IsFadingOut;
    public int WorkingHitPercent;
    public int WorkingRange;
    public int WorkingQuadRange;
    public int WorkingDistance;
    public int WorkingDistanceComparator;
    public int WorkingDamage;
    public int WorkingDamage10X;
    public ForegroundObject WorkingTargetOfParentOrCoordinatorShip;
    public bool WorkingIsReallyAnnoyingGravTurretIWantToGoKillRightNow;
    public int WorkingCollisionPointX;
    public int WorkingCollisionPointY;
    public bool DidRender;
    public bool WorkingToBeSkipped;
    public OtherObject FadingOutToWormhole;

    /// <summary>
    /// 255 means fully visible; lower values are part way through fading in.
    /// </summary>
    public int FadeInAmount = 255;

    // ---------------
    // Offense/Defense related
    // ---------------
    #region Combat Vars
    // How many shots from a Sniper ship this ship can take before dying to them. In order to compare damage per shot directly with a single number, this is not 
    // how many shots they take when they shoot defense that doesn't block Sniper damage - instead, an average of 50% is applied to
    // account for all those other situations where this unit takes non-Sniper shots whilst
    // having a delay before a protective defensive ability that does stop Sniper damage kicks in
    public int HealthAfterSniperShots = 100000;
    // How many shots from a non-Sniper ship this ship can take before dying to them
    public int HealthAfterNonSniperShots = 100000;
    // How many shots a ship can take against its Engines before they're worthless.
    public int EngineHealthAfterShots = 100000;
    /// <summary>
    /// Starts at full engine health, as 1.0.
    /// </summary>
    public FInt EngineHealthPercentageAfterShots = Mat.One;
    public int ArmorDamage;
    private int engineDamage;
    // WorkingShotsToKill is the function I come up with that determines what's a reasonable
    // number of shots that it would take me to kill some given target right now. This is vital
    // for the whole "aggressive focus fire" behavior, as well as for peacekeeping behavior, and
    // also for stuff like Wormhole Generator behavior. Lots of calculations eventually boil down
    // to using this...
    public FInt WorkingShotsToKill = Mat.Zero;
    // WorkingHealthPercent is how much damage we've taken here at this very moment, over how much
    // we have to work with. This is overarchingly important to most AI decisions as well, and thus,
    // it too finds its way into a lot of calculations.
    public FInt WorkingHealthPercent = Mat.Zero;
    // WorkingDestination is just the location of your destination for this frame.
    public ZenmevelPoint WorkingDestination = ZenmevelPoint.Create(0, 0);
    /// <summary>
    /// Starts at 1 rather than 0 so a new object does not look dead before its real health is set.
    /// </summary>
    private int health = 1;
    public string DebugText = string.Empty;
    public FInt InternalMunitionsBoostedAmount = Mat.Zero;
    public FInt EffectiveMunitionsBoostedAmount = Mat.Zero;
    /// <summary>
    /// -10 makes the last cloaking boost look older than any short recent window at spawn.
    /// </summary>
    public int LastCloakingBoostedGameSecond = -10;
    #endregion

    // ---------------
    // Health/Moving related
    // ---------------
    #region Movement Vars
    private int damagedMoveSpeed;
    public int SlowestBoostableGroupMoveSpeed;
    public int SlowestNonBoostableGroupMoveSpeed;
    // LastSpeedCapFromGravity is how much the maximum speed of this unit was capped at from incline in various gravity wells. This is cached for performance.
    public int LastSpeedCapFromGravity;
    public FInt EngineHealthRemaining = Mat.One;
    /// <summary>
    /// Starts at 1 so a unit can always begin to accelerate.
    /// </summary>
    public int CurrentAcceleration = 1;
    public int FormationOffsetX;
    public int FormationOffsetY;
    #endregion

    // ---------------
    // Move related
    // ---------------
    public ZenmevelPoint DestinationPoint = ZenmevelPoint.Create(0, 0);
    public int LastPerPlanetTimerStarted;
    public int EffectiveMoveSpeed;
    public int EffectiveAcceleration;
    public int EffectiveMoveSpeedBeforeGravityEffectsOrLimits;
    public bool ToBeRemoved;
    public bool ToBeRegeneratedOnAnotherPlanet;
    public bool IsDestinationAIBlocking;
    public bool IsDestinationSetByPlayer;
    public bool IsDestinationLockedInForAttackRun;

    // ---------------
    // Submodules and Research-derived bonuses, upgrades, etc
    // ---------------
    public ForegroundObject[] Modules;
    public ForegroundObjectType[] LastModuleTypeToAttachmentPointMappings;
    // For subunits, this is what is being protected
    public ForegroundObject ParentShip;

    // ---------------
    // Performance/movement- and circumstance-affecting variables
    // ---------------
    public int FullRecalculateSkipCount;
    private int lastPerSecondRecalculations;
    // This is the offset we are up to in our special circular formation.
    public int NextCircularShipPlacementOffsetIndex;
    public int LastGameSecondReset_NextCircularShipPlacementOffsetIndex;
    /// <summary>
    /// -1 means no search has happened yet, so the first cycle always runs one.
    /// </summary>
    public int LastOtherTargetSearchCycle = -1;
    public int LastTractorTargetSearchCycle = -1;
    public int LastProtectionsTargetSearchCycle = -1;
    public int LastCommandStationLogicSecond;
    // This is an entirely ad-hoc thing to make protections have to be retried, since we currently
    // don't cache any input to those processes, which makes it hard to know when a few per-second
    // changes have made retrying our protection radii worth it
    public bool NeedsToRetryProtectionsRegardlessOfPerformanceImpact;

    private int GameSecondWhenTargetListWasReceived;

    /// <summary>
    /// Holds data only while loading, as the name says.
    /// </summary>
    public ForegroundObject.LoadedForegroundObjectData OnlyForDuringLoadingData;
    private bool WorkingIsNotToComeLastDueToOverkillOrAbsolutePreferenceList;
    private int GameSecondOfLast_CheckIfIShouldStopChasing;
    public bool IWasChasingSomethingLastTimeIChecked;
    private int LastChaseObjectToKillGameSecond;
    private int LastChaseObjectToKillHitPercent;

    // ---------------
    // Pushed By Gravity related
    // ---------------
    public ZenmevelPoint GatherPoint = ZenmevelPoint.Create(0, 0);
    public ZenmevelPoint FocalPoint = ZenmevelPoint.Create(0, 0);
    public bool CursorIsOver;
    private int lastCursorIsOverTurn;

    // ---------------
    // Beam related
    // ---------------
    public ZenmevelPoint BeamWeaponPoint = ZenmevelPoint.Create(0, 0);
    public FInt BeamWeaponSecondsRemaining = Mat.Zero;

    #region Carrier and Barracks deployment
    public int CarrierOnly_PartialDamageDone;
    #endregion

    /// <summary>
    /// -1 forces the first contained unit count check to see a change, since no real count is
    /// negative.
    /// </summary>
    private int lastContainedUnitsCount = -1;
    /// <summary>
    /// -1 marks a strength that has not been computed yet.
    /// </summary>
    public FInt LastContainedUnitsStrength = (FInt)(-1);
    #endregion
    #region private hard data
    private ForegroundObjectFlags Flags;
    #endregion

    #region Constructors
    // ONLY use this constructor if you are loading!
    public ForegroundObject() {
        // Loading starts the object as existing since second 1, matching the minimum the other
        // constructor enforces.
        ExistedSinceGameSecond = 1;
    }
    /// <summary>
    /// Numbers a new unit, stamps its creation second and sets up its unit data; the remaining
    /// state is set up only when DoFullInit is true.
    /// </summary>
    public ForegroundObject(Int32 FGObjectNumber, Int32 X, Int32 Y, int PlayerNumber, ForegroundObjectType Type, ActionStatus AStatus, bool DoFullInit, ForegroundUnitType UnitData) {
        ActionStatus = AStatus;

        this.FGObjectNumber = FGObjectNumber;
        // Stamps the creation time from the running game clock; values below 1 are clamped just
        // after.
        ExistedSinceGameSecond = Game.Instance.GameSecond;
        if (ExistedSinceGameSecond < 1) {
            // A unit created before the first game second still gets 1, so it counts as newer than
            // the "already existed" state at game start and can be cloaked.
            ExistedSinceGameSecond = 1; //need to be larger than the "already existed" at the beginning
                                        //so that they can be cloaked.
        }
        // Keeps the global counter at the highest number handed out so far, so a unit built with
        // an explicit larger number never collides with later ones. A lower number leaves the
        // counter unchanged.
        if (this.FGObjectNumber > Game.Instance.GlobalLastFGObjectNumber) {
            Game.Instance.GlobalLastFGObjectNumber = this.FGObjectNumber;
        }

        //but if they asked for a specific type to use, then honor that here
        if (UnitData != null) {
            this.UnitData = UnitData;
        } else {
            //at minimum, grab the type
            SetUnitDataFromPlayer(PlayerNumber, Type);
        }

        // Without a full init, position, player and type dependent state stay unset, so the caller
        // must initialize them some other way before use.
        if (DoFullInit) {
            InitializeDependentVariables(X, Y, PlayerNumber, Type);
        }
    }
    #endregion
}
