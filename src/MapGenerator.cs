using System;
using System.Collections.Generic;

/// <summary>
/// Builds the galaxy for the lobby: the asked number of planets laid out in the chosen map style,
/// with their wormhole links, all drawn from a MersenneTwister seeded by the map seed, so the same
/// seed, count and style give the same galaxy on every machine. Every planet ends up reachable from
/// every other. The static methods measure wormhole-hop distances between planets.
/// </summary>
public class MapGenerator
{
    /// <summary>
    /// The galaxy map area planets are placed in, in galaxy map units.
    /// </summary>
    public const int MAP_WIDTH = 984;
    public const int MAP_HEIGHT = 726;
    private const int EDGE_MARGIN = 20;
    /// <summary>
    /// Planets closer than this are too near to tell apart on the galaxy map.
    /// </summary>
    private const int MIN_PLANET_SPACING = 40;
    /// <summary>
    /// A planet with fewer or more links than these is no fair starting place.
    /// </summary>
    private const int MIN_LINKS_FOR_STARTING_POSITION = 2;
    private const int MAX_LINKS_FOR_STARTING_POSITION = 5;
    private const int PLANETS_PER_NEBULA_ENTRANCE = 20;

    private readonly MersenneTwister random;
    private readonly List<Planet> planets = new List<Planet>();

    public MapGenerator( int Seed, int NumberOfPlanets, MapStyle Style, CampaignTypeData Campaign, bool IsFirstOnClient )
    {
        // IsFirstOnClient only tells why the map is made; a client builds the same map as the host.
        Game.Instance.MapRandomSeed = Seed;
        Game.Instance.planets.Clear();
        this.random = new MersenneTwister( Seed );
        if ( NumberOfPlanets < 1 )
            NumberOfPlanets = 1;

        switch ( Style )
        {
            case MapStyle.Simple:
                BuildScattered( NumberOfPlanets, 2, 0 );
                break;
            case MapStyle.Simple_Hubs:
                BuildScattered( NumberOfPlanets, 2, NumberOfPlanets / 8 );
                break;
            case MapStyle.Realistic:
                BuildClusters( NumberOfPlanets, 6, 2 );
                break;
            case MapStyle.Realistic_Hubs:
                BuildClusters( NumberOfPlanets, 6, 2 );
                AddHubs( NumberOfPlanets / 8 );
                break;
            case MapStyle.EXP1_Tree:
                BuildTree( NumberOfPlanets );
                break;
            case MapStyle.EXP1_Spokes:
                BuildSpokes( NumberOfPlanets );
                break;
            case MapStyle.EXP1_Snake:
                BuildSnake( NumberOfPlanets );
                break;
            case MapStyle.EXP1_Vines:
                BuildVines( NumberOfPlanets );
                break;
            case MapStyle.EXP1_Lattice:
                BuildGrid( NumberOfPlanets, true, false, true );
                break;
            case MapStyle.EXP2_ConcentricCircles:
                BuildConcentricCircles( NumberOfPlanets );
                break;
            case MapStyle.EXP2_XShaped:
                BuildXShape( NumberOfPlanets );
                break;
            case MapStyle.EXP3_Grid:
                BuildGrid( NumberOfPlanets, false, false, false );
                break;
            case MapStyle.EXP3_Crosshatch:
                BuildGrid( NumberOfPlanets, false, true, false );
                break;
            case MapStyle.EXP3_MazeRecursiveBacktracker:
                BuildMaze( NumberOfPlanets, false, false, false );
                break;
            case MapStyle.EXP3_MazeRecursiveBacktrackerEasy:
                BuildMaze( NumberOfPlanets, false, false, true );
                break;
            case MapStyle.EXP3_MazeRecursiveBacktrackerAngled:
                BuildMaze( NumberOfPlanets, false, true, false );
                break;
            case MapStyle.EXP3_MazeRecursiveBacktrackerAngledEasy:
                BuildMaze( NumberOfPlanets, false, true, true );
                break;
            case MapStyle.EXP3_MazePrims:
                BuildMaze( NumberOfPlanets, true, false, false );
                break;
            case MapStyle.EXP3_MazePrimsAngled:
                BuildMaze( NumberOfPlanets, true, true, false );
                break;
            case MapStyle.EXP4_ClustersSimple:
                BuildClusters( NumberOfPlanets, 7, 3 );
                break;
            case MapStyle.EXP4_ClustersMicrocosm:
                BuildClusters( NumberOfPlanets, 4, 3 );
                break;
            case MapStyle.EXP5_Pie:
                BuildPie( NumberOfPlanets );
                break;
            case MapStyle.EXP5_Honeycomb:
                BuildHoneycomb( NumberOfPlanets );
                break;
            case MapStyle.EXP6_Cookie:
                BuildCookie( NumberOfPlanets );
                break;
            default:
                BuildScattered( NumberOfPlanets, 2, 0 );
                break;
        }

        ConnectAllPlanets();
        FinishPlanets();
        SeedNebulae();
        FindDistancesFromFirstPlanet( this.planets[0] );
    }

    #region Placing and linking
    /// <summary>
    /// Adds a planet to the game centred on the point; its kind and look are drawn from the map's
    /// random stream.
    /// </summary>
    public Planet PlacePlanet( ZenmevelPoint Center )
    {
        Center = ConstrainPlanetLocationToMapArea( Center, EDGE_MARGIN );
        PlanetType type = this.random.Next( 0, 2 ) == 0 ? PlanetType.PlayablePlanetSlow : PlanetType.PlayablePlanetFast;
        int imageAddendum = this.random.Next( 0, 4 );
        Planet planet = Game.Instance.AddPlanet( Game.Instance.planets.Count, Center.X - 16, Center.Y - 16, type, imageAddendum );
        this.planets.Add( planet );
        return planet;
    }

