using System;
using System.Collections.Generic;
using System.Threading;

public partial class Game
{
    //Host or client
    public bool IsGameHostNonSim = false;
    public int loggedInAsLocalPlayerNumber = 0;
    public int userInterfaceLocalPlayerNumber = 0;

    //Turns
    public readonly List<NextTurnData> NextTurns = new List<NextTurnData>(); //turns received and not yet run, in order
    public readonly List<GameCommand> ServerCommands = new List<GameCommand>(); //host: commands to send with the next turn
    private readonly List<GameCommand> ClientRequestedCommands = new List<GameCommand>();
    private readonly ZenmevelCharacterBuffer tempNextTurnDataBuffer = new ZenmevelCharacterBuffer();
    private readonly ZenmevelCharacterBuffer tempGameCommandBuffer = new ZenmevelCharacterBuffer();
    private readonly ZenmevelCharacterBuffer SendTurnStarting_commandBuffer = new ZenmevelCharacterBuffer();
    public bool WaitingOnNextTurn = false;
    public int ConsecutiveTurnCount = 0;
    private int missingTurnCount = 0;
    private int maxMissingTurnCount = 0;
    private int NextServerGameSecond = 0;
    private int AddedNetworkCycles = 0;
    public int ServerNextGameSpeedOffset = 0;
    private int AggregateShipHash = 0;

    //Connection
    public bool DisconnectedFromServer = false;
    private DateTime LastTriedReconnect = DateTime.MinValue;
    private DateTime LastServerPing = DateTime.MinValue;
    public DateTime LastTurnEnd = DateTime.Now;

    //AI sync
    public int CurrentAISyncCycleNonSim = 1;
    public int HighestPlanetIndexAISyncReachedLastTime = -1;
    public int HighestFGObjectIndexAISyncReachedLastTime = -1;
    public int LastAICommandNonSim = 0;
    public int LastFullAISyncGameSecond = 0;
    public readonly ZenmevelCharacterBuffer debugBuffer_LogAILogicConcerningUnitID = new ZenmevelCharacterBuffer();

    //Threads
    public Thread MainThread = null;
    public readonly QueueToMainThread QueueToMainThread = new QueueToMainThread();

    /// <summary>
    /// True on any thread but the main one; work from there is queued for the main thread.
    /// </summary>
    public bool InvokeRequired
    {
        // False while MainThread is unset, so every call runs inline until it is assigned.
        get { return this.MainThread != null && Thread.CurrentThread != this.MainThread; }
    }
}
