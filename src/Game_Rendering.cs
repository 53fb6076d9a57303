using System;
using System.Collections.Generic;
using UnityEngine;

public partial class Game
{
    /// <summary>
    /// Draws the game world of this frame: the galaxy map, or the planet the local player looks at.
    /// </summary>
    private void DrawGame()
    {
        // IsRendering keeps the draw from running again while it is already in progress.
        if ( this.IsRendering ) return;
        this.IsRendering = true;
        // UpdateDisplay resets the minimap's flag right after this, so it exists from here on.
        if ( miniMap == null ) miniMap = new MiniMap();
        try
        {
            this.RefreshSelectionIfChanged();
            if ( this.ShowGalaxyView )
                this.DrawGalaxyView();
            else
                this.DrawPlanetView();
        }
        finally
        {
            this.IsRendering = false;
        }
    }

    private void DrawGalaxyView()
    {
        this.ApplyNoZoomTransform();
        Starfield.RenderGalaxyView( this.renderer, false );

        // Obstacles first, then the circles, the hover path and the other planets on top, as in
        // the lobby.
        foreach ( Planet p in this.planets )
        {
            if ( p.IsObstacle )
                p.RenderGalaxyView( this.renderer, false );
        }
        foreach ( Planet p in this.planets )
            p.RenderGalaxyViewCircle( this.renderer, false );

        if ( this.HoverPlanetPathNonSim != null && this.HoverPlanetPathNonSim.Count > 1 )
        {
            // The path is drawn only if every link along it is visible to humans.
            bool showPath = true;
            Planet last = null;
            foreach ( Planet p in this.HoverPlanetPathNonSim )
            {
                if ( last != null && !last.HumansCanSeeLinkTo( p ) )
                {
                    showPath = false;
                    break;
                }
                last = p;
            }
            if ( showPath )
            {
                last = null;
                foreach ( Planet p in this.HoverPlanetPathNonSim )
                {
                    if ( last != null )
                        this.renderer.DrawLineAngled( last.DisplayOnly_EffectiveGalaxyLocationCenter.X, last.DisplayOnly_EffectiveGalaxyLocationCenter.Y,
                            p.DisplayOnly_EffectiveGalaxyLocationCenter.X, p.DisplayOnly_EffectiveGalaxyLocationCenter.Y, 4, ColorMath.HoverPlanetPath, DrawIn.ScreenUnits, DrawLayer.GalaxyViewHighlightedPaths );
                    last = p;
                }
            }
        }

        // As in the lobby, the hover planet is the last planet whose text shows: the one under the
        // cursor, which RenderGalaxyView has just tested.
        Planet hover = null;
        foreach ( Planet p in this.planets )
        {
            if ( !p.IsObstacle )
                p.RenderGalaxyView( this.renderer, false );
            if ( p.ShowGalaxyTextAbove && !p.IsObstacle )
                hover = p;
        }
        this.HoverPlanet = hover;
    }

    private void DrawPlanetView()
    {
        // No planet is hovered here, so the galaxy view's detail window never opens on a planet
        // left from before, such as the lobby's map that the game start cleared.
        this.HoverPlanet = null;
        Planet planet = this.LocalCurrentPlanetNonSim;
        if ( planet == null )
            return;

        this.ApplyNoZoomTransform();
        Starfield.RenderStarfield( this.renderer, planet.StarfieldStyle, false, false, planet.IsDestroyed, planet.PlanetRotationDegreesNonSim, planet.IsOffroad );

        this.ApplyZoomTransform();
        // Junk and rocks lie under everything; wormholes and energy capsules are drawn with the
        // ships, and the wormholes get their destination text on top.
        if ( !this.GameSettings.DisableJunkRockDisplay )
        {
            foreach ( OtherObject other in planet.FgOther )
                other.Render( this.renderer, DrawLayer.BottommostHiddenJunkUnsorted );
        }
        foreach ( OtherObject resource in planet.FgResources )
            resource.Render( this.renderer, DrawLayer.ShipsUnsorted );
        foreach ( OtherObject wormhole in planet.FgWormholes )
            wormhole.RenderTextOverlay( this.renderer );

        this.RenderShipToShipLines( planet.AllUnitLists );
        this.RenderOtherMoving();
        this.RenderUnitOverlays( planet.AllUnitLists );
    }