    private static void Link( Planet A, Planet B )
    {
        A.AddLinkedPlanet( B );
    }

    private ZenmevelPoint RandomPoint()
    {
        return ZenmevelPoint.Create( this.random.Next( EDGE_MARGIN, MAP_WIDTH - EDGE_MARGIN ), this.random.Next( EDGE_MARGIN, MAP_HEIGHT - EDGE_MARGIN ) );
    }

    private bool IsTooCloseToAnyPlanet( ZenmevelPoint Point, int Spacing )
    {
        for ( int i = 0; i < this.planets.Count; i++ )
        {
            if ( Mat.DistanceBetweenPoints( this.planets[i].GalaxyLocationOriginalCenter, Point ) < Spacing )
                return true;
        }
        return false;
    }

    /// <summary>
    /// A random free point; when the map is crowded the allowed spacing shrinks step by step.
    /// </summary>
    private ZenmevelPoint FindFreePoint( ZenmevelPoint Around, int Radius )
    {
        int spacing = MIN_PLANET_SPACING;
        int tries = 0;
        while ( true )
        {
            ZenmevelPoint point;
            if ( Radius > 0 )
                point = ConstrainPlanetLocationToMapArea( PointAtAngle( Around, this.random.Next( 0, 360 ), this.random.Next( 0, Radius ) ), EDGE_MARGIN );
            else
                point = RandomPoint();
            if ( !IsTooCloseToAnyPlanet( point, spacing ) )
                return point;
            tries++;
            if ( tries % 50 == 0 )
            {
                if ( spacing > 10 )
                    spacing -= 5;
                else if ( Radius > 0 )
                    Radius += 10;
            }
        }
    }

    private static ZenmevelPoint PointAtAngle( ZenmevelPoint Center, int Degrees, int Radius )
    {
        FInt radians = Mat.DegreesToRadiansF( (FInt)Degrees );
        return ZenmevelPoint.Create( Center.X + ( Mat.Cos( radians ) * Radius ).IntValue, Center.Y + ( Mat.Sin( radians ) * Radius ).IntValue );
    }

    private static int Orientation( ZenmevelPoint A, ZenmevelPoint B, ZenmevelPoint C )
    {
        long value = (long)( B.X - A.X ) * ( C.Y - A.Y ) - (long)( B.Y - A.Y ) * ( C.X - A.X );
        return value > 0 ? 1 : ( value < 0 ? -1 : 0 );
    }

    /// <summary>
    /// Whether the link A-B would cross an existing link (links sharing a planet do not count).
    /// </summary>
    private bool WouldCrossAnyLink( Planet A, Planet B )
    {
        ZenmevelPoint a = A.GalaxyLocationOriginalCenter;
        ZenmevelPoint b = B.GalaxyLocationOriginalCenter;
        for ( int i = 0; i < this.planets.Count; i++ )
        {
            Planet c = this.planets[i];
            if ( c == A || c == B )
                continue;
            for ( int j = 0; j < c.LinkedPlanets.Count; j++ )
            {
                Planet d = c.LinkedPlanets[j];
                if ( d == A || d == B || d.PlanetNumber < c.PlanetNumber )
                    continue;
                if ( SegmentsCross( a, b, c.GalaxyLocationOriginalCenter, d.GalaxyLocationOriginalCenter ) )
                    return true;
            }
        }
        return false;
    }

    public static bool SegmentsCross( ZenmevelPoint A, ZenmevelPoint B, ZenmevelPoint C, ZenmevelPoint D )
    {
        int o1 = Orientation( A, B, C );
        int o2 = Orientation( A, B, D );
        int o3 = Orientation( C, D, A );
        int o4 = Orientation( C, D, B );
        return o1 != 0 && o2 != 0 && o3 != 0 && o4 != 0 && o1 != o2 && o3 != o4;
    }

    /// <summary>
    /// Links the planet to its nearest planets among the candidates, skipping links that would cross
    /// others, until it has the asked number of links.
    /// </summary>
    private void LinkToNearest( Planet Planet, List<Planet> Candidates, int LinksWanted )
    {
        List<Planet> sorted = new List<Planet>( Candidates );
        sorted.Remove( Planet );
        ZenmevelPoint center = Planet.GalaxyLocationOriginalCenter;
        sorted.Sort( delegate( Planet Left, Planet Right )
        {
            int result = Mat.DistanceBetweenPoints( Left.GalaxyLocationOriginalCenter, center ).CompareTo( Mat.DistanceBetweenPoints( Right.GalaxyLocationOriginalCenter, center ) );
            return result != 0 ? result : Left.PlanetNumber.CompareTo( Right.PlanetNumber );
        } );
        for ( int i = 0; i < sorted.Count && Planet.LinkedPlanets.Count < LinksWanted; i++ )
        {
            if ( Planet.LinkedPlanets.Contains( sorted[i] ) || WouldCrossAnyLink( Planet, sorted[i] ) )
                continue;
            Link( Planet, sorted[i] );
        }
    }

