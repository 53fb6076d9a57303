using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The unit menus through the selection, as a player reaches them in the host: the space dock is
/// picked from the space dock button's list, the view goes to it, and a click in the middle of the
/// screen selects it.
/// </summary>
public class SelectionTests {
    private static readonly string[] SelectSpaceDock = {
        "150 click 392 757", "152 click 200 655", "154 click 200 693", "158 click 640 400",
    };

    private static HostRun RunWithSpaceDockSelected( int Frames, params string[] Script ) {
        HostRun run = new HostRun();
        run.Run( Frames, HostRun.FirstProfileAndNewGame.Concat( SelectSpaceDock ).Concat( Script ).ToArray() );
        Assert.False( File.Exists( run.LocalFile( "UnhandledErrors.txt" ) ), run.Output );
        return run;
    }

    private const string SpaceDocks = @"Label \[389,776 [0-9x]+\] ";
    private const string QueuedItem = @"Label \[\d+,451 [0-9x]+\] 0/1";

    // The resource bar's first number is the stored metal.
    private const string Metal = "126,12";

    [Fact]
    public void TheSelectedSpaceDockQueuesTwoUnitTypesThatWaitForMetalAndAreBuiltWithIt() {
        HostRun run = RunWithSpaceDockSelected( 900, "170 click 32 557", "172 click 72 557", "240 screen",
            // The stats window's chat: cheats on, then the metal cheat; Close.
            "250 click 72 757", "251 click 593 78", "252 click 400 586", "253 type cmd:enable cheats", "254 click 719 586",
            "290 click 400 586", "291 type p 100000 metal", "292 click 719 586", "300 click 1038 586", "320 screen", "900 screen" );
        string waiting = run.Screen( "frame 240" );
        Assert.Contains( "WindowHeader_Selection1", waiting );
        Assert.Contains( "SpaceDock_Short x1", waiting );
        Assert.Contains( "BuyCategory_I", waiting );
        // The queue row: one item a type, none built while the metal is short.
        Assert.Equal( 2, Regex.Matches( waiting, QueuedItem ).Count );
        Assert.True( run.Number( "frame 240", Metal ) < 100 );
        Assert.Equal( 2, Regex.Matches( run.Screen( "frame 320" ), QueuedItem ).Count );
        Assert.Empty( Regex.Matches( run.Screen( "frame 900" ), QueuedItem ) );
        Assert.True( run.Number( "frame 900", Metal ) < run.Number( "frame 320", Metal ), "metal did not go down" );
    }

    [Fact]
    public void ADoubleClickReplacesTheSelectionWithTheKindUnderTheCursor() {
        // The click picks the space dock, the nearest unit; the starship constructor there is the
        // one under the cursor, so the double-click picks its kind and drops the dock.
        HostRun run = RunWithSpaceDockSelected( 200, "170 dclick 640 400", "175 screen" );
        string picked = run.Screen( "frame 175" );
        Assert.Contains( "StarshipConstructor_Short x1", picked );
        Assert.DoesNotMatch( @"\] SpaceDock_Short", picked );
    }

    [Fact]
    public void GiveListsThePlayersThatMayReceiveTheSelection() {
        HostRun run = RunWithSpaceDockSelected( 200, "170 click 72 682", "180 screen" );
        Assert.Matches( @"Label \[\d+,610 [0-9x]+\] Tester", run.Screen( "frame 180" ) );
    }

    [Fact]
    public void ScrapFromTheSelectionMenuAsksFirstAndCancelKeepsTheUnit() {
        // The menu key held with a right click opens the selection's menu; its scrap entry asks.
        HostRun run = RunWithSpaceDockSelected( 260, "168 key Tab", "169 rclick 640 400", "175 click 830 467", "180 screen",
            "182 click 640 426", "185 screen", // Cancel
            "190 key Tab", "191 rclick 640 400", "197 click 830 467", "202 click 640 390", "260 screen" ); // OK
        Assert.Contains( "ConfirmScrap", run.Screen( "frame 180" ) );
        string cancelled = run.Screen( "frame 185" );
        Assert.Contains( "SpaceDock_Short x1", cancelled );
        Assert.Matches( SpaceDocks + "2", cancelled );
        string scrapped = run.Screen( "frame 260" );
        Assert.Matches( SpaceDocks + "1", scrapped );
        Assert.DoesNotContain( "WindowHeader_Selection", scrapped );
    }
}
