using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Named colours of the game and the colour and texture helpers built on them. Names starting
/// with A and a number carry that alpha out of 255 (A180Gray160 is alpha 180, gray 160).
/// </summary>
public static class ColorMath
{
    #region Basic colours
    public static readonly Color White = FromRGB( 255, 255, 255 );
    public static readonly Color Black = FromRGB( 0, 0, 0 );
    public static readonly Color Transparent = FromARGB( 0, 0, 0, 0 );
    public static readonly Color AlmostWhite = FromRGB( 250, 250, 250 );
    public static readonly Color AlmostBlack = FromRGB( 10, 10, 10 );
    public static readonly Color LightestGray = FromRGB( 230, 230, 230 );
    public static readonly Color LightGray = FromRGB( 211, 211, 211 );
    public static readonly Color Gray = FromRGB( 128, 128, 128 );
    public static readonly Color DarkerGray = FromRGB( 64, 64, 64 );
    public static readonly Color SlateGray = FromRGB( 112, 128, 144 );
    public static readonly Color DarkSlateGray = FromRGB( 47, 79, 79 );
    public static readonly Color DarkSlateBlue = FromRGB( 72, 61, 139 );

    public static readonly Color Red = FromRGB( 255, 0, 0 );
    public static readonly Color LightRed = FromRGB( 255, 110, 110 );
    public static readonly Color DarkRed = FromRGB( 139, 0, 0 );
    public static readonly Color Maroon = FromRGB( 128, 0, 0 );
    public static readonly Color Crimson = FromRGB( 220, 20, 60 );
    public static readonly Color Firebrick = FromRGB( 178, 34, 34 );
    public static readonly Color IndianRed = FromRGB( 205, 92, 92 );
    public static readonly Color Salmon = FromRGB( 250, 128, 114 );
    public static readonly Color LightSalmon = FromRGB( 255, 160, 122 );
    public static readonly Color HotPink = FromRGB( 255, 105, 180 );
    public static readonly Color Brown = FromRGB( 165, 42, 42 );

    public static readonly Color Orange = FromRGB( 255, 165, 0 );
    public static readonly Color LightOrange = FromRGB( 255, 190, 100 );
    public static readonly Color DarkOrange = FromRGB( 255, 140, 0 );
    public static readonly Color OrangeRed = FromRGB( 255, 69, 0 );
    public static readonly Color Gold = FromRGB( 255, 215, 0 );
    public static readonly Color Yellow = FromRGB( 255, 255, 0 );
    public static readonly Color YellowFull = FromARGB( 255, 255, 255, 0 );
    public static readonly Color LightYellow = FromRGB( 255, 255, 160 );
    public static readonly Color Beige = FromRGB( 245, 245, 220 );

    public static readonly Color Green = FromRGB( 0, 200, 0 );
    public static readonly Color LightGreen = FromRGB( 144, 238, 144 );
    public static readonly Color LimeGreen = FromRGB( 50, 205, 50 );
    public static readonly Color DarkOliveGreen = FromRGB( 85, 107, 47 );

    public static readonly Color Blue = FromRGB( 0, 0, 255 );
    public static readonly Color LightBlue = FromRGB( 140, 190, 255 );
    public static readonly Color SkyBlue = FromRGB( 135, 206, 235 );
    public static readonly Color LightSkyBlue = FromRGB( 135, 206, 250 );
    public static readonly Color RoyalBlue = FromRGB( 65, 105, 225 );

    public static readonly Color Purple = FromRGB( 128, 0, 128 );
    public static readonly Color DarkMagenta = FromRGB( 139, 0, 139 );
    public static readonly Color LightViolet = FromRGB( 210, 170, 255 );
    #endregion

