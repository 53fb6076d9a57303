using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// The AI's thread: with the player's units on an AI planet, it orders its idle ships there to attack.
/// </summary>
public class AITests {
    [Fact]
    public void TheAIOrdersItsIdleShipsToAttackThePlayersUnitsWhereverOnItsPlanetTheyStand() {
        HostRun run = new HostRun();
        File.AppendAllText( run.LocalFile( "settings.dat" ), "LastMapSeed:3\n" );
        // With every planet scouted, the first objective shows the first AI home. Once the AI acts
        // (from its 60th game second on, on a clock of its own), a force field of ours goes up at a
        // corner of the planet, far from its idle ships. The AI logs each pass's orders under a
        // time line.
        run.Run( 60000, HostRun.Script( HostRun.FirstProfileAndNewGame.Concat( new string[] { "200 click 72 757" } ) // stats
            .Concat( HostRun.Chat( 204, "cmd:enable cheats" ) ).Concat( HostRun.Chat( 220, "cmd:log ai commands" ) )
            .Concat( HostRun.Chat( 230, "scout all planets" ) ),
            "400 click 471 78", "405 click 600 191", "410 click 1038 586", "420 click 72 757" ) // Objectives, the first AI home; stats
            .Concat( HostRun.Chat( 4600, "spawn specific fg type,forcefieldgenerator,40000,40000" ) ).ToArray() );
        string log = run.LocalFile( "LogicLog_AIIssuedCommands_AIThread.txt" );
        Assert.True( File.Exists( log ), "the AI gave no orders\n" + run.Screen( "last frame" ) );
        // The most ships that the first pass sent at one enemy: the field draws every idle ship on
        // the planet, while those within reach of some enemy come a few at a time.
        int ordered = File.ReadAllLines( log ).Skip( 1 ).TakeWhile( line => line.Length > 0 ).Where( line => line.StartsWith( "SetAttackTarget (AI " ) )
            .Select( line => line.Split( ':' )[1].Split( '@' ) ).GroupBy( fields => fields[1] )
            .Max( orders => orders.SelectMany( fields => fields[0].Split( ',' ) ).Distinct().Count() );
        Assert.True( ordered > 18, ordered + " AI ships at most were ordered to attack one enemy in the AI's first pass" );
        Assert.False( File.Exists( run.LocalFile( "AIErrors.txt" ) ) );
    }
}
