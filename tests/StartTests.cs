using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

// The game keeps its state in statics (Game.Instance, MainCameraLogic.HasStarted), so the tests
// run one at a time and the start runs once in this process.
[assembly: CollectionBehavior( DisableTestParallelization = true )]

public class StartTests {
    [Fact]
    public void MainCameraLogicStartsToTheMainMenuPlaysAGameAndQuitsFromTheEscMenu() {
        string root = AppDomain.CurrentDomain.BaseDirectory;
        while ( !Directory.Exists( Path.Combine( root, "data", "RuntimeData" ) ) )
            root = Path.GetDirectoryName( root.TrimEnd( '/' ) );
        string local = Path.Combine( Path.GetTempPath(), "start-test-" + Guid.NewGuid().ToString( "N" ) );
        string script = local + ".txt";
        Directory.CreateDirectory( local );
        File.WriteAllText( Path.Combine( local, "settings.dat" ), "NetworkPort:" + HostRun.FreePort() + "\n" );
        File.WriteAllLines( script, new string[] {
            "40 click 640 375", "41 type Tester", "43 click 700 452", // the first profile
            "59 screen",
            "60 click 640 239", "80 click 640 430", "100 click 930 746", // new game, close the lobby note, start
            "200 screen", "400 screen",
            "420 key Escape", "440 click 746 521", "460 click 640 400", // Esc menu, exit, confirm
        } );
        StringWriter output = new StringWriter();
        TextWriter oldOut = Console.Out;
        string oldDirectory = Directory.GetCurrentDirectory();
        Console.SetOut( output );
        try {
            Assert.Equal( 0, Program.Main( new string[] { "--data", Path.Combine( root, "data" ), "--local", local, "--frames", "600", "--input", script } ) );
        } finally {
            Console.SetOut( oldOut );
            Directory.SetCurrentDirectory( oldDirectory );
        }
        string text = output.ToString();
        Assert.Contains( "MainMen_btnNewGame", Section( text, "frame 59" ) );
        // The game clock of the resource bar runs on between the two frames.
        Assert.True( string.CompareOrdinal( Clock( text, "frame 400" ), Clock( text, "frame 200" ) ) > 0 );
        Assert.Contains( "the game quit at frame 460", text );
        Assert.False( File.Exists( Path.Combine( local, "UnhandledErrors.txt" ) ) );
    }

    private static string Section( string Text, string Heading ) {
        int start = Text.IndexOf( "--- screen, " + Heading + " ---", StringComparison.Ordinal );
        Assert.True( start >= 0, Heading + " was not printed" );
        int end = Text.IndexOf( "--- screen,", start + 10, StringComparison.Ordinal );
        return end < 0 ? Text.Substring( start ) : Text.Substring( start, end - start );
    }

    private static string Clock( string Text, string Heading ) {
        Match m = Regex.Match( Section( Text, Heading ), @"Label \[12,29 [0-9x]+\] (\d\d:\d\d)" );
        Assert.True( m.Success, "no game clock in " + Heading );
        return m.Groups[1].Value;
    }
}