    /// <summary>
    /// Joins the separate groups of planets: each time, the closest pair of planets between the group
    /// of the first planet and any other group is linked, until one group holds them all.
    /// </summary>
    private void ConnectAllPlanets()
    {
        while ( this.planets.Count > 1 )
        {
            List<Planet> reached = GetReachable( this.planets[0] );
            if ( reached.Count >= this.planets.Count )
                return;
            Planet bestFrom = null;
            Planet bestTo = null;
            int bestDistance = int.MaxValue;
            bool bestCrosses = true;
            for ( int i = 0; i < reached.Count; i++ )
            {
                for ( int j = 0; j < this.planets.Count; j++ )
                {
                    Planet other = this.planets[j];
                    if ( reached.Contains( other ) )
                        continue;
                    int distance = Mat.DistanceBetweenPoints( reached[i].GalaxyLocationOriginalCenter, other.GalaxyLocationOriginalCenter );
                    if ( !bestCrosses && distance >= bestDistance )
                        continue;
                    bool crosses = WouldCrossAnyLink( reached[i], other );
                    // A link that crosses nothing is preferred over any that crosses.
                    if ( ( bestCrosses && !crosses ) || ( crosses == bestCrosses && distance < bestDistance ) )
                    {
                        bestFrom = reached[i];
                        bestTo = other;
                        bestDistance = distance;
                        bestCrosses = crosses;
                    }
                }
            }
            Link( bestFrom, bestTo );
        }
    }

    private static List<Planet> GetReachable( Planet Start )
    {
        List<Planet> reached = new List<Planet>();
        reached.Add( Start );
        for ( int i = 0; i < reached.Count; i++ )
        {
            List<Planet> links = reached[i].LinkedPlanets;
            for ( int j = 0; j < links.Count; j++ )
            {
                if ( !reached.Contains( links[j] ) )
                    reached.Add( links[j] );
            }
        }
        return reached;
    }

    private void AddHubs( int NumberOfHubs )
    {
        for ( int i = 0; i < NumberOfHubs && this.planets.Count > 0; i++ )
        {
            Planet hub = this.planets[this.random.Next( 0, this.planets.Count )];
            LinkToNearest( hub, this.planets, hub.LinkedPlanets.Count + 2 );
        }
    }

    /// <summary>
    /// Names every planet and marks the ones with a fair number of links as starting places.
    /// </summary>
    private void FinishPlanets()
    {
        for ( int i = 0; i < this.planets.Count; i++ )
        {
            Planet planet = this.planets[i];
            planet.SetRandomName( this.random, false );
            int links = planet.LinkedPlanets.Count;
            planet.IsValidStartingPosition = links >= MIN_LINKS_FOR_STARTING_POSITION && links <= MAX_LINKS_FOR_STARTING_POSITION;
        }
        // A map of chains only (a snake) still needs places to start from.
        bool anyValid = false;
        for ( int i = 0; i < this.planets.Count; i++ )
            anyValid |= this.planets[i].IsValidStartingPosition;
        if ( !anyValid )
        {
            for ( int i = 0; i < this.planets.Count; i++ )
                this.planets[i].IsValidStartingPosition = true;
        }
        // Each place to start from offers a bonus ship type, drawn from those the options allow
        // that have ships in this game (the lobby's bonus ship window offers the same list).
        DatabaseContent.RecalculateCurrentBonusShipTypes();
        DatabaseContent.CurrentBonusShipTypes.RemoveAll( delegate ( ShipType Type ) { return DatabaseContent.FgTriangleAndBonusPrototypes[(int)Type] == null; } );
        for ( int i = 0; i < this.planets.Count && DatabaseContent.CurrentBonusShipTypes.Count > 0; i++ )
        {
            if ( this.planets[i].IsValidStartingPosition )
                this.planets[i].SetStartingBonusShipType( DatabaseContent.CurrentBonusShipTypes[this.random.Next( 0, DatabaseContent.CurrentBonusShipTypes.Count )] );
        }
    }

    /// <summary>
    /// With champions in the game, some planets get a nebula entrance: an offroad planet beside them.
    /// </summary>
    private void SeedNebulae()
    {
        if ( OffroadScenarioLogic.Instance == null || Game.Instance.Options == null || Game.Instance.players == null || !OffroadScenarioLogic.Instance.GetDoesGameHaveAnyChampionPlayers() )
            return;
        int normalPlanetCount = this.planets.Count;
        int nebulae = Math.Max( 1, normalPlanetCount / PLANETS_PER_NEBULA_ENTRANCE );
        for ( int i = 0; i < nebulae; i++ )
        {
            Planet entrance = this.planets[this.random.Next( 0, normalPlanetCount )];
            OffroadScenario scenario = OffroadScenarioLogic.Instance.MapGenOnly_CreateNewScenario( OffroadScenarioType.ScenarioNotYetSelected );
            scenario.MapGenOnly_DoPlanetSeeding( entrance, this, this.random );
        }
    }
    #endregion

    #region Map Styles
    /// <summary>
    /// Planets spread at random, each linked to its nearest ones, plus a few extra-linked hubs.
    /// </summary>
    private void BuildScattered( int Count, int LinksEach, int Hubs )
    {
        for ( int i = 0; i < Count; i++ )
            PlacePlanet( FindFreePoint( ZenmevelPoint.ZeroZeroInstance, 0 ) );
        for ( int i = 0; i < this.planets.Count; i++ )
            LinkToNearest( this.planets[i], this.planets, LinksEach );
        AddHubs( Hubs );
    }

