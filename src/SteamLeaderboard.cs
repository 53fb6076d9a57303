/// <summary>
/// The two Steam leaderboards a finished game is logged to: Ranked takes the adjusted score,
/// RawScores the unadjusted total.
/// </summary>
public enum SteamLeaderboard
{
    Ranked,
    RawScores,
}
