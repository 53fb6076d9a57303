using System;
using System.Collections.Generic;
using System.Threading;

/// <summary>
/// Moves planets on the galaxy map, a little at a time on a background thread, so that fewer
/// wormhole lines cross and planets do not sit on top of each other; the links stay as they are.
/// Before the game starts (player -1) it moves the planets themselves; in a game it moves the
/// planets in that player's alternate galaxy layout. The moves follow only the map, with no
/// random numbers, so every machine doing the same untangling gets the same result.
/// </summary>
public static class MapUntangling
{
    private const int MAX_ROUNDS = 300;
    private const int MILLISECONDS_BETWEEN_ROUNDS = 10;
    private const int EDGE_MARGIN = 20;
    /// <summary>
    /// Each round the largest allowed move shrinks by this factor.
    /// </summary>
    private const double COOLING = 0.985;

    private static Thread untanglingThread;
    private static volatile bool stopRequested;

    public static bool IsUntanglingRunningNow
    {
        get { return untanglingThread != null && untanglingThread.IsAlive; }
    }

    public static void StartUntanglingMap( int PlayerNumber )
    {
        StopUntanglingMap();
        stopRequested = false;
        int playerNumber = PlayerNumber;
        untanglingThread = new Thread( delegate() { Untangle( playerNumber ); } );
        untanglingThread.IsBackground = true;
        untanglingThread.Start();
    }

    /// <summary>
    /// Asks the untangling to stop and waits for it, so the planets are not touched afterwards.
    /// </summary>
    public static void StopUntanglingMap()
    {
        if ( untanglingThread == null )
            return;
        stopRequested = true;
        if ( untanglingThread.IsAlive && untanglingThread != Thread.CurrentThread )
            untanglingThread.Join();
        untanglingThread = null;
    }

    private static ZenmevelPoint GetLocation( Planet Planet, int PlayerNumber )
    {
        if ( PlayerNumber < 0 )
            return Planet.GalaxyLocationOriginalCenter;
        return Planet.DisplayOnly_AlternateGalaxyLayoutLocationCenters[PlayerNumber];
    }

    private static void SetLocation( Planet Planet, int PlayerNumber, ZenmevelPoint Location )
    {
        Location = MapGenerator.ConstrainPlanetLocationToMapArea( Location, EDGE_MARGIN );
        if ( PlayerNumber < 0 )
        {
            Planet.GalaxyLocationOriginalCenter = Location;
            Planet.DisplayOnly_EffectiveGalaxyLocationCenter = Location;
        }
        else
            Planet.DisplayOnly_MoveAlternateLayoutPositionTo( PlayerNumber, Location, false, true );
    }

