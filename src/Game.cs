/*
 * Handles the game's startup, AI resynchronisation, planet and hover-path selection, local player
 * identity and per-frame screen drawing, along with static UI, image and timing state.
 * DoFirstFixedUpdateInitialization reads command-line flags and LoadFirstCriticalData resolves the
 * RuntimeData folder. LoadFirstCriticalData also loads data tables, options and settings, and sets
 * the trial and expansion status that GetExpansionStatus later reads from
 * ExpansionStatusesInternal. Each frame, UpdateDisplay first calls IncrementDrawCycle to reset the
 * renderers, then draws the lobby, the game or the title screen, and records render timing.
 * ShutdownGame logs the result before it clears the game or shuts down Steam, and then stops
 * networking and the AI loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using Steamworks;
using UnityEngine;

public partial class Game
{
    //State
    public static bool IsFirstOnGUICallOfGUIFrame = false;
    public static bool IsLastOnGUICallBeforeActualRepaint = false;

    //GUI texture draw
    public static GameSmallButton zoom0 = null;
    public static GameSmallButton zoom1 = null;
    public static GameSmallButton zoom2 = null;
    public static GameSmallButton zoom3 = null;
    public static GameSmallButton priority0 = null;
    public static GameSmallButton priority1 = null;
    public static GameSmallButton priority2 = null;
    public static GameSmallButton priority3 = null;
    public static GameSmallButton priority4 = null;
    public static GameSmallButton priority5 = null;
    public static GameSmallButton priority6 = null;
    public static GameSmallButton priority7 = null;
    public static GameSmallButton priority8 = null;
    public static GameSmallButton priority9 = null;
    public static GameSmallButton notes = null;
    public static GameSmallButton combat = null;
    public static GameSmallButton flare = null;
    public static GameSmallButton flareGalaxy = null;
    public static GameSmallButton message = null;
    public static GameSmallButton messageGalaxy = null;
    public static GameSmallButton dispGalaxy = null;
    public static GameSmallButton filterGalaxy = null;

    public static bool IS_STEAM_VERSION = false;             //changes game branding, to be set when first starting the game
    public static ShipType TestAIType = ShipType.None;			//The ship type that test AI arrives as
    public static bool IsTrialMode = false;					//When this is true, most things can't be built
    public static bool IsExpansionTrial = false;				//True if only the trialmode is true because of the expansion
    public static bool IsUILess = false;                       //If true, we're running ModTest or some other thing that just needs the dlls to load
    /// <summary>
    /// Indexed by (int)Expansion across seven slots. LoadFirstCriticalData fills slots 1 to 6 only,
    /// and GetExpansionStatus answers for Expansion.None without reading the array.
    /// </summary>
    public static ExpansionsStatus[] ExpansionStatusesInternal = new ExpansionsStatus[7];

    //Gui style
    public static GameImage[] ExpansionLogos = new GameImage[7];

    //logo
    public static string VendorCode = string.Empty; //Could be TGC, NOVIY, or nothing

    //Graphics
    public static GameImage imgMainMenu = null;
    /// <summary>
    /// Rises by half of GameDeltaTime per frame while the title image is drawn and goes back to 0
    /// when it is not, so two seconds of display take it from 0 to 1.
    /// </summary>
    public static float MainMenuImageAlpha = 0f;
    private static int drawCycleNonSim = 0; //this is incremented each frame, used to cycle visual effects, is NOT the current uptime
    public static GameImage knowledgeImageSmall = null;
    public static GameImage hackingImageSmall = null;
    public static GameImage metalImageSmall = null;
    public static GameImage aiLevelImageSmall = null;
    /// <summary>
    /// Read only through energyImage, which indexes it with currentEnergyImage. Reading that
    /// property before the array is assigned throws a NullReferenceException.
    /// </summary>
    private static GameImage[] energyImages = null;
    public static int currentEnergyImage = 0;
    public static GameImage gameLogo = null;
    public static GameImage zenmevelLogo = null;
    public static GameImage vendorLogo = null;
    public static ColorCycle attritionColors = new ColorCycle( new Color[] { ColorMath.Firebrick, ColorMath.DarkOrange } );
    private static Counter energyImageCounter = new Counter(3, 0, 3, false, true);

    private static GameImage[] gatherPointImages = null;
    /// <summary>
    /// Returns the frame that currentGatherPointImage selects, and has the same null-array
    /// precondition as energyImage.
    /// </summary>
    public static GameImage gatherPointImage { get { return Game.gatherPointImages[Game.currentGatherPointImage]; } }
    public static GameImage energyImage { get { return Game.energyImages[Game.currentEnergyImage]; } }
    private static int currentGatherPointImage = 0;
    private static Counter gatherPointCounter = new Counter(10, 0, 4, true, true);
    public static MiniMap miniMap = null;
    public static ScoreDisplay scoreDisplay = null;
    public static PlanetarySummary planetarySummary = null;

    private DateTime RunFrame_LastDateTime = DateTime.Now;
    private TimeSpan RunFrame_AccumulatedSubSecondRealTime = TimeSpan.Zero;
    public static System.Diagnostics.Stopwatch HyperspeedStopwatch = new System.Diagnostics.Stopwatch();
    public static double TimeSinceLastSimFrame = 0d;
    public static bool DESYNC_LOG = false;
    public static bool COMMAND_LOG = false;
    public static int MAX_RELATIVE_TIME = 250;
    /// <summary>
    /// These working lists are readonly, so each list object is created once and reused. Their
    /// contents can still change between calls.
    /// </summary>
    private static readonly List<List<Planet>> WorkingSet_GetPathToNearestFriendlyPlanetSimOnly = new List<List<Planet>>();
    private static int nextRawIndex_GetPathToNearestFriendlyPlanetSimOnly = 0;
    private static readonly List<List<Planet>> WorkingSet_GetPathToNearestUnexploredPlanetSimOnly = new List<List<Planet>>();
    private static int nextRawIndex_GetPathToNearestUnexploredPlanetSimOnly = 0;
    private static readonly List<List<Planet>> WorkingSet_GetPathToNearestPlanetInList = new List<List<Planet>>();
    private static int nextRawIndex_GetPathToNearestPlanetInListSim = 0;
    private static readonly List<Planet> Result_GetTemporaryListOfPlanetsInLeastScoutedTimeBracket = new List<Planet>();
    private static readonly List<Planet> WorkingSet_GetTemporaryListOfPlanetsInLeastScoutedTimeBracket = new List<Planet>();
    private static readonly List<Planet> WorkingSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets = new List<Planet>();
    private static readonly List<Planet> WorkingDiscardedSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets = new List<Planet>();
    private static readonly List<Planet> WorkingFilteredSet_GetFriendlyPlanetsConnectedToThisByFriendlyPlanets = new List<Planet>();
    private static int RedundantCommandCount = 0;
    private static int CommandSentCount = 0;
    private static int AICommandSentCount = 0;
    private static readonly List<OptionalShipCategoryData> tempOptionalShipCategoryDatas = new List<OptionalShipCategoryData>();
    public static string VendorURL = "http://www.store.example/store.php";
    public static bool DEBUG_MODE = true;
    public static string StartingDirectory = string.Empty;
    /// <summary>
    /// Formatted with the current culture at type initialisation, so under a culture that uses a
    /// comma separator the text reads "8,001" instead of "8.001".
    /// </summary>
    public static string GameVersionString = ( 8.001 ).ToString( "0.000" );
    public static bool ForceImmediateLoadOfAllImages = false;
    public static bool DisableAllImages = false;
    public static bool DisableAllWWWCallsExceptImages = false;
    public static int numberOfFrames = 0;
    public static float AverageFramesPerSecond = 0f;
    public static int[] FramesPerSecond = new int[4];
    public static int lastUpdateSecond = 0;
    public static bool ApplicationHasFocus = true;
    public static int NumberUpdateCallsSinceLastPostRender = 0;
    public static long NumberSkippedCallsWhileApplicationDoesNotHaveFocus = 0L;
    public static int OnGUICallsSinceApplicationLastGotFocus = 0;
    /// <summary>
    /// The singleton is built during static initialisation. Every Game.Instance reference in this
    /// class goes through it.
    /// </summary>
    public static Game Instance = new Game();
    public static int LoadedUpdateWWWs = 0;
    public static int LoadedUpdateWWWErrors = 0;
    private static bool HasEverGottenDLLNotFoundExceptionOn_GetProcessIDThatHasFocusInternal = false;

    /// <summary>
    /// Rebuilds the AI's view of the whole game. Pending and queued AI commands are dropped, then
    /// in order the unit cap scale, each planet's state, a PlanetSyncComplete marker, each
    /// foreground object's mission data and state, each player's plots and a FullSyncComplete
    /// marker are queued, and finally all of it is sent. Each marker is queued after the data it
    /// closes.
    /// </summary>
    public void DoFullAISync()
    {
        try
        {
            this.LastFullAISyncGameSecond = this.GameSecond;
            // Returns null when the commands cannot be acquired. In that case nothing is cleared
            // or released here, and the queue below is still cleared.
            List<AICommand> pendingCommands = AILoop.Instance.AcquireAICommands( true, 10000 );
            if ( pendingCommands != null )
            {
                // The commands are emptied before release because the full sync below resends the
                // complete state.
                pendingCommands.Clear();
                AILoop.Instance.ReleaseAICommands( true );
            }
            AILoop.Instance.QueuedCommands.Clear();
            AILoop.Instance.QueueAICommand( AICommand.Create( AICommandType.SyncUnitScale, new object[] { new UnitCapScaleData( Game.Instance.Options.UnitCapScale.Type ) } ) );
            for ( int i = 0; i < this.planets.Count; i++ )
                AIPlanet.SendStateToAI( this.planets[i] );
            AILoop.Instance.QueueAICommand( AICommand.Create( AICommandType.PlanetSyncComplete ) );
            foreach ( ForegroundObject fgObject in this.globalFgObjectsInternal.Values )
            {
                AIUnit.SendMissionDataToAI( fgObject );
                AIUnit.SendStateToAI( fgObject );
                // Cleared because this object's state has just been queued in full.
                fgObject.IsAIRefreshNeededNonSim = false;
            }
            foreach ( Player player in Game.Instance.players )
                player.SendPlotsToAI();
            AILoop.Instance.QueueAICommand( AICommand.Create( AICommandType.FullSyncComplete ) );
            AILoop.Instance.SendAllQueuedAICommands( true );
            AILoop.Instance.SendAllQueuedAIUnitUpdates( false );
        }
        catch ( Exception ex )
        {
            // Rethrown as a plain Exception whose message holds the original ex.ToString(), so the
            // original exception type survives only as text.
            throw new Exception( ex.ToString() );
        }
    }

    /// <summary>
    /// Does not play anything itself. It wraps the enum as an int in a PlayAIVoiceCommandServer
    /// game command and hands it to RequestGameCommand.
    /// </summary>
    public void SendAIVoiceCommand( AIVoiceCommand Command )
    {
        GameCommand command = GameCommand.Create( GameCommandType.PlayAIVoiceCommandServer, false );
        command.Fill( new object[] { (int)Command } );
        RequestGameCommand( command );
    }

    public ForegroundObject TryGetFgObject( int FgObjectNumber )
    {
        // Negative numbers skip the dictionary lookup. Negative and unknown numbers both give
        // null.
        if ( FgObjectNumber < 0 )
            return null;
        ForegroundObject fgObject;
        if ( this.globalFgObjectsInternal.TryGetValue( FgObjectNumber, out fgObject ) )
            return fgObject;
        return null;
    }

    public int GetGalaxyWideCountOfSpecialType( ForegroundObjectType Type )
    {
        // Types with no entry count as 0 instead of failing the lookup.
        if ( !this.galaxyWideUnitTypeCountsForSpecialTypesOnly.GetHasKey( Type ) )
            return 0;
        return this.galaxyWideUnitTypeCountsForSpecialTypesOnly.GetItemForKey( Type );
    }

    public Planet LocalCurrentPlanetNonSim { get { return this.currentPlanetNonSim; } }

    /// <summary>
    /// Switches the locally viewed planet. The outgoing planet stores the current viewport centre
    /// and zoom, and the incoming planet gets back its stored view only when it has one and
    /// RestoreOldSettings is true.
    /// </summary>
    public void SetCurrentPlanet( Planet P, bool RestoreOldSettings )
    {
        // Set before the same-planet check, so choosing the already current planet still flags a
        // selection change.
        this.SelectedChangedNonSim = true;
        if ( this.currentPlanetNonSim == P ) return;
        if ( this.currentPlanetNonSim != null )
        {
            this.currentPlanetNonSim.HasLastLocalPlayerPositionsNonSim = true;
            this.currentPlanetNonSim.LastLocalPlayerViewportCenterNonSim = ZenmevelPoint.Create( this.ViewportCenterX, this.ViewportCenterY );
            this.currentPlanetNonSim.LastLocalPlayerZoomNonSim = this.Zoom;
        }
        this.currentPlanetNonSim = P;
        if ( this.currentPlanetNonSim != null && this.currentPlanetNonSim.HasLastLocalPlayerPositionsNonSim
             && RestoreOldSettings)
        {
            this.SetZoomWithSpeed( this.currentPlanetNonSim.LastLocalPlayerZoomNonSim, true, false, Mat.Zero );
            this.SetViewportCenter( this.currentPlanetNonSim.LastLocalPlayerViewportCenterNonSim.X,
                                    this.currentPlanetNonSim.LastLocalPlayerViewportCenterNonSim.Y );
        }
        // The hover path is emptied here but not rebuilt. The HoverPlanet setter rebuilds it only
        // when a different planet is assigned.
        this.HoverPlanetPathNonSim.Clear();
        // -1 marks the cached ship types for the current planet as not yet computed for any game
        // second.
        this.LastCurrentPlanetShipTypesGameSecond = -1;

        if ( Game.planetarySummary != null )
            Game.planetarySummary.Reset( true );
        System.GC.Collect(); //going to intentionally do this just to make sure the GC is totally clean
    }
    public Planet HoverPlanet
    {
        get
        {
            return this.hoverPlanetNonSim;
        }
        // Assigning the same planet again does nothing. Only a change triggers a path
        // recalculation.
        set
        {
            if ( this.hoverPlanetNonSim == value ) return;
            this.hoverPlanetNonSim = value;
            this.RecalculateHoverPlanetPath();
        }
    }
    /// <summary>
    /// Builds HoverPlanetPathNonSim from the current planet to the hovered one. In the GameStart
    /// lobby the origin becomes the first planet in the list owned by the UI player, and it is null
    /// if there is none.
    /// </summary>
    private void RecalculateHoverPlanetPath()
    {
        this.HoverPlanetPathNonSim.Clear();
        Planet currentPlanet = this.currentPlanetNonSim;
        if ( this.RunStatus == RunStatus.GameStart )
        {
            //if in the lobby and the local player owns a homeworld, lets also show from that
            this.currentPlanetLobbyNonSim = null;
            for ( int i = 0; i < this.planets.Count; i++ )
            {
                Planet P = this.planets[i];
                if ( P.ControllingPlayer == this.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ) )
                {
                    this.currentPlanetLobbyNonSim = P;
                    break;
                }
            }
            currentPlanet = this.currentPlanetLobbyNonSim;
        }

        // The path stays empty when there is no hover target, no origin, or the hover target is
        // the origin itself.
        if ( this.hoverPlanetNonSim == null || currentPlanet == null )
            return;
        if ( this.hoverPlanetNonSim == currentPlanet )
            return;
        this.HoverPlanetPathNonSim = FindShortestPathBetweenPlanetsSimOrNonSim( currentPlanet, this.hoverPlanetNonSim,
                                                                                Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor ),
                                                                                true, false, true, false, false );
        // The origin is put in front, so if the search returns [B, C] for origin A, the stored
        // path is [A, B, C].
        this.HoverPlanetPathNonSim.Insert( 0, currentPlanet );
    }

    public MiniMapDisplayMode MiniMapDisplayEffective
    {
        get
        {
            MiniMapDisplayMode Output = this.MiniMapDisplay;
            return Output;
        }
    }

    public void SetDebugText(string Text)
    {
        DebugText = Text;
    }

    /// <summary>
    /// Every CallType other than WhichPlayerIsThisProcessLoggedInAs gives the UI player. The number
    /// indexes players directly, so a number outside its range throws.
    /// </summary>
    public Player GetLocalPlayer(GetLocalPlayerCallType CallType)
    {
        if ( CallType == GetLocalPlayerCallType.WhichPlayerIsThisProcessLoggedInAs )
            return Game.Instance.players[Game.Instance.loggedInAsLocalPlayerNumber];
        else
            return Game.Instance.players[Game.Instance.userInterfaceLocalPlayerNumber];
    }
    public int GetLocalPlayerNumber(GetLocalPlayerCallType CallType)
    {
        if ( CallType == GetLocalPlayerCallType.WhichPlayerIsThisProcessLoggedInAs )
            return Game.Instance.loggedInAsLocalPlayerNumber;
        else
            return Game.Instance.userInterfaceLocalPlayerNumber;
    }
    /// <summary>
    /// Logging in as a player also moves the UI to that player. It passes false, so the ship
    /// selection is cleared.
    /// </summary>
    public void SetLoggedInLocalPlayerNumberAs( int NewPlayerNumber )
    {
        this.loggedInAsLocalPlayerNumber = NewPlayerNumber;
        this.SetUserInterfaceLocalPlayerNumber( NewPlayerNumber, false );
    }
    /// <summary>
    /// The planetary summary is reset because it shows data for the UI player.
    /// </summary>
    public void SetUserInterfaceLocalPlayerNumber( int NewUIPlayerNumber, bool DoNotClearSelection)
    {
        this.userInterfaceLocalPlayerNumber = NewUIPlayerNumber;
        if ( !DoNotClearSelection )
            this.ClearLocalShipSelection();
        if ( Game.planetarySummary != null )
            Game.planetarySummary.Reset( true );
    }

    /// <summary>
    /// Expansion.None is always Available, and values outside 0 to 6 count as Missing, so
    /// (Expansion)7 gives Missing while (Expansion)3 reads slot 3.
    /// </summary>
    public static ExpansionsStatus GetExpansionStatus(Expansion Expansion)
    {
        if ( Expansion == Expansion.None )
        {
            return ExpansionsStatus.Available;
        }
        else if ( (int)Expansion < 0 || (int)Expansion >= 7 )
        {
            return ExpansionsStatus.Missing;
        }
        else
            return Game.ExpansionStatusesInternal[(int)Expansion];
    }

    public void DoFirstFixedUpdateInitialization()
    {
        // Every argument is checked, including the first one.
        string[] commandLine = System.Environment.GetCommandLineArgs();
        if ( commandLine.Length > 0 )
        {
            foreach ( string s in commandLine )
            {
                // "steam" marks the Steam build; "runsim" runs the unit relative chart export, and
                // "core<N>" makes this process take part N of it; "exportexcel" writes the database
                // spreadsheets and closes. Any other argument is ignored.
                switch ( s )
                {
                    case "steam":
                        IS_STEAM_VERSION = true;
                        break;
                    case "runsim":
                        this.IsExportingUnitRelativeChart = true;
                        break;
                    case "exportexcel":
                        this.IsExportingExcelSecondaries = true;
                        break;
                    default:
                        int core;
                        // "core12" gives Substring(4) = "12", so the index becomes 12. "core"
                        // alone or "coreX" fails TryParse and leaves the index unchanged.
                        if ( s.StartsWith( "core" ) && int.TryParse( s.Substring( 4 ), out core ) )
                            this.UnitTypesCoreIndex = core;
                        break;
                }
            }
        }
    }

    public void LoadFirstCriticalData()
    {
        // The flag is set before any work, so an exception part-way through does not cause a
        // second attempt on a later call.
        if ( this.hasLoadedFirstCriticalData ) return;
        this.hasLoadedFirstCriticalData = true;

        //Init base directory
        try
        {
            // Stores the thread that runs this first load as the main thread.
            Game.Instance.MainThread = Thread.CurrentThread;
            Configuration.CurrentDirectory = UnityEngine.Application.dataPath;
            // Separators are changed to forward slashes and a trailing slash is added, so the
            // EndsWith checks below match on every platform.
            Configuration.CurrentDirectory = Configuration.CurrentDirectory.Replace( "\\", "/" );
            bool doNormalDataPathLoad = true;
            if ( !Configuration.CurrentDirectory.EndsWith( "/" ) )
                Configuration.CurrentDirectory += "/";
            switch ( UnityEngine.Application.platform )
            {
                case RuntimePlatform.OSXEditor:
                case RuntimePlatform.WindowsEditor:
                    // For example "C:/Proj/Assets/" becomes "C:/Proj/RuntimeData/".
                    if ( Configuration.CurrentDirectory.EndsWith( "Assets/" ) )//we are in the editor, go back up
                    {
                        Configuration.CurrentDirectory = Configuration.CurrentDirectory.Substring( 0, Configuration.CurrentDirectory.LastIndexOf( "Assets/" ) );
                        Configuration.CurrentDirectory += "RuntimeData/";
                        doNormalDataPathLoad = false;
                    }
                    break;
                case RuntimePlatform.WindowsPlayer:
                    // A standalone player's data folder is replaced by RuntimeData/ in the folder
                    // above it.
                    if ( Configuration.CurrentDirectory.EndsWith( "AIWar_Data/" ) )//We're running a normal install
                    {
                        Configuration.CurrentDirectory = Configuration.CurrentDirectory.Substring( 0, Configuration.CurrentDirectory.LastIndexOf( "AIWar_Data/" ) );
                        Configuration.CurrentDirectory += "RuntimeData/";
                        doNormalDataPathLoad = false;
                    }
                    break;
                case RuntimePlatform.OSXPlayer:
                    if ( Configuration.CurrentDirectory.EndsWith( "AIWar.app/Contents/" ) )
                    {
                        Configuration.CurrentDirectory = Configuration.CurrentDirectory.Substring( 0, Configuration.CurrentDirectory.LastIndexOf( "AIWar.app/Contents/" ) );
                        Configuration.CurrentDirectory += "RuntimeData/";
                        doNormalDataPathLoad = false;
                    }
                    break;
                case RuntimePlatform.OSXWebPlayer:
                case RuntimePlatform.OSXDashboardPlayer:
                case RuntimePlatform.WindowsWebPlayer:
                    doNormalDataPathLoad = true;
                    break;
                default:
                    break;
            }
            if ( doNormalDataPathLoad )
            {
                // Resolved against the process's working directory.
                Configuration.CurrentDirectory = Path.GetFullPath( "RuntimeData/" );
                Configuration.CurrentDirectory = Configuration.CurrentDirectory.Replace( "\\", "/" );
            }
            // Removes three trailing segments, counting the trailing slash.
            // "/a/b/c/d/RuntimeData/" goes through "/a/b/c/d/RuntimeData", "/a/b/c/d" and
            // "/a/b/c", then becomes "/a/b/c/RuntimeData/". A path with too few slashes makes
            // Substring throw, and the catch below logs it.
            if ( !Directory.Exists( Configuration.CurrentDirectory ) )
            {
                for ( int i = 0; i < 3; i++ )
                    Configuration.CurrentDirectory = Configuration.CurrentDirectory.Substring( 0, Configuration.CurrentDirectory.LastIndexOf( "/" ) );
                Configuration.CurrentDirectory += "/RuntimeData/";
            }

            // Removes every "/RuntimeData", so "C:/Proj/RuntimeData/" becomes "C:/Proj/".
            Configuration.CurrentBaseDirectory = Configuration.CurrentDirectory.Replace( "/RuntimeData", string.Empty );
        }
        catch ( Exception ex )
        {
            // Loading continues after this log entry with whatever directory was set before the
            // failure.
            MainCameraLogic.Instance.LogWritten( "Load error: " + ex.ToString(), ex.StackTrace, LogType.Error, ex );
        }

        Language.Initialize( "en" );

        PerformanceModeData.Initialize();
        UnitCapScaleData.Initialize();
        CampaignTypeData.Initialize();
        AIMinorFactionData.Initialize();
        AIPlotData.Initialize();
        OffroadScenarioTypeData.Initialize();


        Instance.Options = new CurrentOptions();
        // Loaded here because the license check and expansion loop below read its keys and
        // ExpansionsDisabled flags.
        this.GameSettings = global::GameSettings.LoadFromDisk();

        //check for STEAM Settings
        if ( !Game.IsUILess )
        {
            // This block is skipped when UI-less, so in that mode the base license never switches
            // trial mode on.
            SteamworksController.Initialize();

            //make the licenseKeys lookup
            MersenneTwister tempRandom = new MersenneTwister( 7 );
            // The generator has a fixed seed, so the lookup is identical on every run. A duplicate
            // key overwrites its own entry without raising Count, so the loop runs until 1000
            // distinct keys exist.
            while ( this.licenseKeys.Count < 1000 )
            {
                StringBuilder Builder = new StringBuilder();
                for ( int j = 0; j < 3; j++ )
                {
                    if ( j > 0 )
                        Builder.Append( "-" );
                    Builder.Append( tempRandom.NextOldStyle( 100, 9999 ) );
                }
                this.licenseKeys[Builder.ToString()] = true;
            }

            //Process license keys
            if ( !IsValidLicenseKey( this.GameSettings.LicenseKey ) )
            {
                IsTrialMode = true;
            }
        }
        if ( Game.Instance.GameSettings.ExpansionLicenseKeys == null )
            Game.Instance.GameSettings.ExpansionLicenseKeys = new string[7];
        // Each installed expansion becomes Available or DisabledFull when owned, or TrialOnly or
        // DisabledTrial when not. An expansion with no Version.txt is Missing.
        for ( int i = 1; i < 7; i++ ) //don't check Expansion.None, obviously
        {
            //First we see if the file exists, as we should always have the file
            if ( System.IO.File.Exists( Configuration.CurrentDirectory + "/Expansions/" + i + "/Version.txt" ) )
            {
                bool isExpansionPurchased = Game.CheckForNonLicenseKeyProofOfExpansionOwnership( i );

                // The key fallback applies only to expansions 1 to 4. For 5 and 6, ownership
                // depends only on the file proof.
                if ( !isExpansionPurchased && i < 5 )
                {
                    //is it a key instead?
                    string expansionKeyToCheck = Game.Instance.GameSettings.ExpansionLicenseKeys[i];
                    if ( expansionKeyToCheck != string.Empty ) //no need to even check if no key provided
                    {
                        if ( IsValidExpansionKey( expansionKeyToCheck, (Expansion)i, true ) )
                        {
                            isExpansionPurchased = true; //success!
                        }
                    }
                }

                if ( isExpansionPurchased )
                {
                    //yay!
                    Game.ExpansionStatusesInternal[i] = ExpansionsStatus.Available;
                    if ( Game.Instance.GameSettings.ExpansionsDisabled[i] )
                        Game.ExpansionStatusesInternal[i] = ExpansionsStatus.DisabledFull;
                }
                else
                {
                    //expansion not purchased
                    Game.ExpansionStatusesInternal[i] = ExpansionsStatus.TrialOnly;
                    if ( Game.Instance.GameSettings.ExpansionsDisabled[i] )
                        Game.ExpansionStatusesInternal[i] = ExpansionsStatus.DisabledTrial;
                    else if ( !Game.IsTrialMode ) //if it's NOT trial mode, as the expansion is not purchased, but it IS enabled, then we just MAKE it trial mode
                    {
                        Game.IsTrialMode = true;
                        Game.IsExpansionTrial = true;
                    }
                }
            }
            else
            {
                //expansion not installed, there are no files
                Game.ExpansionStatusesInternal[i] = ExpansionsStatus.Missing;
            }
        }

        //Clear error files, so they actually get rewritten
        ClearErrorFileIfExists( "LocalizationMissingErrors.txt" );
        ClearErrorFileIfExists( "MissingImages.txt" );

        // Only the first line is used. An empty file leaves VendorCode empty, and a read failure
        // is ignored.
        string vendorFile = Configuration.CurrentDirectory + "vendor.dat";
        if ( System.IO.File.Exists( vendorFile ) )
        {
            try
            {
                string[] lines = System.IO.File.ReadAllLines( vendorFile );
                if ( lines.Length > 0 )
                    VendorCode = lines[0];
            }
            catch
            {
                //file exists but can't be read; carry on without a vendor code
            }
        }

        //Set the GUI language
        switch ( VendorCode )
        {
            case "TGC":
                Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo( "de" );
                break;
            case "NOVIY":
                Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo( "ru" );
                break;
        }

        Starfield.Initialize();

        //Initializations for the normal singleplayer construction
        this.DefaultSinglePlacementConstructionTemplate = new ConstructionTemplate();
        this.DefaultSinglePlacementConstructionTemplate.UnitPlacements.Add( new RefPair<ZenmevelPoint, ForegroundObjectType>( ZenmevelPoint.Create( 0, 0 ), ForegroundObjectType.None ) );
    }

    /// <summary>
    /// Maps the expansion number to one image file and returns true only when that file's first
    /// text line equals a fixed marker line. Numbers outside the switch leave the path empty and
    /// return false, and read errors propagate to the caller.
    /// </summary>
    public static bool CheckForNonLicenseKeyProofOfExpansionOwnership( int expansionNumber )
    {
        Expansion exp = (Expansion)expansionNumber;
        string fileToCheck = string.Empty;
        switch ( exp )
        {
            case Expansion.ZenithRemnant:
                fileToCheck = "/Images/Ships/CamoflaguedZenithChameleon/1.png";
                break;
            case Expansion.ChildrenOfNeinzul:
                fileToCheck = "/Images/Ships/YounglingNanoswarm/1.png";
                break;
            case Expansion.LightOfTheSpire:
                fileToCheck = "/Images/Ships/SpireDoorKicker/1.png";
                break;
            case Expansion.AncientShadows:
                fileToCheck = "/Images/Ships/IMTTerraformerShip/1.png";
                break;
            case Expansion.Vengeance:
                fileToCheck = "/Images/Ships/FireGuardianLair/1.png";
                break;
            case Expansion.DestroyerOfWorlds:
                fileToCheck = "/Images/Ships/TractorDevourer/1.png";
                break;
        }
        if ( fileToCheck != string.Empty )
        {
            string fullPath = Configuration.CurrentDirectory + "/Expansions/" + expansionNumber + fileToCheck;
            if ( File.Exists( fullPath ) )
            {
                string[] lines = File.ReadAllLines( fullPath );
                if ( lines.Length > 0 && lines[0] == "Post Tenebras Lux" )
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Caption and text are joined with a line feed, so "Saved" and "Done" show as two lines.
    /// </summary>
    public void ShowPopup(string Caption, string Text)
    {
        //Just create a popup object
        Popup.Instance.Show(Caption + "\n" + Text);
    }
    /// <summary>
    /// Makes the same call as ShowPopup.
    /// </summary>
    public void ShowModelessPopup(string Caption, string Text)
    {
        //Just create a popup object
        Popup.Instance.Show( Caption + "\n" + Text );
    }

    public static void ClearErrorFileIfExists( string ErrorFilename )
    {
        // Plain concatenation, so the folder string must already end with a separator.
        string Filename = Configuration.GetLocalApplicationDataFolder() + ErrorFilename;
        if ( System.IO.File.Exists( Filename ) )
            System.IO.File.Delete( Filename );
    }

    /// <summary>
    /// Records a result only when the logged-in player exists, at least one turn has passed, a
    /// profile is loaded and no tutorial is running. The adjusted score goes to the ranked board
    /// and the raw total to the raw board, then it is saved in the profile and written to disk.
    /// </summary>
    public void LogGameResult()
    {
        Player p = Game.Instance.GetLocalPlayer( GetLocalPlayerCallType.WhichPlayerIsThisProcessLoggedInAs );
        if ( p != null && this.ConsecutiveTurnCount > 0 &&
             this.GameSettings.CurrentProfile != null && this.CurrentTutorial == null)
        {
            PlayerGameResult result = new PlayerGameResult( MapRandomSeed, Options, players, p.Number, this.GameSecondDisplay, IsGameOver );

            SteamworksController.LogScoreToLeaderboard( SteamLeaderboard.Ranked, result.AdjustedScore );
            SteamworksController.LogScoreToLeaderboard( SteamLeaderboard.RawScores, result.TotalPlayerScore );

            this.GameSettings.CurrentProfile.LogGameResult( result );
            this.GameSettings.SaveToDisk();
        }
    }

    public void ShutdownGame( bool IsForApplicationExit, bool ShowWindows )
    {
        // Runs before ClearEntireGame and before SteamworksController.Shutdown, so the result is
        // built from live game state and the leaderboard calls happen while Steam is still up.
        LogGameResult();

        MapUntangling.StopUntanglingMap();
        if ( !IsForApplicationExit )
        {
            // For an in-session shutdown the seed goes to -1 and the tutorial is dropped before
            // the game is cleared back to GameStart.
            this.MapRandomSeed = -1;
            this.CurrentTutorial = null;
            this.SetRunStatus( RunStatus.GameStart, ShowWindows );
            Game.Instance.ClearEntireGame( true, true );
        }
        else
        {
            SteamworksController.Shutdown();
        }
        // Networking, the AI loop and discovery are stopped whether the shutdown is for an exit or
        // not.
        Game.Instance.IsGameHostNonSim = false;
        NetworkServerWrapper.Instance.ShutDown( true );
        NetworkClientWrapper.Instance.ShutDown( true );
        AILoop.Instance.IsAIRunning = false;
        NetworkClientWrapper.Instance.IsDiscovering = false;
    }

    public static void MainThreadOnly_DebugLogParanoiaAssertFailed( string Message )
    {
        // The message is sent to the Unity console and also appended to FailedAssertions.txt with
        // the full stack trace.
        string text = Message + "\n-----------------------------------Stack Trace: " + System.Environment.StackTrace.ToString() + "\n";
        Debug.Log( text );
        Configuration.WriteToErrorFile( "FailedAssertions.txt", "FailedAssertions", text );
    }

    public void IncrementDrawCycle()
    {
        // Values stay between 0 and 200000: 200000 steps to 200001, which wraps to 0.
        drawCycleNonSim++;
        if ( drawCycleNonSim > 200000 )
            drawCycleNonSim = 0;

        // Per-frame renderer and text usage is reset before any drawing, which is why
        // UpdateDisplay calls this first.
        DelayedRenderer.ResetUsage();
        DelayedGUIText.ResetUsage();
        this.ClearDisplay();
        this.renderer.Reset();
    }

    /// <summary>
    /// Draws one frame. The lobby window takes priority, then the in-game view outside GameStart,
    /// then the title screen. The time spent is recorded as render timing.
    /// </summary>
    public void UpdateDisplay( bool IsFullVisualUpdate )
    {
        if ( IsUILess )
            return;

        IncrementDrawCycle();

        this.IsDrawingMinimap = false;
        // Started after IncrementDrawCycle, so LastRenderMS leaves out the reset work.
        System.Diagnostics.Stopwatch O = new System.Diagnostics.Stopwatch();
        O.Start();
        if ( LobbyOptions.Instance != null && LobbyOptions.Instance.ShouldBeDrawnNextGUIFrame )
            DrawLobby();
        else if ( Game.Instance.RunStatus != RunStatus.GameStart )
        {
            DrawGame();
            miniMap.DrewMiniMapLastFrame = false;
            // The minimap opens when ShowMinimap is active, when the context menu forces it, or when
            // the middle button is held with ShowMinimapWhileMiddleButtonHeld active.
            if ( ActiveKeyBinds[(int)KeyBind.ShowMinimap]
                 || MapButtonContextMenuItemSet.Instance.ForcingMinimapOpen
                 || ( ZenmevelMouseInput.NonGUIInstance.MiddleBeingHeldDown && ActiveKeyBinds[(int)KeyBind.ShowMinimapWhileMiddleButtonHeld] ) )
            {
                DrawMinimap();

            }
        }
        else
        {
            if ( Game.Instance.GameSettings.DisableNewTitleScreen )
            {
                // When the new title screen is disabled, only the starfield is drawn.
                Starfield.RenderStarfield( this.renderer, this.BaseStarfieldStyle, true, false, false, 0f, false );
            }
            else if ( Game.Instance.RunStatus == RunStatus.GameStart && !LoadingWindow.Instance.ShouldBeDrawnNextGUIFrame
                 && Game.Instance.CurrentMultiStageProcess == MultiStageProcessType.None && !imgMainMenu.CheckIfNeedsToLoad() )
            {
                MainMenuImageAlpha += Game.Instance.GameDeltaTime * 0.5f;

                // Centres the 1920x1080 title image. A 2560-wide screen gives xShift 320, and
                // smaller screens give negative shifts that crop equally on both sides.
                int xShift = ( Game.Instance.ActualWidth - 1920 ) / 2;
                int yShift = ( Game.Instance.ActualHeight - 1080 ) / 2;

                renderer.DrawImage( imgMainMenu, xShift, yShift, DrawFrom.UpperLeftScreen, DrawLayer.SkyboxPlanets );
            }
            else
            {
                MainMenuImageAlpha = 0f;
            }
            if ( Game.Instance.RunStatus == RunStatus.GameStart )
            {
                // At 1080 height the vendor logo sits at y 824 with the second logo at 654.
                // Without a vendor logo the second logo sits at 910.
                int yToUse = Game.Instance.ActualHeight;
                if ( vendorLogo != null )
                {
                    yToUse = Game.Instance.ActualHeight - 256;
                    this.renderer.DrawImage( vendorLogo, Game.Instance.ActualWidth - 210, yToUse, DrawFrom.UpperLeftScreen, DrawLayer.SkyboxLogos );
                }
                this.renderer.DrawImage( Game.zenmevelLogo, Game.Instance.ActualWidth - 210, yToUse - 170, DrawFrom.UpperLeftScreen, DrawLayer.SkyboxLogos );
                int xLogo = Game.Instance.ActualWidth - 405;
                int yLogo = 5;
                this.renderer.DrawImage( gameLogo, xLogo, yLogo, DrawFrom.UpperLeftScreen, DrawLayer.SkyboxLogos );
                yLogo += 130;
                xLogo += 10;
                // Expansion logos stack 60 pixels apart from y 135. Null slots and logos still
                // loading take no space, and loading ones are queued to load.
                for ( int i = 1; i < ExpansionLogos.Length; i++ ) //Don't iterate over the "none" option, at slot 0, as we "know" that slot is empty this way
                {
                    GameImage logo = ExpansionLogos[i];
                    if ( logo == null ) continue;
                    else if ( logo.Texture == null )
                    {
                        logo.QueueForLoading();
                    }
                    else
                    {
                        this.renderer.DrawImage( logo, xLogo, yLogo, DrawFrom.UpperLeftScreen, DrawLayer.SkyboxLogos );
                        yLogo += 60;
                    }
                }
            }
        }
        DrawDebugText();
        if ( Game.Instance.RunStatus == RunStatus.GameStart )
        {
            // The version line appears only in GameStart and adds trial, server, client, host and
            // Steam details as each one applies.
            this.renderer.DrawDelayedGUIText( Language.Start_version + " " + GameVersionString + ( Game.Instance.IsTrialModeEffective ? Language.Trial : string.Empty )
                                              + ( NetworkServerWrapper.Instance.IsServerRunning ? " (" + Language.Start_server + " " + Game.Instance.GameSettings.NetworkPort + ")" : string.Empty )
                                              + ( NetworkClientWrapper.Instance.IsClientRunning ? " (" + Language.Start_client + " " + Game.Instance.GameSettings.NetworkPort + ")" : string.Empty )
                                              + ( Game.Instance.IsGameHostNonSim ? " " + Language.Start_host : string.Empty )
                                              + ( Game.Instance.IsTrialModeEffective ? "\n" + Language.Start_trial : string.Empty )
                                              + ( Game.Instance.IsTrialModeEffective && Game.IsExpansionTrial ? "\n" + Language.Start_trial_expansion : string.Empty )
                                              + ( Game.IS_STEAM_VERSION || SteamworksController.IsRunning ? "\n" + Language.Start_Steam + " (" + SteamworksController.PersonaName + ")" : string.Empty ), 2, 2, ColorMath.White, FontType.LightSmall, DrawIn.ScreenUnits );
        }

        O.Stop();
        this.LastRenderMS = ( int )O.ElapsedMilliseconds;
        this.TotalTurnRenderMS += this.LastRenderMS;
        // A new peak records its time. Once ten seconds pass without a new peak, all three maxima
        // drop to 0, so the next frame sets a fresh peak.
        if ( this.LastRenderMS > this.MaxRenderMS )
        {
            this.MaxRenderMS = this.LastRenderMS;
            this.MaxRenderTime = DateTime.Now;
        }
        else if ( ( DateTime.Now - this.MaxRenderTime ).TotalSeconds > 10 )
        {
            this.MaxRenderMS = 0;
            this.MaxTurnFullMS = 0;
            this.MaxTurnPartMS = 0;
        }

        // Sorting happens after every draw call of the frame has been queued.
        DelayedRenderer.SortToOptimize();
    }

    /// <summary>
    /// Only sets the camera's background colour to black.
    /// </summary>
    public void ClearDisplay()
    {
        Game.Instance.MainCameraCamera.backgroundColor = UnityEngine.Color.black;
    }


    /// <summary>
    /// Hides any visible popup, sets the header, falling back to the localized GeneralNotice text
    /// when it is null or empty, then sets the content and shows the popup on the next GUI frame.
    /// </summary>
    public void ShowExternalPopup(string Header, string Text)
    {
        if ( Popup.Instance.ShouldBeDrawnNextGUIFrame )
            Popup.Instance.ShouldBeDrawnNextGUIFrame = false;
        if ( Header != null && Header != string.Empty )
            Popup.Instance.ToolbarText = Header;
        else
            Popup.Instance.ToolbarText = Language.Current.GetValue( "GeneralNotice" );
        Popup.Instance.Content = Text;
        Popup.Instance.ShouldBeDrawnNextGUIFrame = true;
    }
    /// <summary>
    /// Follows the same steps as ShowExternalPopup.
    /// </summary>
    public void ShowInternalPopup(string Header, string Text)
    {
        if ( Popup.Instance.ShouldBeDrawnNextGUIFrame )
            Popup.Instance.ShouldBeDrawnNextGUIFrame = false;
        if ( Header != null && Header != string.Empty )
            Popup.Instance.ToolbarText = Header;
        else
            Popup.Instance.ToolbarText = Language.Current.GetValue( "GeneralNotice" );
        Popup.Instance.Content = Text;
        Popup.Instance.ShouldBeDrawnNextGUIFrame = true;
    }

    /// <summary>
    /// Runs only when the size has changed. The orthographic size is half the pixel height, so one
    /// world unit maps to one pixel. At 1920x1080 the size is 540 and the camera, music and sound
    /// objects move to (960, 540, -1).
    /// </summary>
    public void SetOrthographicPerfect()
    {
        if ( LastWidth != ActualWidth || LastHeight != ActualHeight )
        {
            LastWidth = ActualWidth;
            LastHeight = ActualHeight;
            // Integer division, so a 1081-pixel height gives 540.
            Game.Instance.MainCameraCamera.orthographicSize = Game.Instance.MainCameraCamera.pixelHeight / 2;
            Vector3 newV3 = new Vector3( Game.Instance.MainCameraCamera.pixelWidth / 2, Game.Instance.MainCameraCamera.pixelHeight / 2, -1 );
            Game.Instance.MainCameraCamera.transform.position = newV3;
            if ( Game.Instance.musicObj != null )
                Game.Instance.musicObj.transform.position = newV3;
            foreach ( GameObject soundObj in Game.Instance.soundObjs )
            {
                // Entries in soundObjs may be null and are skipped. audioObjects entries are moved
                // without a null check.
                if ( soundObj != null )
                    soundObj.transform.position = newV3;
            }
            foreach ( GameObject audioObj in this.audioObjects )
            {
                audioObj.transform.position = newV3;
            }
            this.SetViewportSize( ActualWidth, ActualHeight );
        }
    }
}
