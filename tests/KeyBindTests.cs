using System.Collections.Generic;
using Xunit;

// The key binds of a running game, pressed through the host as a player presses them.
public class KeyBindTests {
    private static HostRun RunInGame( int Frames, params string[] Lines ) {
        List<string> script = new List<string>( HostRun.FirstProfileAndNewGame );
        script.AddRange( Lines );
        HostRun run = new HostRun();
        run.Run( Frames, script.ToArray() );
        return run;
    }

    [Fact]
    public void TheChatKeyOpensTheChatBoxAndASentLineShowsInTheMessageLog() {
        HostRun run = RunInGame( 232, "200 key Return", "202 type hello there", "203 screen", "204 click 836 450", "230 screen" );
        Assert.Contains( "WindowHeader_Chat", run.Screen( "frame 203" ) );
        Assert.DoesNotContain( "WindowHeader_Chat", run.Screen( "frame 230" ) );
        Assert.Contains( "Tester:    hello there", run.Screen( "frame 230" ) );
    }

    [Fact]
    public void SpeedUpPressesReachHyperspeedWhoseBurstsRunTheClockOnMinutesAFrame() {
        List<string> lines = new List<string>();
        for ( int frame = 110; frame <= 220; frame += 10 )
            lines.Add( frame + " key Equals" );
        lines.Add( "230 screen" );
        HostRun run = RunInGame( 232, lines.ToArray() );
        Assert.Contains( "+!!!", run.Screen( "frame 230" ) );
        Assert.True( string.CompareOrdinal( run.Clock( "frame 230" ), "01:00" ) > 0, run.Clock( "frame 230" ) );
    }

    [Fact]
    public void TheContextMenuKeyHeldWithARightClickOpensTheContextMenu() {
        HostRun run = RunInGame( 154, "148 rclick 640 400", "149 screen", "150 key Tab", "151 rclick 640 400", "153 screen" );
        Assert.Contains( "ContextMenu_Back", run.Screen( "frame 153" ) );
        Assert.DoesNotContain( "ContextMenu_Back", run.Screen( "frame 149" ) );
    }
}
