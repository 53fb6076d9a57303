// Stand-in for the Steam client library: the handles and result records the game's Steam code
// uses.
namespace Steamworks {
    public struct SteamAPICall_t {
        public static readonly SteamAPICall_t Invalid = new SteamAPICall_t( 0 );
        public ulong m_SteamAPICall;

        public SteamAPICall_t( ulong value ) {
            this.m_SteamAPICall = value;
        }
    }

    public struct SteamLeaderboard_t {
        public ulong m_SteamLeaderboard;

        public SteamLeaderboard_t( ulong value ) {
            this.m_SteamLeaderboard = value;
        }
    }

    public struct LeaderboardFindResult_t {
        public SteamLeaderboard_t m_hSteamLeaderboard;
        public byte m_bLeaderboardFound;
    }

    public struct GameOverlayActivated_t {
        public byte m_bActive;
    }
}
