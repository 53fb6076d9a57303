/*
 * Drives a started game with key presses and clicks, then checks the screens that the host
 * printed. RunInGame adds each test's lines after the new-game script, so every test gets its own
 * folder and port.
 */
using System.Collections.Generic;
using Xunit;

// The key binds of a running game, pressed through the host as a player presses them.
public class KeyBindTests {
    /// <summary>
    /// Lines need frame numbers after the start script's last line at frame 100. Frames must reach
    /// past the last screen line, or Screen fails its assert.
    /// </summary>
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
        // This presses Equals twelve times: frames 110, 120, and so on up to 220.
        for ( int frame = 110; frame <= 220; frame += 10 )
            lines.Add( frame + " key Equals" );
        lines.Add( "230 screen" );
        HostRun run = RunInGame( 232, lines.ToArray() );
        Assert.Contains( "+!!!", run.Screen( "frame 230" ) );
        // Ordinal order suits the zero-padded mm:ss clock, so "01:05" sorts after "01:00".
        Assert.True( string.CompareOrdinal( run.Clock( "frame 230" ), "01:00" ) > 0, run.Clock( "frame 230" ) );
    }

    [Fact]
    public void TheContextMenuKeyWithARightClickOpensTheSelectionsMenuWhoseKeysGiveItsOrders() {
        // The space dock is picked from its button's list and selected (as in SelectionTests).
        HostRun run = RunInGame( 181, "150 click 392 757", "152 click 200 655", "154 click 200 693", "158 click 640 400",
            "168 rclick 640 300", "169 screen", "170 key Tab", "171 rclick 640 300", "173 screen", "174 key M", "176 screen", "178 key F", "180 screen" );
        // The right-click at 168 comes before Tab, so no Stop entry should show. The one at 171
        // comes after Tab.
        Assert.DoesNotContain( "ContextMenu_Stop (S)", run.Screen( "frame 169" ) );
        Assert.Contains( "ContextMenu_Stop (S)", run.Screen( "frame 173" ) );
        Assert.Contains( " ContextMenu_FormationMove (F)", run.Screen( "frame 176" ) );
        // After F at frame 178, the FormationMove entry starts with an asterisk instead of the
        // space it had at frame 176.
        Assert.Contains( "*ContextMenu_FormationMove (F)", run.Screen( "frame 180" ) );
    }
}
