using System;
using System.IO;
using Xunit;

// The game keeps its state in statics (Game.Instance, MainCameraLogic.HasStarted), so the tests
// run one at a time and the start runs once in this process.
[assembly: CollectionBehavior( DisableTestParallelization = true )]

public class StartTests {
    [Fact]
    public void MainCameraLogicStartsToTheMainMenuPlaysAGameAndQuitsFromTheEscMenu() {
        // The run's local folder and port come from HostRun; the host runs here, in this process.
        HostRun run = new HostRun();
        string script = run.Local + ".txt";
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
            Assert.Equal( 0, Program.Main( new string[] { "--data", run.Data, "--local", run.Local, "--frames", "600", "--input", script } ) );
        } finally {
            Console.SetOut( oldOut );
            Directory.SetCurrentDirectory( oldDirectory );
        }
        run.Output = output.ToString();
        Assert.Contains( "MainMen_btnNewGame", run.Screen( "frame 59" ) );
        // The game clock of the resource bar runs on between the two frames.
        Assert.True( string.CompareOrdinal( run.Clock( "frame 400" ), run.Clock( "frame 200" ) ) > 0 );
        Assert.Contains( "the game quit at frame 460", run.Output );
        Assert.False( File.Exists( run.LocalFile( "UnhandledErrors.txt" ) ) );
    }
}
