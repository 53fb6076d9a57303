// Stand-in for the Steam client library: no Steam user is logged in on this machine.
namespace Steamworks {
    public static class SteamFriends {
        /// <summary>Empty: there is no Steam user.</summary>
        public static string GetPersonaName() {
            return string.Empty;
        }
    }
}
