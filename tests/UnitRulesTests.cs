using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Rules of the units in a running game, seen in the host: a game is saved (uncompressed), a unit's
/// line in the save is given a state the start has not, and the loaded game shows what follows.
/// </summary>
public class UnitRulesTests {
    [Fact]
    public void EngineersMendAScoutsDamagedEngineAtTheirFullRate() {
        HostRun saving = new HostRun(), loading = new HostRun();
        string saves = Path.Combine( saving.OwnData(), "Save" );
        loading.Data = saving.Data;
        File.AppendAllText( saving.LocalFile( "settings.dat" ), "CompressSavegames:0\n" );
        saving.Run( 330, HostRun.FirstProfileAndNewGame.Concat( HostRun.SaveAs( "engines" ) ).ToArray() );
        // The two starting scouts (type 127) get 99 of their 100 engine points damaged (prefix 22).
        string save = Path.Combine( saves, "engines.sav" );
        File.WriteAllText( save, Regex.Replace( File.ReadAllText( save ), @"^(8\|00\d+:-?\d+:-?\d+:\d+:127:0:.*?)\r?$", "$1|2299", RegexOptions.Multiline ) );
        // Loaded, paused at once, scout #1 under the cursor, then let run: the two engineer drones by
        // the scouts mend its engine.
        string[] hover = { "move 640 400", "move 641 400", "screen" };
        loading.Run( 435, HostRun.Script( HostRun.FirstProfileAndLoadTheFirstSave, "98 key Pause", "150 click 352 757", "152 click 200 655", "154 click 200 673", "320 key Pause" )
            .Concat( HostRun.From( 300, hover ) ).Concat( HostRun.From( 430, hover ) ).ToArray() );
        Assert.Matches( @"Engine:\s+\d+%", loading.Screen( "frame 302" ) );
        // Scaled by the tick's share of a second once, the repair is done well before this frame;
        // scaled twice, it falls to one point a tick and the engine is still under half.
        Assert.Contains( "ArmoredScout_Full - Tester", loading.Screen( "frame 432" ) );
        Assert.DoesNotContain( "Engine:", loading.Screen( "frame 432" ) );
    }
}