    /// <summary>
    /// Groups of about PerCluster planets around random centres, linked inside the group; the
    /// groups are then joined by single links.
    /// </summary>
    private void BuildClusters( int Count, int PerCluster, int LinksEach )
    {
        int clusterCount = Math.Max( 1, ( Count + PerCluster - 1 ) / PerCluster );
        List<List<Planet>> clusters = new List<List<Planet>>();
        for ( int c = 0; c < clusterCount; c++ )
        {
            ZenmevelPoint center = FindFreePoint( ZenmevelPoint.ZeroZeroInstance, 0 );
            List<Planet> cluster = new List<Planet>();
            int inThis = c == clusterCount - 1 ? Count - this.planets.Count : Math.Min( PerCluster, Count - this.planets.Count );
            for ( int i = 0; i < inThis; i++ )
                cluster.Add( PlacePlanet( i == 0 ? center : FindFreePoint( center, 30 + 12 * PerCluster ) ) );
            clusters.Add( cluster );
        }
        for ( int c = 0; c < clusters.Count; c++ )
        {
            for ( int i = 0; i < clusters[c].Count; i++ )
                LinkToNearest( clusters[c][i], clusters[c], LinksEach );
        }
    }

    /// <summary>
    /// Each planet, taken by distance from a random root, links to the nearest planet already in the
    /// tree, so there is exactly one path between any two planets.
    /// </summary>
    private void BuildTree( int Count )
    {
        for ( int i = 0; i < Count; i++ )
            PlacePlanet( FindFreePoint( ZenmevelPoint.ZeroZeroInstance, 0 ) );
        List<Planet> inTree = new List<Planet>();
        inTree.Add( this.planets[this.random.Next( 0, this.planets.Count )] );
        while ( inTree.Count < this.planets.Count )
        {
            Planet bestNew = null;
            Planet bestOld = null;
            int bestDistance = int.MaxValue;
            for ( int i = 0; i < this.planets.Count; i++ )
            {
                if ( inTree.Contains( this.planets[i] ) )
                    continue;
                for ( int j = 0; j < inTree.Count; j++ )
                {
                    int distance = Mat.DistanceBetweenPoints( this.planets[i].GalaxyLocationOriginalCenter, inTree[j].GalaxyLocationOriginalCenter );
                    if ( distance < bestDistance )
                    {
                        bestDistance = distance;
                        bestNew = this.planets[i];
                        bestOld = inTree[j];
                    }
                }
            }
            Link( bestNew, bestOld );
            inTree.Add( bestNew );
        }
    }

    /// <summary>
    /// A hub in the middle with arms of chained planets running out from it.
    /// </summary>
    private void BuildSpokes( int Count )
    {
        ZenmevelPoint center = GetGalacticCenter();
        Planet hub = PlacePlanet( center );
        int arms = Math.Max( 3, Math.Min( 12, ( Count - 1 ) / 8 ) );
        int perArm = ( Count - 1 + arms - 1 ) / arms;
        int maxRadius = MAP_HEIGHT / 2 - EDGE_MARGIN;
        // The arms start a little out from the hub, so neighbouring arms do not crowd it.
        int minRadius = 60;
        int startAngle = this.random.Next( 0, 360 );
        for ( int a = 0; a < arms && this.planets.Count < Count; a++ )
        {
            int angle = startAngle + a * 360 / arms;
            Planet previous = hub;
            for ( int i = 1; i <= perArm && this.planets.Count < Count; i++ )
            {
                int radius = minRadius + ( maxRadius - minRadius ) * i / perArm;
                ZenmevelPoint point = PointAtAngle( center, angle + this.random.Next( -4, 5 ), radius );
                // The arms are stretched to the map's width.
                point.X = center.X + ( point.X - center.X ) * ( MAP_WIDTH / 2 - EDGE_MARGIN ) / maxRadius;
                Planet planet = PlacePlanet( point );
                Link( previous, planet );
                previous = planet;
            }
        }
    }

    /// <summary>
    /// One long chain winding back and forth across the map.
    /// </summary>
    private void BuildSnake( int Count )
    {
        List<ZenmevelPoint> cells = GetGridCells( Count, true );
        Planet previous = null;
        for ( int i = 0; i < cells.Count; i++ )
        {
            Planet planet = PlacePlanet( Jitter( cells[i], 8 ) );
            if ( previous != null )
                Link( previous, planet );
            previous = planet;
        }
    }

    /// <summary>
    /// A trunk across the middle with vines of chained planets hanging up and down from it.
    /// </summary>
    private void BuildVines( int Count )
    {
        int trunkLength = Math.Max( 2, Count / 4 );
        int step = ( MAP_WIDTH - 2 * EDGE_MARGIN ) / trunkLength;
        List<Planet> trunk = new List<Planet>();
        for ( int i = 0; i < trunkLength && this.planets.Count < Count; i++ )
        {
            Planet planet = PlacePlanet( ZenmevelPoint.Create( EDGE_MARGIN + step / 2 + i * step, MAP_HEIGHT / 2 + this.random.Next( -15, 16 ) ) );
            if ( trunk.Count > 0 )
                Link( trunk[trunk.Count - 1], planet );
            trunk.Add( planet );
        }
        int direction = 1;
        while ( this.planets.Count < Count )
        {
            Planet root = trunk[this.random.Next( 0, trunk.Count )];
            Planet previous = root;
            int length = this.random.Next( 2, 6 );
            direction = -direction;
            for ( int i = 1; i <= length && this.planets.Count < Count; i++ )
            {
                ZenmevelPoint point = ZenmevelPoint.Create( root.GalaxyLocationOriginalCenter.X + this.random.Next( -20, 21 ), root.GalaxyLocationOriginalCenter.Y + direction * i * 55 );
                if ( point.Y < EDGE_MARGIN || point.Y > MAP_HEIGHT - EDGE_MARGIN || IsTooCloseToAnyPlanet( point, MIN_PLANET_SPACING / 2 ) )
                    point = FindFreePoint( previous.GalaxyLocationOriginalCenter, 70 );
                Planet planet = PlacePlanet( point );
                Link( previous, planet );
                previous = planet;
            }
        }
    }

