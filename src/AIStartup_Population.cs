using System;
using System.Collections.Generic;

/// <summary>
/// Placing the units a galaxy starts with (the AI's buys at setup, wormhole command posts,
/// capturables) and checking the population of a loaded game.
/// </summary>
public static partial class AIStartup
{
    /// <summary>
    /// Places a unit for the AI during setup, where the planet's owner put it, without caps.
    /// Units placed at the start count as having existed from second 0. A guarded object number
    /// of -1 leaves the unit unattached.
    /// </summary>
    public static ForegroundObject AIBuyShip( ForegroundObjectType Type, int PlayerNumber, int PlanetNumber, ZenmevelPoint Point, int GuardedObjectNumber, AIBuyShipType BuyType )
    {
        if ( Type == ForegroundObjectType.None )
            return null;
        Planet planet = Game.Instance.planets[PlanetNumber];
        ForegroundObject fg = Game.Instance.AddFgObject( Game.Instance.GetNextFGObjectNumber(), Point.X, Point.Y, planet, Type, PlayerNumber,
            false, false, false, false, false, true, false, ActionStatus.Normal, null, -1, false );
        if ( fg == null )
            return null;
        if ( BuyType == AIBuyShipType.ExistedSinceStart )
            fg.ExistedSinceGameSecond = 0;
        if ( GuardedObjectNumber >= 0 )
            fg.GuardingObject = Game.Instance.TryGetFgObject( GuardedObjectNumber );
        return fg;
    }

    /// <summary>
    /// Buys the listed types, all anchored on the given object. Guard posts go where the planet's
    /// subcommander puts its guard posts; the rest, and guard posts it places nowhere in
    /// particular, are scattered around the anchor point.
    /// </summary>
    private static void PreGameAIBuyShipsFromList( List<ForegroundObjectType> Types, int PlayerNumber, int PlanetNumber, ZenmevelPoint Anchor,
        int AnchorObjectNumber, ForegroundUnitType[] UnitTypes, bool AreGuardPosts )
    {
        Planet planet = Game.Instance.planets[PlanetNumber];
        AISubcommanderTypeData subcommander = AISubcommanderTypeData.Lookup[(int)planet.SubcommanderType];
        MersenneTwister random = Game.Instance.GameRandomSim;
        for ( int i = 0; i < Types.Count; i++ )
        {
            ForegroundObjectType type = Types[i];
            if ( UnitTypes[(int)type] == null )
                continue;
            ZenmevelPoint point = ZenmevelPoint.ZeroZeroInstance;
            if ( AreGuardPosts )
                point = subcommander.GetPointToTryForGuardPost( type, planet, random );
            if ( point.X == 0 && point.Y == 0 )
                point = Mat.GetRandomPointFromCircleCenter( random, Anchor, 1500, AreGuardPosts ? 20000 : 8000, false );
            AIBuyShip( type, PlayerNumber, PlanetNumber, point, AnchorObjectNumber, AIBuyShipType.ExistedSinceStart );
        }
    }

    /// <summary>
    /// Every AI planet gets a command post beside each of its wormholes, unless its AI type uses
    /// normal guard posts instead.
    /// </summary>
    public static void PopulateCommandPosts( MersenneTwister Random )
    {
        foreach ( Planet planet in Game.Instance.planets )
        {
            if ( planet.ControllingPlayer < 8 || planet.IsObstacle || planet.IsOffroad )
                continue;
            Player owner = Game.Instance.players[planet.ControllingPlayer];
            if ( owner.Type != PlayerType.AI || owner.AITypeData.UsesNormalGuardPostsInsteadOfWormholeGuardPosts )
                continue;
            for ( int i = 0; i < planet.FgWormholes.Count; i++ )
            {
                ZenmevelPoint point = Mat.GetRandomPointFromCircleCenter( Random, planet.FgWormholes[i].LocationCenter, 1500, 3000, false );
                AIBuyShip( ForegroundObjectType.WormholeCommandPost, owner.Number, planet.PlanetNumber, point, -1, AIBuyShipType.ExistedSinceStart );
            }
        }
    }