    #region Translucent colours
    public static readonly Color A40Gray = FromARGB( 40, 128, 128, 128 );
    public static readonly Color A80Gray = FromARGB( 80, 128, 128, 128 );
    public static readonly Color A140Gray = FromARGB( 140, 128, 128, 128 );
    public static readonly Color A150Gray = FromARGB( 150, 128, 128, 128 );
    public static readonly Color A180Gray160 = FromARGB( 180, 160, 160, 160 );
    public static readonly Color A120White = FromARGB( 120, 255, 255, 255 );
    public static readonly Color A140White = FromARGB( 140, 255, 255, 255 );
    #endregion

    #region Allegiance colours
    public static readonly Color YouBlue = FromRGB( 60, 140, 255 );
    public static readonly Color AlliesYellow = FromRGB( 240, 220, 60 );
    public static readonly Color EnemyRed = FromRGB( 230, 50, 50 );
    #endregion

    #region Resource colours
    public static readonly Color MetalInner = FromRGB( 200, 210, 230 );
    public static readonly Color MetalOuter = FromRGB( 90, 100, 120 );
    public static readonly Color CrystalInner = FromRGB( 170, 230, 255 );
    public static readonly Color EnergyInner = FromRGB( 255, 240, 120 );
    public static readonly Color EnergyOuter = FromRGB( 140, 110, 20 );
    public static readonly Color KnowledgeInner = FromRGB( 150, 200, 255 );
    public static readonly Color KnowledgeOuter = FromRGB( 40, 70, 140 );
    public static readonly Color RechargeInner = FromRGB( 120, 255, 200 );
    public static readonly Color RechargeOuter = FromRGB( 20, 90, 60 );
    public static readonly Color ShipBasedForcefieldStrengthInner = FromRGB( 130, 220, 255 );
    public static readonly Color ShipBasedForcefieldStrengthOuter = FromRGB( 20, 60, 100 );
    public static readonly Color ChampionShieldResourceBarText = FromRGB( 190, 240, 255 );

    // Asteroid resource types.
    public static readonly Color Reptite = FromRGB( 120, 200, 90 );
    public static readonly Color Pysite = FromRGB( 230, 120, 220 );
    public static readonly Color Xampite = FromRGB( 240, 200, 80 );
    public static readonly Color Ebonite = FromRGB( 150, 140, 170 );
    public static readonly Color Adamantite = FromRGB( 120, 220, 230 );
    public static readonly Color Titanite = FromRGB( 200, 200, 210 );
    #endregion

    #region Interface colours
    public static readonly Color PlanetarySummaryBorder = FromRGB( 170, 190, 210 );
    public static readonly Color HoverPlanetPath = FromARGB( 200, 255, 255, 140 );
    public static readonly Color HoverPlanetAdjacent = FromARGB( 200, 140, 220, 255 );
    public static readonly Color GalaxyLineEmpty = FromARGB( 120, 128, 128, 128 );
    public static readonly Color GalaxyLineAllyAlly = FromARGB( 180, 60, 140, 255 );
    public static readonly Color GalaxyLineAllyNeutral = FromARGB( 160, 150, 180, 220 );
    public static readonly Color GalaxyLineAllyEnemy = FromARGB( 180, 220, 120, 60 );
    public static readonly Color GalaxyLineEnemyEnemy = FromARGB( 180, 230, 50, 50 );
    public static readonly Color HitChanceGT70 = FromRGB( 255, 120, 90 );
    public static readonly Color TemplateColor = FromRGB( 180, 230, 255 );
    public static readonly Color UnlockTextColor = FromRGB( 255, 225, 120 );

    // Tooltip text lines.
    public static readonly Color DescriptionF = FromRGB( 220, 220, 220 );
    public static readonly Color ExtraTextF = FromRGB( 190, 190, 190 );
    public static readonly Color HullBonusesF = FromRGB( 255, 200, 120 );
    public static readonly Color AbilitiesF = FromRGB( 150, 230, 150 );
    public static readonly Color ImmunitiesF = FromRGB( 150, 200, 255 );
    public static readonly Color ResourcesF = FromRGB( 255, 240, 150 );

