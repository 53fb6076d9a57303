using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The lobby of a new game: the map options, the AI players, the chat and a setup script. A
/// dropdown opens only a fifth of a second (on the clock) after the last one opened, and the host
/// runs a lobby frame in some 0.15 ms, so the next dropdown waits 4000 frames, a margin that holds
/// on a faster machine.
/// </summary>
public class LobbyTests {
    private static readonly IEnumerable<string> InLobby = HostRun.FirstProfileAndNewGame.Take( 5 );
    private static readonly string StartGame = HostRun.FirstProfileAndNewGame.Last().Split( new char[] { ' ' }, 2 )[1];

    /// <summary>The planets the lobby map drew, with their places.</summary>
    private static string Planets( string Screen ) {
        return string.Join( "\n", Regex.Matches( Screen, @".*13x14\].*" ).Cast<Match>().Select( m => m.Value ) );
    }

    private static string[] TypeSeed( int Frame, string Seed ) {
        return new string[] { Frame + " click 209 737" }.Concat( Enumerable.Range( Frame + 1, 10 ).Select( f => f + " key Backspace" ) )
            .Concat( new string[] { ( Frame + 12 ) + " type " + Seed, ( Frame + 14 ) + " click 148 765" } ).ToArray(); // then Generate Map
    }

    [Fact]
    public void ThePlanetCountStyleAndSeedMakeThatMap() {
        HostRun run = new HostRun();
        run.Run( 4070, HostRun.Script( InLobby, "84 click 209 653", "86 click 209 407", "4000 click 209 681", "4002 click 209 617" ) // 40, Realistic
            .Concat( TypeSeed( 4010, "12345" ) ).Concat( new string[] { "4030 screen", "4032 click 336 668", "4036 screen" } ) // New Seed
            .Concat( TypeSeed( 4040, "12345" ) ).Concat( new string[] { "4060 screen" } ).ToArray() );
        string map = Planets( run.Screen( "frame 4030" ) );
        Assert.Equal( 40, map.Split( '\n' ).Length );
        Assert.Contains( "] Realistic\n", run.Screen( "frame 4030" ) );
        Assert.NotEqual( map, Planets( run.Screen( "frame 4036" ) ) );
        Assert.Equal( map, Planets( run.Screen( "frame 4060" ) ) );
    }

    [Fact]
    public void TheChosenAITypesAndDifficultiesShowInTheStartedGame() {
        HostRun run = new HostRun();
        run.Run( 4130, HostRun.Script( InLobby, "84 click 985 399", "86 click 1000 593", "4000 click 1132 427", "4002 click 1150 51", // Turtle; difficulty 2
            "4010 " + StartGame, "4120 click 72 757", "4122 screen" ) ); // start, the stats window
        Assert.Contains( "AI1 - Turtle (7 DifficultyAbbr)", run.Screen( "frame 4122" ) );
        Assert.Contains( "AI2 - Random_Easier (2 DifficultyAbbr)", run.Screen( "frame 4122" ) );
    }

    [Fact( Timeout = 120000 )]
    public async System.Threading.Tasks.Task TwoRandomAIsStartWhenTheUsersDisabledListLeavesThemOneType() {
        // Turtle is the one easier type left; each AI denies the other's pick, so the second AI
        // finds nothing else to draw and keeps Turtle.
        HostRun run = new HostRun();
        File.WriteAllLines( Path.Combine( run.OwnData(), "disabledaitypes.txt" ), new string[] { "Entrenched_Homeworlder", "Sledge_Hammer", "Fortress_Baron",
            "The_Tank", "Train_Master", "Mine_Enthusiast", "GravDriller", "ShieldNinny", "NeinzulViralEnthusiast", "Vanilla", "SupportCorps", "Chivalric", "Bouncer", "Cowardly" } );
        await System.Threading.Tasks.Task.Run( () => run.Run( 210, HostRun.Script( HostRun.FirstProfileAndNewGame, "200 screen" ) ) );
        run.Clock( "frame 200" );
    }

    [Fact]
    public void ALobbyChatLineShows() {
        HostRun run = new HostRun();
        run.Run( 90, HostRun.Script( InLobby, "84 click 1000 711", "85 type hello lobby", "86 click 1226 711", "88 screen" ) );
        Assert.Contains( "Tester: hello lobby", run.Screen( "frame 88" ) );
    }

    // Grammar 1 names each operation by its element (the default), grammar 2 writes them as calls.
    // The script declares a variable, so choosing it again shows that each run starts afresh.
    [Theory]
    [InlineData( "", "<DeclareAndInitializeVariable UniqueName=\"seed\" VariableType=\"Int\" Operand1=\"Int1\" Int1=\"12345\"/>"
        + "<SetMapSeed Operand1=\"IntVariable1\" IntVariable1=\"seed\"/><SetNumberOfPlanets Int1=\"40\"/>" )]
    [InlineData( " GrammarVersion=\"2\"", "DeclareVariable(\"Int\", \"seed\");\nSetIntVariableToValue(\"seed\", 12345);\nSetMapSeed(seed);\nSetNumberOfPlanets(40);\n" )]
    public void ASetupScriptSetsWhatItNames( string Grammar, string Operations ) {
        HostRun run = new HostRun();
        string scripts = Path.Combine( run.OwnData(), "Logic", "LobbySetupScripts" );
        File.WriteAllText( Path.Combine( scripts, "FortyPlanets.xml" ),
            "<Script Name=\"FortyPlanets\"" + Grammar + "><LobbySetupScriptOperations>\n" + Operations + "</LobbySetupScriptOperations></Script>\n" );
        File.WriteAllText( Path.Combine( scripts, "Seed777.xml" ), "<Script Name=\"Seed777\" SortOrder=\"1000\"><LobbySetupScriptOperations>" // listed second
            + "<ChangeLobby ChangeType=\"SetMapSeed\" Operand1=\"Int1\" Int1=\"777\"/></LobbySetupScriptOperations></Script>\n" );
        run.Run( 8100, HostRun.Script( InLobby, "90 click 209 625", "92 click 209 689", "98 screen", "4090 click 209 625", "4092 click 209 715",
            "4098 screen", "8090 click 209 625", "8092 click 209 689", "8098 screen" ) ); // FortyPlanets, Seed777, FortyPlanets again
        Assert.Contains( "Label [202,645 151x27] 40\n", run.Screen( "frame 98" ) );
        Assert.Contains( "Label [134,724 150x26] 12345\n", run.Screen( "frame 98" ) );
        Assert.Equal( 40, Planets( run.Screen( "frame 98" ) ).Split( '\n' ).Length );
        Assert.Contains( "Label [134,724 150x26] 777\n", run.Screen( "frame 4098" ) );
        Assert.Contains( "Label [134,724 150x26] 12345\n", run.Screen( "frame 8098" ) );
    }
}
