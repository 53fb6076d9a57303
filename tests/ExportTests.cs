/*
 * Runs the game through HostRun the way a player would start it: with the runsim and exportexcel
 * arguments to write chart and spreadsheet files, and against a local update service to check the
 * update offer. Each test prepares input files in its run's local folder, runs a fixed number of
 * frames, then reads the files and output the game leaves behind. RunWithUpdateService starts the
 * service as a mono process, points the game at its port through settings.dat, and kills the
 * process when the run ends.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

/// <summary>
/// The exports and the update check, each started from the host as a player starts them: the
/// game's own arguments, and the update service's stand-in on this machine.
/// </summary>
public class ExportTests {
    [Fact]
    public void ChartExportFightsItsPairsAndWritesItsPart() {
        HostRun run = new HostRun();
        // Part 2 of a split export: Fighter (1) against itself, and Bomber (147) against Fighter.
        Directory.CreateDirectory( run.LocalFile( "Data" ) );
        // The core2 argument makes the game read UnitRelativeTodo2.dat and write
        // UnitRelativeDataPart2.dat; each line is an attacker,defender pair.
        File.WriteAllText( run.LocalFile( "Data/UnitRelativeTodo2.dat" ), "1,1\n147,1\n" );
        run.GameArguments = "runsim core2";
        run.Run( 200 );

        Assert.Contains( "the game quit", run.Output );
        // attacker,defender,seconds,health%,ships: both directions of each pair.
        string[] results = File.ReadAllLines( run.LocalFile( "Data/UnitRelativeDataPart2.dat" ) );
        // Two pairs, each fought in both directions, give four lines.
        Assert.Equal( 4, results.Length );
        string[] fighters = Array.Find( results, line => line.StartsWith( "1,147," ) ).Split( ',' );
        // A zero in either field, or a full 100 percent health, fails these ranges.
        Assert.InRange( int.Parse( fighters[2] ), 1, 249 );
        Assert.InRange( int.Parse( fighters[3] ), 1, 99 );
    }

    [Fact]
    public void SpreadsheetsHoldTheChartsData() {
        HostRun run = new HostRun();
        // The chart's data file: Raider (883) and Sniper (986) each beat the other.
        File.WriteAllText( run.LocalFile( "UnitRelative.dat" ), "883|986,80,30\n986|883,60,40" );
        run.GameArguments = "exportexcel";
        run.Run( 100 );

        Assert.Contains( "the game quit", run.Output );
        // These files only need to exist; their contents are not checked.
        foreach ( string name in new[] { "AgainstBasic.xls", "ShipDataFull.xls", "ShipDataStatsOnly.xls", "TechData.xls", "KnowledgeBreakdown.xls", "AIProgressIncreases.txt" } )
            Assert.True( File.Exists( run.LocalFile( "Data/" + name ) ), name );
        string strongWeak = File.ReadAllText( run.LocalFile( "Data/StrongWeak.xls" ) );
        Assert.Contains( ">Raider<", strongWeak );
        // With each ship winning one matchup, the sheet reads one against one.
        Assert.Contains( ">1  /  1<", strongWeak );
    }

    [Fact]
    public void AnOfferedUpdateIsDownloadedAndTheUpdaterLaunched() {
        // The screen at frame 60 should show the offer, and the click one frame later accepts it.
        HostRun run = RunWithUpdateService( "8002.zip", "60 screen", "61 click 640 390" );

        Assert.Contains( "UpdateAvailable 8002", run.Screen( "frame 60" ) );
        // The game records the version in updatelist.txt, saves the zip exactly as served, then
        // starts the updater from data/UDA and quits.
        Assert.Equal( "8002", File.ReadAllText( run.LocalFile( "updates/updatelist.txt" ) ) );
        Assert.Equal( "update 8002", File.ReadAllText( run.LocalFile( "updates/8002.zip" ) ) );
        Assert.Contains( "updater stand-in: started in " + Path.Combine( HostRun.Root, "data", "UDA" ), run.Output );
        Assert.Contains( "the game quit", run.Output );
    }

    [Fact]
    public void NoUpdateIsOfferedFromAnEmptyFolder() {
        // With no zip in the folder, the version list is empty, so nothing is offered and no
        // updates folder is created.
        HostRun run = RunWithUpdateService( null, "60 screen" );

        Assert.DoesNotContain( "UpdateAvailable", run.Screen( "frame 60" ) );
        Assert.False( Directory.Exists( run.LocalFile( "updates" ) ) );
    }

    /// <summary>Runs the host with the update service's stand-in serving a folder with the given update, if any.</summary>
    private static HostRun RunWithUpdateService( string Update, params string[] Script ) {
        // A fresh folder named by a GUID keeps repeated runs from sharing updates.
        string folder = Path.Combine( Path.GetTempPath(), "updates-" + Guid.NewGuid().ToString( "N" ) );
        Directory.CreateDirectory( folder );
        if ( Update != null )
            File.WriteAllText( Path.Combine( folder, Update ), "update " + Path.GetFileNameWithoutExtension( Update ) );
        int port = HostRun.FreePort();
        string service = Path.Combine( HostRun.Root, "stubs", "UpdateService", "bin", "Debug", "net48", "UpdateService.exe" );
        ProcessStartInfo info = new ProcessStartInfo( "mono", "\"" + service + "\" \"" + folder + "\" " + port ) {
            UseShellExecute = false, RedirectStandardOutput = true,
        };
        using ( Process process = Process.Start( info ) ) {
            try {
                // The service prints this line only after it starts listening, so reading it holds
                // the game back until requests can be served.
                Assert.StartsWith( "update service at", process.StandardOutput.ReadLine() );
                HostRun run = new HostRun();
                // The UpdateServerPort setting points the game at this port.
                File.AppendAllText( run.LocalFile( "settings.dat" ), "UpdateServerPort:" + port + "\n" );
                run.Run( 120, Script );
                return run;
            } finally {
                // The service loops forever, so it is killed here even when an assert fails.
                process.Kill();
            }
        }
    }
}
