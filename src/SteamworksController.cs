using System.Collections.Generic;
using Steamworks;

/// <summary>
/// The game's link to the Steam client: start-up, the per-frame callback pump, the overlay state,
/// the player's Steam name and the leaderboards. Everything is skipped while Steam is not running,
/// and ownership is never taken from Steam (licence keys decide that).
/// </summary>
public static class SteamworksController {
    private static bool isInitialized = false;
    private static bool isOverlayActive = false;
    private static Callback<GameOverlayActivated_t> overlayActivatedCallback;
    private static readonly Dictionary<SteamLeaderboard, SteamLeaderboard_t> foundLeaderboards = new Dictionary<SteamLeaderboard, SteamLeaderboard_t>();
    //kept so the pending searches are not collected before Steam answers
    private static readonly List<CallResult<LeaderboardFindResult_t>> leaderboardSearches = new List<CallResult<LeaderboardFindResult_t>>();

    /// <summary>
    /// True once the Steam API has started, which needs a running Steam client.
    /// </summary>
    public static bool IsRunning {
        get { return isInitialized; }
    }

    /// <summary>
    /// True while the Steam overlay covers the game; input is ignored meanwhile.
    /// </summary>
    public static bool IsOverlayActive {
        get { return isInitialized && isOverlayActive; }
    }

    /// <summary>
    /// The Steam name of the player, or empty without Steam.
    /// </summary>
    public static string PersonaName {
        get { return isInitialized ? SteamFriends.GetPersonaName() : string.Empty; }
    }

    /// <summary>
    /// Starts the Steam API when a Steam client is running. Called more than once at start-up;
    /// later calls do nothing once it has started.
    /// </summary>
    public static void Initialize() {
        if ( isInitialized )
            return;
        if ( !SteamAPI.Init() )
            return;
        isInitialized = true;
        overlayActivatedCallback = Callback<GameOverlayActivated_t>.Create( OnGameOverlayActivated );
        for ( SteamLeaderboard board = SteamLeaderboard.Ranked; board <= SteamLeaderboard.RawScores; board++ ) {
            SteamLeaderboard boardForResult = board;
            CallResult<LeaderboardFindResult_t> search = CallResult<LeaderboardFindResult_t>.Create( delegate( LeaderboardFindResult_t result, bool ioFailure ) {
                if ( !ioFailure && result.m_bLeaderboardFound != 0 )
                    foundLeaderboards[boardForResult] = result.m_hSteamLeaderboard;
            } );
            search.Set( SteamUserStats.FindLeaderboard( board.ToString() ) );
            leaderboardSearches.Add( search );
        }
    }

    private static void OnGameOverlayActivated( GameOverlayActivated_t Result ) {
        isOverlayActive = Result.m_bActive != 0;
    }

    /// <summary>
    /// Once a frame: lets Steam deliver its callbacks.
    /// </summary>
    public static void PerCycleCheck() {
        if ( isInitialized )
            SteamAPI.RunCallbacks();
    }

    /// <summary>
    /// Empty when the game may run. A Steam build (the "steam" argument, or a Steamworks line in
    /// vendor.dat) must be started with Steam running; otherwise the reason is returned and the
    /// game closes. Any other build runs with or without Steam.
    /// </summary>
    public static string RunningCheck() {
        if ( !Game.IS_STEAM_VERSION && !Game.Instance.IsSteamVersion )
            return string.Empty;
        if ( SteamAPI.IsSteamRunning() )
            return string.Empty;
        return "This copy is the Steam version; start Steam, then the game.";
    }

    /// <summary>
    /// Submits a finished game's score, keeping the player's best, when Steam is running, the
    /// player allows it (SubmitHighScoresToSteam) and the leaderboard has been found.
    /// </summary>
    public static void LogScoreToLeaderboard( SteamLeaderboard Board, int Score ) {
        if ( !isInitialized || !Game.Instance.GameSettings.SubmitHighScoresToSteam )
            return;
        SteamLeaderboard_t handle;
        if ( !foundLeaderboards.TryGetValue( Board, out handle ) )
            return;
        SteamUserStats.UploadLeaderboardScore( handle, ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest, Score, null, 0 );
    }

    /// <summary>
    /// Closes the Steam API on exit.
    /// </summary>
    public static void Shutdown() {
        if ( !isInitialized )
            return;
        SteamAPI.Shutdown();
        isInitialized = false;
        isOverlayActive = false;
        overlayActivatedCallback = null;
        foundLeaderboards.Clear();
        leaderboardSearches.Clear();
    }
}
