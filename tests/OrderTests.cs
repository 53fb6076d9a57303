using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Orders to the selection, as a player gives them in the host: the starting fleet's two scouts are
/// boxed, sent across the planet with a right click and stopped from the selection's menu. The scout
/// list shows each scout's state: "EngIdle" while it has no command, nothing while it moves.
/// </summary>
public class OrderTests {
    private const string MovingScout = @"#\d:\s+\S+\s+ArmoredScout_Full\r?$";
    private const string IdleScout = @"#\d:\s+\S+\s+ArmoredScout_Full - EngIdle\r?$";

    [Fact]
    public void TwoBoxedScoutsMoveOnARightClickAndStopFromTheSelectionMenu() {
        // The scouts button, its type row and scout #1: the view goes to it and zooms in to full size.
        string[] select = { "150 click 352 757", "152 click 200 655", "154 click 200 673", "360 drag 600 360 760 440", "370 screen" };
        // Zoomed out, the right click is far enough that the scouts are still under way when stopped.
        string[] order = Enumerable.Repeat( "366 wheel 3", 10 ).Concat( new[] { "400 rclick 1100 200",
            "430 click 352 757", "432 click 200 655", "436 screen", "438 click 200 673", // the list, closed by its row #1
            "440 move 400 300", "441 key Tab", "442 rclick 400 300", "446 click 500 341", // the selection's menu: Stop
            "480 click 352 757", "482 click 200 655", "486 screen" } ).ToArray();
        HostRun run = new HostRun();
        run.Run( 490, HostRun.FirstProfileAndNewGame.Concat( select ).Concat( order ).ToArray() );
        Assert.False( File.Exists( run.LocalFile( "UnhandledErrors.txt" ) ), run.Output );
        string selected = run.Screen( "frame 370" );
        Assert.Contains( "WindowHeader_Selection2", selected );
        Assert.Contains( "ArmoredScout_Short x2", selected );
        Assert.Equal( 2, Regex.Matches( run.Screen( "frame 436" ), MovingScout, RegexOptions.Multiline ).Count );
        Assert.Equal( 2, Regex.Matches( run.Screen( "frame 486" ), IdleScout, RegexOptions.Multiline ).Count );
    }

    [Fact]
    public void TheScoutUnderTheCursorShowsItsDetailsAndADoubleClickSelectsEveryScout() {
        HostRun run = new HostRun();
        run.Run( 381, HostRun.Script( HostRun.FirstProfileAndNewGame, "150 click 352 757", "152 click 200 655", "154 click 200 673",
            "350 move 640 400", "352 move 641 400", "360 screen", "370 dclick 640 400", "380 screen" ) );
        Assert.Contains( "ArmoredScout_Full - Tester", run.Screen( "frame 360" ) );
        Assert.Contains( "ArmoredScout_Short x2", run.Screen( "frame 380" ) );
    }
}
