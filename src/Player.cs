/*
 * Holds one participant's state for a match: identity, team, colour, AI difficulty and
 * progression, economy counters, unlocked types, per-role unit lists and score. The AI progression
 * values work as a chain: AIProgressionLevelTotal and NegativeAIProgressionOffset are set through
 * properties whose setters call RecalculateTechLevel. That method reads
 * AIProgressionLevelEffective, which is clamped to AIProgressionLevelFloor, and compares it with
 * the difficulty-based thresholds from GetAIPThresholdForTechLevel. Score values are derived on
 * read from the stored score, elapsed game seconds and the game-wide options, so AdjustedScore
 * changes whenever those options change. Energy totals are rebuilt on demand by CalculateNetEnergy
 * from the producer and ship lists kept on the instance.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

public partial class Player {
    public const int NULL_TEAM = -1;
    public const int HUMAN_TEAM = 0;
    public const int AI_TEAM = 1;
    /// <summary>
    /// Base value of the tech level 2 threshold in GetAIPThresholdForTechLevel; thresholds for
    /// levels 3 and 4 use the literals 800 and 1200 instead.
    /// </summary>
    private const int MAX_AI_PROGRESS_FLOOR = 300;
    public const int PlayerVersionToWrite = 3;

    /// <summary>
    /// Indexed by (int)SplinterFactionType; the static constructor fills all ten entries, and the
    /// three arrays below hold the same colours at alpha 50, 100 and 200.
    /// </summary>
    public static Color[] MinorFactionColors = new Color[10];
    public static Color[] MinorFactionColorsFullTrans = new Color[10];
    public static Color[] MinorFactionColorsMidTrans = new Color[10];
    public static Color[] MinorFactionColorsPartTrans = new Color[10];

    /// <summary>
    /// Indexed by player Number in the constructor, so a Number outside 0 to 21 makes construction
    /// throw IndexOutOfRangeException.
    /// </summary>
    public static Color[] AvailableColors = new Color[] {
        ColorMath.Red, ColorMath.Blue, ColorMath.RoyalBlue, ColorMath.SkyBlue, ColorMath.YellowFull,
        ColorMath.Green, ColorMath.LimeGreen, ColorMath.FromRGB(132, 218, 0), ColorMath.FromRGB(20, 210, 100),
        ColorMath.Purple, ColorMath.FromRGB(164, 79, 79), ColorMath.IndianRed, ColorMath.HotPink,
        ColorMath.FromRGB(181, 137, 80), ColorMath.FromRGB(81, 0, 0), ColorMath.FromRGB(140, 140, 140),
        ColorMath.FromRGB(80, 80, 80), ColorMath.FromRGB(10, 10, 10), ColorMath.FromRGB(145, 61, 0),
        ColorMath.Brown, ColorMath.FromRGB(243, 80, 1), ColorMath.FromRGB(255, 170, 0)
    };

    public int Number;
    public int Team = 1;

    /// <summary>
    /// Backing field for Color; assign through the property so the three translucent variants below
    /// stay in step with it.
    /// </summary>
    private Color color = ColorMath.White;
    public Color ColorFullTrans = ColorMath.White;
    public Color ColorMidTrans = ColorMath.White;
    public Color ColorPartTrans = ColorMath.White;

    public bool IsTrialPlayer = false;
    public bool SlotIsReservedInLobby = false;

    /// <summary>
    /// if 0, 100% normal AI production
    /// positive increases it
    /// </summary>
    public int HandicapInteger = 0;
    public int LastCrossPlanetGameSecond_FirstAIPlayerOnly;
    public int NextCrossPlanetAnnounceInterval_FirstAIPlayerOnly;
    public int ReinforcementCounter;
    public int LastHomeCoreLevel;
    public int LastHomeCoreCreatedSecond;
    public int MarauderCounter;
    public int ResistanceFighterCounter;
    public int PreservationWardenCounter;
    public int RoamingEnclaveCounter;
    public int ChampionCounter;
    public int LastMiningGolemGameSecond;
    public int LastRebelColonyGameSecond;
    public int LastAIScrapWaveGameSecond;
    /// <summary>
    /// Starts on dictionary entry 0; RecalculateTechLevel reads its GetsHighTechLevels flag, which
    /// lifts the tech level to 3 or 4.
    /// </summary>
    public AITypeData AITypeData = AITypeData.Dictionary[0];

    public string Name = "???";
    public PlayerType Type = PlayerType.Open;
    public bool IsReadyToStart = false;
    /// <summary>
    /// Used to talk specifically about whether this object is current executing the UpdateFromData method
    /// This is purely a sanity check type thing, since we can catch the exceptions and prevent the causes of that
    /// </summary>
    public bool IsUpdatingFromData = false;

    //for the endgame display
    public bool HasWon = false;

    //these are in the case of the fake "multiplayer" mode used to test the Lockstep engine
    public bool IsBeingWaitedOn = false;
    public int OutstandingMessages;
    public bool IsConnected = false;
    public bool HasDesync = false;

    public bool HasHadResourceEvent = false;

    /// <summary>
    /// Fractional difficulty; it shifts every tech level threshold by ten points per step and picks
    /// the divisor for the progression floor.
    /// </summary>
    public FInt AIDifficulty = Mat.One;

    public HumanPlayerRole HumanPlayerRole;

    public string LoadStatus = string.Empty;

    public PlayerStats Stats = new PlayerStats();

    public ForegroundObjectType CurrentlySelectedHeroUnitType = ForegroundObjectType.FreeAgentBasicCommandShip;
    /// <summary>
    /// useful for launching sorties, doing mass rebuilds, etc
    /// </summary>
    public readonly List<ForegroundObjectType> LastChosenHeroUnitModuleLoadout = new List<ForegroundObjectType>();
    public readonly ZenmevelSparseLookup<ForegroundObjectType, int> MimeSalvagedTypes = ZenmevelSparseLookup<ForegroundObjectType, int>.Create();

    public int ExperiencePoints = 0;
    public int ExperienceLevel = 1;
    public int StoredShadowCapacitor = 100;
    public int SpentModuleUnlockPoints = 0;
    public long AISalvage = 0;
    public int GameSecondOfLastTimeAISalvageIncreasedFromZero = 0;
    public int GameSecondOfLastSalvageWave = 0;
    public int NumberOfEntryPointsDetectedAfterAnnouncingLastWave = 0;
    public int CannotBuildWarheadFlaggedThingsUntil = -1;
    public int TotalNormalWavesSentThusFar = 0;
    public bool IsOmnipotent = false;
    public bool[] AvailableExpansions = new bool[7];
    public bool HideAITypeOnGalaxyStats = false;
    public bool HideAIDifficultyOnGalaxyStats = false;
    public bool HideHandicapOnGalaxyStats = false;

    public bool IsShortOnEnergy = false;

    public FInt SurplusWaveStrengthDonatedFromReinforcements = Mat.Zero;
    public FInt SurplusCPAStrengthDonatedFromReinforcements = Mat.Zero;
    public FInt AccumulatedStrengthForNextWave = Mat.Zero;
    public FInt WaitingBasedMultiplierForNextNormalWave = Mat.One;

    public FInt WorkingFInt = Mat.Zero;

    public int ForceWavePlanetNumber = -1;
    public int ForceWaveAmount = -1;
    public bool ForceWaveOnNextCheck = false;
    public ForegroundObjectType ForceWaveFGObjectType = ForegroundObjectType.None;
    public ForegroundObjectType ForGameCommandProcessing_ForceWaveFGObjectType = ForegroundObjectType.None;

    public bool ForceCPAOnNextCheck = false;
    public bool ForceMassiveCPA = false;

    public bool ForceMarauderSpawnOnNextCheck = false;

    public bool ForceResistanceSpawnOnNextCheck = false;

    public bool ForceRoamingEnclaveSpawnOnNextCheck = false;

    /// <summary>
    /// This is the base progression level the AI difficulty starts at, relative to a Normal game.
    /// </summary>
    int aIProgressionLevelTotal = 10;
    /// <summary>
    /// Subtracted from the total to give the effective level; set through
    /// NegativeAIProgressionOffset so the tech level is recalculated.
    /// </summary>
    int negativeAIProgressionOffset = 0;
    /// <summary>
    /// Added after the minimum of 10 is applied in AIProgressionLevelFloor, so it can raise the
    /// floor above 10 but the other steps never lower it.
    /// </summary>
    int extraAIPFloor = 0;
    /// <summary>
    /// The last time the AI automatically increased AIP level, via a slow-building timer since the previous timer.
    /// This is used for games with robust AI starting out, as well for controlling AIP on longer games in general.
    /// </summary>
    public long LastAutoAIProgressIncrementGameSecond = 0;
    public int AITechLevel = 1;

    public FInt MetalInPerEvent = Mat.Zero;
    public FInt CurrentActualMetalOutPerEvent = Mat.Zero;
    public FInt LastActualMetalOutPerEvent = Mat.Zero;
    public FInt LastStoredMetal = (FInt)(-1);
    private FInt storedMetal = Mat.Zero;
    private List<Player> workingPlayers = new List<Player>();
    public string LastScoreString = string.Empty;
    public string LastFullScoreString = string.Empty;
    public int[] KnowledgeFromPlanets = new int[300];

    public int NetEnergy;
    public int PositiveEnergy;
    public int NegativeEnergy;

    public int LastMetalHarvesterCount;

    public int LastConstructionEventGameSecond;

    public int LastKnowledgePerEvent = 0;
    public int LastExhaustedKnowledge = 0;
    public int LastUnusedMetal = 0;

    public readonly List<TechType> UnlockedTechTypes = new List<TechType>();
    public readonly List<ShipType> UnlockedBonusShipTypes = new List<ShipType>();
    public readonly List<ShipType> CorruptedBonusShipTypes = new List<ShipType>();
    public readonly List<ForegroundObjectType> UnlockedCoreBonusTypes = new List<ForegroundObjectType>();
    public readonly List<ForegroundObjectType> UnlockedSpecialTypes = new List<ForegroundObjectType>();
    public readonly List<ForegroundObjectType> AIUnitCapturablePopulation = new List<ForegroundObjectType>();

    /// <summary>
    /// For the AI, this is the cached "BuyCategory" that the AI can use to buy things without having to specify
    /// a search special or important tags anymore.  What the loader created for each AIType was to sort
    /// the valid options by cost.  this speed of this method will be very good, with just a simple table array lookup. 
    /// </summary>
    public Buy[] AIBuyCategoriesWave = new Buy[226];
    public Buy[] AIBuyCategoriesBase = new Buy[226];

    public ForegroundUnitType[] UnitTypes = new ForegroundUnitType[2291];
    public int[] UnitTypeCounts = new int[2291];
    public int[] ShipTypeCounts = new int[257];

    public int AllMyShipCount = 0;
    public int MarkIShipCount = 0;
    public int MarkIIShipCount = 0;
    public int MarkIIIShipCount = 0;
    public int MarkIVShipCount = 0;
    public int MarkVShipCount = 0;

    BuyCategory[] HackingResponse_ZombieByMark = new BuyCategory[] { BuyCategory.HackingResponse_ZombieI, BuyCategory.HackingResponse_ZombieII, BuyCategory.HackingResponse_ZombieIII, BuyCategory.HackingResponse_ZombieIV, BuyCategory.HackingResponse_ZombieV };
    BuyCategory[] HackingResponse_GravityByMark = new BuyCategory[] { BuyCategory.HackingResponse_GravityI, BuyCategory.HackingResponse_GravityII, BuyCategory.HackingResponse_GravityIII, BuyCategory.HackingResponse_GravityIV, BuyCategory.HackingResponse_GravityV };
    BuyCategory[] HackingResponse_SniperByMark = new BuyCategory[] { BuyCategory.HackingResponse_SniperI, BuyCategory.HackingResponse_SniperII, BuyCategory.HackingResponse_SniperIII, BuyCategory.HackingResponse_SniperIV, BuyCategory.HackingResponse_SniperV };
    BuyCategory[] HackingResponse_RaidByMark = new BuyCategory[] { BuyCategory.HackingResponse_RaidI, BuyCategory.HackingResponse_RaidII, BuyCategory.HackingResponse_RaidIII, BuyCategory.HackingResponse_RaidIV, BuyCategory.HackingResponse_RaidV };
    BuyCategory[] HackingResponse_MainCombatGuardiansByMark = new BuyCategory[] { BuyCategory.MainCombatGuardiansI, BuyCategory.MainCombatGuardiansII, BuyCategory.MainCombatGuardiansIII, BuyCategory.MainCombatGuardiansIV, BuyCategory.MainCombatGuardiansV };
    BuyCategory[] HackingResponse_StarshipsByMark = new BuyCategory[] { BuyCategory.StarshipI, BuyCategory.StarshipII, BuyCategory.StarshipIII, BuyCategory.StarshipIV, BuyCategory.StarshipCore };
    BuyCategory[] HackingResponse_NormalByMark = new BuyCategory[] { BuyCategory.I, BuyCategory.II, BuyCategory.III, BuyCategory.IV, BuyCategory.Core };

    /// <summary>
    /// Ten lists, one per control group, created in the constructor and rebuilt from HumanAllShips
    /// by RecalculateControlGroup.
    /// </summary>
    public List<ForegroundObject>[] HumanControlGroups = new List<ForegroundObject>[10];
    public List<ForegroundObject> StarshipsAttacked = new List<ForegroundObject>();
    public List<ForegroundObject> StarshipsIdle = new List<ForegroundObject>();
    public List<ForegroundObject> ColonyShips = new List<ForegroundObject>();
    public List<ForegroundObject> CommandStationsHome = new List<ForegroundObject>();
    public List<ForegroundObject> CommandStations = new List<ForegroundObject>();
    public List<ForegroundObject> CommandStationCores = new List<ForegroundObject>();
    public List<ForegroundObject> ScienceLabs = new List<ForegroundObject>();
    public List<ForegroundObject> HumanBuildQueues = new List<ForegroundObject>();
    public List<ForegroundObject> SelfBuilders = new List<ForegroundObject>();
    public List<ForegroundObject> Repairers = new List<ForegroundObject>();
    public List<ForegroundObject> Engineers = new List<ForegroundObject>();
    public List<ForegroundObject> MobileBuilders = new List<ForegroundObject>();
    public List<ForegroundObject> SpaceDocks = new List<ForegroundObject>();
    public List<ForegroundObject> IntragalacticWarpGates = new List<ForegroundObject>();
    public List<ForegroundObject> Scouts = new List<ForegroundObject>();
    public List<ForegroundObject> ScoutsAndMissiles = new List<ForegroundObject>();
    public List<ForegroundObject> DataCenters = new List<ForegroundObject>();
    public List<ForegroundObject> AdvancedResearchStations = new List<ForegroundObject>();
    public List<ForegroundObject> AdvancedFactories = new List<ForegroundObject>();
    public List<ForegroundObject> AdvancedStarshipConstructors = new List<ForegroundObject>();
    public List<ForegroundObject> CaptiveSettlements = new List<ForegroundObject>();
    public List<ForegroundObject> BrokenGolems = new List<ForegroundObject>();
    public List<ForegroundObject> Fabricators = new List<ForegroundObject>();
    public List<ForegroundObject> ReserveCaches = new List<ForegroundObject>();
    public List<ForegroundObject> DistributionNodes = new List<ForegroundObject>();
    public List<ForegroundObject> AISuperTerminals = new List<ForegroundObject>();
    public List<ForegroundObject> AICoProcessors = new List<ForegroundObject>();
    public List<ForegroundObject> HumanReactors = new List<ForegroundObject>();
    public List<ForegroundObject> HumanLowPower = new List<ForegroundObject>();
    public List<ForegroundObject> HumanAllShips = new List<ForegroundObject>();
    public List<ForegroundObject> AstroTrains = new List<ForegroundObject>();
    public List<ForegroundObject> AstroTrainStations = new List<ForegroundObject>();
    public List<ForegroundObject> Champions = new List<ForegroundObject>();
    public List<ForegroundObject> HumanMetalProducers = new List<ForegroundObject>();
    public List<ForegroundObject> HumanKnowledgeProducers = new List<ForegroundObject>();
    public List<ForegroundObject> HumanEnergyProducers = new List<ForegroundObject>();
    public List<ForegroundObject> HumanHackers = new List<ForegroundObject>();
    public List<ForegroundObject> HumanHeroShips = new List<ForegroundObject>();
    public PlayerGalaxySettings GalaxySettings = new PlayerGalaxySettings();
    public readonly Dictionary<int, PlayerPlanetSettings> PerPlanetSettings = new Dictionary<int, PlayerPlanetSettings>();
    /// <summary>
    /// Same length as HumanControlGroups, so one settings slot exists for each control group index.
    /// </summary>
    public readonly PlayerControlGroupSettings[] PerControlGroupSettings = new PlayerControlGroupSettings[10];

    public PlayerSyncedLocalData SyncedLocalDataSim = new PlayerSyncedLocalData();
    private readonly List<ShipType> workingShipTypes = new List<ShipType>();
    private readonly List<ForegroundObjectType> workingSpecialTypes = new List<ForegroundObjectType>();
    
    private static readonly List<int> NewGuardianTypeThresholds = new List<int>();
    private static readonly List<int> NewBonusShipTypeThresholds = new List<int>();

    /// <summary>
    /// Returned by CalculateNetEnergy in test mode in place of any computed value.
    /// </summary>
    public const int TEST_ENERGY = 33287;

    int storedKnowledge = 0;
    /// <summary>
    /// Backing field for Score; PScoreOverTime reads it directly, so it sees the frozen value after
    /// game over.
    /// </summary>
    private int score;

    /// <summary>
    /// Sets the colour from AvailableColors by Number, which also fills the three translucent
    /// variants through the Color setter, and allocates an empty list for each control group.
    /// </summary>
    public Player(int Number) {
        this.Number = Number;
        Color = AvailableColors[Number];
        Name = "Default";
        IsTrialPlayer = false;
        for ( int HumanControlGroupIndex = 0; HumanControlGroupIndex < this.HumanControlGroups.Length; HumanControlGroupIndex++ )
            this.HumanControlGroups[HumanControlGroupIndex] = new List<ForegroundObject>();
    }

    /// <summary>
    /// Walks the ten SplinterFactionType values from Default, giving each a base colour and then
    /// three alpha variants of 50, 100 and 200 built from that colour.
    /// </summary>
    static Player() {
        for ( SplinterFactionType faction = SplinterFactionType.Default; (int)faction < 10; faction++ ) {
            switch ( faction ) {
                case SplinterFactionType.Default: MinorFactionColors[(int)faction] = ColorMath.White; break;
                case SplinterFactionType.HumanMarauder: MinorFactionColors[(int)faction] = ColorMath.FromRGB(80, 56, 119); break;
                case SplinterFactionType.HumanMiner: MinorFactionColors[(int)faction] = ColorMath.FromRGB(106, 142, 35); break;
                case SplinterFactionType.HumanResistance: MinorFactionColors[(int)faction] = ColorMath.FromRGB(150, 134, 212); break;
                case SplinterFactionType.ZenithRefugee: MinorFactionColors[(int)faction] = ColorMath.FromRGB(40, 195, 142); break;
                case SplinterFactionType.ZenithArchitect: MinorFactionColors[(int)faction] = ColorMath.FromRGB(142, 195, 40); break;
                case SplinterFactionType.NeinzulAstrid: MinorFactionColors[(int)faction] = ColorMath.FromRGB(205, 82, 21); break;
                case SplinterFactionType.NeinzulMourner: MinorFactionColors[(int)faction] = ColorMath.FromRGB(66, 165, 17); break;
                case SplinterFactionType.DarkSpire: MinorFactionColors[(int)faction] = ColorMath.FromRGB(168, 148, 148); break;
                case SplinterFactionType.GraySpire: MinorFactionColors[(int)faction] = ColorMath.FromRGB(120, 190, 210); break;
            }
            // Runs for every faction after the switch, so each translucent entry is derived from
            // the base colour just stored.
            MinorFactionColorsFullTrans[(int)faction] = ColorMath.FromARGB(50, MinorFactionColors[(int)faction]);
            MinorFactionColorsMidTrans[(int)faction] = ColorMath.FromARGB(100, MinorFactionColors[(int)faction]);
            MinorFactionColorsPartTrans[(int)faction] = ColorMath.FromARGB(200, MinorFactionColors[(int)faction]);
        }
    }


    /// <summary>
    /// Setting the colour rebuilds the three translucent copies at alpha 50, 100 and 200; the field
    /// initializers make all four white before the constructor runs.
    /// </summary>
    public Color Color {
        get { return this.color; }
        set {
            this.color = value;
            this.ColorFullTrans = ColorMath.FromARGB(50, this.color);
            this.ColorMidTrans = ColorMath.FromARGB(100, this.color);
            this.ColorPartTrans = ColorMath.FromARGB(200, this.color);
        }
    }

    /// <summary>
    /// Converts HandicapInteger to a production multiplier. Positive values add a percent each: 50
    /// gives 1.5. Negative values scale by 325 instead: -100 gives 1 - 100/325, about 0.69. With
    /// defender inflation allowed in a defender campaign, 200 is added first, so a handicap of 0
    /// becomes 3.
    /// </summary>
    public FInt GetHandicapMultiplier(bool AllowForDefenderModeInflation) {
        int HandicapUse = this.HandicapInteger;
        if (AllowForDefenderModeInflation && Game.Instance.Options.Campaign.IsDefender)
            HandicapUse += 200;
        if (HandicapUse == 0)
            return Mat.One;
        else if (HandicapUse > 0)
            return Mat.One + ((FInt)HandicapUse) / 100;
        else {
            // The divisor of 325 lets negative handicaps lower output more gently than positive
            // ones raise it; -325 reaches zero.
            FInt ResultInt = Mat.One + ((FInt)HandicapUse) / 325;
            // A raw value below 1, zero or negative, is replaced by FInt.FromParts(0, 1) rather
            // than returned as is.
            if (ResultInt.RawValue < 1)
                return FInt.FromParts(0, 1);
            return ResultInt;
        }
    }

    /// <summary>
    /// Caps the difficulty at 7 for startup use; 9.5 reads as 7, while 5 is returned unchanged.
    /// </summary>
    public FInt StartupEffectiveAIDifficulty {
        get {
            if (AIDifficulty < 7)
                return AIDifficulty;
            return (FInt)7;
        }
    }

    /// <summary>
    /// Every assignment recalculates AITechLevel, so writes should go through this property rather
    /// than the field.
    /// </summary>
    public int AIProgressionLevelTotal {
        get { return aIProgressionLevelTotal; }
        set {
            aIProgressionLevelTotal = value;
            RecalculateTechLevel();
        }
    }

    /// <summary>
    /// Picks the highest level whose threshold the effective progression strictly exceeds. At
    /// difficulty 7 the thresholds are 230, 730 and 1130, so an effective level of 500 gives tech
    /// level 2 and exactly 230 gives 1. TechLevelBonus is zero here, so the levels are 1 to 4.
    /// </summary>
    public void RecalculateTechLevel() {
        int Effective = AIProgressionLevelEffective;
        int TechLevelBonus = 0;

        if (Effective > GetAIPThresholdForTechLevel(4))
            this.AITechLevel = 4 + TechLevelBonus;
        else if (Effective > GetAIPThresholdForTechLevel(3))
            this.AITechLevel = 3 + TechLevelBonus;
        else if (Effective > GetAIPThresholdForTechLevel(2))
            this.AITechLevel = 2 + TechLevelBonus;
        else
            this.AITechLevel = 1 + TechLevelBonus;

        // AI types with high tech levels skip the lower tiers: a computed level of 1 becomes 3 and
        // any level of 2 or more becomes 4.
        if ( this.AITypeData.GetsHighTechLevels ) {
            if ( this.AITechLevel >= 2 )
                this.AITechLevel = 4;
            else
                this.AITechLevel = 3;
        }
    }

    /// <summary>
    /// Returns the progression value that must be exceeded to reach TechLevel; levels other than 2,
    /// 3 and 4 give 0. Each difficulty point lowers the thresholds by 10, so difficulty 5 gives
    /// 250, 750 and 1150.
    /// </summary>
    public int GetAIPThresholdForTechLevel(int TechLevel) {
        int ResultInt;
        switch(TechLevel) {
            case 2: ResultInt = (MAX_AI_PROGRESS_FLOOR - (this.AIDifficulty * 10)).IntValue; break;
            case 3: ResultInt = (800 - (this.AIDifficulty * 10)).IntValue; break;
            case 4: ResultInt = (1200 - (this.AIDifficulty * 10)).IntValue; break;
            default: ResultInt = 0; break;
        }
        //obviously only applies to difficulties 9+
        int NegativeActual = 0;
        // Above difficulty 9 each extra point takes off 200 more. At difficulty 10 the thresholds
        // become 0, 500 and 900; results are clamped at 0, never negative.
        if ( this.AIDifficulty > 9) {
            NegativeActual = ((this.AIDifficulty - 9)*200).IntValue;
            ResultInt -= NegativeActual;
            if ( ResultInt < 0 )
                ResultInt = 0;
        }
        return ResultInt;
    }

    /// <summary>
    /// Like AIProgressionLevelTotal, assignment recalculates AITechLevel so the offset takes effect
    /// at once.
    /// </summary>
    public int NegativeAIProgressionOffset {
        get { return this.negativeAIProgressionOffset; }
        set { 
            this.negativeAIProgressionOffset = value;
            RecalculateTechLevel();
        }
    }

    /// <summary>
    /// This is what's actually used in practice- the backend increases this with a timer,
    /// and also uses it up to just above certain barriers
    /// </summary>
    public int AIProgressionLevelEffective {
        get {
            // Total minus offset, raised to the floor when lower. Example: total 100, offset 95
            // gives 5; at difficulty 8 or below the floor is 100/5 = 20, so 20 is returned.
            int result = this.aIProgressionLevelTotal - this.negativeAIProgressionOffset;
            int MinAIPFloor = AIProgressionLevelFloor;
            if (result < MinAIPFloor)
                result = MinAIPFloor;
            return result;
        }
    }

    /// <summary>
    /// Computed from the current total on every read. A negative total yields 0 and skips the
    /// difficulty lookup. Otherwise the highest AI player difficulty picks the divisor: above 9 it
    /// is 3, above 8 it is 4, else 5, with integer division. The result is at least 10 before
    /// extraAIPFloor is added.
    /// </summary>
    public int AIProgressionLevelFloor {
        get {
            if (this.aIProgressionLevelTotal < 0)
                return 0;

            int result;
            FInt playerDifficulty = GetHighestAIPlayerDifficulty();
            if(playerDifficulty > (FInt)9) {
                result = this.aIProgressionLevelTotal / 3;
            } else if(playerDifficulty > (FInt)8) {
                result = this.aIProgressionLevelTotal / 4;
            } else {
                result = this.aIProgressionLevelTotal / 5;
            }
            // Keeps small totals from giving a tiny floor: a total of 30 at the lowest divisor
            // gives 6, raised to 10.
            if ( result < 10 )
                result = 10;
            result += extraAIPFloor;
            return result;
        }
    }

    /// <summary>
    /// Posts a local chat line such as "&lt;time&gt;: +5 &lt;AI progress label&gt;
    /// &lt;description&gt;". Positive and zero changes get an explicit plus sign and are shown in
    /// light red; negative changes carry their own minus sign from the integer and are shown in
    /// light green.
    /// </summary>
    public static void AddAIProgressionAlert(int AIProgressChange, int GameSecondOfIncrease, string Description) {
        string Message = Configuration.ToTimespanString(GameSecondOfIncrease) + ": " +
            (AIProgressChange >= 0 ? "+" : string.Empty) +
            AIProgressChange + " " + Language.AIProgress + " " + Description;
        TextLine alert = new TextLine(string.Empty, Message, FontType.ChatText, AIProgressChange < 0 ? ColorMath.LightGreen : ColorMath.LightRed);
        ZenmevelGUIManager.Instance.AddLocalMessage(alert);
    }

    /// <summary>
    /// Posts a light blue chat line to the local message list; the overload below takes the colour
    /// from the caller.
    /// </summary>
    public static void AddGeneralTextAlert(string Message) {
        TextLine alert = new TextLine(string.Empty, Message, FontType.ChatText, ColorMath.LightBlue);
        ZenmevelGUIManager.Instance.AddLocalMessage(alert);
    }
    public static void AddGeneralTextAlert(string Message, Color C) {
        TextLine alert = new TextLine(string.Empty, Message, FontType.ChatText, C);
        ZenmevelGUIManager.Instance.AddLocalMessage(alert);
    }

    /// <summary>
    /// Difficulty 8 or above returns 10, and below 7 returns 2. From 7 up to but not including 8 it
    /// follows AITechLevel with a minimum of 2, so tech level 3 returns 3.
    /// </summary>
    public int AIMaxCrossPlanetTechLevel {
        get {
            if ( this.AIDifficulty >= 8 )
                //AI difficultly 8+ unlocks the last tech, 9 and 10 are just for testing pumping the players
                return 10;
            if ( this.AIDifficulty < 7 )
                return 2;

            //for AI difficulty 7, we require a very basic progression
            if ( this.AITechLevel < 2 )
                return 2;
            if ( this.AITechLevel == 1 )
                return 2;
            return this.AITechLevel;
        }
    }

    /// <summary>
    /// Writes are dropped once the game is over, which freezes the final score for the endgame
    /// display.
    /// </summary>
    public int Score {
        get { return this.score; }
        set {
            if ( Game.Instance.IsGameOver )
                return;
            this.score = value;
        }
    }

    /// <summary>
    /// Average score per game second, with a minimum of 1 once time has passed, so a score of 0
    /// reads as 1. Example: a score of 90000 after 3000 seconds gives 30.
    /// </summary>
    public int PScoreOverTime {
        get {
            //prevent div by zero
            if ( Game.Instance.GameSecond <= 0 )
                return score;

            // Widened to long before the division; the quotient is at most the score, so the cast
            // back to int keeps it.
            int ResultInt = (int)((long)score / Game.Instance.GameSecond);

            if ( ResultInt < 1 )
                ResultInt = 1;
            return ResultInt;
        }
    }

    /// <summary>
    /// Builds a comparison score from PScoreOverTime through a fixed series of multipliers and
    /// divisors; the order matters because each integer division truncates the running value. The
    /// final value is capped at int.MaxValue.
    /// </summary>
    public int AdjustedScore {
        get {
            //we don't use a result int so that it can calculate huge numbers and just max at 2 billion
            long resultInt = PScoreOverTime * 10;

            #region Scale by KtL
            // The kill-to-loss ratio is divided by 50 and capped at 400, then used as tenths of a
            // multiplier only when above 10. Example: a ratio of 1000 gives 20, doubling the
            // score; a ratio of 500 gives 10 and no change.
            if ( this.Stats.KillToLossRatio > 0 ) {
                int loss_adjust = this.Stats.KillToLossRatio / 50;
                if ( loss_adjust > 400 )
                    loss_adjust = 400; // 20x loss multiplier is max
                if ( loss_adjust > 10 ) {
                    resultInt = resultInt * loss_adjust / 10L;
                }
            }
            #endregion

            //give minor bonus for every 5 minutes, so that it doesn't all get so small
            int PerFive = Game.Instance.GameSecond / 60 / 5;
            if ( PerFive > 1 )
                resultInt += PerFive;

            #region Cheats, Loss, and Exp
            // The flat 300 is given only without cheats, and only while the game runs or to a
            // player who has won.
            if ( !Game.Instance.Options.HasUsedCheats )
                if ( !Game.Instance.IsGameOver || HasWon )
                    resultInt += 300;

            // Without cheats the score is multiplied by 75; with cheats it is divided by 1000 and
            // kept at least 1.
            if ( !Game.Instance.Options.HasUsedCheats ) {
                resultInt *= 75;
            } else {
                resultInt /= 1000;
                if ( resultInt < 1 )
                    resultInt = 1;
            }
            #endregion
            #region AI Difficulty
            // Multiplies by the whole-number difficulty of the players stored at indexes 8 and 9,
            // so fractional difficulties are truncated first.
            resultInt *= Game.Instance.players[ 8 ].AIDifficulty.IntValue;
            resultInt *= Game.Instance.players[ 9 ].AIDifficulty.IntValue;
            #endregion
            #region Scale by FOW
            // Fog of war: none divides by 4, ownership always visible divides by 2, the extra
            // setting doubles it, and any other setting leaves it as is.
            switch ( Game.Instance.Options.FowType ) {
                default: break;
                case FogOfWarType.None: resultInt /= 4; break;
                case FogOfWarType.PlanetOwnershipAlwaysVisible: resultInt /= 2; break;
                case FogOfWarType.Extra: resultInt *= 2; break;
            }
            #endregion
            #region AIMods
            // Only the first enabled of these three modifiers is applied, checked in this order.
            if ( Game.Instance.Options.AIMods[ (int)AIModifier.FortressWorlds ] )
                resultInt /= 50;
            else if ( Game.Instance.Options.AIMods[ (int)AIModifier.HalfWaves ] )
                resultInt /= 25;
            else if ( Game.Instance.Options.AIMods[ (int)AIModifier.DoubleWaves ] )
                resultInt *= 25;

            // Each easy minor faction that is enabled halves the score independently, so all three
            // together divide it by 8.
            if ( Game.Instance.Options.AIMinorFactions[ (int)AIMinorFaction.BrokenGolemsEasy ] >= 1 )
                resultInt /= 2; //since it's fixed now
            if ( Game.Instance.Options.AIMinorFactions[ (int)AIMinorFaction.BotnetGolemEasy ] >= 1 )
                resultInt /= 2; //since it pumps tons of rescue ships out
            if ( Game.Instance.Options.AIMinorFactions[ (int)AIMinorFaction.SpirecraftEasy ] >= 1 )
                resultInt /= 2; //since it's more harmless than other options

            // Integer arithmetic: 100 becomes 150 with Combo, then 175 with Schizophrenic, as 1050
            // / 6 truncates to 175.
            if ( Game.Instance.Options.AIMods[ (int)AIModifier.Combo ] )
                resultInt = resultInt * 3 / 2;
            if ( Game.Instance.Options.AIMods[ (int)AIModifier.Schizophrenic ] )
                resultInt = resultInt * 7 / 6;
            #endregion
            #region Handicap
            // Averages the handicaps of players of type Player and of type AI separately; the AI
            // count is raised to 1 when zero so its division stays defined.
            FInt PlayerHandicap = Mat.Zero;
            FInt AIHandicap = Mat.Zero;
            int PlayerCount = 0;
            int AICount = 0;
            //compare the two for contrast
            foreach ( Player p in Game.Instance.players ) {
                if ( p.Type == PlayerType.Player ) {
                    PlayerHandicap += p.HandicapInteger;
                    PlayerCount++;
                } else if ( p.Type == PlayerType.AI ) {
                    AIHandicap += p.HandicapInteger;
                    AICount++;
                }
            }
            if ( AICount < 1 )
                AICount = 1;
            PlayerHandicap /= PlayerCount;
            AIHandicap /= AICount;
            var HandicapDifference = PlayerHandicap - AIHandicap;
            // A player handicap above the AI's divides the score down. For example, a difference
            // of 50 gives resultInt * 100 / 50, which doubles it. A difference between 0 and 1
            // truncates to IntValue 0 and leaves the score as it is.
            if ( HandicapDifference.IntValue > 0 )
                resultInt = resultInt * 100 / HandicapDifference.IntValue;
            else if ( HandicapDifference < 0 )
                resultInt = resultInt * -HandicapDifference.IntValue / 100;
            #endregion
            #region Game Speed
            //finally, on a short game, even with no AIP, the game can get progressively harder
            //the faster the player plays, which subverts this
            //so we discourage rushing
            if ( Game.Instance.GameSecond < 3600 ) {
                const long MaxScoreForTime = 100000;
                if ( resultInt > MaxScoreForTime )
                    resultInt = MaxScoreForTime;
            }
            #endregion

            // The running value is a long so that the products above can exceed the int range;
            // anything larger is reported as int.MaxValue.
            if ( resultInt > 2147483647L )
                return int.MaxValue;
            return (int)resultInt;
        }
    }

    /// <summary>
    /// Rebuilds one control group list from scratch by scanning HumanAllShips for ships whose
    /// ControlGroup flag at that index is set. The list is cleared first, so ships no longer
    /// flagged drop out. AI players are skipped. ControlGroup must be a valid index into
    /// HumanControlGroups, which has ten entries.
    /// </summary>
    public void RecalculateControlGroup(int ControlGroup) {
        if ( this.Type == PlayerType.AI )
            return;
        if ( this.HumanControlGroups == null || this.HumanAllShips == null )
            return;
        // Recreates a missing list in place so callers holding HumanControlGroups always find a
        // list at this index after the call.
        if ( this.HumanControlGroups[ControlGroup] == null ) {
            this.HumanControlGroups[ControlGroup] = new List<ForegroundObject>();
        }
        List<ForegroundObject> HumanControlGroup = this.HumanControlGroups[ControlGroup];
        HumanControlGroup.Clear();
        {
            ForegroundObject fo;
            for ( int i = 0; i < this.HumanAllShips.Count; i++ ) {
                fo = this.HumanAllShips[i];
                // Ships with no control group flags are treated as belonging to no group.
                if ( fo.ControlGroup == null )
                    continue;
                if ( fo.ControlGroup[ControlGroup] ) {
                    HumanControlGroup.Add( fo );
                }
            }
        }
    }

    /// <summary>
    /// Calculate number to use in game and settings panel indicators
    /// This is way too variable to use in the actual algorithms
    /// </summary>
    public int CalculateNetEnergy(bool RecalculateNegative) {
        // Test mode returns TEST_ENERGY without touching PositiveEnergy or NegativeEnergy.
        if ( Game.Instance.TestMode == true )
            return TEST_ENERGY;
        // Players that ignore energy limits get a fixed large positive figure and no usage, so the
        // result is always 100000000.
        if ( this.GetIgnoresEnergyConstraints() ) {
            this.PositiveEnergy = 100000000;
            this.NegativeEnergy = 0;
            return this.PositiveEnergy - this.NegativeEnergy;
        }

        // Summed in a local and stored only after the loop, so the field never holds a partial
        // total.
        int LocalPositiveEnergy = 0;

        foreach ( ForegroundObject fo in HumanEnergyProducers ) {
            // A producer contributes nothing while self-building, dead, marked for removal, off
            // any planet, with its buy queue disabled, without supply or in any non-normal action
            // state; its LastEnergyProduced is reset to 0 so displays show no output.
            if ( fo.IsSelfBuilding ||
                fo.Health <= 0 || fo.ToBeRemoved ||
                fo.CurrentPlanet == null ||
                !fo.IsBuyQueueEnabled ||
                !fo.HasSupply ||
                fo.ActionStatus != ActionStatus.Normal ) {
                fo.LastEnergyProduced = 0;
            } else {
                fo.LastEnergyProduced = fo.ComputeActualEnergyOutput();
                // Output is never below a tenth of the unit's rated production: a 1000-rated
                // reactor computing 40 is raised to 100.
                if ( fo.LastEnergyProduced < fo.UnitData.EnergyProduction / 10 )
                    fo.LastEnergyProduced = fo.UnitData.EnergyProduction / 10;
                LocalPositiveEnergy += fo.LastEnergyProduced;
            }
        }

        // When false, NegativeEnergy keeps the value from the previous recalculation and only the
        // positive side is refreshed.
        if ( RecalculateNegative ) {
            int LocalEnergyUse = 0;

            foreach ( ForegroundObject fo in this.HumanAllShips ) {
                if ( fo.ActionStatus != ActionStatus.Normal )
                    continue;
                // Ships in a non-normal action state are skipped. Ships with the buy queue enabled
                // count full EnergyUse, and the rest count LowPowerEnergyUse.
                if ( fo.IsBuyQueueEnabled ) {
                    LocalEnergyUse += (int)fo.UnitData.EnergyUse;
                } else {
                    LocalEnergyUse += (int)fo.UnitData.LowPowerEnergyUse;
                }
            }

            this.NegativeEnergy = LocalEnergyUse;
        }
        this.PositiveEnergy = LocalPositiveEnergy;
        // The net value is returned only; NetEnergy is not assigned here, so code reading that
        // field sees whatever was stored elsewhere.
        return PositiveEnergy - NegativeEnergy;
    }

    /// <summary>
    /// This is used by the AI to avoid having the AI shut down everything since it's using some of its energy reserve budget
    /// </summary>
    public int GetNetEnergyMinusBuffer() {
        // Works from the stored NetEnergy, not a fresh calculation. Example: NetEnergy 5000 with a
        // buffer of 2000 gives 3000; a buffer of zero or below is ignored.
        int result = this.NetEnergy;
        if ( this.GalaxySettings != null && this.GalaxySettings.EnergyBufferToMaintain > 0 ) {
            result -= this.GalaxySettings.EnergyBufferToMaintain;
        }
        return result;
    }

    /// <summary>
    /// Returns the stored NetEnergy unchanged, with no buffer subtracted and no recalculation.
    /// </summary>
    public int GetNetEnergyIgnoringBuffer() {
        return this.NetEnergy;
    }

    public int LastStartedTurn = 0;
    public bool IsLastStartedTurnSet = false;
    #region Forcing a wave or CPA to fire
    public static readonly FInt METAL_TO_CRYSTAL_CONVERSION_COST_PER_1 = FInt.FromParts(1, 500);
    /// <summary>
    /// The static lists and buffers in these regions belong to the class, so every Player instance
    /// shares the same ones.
    /// </summary>
    private static readonly List<int> temp_EligiblePlanetIDs = new List<int>();
    private static readonly List<ForegroundObject> temp_EligibleSpawnTargets = new List<ForegroundObject>();

    public static readonly ZenmevelCharacterBuffer tempBuffer_ReinforcementsLoggingMainThread = new ZenmevelCharacterBuffer();
    private static readonly ZenmevelCharacterBuffer tempBuffer_WaveTimeOrCPACalculation = new ZenmevelCharacterBuffer();

    /// <summary>
    /// Per-instance counter, unlike the shared static lists above.
    /// </summary>
    private int debugOnly_checksSinceLastReinforcement = 0;
    #endregion

    #region Marauder Spawning
    private static readonly List<Planet> CheckForPreservationWardenOrChampionSpawn_PossibleSpawnPlanets = new List<Planet>(); 
    #endregion

    #region Roaming Enclave Spawning
    private static readonly List<Planet> CheckForRoamingEnclaveSpawn_PossibleSpawnPlanets = new List<Planet>(); 
    #endregion

    #region UnitType helper methods
    private static readonly List<Planet> CanBuildTypeOnPlanet_TempList = new List<Planet>();
    #endregion
}
