/*
 * Holds the shared state of a game as fields of Game, grouped by use: player slot and save version
 * constants, settings and setup, run flags, the game clock, object registries and working lists,
 * announced waves, scores, per-second tallies and debug counters. Other code reads and writes
 * these fields directly. InboundWave, for example, waits for GameSecond to reach its emerge second
 * and takes a new object number from GlobalLastFGObjectNumber before each add. When it leaves, it
 * removes itself from InboundWaves and sets InboundWavesSorted to null.
 */
using System;
using System.Collections.Generic;

public partial class Game
{
    //Players
    public const int PLAYER_COUNT_ALL = 10;                     //8 human slots followed by the two AI players
    /// <summary>
    /// Counting up from this slot covers both AI players, at 8 and 9, which are the last two of the
    /// ten counted by PLAYER_COUNT_ALL.
    /// </summary>
    public const int PlayerNumberOfFirstAIPlayerToCheckForZenkai = 8; //the second AI player follows at 9

    //Save versions
    public const int GameVersion = 8001;                        //GameVersionString (8.001) as a whole number; saves from a higher one are refused
    /// <summary>
    /// CheckForUpdatesInner offers only listed versions greater than GameVersion. With 8001, a line
    /// "official 8002 address" is offered and a line for 8001 is skipped.
    /// </summary>
    public const int GameVersionInternal = GameVersion;

    //Settings and the current game setup
    public GameSettings GameSettings = null;
    /// <summary>
    /// Null until settings are set. PlaySoundInner returns without playing anything while it is
    /// null.
    /// </summary>
    public CurrentOptions Options = null;
    public Player[] players = null;
    /// <summary>
    /// Indexed by planet number, since InboundWave.FromPlanet and ToPlanet read planets[number].
    /// The position of each planet in this list therefore has to equal its number.
    /// </summary>
    public List<Planet> planets = new List<Planet>();
    public Tutorial CurrentTutorial = null;
    public int MapRandomSeed = -1;                              //-1 while no map is set up
    public MersenneTwister GameRandomSim = null;                //the synchronised random of the simulation; seeded by the turn data
    public bool TestMode = false;
    public bool DebugOutputOn = false;
    /// <summary>
    /// Static, so it is read without an instance and shared by every Game object, unlike
    /// DebugOutputOn above it.
    /// </summary>
    public static bool NetworkOutputOn = false;

    //Run state
    public RunStatus RunStatus = RunStatus.GameStart;
    public bool InLobby = false;
    public bool IsGameOver = false;
    public bool HasStartedInit = false;
    public bool FreezeGameLoop = false;                         //no simulation cycles run while this is set
    public int GameSpeed = 0;
    public int OverallShipCap = 196;
    public bool HasToggledCombatStyle = false;
    public int TotalHackingSuspicion = 0;
    public List<JournalEntry> JournalEntries = new List<JournalEntry>();
    public List<LegacyJournalEntry> LegacyJournalEntries = new List<LegacyJournalEntry>();

    //Game clock
    public int GameSecond = 0;
    /// <summary>
    /// InboundWave.CheckWave does nothing while this is below a wave's GameSecondToEmerge. The
    /// alert text shows the seconds left, floored at zero: a wave due at 300, seen at second 240,
    /// shows 60 seconds as minutes.
    /// </summary>
    public int Turn = 1;
    public int ProcessingTurn = 0;
    public int ProcessCycle = 0;
    public int CurrentCyclesPerTurn = 0;
    public bool IsFullStatisticsAndColdStorageTurn = true;
    public bool DoFullRunOnCurrentTurn = true;
    public int GameSecondCycleCountNonSim = 0;
    public int LastGameSecondCheckedPerGameSecondEvents = 0;
    public bool IsSimulatingFirstCycleOfThisGameSecond = false;
    public bool IsSimulatingFirstCycleOfGameMinute = false;
    public int NonSimRealSecondsElapsedDuringGame = 0;
    public float GameDeltaTime = 0f;
    public float RealControlsDeltaTime = 0f;
    public float RealFullDeltaTime = 0f;
    public bool IsRunningCycle = false;
    public bool IsPausing = false;                              //a pause waits for the end of the current turn
    private DateTime lastPauseAttempted = DateTime.MinValue;
    public bool HasIssuedPauseCommandSinceFocusWasLost = false;

