using System.Text.RegularExpressions;
using Xunit;

/// <summary>High scores and achievements, as the profile records them and their window shows them.</summary>
public class ScoreTests {
    [Fact]
    public void AQuitGameAddsItsHighScoreRow() {
        HostRun run = new HostRun();
        // Esc menu, Quit Game, confirm; on the title screen, High Scores; OK, and High Scores twice more.
        run.Run( 330, HostRun.Script( HostRun.FirstProfileAndNewGame, "300 key Escape", "302 click 534 521", "304 click 640 400",
            "310 screen", "312 click 560 479", "314 screen", "316 click 939 666", "318 click 560 479", "320 click 939 666", "322 click 560 479", "324 screen" ) );
        Assert.DoesNotContain( "HighScores_Incomplete", run.Screen( "frame 310" ) );
        Match row = Regex.Match( run.Screen( "frame 314" ), @"Label \[247,[0-9.]+ [0-9x.]+\] Tester\n" ); // the first column
        Assert.True( row.Success );
        Assert.Contains( "] HighScores_Incomplete\n", run.Screen( "frame 314" ) );
        Assert.Contains( row.Value, run.Screen( "frame 324" ) ); // shown again, the row is still the top one
    }

    [Fact]
    public void AnAchievementEarnedInPlayShowsAsComplete() {
        HostRun run = new HostRun();
        // Through the stats window's chat: cheats on, then knowledge past the extreme saver's
        // 100,000 before the first in-game check (game second 3); then Esc menu, Achievements.
        run.Run( 410, HostRun.Script( HostRun.FirstProfileAndNewGame, "200 click 72 757", "201 click 593 78",
            "202 click 400 586", "203 type cmd:enable cheats", "204 click 719 586",
            "240 click 400 586", "241 type p 10000 knowledge,50000", "242 click 719 586",
            "250 click 400 586", "251 type p 10000 knowledge,50000", "252 click 719 586", "254 click 1038 586",
            "402 key Escape", "404 click 746 479", "406 screen" ) );
        // The achievement's row: its name, and in the first column the date it was completed.
        Match name = Regex.Match( run.Screen( "frame 406" ), @"Label \[385,([0-9.]+) [0-9x.]+\] Achievement_ExtremeKSaver_Ingame_Gold_Name\n" );
        Assert.True( name.Success );
        Assert.Matches( @"Label \[247," + Regex.Escape( name.Groups[1].Value ) + @" [0-9x.]+\] [^\n]*[0-9]{4}", run.Screen( "frame 406" ) );
        Assert.Contains( "(1/4 Achievements_Header_Total", run.Screen( "frame 406" ) );
    }
}