    private ZenmevelPoint Jitter( ZenmevelPoint Point, int Amount )
    {
        return ZenmevelPoint.Create( Point.X + this.random.Next( -Amount, Amount + 1 ), Point.Y + this.random.Next( -Amount, Amount + 1 ) );
    }

    /// <summary>
    /// Count cell centres of an even grid over the map, row by row; Serpentine runs every other row
    /// right to left, so consecutive cells are always neighbours.
    /// </summary>
    private static List<ZenmevelPoint> GetGridCells( int Count, bool Serpentine )
    {
        int columns = GetGridColumns( Count );
        int rows = ( Count + columns - 1 ) / columns;
        int width = ( MAP_WIDTH - 2 * EDGE_MARGIN ) / columns;
        int height = ( MAP_HEIGHT - 2 * EDGE_MARGIN ) / Math.Max( 1, rows );
        List<ZenmevelPoint> cells = new List<ZenmevelPoint>();
        for ( int i = 0; i < Count; i++ )
        {
            int row = i / columns;
            int column = i % columns;
            if ( Serpentine && row % 2 == 1 )
                column = columns - 1 - column;
            cells.Add( ZenmevelPoint.Create( EDGE_MARGIN + width / 2 + column * width, EDGE_MARGIN + height / 2 + row * height ) );
        }
        return cells;
    }

    private static int GetGridColumns( int Count )
    {
        int columns = (int)Math.Ceiling( Math.Sqrt( (double)Count * MAP_WIDTH / MAP_HEIGHT ) );
        return Math.Max( 1, columns );
    }

    /// <summary>
    /// A grid linked to its right and lower neighbours; Crosshatch adds one diagonal per cell and
    /// Lattice drops some links at random and shakes the positions.
    /// </summary>
    private void BuildGrid( int Count, bool Shaken, bool Crosshatch, bool DropSomeLinks )
    {
        List<ZenmevelPoint> cells = GetGridCells( Count, false );
        int columns = GetGridColumns( Count );
        for ( int i = 0; i < cells.Count; i++ )
            PlacePlanet( Shaken ? Jitter( cells[i], 12 ) : cells[i] );
        for ( int i = 0; i < this.planets.Count; i++ )
        {
            bool hasRight = i % columns < columns - 1 && i + 1 < this.planets.Count;
            bool hasDown = i + columns < this.planets.Count;
            if ( hasRight && ( !DropSomeLinks || this.random.Next( 0, 5 ) > 0 ) )
                Link( this.planets[i], this.planets[i + 1] );
            if ( hasDown && ( !DropSomeLinks || this.random.Next( 0, 5 ) > 0 ) )
                Link( this.planets[i], this.planets[i + columns] );
            if ( Crosshatch && hasRight && i + columns + 1 < this.planets.Count )
            {
                if ( this.random.NextBool() )
                    Link( this.planets[i], this.planets[i + columns + 1] );
                else
                    Link( this.planets[i + 1], this.planets[i + columns] );
            }
        }
    }

    /// <summary>
    /// Rings around the centre, each linked all the way round and to the ring inside it at a few
    /// places.
    /// </summary>
    private void BuildConcentricCircles( int Count )
    {
        ZenmevelPoint center = GetGalacticCenter();
        List<Planet> previousRing = new List<Planet>();
        previousRing.Add( PlacePlanet( center ) );
        int ringIndex = 1;
        int maxRadius = MAP_HEIGHT / 2 - EDGE_MARGIN;
        int rings = Math.Max( 1, (int)Math.Sqrt( Count / 3.0 ) );
        while ( this.planets.Count < Count )
        {
            int radius = Math.Min( maxRadius, maxRadius * ringIndex / rings );
            int inRing = Math.Min( Count - this.planets.Count, Math.Max( 3, 6 * ringIndex ) );
            if ( ringIndex >= rings )
                inRing = Count - this.planets.Count;
            int startAngle = this.random.Next( 0, 360 );
            List<Planet> ring = new List<Planet>();
            for ( int i = 0; i < inRing; i++ )
            {
                ZenmevelPoint point = PointAtAngle( center, startAngle + i * 360 / inRing, radius );
                // The outer ring is stretched to the map's width.
                point.X = center.X + ( point.X - center.X ) * ( MAP_WIDTH / 2 - EDGE_MARGIN ) / maxRadius;
                ring.Add( PlacePlanet( point ) );
            }
            for ( int i = 0; i < ring.Count && ring.Count > 1; i++ )
                Link( ring[i], ring[( i + 1 ) % ring.Count] );
            int spokes = Math.Max( 1, ring.Count / 4 );
            for ( int s = 0; s < spokes; s++ )
                LinkToNearest( ring[s * ring.Count / spokes], previousRing, ring[s * ring.Count / spokes].LinkedPlanets.Count + 1 );
            previousRing = ring;
            ringIndex++;
        }
    }