    /// <summary>
    /// A force layout: all planets push each other away, linked planets pull together, and the
    /// moves shrink round by round. The positions are written back after each round, so the map can
    /// be watched settling; at the end the layout with the fewest crossing links seen is kept.
    /// </summary>
    private static void Untangle( int PlayerNumber )
    {
        List<Planet> planets = new List<Planet>( Game.Instance.planets );
        int count = planets.Count;
        if ( count < 2 )
            return;
        Dictionary<Planet, int> indexOf = new Dictionary<Planet, int>();
        for ( int i = 0; i < count; i++ )
            indexOf[planets[i]] = i;
        List<int[]> links = new List<int[]>();
        for ( int i = 0; i < count; i++ )
        {
            for ( int j = 0; j < planets[i].LinkedPlanets.Count; j++ )
            {
                int other;
                if ( indexOf.TryGetValue( planets[i].LinkedPlanets[j], out other ) && other > i )
                    links.Add( new int[] { i, other } );
            }
        }

        double[] x = new double[count];
        double[] y = new double[count];
        for ( int i = 0; i < count; i++ )
        {
            ZenmevelPoint location = GetLocation( planets[i], PlayerNumber );
            x[i] = location.X;
            y[i] = location.Y;
        }
        double width = MapGenerator.MAP_WIDTH - 2 * EDGE_MARGIN;
        double height = MapGenerator.MAP_HEIGHT - 2 * EDGE_MARGIN;
        double idealDistance = Math.Sqrt( width * height / count ) * 0.75;
        double temperature = idealDistance;

        int bestCrossings = CountCrossings( x, y, links );
        double[] bestX = (double[])x.Clone();
        double[] bestY = (double[])y.Clone();

        for ( int round = 0; round < MAX_ROUNDS && !stopRequested && bestCrossings > 0; round++ )
        {
            double[] moveX = new double[count];
            double[] moveY = new double[count];
            for ( int i = 0; i < count; i++ )
            {
                for ( int j = i + 1; j < count; j++ )
                {
                    double dx = x[i] - x[j];
                    double dy = y[i] - y[j];
                    double distance = Math.Sqrt( dx * dx + dy * dy );
                    if ( distance < 0.01 )
                    {
                        // Planets on the same spot are parted by their order.
                        dx = 0.01 * ( j - i );
                        dy = 0.01;
                        distance = Math.Sqrt( dx * dx + dy * dy );
                    }
                    double push = idealDistance * idealDistance / distance;
                    moveX[i] += dx / distance * push;
                    moveY[i] += dy / distance * push;
                    moveX[j] -= dx / distance * push;
                    moveY[j] -= dy / distance * push;
                }
            }
            for ( int l = 0; l < links.Count; l++ )
            {
                int a = links[l][0];
                int b = links[l][1];
                double dx = x[a] - x[b];
                double dy = y[a] - y[b];
                double distance = Math.Sqrt( dx * dx + dy * dy );
                if ( distance < 0.01 )
                    continue;
                double pull = distance * distance / idealDistance;
                moveX[a] -= dx / distance * pull;
                moveY[a] -= dy / distance * pull;
                moveX[b] += dx / distance * pull;
                moveY[b] += dy / distance * pull;
            }
            for ( int i = 0; i < count; i++ )
            {
                double length = Math.Sqrt( moveX[i] * moveX[i] + moveY[i] * moveY[i] );
                if ( length < 0.01 )
                    continue;
                double step = Math.Min( length, temperature );
                x[i] = Math.Max( EDGE_MARGIN, Math.Min( MapGenerator.MAP_WIDTH - EDGE_MARGIN, x[i] + moveX[i] / length * step ) );
                y[i] = Math.Max( EDGE_MARGIN, Math.Min( MapGenerator.MAP_HEIGHT - EDGE_MARGIN, y[i] + moveY[i] / length * step ) );
            }
            temperature = Math.Max( 1, temperature * COOLING );

            int crossings = CountCrossings( x, y, links );
            if ( crossings < bestCrossings )
            {
                bestCrossings = crossings;
                bestX = (double[])x.Clone();
                bestY = (double[])y.Clone();
            }
            WritePositions( planets, PlayerNumber, x, y );
            Thread.Sleep( MILLISECONDS_BETWEEN_ROUNDS );
        }
        if ( !stopRequested )
            WritePositions( planets, PlayerNumber, bestX, bestY );
    }

    private static void WritePositions( List<Planet> Planets, int PlayerNumber, double[] X, double[] Y )
    {
        for ( int i = 0; i < Planets.Count; i++ )
            SetLocation( Planets[i], PlayerNumber, ZenmevelPoint.Create( (int)Math.Round( X[i] ), (int)Math.Round( Y[i] ) ) );
    }

    private static int CountCrossings( double[] X, double[] Y, List<int[]> Links )
    {
        int crossings = 0;
        for ( int a = 0; a < Links.Count; a++ )
        {
            for ( int b = a + 1; b < Links.Count; b++ )
            {
                int[] first = Links[a];
                int[] second = Links[b];
                if ( first[0] == second[0] || first[0] == second[1] || first[1] == second[0] || first[1] == second[1] )
                    continue;
                if ( MapGenerator.SegmentsCross( ToPoint( X, Y, first[0] ), ToPoint( X, Y, first[1] ), ToPoint( X, Y, second[0] ), ToPoint( X, Y, second[1] ) ) )
                    crossings++;
            }
        }
        return crossings;
    }

    private static ZenmevelPoint ToPoint( double[] X, double[] Y, int Index )
    {
        return ZenmevelPoint.Create( (int)Math.Round( X[Index] ), (int)Math.Round( Y[Index] ) );
    }
}
