using System;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// The AI's taunts and the game-over music, as a player meets them through the host.
/// </summary>
public class VoiceAndMusicTests {
    [Fact]
    public void TalktomeInTheChatBoxShowsATauntLine() {
        HostRun run = new HostRun();
        run.Run( 300, HostRun.Script( HostRun.FirstProfileAndNewGame, "200 key Return", "202 type talktome", "204 click 836 450", "300 screen" ) );
        // The line's text, Taunt_HumanPlanetLost_1 in the language strings.
        Assert.Contains( "human planet lost", run.Screen( "frame 300" ) );
    }

    [Fact]
    public void AfterADefeatWithNoDefeatTrackTheInGameMusicPlaysAgain() {
        HostRun run = new HostRun();
        // Two stand-in tracks: the game starts with one and reads the other when in-game music
        // comes back. A write time in the future lets every read mark the access time.
        string[] tracks = { Path.Combine( run.OwnData(), "Music/Ingame/A.ogg" ), Path.Combine( run.Data, "RuntimeData/Music/Ingame/B.ogg" ) };
        foreach ( string track in tracks ) {
            File.WriteAllText( track, "stand-in" );
            File.SetLastAccessTimeUtc( track, new DateTime( 2001, 1, 1 ) );
            File.SetLastWriteTimeUtc( track, new DateTime( 2100, 1, 1 ) );
        }
        // Cheats on, then the home planet's units destroyed from the stats window's Chat tab: the
        // home command station falls and the AI wins.
        run.Run( 400, HostRun.Script( HostRun.FirstProfileAndNewGame.Concat( new string[] { "250 click 70 755" } )
            .Concat( HostRun.Chat( 255, "cmd:enable cheats" ) ).Concat( HostRun.Chat( 300, "destroy all units on planet" ) ), "310 click 1038 586", "400 screen" ) );
        Assert.Contains( "ai victory", run.Screen( "frame 400" ) );
        foreach ( string track in tracks )
            Assert.True( File.GetLastAccessTimeUtc( track ).Year > 2001, track + " was never read" );
    }
}