    /// <summary>
    /// Two crossing diagonal chains meeting at a centre planet, with short side branches.
    /// </summary>
    private void BuildXShape( int Count )
    {
        ZenmevelPoint center = GetGalacticCenter();
        Planet hub = PlacePlanet( center );
        int[] angles = { 35, 145, 215, 325 };
        int perArm = Math.Max( 1, ( Count - 1 ) * 2 / 3 / 4 );
        int maxRadius = MAP_WIDTH / 2 - EDGE_MARGIN;
        List<Planet> armPlanets = new List<Planet>();
        for ( int a = 0; a < angles.Length && this.planets.Count < Count; a++ )
        {
            Planet previous = hub;
            for ( int i = 1; i <= perArm && this.planets.Count < Count; i++ )
            {
                Planet planet = PlacePlanet( PointAtAngle( center, angles[a], maxRadius * i / perArm ) );
                Link( previous, planet );
                armPlanets.Add( planet );
                previous = planet;
            }
        }
        while ( this.planets.Count < Count )
        {
            Planet root = armPlanets[this.random.Next( 0, armPlanets.Count )];
            Planet branch = PlacePlanet( FindFreePoint( root.GalaxyLocationOriginalCenter, 80 ) );
            Link( root, branch );
        }
    }

    /// <summary>
    /// A grid whose links form a maze: a random spanning tree made by a depth-first walk (recursive
    /// backtracker) or by growing from a random frontier (Prim's). Angled shakes the positions; Easy
    /// opens some extra passages.
    /// </summary>
    private void BuildMaze( int Count, bool UsePrims, bool Angled, bool Easy )
    {
        List<ZenmevelPoint> cells = GetGridCells( Count, false );
        int columns = GetGridColumns( Count );
        for ( int i = 0; i < cells.Count; i++ )
            PlacePlanet( Angled ? Jitter( cells[i], 18 ) : cells[i] );

        bool[] visited = new bool[this.planets.Count];
        int start = this.random.Next( 0, this.planets.Count );
        visited[start] = true;
        if ( UsePrims )
        {
            List<int[]> frontier = new List<int[]>();
            AddMazeEdges( start, columns, visited, frontier );
            while ( frontier.Count > 0 )
            {
                int pick = this.random.Next( 0, frontier.Count );
                int[] edge = frontier[pick];
                frontier.RemoveAt( pick );
                if ( visited[edge[1]] )
                    continue;
                visited[edge[1]] = true;
                Link( this.planets[edge[0]], this.planets[edge[1]] );
                AddMazeEdges( edge[1], columns, visited, frontier );
            }
        }
        else
        {
            Stack<int> path = new Stack<int>();
            path.Push( start );
            while ( path.Count > 0 )
            {
                int current = path.Peek();
                List<int> options = GetUnvisitedGridNeighbours( current, columns, visited );
                if ( options.Count == 0 )
                {
                    path.Pop();
                    continue;
                }
                int next = options[this.random.Next( 0, options.Count )];
                visited[next] = true;
                Link( this.planets[current], this.planets[next] );
                path.Push( next );
            }
        }
        if ( Easy )
        {
            for ( int i = 0; i < this.planets.Count / 8; i++ )
            {
                int from = this.random.Next( 0, this.planets.Count );
                List<int> neighbours = GetUnvisitedGridNeighbours( from, columns, new bool[this.planets.Count] );
                if ( neighbours.Count > 0 )
                    Link( this.planets[from], this.planets[neighbours[this.random.Next( 0, neighbours.Count )]] );
            }
        }
    }

    private void AddMazeEdges( int From, int Columns, bool[] Visited, List<int[]> Frontier )
    {
        List<int> neighbours = GetUnvisitedGridNeighbours( From, Columns, Visited );
        for ( int i = 0; i < neighbours.Count; i++ )
            Frontier.Add( new int[] { From, neighbours[i] } );
    }

    private List<int> GetUnvisitedGridNeighbours( int Index, int Columns, bool[] Visited )
    {
        List<int> result = new List<int>();
        int count = this.planets.Count;
        if ( Index % Columns > 0 && !Visited[Index - 1] )
            result.Add( Index - 1 );
        if ( Index % Columns < Columns - 1 && Index + 1 < count && !Visited[Index + 1] )
            result.Add( Index + 1 );
        if ( Index - Columns >= 0 && !Visited[Index - Columns] )
            result.Add( Index - Columns );
        if ( Index + Columns < count && !Visited[Index + Columns] )
            result.Add( Index + Columns );
        return result;
    }

    /// <summary>
    /// Wedges around a centre planet: inside a wedge the planets link along and across it, and the
    /// wedges meet only at the centre.
    /// </summary>
    private void BuildPie( int Count )
    {
        ZenmevelPoint center = GetGalacticCenter();
        Planet hub = PlacePlanet( center );
        int wedges = Math.Max( 3, Math.Min( 6, ( Count - 1 ) / 6 ) );
        int perWedge = ( Count - 1 + wedges - 1 ) / wedges;
        int maxRadius = MAP_HEIGHT / 2 - EDGE_MARGIN;
        for ( int w = 0; w < wedges && this.planets.Count < Count; w++ )
        {
            int wedgeStart = w * 360 / wedges;
            int span = 360 / wedges;
            List<Planet> wedge = new List<Planet>();
            for ( int i = 0; i < perWedge && this.planets.Count < Count; i++ )
            {
                ZenmevelPoint point = FindFreePointInWedge( center, wedgeStart + 8, span - 16, 60, maxRadius );
                wedge.Add( PlacePlanet( point ) );
            }
            if ( wedge.Count == 0 )
                break;
            for ( int i = 0; i < wedge.Count; i++ )
                LinkToNearest( wedge[i], wedge, 2 );
            Planet innermost = wedge[0];
            for ( int i = 1; i < wedge.Count; i++ )
            {
                if ( Mat.DistanceBetweenPoints( wedge[i].GalaxyLocationOriginalCenter, center ) < Mat.DistanceBetweenPoints( innermost.GalaxyLocationOriginalCenter, center ) )
                    innermost = wedge[i];
            }
            Link( hub, innermost );
            ConnectGroup( wedge );
        }
    }

