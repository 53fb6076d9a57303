using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// The AI's thread: with the player's units on an AI planet, it orders its units there to attack.
/// </summary>
public class AITests {
    [Fact]
    public void TheAIOrdersItsUnitsToAttackThePlayersUnitsOnItsPlanet() {
        HostRun run = new HostRun();
        // With this seed the planet at 1080,550 of the galaxy view is an AI planet next to the start.
        File.AppendAllText( run.LocalFile( "settings.dat" ), "LastMapSeed:12345\n" );
        // Where its guards stand changes from game to game, so lasting force fields cover the planet
        // 8000 apart; the AI acts from its 60th game second on, on a clock of its own.
        IEnumerable<string> fields = Enumerable.Range( 0, 81 ).SelectMany( i =>
            HostRun.Chat( 1000 + 6 * i, "spawn specific fg type,forcefieldgenerator," + ( i % 9 * 8000 - 32000 ) + "," + ( i / 9 * 8000 - 32000 ) ) );
        run.Run( 24000, HostRun.Script( HostRun.FirstProfileAndNewGame.Take( 5 ).Concat( new string[] { "90 click 747 456", HostRun.FirstProfileAndNewGame.Last(),
            "200 click 32 757", "201 click 200 727", "210 click 1080 550", "220 click 72 757" } ) // the planet; stats
            .Concat( HostRun.Chat( 222, "cmd:enable cheats" ) ).Concat( HostRun.Chat( 230, "cmd:log ai commands" ) ), fields.ToArray() ) );
        string log = run.LocalFile( "LogicLog_AIIssuedCommands_AIThread.txt" );
        Assert.True( File.Exists( log ), "the AI gave no orders\n" + run.Screen( "last frame" ) );
        Assert.Contains( "SetAttackTarget (AI ", File.ReadAllText( log ) );
        Assert.False( File.Exists( run.LocalFile( "AIErrors.txt" ) ) );
    }
}
