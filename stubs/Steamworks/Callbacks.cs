// Stand-in for the Steam client library: handlers can be registered, but without Steam no
// callback or call result is ever delivered.
namespace Steamworks {
    /// <summary>A handler for a kind of event Steam reports, such as the overlay opening.</summary>
    public sealed class Callback<T> {
        public delegate void DispatchDelegate( T param );

        private readonly DispatchDelegate func;

        private Callback( DispatchDelegate func ) {
            this.func = func;
        }

        public static Callback<T> Create( DispatchDelegate func ) {
            return new Callback<T>( func );
        }
    }

    /// <summary>A handler for the answer to one request, such as a leaderboard search.</summary>
    public sealed class CallResult<T> {
        public delegate void APIDispatchDelegate( T param, bool bIOFailure );

        private readonly APIDispatchDelegate func;
        private SteamAPICall_t call = SteamAPICall_t.Invalid;

        private CallResult( APIDispatchDelegate func ) {
            this.func = func;
        }

        public static CallResult<T> Create( APIDispatchDelegate func ) {
            return new CallResult<T>( func );
        }

        public void Set( SteamAPICall_t hAPICall ) {
            this.call = hAPICall;
        }
    }
}
