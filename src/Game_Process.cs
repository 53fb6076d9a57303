using System;
using System.Collections.Generic;

public partial class Game
{
    //Multi-stage processes
    public MultiStageProcessType CurrentMultiStageProcess = MultiStageProcessType.None;
    /// <summary>
    /// -1 means no step has started.
    /// </summary>
    public int CurrentMultiStageProcessStep = -1;
    public string CurrentMultiStageProcessMessage = string.Empty;
    public MultiStageProcessType LastGUIMultiStageProcess = MultiStageProcessType.None;
    public int LastGUIMultiStageProcessStep = -1;

    //Game init
    private bool hasLoadedFirstCriticalData = false;
    private int ContinueInitializeGame_DatabaseUpdateStep = 0;
    private string[] VendorLines = null;
    /// <summary>
    /// Keys already accepted. IsValidLicenseKey checks only that a key is present here.
    /// </summary>
    private readonly Dictionary<string, bool> licenseKeys = new Dictionary<string, bool>();

    //Loading progress
    public int LoadingItems = 0;                                //the most items seen waiting while the loading screen is up
    /// <summary>
    /// RemainingItems reports only this count; LoadingItems is the highest number seen.
    /// </summary>
    public int LoadingHighPriorityItems = 0;                    //high priority images waiting or loading, counted by UpdateStreaming
    private int LoadingImageCount = 0;                          //images loading from disk right now

    /// <summary>
    /// The items still to load before the game can be shown: the high priority images.
    /// </summary>
    public int RemainingItems { get { return this.LoadingHighPriorityItems; } }

    //Loading a savegame
    public string LoadingGameFilename = string.Empty;
    private string[] LoadingGameMessages = null;
    public int LoadingVersionInternal = 0;
    public int MessageParsingIndex = 0;
    public bool MustFullSyncAfterLoad = false;

    //Starting a game from the lobby
    private MersenneTwister StartGameFromLobby_mapRandom = null;
    private Planet StartGameFromLobby_firstAIHomePlanet = null;
    private Planet StartGameFromLobby_secondAIHomePlanet = null;
    public int ShipsAdded1 = 0;
    public int ShipsAdded2 = 0;
}
