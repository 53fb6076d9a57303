using System.Linq;
using Xunit;

/// <summary>High scores and achievements, as the profile records them and their window shows them.</summary>
public class ScoreTests {
    [Fact]
    public void AQuitGameAddsItsHighScoreRow() {
        HostRun run = new HostRun();
        // Esc menu, Quit Game, confirm; on the title screen, High Scores.
        run.Run( 320, HostRun.Script( HostRun.FirstProfileAndNewGame, "300 key Escape", "302 click 516 550", "304 click 640 391",
            "310 screen", "312 click 560 500", "314 screen" ) );
        Assert.DoesNotContain( "HighScores_Incomplete", run.Screen( "frame 310" ) );
        Assert.Contains( "Label [247,202 131x33] Tester\n", run.Screen( "frame 314" ) );
        Assert.Contains( "] HighScores_Incomplete\n", run.Screen( "frame 314" ) );
    }

    [Fact]
    public void AnAchievementEarnedInPlayShowsAsComplete() {
        HostRun run = new HostRun();
        // Through the stats window's chat: cheats on, then knowledge past the extreme saver's
        // 100,000 before the first in-game check (game second 3); then Esc menu, Achievements.
        run.Run( 410, HostRun.Script( HostRun.FirstProfileAndNewGame, "200 click 72 757", "201 click 647 88",
            "202 click 400 656", "203 type cmd:enable cheats", "204 click 737 656",
            "240 click 400 656", "241 type p 10000 knowledge,50000", "242 click 737 656",
            "250 click 400 656", "251 type p 10000 knowledge,50000", "252 click 737 656", "254 click 1038 656",
            "402 key Escape", "404 click 764 500", "406 screen" ) );
        string[] row = run.Screen( "frame 406" ).Split( '\n' ).Where( line => line.Contains( ",230.28 " ) ).ToArray();
        Assert.Contains( row, line => line.EndsWith( "] Achievement_ExtremeKSaver_Ingame_Gold_Name" ) );
        Assert.Contains( row, line => line.StartsWith( "Label [247,230.28 " ) && System.Text.RegularExpressions.Regex.IsMatch( line, @"\] .*\d\d\d\d" ) ); // its date
        Assert.Contains( "(1/4 Achievements_Header_Total", run.Screen( "frame 406" ) );
    }
}
