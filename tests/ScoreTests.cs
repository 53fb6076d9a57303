using System.Collections.Generic;
using System.Linq;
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

    [Fact]
    public void ScoresShowWhenTheHumansHandicapIsUnderOneAboveTheAIs() {
        HostRun run = new HostRun();
        // Lobby: my handicap 40%, the first AI's 10% (its dropdown 4000 frames on); start; Esc menu,
        // Manage Players. Six more seats become active humans (a name, Active, Normal), each row
        // and mine a colour of its own; a dropdown opens only 0.2 s after the last, so 1200
        // frames apart. Seven humans average 40/7 against the AIs' 5: a difference under one.
        List<string> script = HostRun.FirstProfileAndNewGame.Take( 5 ).Concat( new string[] { "84 click 1238 175", "86 click 1238 577",
            "4000 click 1236 399", "4002 click 1236 723", "4010 click 930 746", "4200 key Escape", "4203 click 639 359" } ).ToList();
        int frame = 4300;
        for ( int row = 0; row < 7; row++, frame += 3630 ) {
            int top = 278 + 28 * row;
            if ( row > 0 )
                script.AddRange( new string[] { frame + " click 509 " + ( top + 13 ) }.Concat( HostRun.From( frame + 1, HostRun.Backspaces ) )
                    .Concat( new string[] { ( frame + 11 ) + " type P" + row, ( frame + 20 ) + " click 636 " + ( top + 13 ), ( frame + 22 ) + " click 636 " + ( top + 51 ),
                        ( frame + 1220 ) + " click 753 " + ( top + 13 ), ( frame + 1222 ) + " click 753 " + ( top + 77 ) } ) );
            // The colour list opens below rows 0 to 3 and at the top of the screen for the rest.
            script.AddRange( new string[] { ( frame + 2420 ) + " click 832 " + ( top + 13 ), ( frame + 2422 ) + " click 832 " + ( ( row <= 3 ? top + 38 : 12 ) + 13 + 26 * ( row + 3 ) ) } );
        }
        run.Run( frame + 20, script.Concat( new string[] { frame + " click 664 522", ( frame + 10 ) + " click 72 757", ( frame + 15 ) + " screen" } ).ToArray() ); // Save; the stats window
        Assert.Contains( "Label [167,275 251x21] P6\n", run.Screen( "frame " + ( frame + 15 ) ) );
        Assert.Matches( @"Label \[419,143 101x21\] [0-9,]+\n", run.Screen( "frame " + ( frame + 15 ) ) ); // my score
    }
}
