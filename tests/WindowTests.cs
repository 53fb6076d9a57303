using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>The in-game windows that show a planet's numbers, and the zoom buttons, as a player meets them.</summary>
public class WindowTests {
    [Fact]
    public void PlanetarySummaryListsTheUnitsOnThePlanetInView() {
        HostRun run = new HostRun();
        run.Run( 200, HostRun.FirstProfileAndNewGame.Concat( new[] { "190 screen" } ).ToArray() );
        // Its first entry sits at the summary's top (190), with the count of its units.
        Assert.Matches( new Regex( @"Button \[\d+,192 32x44\] \r?\nLabel \[[^\]]+\] [1-9]" ), run.Screen( "frame 190" ) );
        Assert.False( File.Exists( run.LocalFile( "UnhandledErrors.txt" ) ) );
    }

    [Fact]
    public void PlanetDetailShowsThePlanetUnderTheCursorInTheGalaxyView() {
        HostRun run = new HostRun();
        // A fixed map seed puts a planet at 1031,565 of the galaxy view.
        File.AppendAllText( run.LocalFile( "settings.dat" ), "LastMapSeed:12345\n" );
        run.Run( 262, HostRun.FirstProfileAndNewGame.Concat( new[] {
            "200 click 32 757", "210 click 200 727", // the view switch's menu: open the galaxy map
            "240 move 640 20", "250 screen", "251 move 1031 565", "260 screen",
        } ).ToArray() );
        Regex detail = new Regex( @"Label \[15,\d+ [^\]]+\] .*\d" );
        Assert.DoesNotMatch( detail, run.Screen( "frame 250" ) );
        Assert.Matches( detail, run.Screen( "frame 260" ) );
        Assert.False( File.Exists( run.LocalFile( "UnhandledErrors.txt" ) ) );
    }

    [Fact]
    public void ZoomButtonsStandBelowTheMinimapButtonsOfThePlanetViewAndTakeClicks() {
        HostRun run = new HostRun();
        run.Run( 260, HostRun.FirstProfileAndNewGame.Concat( new[] {
            "190 screen", "200 click 1202 527", "220 click 1202 431", "240 click 1202 463",
        } ).ToArray() );
        // Under the two half-size minimap buttons come the four zoom buttons, 32 apart.
        Assert.Matches( new Regex( @"Button \[\d+,\d+ 14x14\] \r?\nButton \[1191,420 23x23\] \r?\nButton \[1191,452 23x23\] \r?\n"
            + @"Button \[1191,484 23x23\] \r?\nButton \[1191,516 23x23\] " ), run.Screen( "frame 190" ) );
        Assert.False( File.Exists( run.LocalFile( "UnhandledErrors.txt" ) ) );
    }
}