    //Objects
    public Dictionary<int, ForegroundObject> globalFgObjectsInternal = new Dictionary<int, ForegroundObject>();
    /// <summary>
    /// InboundWave.AddShip increments this before each AddFgObject call. Each new object gets the
    /// next number, and a number is used up even when the add fails.
    /// </summary>
    public int GlobalLastFGObjectNumber = 0;
    public int GlobalShipCount = 0;
    private readonly ZenmevelSparseLookup<ForegroundObjectType, int> galaxyWideUnitTypeCountsForSpecialTypesOnly = ZenmevelSparseLookup<ForegroundObjectType, int>.Create();
    private readonly List<ForegroundObject> workingForegoundObjects = new List<ForegroundObject>();
    public readonly List<ForegroundObject> UnitRelativeObjectsToRemove = new List<ForegroundObject>();
    private readonly List<ForegroundObject> removingFG = new List<ForegroundObject>();
    private readonly List<OtherObject> removingOther = new List<OtherObject>();
    private readonly List<ForegroundObject> oldOnScreenFGList = new List<ForegroundObject>();
    private readonly List<OtherObject> oldOnScreenOtherList = new List<OtherObject>();
    public readonly List<ForegroundObject> LastAIProtectingCoreAIGuardPostsSim = new List<ForegroundObject>();
    private readonly List<ForegroundObject> NextAIProtectingCoreAIGuardPostsSim = new List<ForegroundObject>();
    public Dictionary<int, int> ClientReceivingData_tempParentToModuleFGNumberMappings = new Dictionary<int, int>();
    public int PutIntoColdStorageCycle = 0;

    //Waves and alerts
    public List<InboundWave> InboundWaves = new List<InboundWave>();
    /// <summary>
    /// CheckWave sets this to null whenever a wave leaves InboundWaves, so any reader must expect
    /// null and build the list again.
    /// </summary>
    public List<InboundWave> InboundWavesSorted = null;         //made by the alerts window on first use
    public List<IncomingWaveInfo> incomingWaveInfo = new List<IncomingWaveInfo>();
    public int LastWaveInfoGameSecond = 0;
    public int LastLocalPlayerHomeHitNonSim = -1;

    //Scores
    public int HostOnly_PlayerNumberWithLowestScore = 0;
    public int HostOnly_PlayerNumberWithHighestScore = 0;
    private int LastScoreGameSecond = -1;
    private int LastAchievementsGameSecond = 0;
    private int LastAutoSaveGameSecond = 0;
    public bool ShowScore = false;

    //Per game second tallies (sim)
    public int LastResourceGameSecondSim = 0;
    private int LastBarracksGameSecondSim = 0;
    private int LastBarracksPlanetIndexSim = -1;
    public int NumberOfHumanControlledExtractors = 0;
    public int LastNumberOfHumanControlledExtractors = 0;
    public int PlayerTotalPlanetCountSim = 0;
    public int EnemyAttackingPlanetCountSim = 0;
    public int EnemyAttackingCountSim = 0;
    public FInt EnemyAttackingStrengthSim = Mat.Zero;
    public int EnemyThreateningCountSim = 0;
    public FInt EnemyThreateningStrengthSim = Mat.Zero;
    public int EnemyMassiveThreateningCountSim = 0;
    public FInt EnemyMassiveThreateningStrengthSim = Mat.Zero;
    public int EnemySwallowedCountSim = 0;
    public int EnemySwallowedHealthSim = 0;
    public int EnemySwallowedMaxHealthSim = 0;
    public int EnemyWaveCountSim = 0;
    private FInt PlayerMilitaryStrengthSim = Mat.Zero;
    public readonly List<int> EnemyAttackingPlanetIDsNonSim = new List<int>();

    //Debug counters
    public static int NumberOtherMovingObjects = 0;
    public static int NumberAIGuardingShips = 0;
    public static int NumberAISpecialForcesShips = 0;
    public static int NumberAIFreeShips = 0;
    public static int NumberAIAstroTrains = 0;
    public static int NumberAIAstroTrainsMoving = 0;
    public static int CollisionsSoFar = 0;
    public int NumberAIColdStorageShips = 0;
    public int NumberOutstandingCollisions = 0;
    public bool HasHadDesync = false;
}
