using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

/// <summary>
/// Saved and shared games: a load brings the seats back, two processes on this machine play one
/// game, and Find LAN Game finds a host in its lobby.
/// </summary>
[Collection( "Process pairs" )]
public class NetworkTests {
    // A second profile; the host's profile is HostRun's "Tester", and a guest may not share its name.
    internal static readonly string[] GuestProfile = { "40 click 640 375", "41 type Guest", "43 click 700 452" };

    [Fact]
    public void ALoadedGameHasItsSeatsBackAndRuns() {
        string save = "networktest-" + Guid.NewGuid().ToString( "N" );
        string saveFile = Path.Combine( HostRun.Root, "data", "RuntimeData", "Save", save + ".sav" );
        List<string> saving = new List<string>( HostRun.FirstProfileAndNewGame );
        saving.AddRange( HostRun.SaveAs( save ) );
        HostRun loading = new HostRun();
        // The load menu lists the newest save first.
        File.AppendAllText( loading.LocalFile( "settings.dat" ), "LastShowSaveLoadByDate:1\n" );
        try {
            new HostRun().Run( 330, saving.ToArray() );
            Assert.True( File.Exists( saveFile ) );
            loading.Run( 900, HostRun.Script( HostRun.FirstProfileAndLoadTheFirstSave, "300 screen", "800 click 70 757", "810 screen" ) );
        } finally {
            File.Delete( saveFile );
        }
        // The stats window shows the two AI seats, and the clock runs on.
        Assert.Contains( "AI1 - ", loading.Screen( "frame 810" ) );
        Assert.Contains( "AI2 - ", loading.Screen( "frame 810" ) );
        Assert.True( string.CompareOrdinal( loading.Clock( "frame 810" ), loading.Clock( "frame 300" ) ) > 0 );
    }

    [Fact]
    public void AGuestJoinedByAddressPlaysTheHostsGameInStep() {
        HostRun host = new HostRun(), guest = new HostRun();
        List<string> guestScript = new List<string>( GuestProfile );
        guestScript.AddRange( new string[] { "60 click 640 319", "66 type 127.0.0.1", "100 click 732 449", "1500 click 1047 200" } );
        // The two run at their own pace, so the guest looks at its clock often, past the host's end.
        for ( int frame = 5000; frame <= 20000; frame += 250 )
            guestScript.Add( frame + " screen" );
        RunPair( host, 14000, HostLobbyThen( "9000 click 1047 172", "9100 click 935 746" ), guest, 20000, guestScript.ToArray() );
        string guestClock = "00:00";
        foreach ( Match clock in Regex.Matches( guest.Output, @"Label \[12,29 [0-9x]+\] (\d\d:\d\d)" ) )
            guestClock = string.CompareOrdinal( clock.Groups[1].Value, guestClock ) > 0 ? clock.Groups[1].Value : guestClock;
        // A desync stops both clocks at 00:00; a guest left out of the game shows none.
        string clocks = "host " + host.Clock( "last frame" ) + ", guest " + guestClock;
        Assert.True( string.CompareOrdinal( host.Clock( "last frame" ), "00:05" ) > 0 && string.CompareOrdinal( guestClock, "00:05" ) > 0, clocks );
        Assert.False( File.Exists( host.LocalFile( "DesyncErrors.txt" ) ) );
    }

    [Fact]
    public void FindLANGameListsAHostInItsLobbyAndJoinsIt() {
        HostRun host = new HostRun(), guest = new HostRun();
        List<string> guestScript = new List<string>( GuestProfile );
        guestScript.AddRange( new string[] { "60 click 640 359", "1000 screen", "1010 click 600 372", "3000 screen" } );
        RunPair( host, 8000, HostLobbyThen(), guest, 3001, guestScript.ToArray() );
        Assert.Contains( "Tester (127.0.0.1)", guest.Screen( "frame 1000" ) );
        Assert.Contains( "GuestTrialPlayer", guest.Screen( "frame 3000" ) );
    }

    internal static string[] HostLobbyThen( params string[] Lines ) {
        List<string> script = new List<string>( HostRun.FirstProfileAndNewGame );
        script.RemoveAt( script.Count - 1 ); // stays in the lobby
        script.AddRange( Lines );
        return script.ToArray();
    }

    /// <summary>
    /// Runs the host, then, once its lobby is open (its profile notes the lobby's welcome as
    /// seen), the guest on the host's port.
    /// </summary>
    internal static void RunPair( HostRun Host, int HostFrames, string[] HostScript, HostRun Guest, int GuestFrames, string[] GuestScript ) {
        File.Copy( Host.LocalFile( "settings.dat" ), Guest.LocalFile( "settings.dat" ), true );
        Task hostRun = Task.Run( () => Host.Run( HostFrames, HostScript ) );
        DateTime giveUp = DateTime.UtcNow.AddSeconds( 60 );
        while ( !hostRun.IsCompleted && !LobbyIsOpen( Host ) && DateTime.UtcNow < giveUp )
            Thread.Sleep( 50 );
        Guest.Run( GuestFrames, GuestScript );
        hostRun.Wait();
    }

    private static bool LobbyIsOpen( HostRun Host ) {
        try {
            foreach ( string line in File.ReadAllLines( Host.LocalFile( "settings.dat" ) ) ) {
                if ( line.StartsWith( "PlayerProfiles:" ) && line.EndsWith( "°1" ) )
                    return true;
            }
        } catch ( IOException ) {
            //being written
        }
        return false;
    }
}
