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
    private const int MAX_ROUNDS = 400;
    private const int MILLISECONDS_BETWEEN_ROUNDS = 15;
    private const int CROSSING_PUSH = 6;
    private const int MIN_SPACING = 40;
    private const int LINK_LENGTH_WANTED = 90;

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
        Location = MapGenerator.ConstrainPlanetLocationToMapArea( Location, 20 );
        if ( PlayerNumber < 0 )
        {
            Planet.GalaxyLocationOriginalCenter = Location;
            Planet.DisplayOnly_EffectiveGalaxyLocationCenter = Location;
        }
        else
            Planet.DisplayOnly_MoveAlternateLayoutPositionTo( PlayerNumber, Location, false, true );
    }

    private static void Untangle( int PlayerNumber )
    {
        List<Planet> planets = new List<Planet>( Game.Instance.planets );
        for ( int round = 0; round < MAX_ROUNDS && !stopRequested; round++ )
        {
            if ( !DoOneRound( planets, PlayerNumber ) )
                return;
            Thread.Sleep( MILLISECONDS_BETWEEN_ROUNDS );
        }
    }

    /// <summary>
    /// One step: the ends of each pair of crossing links are pushed apart, crowded planets are
    /// pushed away from each other, and over-long links pull their ends together. Returns false
    /// once nothing crosses and nothing is crowded.
    /// </summary>
    private static bool DoOneRound( List<Planet> Planets, int PlayerNumber )
    {
        int count = Planets.Count;
        int[] moveX = new int[count];
        int[] moveY = new int[count];
        bool anythingToFix = false;
        Dictionary<Planet, int> indexOf = new Dictionary<Planet, int>();
        for ( int i = 0; i < count; i++ )
            indexOf[Planets[i]] = i;

        List<int[]> links = new List<int[]>();
        for ( int i = 0; i < count; i++ )
        {
            for ( int j = 0; j < Planets[i].LinkedPlanets.Count; j++ )
            {
                int other;
                if ( indexOf.TryGetValue( Planets[i].LinkedPlanets[j], out other ) && other > i )
                    links.Add( new int[] { i, other } );
            }
        }

        for ( int a = 0; a < links.Count; a++ )
        {
            for ( int b = a + 1; b < links.Count; b++ )
            {
                int[] first = links[a];
                int[] second = links[b];
                if ( first[0] == second[0] || first[0] == second[1] || first[1] == second[0] || first[1] == second[1] )
                    continue;
                if ( !MapGenerator.SegmentsCross( GetLocation( Planets[first[0]], PlayerNumber ), GetLocation( Planets[first[1]], PlayerNumber ),
                    GetLocation( Planets[second[0]], PlayerNumber ), GetLocation( Planets[second[1]], PlayerNumber ) ) )
                    continue;
                anythingToFix = true;
                PushApart( Planets, PlayerNumber, first, second, moveX, moveY );
                PushApart( Planets, PlayerNumber, second, first, moveX, moveY );
            }
        }

        for ( int i = 0; i < count; i++ )
        {
            ZenmevelPoint here = GetLocation( Planets[i], PlayerNumber );
            for ( int j = i + 1; j < count; j++ )
            {
                ZenmevelPoint there = GetLocation( Planets[j], PlayerNumber );
                int distance = Mat.DistanceBetweenPoints( here, there );
                if ( distance >= MIN_SPACING )
                    continue;
                anythingToFix = true;
                int dx = here.X - there.X;
                int dy = here.Y - there.Y;
                if ( dx == 0 && dy == 0 )
                    dx = i < j ? -1 : 1;
                moveX[i] += Math.Sign( dx ) * 3;
                moveY[i] += Math.Sign( dy ) * 3;
                moveX[j] -= Math.Sign( dx ) * 3;
                moveY[j] -= Math.Sign( dy ) * 3;
            }
        }

        if ( !anythingToFix )
            return false;

        for ( int l = 0; l < links.Count; l++ )
        {
            ZenmevelPoint from = GetLocation( Planets[links[l][0]], PlayerNumber );
            ZenmevelPoint to = GetLocation( Planets[links[l][1]], PlayerNumber );
            int distance = Mat.DistanceBetweenPoints( from, to );
            if ( distance <= LINK_LENGTH_WANTED )
                continue;
            moveX[links[l][0]] += Math.Sign( to.X - from.X );
            moveY[links[l][0]] += Math.Sign( to.Y - from.Y );
            moveX[links[l][1]] -= Math.Sign( to.X - from.X );
            moveY[links[l][1]] -= Math.Sign( to.Y - from.Y );
        }

        for ( int i = 0; i < count; i++ )
        {
            if ( moveX[i] == 0 && moveY[i] == 0 )
                continue;
            ZenmevelPoint location = GetLocation( Planets[i], PlayerNumber );
            location.X += Math.Max( -CROSSING_PUSH * 2, Math.Min( CROSSING_PUSH * 2, moveX[i] ) );
            location.Y += Math.Max( -CROSSING_PUSH * 2, Math.Min( CROSSING_PUSH * 2, moveY[i] ) );
            SetLocation( Planets[i], PlayerNumber, location );
        }
        return true;
    }

    /// <summary>
    /// Pushes both ends of Moved away from the line through Other, toward the side its middle lies
    /// on, so the whole link slides off the other one.
    /// </summary>
    private static void PushApart( List<Planet> Planets, int PlayerNumber, int[] Moved, int[] Other, int[] MoveX, int[] MoveY )
    {
        ZenmevelPoint a = GetLocation( Planets[Other[0]], PlayerNumber );
        ZenmevelPoint b = GetLocation( Planets[Other[1]], PlayerNumber );
        int normalX = -( b.Y - a.Y );
        int normalY = b.X - a.X;
        ZenmevelPoint p = GetLocation( Planets[Moved[0]], PlayerNumber );
        ZenmevelPoint q = GetLocation( Planets[Moved[1]], PlayerNumber );
        long side = (long)( ( p.X + q.X ) / 2 - a.X ) * normalX + (long)( ( p.Y + q.Y ) / 2 - a.Y ) * normalY;
        int sign = side >= 0 ? 1 : -1;
        for ( int k = 0; k < 2; k++ )
        {
            MoveX[Moved[k]] += sign * Math.Sign( normalX ) * CROSSING_PUSH;
            MoveY[Moved[k]] += sign * Math.Sign( normalY ) * CROSSING_PUSH;
        }
    }
}
