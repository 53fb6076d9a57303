using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The galaxy's jobs as a player meets them through the host: an AI wave comes in through the
/// wormholes, destroying both AI homeworlds wins the game, and a lobby planet's bonus ship type is
/// picked and the game starts with it.
/// </summary>
public class GalaxyTests {
    private static string[] Script( params IEnumerable<string>[] Parts ) {
        List<string> lines = new List<string>( HostRun.FirstProfileAndNewGame );
        foreach ( IEnumerable<string> part in Parts )
            lines.AddRange( part );
        return lines.ToArray();
    }

    // The resource bar's count of attacking ships.
    private const string Attack = "820,29";

    [Fact]
    public void AWaveComesInThroughTheWormholesAndAttacksTheHomePlanet() {
        HostRun run = new HostRun();
        run.Run( 600, Script( new string[] { "240 screen", "250 click 70 755" }, HostRun.Chat( 255, "cmd:enable cheats" ),
            HostRun.Chat( 300, "immediately spawn wave,any,50" ), new string[] { "310 click 1038 586", "600 screen" } ) );
        Assert.Equal( 0, run.Number( "frame 240", Attack ) );
        Assert.NotEqual( 0, run.Number( "frame 600", Attack ) );
        Assert.False( File.Exists( run.LocalFile( "UnhandledErrors.txt" ) ), run.Output );
    }

    [Fact]
    public void DestroyingBothAIHomeworldsWinsTheGame() {
        HostRun run = new HostRun();
        // The objectives tab's lines of the two AI home command stations lead to their planets.
        run.Run( 520, Script( new string[] { "250 click 70 755" }, HostRun.Chat( 255, "cmd:enable cheats" ), HostRun.Chat( 300, "scout all planets" ),
            new string[] { "350 click 471 78", "355 click 600 191" }, HostRun.Chat( 360, "destroy all units on planet" ),
            new string[] { "420 click 471 78", "425 click 600 191" }, HostRun.Chat( 430, "destroy all units on planet" ) ) );
        // The profile keeps the game's result: won (1) and over (1).
        Assert.Matches( "PlayerProfiles:.*²1³1³", File.ReadAllText( run.LocalFile( "settings.dat" ) ) );
        Assert.False( File.Exists( run.LocalFile( "UnhandledErrors.txt" ) ), run.Output );
    }

    [Fact]
    public void ALobbyPlanetKeepsThePickedBonusShipTypeAndTheGameStartsWithIt() {
        HostRun run = new HostRun();
        File.AppendAllText( run.LocalFile( "settings.dat" ), "AutosaveInterval:1\nCompressSavegames:0\n" );
        List<string> lines = new List<string> { "40 click 640 375", "41 type Tester", "43 click 700 452", "60 click 640 239", "80 click 640 430" };
        // Map seed 12345; a starting planet at 140,22; its bonus ship window; Raptor; claim it; start.
        lines.Add( "85 click 200 737" );
        for ( int frame = 86; frame <= 98; frame++ )
            lines.Add( frame + " key Backspace" );
        lines.AddRange( new string[] { "99 type 12345", "101 click 148 765", "110 move 140 22", "112 screen", "115 rclick 140 22", "118 click 630 439",
            "121 move 140 22", "123 screen", "125 click 140 22", "130 click 930 746" } );
        run.Run( 4000, lines.ToArray() );
        Assert.DoesNotContain( "(Raptor)", run.Screen( "frame 112" ) );
        Assert.Contains( "(Raptor)", run.Screen( "frame 123" ) );
        // The autosave at one game minute holds player 0's unlocked bonus ship types.
        string save = File.ReadAllText( Path.Combine( run.Local, "Save", "Autosave.sav" ) );
        string[] player = Regex.Match( save, @"^2\|3\|0\|.*$", RegexOptions.Multiline ).Value.Split( '|' );
        Assert.Contains( ( (int)ShipType.Raptor ).ToString(), player[player.Length - 4].Split( ':' ) );
    }
}