    private ZenmevelPoint FindFreePointInWedge( ZenmevelPoint Center, int StartAngle, int Span, int MinRadius, int MaxRadius )
    {
        int spacing = MIN_PLANET_SPACING;
        for ( int tries = 1; ; tries++ )
        {
            ZenmevelPoint point = ConstrainPlanetLocationToMapArea( PointAtAngle( Center, StartAngle + this.random.Next( 0, Math.Max( 1, Span ) ), this.random.Next( MinRadius, MaxRadius ) ), EDGE_MARGIN );
            if ( !IsTooCloseToAnyPlanet( point, spacing ) )
                return point;
            if ( tries % 50 == 0 && spacing > 10 )
                spacing -= 5;
        }
    }

    /// <summary>
    /// Links the pieces of one group to each other by their closest pairs, inside the group only.
    /// </summary>
    private void ConnectGroup( List<Planet> Group )
    {
        if ( Group.Count == 0 )
            return;
        while ( true )
        {
            List<Planet> reached = new List<Planet>();
            reached.Add( Group[0] );
            for ( int i = 0; i < reached.Count; i++ )
            {
                for ( int j = 0; j < reached[i].LinkedPlanets.Count; j++ )
                {
                    Planet next = reached[i].LinkedPlanets[j];
                    if ( Group.Contains( next ) && !reached.Contains( next ) )
                        reached.Add( next );
                }
            }
            if ( reached.Count >= Group.Count )
                return;
            Planet bestFrom = null;
            Planet bestTo = null;
            int bestDistance = int.MaxValue;
            for ( int i = 0; i < reached.Count; i++ )
            {
                for ( int j = 0; j < Group.Count; j++ )
                {
                    if ( reached.Contains( Group[j] ) )
                        continue;
                    int distance = Mat.DistanceBetweenPoints( reached[i].GalaxyLocationOriginalCenter, Group[j].GalaxyLocationOriginalCenter );
                    if ( distance < bestDistance )
                    {
                        bestDistance = distance;
                        bestFrom = reached[i];
                        bestTo = Group[j];
                    }
                }
            }
            Link( bestFrom, bestTo );
        }
    }

    /// <summary>
    /// A hexagonal grid, each planet linked to its up to six neighbours.
    /// </summary>
    private void BuildHoneycomb( int Count )
    {
        int columns = GetGridColumns( Count );
        int rows = ( Count + columns - 1 ) / columns;
        int width = ( MAP_WIDTH - 2 * EDGE_MARGIN ) / columns;
        int height = ( MAP_HEIGHT - 2 * EDGE_MARGIN ) / Math.Max( 1, rows );
        for ( int i = 0; i < Count; i++ )
        {
            int row = i / columns;
            int column = i % columns;
            int offset = row % 2 == 1 ? width / 2 : 0;
            PlacePlanet( ZenmevelPoint.Create( EDGE_MARGIN + width / 4 + offset + column * width, EDGE_MARGIN + height / 2 + row * height ) );
        }
        for ( int i = 0; i < this.planets.Count; i++ )
        {
            int row = i / columns;
            int column = i % columns;
            if ( column < columns - 1 && i + 1 < this.planets.Count )
                Link( this.planets[i], this.planets[i + 1] );
            // Odd rows sit half a cell to the right, so their lower neighbours are the same column
            // and the next; even rows link to the same column and the one before.
            int below = i + columns;
            if ( below < this.planets.Count )
                Link( this.planets[i], this.planets[below] );
            int diagonal = row % 2 == 1 ? below + 1 : below - 1;
            bool diagonalInRow = row % 2 == 1 ? column < columns - 1 : column > 0;
            if ( diagonalInRow && diagonal < this.planets.Count )
                Link( this.planets[i], this.planets[diagonal] );
        }
    }

