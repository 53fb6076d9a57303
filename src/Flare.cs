using System;
using UnityEngine;

/// <summary>
/// A marker a player puts on a planet for the team: it shows on the galaxy map over the planet and,
/// when placed at a point of the planet, on the minimap too. It lasts a fixed number of turns. A
/// flare placed from the galaxy map has no point on the planet (its X is past 60000).
/// </summary>
public class Flare
{
    private const int FLARE_LIFETIME_TURNS = 60;
    /// <summary>
    /// The flare's animation has three frames; the fourth image marks planets with event flares.
    /// </summary>
    private const int FLARE_ANIMATION_FRAMES = 3;
    private const float SECONDS_PER_ANIMATION_FRAME = 0.25f;

    private static GameImage[] images;
    private static int currentFrame;
    private static float secondsOnCurrentFrame;

    public readonly int FromPlayer;
    public readonly ZenmevelPoint LocationCenter;
    public readonly Planet Planet;
    public int TurnsRemaining = FLARE_LIFETIME_TURNS;
    /// <summary>
    /// Where the minimap draws the flare; worked out by the minimap on first draw.
    /// </summary>
    public ZenmevelRectangle MiniMapBounds;

    public Flare( int FromPlayer, ZenmevelPoint LocationCenter, Planet Planet )
    {
        this.FromPlayer = FromPlayer;
        this.LocationCenter = LocationCenter;
        this.Planet = Planet;
    }

    public static GameImage[] flareImages
    {
        get
        {
            if ( images == null )
            {
                images = new GameImage[FLARE_ANIMATION_FRAMES + 1];
                for ( int i = 0; i < images.Length; i++ )
                    images[i] = Game.Instance.LoadImage( "Flare/" + ( i + 1 ), 0, TextureWrapMode.Clamp );
            }
            return images;
        }
    }

    public Color FlareColor
    {
        get { return Game.Instance.players[this.FromPlayer].Color; }
    }

    /// <summary>
    /// Moves the shared animation on by the frame time.
    /// </summary>
    public static void UpdateNonSim()
    {
        secondsOnCurrentFrame += Game.Instance.GameDeltaTime;
        if ( secondsOnCurrentFrame < SECONDS_PER_ANIMATION_FRAME )
            return;
        secondsOnCurrentFrame = 0;
        currentFrame = ( currentFrame + 1 ) % FLARE_ANIMATION_FRAMES;
    }

    public void RenderGalaxy( UnityRenderer R )
    {
        ZenmevelPoint center = this.Planet.DisplayOnly_EffectiveGalaxyLocationCenter;
        R.DrawImage( flareImages[currentFrame], center.X, center.Y, this.FlareColor, ShaderType.Normal, 0f, DrawFrom.CenterScreen, DrawLayer.GalaxyViewPlanetCircles );
    }

    /// <summary>
    /// "player,x,y,turns left"; no ':' or '|', which separate the planet's saved state.
    /// </summary>
    public string CreateStateString()
    {
        return this.FromPlayer + "," + this.LocationCenter.X + "," + this.LocationCenter.Y + "," + this.TurnsRemaining;
    }

    public static Flare ReadFromStateString( string StateString, Planet Planet )
    {
        string[] parts = StateString.Split( ',' );
        Flare flare = new Flare( Convert.ToInt32( parts[0] ), ZenmevelPoint.Create( Convert.ToInt32( parts[1] ), Convert.ToInt32( parts[2] ) ), Planet );
        flare.TurnsRemaining = Convert.ToInt32( parts[3] );
        return flare;
    }
}