    // Buy button tints per hardpoint size.
    public static readonly Color LIGHT_HARDPOINT_BUY_COLOR = FromRGB( 170, 230, 170 );
    public static readonly Color ADVANCED_LIGHT_HARDPOINT_BUY_COLOR = FromRGB( 150, 220, 230 );
    public static readonly Color MEDIUM_HARDPOINT_BUY_COLOR = FromRGB( 230, 220, 140 );
    public static readonly Color HEAVY_HARDPOINT_BUY_COLOR = FromRGB( 230, 160, 130 );
    #endregion

    /// <summary>
    /// AlmostWhite in the form SerializeToInt gives.
    /// </summary>
    public static readonly int AlmostWhiteSerialized = SerializeToInt( AlmostWhite );

    /// <summary>
    /// Colours that stay apart from each other when set side by side in one list.
    /// </summary>
    public static readonly Color[] DistinctListColors = new Color[] {
        LightGreen, LightBlue, Gold, Salmon, LightViolet, SkyBlue, LightOrange, HotPink, Beige, LimeGreen
    };

    #region Building colours
    public static Color FromRGB( int R, int G, int B )
    {
        return new Color( R / 255f, G / 255f, B / 255f, 1f );
    }

    public static Color FromARGB( int A, int R, int G, int B )
    {
        return new Color( R / 255f, G / 255f, B / 255f, A / 255f );
    }

    /// <summary>
    /// The colour with its alpha replaced by A out of 255.
    /// </summary>
    public static Color FromARGB( int A, Color C )
    {
        return new Color( C.r, C.g, C.b, A / 255f );
    }

    /// <summary>
    /// The colour with its alpha replaced by Alpha from 0 to 1.
    /// </summary>
    public static Color FromAlphaAndColor( Color C, float Alpha )
    {
        return new Color( C.r, C.g, C.b, Alpha );
    }

    /// <summary>
    /// An opaque colour from channels between 0 and 1.
    /// </summary>
    public static Color CreateColor( float R, float G, float B )
    {
        return new Color( R, G, B, 1f );
    }

    /// <summary>
    /// Takes the red, green and blue of Offset away from C, stopping at 0. The alpha of C is kept.
    /// </summary>
    public static Color SubtractColors( Color C, Color Offset )
    {
        return new Color( Clamp01( C.r - Offset.r ), Clamp01( C.g - Offset.g ), Clamp01( C.b - Offset.b ), C.a );
    }

    /// <summary>
    /// Moves each channel toward the colour's gray level by Amount out of 255; 255 gives plain gray.
    /// </summary>
    public static Color ReduceStaturation( Color C, int Amount )
    {
        float gray = ( C.r * 0.299f ) + ( C.g * 0.587f ) + ( C.b * 0.114f );
        float part = Clamp01( Amount / 255f );
        return new Color( C.r + ( ( gray - C.r ) * part ), C.g + ( ( gray - C.g ) * part ), C.b + ( ( gray - C.b ) * part ), C.a );
    }

    /// <summary>
    /// Brightens a colour whose brightest channel is below MinimumBrightness out of 255, scaling all
    /// channels up so that channel reaches it. Brighter colours, and black, are returned unchanged.
    /// </summary>
    public static Color ConditionallyAdjustBrightness( Color C, int MinimumBrightness )
    {
        float highest = Math.Max( C.r, Math.Max( C.g, C.b ) );
        float wanted = MinimumBrightness / 255f;
        if ( highest <= 0 || highest >= wanted )
            return C;
        float scale = wanted / highest;
        return new Color( Clamp01( C.r * scale ), Clamp01( C.g * scale ), Clamp01( C.b * scale ), C.a );
    }

    private static float Clamp01( float Value )
    {
        if ( Value < 0 )
            return 0;
        if ( Value > 1 )
            return 1;
        return Value;
    }
    #endregion