    /// <summary>
    /// Small rings of planets set in a big circle, each ring linked round and to the next ring by
    /// one link.
    /// </summary>
    private void BuildCookie( int Count )
    {
        ZenmevelPoint center = GetGalacticCenter();
        int perRing = 5;
        int ringCount = Math.Max( 1, ( Count + perRing - 1 ) / perRing );
        int bigRadius = MAP_HEIGHT / 2 - EDGE_MARGIN - 50;
        int smallRadius = Math.Max( 30, Math.Min( 60, (int)( Math.PI * bigRadius / ringCount ) - 20 ) );
        List<List<Planet>> rings = new List<List<Planet>>();
        for ( int r = 0; r < ringCount && this.planets.Count < Count; r++ )
        {
            ZenmevelPoint ringCenter = PointAtAngle( center, r * 360 / ringCount, bigRadius );
            ringCenter.X = center.X + ( ringCenter.X - center.X ) * ( MAP_WIDTH / 2 - EDGE_MARGIN - 50 ) / bigRadius;
            int inRing = r == ringCount - 1 ? Count - this.planets.Count : perRing;
            List<Planet> ring = new List<Planet>();
            int startAngle = this.random.Next( 0, 360 );
            for ( int i = 0; i < inRing; i++ )
                ring.Add( PlacePlanet( PointAtAngle( ringCenter, startAngle + i * 360 / inRing, smallRadius ) ) );
            for ( int i = 0; i < ring.Count && ring.Count > 1; i++ )
                Link( ring[i], ring[( i + 1 ) % ring.Count] );
            rings.Add( ring );
        }
        for ( int r = 0; r < rings.Count && rings.Count > 1; r++ )
        {
            List<Planet> next = rings[( r + 1 ) % rings.Count];
            if ( r == rings.Count - 1 && rings.Count == 2 )
                break;
            Planet from = rings[r][0];
            LinkToNearest( from, next, from.LinkedPlanets.Count + 1 );
        }
    }
    #endregion

    #region Map Area
    public static ZenmevelPoint GetGalacticCenter()
    {
        return ZenmevelPoint.Create( MAP_WIDTH / 2, MAP_HEIGHT / 2 );
    }

    /// <summary>
    /// The point moved inside the map area, at least Margin from each edge.
    /// </summary>
    public static ZenmevelPoint ConstrainPlanetLocationToMapArea( ZenmevelPoint Location, int Margin )
    {
        if ( Location.X < Margin )
            Location.X = Margin;
        if ( Location.X > MAP_WIDTH - Margin )
            Location.X = MAP_WIDTH - Margin;
        if ( Location.Y < Margin )
            Location.Y = Margin;
        if ( Location.Y > MAP_HEIGHT - Margin )
            Location.Y = MAP_HEIGHT - Margin;
        return Location;
    }
    #endregion

    #region Distances
    /// <summary>
    /// Sets DistanceFromFirstPlanet: the wormhole hops from the given planet, -1 where it cannot be
    /// reached.
    /// </summary>
    public static void FindDistancesFromFirstPlanet( Planet FirstPlanet )
    {
        List<Planet> all = Game.Instance.planets;
        for ( int i = 0; i < all.Count; i++ )
            all[i].DistanceFromFirstPlanet = -1;
        FirstPlanet.DistanceFromFirstPlanet = 0;
        List<Planet> queue = new List<Planet>();
        queue.Add( FirstPlanet );
        for ( int i = 0; i < queue.Count; i++ )
        {
            Planet current = queue[i];
            for ( int j = 0; j < current.LinkedPlanets.Count; j++ )
            {
                Planet next = current.LinkedPlanets[j];
                if ( next.DistanceFromFirstPlanet >= 0 )
                    continue;
                next.DistanceFromFirstPlanet = current.DistanceFromFirstPlanet + 1;
                queue.Add( next );
            }
        }
    }

    /// <summary>
    /// Sets DistanceFromOtherPlanet: the wormhole hops from the nearest of the given planets, with no
    /// regard to who holds the planets on the way; -1 where none can be reached.
    /// </summary>
    public static void FindDistancesFromOtherPlanetsNeutral( Planet[] StartingPlanets )
    {
        FindDistances( StartingPlanets, -1, false, false );
    }

    /// <summary>
    /// Sets DistanceFromOtherPlanet from the nearest of the given planets for the player: with
    /// OnlyThroughPlayersTeam the search does not pass through planets held by another team (it still
    /// reaches them), and with SkipOffroadPlanets it does not enter nebula planets. IsNonSim only says
    /// which thread asks; the result is the same.
    /// </summary>
    public static void FindDistancesFromOtherPlanetsSimOrNonSim( int PlayerNumber, bool OnlyThroughPlayersTeam, bool SkipOffroadPlanets, bool IsNonSim, Planet[] StartingPlanets )
    {
        FindDistances( StartingPlanets, PlayerNumber, OnlyThroughPlayersTeam, SkipOffroadPlanets );
    }

    private static void FindDistances( Planet[] StartingPlanets, int PlayerNumber, bool OnlyThroughPlayersTeam, bool SkipOffroadPlanets )
    {
        List<Planet> all = Game.Instance.planets;
        for ( int i = 0; i < all.Count; i++ )
            all[i].DistanceFromOtherPlanet = -1;
        List<Planet> queue = new List<Planet>();
        for ( int i = 0; i < StartingPlanets.Length; i++ )
        {
            if ( StartingPlanets[i].DistanceFromOtherPlanet == 0 )
                continue;
            StartingPlanets[i].DistanceFromOtherPlanet = 0;
            queue.Add( StartingPlanets[i] );
        }
        for ( int i = 0; i < queue.Count; i++ )
        {
            Planet current = queue[i];
            bool isStart = current.DistanceFromOtherPlanet == 0;
            if ( !isStart && OnlyThroughPlayersTeam && current.ControllingPlayer >= 0 && !Player.AreSameTeam( current.ControllingPlayer, PlayerNumber ) )
                continue;
            for ( int j = 0; j < current.LinkedPlanets.Count; j++ )
            {
                Planet next = current.LinkedPlanets[j];
                if ( next.DistanceFromOtherPlanet >= 0 )
                    continue;
                if ( SkipOffroadPlanets && next.IsOffroad )
                    continue;
                next.DistanceFromOtherPlanet = current.DistanceFromOtherPlanet + 1;
                queue.Add( next );
            }
        }
    }
    #endregion
}
