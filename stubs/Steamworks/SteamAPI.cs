// Stand-in for the Steam client library: this machine has no Steam, so it is not running and
// the API does not start.
namespace Steamworks {
    public static class SteamAPI {
        /// <summary>False: without a running Steam client the API cannot start.</summary>
        public static bool Init() {
            return false;
        }

        public static bool IsSteamRunning() {
            return false;
        }

        /// <summary>Nothing is ever pending, so no callback is dispatched.</summary>
        public static void RunCallbacks() {
        }

        public static void Shutdown() {
        }
    }
}