    /// <summary>
    /// Capturables on this AI player's planets that are neither homeworlds nor core planets. Pass 1
    /// gives about one planet in four that has none a structure the humans can capture, away from
    /// the human homeworlds; pass 2 gives the player one structure the humans should not let it
    /// keep, if it has none. A loaded game (LoadingVersion of 0 or more) only gets pass 2, for
    /// saves made before that structure existed.
    /// </summary>
    public static void CheckCapturablePopulation( Player Player, MersenneTwister Random, int Pass, int LoadingVersion )
    {
        if ( Player.Type != PlayerType.AI )
            return;
        if ( Pass == 1 && LoadingVersion >= 0 )
            return;
        List<ForegroundObjectType> candidates = new List<ForegroundObjectType>();
        for ( int i = (int)ForegroundObjectType.Fighter; i < (int)ForegroundObjectType.Length; i++ )
        {
            ForegroundUnitTypeImmutable immutable = DatabaseContent.ImmutableUnitTypes[i];
            if ( immutable == null )
                continue;
            if ( Pass == 1 ? !immutable.IsCapturableGood : !immutable.IsCapturableBad )
                continue;
            if ( DatabaseContent.IsShipDisabledForNonTriangleOrBonusRelatedReason( false, (ForegroundObjectType)i ) )
                continue;
            candidates.Add( (ForegroundObjectType)i );
        }
        if ( candidates.Count == 0 )
            return;

        List<Planet> planets = new List<Planet>();
        foreach ( Planet planet in Game.Instance.planets )
        {
            if ( planet.ControllingPlayer != Player.Number || planet.IsObstacle || planet.IsOffroad )
                continue;
            if ( planet.PlayerHomePlanet >= 0 || planet.IsCoreAIPlanet )
                continue;
            planets.Add( planet );
        }
        if ( planets.Count == 0 )
            return;

        if ( Pass == 1 )
        {
            for ( int i = 0; i < planets.Count; i++ )
            {
                Planet planet = planets[i];
                if ( planet.FgCapturablesGood.Count > 0 || planet.GetHasAdjacentHumanHomeworld() )
                    continue;
                if ( Random.Next( 0, 4 ) != 0 )
                    continue;
                Helper_PlaceCapturable( candidates[Random.Next( 0, candidates.Count )], Player, planet, Random );
            }
            return;
        }

        for ( int i = 0; i < planets.Count; i++ )
        {
            if ( planets[i].FgCapturablesBad.Count > 0 )
                return;
        }
        Helper_PlaceCapturable( candidates[Random.Next( 0, candidates.Count )], Player, planets[Random.Next( 0, planets.Count )], Random );
    }

    private static void Helper_PlaceCapturable( ForegroundObjectType Type, Player Player, Planet Planet, MersenneTwister Random )
    {
        ZenmevelPoint point = GetLocationForIrreplaceableThatShouldNotGoNearWormhole( Planet, false, Random );
        AIBuyShip( Type, Player.Number, Planet.PlanetNumber, point, -1, AIBuyShipType.ExistedSinceStart );
    }

    /// <summary>
    /// A human whose role brings a champion gets one at a planet he controls if the loaded game has
    /// none for him (saves from before the role existed).
    /// </summary>
    public static void CheckPlayerPopulation( Player Player, int LoadingVersion )
    {
        ForegroundObjectType heroType = Player.GetStartingHeroUnitType();
        if ( heroType == ForegroundObjectType.None || Player.HumanHeroShips.Count > 0 )
            return;
        Planet home = null;
        foreach ( Planet planet in Game.Instance.planets )
        {
            if ( planet.ControllingPlayer != Player.Number || planet.IsObstacle )
                continue;
            if ( home == null || planet.PlayerHomePlanet == Player.Number )
                home = planet;
        }
        if ( home == null )
            return;
        ZenmevelPoint point = home.OrbitalCommandStation != null ? home.OrbitalCommandStation.LocationCenter : ZenmevelPoint.ZeroZeroInstance;
        Game.Instance.AddFgObject( Game.Instance.GetNextFGObjectNumber(), point.X, point.Y, home, heroType, Player.Number,
            false, false, false, false, false, true, false, ActionStatus.Normal, null, -1, false );
    }

    /// <summary>
    /// Units left by older versions on planets that are no longer in the game are removed.
    /// </summary>
    public static void CleanupErroneousShipPopulationsFromPreviousVersions()
    {
        List<ForegroundObject> toRemove = new List<ForegroundObject>();
        foreach ( ForegroundObject fg in Game.Instance.globalFgObjectsInternal.Values )
        {
            if ( fg.CurrentPlanet != null && fg.CurrentPlanet.IsRemovedFromGame )
                toRemove.Add( fg );
        }
        for ( int i = 0; i < toRemove.Count; i++ )
            Game.Instance.RemoveFgObject( toRemove[i], false );
    }
}
