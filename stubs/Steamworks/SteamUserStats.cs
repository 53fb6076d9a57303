// Stand-in for the Steam client library: without Steam no request is sent and no result
// ever arrives.
namespace Steamworks {
    public static class SteamUserStats {
        public static SteamAPICall_t FindLeaderboard( string pchLeaderboardName ) {
            return SteamAPICall_t.Invalid;
        }

        public static SteamAPICall_t UploadLeaderboardScore( SteamLeaderboard_t hSteamLeaderboard, ELeaderboardUploadScoreMethod eLeaderboardUploadScoreMethod, int nScore, int[] pScoreDetails, int cScoreDetailsCount ) {
            return SteamAPICall_t.Invalid;
        }
    }

    public enum ELeaderboardUploadScoreMethod {
        k_ELeaderboardUploadScoreMethodNone = 0,
        k_ELeaderboardUploadScoreMethodKeepBest = 1,
        k_ELeaderboardUploadScoreMethodForceUpdate = 2,
    }
}
