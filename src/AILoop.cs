/*
 * Runs the game AI on a background thread that only ever sees snapshot data, never the live sim.
 * The main thread stages AI commands and unit updates in local queues, then moves them in
 * time-boxed batches into two lists guarded by reader/writer locks. Every half second the AI
 * thread drains those lists and parses them into its own planet, unit and player tables. It then
 * sends its requested game commands back in batches of at most MAX_AI_COMMANDS, and steps through
 * an eight-step cycle of tactics, cleanup and log flushing. Starting, stopping and clearing all go
 * through EnsureAIRunning, the IsAIRunning setter and ClearAILoop.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using Zenmevel.Universal;
using System.Diagnostics;

#pragma warning disable 162 //ignore this problem, it is just to let us have unreachable code for debug purposes
public sealed class AILoop
{
    #region Instance and locks
    public static bool LOG_AI_COMMANDS = false;
    /// <summary>
    /// Largest number of requested game commands RunAILoop sends in one batch; any surplus waits
    /// for later iterations.
    /// </summary>
    public static int MAX_AI_COMMANDS = 200;
    public const bool IsRunningOnMainThreadForProfilingPurposes = false;

    /// <summary>
    /// Single shared instance; the lookup and removal helpers below read its tables through
    /// Instance rather than this.
    /// </summary>
    public static readonly AILoop Instance = new AILoop();
    private Thread aiThread;
    private bool isAIRunning = false;
    /// <summary>
    /// Gate checked by RunAILoop: while false the AI parses incoming data but issues no commands
    /// and runs no tactics.
    /// </summary>
    public bool CanDoTurnCommands = false;
    /// <summary>
    /// Compared against MinGameSecond in RunAILoop; ClearAILoop resets it to 0.
    /// </summary>
    public int GameSecond = 0;
    /// <summary>
    /// Step of the AI thread's cycle, 1 through 8; see the switch in RunAILoop for the order.
    /// </summary>
    public int AIActionIndex = 0;
    public int CurrentAISyncCycle = 0;
    public int LastAICommand = 1;
    public int NextAICommand = 2;
    public int CurrentSpecialForcesTargetPlanetID = -1;
    public int CurrentThreatFleetTargetPlanetID = -1;

    /// <summary>
    /// Reset to null by ClearAILoop along with the other per-game state.
    /// </summary>
    public UnitCapScaleData UnitCapScale = null;
    private MersenneTwister air = null;
    /// <summary>
    /// Lazily built generator seeded from Configuration.NonSimRandomSeedBase, so the AI's random
    /// draws follow that seed rather than the sim's.
    /// </summary>
    public MersenneTwister AIRandom
    {
        get
        {
            if (air == null)
            { //in theory the game seed is set before the AI starts, but just in case it isn't (or if we are loading up the map viewer in a chart...)
                air = new MersenneTwister(Configuration.NonSimRandomSeedBase);
            }
            return air;
        }
    }

    /// <summary>
    /// Size of the AI thread's command list when SendAllQueuedAICommands last locked it, taken
    /// before new commands are added.
    /// </summary>
    public int AIThreadQueuedCommandCount = 0;
    /// <summary>
    /// Same as AIThreadQueuedCommandCount, but for the unit update list, recorded by
    /// SendAllQueuedAIUnitUpdates.
    /// </summary>
    public int AIThreadQueuedUnitUpdateCount = 0;
    public bool LastSentCommandsInsteadOfUnits = false;

    //number of seconds before the ai does anything anything at all -- define this so that mods can set it
    public int MinGameSecond = 60;

    /// <summary>
    /// Set from the WillBeVeryFirstRun argument of ClearAILoop.
    /// </summary>
    private bool veryFirstRunAILoop = true;
    /// <summary>
    /// Game commands the AI wants issued; RunAILoop sends them in batches and removes each one it
    /// sends.
    /// </summary>
    public List<GameCommand> RequestedCommands = new List<GameCommand>();
    /// <summary>
    /// Main-thread staging queue, filled without a lock by QueueAICommand and moved into the locked
    /// list by SendAllQueuedAICommands.
    /// </summary>
    public Queue<AICommand> QueuedCommands = new Queue<AICommand>();
    /// <summary>
    /// Main-thread staging queue for unit updates, moved into the locked list by
    /// SendAllQueuedAIUnitUpdates.
    /// </summary>
    public Queue<AIUnit.AIUnitUpdate> QueuedUnitUpdates = new Queue<AIUnit.AIUnitUpdate>();

    //the players, which are robust snapshot objects of the real game Players as of game start, so do NOT touch the sim's state!
    public readonly AIPlayer[] players = new AIPlayer[10];
    #endregion

    #region Debug Options
    public static int Debug_LogAILogicWaitsAgainstPlanetID = -1;
    /// <summary>
    /// Collects AI log text about one planet.
    /// </summary>
    public static readonly ZenmevelCharacterBuffer debugBuffer_LogAILogicWaitsAgainstPlanetID = new ZenmevelCharacterBuffer();

    public static int Debug_LogAILogicConcerningUnitID = -1;
    public static int Debug_LogAILogicTargetSortingOfID = -1;
    /// <summary>
    /// Collects per-unit AI log text; RunAILoop's step 8 writes it to a file whenever it is
    /// non-empty, even if no unit ID is set.
    /// </summary>
    public static readonly ZenmevelCharacterBuffer debugBuffer_LogAILogicConcerningUnitID = new ZenmevelCharacterBuffer();

    public static bool Debug_LogAIThreatTargetChoice = false;
    public static readonly ZenmevelCharacterBuffer debugBuffer_LogAIThreatTargetChoice = new ZenmevelCharacterBuffer();

    public static bool Debug_LogAICPUTime = false;

    public static bool Debug_LogAICommands = false;
    public static readonly ZenmevelProfilingStopwatchSet ProfilingStopwatchSet = ZenmevelProfilingStopwatchSet.Create();
    /// <summary>
    /// Filled by RequestCommand only while Debug_LogAICommands is on; step 8 writes it out only
    /// under that flag but empties it either way.
    /// </summary>
    private static readonly ZenmevelCharacterBuffer recentlyRequestedCommands = new ZenmevelCharacterBuffer();
    #endregion

    #region AILoop-global Items and Methods

    /// <summary>
    /// Planets keyed by planet number, with globalPlanetsList holding the same planets for
    /// iteration; RunAILoop takes no turns while the dictionary is empty.
    /// </summary>
    public readonly Dictionary<int, AIPlanet> globalPlanetsInternal = new Dictionary<int, AIPlanet>();
    public readonly List<AIPlanet> globalPlanetsList = new List<AIPlanet>();

    public readonly Dictionary<int, bool> globalUnitsRemoved = new Dictionary<int, bool>(); //this is to prevent added again because of sync lag
    /// <summary>
    /// Units keyed by object number, mirrored by globalUnitsList; RemoveUnit keeps the two in step.
    /// </summary>
    public readonly Dictionary<int, AIUnit> globalUnitsInternal = new Dictionary<int, AIUnit>();
    public readonly List<AIUnit> globalUnitsList = new List<AIUnit>();

    /// <summary>
    /// Galaxy-wide counts, kept only for unit types whose data asks to be tracked by type;
    /// RemoveUnit decrements them.
    /// </summary>
    public readonly ZenmevelSparseLookup<ForegroundObjectType, int> unitTypeCountsForSpecialTypesOnly = ZenmevelSparseLookup<ForegroundObjectType, int>.Create();

    public AIPlanet TryGetAIPlanet(int PlanetNumber)
    {
        // Negative numbers never match a planet, so they return null without a lookup.
        if (PlanetNumber < 0)
            return null;
        AIPlanet result;
        if (Instance.globalPlanetsInternal.TryGetValue(PlanetNumber, out result))
            return result;
        else
            return null;
    }

    /// <summary>
    /// With AllowGettingRemoved false, an ID recorded in globalUnitsRemoved returns null even if
    /// the unit is still in the table.
    /// </summary>
    public AIUnit TryGetAIUnit(int FgObjectNumber, bool AllowGettingRemoved)
    {
        if (FgObjectNumber < 0)
            return null;
        // Callers that are tearing a unit down pass true so they still find it after it has been
        // marked removed.
        if (!AllowGettingRemoved)
        {
            if (Instance.globalUnitsRemoved.ContainsKey(FgObjectNumber))
                return null;
        }
        AIUnit result;
        if (Instance.globalUnitsInternal.TryGetValue(FgObjectNumber, out result))
            return result;
        else
            return null;
    }

    /// <summary>
    /// Detaches a unit from every table that refers to it. With LogAsRemoved set, its ID is
    /// recorded in globalUnitsRemoved even if the unit is not found. A later lookup that does not
    /// allow removed units then treats it as gone.
    /// </summary>
    public void RemoveUnit(int UnitID, bool LogAsRemoved)
    {
        // Recorded before the lookup; the lookup below passes true, so this mark does not hide the
        // unit from its own removal.
        if (LogAsRemoved)
            Instance.globalUnitsRemoved[UnitID] = true;
  
        AIUnit u = Instance.TryGetAIUnit(UnitID, true);
        if (u != null)
        {
            // Cleared so anything still holding this object no longer sees it on a planet.
            u.PlanetNumber = -1;

            Instance.globalUnitsInternal.Remove(UnitID);
            Instance.globalUnitsList.Remove(u);

            // Drops the unit from the guard list of the unit it was guarding, if both exist.
            if (u.GuardingUnit != null && u.GuardingUnit.ObjectsGuardingThis != null)
            {
                if (u.GuardingUnit.ObjectsGuardingThis.Contains(u))
                    u.GuardingUnit.ObjectsGuardingThis.Remove(u);
            }

            // A negative player number means no owner, and the slot can be null after ClearAILoop,
            // so both are checked.
            if (u.PlayerNumber >= 0)
            {
                AIPlayer p = Instance.players[u.PlayerNumber];
                if (p != null)
                    p.RemoveUnit(u);
            }

            if (u.UnitData.Immutable.ShouldBeTrackedInGalaxyWideCountsByType)
            {
                // Decrements only a count that exists, so a type never counted does not gain an
                // entry of -1.
                if (unitTypeCountsForSpecialTypesOnly.GetHasKey(u.Type))
                    unitTypeCountsForSpecialTypesOnly.SetItemForKey(u.Type, unitTypeCountsForSpecialTypesOnly.GetItemForKey(u.Type) - 1);
            }
        }
    }
    /// <summary>
    /// Returns 0 for a type with no entry in the tracked counts.
    /// </summary>
    public int GetGalaxyWideCountOfSpecialType(ForegroundObjectType Type)
    {
        if (!unitTypeCountsForSpecialTypesOnly.GetHasKey(Type))
            return 0;
        return unitTypeCountsForSpecialTypesOnly.GetItemForKey(Type);
    }
    #endregion

    #region AILoop-global ReaderWriterLocks

    //first is the fields we actually read/write
    private ReaderWriterLock aicLock = new ReaderWriterLock();
    /// <summary>
    /// AI commands waiting for the AI thread, shared with the main thread and touched only while
    /// aicLock is held.
    /// </summary>
    private List<AICommand> aic = new List<AICommand>();
    /// <summary>
    /// Locks the shared command list for reading or writing and returns it, or null if the lock is
    /// not granted in time. ReaderWriterLock throws on timeout, and the catch turns that into null.
    /// Callers must release with the same IsForWrite value, and only when they got a list.
    /// </summary>
    public List<AICommand> AcquireAICommands(bool IsForWrite, int MillisecondsTimeout)
    {
        try
        {
            if (IsForWrite)
                aicLock.AcquireWriterLock(MillisecondsTimeout);
            else
                aicLock.AcquireReaderLock(MillisecondsTimeout);
            return aic;
        }
        catch
        {
            return null;
        }
    }
    public void ReleaseAICommands(bool IsForWrite)
    {
        if (IsForWrite)
            aicLock.ReleaseWriterLock();
        else
            aicLock.ReleaseReaderLock();
    }

    private ReaderWriterLock aiuLock = new ReaderWriterLock();
    /// <summary>
    /// Unit updates waiting for the AI thread, guarded by aiuLock in the same way aic is guarded by
    /// aicLock.
    /// </summary>
    private List<AIUnit.AIUnitUpdate> aiu = new List<AIUnit.AIUnitUpdate>();
    /// <summary>
    /// Same contract as AcquireAICommands, but for the unit update list.
    /// </summary>
    public List<AIUnit.AIUnitUpdate> AcquireAIUnitUpdates(bool IsForWrite, int MillisecondsTimeout)
    {
        try
        {
            if (IsForWrite)
                aiuLock.AcquireWriterLock(MillisecondsTimeout);
            else
                aiuLock.AcquireReaderLock(MillisecondsTimeout);
            return aiu;
        }
        catch
        {
            return null;
        }
    }
    public void ReleaseAIUnitUpdates(bool IsForWrite)
    {
        if (IsForWrite)
            aiuLock.ReleaseWriterLock();
        else
            aiuLock.ReleaseReaderLock();
    }
    #endregion

    #region AI Thread Startup and Clearing

    public bool IsAIRunning
    {
        get
        {
            bool result = isAIRunning;
            return result;
        }
        // Setting false while a thread exists aborts it and empties all shared and staged data.
        // Setting true only stores the flag; the thread is started by EnsureAIRunning.
        set
        {
            isAIRunning = value;
            if (!isAIRunning)
            {
                if (aiThread != null)
                {
                    try
                    {
                        // Any exception from Abort is ignored so the reset below still happens.
                        aiThread.Abort();
                    }
                    catch
                    {
                    }
                    aiThread = null;

                    // Fresh locks replace the old ones, so a lock the aborted thread may still
                    // hold cannot block the clearing below.
                    aicLock = new ReaderWriterLock();
                    List<AICommand> commands = AILoop.Instance.AcquireAICommands(true, 10000);
                    if (commands != null)
                    {
                        commands.Clear();
                        AILoop.Instance.ReleaseAICommands(true);
                    }
                    QueuedCommands.Clear();

                    aiuLock = new ReaderWriterLock();
                    List<AIUnit.AIUnitUpdate> updates = AILoop.Instance.AcquireAIUnitUpdates(true, 10000);
                    if (updates != null)
                    {
                        updates.Clear();
                        AILoop.Instance.ReleaseAIUnitUpdates(true);
                    }
                    QueuedUnitUpdates.Clear();

                    // Passing false for StopAIFromRunning keeps ClearAILoop from setting this
                    // property again.
                    ClearAILoop(true, true, false);
                }
            }
        }
    }
    public void PerformEditorOnApplicationQuitDuties()
    {
        if (aiThread != null)
        {
            aiThread.Abort();
        }
    }
    /// <summary>
    /// Call this repeatedly from the main thread. It first brings the flag in line with whether the
    /// thread is alive. A running AI is stopped when the game is not the non-sim host, is stopped,
    /// or is in a tutorial at level None. A stopped AI is started only when none of those hold and
    /// the game loop is not frozen.
    /// </summary>
    public void EnsureAIRunning()
    {
        if (aiThread != null)
        {
            IsAIRunning = aiThread.IsAlive;
        }
        else
        {
            IsAIRunning = false;
        }
        if (IsAIRunning)
        {
            if (!Game.Instance.IsGameHostNonSim || Game.Instance.RunStatus == RunStatus.Stopped || (Game.Instance.CurrentTutorial != null && Game.Instance.CurrentTutorial.TutorialLevel == TutorialLevel.None))
            {
                IsAIRunning = false;
            }
        }
        else
        {
            if (!Game.Instance.IsGameHostNonSim || ((Game.Instance.CurrentTutorial != null && Game.Instance.CurrentTutorial.TutorialLevel == TutorialLevel.None) || Game.Instance.RunStatus == RunStatus.Stopped || Game.Instance.FreezeGameLoop))
                return;
            // Next(0, 1) always yields 0; the call makes sure the generator exists before the
            // thread starts and uses one draw.
            AIRandom.Next(0, 1);
            // IsAIRunning is already false here, so passing true stops nothing new; everything is
            // reset and players are nulled before the fresh snapshots are taken.
            ClearAILoop(true, true, true);
            for (int i = 0; i < 10; i++)
            {
                // Each slot is rebuilt from the game's player of the same index, the ten slots
                // matching the array size.
                Instance.players[i] = new AIPlayer(Game.Instance.players[i]);
            }
            MinGameSecond = Game.Instance.Options.Campaign.IsDefender ? 10 : 60;
            UnityEngine.Debug.Log("AI Loop Started");
            aiThread = new Thread(RunAILoop);
            // A background thread does not keep the process alive on exit.
            aiThread.IsBackground = true;
            aiThread.Start();
            IsAIRunning = aiThread.IsAlive;
        }
    }

    /// <summary>
    /// called when the game is done as a whole, to clear out the entire instance
    /// </summary>
    public void ClearAILoop(bool WillBeVeryFirstRun, bool ClearPlayers, bool StopAIFromRunning)
    {
        if (StopAIFromRunning)
            IsAIRunning = false;

        globalPlanetsInternal.Clear();
        globalPlanetsList.Clear();
        globalUnitsInternal.Clear();
        globalUnitsList.Clear();
        globalUnitsRemoved.Clear();
        unitTypeCountsForSpecialTypesOnly.Clear();

        RequestedCommands.Clear();
        QueuedCommands.Clear();
        QueuedUnitUpdates.Clear();
        // The shared lists are cleared here without taking their locks.
        aic.Clear();
        aiu.Clear();

        UnitCapScale = null;

        veryFirstRunAILoop = WillBeVeryFirstRun;
        GameSecond = 0;
        CanDoTurnCommands = false;
        CurrentAISyncCycle = 0;
        CurrentSpecialForcesTargetPlanetID = -1;
        CurrentThreatFleetTargetPlanetID = -1;
        // LastAICommand and NextAICommand start at 1 and 2 again on every clear.
        LastAICommand = 1;
        NextAICommand = 2;
        SpecialAISubroutineLogic.InitialMissionTable = null;
        Debug_LogAILogicWaitsAgainstPlanetID = -1;
        Debug_LogAILogicConcerningUnitID = -1;
        Debug_LogAILogicTargetSortingOfID = -1;
        Debug_LogAIThreatTargetChoice = false;
        Debug_LogAICPUTime = false;
        Debug_LogAICommands = false;
        if (ClearPlayers)
        {
            for (int i = 0; i < players.Length; i++)
            {
                players[i] = null;
            }
        }
        System.GC.Collect();
        UnityEngine.Debug.Log("AI Loop Cleared " + WillBeVeryFirstRun + ", "+ ClearPlayers);
    }

    #endregion

    #region Main AI Loop and AI Loop Internals

    /// <summary>
    /// Body of the AI thread. It starts by asking for a full sync, then loops forever. Each pass
    /// sleeps, parses incoming data, sends pending commands and runs one step of the action cycle.
    /// ObjectDisposedException or ThreadAbortException ends the thread; any other exception is
    /// logged and the loop goes on.
    /// </summary>
    public void RunAILoop()
    {
        RequestFullAISync();
        while (true)
        {
            try
            {
                ProfilingStopwatchSet.StartRecordingAgainstSample("Wait Half A Second; index= " + AIActionIndex);
                Thread.Sleep(500);
                ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("Wait Half A Second; index= " + AIActionIndex);
                ProfilingStopwatchSet.StartRecordingAgainstSample("AICommand Parsing; index= " + AIActionIndex);
                AICommand[] commands = null;
                // The list is copied and emptied under the write lock, and parsed after the
                // release, so the main thread is blocked only for the copy. If the lock is not
                // granted within 10 seconds, this pass parses nothing and the commands stay for
                // later.
                List<AICommand> aicLocal = AILoop.Instance.AcquireAICommands(true, 10000);
                if (aicLocal != null)
                {
                    commands = aicLocal.ToArray();
                    aicLocal.Clear();
                    AILoop.Instance.ReleaseAICommands(true);
                }
                if (commands != null)
                {
                    for (int i = 0; i < commands.Length; i++)
                    {
                        AICommand command = commands[i];
                        // Commands of type None are skipped rather than parsed.
                        if (command.CommandType != AICommandType.None)
                        {
                            try
                            {
                                command.ParseDataIntoAILoop();
                            }
                            catch (Exception e)
                            {
                                // One failing command is logged and the rest of the batch still
                                // parses; only disposal or abort ends the thread.
                                if (e is ObjectDisposedException || e is ThreadAbortException)
                                    return;
                                else
                                    Configuration.WriteToErrorFile("AIErrors.txt", "Command Error", e.ToString());
                            }
                        }
                    }
                }
                ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("AICommand Parsing; index= " + AIActionIndex);

                ProfilingStopwatchSet.StartRecordingAgainstSample("AIUnitUpdate Parsing; index= " + AIActionIndex);
                AIUnit.AIUnitUpdate[] updates = null;
                // Same copy, clear and release pattern as for commands; updates have no None
                // filter.
                List<AIUnit.AIUnitUpdate> aiuLocal = AILoop.Instance.AcquireAIUnitUpdates(true, 10000);
                if (aiuLocal != null)
                {
                    updates = aiuLocal.ToArray();
                    aiuLocal.Clear();
                    AILoop.Instance.ReleaseAIUnitUpdates(true);
                }
                if (updates != null)
                {
                    for (int i = 0; i < updates.Length; i++)
                    {
                        AIUnit.AIUnitUpdate update = updates[i];
                        try
                        {
                            update.ParseDataIntoAILoop();
                        }
                        catch (Exception e)
                        {
                            if (e is System.ObjectDisposedException || e is System.Threading.ThreadAbortException)
                                return;
                            else
                                Configuration.WriteToErrorFile("AIErrors.txt", "Command Error", e.ToString());
                        }
                    }
                }
                ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("AIUnitUpdate Parsing; index= " + AIActionIndex);

                // Until there are planets, turn commands are allowed and GameSecond is past
                // MinGameSecond, only parsing runs. Example: with MinGameSecond 60, second 60
                // still waits and second 61 goes on. The index is set to 1, so the cycle starts at
                // its first step once the gate opens.
                if (globalPlanetsInternal.Count <= 0 || !CanDoTurnCommands || GameSecond <= MinGameSecond)
                {
                    AIActionIndex = 1;
                    continue;
                }

                ProfilingStopwatchSet.StartRecordingAgainstSample("Send The AI Commands; index= " + AIActionIndex);
                // Example with MAX_AI_COMMANDS at 200: 450 pending sends 200 and leaves 250. The
                // next pass sends 200 more, and the pass after that sends the last 50. No action
                // step runs while a surplus is being sent.
                if (RequestedCommands.Count <= MAX_AI_COMMANDS)
                {
                    GameCommand[] clone = RequestedCommands.ToArray();
                    RequestedCommands.Clear();
                    Game.Instance.InvokeCommand(RequestAICommandsQueueItem.Create(clone));
                }
                else
                {
                    GameCommand[] clone = new GameCommand[MAX_AI_COMMANDS];
                    for (int i = 0; i < clone.Length; i++)
                    {
                        // Taking from index 0 keeps the commands in the order they were requested.
                        clone[i] = RequestedCommands[0];
                        RequestedCommands.RemoveAt(0);
                    }
                    Game.Instance.InvokeCommand(RequestAICommandsQueueItem.Create(clone));
                    ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("Send The AI Commands; index= " + AIActionIndex);
                    ProfilingStopwatchSet.StartRecordingAgainstSample("Too Many AI Commands Waiting For Processing, starting 200ms sleep; index= " + AIActionIndex);
                    // A short extra pause is taken before the next pass, on top of the usual half
                    // second.
                    Thread.Sleep(200);
                    ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("Too Many AI Commands Waiting For Processing, starting 200ms sleep; index= " + AIActionIndex);
                    continue;
                }
                ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("Send The AI Commands; index= " + AIActionIndex);

                // The list was emptied just above, so the else branch runs only if it gained
                // entries after that.
                if (RequestedCommands.Count == 0)
                {
                    // Each pass runs one step, then the index goes up by one: 1, 3 and 5 run
                    // combat, 2, 4 and 6 run waiting, 7 runs the heavier passes and 8 flushes
                    // logs. Step 8 and the default both set 0 before the increment, so the cycle
                    // returns to 1. At least half a second of sleep comes before each step, so one
                    // cycle takes at least four seconds.
                    switch (AIActionIndex)
                    {
                        default:
                            AIActionIndex = 0;
                            break;

                        case 1:
                        case 3:
                        case 5:
                            //actually handle the ships in combat
                            ProfilingStopwatchSet.StartRecordingAgainstSample("ShipCombatTactics; index=" + AIActionIndex);
                            AITactics.ShipCombatTactics();
                            ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("ShipCombatTactics; index=" + AIActionIndex);
                            break;

                        case 2:
                        case 4:
                        case 6:
                            ProfilingStopwatchSet.StartRecordingAgainstSample("ShipWaiting; index=" + AIActionIndex);
                            AITactics.ShipWaiting();
                            ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("ShipWaiting; index=" + AIActionIndex);
                            break;

                        case 7:
                            //handle the special enemy
                            ProfilingStopwatchSet.StartRecordingAgainstSample("CheckForCancellingNormalThreatWormholePaths; index=" + AIActionIndex);
                            AITactics.CheckForCancellingNormalThreatWormholePaths();
                            ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("CheckForCancellingNormalThreatWormholePaths; index=" + AIActionIndex);
                            //make carriers when needed
                            ProfilingStopwatchSet.StartRecordingAgainstSample("CarrierCreationChecks; index=" + AIActionIndex);
                            AITactics.CarrierCreationChecks();
                            ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("CarrierCreationChecks; index=" + AIActionIndex);
                            //handle the special ships
                            ProfilingStopwatchSet.StartRecordingAgainstSample("SubroutineTactics; index=" + AIActionIndex);
                            AITactics.SubroutineTactics();
                            ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("SubroutineTactics; index=" + AIActionIndex);
                            ProfilingStopwatchSet.StartRecordingAgainstSample("ShipNonCombatTactics; index=" + AIActionIndex);
                            AITactics.ShipNonCombatTactics();
                            ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("ShipNonCombatTactics; index=" + AIActionIndex);
                            //do various cleanup
                            ProfilingStopwatchSet.StartRecordingAgainstSample("CleanupShips; index=" + AIActionIndex);
                            AITactics.CleanupShips();
                            ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("CleanupShips; index=" + AIActionIndex);

                            //handle ships that are being removed after a set amount of time has passed
                            ProfilingStopwatchSet.StartRecordingAgainstSample("CheckForLatentRemovals; index=" + AIActionIndex);
                            AITactics.CheckForLatentRemovals();
                            ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("CheckForLatentRemovals; index=" + AIActionIndex);

                            ProfilingStopwatchSet.StartRecordingAgainstSample("TrimHeapUsageDuringPlay; index=" + AIActionIndex);
                            // Passing false asks planets for the non-aggressive trim.
                            TrimHeapUsageDuringPlay(false);
                            ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("TrimHeapUsageDuringPlay; index=" + AIActionIndex);

                            break;

                        case 8:
                            ProfilingStopwatchSet.StartRecordingAgainstSample("DebugLogging; index=" + AIActionIndex);
                            if (recentlyRequestedCommands.GetLength() > 0)
                            {
                                if (Debug_LogAICommands)
                                    Configuration.WriteToInfoFile("LogicLog_AIIssuedCommands_AIThread.txt", recentlyRequestedCommands.ToString());
                                recentlyRequestedCommands.Clear();
                            }

                            if (debugBuffer_LogAILogicConcerningUnitID.GetLength() > 0)
                            {
                                Configuration.WriteToInfoFile("LogicLog_AILogicForIndividualShip_AIThread.txt", debugBuffer_LogAILogicConcerningUnitID.ToString());
                                debugBuffer_LogAILogicConcerningUnitID.Clear();
                            }
                            ProfilingStopwatchSet.StopRecordingAgainstCurrentSample("DebugLogging; index=" + AIActionIndex);
                            if (Debug_LogAICPUTime)
                            {
                                // Both formats of the profiling samples go to the same file;
                                // otherwise the samples are thrown away, so each cycle starts with
                                // fresh samples.
                                Configuration.WriteToInfoFile("LogicLog_AIProfiling_AIThread.txt", ProfilingStopwatchSet.GetSamplesAsString(false, 0, false));
                                Configuration.WriteToInfoFile("LogicLog_AIProfiling_AIThread.txt", ProfilingStopwatchSet.GetSamplesAsString(true, 1, true));
                            }
                            else
                            {
                                ProfilingStopwatchSet.DiscardSamples();
                            }

                            AIActionIndex = 0;
                            break;
                    }
                    AIActionIndex++;
                }
                else
                {
                    // Records an empty profiling sample named after the pending count, so a
                    // stalled cycle shows up in the profiling log; the index does not move.
                    string sample = RequestedCommands.Count + " AI commands still pending, delaying action index " + AIActionIndex;
                    ProfilingStopwatchSet.StartRecordingAgainstSample(sample);
                    ProfilingStopwatchSet.StopRecordingAgainstCurrentSample(sample);
                }
            }
            catch (Exception e)
            {
                // Disposal or abort leaves the loop and ends the thread; other errors are logged
                // and the next pass starts after the usual sleep.
                if (e is ObjectDisposedException || e is ThreadAbortException)
                    break;
                else
                    Configuration.WriteToErrorFile("AIErrors.txt", "AILoop Error", e.ToString());
            }
        }
    }

    /// <summary>
    /// Does nothing when the game settings suppress midgame trimming; null and obstacle planets are
    /// skipped.
    /// </summary>
    private void TrimHeapUsageDuringPlay(bool TrimAggressively)
    {
        if (Game.Instance.GameSettings.SuppressMidgameMemoryTrimming)
            return;

        foreach (AIPlanet p in globalPlanetsList)
        {
            if (p == null)
                continue;
            if (p.IsObstacle)
                continue;

            p.TrimHeapUsageDuringPlay(TrimAggressively);
        }
    }

    #endregion
    #region Request and Dispatch AI Commands

    /// <summary>
    /// Called by AI logic to ask for a game command; nothing is sent until RunAILoop's next sending
    /// step.
    /// </summary>
    public void RequestCommand(GameCommand Command)
    {
        if (Debug_LogAICommands)
            Command.DebugWriteDescriptionToBuffer(recentlyRequestedCommands);
        RequestedCommands.Add(Command);
    }
    /// <summary>
    /// Drops every AI command not yet parsed, then queues DoFullAISync on the game's general queue;
    /// RunAILoop calls this once when the thread starts.
    /// </summary>
    public void RequestFullAISync()
    {
        List<AICommand> aicLocal = AILoop.Instance.AcquireAICommands(true, 10000);
        if (aicLocal != null)
        {
            aicLocal.Clear();
            AILoop.Instance.ReleaseAICommands(true);
        }
        Game.Instance.InvokeGeneral(GeneralParameterlessQueueItem.Create(new GeneralParameterlessQueueItemMethod(Game.Instance.DoFullAISync)));
    }
    /// <summary>
    /// Outside the non-sim host, while a unit relative chart is being exported, or in a tutorial at
    /// level None, the command is dropped instead of queued.
    /// </summary>
    public void QueueAICommand(AICommand Command)
    {
        if (!Game.Instance.IsGameHostNonSim || Game.Instance.IsExportingUnitRelativeChart || (Game.Instance.CurrentTutorial != null && Game.Instance.CurrentTutorial.TutorialLevel == TutorialLevel.None))
            return;
        QueuedCommands.Enqueue(Command);
    }
    public void QueueAIUnitUpdate(AIUnit.AIUnitUpdate UnitUpdate)
    {
        if (!Game.Instance.IsGameHostNonSim || Game.Instance.IsExportingUnitRelativeChart || (Game.Instance.CurrentTutorial != null && Game.Instance.CurrentTutorial.TutorialLevel == TutorialLevel.None))
            return;
        QueuedUnitUpdates.Enqueue(UnitUpdate);
    }
    /// <summary>
    /// Shared by both sender methods; each resets it on entry and measures its own batch.
    /// </summary>
    private Stopwatch aiCommandOrUnitUpdateSendingTimer = new Stopwatch();
    /// <summary>
    /// Moves staged commands into the AI thread's list within a small time budget, keeping the rest
    /// for a later call. When the same conditions that stop queuing hold, the staged queue is
    /// emptied instead.
    /// </summary>
    public void SendAllQueuedAICommands(bool ForceSendAll)
    {
        if (!Game.Instance.IsGameHostNonSim || Game.Instance.IsExportingUnitRelativeChart || (Game.Instance.CurrentTutorial != null && Game.Instance.CurrentTutorial.TutorialLevel == TutorialLevel.None))
        {
            if (QueuedCommands.Count > 0)
                QueuedCommands.Clear();
            return;
        }
        aiCommandOrUnitUpdateSendingTimer.Reset();
        aiCommandOrUnitUpdateSendingTimer.Start();
        // A 1 ms timeout keeps the caller from waiting on the AI thread; if the lock is busy,
        // nothing moves and the queue is kept.
        List<AICommand> aicLocal = AILoop.Instance.AcquireAICommands(true, 1);
        if (aicLocal != null)
        {
            AIThreadQueuedCommandCount = aicLocal.Count;
            // If 30000 or more commands already wait for the AI thread, none are added unless
            // ForceSendAll is set.
            if (AIThreadQueuedCommandCount < 30000
                    || ForceSendAll)
            {
                int count = 0;
                while (QueuedCommands.Count > 0)
                {
                    aicLocal.Add(QueuedCommands.Dequeue());
                    count++;
                    if (!ForceSendAll)
                    {
                        //if we're only sending some then we add a little thread management in
                        if (aiCommandOrUnitUpdateSendingTimer.ElapsedMilliseconds > 2 &&
                                (QueuedCommands.Count < 500 || count > 2000))
                            break; //if we've been at this for two milliseconds, then we're clearly getting a lot of updates coming in; lets handle the others later
                        if (aiCommandOrUnitUpdateSendingTimer.ElapsedMilliseconds > 5)
                            break; //we've been at this for FIVE milliseconds, that is too long, lets let the user play
                    }
                }
            }
            AILoop.Instance.ReleaseAICommands(true);
            aiCommandOrUnitUpdateSendingTimer.Stop();
        }
    }
    /// <summary>
    /// Same batching as SendAllQueuedAICommands, but for unit updates, with looser limits of 5 ms
    /// and 8 ms.
    /// </summary>
    public void SendAllQueuedAIUnitUpdates(bool ForceSendAll)
    {
        if (!Game.Instance.IsGameHostNonSim || Game.Instance.IsExportingUnitRelativeChart || (Game.Instance.CurrentTutorial != null && Game.Instance.CurrentTutorial.TutorialLevel == TutorialLevel.None))
        {
            if (QueuedUnitUpdates.Count > 0)
                QueuedUnitUpdates.Clear();
            return;
        }
        aiCommandOrUnitUpdateSendingTimer.Reset();
        aiCommandOrUnitUpdateSendingTimer.Start();
        // The lock is tried for only 1 ms; on failure the staged updates wait for the next call.
        List<AIUnit.AIUnitUpdate> aiuLocal = AILoop.Instance.AcquireAIUnitUpdates(true, 1);
        if (aiuLocal != null)
        {
            AIThreadQueuedUnitUpdateCount = aiuLocal.Count;
            if (AIThreadQueuedUnitUpdateCount < 30000
                    || ForceSendAll)
            {
                int count = 0;
                while (QueuedUnitUpdates.Count > 0)
                {
                    aiuLocal.Add(QueuedUnitUpdates.Dequeue());
                    count++;
                    if (!ForceSendAll)
                    {
                        //if we're only sending some then we add a little thread management in
                        if (aiCommandOrUnitUpdateSendingTimer.ElapsedMilliseconds > 5 &&
                                (QueuedUnitUpdates.Count < 500 || count > 2000))
                            break; //if we've been at this for five milliseconds, then we're clearly getting a lot of updates coming in; lets handle the others later
                        if (aiCommandOrUnitUpdateSendingTimer.ElapsedMilliseconds > 8)
                            break; //we've been at this for EIGHT milliseconds, that is too long, lets let the user play
                    }
                }
            }
            AILoop.Instance.ReleaseAIUnitUpdates(true);
            aiCommandOrUnitUpdateSendingTimer.Stop();
        }
    }
    #endregion


    #region Paranoia Assert
    /// <summary>
    /// Adds the current stack trace to the message, then writes it to both the Unity log and the AI
    /// assertion error file.
    /// </summary>
    public static void AIThreadOnly_DebugLogParanoiaAssertFailed(string Message)
    {
        string fullMessage = Message + "\n-----------------------------------Stack Trace: "
            + Environment.StackTrace.ToString() + "\n";
        UnityEngine.Debug.Log(fullMessage);
        Configuration.WriteToErrorFile("AIFailedAssertions.txt", "FailedAssertions - AILoop", fullMessage);
    }
    #endregion
}
#pragma warning restore 162
