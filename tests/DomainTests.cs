/*
 * Exercises map generation and game commands without the host. Maps of several styles must have
 * the requested planet count and be fully connected, one seed must give the same planet positions
 * twice, and a GameCommand must come back unchanged from its state string. GenerateMap fills the
 * shared Game.Instance.planets, so each check reads the planets right after its own generation.
 */
using System.Collections.Generic;
using Xunit;

public class DomainTests
{
    private static void GenerateMap( int Seed, int PlanetCount, MapStyle Style )
    {
        // Planet names are measured for the galaxy map, which needs the renderer and the camera's
        // text styles to be there.
        if ( MainCameraLogic.Instance == null )
            MainCameraLogic.Instance = new MainCameraLogic();
        if ( Game.Instance.renderer == null )
            Game.Instance.renderer = new UnityRenderer();
        // The constructor does the work, and its result shows up in Game.Instance.planets; the
        // object itself is dropped.
        new MapGenerator( Seed, PlanetCount, Style, null, false );
    }

    [Theory]
    [InlineData( MapStyle.Simple )]
    [InlineData( MapStyle.Realistic_Hubs )]
    [InlineData( MapStyle.EXP1_Snake )]
    [InlineData( MapStyle.EXP3_MazeRecursiveBacktracker )]
    [InlineData( MapStyle.EXP5_Honeycomb )]
    public void GeneratedMapHasTheAskedPlanetCountAndIsConnected( MapStyle Style )
    {
        GenerateMap( 4242, 40, Style );

        List<Planet> planets = Game.Instance.planets;
        Assert.Equal( 40, planets.Count );
        // Distances are measured from planets[0]; any planet left with a negative distance was
        // never reached.
        MapGenerator.FindDistancesFromFirstPlanet( planets[0] );
        foreach ( Planet planet in planets )
            Assert.True( planet.DistanceFromFirstPlanet >= 0, planet.Name + " cannot be reached" );
    }

    [Fact]
    public void SameSeedGivesTheSameGalaxy()
    {
        GenerateMap( 99, 30, MapStyle.Simple_Hubs );
        List<ZenmevelPoint> first = new List<ZenmevelPoint>();
        foreach ( Planet planet in Game.Instance.planets )
            first.Add( planet.GalaxyLocationOriginalCenter );

        // The second run regenerates from scratch with the same seed, so the planets are compared
        // index by index.
        GenerateMap( 99, 30, MapStyle.Simple_Hubs );
        for ( int i = 0; i < first.Count; i++ )
            Assert.Equal( first[i], Game.Instance.planets[i].GalaxyLocationOriginalCenter );
    }

    [Fact]
    public void GameCommandRoundTripsThroughItsMessageForm()
    {
        GameCommand command = GameCommand.Create( GameCommandType.SetPlanetPriority, false );
        // The strings containing commas and the empty string check that data containing separators
        // survives the round trip.
        command.Fill( 3, -2, "12,40", "with, commas", string.Empty );
        ZenmevelCharacterBuffer buffer = new ZenmevelCharacterBuffer();
        command.WriteStateString( buffer );

        GameCommand copy = GameCommand.CreateFromStateString( buffer.ToString() );

        Assert.Equal( GameCommandType.SetPlanetPriority, copy.Type );
        Assert.Equal( 0, copy.AICommand );
        Assert.Equal( 5, copy.Data.Length );
        Assert.Equal( 3, copy.GetInt( 0 ) );
        Assert.Equal( -2, copy.GetInt( 1 ) );
        Assert.Equal( "12,40", copy.GetString( 2 ) );
        Assert.Equal( "with, commas", copy.GetString( 3 ) );
        Assert.Equal( string.Empty, copy.GetString( 4 ) );
    }

    [Fact]
    public void EmptyCommandLineReadsAsNoCommand()
    {
        // An empty line yields a command whose Data is null, rather than an exception.
        Assert.Null( GameCommand.CreateFromStateString( string.Empty ).Data );
    }
}