    #region Serialization
    /// <summary>
    /// Packs the colour as ARGB, 8 bits a channel, alpha in the top byte.
    /// </summary>
    public static int SerializeToInt( Color C )
    {
        int a = Mathf.RoundToInt( Clamp01( C.a ) * 255 );
        int r = Mathf.RoundToInt( Clamp01( C.r ) * 255 );
        int g = Mathf.RoundToInt( Clamp01( C.g ) * 255 );
        int b = Mathf.RoundToInt( Clamp01( C.b ) * 255 );
        return ( a << 24 ) | ( r << 16 ) | ( g << 8 ) | b;
    }

    public static Color DeserializeFromInt( int Value )
    {
        return FromARGB( ( Value >> 24 ) & 0xFF, ( Value >> 16 ) & 0xFF, ( Value >> 8 ) & 0xFF, Value & 0xFF );
    }
    #endregion

    #region Textures
    /// <summary>
    /// Textures made here and not yet destroyed, for the unmanaged memory count.
    /// </summary>
    public static int CustomTextureCount = 0;

    private static readonly Dictionary<int, Texture2D> solidColorTextures = new Dictionary<int, Texture2D>();

    public static Texture2D CreateColoredTexture( int Width, int Height, Color C, bool MakeNoLongerReadable )
    {
        Texture2D texture = new Texture2D( Width, Height );
        Color[] pixels = new Color[Width * Height];
        for ( int i = 0; i < pixels.Length; i++ )
            pixels[i] = C;
        texture.SetPixels( pixels );
        texture.Apply( false, MakeNoLongerReadable );
        CustomTextureCount++;
        return texture;
    }

    /// <summary>
    /// A 16x16 texture of the colour at full alpha, made once per colour and shared.
    /// </summary>
    public static Texture2D GetSolidColorTexture_SideLength16_Alpha1( Color C )
    {
        Color opaque = new Color( C.r, C.g, C.b, 1f );
        int key = SerializeToInt( opaque );
        Texture2D texture;
        if ( !solidColorTextures.TryGetValue( key, out texture ) || texture == null )
        {
            texture = CreateColoredTexture( 16, 16, opaque, false );
            solidColorTextures[key] = texture;
        }
        return texture;
    }

    /// <summary>
    /// A copy of Source's shape filled with the colour: each pixel takes the colour, and its alpha
    /// is the colour's alpha times the source pixel's alpha. Returns null for a missing source.
    /// </summary>
    public static Texture2D CreateTextureColorMask( Texture2D Source, Color C, bool MakeNoLongerReadable )
    {
        if ( Source == null )
            return null;
        Color[] pixels = Source.GetPixels();
        for ( int i = 0; i < pixels.Length; i++ )
            pixels[i] = new Color( C.r, C.g, C.b, C.a * pixels[i].a );
        Texture2D mask = new Texture2D( Source.width, Source.height );
        mask.SetPixels( pixels );
        mask.Apply( false, MakeNoLongerReadable );
        CustomTextureCount++;
        return mask;
    }

    public static void LayerTextureIntoTexture( Texture2D Source, Texture2D Target, TextureLayerType LayerType, float LayerFactor, bool UpdateMipmaps, bool MakeNoLongerReadable )
    {
        LayerTextureIntoTexture( Source, Target, LayerType, LayerFactor, UpdateMipmaps, 0, 0, MakeNoLongerReadable );
    }

