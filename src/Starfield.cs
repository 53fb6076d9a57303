/*
 * Loads and draws the game's backdrops: the galaxy map screen with its tiled starfield, scanline,
 * scattered flavor images and panel frame, and a planet skybox built from a tiled star layer,
 * optional asteroids, tinted nebulae and one background planet. Initialize loads every image into
 * static arrays and then sets HasInitialized, which UpdateNonSim and both render methods check
 * before doing anything. PopulateGalaxyFlavorImages places flavor images once per map seed into
 * CurrentGalaxyFlavorImages, and RenderGalaxyView then draws them each frame. RenderStarfield
 * reseeds a shared generator from its Seed argument on every call, so a seed keeps choosing the
 * same images, colors and offsets relative to the view. UpdateNonSim moves the scanline and the
 * starfall offsets using frame time.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Linq;

/// <summary>
/// All members are static, so the loaded images, the flavor image layout and the animation counters
/// are shared by every caller.
/// </summary>
public class Starfield {
    public const int MAX_STARFIELD_INDEX = 14000000;

    #region Initialization

    public const int STAR_IMAGE_SIZE = 512;
    public const int NEBULA_IMAGE_SIZE = 512;

    //background images
    private static GameImage GalaxyViewBorderN = null;
    private static GameImage GalaxyViewBorderS = null;
    private static GameImage GalaxyViewBorderE = null;
    private static GameImage GalaxyViewBorderW = null;
    private static GameImage GalaxyViewCornerNE = null;
    private static GameImage GalaxyViewCornerNW = null;
    private static GameImage GalaxyViewCornerSE = null;
    private static GameImage GalaxyViewCornerSW = null;

    //panel borders
    private static GameImage PanelBorderN = null;
    private static GameImage PanelBorderS = null;
    private static GameImage PanelBorderE = null;
    private static GameImage PanelCornerNE = null;
    private static GameImage PanelCornerNW = null;
    private static GameImage PanelCornerSE = null;
    private static GameImage PanelCornerSW = null;

    //steel
    private static GameImage PanelBorderMetalN = null;
    private static GameImage PanelBorderMetalCenter = null;
    private static GameImage PanelBorderMetalS = null;

    //vents and cords
    private static GameImage PanelBorderVentN = null;
    private static GameImage PanelBorderVentCenter = null;
    private static GameImage PanelBorderVentS = null;

    public static List<GameImage> GalaxyFlavorImages = new List<GameImage>();

    private static GameImage[] StarfieldImages;
    private static GameImage[] NebulaImages;
    private static GameImage[] PlanetImages;
    private static GameImage[] AsteroidImages;
    private static GameImage[] NebulaCloseImages;
    private static GameImage[] GalaxyViewCenters;
    /// <summary>
    /// Array lengths set how many files each loop requests, numbered from 0 except planets, which
    /// start at 1. Later random picks index by Length, so resizing an array changes both what loads
    /// and what can be drawn.
    /// </summary>
    public static void Initialize() {
        StarfieldImages = new GameImage[8];
        NebulaImages = new GameImage[33];
        PlanetImages = new GameImage[37];
        AsteroidImages = new GameImage[21];
        NebulaCloseImages = new GameImage[ 2 ];
        GalaxyViewCenters = new GameImage[ 8 ];

        string folderToUse = "Menu/GalaxyView/";
        for (int i = 0; i < 8; i++) {
            // Center tiles use Repeat wrapping, and the lobby branch of RenderGalaxyView stretches
            // one of them across the whole screen with extended tiled UVs; the border and corner
            // pieces below use the two-argument load instead.
            GalaxyViewCenters[ i ] = Game.Instance.LoadImage( folderToUse + "StarsCenter" + (i + 1), Configuration.BaseImagePartSize, TextureWrapMode.Repeat );
        }

        GalaxyViewBorderN = Game.Instance.LoadImage( folderToUse + "StarsBorderN", Configuration.BaseImagePartSize);
        GalaxyViewBorderS = Game.Instance.LoadImage( folderToUse + "StarsBorderS", Configuration.BaseImagePartSize);
        GalaxyViewBorderE = Game.Instance.LoadImage( folderToUse + "StarsBorderE", Configuration.BaseImagePartSize);
        GalaxyViewBorderW = Game.Instance.LoadImage( folderToUse + "StarsBorderW", Configuration.BaseImagePartSize);
        GalaxyViewCornerNE = Game.Instance.LoadImage( folderToUse + "StarsCornerNE", Configuration.BaseImagePartSize);
        GalaxyViewCornerNW = Game.Instance.LoadImage( folderToUse + "StarsCornerNW", Configuration.BaseImagePartSize);
        GalaxyViewCornerSE = Game.Instance.LoadImage( folderToUse + "StarsCornerSE", Configuration.BaseImagePartSize);
        GalaxyViewCornerSW = Game.Instance.LoadImage( folderToUse + "StarsCornerSW", Configuration.BaseImagePartSize);

        // The north and east edge pieces and the two north corners are loaded at 64, and the south
        // edge and south corners at 128, yet RenderGalaxyView steps all of them on a 64 grid.
        PanelBorderN = Game.Instance.LoadImage( folderToUse + "TopBorderCenterN", 64);
        PanelBorderS = Game.Instance.LoadImage( folderToUse + "TopBorderCenterS", 128);
        PanelBorderE = Game.Instance.LoadImage( folderToUse + "TopBorderCenterE", 64);
        PanelCornerNE = Game.Instance.LoadImage( folderToUse + "TopBorderCornerNE", 64);
        PanelCornerNW = Game.Instance.LoadImage( folderToUse + "TopBorderCornerNW", 64);
        PanelCornerSE = Game.Instance.LoadImage( folderToUse + "TopBorderCornerSE", 128 );
        PanelCornerSW = Game.Instance.LoadImage( folderToUse + "TopBorderCornerSW", 128 );

        PanelBorderMetalN = Game.Instance.LoadImage( folderToUse + "TopBorderMetalN", 64);
        PanelBorderMetalCenter = Game.Instance.LoadImage( folderToUse + "TopBorderMetalCenter", 64);
        PanelBorderMetalS = Game.Instance.LoadImage( folderToUse + "TopBorderMetalS", 64);

        PanelBorderVentN = Game.Instance.LoadImage( folderToUse + "TopBorderVentN", Configuration.BaseImagePartSize);
        PanelBorderVentCenter = Game.Instance.LoadImage( folderToUse + "TopBorderVentCenter", Configuration.BaseImagePartSize);
        PanelBorderVentS = Game.Instance.LoadImage( folderToUse + "TopBorderVentS", Configuration.BaseImagePartSize);


        // Only the star flavor piece uses the AdditiveDouble shader, and the asteroid pieces keep
        // the Normal default. The number passed is each piece's size, so the pieces range from 4
        // to 29.
        AddGalaxyFlavorImage("GalaxyView/Star", 5, ShaderType.AdditiveDouble);
        AddGalaxyFlavorImage("GalaxyView/AsteroidSmall/1", 16);
        AddGalaxyFlavorImage("GalaxyView/AsteroidSmall/2", 10);
        AddGalaxyFlavorImage("GalaxyView/AsteroidSmall/3", 10);
        AddGalaxyFlavorImage("GalaxyView/AsteroidSmall/4", 29);
        AddGalaxyFlavorImage("GalaxyView/AsteroidSmall/5", 16);
        AddGalaxyFlavorImage("GalaxyView/AsteroidSmall/6", 4);
        AddGalaxyFlavorImage("GalaxyView/AsteroidSmall/7", 4);
        AddGalaxyFlavorImage("GalaxyView/AsteroidSmall/8", 7);


        // Starfield tiles use Repeat wrapping, and RenderStarfield shifts their draw origin by a
        // scrolling offset. Every other starfield group below clamps.
        for ( int i = 0; i < StarfieldImages.Length; i++ ) {
            StarfieldImages[ i ] = Game.Instance.LoadImage( "Starfield/" + i, true, TextureWrapMode.Repeat );
        }

        for ( int i = 0; i < NebulaImages.Length; i++ ) {
            NebulaImages[ i ] = Game.Instance.LoadImage( "Starfield/Nebula/" + i, false, TextureWrapMode.Clamp );
        }

        for (int i = 0; i < PlanetImages.Length; i++) {
            PlanetImages[i] = Game.Instance.LoadImage("Starfield/Planets/" + (i+1), false, TextureWrapMode.Clamp);
        }

        for (int i = 0; i < AsteroidImages.Length; i++) {
            AsteroidImages[i] = Game.Instance.LoadImage("Starfield/Asteroids/" + i, false, TextureWrapMode.Clamp);
        }

        for ( int i = 0; i < NebulaCloseImages.Length; i++ ) {
            NebulaCloseImages[ i ] = Game.Instance.LoadImage( "Starfield/NebulaClose/" + i, false, TextureWrapMode.Clamp );
        }

        HasInitialized=true;
    }

    /// <summary>
    /// A failed load returns null and is dropped without notice, so GalaxyFlavorImages can hold
    /// fewer than the nine pieces requested. The shader is stored on the image so that placement
    /// can copy it into each GalaxyFlavorImage.
    /// </summary>
    private static void AddGalaxyFlavorImage( string ImageName, int SizeWidthHeight, ShaderType Shader = ShaderType.Normal ) {
        GameImage image = Game.Instance.LoadImage( ImageName, SizeWidthHeight, TextureWrapMode.Clamp );
        if ( image == null )
            return;

        image.PreferredShader = Shader;

        GalaxyFlavorImages.Add( image );
    }

    /// <summary>
    /// Uses rejection sampling. Each pass proposes a random center and a random piece, and keeps
    /// the piece only if it clears every flavor image placed so far, every planet and every planet
    /// link. With an empty pool the method returns before clearing, so any previous layout stays.
    /// </summary>
    public static void PopulateGalaxyFlavorImages() {
        if ( GalaxyFlavorImages.Count < 1 )
            return;

        CurrentGalaxyFlavorImages.Clear();

        // Seeding from MapRandomSeed repeats the layout for the same map. RenderGalaxyView builds
        // its own generator on the same seed, so the two do not consume each other's draws.
        var rand = new MersenneTwister( Game.Instance.MapRandomSeed );

        // loopCountdown counts rejected proposals only, and accepted ones do not advance it. The
        // loop ends at the target count or after 40000 rejections, so a crowded map can end with
        // fewer images than maxFlavorImages.
        int loopCountdown = 0;
        GameImage imageCurrent = null;
        bool hitBreakLoop = false;
        int maxFlavorImages = rand.Next( 40, 120 );
        while ( CurrentGalaxyFlavorImages.Count < maxFlavorImages &&
            loopCountdown < 40000 ) {
            hitBreakLoop = false;
            // Centers fall in a box starting at 64 across and 64 down. They are compared directly
            // with planet GalaxyLocationOriginalCenter values, and RenderGalaxyView divides them
            // by the galaxy scale factors to get screen positions.
            ZenmevelPoint locationCenterProposed = ZenmevelPoint.Create( rand.Next( 64, 1014 ),
                rand.Next( 64, 694 ) );
            imageCurrent = GalaxyFlavorImages[ rand.Next( 0, GalaxyFlavorImages.Count ) ];

            //check if this image intersects other galaxy flavor images
            foreach ( GalaxyFlavorImage imageExity in CurrentGalaxyFlavorImages ) {
                // Clearance is the placed image's Radius plus the proposed piece's width. For
                // example, a placed radius of 16 and a proposed width of 10 reject any center
                // whose approximate distance is 26 or less.
                int totalRadius = imageExity.Radius + imageCurrent.ImageWidth;
                if ( Mat.ApproxDistanceBetweenPointsFast( imageExity.LocationCenter, locationCenterProposed, totalRadius ) <= totalRadius ) {
                    loopCountdown++;
                    hitBreakLoop = true;
                    break;
                }
            }

            if ( hitBreakLoop )
                continue;

            //check if this image intersects planets
            foreach ( var planetExity in Game.Instance.planets ) {
                int totalRadius = planetExity.GalaxyPlacementRadius + imageCurrent.ImageWidth;
                if ( Mat.ApproxDistanceBetweenPointsFast( planetExity.GalaxyLocationOriginalCenter, locationCenterProposed, totalRadius ) <= totalRadius ) {
                    loopCountdown++;
                    hitBreakLoop = true;
                    break;
                }
            }

            if ( hitBreakLoop )
                continue;

            //check galaxy flavor images don't overlap planet connections
            foreach ( var planetExity in Game.Instance.planets ) {
                // Each link is tested as a segment from the planet to its linked planet, against a
                // circle of the piece's DesiredImageSize around the proposed center. The inner
                // break only leaves the link loop, so the flag is checked again below to leave the
                // planet loop.
                foreach ( var connectedExity in planetExity.LinkedPlanets ) {
                    if ( Mat.LineIntersectsCircle( planetExity.GalaxyLocationOriginalCenter, connectedExity.GalaxyLocationOriginalCenter, locationCenterProposed, imageCurrent.DesiredImageSize ) ) {
                        loopCountdown++;
                        hitBreakLoop = true;
                        break;
                    }
                }

                if ( hitBreakLoop )
                    break;
            }

            // A failure in any of the three checks skips straight to a new proposal without adding
            // anything.
            if ( hitBreakLoop )
                continue;

            //create flavor image, it's not overlapping anything
            CurrentGalaxyFlavorImages.Add( new GalaxyFlavorImage( imageCurrent, locationCenterProposed, imageCurrent.PreferredShader ) );
        }
    }

    #endregion Initialization

    #region UpdateNonSim

    /// <summary>
    /// These offsets are added to the negated viewport center for asteroids, nebulae and the planet
    /// when RenderStarfield runs with IsForGameStart. The star layer uses a zero viewport in that
    /// case instead.
    /// </summary>
    public static float GameStartX = 0;
    public static float GameStartY = 0;

    /// <summary>
    /// Accumulated starfall scroll. UpdateNonSim advances it from the rates below, and
    /// RenderStarfield adds the set 2 values to the star tile origin.
    /// </summary>
    public static float Starfall2X = 0;
    public static float Starfall2Y = 0;
    public static float Starfall3X = 0;
    public static float Starfall3Y = 0;

    /// <summary>
    /// Rates per unit of GameDeltaTime. RenderStarfield sets each set to move on one axis only,
    /// ±1.2 for set 2 and ±1.4 for set 3, on every call that is not offroad and has starfields
    /// enabled.
    /// </summary>
    public static float Starfall2OffsetXAmount = 0;
    public static float Starfall2OffsetYAmount = 0;
    public static float Starfall3OffsetXAmount = 0;
    public static float Starfall3OffsetYAmount = 0;

    /// <summary>
    /// Vertical position of the galaxy view scanline in screen units.
    /// </summary>
    public static float GalaxyViewLineY = 0;
    /// <summary>
    /// The same RGB at alpha 180, 120, 100 and 80, for the main line and the three lines trailing
    /// it 2, 4 and 6 units above.
    /// </summary>
    public static Color GalaxyViewLineColor1 = ColorMath.FromARGB(180, 44, 74, 80);
    public static Color GalaxyViewLineColor2 = ColorMath.FromARGB(120, 44, 74, 80);
    public static Color GalaxyViewLineColor3 = ColorMath.FromARGB(100, 44, 74, 80);
    public static Color GalaxyViewLineColor4 = ColorMath.FromARGB(80, 44, 74, 80);

    /// <summary>
    /// Advances animation state from frame time and draws nothing. Calls made before Initialize are
    /// ignored.
    /// </summary>
    public static void UpdateNonSim() {
        if ( !HasInitialized )
            return;

        // The line moves 580 units per unit of GameDeltaTime and wraps only 1500 past the screen
        // bottom, while it is drawn only up to 8 past. With a height of 1080 it shows for about
        // 1088/580 ≈ 1.9 and is hidden for about (2580 − 1088)/580 ≈ 2.6 before restarting at the
        // top.
        GalaxyViewLineY += 580 * Game.Instance.GameDeltaTime;
        if ( GalaxyViewLineY > Game.Instance.ActualHeight+1500 ) {
            GalaxyViewLineY = 0;
        }


        Starfall2X += Starfall2OffsetXAmount * Game.Instance.GameDeltaTime;
        Starfall2Y += Starfall2OffsetYAmount * Game.Instance.GameDeltaTime;
        if ( Starfall2X > 2000000000 || Starfall2X < -2000000000 ) {
            Starfall2X = 0;
        }
        if ( Starfall2Y > 2000000000 || Starfall2Y < -2000000000 ) {
            Starfall2Y = 0;
        }
        Starfall3X += Starfall3OffsetXAmount * Game.Instance.GameDeltaTime;
        Starfall3Y += Starfall3OffsetYAmount * Game.Instance.GameDeltaTime;
        if ( Starfall3X > 2000000000 || Starfall3X < -2000000000 ) {
            Starfall3X = 0;
        }
        if ( Starfall3Y > 2000000000 || Starfall3Y < -2000000000 ) {
            Starfall3Y = 0;
        }
    }

    #endregion UpdateNonSim

    #region Rendering

    /// <summary>
    /// Draws the galaxy map backdrop. It uses one stretched center image in the lobby and an
    /// edge-aware tile grid otherwise, then adds the scanline and the placed flavor images. Outside
    /// the lobby it finishes with a 64-unit panel frame.
    /// </summary>
    public static void RenderGalaxyView( UnityRenderer R, bool IsForLobby ) {
        if ( !HasInitialized )
            return;

        // A fresh generator on the map seed each frame makes the center tile picks repeat from
        // frame to frame, as long as the screen size, and so the number of picks, stays the same.
        MersenneTwister rand = new MersenneTwister( Game.Instance.MapRandomSeed );

        int buildingsize = Configuration.BaseImagePartSize;

        if ( IsForLobby ) {
            GameImage imageToUse = GalaxyViewCenters[ rand.Next( 0, GalaxyViewCenters.Length ) ];

            R.DrawImage( imageToUse,
                0,
                0,
                ColorMath.White,
                ShaderType.Normal,
                0,
                false,
                false,
                0,
                0,
                Game.Instance.ActualWidth,
                Game.Instance.ActualHeight,
                false,
                UVUseType.ExtendedTiled,
                DrawFrom.UpperLeftScreen,
                 DrawLayer.SkyboxUnsorted );
        } else {
            bool isNorth = false;
            bool isSouth = false;
            bool isEast = false;
            bool isWest = false;
            GameImage imageToUse = null;
            // Tiles step by the base part size. A tile touching an edge gets a border piece, and
            // the north test runs before the south test, which runs before east and west, so
            // corners resolve first.
            for ( int y = 0; y < Game.Instance.ActualHeight; y += buildingsize ) {
                for ( int x = 0; x < Game.Instance.ActualWidth; x += buildingsize ) {
                    isNorth = y == 0;
                    isSouth = (y + buildingsize) >= Game.Instance.ActualHeight;
                    isEast = (x + buildingsize) >= Game.Instance.ActualWidth;
                    isWest = x == 0;

                    if ( isNorth ) {
                        if ( isEast ) {
                            imageToUse = GalaxyViewCornerNE;
                        } else if ( isWest ) {
                            imageToUse = GalaxyViewCornerNW;
                        } else {
                            imageToUse = GalaxyViewBorderN;
                        }
                    } else if ( isSouth ) {
                        if ( isEast ) {
                            imageToUse = GalaxyViewCornerSE;
                        } else if ( isWest ) {
                            imageToUse = GalaxyViewCornerSW;
                        } else {
                            imageToUse = GalaxyViewBorderS;
                        }
                    } else if ( isEast ) {
                        imageToUse = GalaxyViewBorderE;
                    } else if ( isWest ) {
                        imageToUse = GalaxyViewBorderW;
                    } else {
                        // Only interior tiles consume a random draw.
                        imageToUse = GalaxyViewCenters[ rand.Next( 0, GalaxyViewCenters.Length ) ];
                    }


                    int xToDraw = x;
                    int yToDraw = y;

                    // The last column and row are pulled back to end exactly at the screen edge,
                    // overlapping the tile before them. For example, with a part size of 256 and a
                    // width of 1000, columns start at 0, 256, 512 and 768, and the last one, being
                    // east, is drawn at 744.
                    if (isEast) {
                        xToDraw = Game.Instance.ActualWidth - buildingsize;
                    }

                    if (isSouth) {
                        yToDraw = Game.Instance.ActualHeight - buildingsize;
                    }

                    R.DrawImage( imageToUse, xToDraw, yToDraw, ColorMath.White, ShaderType.Normal, 0, DrawFrom.UpperLeftScreen, DrawLayer.SkyboxUnsorted );
                }
            }
        }

        //scanner line
        if (!Game.Instance.GameSettings.ReduceVisualStimulation && GalaxyViewLineY <= Game.Instance.ActualHeight +8) {
            // Skipped when ReduceVisualStimulation is set, and while the line is in its hidden
            // stretch beyond ActualHeight + 8.
            R.DrawLineHorizontal(0, Game.Instance.ActualWidth, Mathf.RoundToInt(GalaxyViewLineY), 0.5f, GalaxyViewLineColor1, DrawIn.ScreenUnits, DrawLayer.GalaxyViewScanline);
            R.DrawLineHorizontal(0, Game.Instance.ActualWidth, Mathf.RoundToInt(GalaxyViewLineY - 2), 0.5f, GalaxyViewLineColor2, DrawIn.ScreenUnits, DrawLayer.GalaxyViewScanline);
            R.DrawLineHorizontal(0, Game.Instance.ActualWidth, Mathf.RoundToInt(GalaxyViewLineY - 4), 0.5f, GalaxyViewLineColor3, DrawIn.ScreenUnits, DrawLayer.GalaxyViewScanline);
            R.DrawLineHorizontal(0, Game.Instance.ActualWidth, Mathf.RoundToInt(GalaxyViewLineY - 6), 0.5f, GalaxyViewLineColor4, DrawIn.ScreenUnits, DrawLayer.GalaxyViewScanline);
        }

        ZenmevelPoint galaxyFlavorImageRenderLocation;
        foreach ( GalaxyFlavorImage galaxyImage in CurrentGalaxyFlavorImages ) {
            // Stored centers are in placement units. Dividing by the width and height scale
            // factors gives the screen point, and the image is drawn centered on it.
            galaxyFlavorImageRenderLocation = ZenmevelPoint.Create( (galaxyImage.LocationCenter.X / Game.Instance.WidthScaleFGalaxy).IntValue, (galaxyImage.LocationCenter.Y / Game.Instance.HeightScaleFGalaxy).IntValue );
            R.DrawImage( galaxyImage.Image, galaxyFlavorImageRenderLocation.X, galaxyFlavorImageRenderLocation.Y, galaxyImage.Shader, 0, DrawFrom.CenterScreen, DrawLayer.GalaxyViewFlavorImages );
        }

        if ( !IsForLobby ) {
            //borders
            for ( int x = 64; x < Game.Instance.ActualWidth - 64; x += 64 ) {
                R.DrawImage( PanelBorderN, x, 0, DrawFrom.UpperLeftScreen, DrawLayer.GalaxyViewBorderUnsorted );
            }
            for ( int x = 64; x < Game.Instance.ActualWidth - 64; x += 64 ) {
                R.DrawImage(PanelBorderS, x, Game.Instance.ActualHeight-64, DrawFrom.UpperLeftScreen, DrawLayer.GalaxyViewBorderUnsorted );
            } 
            for ( int y = 64; y < Game.Instance.ActualHeight - 74; y+=64) {
                R.DrawImage(PanelBorderE, Game.Instance.ActualWidth-64, y, DrawFrom.UpperLeftScreen, DrawLayer.GalaxyViewBorderUnsorted);
            } 

            // metalEdgeY stays 0 when there are no small galaxy buttons. That skips the metal
            // section, so the vents start at 64, just under the north-west corner.
            int metalEdgeY = 0;
            int currentMetalY = 64;
            
            if (Game.Instance.GalaxySmallButtons.Count > 0) {
                // With buttons present, the metal section reaches 25 below the bottom of the small
                // button window.
                metalEdgeY = Mathf.RoundToInt(GameSmallButtonWindow.Instance.Bounds.yMax)+25;
            }

            //metal top sections
            if ( metalEdgeY > 0 ) {
                R.DrawImage(PanelBorderMetalN, 0, currentMetalY, DrawFrom.UpperLeftScreen, DrawLayer.GalaxyViewBorderUnsorted);
                currentMetalY += 64;

                // Center pieces are drawn while a whole 64 piece still fits above the south cap.
                // The cap then goes at metalEdgeY − 64, overlapping the last center when the span
                // is not a multiple of 64. For example, an edge of 300 gives N at 64, centers at
                // 128 and 192, and S at 236.
                for ( ; currentMetalY + 64 < metalEdgeY; currentMetalY += 64 ) {
                    R.DrawImage(PanelBorderMetalCenter, 0, currentMetalY, DrawFrom.UpperLeftScreen, DrawLayer.GalaxyViewBorderUnsorted);
                }

                currentMetalY = metalEdgeY - 64;
                R.DrawImage(PanelBorderMetalS, 0, currentMetalY, DrawFrom.UpperLeftScreen, DrawLayer.GalaxyViewBorderUnsorted);

                currentMetalY = metalEdgeY;
            }

            //then vent stuff
            R.DrawImage(PanelBorderVentN, 0, currentMetalY, DrawFrom.UpperLeftScreen, DrawLayer.GalaxyViewBorderUnsorted);
            currentMetalY += 64;
            for ( ; currentMetalY + 64 < Game.Instance.ActualHeight - 74; currentMetalY += 64 ) {
                R.DrawImage(PanelBorderVentCenter, 0, currentMetalY, DrawFrom.UpperLeftScreen, DrawLayer.GalaxyViewBorderUnsorted);
            }
            currentMetalY = Game.Instance.ActualHeight - 74 - 64;
            R.DrawImage(PanelBorderVentS, 0, currentMetalY, DrawFrom.UpperLeftScreen, DrawLayer.GalaxyViewBorderUnsorted);


            //corners
            R.DrawImage(PanelCornerNW, 0, 0, DrawFrom.UpperLeftScreen, DrawLayer.GalaxyViewBorderUnsorted);
            R.DrawImage(PanelCornerNE, Game.Instance.ActualWidth - 64, 0, DrawFrom.UpperLeftScreen, DrawLayer.GalaxyViewBorderUnsorted);
            R.DrawImage(PanelCornerSW, 0, Game.Instance.ActualHeight - 74, DrawFrom.UpperLeftScreen, DrawLayer.GalaxyViewBorderUnsorted);
            R.DrawImage(PanelCornerSE, Game.Instance.ActualWidth - 64, Game.Instance.ActualHeight - 74, DrawFrom.UpperLeftScreen, DrawLayer.GalaxyViewBorderUnsorted);
        }
    }

    /// <summary>
    /// Draws a skybox in layers. First comes a full-screen star tile, or a close nebula when
    /// offroad. Asteroids are added only when offroad, then tinted nebulae, then a planet or its
    /// cloaked or exploded variant, which is skipped when offroad. Each disabling setting skips its
    /// own layer.
    /// </summary>
    public static void RenderStarfield(UnityRenderer R, int Seed, bool IsForGameStart, bool IsCloaked, bool IsExploded, float PlanetRotationDegreesNonSim, bool IsOffroad) {
        if ( !HasInitialized )
            return;

        // Reseeding here makes every later starfieldRand draw depend on Seed alone. Draws are
        // consumed in code order, and some happen only when a setting or branch is active, so
        // adding, removing or reordering a draw, or toggling a setting such as DisableStarfields,
        // changes what every later layer picks.
        LastStarfieldSeed = Seed;
        starfieldRand.ReinitializeWithSeed(Seed);

        
        // Parallax divisors: the star layer moves with viewport/230, nebulae and asteroids with
        // /580, and the planet with /180. A smaller divisor makes the layer move more with the
        // camera.
        float baseScrollDivisor = 230;

        if ( !Game.Instance.GameSettings.DisableStarfields ) {
            if ( IsOffroad ) {
                // Offroad, one close nebula image covers the screen, flipped at random on each
                // axis, and the starfall rates are left unchanged.
                R.DrawImage(NebulaCloseImages[ starfieldRand.Next( 0, NebulaCloseImages.Length ) ], 
                    0, 
                    0, 
                    ColorMath.White, 
                    ShaderType.Normal, 
                    0, 
                    starfieldRand.NextBool(),
                    starfieldRand.NextBool(),
                    0, 
                    0, 
                    Game.Instance.ActualWidth, 
                    Game.Instance.ActualHeight, 
                    false, 
                    UVUseType.ExtendedTiled, 
                    DrawFrom.UpperLeftScreen, 
                    DrawLayer.SkyboxUnsorted );
            } else {

                //draw background tiled image
                float viewPortCenterCurrentX = -Game.Instance.ViewportCenterX;
                float viewPortCenterCurrentY = -Game.Instance.ViewportCenterY;

                // At game start the star layer ignores the viewport entirely, whereas the later
                // layers add GameStartX and GameStartY to it.
                if ( IsForGameStart ) {
                    viewPortCenterCurrentX = 0;
                    viewPortCenterCurrentY = 0;
                }

                // Direction 0 or 1 gives negative or positive X movement, and 2 or 3 gives
                // negative or positive Y. Set 3 is redrawn until it differs from set 2, so the two
                // sets never share a direction.
                int starfallStart2 = starfieldRand.Next( 0, 4 );
                switch ( starfallStart2 ) {
                    case 0:
                        Starfall2OffsetXAmount = -1.2f;
                        Starfall2OffsetYAmount = 0;
                        break;
                    case 1:
                        Starfall2OffsetXAmount = 1.2f;
                        Starfall2OffsetYAmount = 0;
                        break;
                    case 2:
                        Starfall2OffsetXAmount = 0;
                        Starfall2OffsetYAmount = -1.2f;
                        break;
                    case 3:
                        Starfall2OffsetXAmount = 0;
                        Starfall2OffsetYAmount = 1.2f;
                        break;
                }
                int starfallStart3 = starfieldRand.Next( 0, 4 );
                while ( starfallStart3 == starfallStart2 ) {
                    starfallStart3 = starfieldRand.Next( 0, 4 );
                }
                switch ( starfallStart3 ) {
                    case 0:
                        Starfall3OffsetXAmount = -1.4f;
                        Starfall3OffsetYAmount = 0;
                        break;
                    case 1:
                        Starfall3OffsetXAmount = 1.4f;
                        Starfall3OffsetYAmount = 0;
                        break;
                    case 2:
                        Starfall3OffsetXAmount = 0;
                        Starfall3OffsetYAmount = -1.4f;
                        break;
                    case 3:
                        Starfall3OffsetXAmount = 0;
                        Starfall3OffsetYAmount = 1.4f;
                        break;
                }

                float viewportCenterXForStarfield = starfieldRand.Next( 10, 500 );
                float viewportCenterYForStarfield = starfieldRand.Next( 10, 500 );

                int imageIndex = starfieldRand.Next( 0, StarfieldImages.Length );
                GameImage image = StarfieldImages[ imageIndex ];

                viewportCenterXForStarfield = viewPortCenterCurrentX / baseScrollDivisor;
                viewportCenterYForStarfield = viewPortCenterCurrentY / baseScrollDivisor;

                // The origin combines parallax, the accumulated starfall and a per-seed random
                // offset, reduced modulo the tile size. For example, a viewport center of −46000
                // gives 46000/230 = 200, and with Starfall2X at 0 and a random 100 the origin is
                // 300 on a 512-wide tile.
                float drawOriginXToUse = ( ( viewportCenterXForStarfield + Starfall2X + starfieldRand.Next( 10, 500 ) ) % image.ImageWidth );
                float drawOriginYToUse = ( ( viewportCenterYForStarfield + Starfall2Y + starfieldRand.Next( 10, 500 ) ) % image.ImageHeight );
                R.DrawImage( image,
                         0,
                        0,
                        ColorMath.White,
                        ShaderType.Normal,
                        0,
                        false,
                        false,
                        drawOriginXToUse,
                        drawOriginYToUse,
                        Game.Instance.ActualWidth,
                        Game.Instance.ActualHeight,
                        false,
                        UVUseType.ExtendedTiled,
                        DrawFrom.UpperLeftScreen,
                        DrawLayer.SkyboxUnsorted
                    );
            }
        }

        if (IsOffroad) {
            // Asteroids use the same 580 divisor as the nebulae, so both layers shift together.
            float viewPortCenterCurrentX = -Game.Instance.ViewportCenterX;
            float viewPortCenterCurrentY = -Game.Instance.ViewportCenterY;
            if ( IsForGameStart ) {
                viewPortCenterCurrentX+=GameStartX;
                viewPortCenterCurrentY+=GameStartY;
            }

            viewPortCenterCurrentX /= 580f;
            viewPortCenterCurrentY /= 580f;

            int asteroidsToRender = starfieldRand.Next(10, 19);
            for (int i = 0; i < asteroidsToRender; i++) {
                // Before the parallax shift, each asteroid lands at least 128 from the left and
                // top edges and short of ActualWidth − 128 and ActualHeight − 128. Each gets a
                // random image and a random rotation in degrees.
                int x = Mathf.RoundToInt(viewPortCenterCurrentX+starfieldRand.Next(128, Game.Instance.ActualWidth-128));
                int y = Mathf.RoundToInt(viewPortCenterCurrentY+starfieldRand.Next(128, Game.Instance.ActualHeight-128));

                R.DrawImage(AsteroidImages[starfieldRand.Next(0, AsteroidImages.Length)],
                    x,
                    y,
                    ColorMath.White,
                    ShaderType.Normal,
                    starfieldRand.Next(0, 360),
                    DrawFrom.CenterScreen,
                    DrawLayer.SkyboxAsteroids);
            }
        }


        if ( !Game.Instance.GameSettings.DisableNebulae ) {

            float viewPortCenterCurrentX = -Game.Instance.ViewportCenterX;
            float viewPortCenterCurrentY = -Game.Instance.ViewportCenterY;

            if ( IsForGameStart ) {
                viewPortCenterCurrentX+= GameStartX;
                viewPortCenterCurrentY+= GameStartY;
            }

            //move base nebula color
            viewPortCenterCurrentX /= 580f;
            viewPortCenterCurrentY /= 580f;


            Color[] baseColors = new Color[2];

            // Each channel of the main tint is drawn from 60 upward. The second tint is derived
            // from it by one of eight styles.
            Color colorMain = ColorMath.FromRGB( starfieldRand.Next( 60, 256 ), starfieldRand.Next( 60, 256 ), starfieldRand.Next( 60, 256 ) );
            baseColors[ 0 ] = colorMain;
            int secondaryColorStyle = starfieldRand.Next( 0, 8 );
            switch ( secondaryColorStyle ) {
                case 1:
                    // Styles 1 to 3 swap channels, so the second tint has the same channel values
                    // in a different order.
                    baseColors[ 1 ] = ColorMath.CreateColor( colorMain.b, colorMain.g, colorMain.r );
                    break;
                case 2:
                    baseColors[ 1 ] = ColorMath.CreateColor( colorMain.b, colorMain.r, colorMain.g );
                    break;
                case 3:
                    baseColors[ 1 ] = ColorMath.CreateColor( colorMain.g, colorMain.r, colorMain.b );
                    break;
                case 4:
                case 5:
                    // Styles 4 and 5 shift every channel below the strongest by one random amount,
                    // clamped to 0–1. For example, (0.8, 0.4, 0.3) with +0.2 becomes (0.8, 0.6,
                    // 0.5).
                    float highestStat = colorMain.r;
                    if ( colorMain.g > highestStat )
                        highestStat = colorMain.g;
                    if ( colorMain.b > highestStat )
                        highestStat = colorMain.b;

                    float colorMod = ( starfieldRand.Next( -80, 80 ) ) / 255f;

                    float newColorRed = colorMain.r;
                    if ( newColorRed < highestStat ) {
                        newColorRed += colorMod;

                        if ( newColorRed < 0 )
                            newColorRed = 0;
                        if ( newColorRed > 1 )
                            newColorRed = 1;
                    }

                    float newColorGreen = colorMain.g;
                    if ( newColorGreen < highestStat ) {
                        newColorGreen += colorMod;

                        if ( newColorGreen < 0 )
                            newColorGreen = 0;
                        if ( newColorGreen > 1 )
                            newColorGreen = 1;
                    }

                    float newColorBlue = colorMain.b;
                    if ( newColorBlue < highestStat ) {
                        newColorBlue += colorMod;

                        if ( newColorBlue < 0 )
                            newColorBlue = 0;
                        if ( newColorBlue > 1 )
                            newColorBlue = 1;
                    }

                    baseColors[ 1 ] = ColorMath.CreateColor( newColorRed, newColorGreen, newColorBlue );
                    break;
                case 6:
                case 7:
                    // Styles 6 and 7 shift all three channels by the same amount, which keeps the
                    // gaps between channels unless one clamps at 0 or 1.
                    colorMod = ( starfieldRand.Next(-80,80) )/255f;
                    float newColorRedSm = colorMain.r;
                    newColorRedSm += colorMod;
                    if ( newColorRedSm < 0 )
                        newColorRedSm = 0;
                    if ( newColorRedSm > 1 )
                        newColorRedSm = 1;

                    float newColorGreenSm = colorMain.g;
                    newColorGreenSm += colorMod;
                    if ( newColorGreenSm < 0 )
                        newColorGreenSm = 0;
                    if ( newColorGreenSm > 1 )
                        newColorGreenSm = 1;

                    float newColorBlueSm = colorMain.b;
                    newColorBlueSm += colorMod;
                    if ( newColorBlueSm < 0 )
                        newColorBlueSm = 0;
                    if ( newColorBlueSm > 1 )
                        newColorBlueSm = 1;

                    baseColors[ 1 ] = ColorMath.CreateColor( newColorRedSm, newColorGreenSm, newColorBlueSm );
                    break;
                default:
                    // Style 0 rotates the channels to (g, b, r).
                    baseColors[ 1 ] = ColorMath.CreateColor( colorMain.g, colorMain.b, colorMain.r );
                    break;
            }

            baseColors[0] = ColorMath.ReduceStaturation( baseColors[0], 100 );
            baseColors[ 1 ] = ColorMath.ReduceStaturation( baseColors[ 1 ], 100 );

            int nebulaCount = starfieldRand.Next(4, 11);
            int headerSkipCount = 0;
            for (int i = 0; i < nebulaCount; i++) {
                // Values below 200 out of 0–999 pick AdditiveDouble, which is about one nebula in
                // five.
                int shaderStyle = starfieldRand.Next(0, 1000);
                ShaderType shader;
                if (shaderStyle < 200) {
                    shader = ShaderType.AdditiveDouble;
                } else {
                    shader = ShaderType.Additive;
                }


                int x = Mathf.RoundToInt(viewPortCenterCurrentX+ starfieldRand.Next(0, Game.Instance.ActualWidth));
                int y = Mathf.RoundToInt( viewPortCenterCurrentY+ starfieldRand.Next(0, Game.Instance.ActualHeight));

                Color imageColor = baseColors[starfieldRand.Next(0, baseColors.Length)];
                // Below 100, the setting's effective alpha replaces the tint's alpha.
                if (Game.Instance.GameSettings.NebulaAlpha < 100) {
                    imageColor = ColorMath.FromAlphaAndColor( imageColor, Game.Instance.GameSettings.EffectiveNebulaAlpha );
                }

                int imageIndex = starfieldRand.Next( 0, NebulaImages.Length );
                // Index 32, the last of the 33 nebula images, always draws in plain white, which
                // replaces both the tint and any alpha applied above.
                switch ( imageIndex ) {
                    case 32:
                        imageColor = ColorMath.White;
                        break;
                    default:
                        break;
                }

                R.DrawImage( NebulaImages[ imageIndex ],
                    x,
                    y,
                    imageColor,
                    shader,
                    starfieldRand.Next( 0, 360 ),
                    DrawFrom.CenterScreen,
                    DrawLayer.SkyboxNebulae );
                // After each nebula, zero to two extra draws are discarded. This changes which
                // values the following nebulae and the planet receive from the sequence.
                headerSkipCount = starfieldRand.Next( 0, 3 );
                for ( int j = 0; j < headerSkipCount; j++ ) {
                    starfieldRand.Next();
                }
            }

        }

        //now for planets

        if ( !Game.Instance.GameSettings.DisablePlanetDisplay && !IsOffroad) {
            float viewPortCenterCurrentX = -Game.Instance.ViewportCenterX;
            float viewPortCenterCurrentY = -Game.Instance.ViewportCenterY;

            if (IsForGameStart) {
                viewPortCenterCurrentX += GameStartX;
                viewPortCenterCurrentY += GameStartY;
            }

            viewPortCenterCurrentX /= 180;
            viewPortCenterCurrentY /= 180;

            // maxPlacement is held at 201 so the range stays non-empty on small screens. With a
            // width of 1920, the planet center falls from 200 up to 1520 before the parallax
            // shift.
            int maxPlacement = Game.Instance.ActualWidth - 400;
            if (maxPlacement < 201) {
                maxPlacement = 201;
            }
            int x = Mathf.RoundToInt(viewPortCenterCurrentX + starfieldRand.Next(200, maxPlacement));
            maxPlacement = Game.Instance.ActualHeight - 400;
            if (maxPlacement < 201) {
                maxPlacement = 201;
            }
            int y = Mathf.RoundToInt(viewPortCenterCurrentY + starfieldRand.Next(200, maxPlacement));


            if (IsCloaked) { //draw vortex
                if (CloakedPlanetImage == null) {
                    CloakedPlanetImage = Game.Instance.GetGameImage("Starfield/Planets/Cloaked", TextureWrapMode.Clamp);
                }

                // DestroyedOffset and its direction flag are shared by the cloaked and exploded
                // planets and advance once per call. In the cloaked state the offset rises by 4
                // until it passes 70, peaking at 72, then falls by 3 to 0, so each channel darkens
                // to as low as 255 − 72 = 183.
                if (IsDestroyedOffsetCountingUp) {
                    DestroyedOffset += 4;
                    if (DestroyedOffset > 70) {
                        IsDestroyedOffsetCountingUp = false;
                    }
                } else {
                    DestroyedOffset -= 3;
                    if (DestroyedOffset <= 0) {
                        DestroyedOffset = 0;
                        IsDestroyedOffsetCountingUp = true;
                    }
                }

                Color colorToUse = ColorMath.FromRGB(255 - DestroyedOffset, 255 - DestroyedOffset, 255 - DestroyedOffset);

                R.DrawImage(CloakedPlanetImage,
                    x,
                    y,
                    colorToUse,
                    ShaderType.Normal,
                    PlanetRotationDegreesNonSim,
                    DrawFrom.CenterScreen,
                    DrawLayer.SkyboxPlanets);
            } else if (IsExploded) { //draw exploding
                if (ExplodedPlanetImage == null) {
                    ExplodedPlanetImage = Game.Instance.GetGameImage("Starfield/Planets/Exploded", TextureWrapMode.Clamp);
                }
                // In the exploded state the offset rises by 4 until it passes 100, peaking at 104,
                // then falls by 4, so each channel darkens to as low as 151.
                if (IsDestroyedOffsetCountingUp) {
                    DestroyedOffset += 4;
                    if (DestroyedOffset > 100) {
                        IsDestroyedOffsetCountingUp = false;
                    }
                } else {
                    DestroyedOffset -= 4;
                    if (DestroyedOffset <= 0) {
                        DestroyedOffset = 0;
                        IsDestroyedOffsetCountingUp = true;
                    }
                }

                Color colorToUse = ColorMath.FromRGB(255 - DestroyedOffset, 255 - DestroyedOffset, 255 - DestroyedOffset);

                R.DrawImage( ExplodedPlanetImage,
                        x,
                        y,
                        colorToUse,
                        ShaderType.Normal,
                        PlanetRotationDegreesNonSim,
                        DrawFrom.CenterScreen,
                        DrawLayer.SkyboxPlanets );
            } else {
                // Only the plain planet spends a draw on its image index.
                R.DrawImage( PlanetImages[starfieldRand.Next( 0, PlanetImages.Length )],
                        x,
                        y,
                        ColorMath.White,
                        ShaderType.Normal,
                        PlanetRotationDegreesNonSim,
                        DrawFrom.CenterScreen,
                        DrawLayer.SkyboxPlanets );
            }
        }
    }



    /// <summary>
    /// Shared across calls and reseeded at the start of every RenderStarfield, so no draw carries
    /// over between calls.
    /// </summary>
    private static MersenneTwister starfieldRand = new MersenneTwister(0);

    /// <summary>
    /// Seed passed to the most recent RenderStarfield call.
    /// </summary>
    public static int LastStarfieldSeed = 0;

    /// <summary>
    /// Loaded on the first cloaked or exploded draw instead of in Initialize.
    /// </summary>
    public static GameImage ExplodedPlanetImage = null;
    public static GameImage CloakedPlanetImage = null;

    /// <summary>
    /// Amount subtracted from each color channel of the cloaked or exploded planet, with its
    /// current direction in the flag below.
    /// </summary>
    public static int DestroyedOffset = 0;
    public static bool IsDestroyedOffsetCountingUp = true;



    #endregion Rendering
    #region support
    /// <summary>
    /// One placed flavor image. Radius is copied from the image's DesiredImageSize at creation and
    /// is the clearance that later proposals must keep.
    /// </summary>
    public class GalaxyFlavorImage {
        public ZenmevelPoint LocationCenter;
        public ShaderType Shader;
        public GameImage Image;
        public int Radius;
        public GalaxyFlavorImage( GameImage Image, ZenmevelPoint LocationCenter, ShaderType Shader ) {
            this.Image = Image;
            this.Radius = Image.DesiredImageSize;
            this.LocationCenter = LocationCenter;
            this.Shader = Shader;
        }
    }

    /// <summary>
    /// Filled by PopulateGalaxyFlavorImages and drawn each frame by RenderGalaxyView.
    /// </summary>
    public static List<GalaxyFlavorImage> CurrentGalaxyFlavorImages = new List<GalaxyFlavorImage>();
    /// <summary>
    /// Set only at the end of Initialize. UpdateNonSim and both render methods return at once while
    /// it is false.
    /// </summary>
    public static bool HasInitialized = false;
    #endregion support
}