    /// <summary>
    /// Each unit draws its bars and overlay text, and the one under the cursor, outside the GUI,
    /// becomes the hover unit that the ship detail window and the double-click read. Under fog,
    /// only the local team's units can be hovered.
    /// </summary>
    private void RenderUnitOverlays( List<ForegroundObject>[] Units )
    {
        ForegroundObject hover = null;
        int localPlayer = this.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor );
        foreach ( List<ForegroundObject> units in Units )
        {
            foreach ( ForegroundObject unit in units )
            {
                unit.SetCursorIsOver( this.renderer.IsFarZoom, false );
                if ( unit.CursorIsOver && !ZenmevelMouseInput.NonGUIInstance.InsideGUIWindow &&
                    ( currentVisNonSim == FoWVisibilityType.Clear || Player.AreSameTeam( unit.UnitData.PlayerNumber, localPlayer ) ) )
                    hover = unit;
                unit.RenderHealth( this.renderer, true );
                unit.RenderHealth( this.renderer, false );
            }
        }
        this.objectWithCursorOver = hover;
    }

    //Junk and rocks are scattered up to this far from the centre of a planet.
    private const int JUNK_SCATTER_RADIUS = 60000;

    /// <summary>
    /// Scatters junk and rocks over the planets as scenery: AmountPerPlanet of each on every planet
    /// that is not an obstacle, at random points drawn from the sim random, so every process that
    /// runs this places them alike. OnlyPlanetsWithoutJunk leaves planets that already have some.
    /// </summary>
    public void PopulateJunk( bool OnlyPlanetsWithoutJunk, int AmountPerPlanet )
    {
        MersenneTwister random = this.GameRandomSim;
        if ( random == null )
            return;
        foreach ( Planet planet in this.planets )
        {
            if ( planet.IsObstacle || planet.IsRemovedFromGame )
                continue;
            if ( OnlyPlanetsWithoutJunk && GetHasJunk( planet ) )
                continue;
            for ( int i = 0; i < AmountPerPlanet; i++ )
            {
                ForegroundObjectType junkType = (ForegroundObjectType)random.NextWithInclusiveUpperBound( (int)ForegroundObjectType.Junk1, (int)ForegroundObjectType.Junk38 );
                ZenmevelPoint junkPoint = Mat.GetRandomPointFromCircleCenter( random, ZenmevelPoint.ZeroZeroInstance, 0, JUNK_SCATTER_RADIUS, false );
                this.AddOtherObject( junkPoint.X, junkPoint.Y, planet, junkType );

                ForegroundObjectType rockType = (ForegroundObjectType)random.NextWithInclusiveUpperBound( (int)ForegroundObjectType.Rock1, (int)ForegroundObjectType.Rock9 );
                ZenmevelPoint rockPoint = Mat.GetRandomPointFromCircleCenter( random, ZenmevelPoint.ZeroZeroInstance, 0, JUNK_SCATTER_RADIUS, false );
                this.AddOtherObject( rockPoint.X, rockPoint.Y, planet, rockType );
            }
        }
    }

    private static bool GetHasJunk( Planet P )
    {
        foreach ( OtherObject other in P.FgOther )
        {
            int type = (int)other.TypeData.Type;
            if ( ( type >= (int)ForegroundObjectType.Junk1 && type <= (int)ForegroundObjectType.Junk38 )
                || ( type >= (int)ForegroundObjectType.Rock1 && type <= (int)ForegroundObjectType.Rock9 ) )
                return true;
        }
        return false;
    }
}
