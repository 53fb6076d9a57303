using System.IO;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Transports as a player reaches them in the host. No starting or buildable unit is one, so the
/// stats window's chat spawns a transport and fighters beside it by cheat. The planet summary on
/// the right picks them: a right click on the transport's row centres the view on it, a left
/// click on the fighters' row selects them, and a right click on the transport orders them in.
/// </summary>
public class TransportTests {
    private static HostRun RunWithFightersOrderedIntoATransport( int Fighters, int Frames, params string[] Script ) {
        HostRun run = new HostRun();
        run.Run( Frames, HostRun.Script( HostRun.Script( HostRun.FirstProfileAndNewGame,
            "180 click 72 757", "181 click 593 78", "182 click 400 586", "183 type cmd:enable cheats", "184 click 719 586",
            "200 click 400 586", "201 type spawn specific fg type,transportship,0,0", "202 click 719 586",
            "210 click 400 586", "211 type spawn specific fg type,fighter,300,0," + Fighters, "212 click 719 586", "220 click 1038 586",
            "260 rclick 1252 302", "262 click 1252 346", "264 screen", "266 rclick 640 400",
            "400 click 1252 302", "402 move 112 682" ), Script ) ); // select the transport, point at Unload
        Assert.False( File.Exists( run.LocalFile( "UnhandledErrors.txt" ) ), run.Output );
        Assert.Contains( "Fighter_Short x" + Fighters, run.Screen( "frame 264" ) );
        Assert.Equal( Fighters, FightersOnThePlanet( run, "frame 264" ) );
        return run;
    }

    private static int FightersOnThePlanet( HostRun Run, string Heading ) {
        // The count on the fighters' row of the planet summary; none is drawn for 0.
        Match m = Regex.Match( Run.Screen( Heading ), @"Label \[\d+,361 [0-9x]+\] (\d+)\r?$", RegexOptions.Multiline );
        return m.Success ? int.Parse( m.Groups[1].Value ) : 0;
    }

    [Fact]
    public void FightersOrderedIntoATransportLeaveThePlanetAndUnloadBringsThemBack() {
        HostRun run = RunWithFightersOrderedIntoATransport( 2, 521, "460 screen", "462 click 112 682", "520 screen" );
        // The Unload button's tip counts what the selected transport carries.
        Assert.Matches( @"TransportUnload12TransportUnload2 / Fighter_Short\s+x2", run.Screen( "frame 460" ) );
        Assert.Equal( 0, FightersOnThePlanet( run, "frame 460" ) );
        Assert.Contains( "TransportUnload10TransportUnload2 / NoSelectedShips", run.Screen( "frame 520" ) );
        Assert.Equal( 2, FightersOnThePlanet( run, "frame 520" ) );
    }

    [Fact]
    public void AFullTransportTakesNoMoreAndItsUnloadMenuCountsWhatItCarries() {
        // Forty fit; the forty-first stays on the planet. A right click on Unload lists the cargo.
        HostRun run = RunWithFightersOrderedIntoATransport( 41, 411, "404 rclick 112 682", "410 screen" );
        string full = run.Screen( "frame 410" );
        Assert.Contains( "TransportUnloadUnits x40", full );
        Assert.Contains( "Fighter_Short x40", full );
        Assert.Equal( 1, FightersOnThePlanet( run, "frame 410" ) );
    }
}
