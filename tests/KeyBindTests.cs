using System.Collections.Generic;
using Xunit;

// The key binds of a running game, pressed through the host as a player presses them.
public class KeyBindTests {
    private static string[] InGame( params string[] Lines ) {
        List<string> script = new List<string>( HostRun.FirstProfileAndNewGame );
        script.AddRange( Lines );
        return script.ToArray();
    }

    [Fact]
    public void TheChatKeyOpensTheChatBoxAndASentLineShowsInTheMessageLog() {
        HostRun run = new HostRun();
        run.Run( 232, InGame( "200 key Return", "202 type hello there", "203 screen", "204 click 836 450", "230 screen" ) );
        Assert.Contains( "WindowHeader_Chat", run.Screen( "frame 203" ) );
        Assert.DoesNotContain( "WindowHeader_Chat", run.Screen( "frame 230" ) );
        Assert.Contains( "Tester:    hello there", run.Screen( "frame 230" ) );
    }

    [Fact]
    public void SpeedUpPressesReachHyperspeedWhoseBurstsRunTheClockOnMinutesAFrame() {
        HostRun run = new HostRun();
        List<string> lines = new List<string>();
        for ( int frame = 110; frame <= 220; frame += 10 )
            lines.Add( frame + " key Equals" );
        lines.Add( "230 screen" );
        run.Run( 232, InGame( lines.ToArray() ) );
        Assert.Contains( "+!!!", run.Screen( "frame 230" ) );
        Assert.True( string.CompareOrdinal( run.Clock( "frame 230" ), "01:00" ) > 0, run.Clock( "frame 230" ) );
    }
}