    /// <summary>
    /// Puts Source onto Target with its lower-left corner at the offsets; the parts that fall
    /// outside Target are dropped. CopyOver blends Source over Target by Source's alpha. Diffuse
    /// multiplies Target's colour by Source's, by Source's alpha; LayerFactor lightens the tint
    /// toward white (0 is the full tint, 1 none). Target's alpha is kept by Diffuse.
    /// </summary>
    public static void LayerTextureIntoTexture( Texture2D Source, Texture2D Target, TextureLayerType LayerType, float LayerFactor, bool UpdateMipmaps, int OffsetFromLeft, int OffsetFromBottom, bool MakeNoLongerReadable )
    {
        if ( Source == null || Target == null )
            return;
        int sourceWidth = Source.width;
        int sourceHeight = Source.height;
        int targetWidth = Target.width;
        int targetHeight = Target.height;
        Color[] from = Source.GetPixels();
        Color[] to = Target.GetPixels();
        if ( from.Length < sourceWidth * sourceHeight || to.Length < targetWidth * targetHeight )
            return;

        for ( int y = 0; y < sourceHeight; y++ )
        {
            int targetY = y + OffsetFromBottom;
            if ( targetY < 0 || targetY >= targetHeight )
                continue;
            for ( int x = 0; x < sourceWidth; x++ )
            {
                int targetX = x + OffsetFromLeft;
                if ( targetX < 0 || targetX >= targetWidth )
                    continue;
                Color s = from[( y * sourceWidth ) + x];
                int index = ( targetY * targetWidth ) + targetX;
                Color t = to[index];
                switch ( LayerType )
                {
                    case TextureLayerType.CopyOver:
                        to[index] = new Color(
                            ( s.r * s.a ) + ( t.r * ( 1 - s.a ) ),
                            ( s.g * s.a ) + ( t.g * ( 1 - s.a ) ),
                            ( s.b * s.a ) + ( t.b * ( 1 - s.a ) ),
                            s.a + ( t.a * ( 1 - s.a ) ) );
                        break;
                    case TextureLayerType.Diffuse:
                        {
                            float tintR = s.r + ( ( 1 - s.r ) * LayerFactor );
                            float tintG = s.g + ( ( 1 - s.g ) * LayerFactor );
                            float tintB = s.b + ( ( 1 - s.b ) * LayerFactor );
                            to[index] = new Color(
                                t.r + ( ( ( t.r * tintR ) - t.r ) * s.a ),
                                t.g + ( ( ( t.g * tintG ) - t.g ) * s.a ),
                                t.b + ( ( ( t.b * tintB ) - t.b ) * s.a ),
                                t.a );
                        }
                        break;
                }
            }
        }
        Target.SetPixels( to );
        Target.Apply( UpdateMipmaps, MakeNoLongerReadable );
    }

    public const int HEALTH_BAR_HEIGHT = 4;
    public const int HEALTH_BAR_STEPS = 20;
    private static readonly Dictionary<int, GameImage> healthBarImages = new Dictionary<int, GameImage>();

    /// <summary>
    /// A health bar Width pixels wide, filled Step twentieths from the left, made once per width and
    /// step. The filled part goes from red when empty to green when full, over a black back with a
    /// black edge.
    /// </summary>
    public static GameImage GetHealthBarTexture( int Width, int Step )
    {
        if ( Width < 3 )
            Width = 3;
        if ( Step < 0 )
            Step = 0;
        if ( Step > HEALTH_BAR_STEPS )
            Step = HEALTH_BAR_STEPS;
        int key = ( Width * ( HEALTH_BAR_STEPS + 1 ) ) + Step;
        GameImage image;
        if ( healthBarImages.TryGetValue( key, out image ) )
            return image;

        float part = Step / (float)HEALTH_BAR_STEPS;
        Color fill = new Color( 1f - part, part, 0f, 1f );
        Color back = FromARGB( 200, 0, 0, 0 );
        int inner = Width - 2;
        int filled = Mathf.RoundToInt( inner * part );
        Texture2D texture = new Texture2D( Width, HEALTH_BAR_HEIGHT );
        Color[] pixels = new Color[Width * HEALTH_BAR_HEIGHT];
        for ( int y = 0; y < HEALTH_BAR_HEIGHT; y++ )
        {
            for ( int x = 0; x < Width; x++ )
            {
                bool isEdge = x == 0 || y == 0 || x == Width - 1 || y == HEALTH_BAR_HEIGHT - 1;
                pixels[( y * Width ) + x] = !isEdge && x - 1 < filled ? fill : back;
            }
        }
        texture.SetPixels( pixels );
        texture.Apply( false, false );
        CustomTextureCount++;

        image = new GameImage( "HealthBar" + Width + "_" + Step, texture );
        healthBarImages[key] = image;
        return image;
    }
    #endregion
}
