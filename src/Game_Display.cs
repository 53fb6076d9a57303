/*
 * Holds the display state of the Game object: screen size and scale factors, viewport and zoom,
 * camera, audio and shader references, lists of sprite objects grouped by pixel size, HUD and
 * galaxy map flags, the planets in view, debug text and timing counters. Nearly all of it is plain
 * fields; the real logic is the sprite lookup. On its first call, GetSpriteForImage fills a
 * dictionary from the sprite list fields, keyed by width times 10000 plus height. It then hands
 * out the next free sprite object of the list that matches an image's sprite size. The sprite list
 * fields must be assigned before that first lookup, because the dictionary is built only once.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

public partial class Game
{
    //Screen
    public const int MIN_WIDTH = 1024;                          //the layout is made for MIN_WIDTH by 768 and scaled to the real screen
    private const int LAYER_NORMAL = 20;
    /// <summary>
    /// Stays null until assigned. While it is null, GameSmallButtonWindow hides itself and builds
    /// none of its buttons, because the buttons need a renderer to measure their texts.
    /// </summary>
    public UnityRenderer renderer = null;
    /// <summary>
    /// Screen size in pixels. The planet view small button column is placed against ActualWidth, or
    /// against the planetary summary's left edge while that window shows, and centred vertically on
    /// ActualHeight.
    /// </summary>
    public int ActualWidth = 0;
    public int ActualHeight = 0;
    private int LastWidth = 0;
    private int LastHeight = 0;
    private FInt WidthScale = Mat.One;
    private FInt WidthScaleF = Mat.One;
    private FInt HeightScaleF = Mat.One;
    public FInt WidthScaleFGalaxy = Mat.One;
    public FInt HeightScaleFGalaxy = Mat.One;
    public FInt WidthScaleFGalaxyLobby = Mat.One;
    public FInt HeightScaleFGalaxyLobby = Mat.One;
    /// <summary>
    /// Every other RuntimePlatform value gives false as well, including mobile and console players.
    /// Callers should not offer a screen mode change on those platforms.
    /// </summary>
    public bool PlatformSupportsInGameResolutionChanges
    {
        get
        {
            // Only the standalone players can change the screen mode; the editor and web players can't.
            return Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer
                || Application.platform == RuntimePlatform.LinuxPlayer;
        }
    }

    //Viewport
    private int viewportX = 0;
    private int viewportY = 0;
    private int viewportWidth = 0;
    private int viewportHeight = 0;
    private int viewportBaseWidth = 0;
    private int viewportBaseHeight = 0;
    private int viewportCenterX = 0;
    private int viewportCenterY = 0;

    //Zoom
    private FInt zoom = Mat.One;
    private FInt targetZoom = Mat.Zero;
    private FInt targetZoomSpeed = Mat.Zero;
    private bool isTargetZooming = false;
    private bool isCenterZooming = true;
    private ZenmevelPoint nonCenterZoomScreenPoint = ZenmevelPoint.Create( 0, 0 );
    private float accumulatedCheckZoomTicks = 0f;
    public readonly FInt MaxZoom = FInt.FromParts( 0, 8 );      //the furthest view; one is the closest
    public FInt StartingScenicZoom { get { return this.MaxZoom; } } //a new game starts fully zoomed out and eases in
    private FInt[] zoomTable = null;
    private int lastZoomTableIncrements = 0;

    //Camera and audio objects (set by MainCameraLogic)
    public Camera MainCameraCamera = null;
    public GameObject musicObj = null;
    /// <summary>
    /// Eight slots, each null until assigned. Its length is fixed when the Game object is built,
    /// while audioObjects below starts empty and can grow.
    /// </summary>
    public GameObject[] soundObjs = new GameObject[8];
    public List<GameObject> audioObjects = new List<GameObject>();

    //Shaders (set by MainCameraLogic)
    public Shader ssNormal = null;
    public Shader ssAdditive = null;
    public Shader ssPartialBlend = null;
    public Shader ssMultiplicative = null;
    public Shader ssInverseAdditive = null;
    public Shader ssAdditiveDouble = null;
    public Shader ssExperimental = null;
    public Shader ssHSV = null;
    public Shader ssHSVAdditive = null;

    //Sprite lists by sprite width x height (set by MainCameraLogic)
    public SpriteObjectList sn2x2;
    public SpriteObjectList sn4x4, sn4x128;
    public SpriteObjectList sn8x8;
    public SpriteObjectList sn10x16;
    public SpriteObjectList sn12x12;
    public SpriteObjectList sn16x16, sn16x32;
    public SpriteObjectList sn18x16;
    public SpriteObjectList sn20x20;
    public SpriteObjectList sn22x22;
    public SpriteObjectList sn24x24;
    public SpriteObjectList sn32x16, sn32x32, sn32x64, sn32x128;
    public SpriteObjectList sn48x48;
    public SpriteObjectList sn54x54;
    public SpriteObjectList sn64x8, sn64x32, sn64x64, sn64x96, sn64x128, sn64x256, sn64x512;
    public SpriteObjectList sn84x84;
    public SpriteObjectList sn96x96;
    public SpriteObjectList sn112x112;
    public SpriteObjectList sn128x4, sn128x16, sn128x32, sn128x64, sn128x72, sn128x96, sn128x128, sn128x256, sn128x512, sn128x768;
    public SpriteObjectList sn146x146;
    public SpriteObjectList sn180x180;
    public SpriteObjectList sn192x96;
    public SpriteObjectList sn200x200;
    public SpriteObjectList sn256x32, sn256x64, sn256x96, sn256x128, sn256x228, sn256x256, sn256x300, sn256x512, sn256x768, sn256x1024;
    public SpriteObjectList sn280x280;
    public SpriteObjectList sn300x128, sn300x300;
    public SpriteObjectList sn384x128, sn384x384;
    public SpriteObjectList sn400x128, sn400x300, sn400x400;
    public SpriteObjectList sn500x300;
    public SpriteObjectList sn512x16, sn512x32, sn512x64, sn512x128, sn512x256, sn512x512, sn512x768, sn512x1024;
    public SpriteObjectList sn550x300;
    public SpriteObjectList sn600x32, sn600x300;
    public SpriteObjectList sn640x640;
    public SpriteObjectList sn664x1024;
    public SpriteObjectList sn700x300;
    public SpriteObjectList sn768x128, sn768x180, sn768x256, sn768x384, sn768x512, sn768x768, sn768x1280;
    public SpriteObjectList sn960x1080;
    public SpriteObjectList sn1024x32, sn1024x64, sn1024x256, sn1024x512, sn1024x768, sn1024x1024;
    public SpriteObjectList sn1100x512;
    public SpriteObjectList sn1200x1200;
    public SpriteObjectList sn1280x1280;
    public SpriteObjectList sn1284x1284;
    public SpriteObjectList sn1440x16, sn1440x900;
    public SpriteObjectList sn1536x1536;
    public SpriteObjectList sn1600x16, sn1600x1600;
    public SpriteObjectList sn1920x256, sn1920x1080, sn1920x1280;
    public SpriteObjectList sn2048x1024, sn2048x2048;
    public SpriteObjectList sn3072x3072;
    public SpriteObjectList sn3152x1280, sn3152x3152;
    public SpriteObjectList sn4096x2400;

    /// <summary>
    /// Null until the first GetSpriteForImage call fills it. Keys are width * 10000 + height, so a
    /// 64 by 128 list is keyed 640128. A key stays unique only while heights are below 10000, which
    /// holds for every list here, since the tallest is 3152; the largest key, 4096 by 2400, is
    /// 40962400 and fits an int.
    /// </summary>
    private Dictionary<int, SpriteObjectList> spriteObjectListsBySize = null;

    /// <summary>
    /// Gives the next free sprite object of the list whose size matches the image's sprite size, or
    /// null when no list has that size, in which case the image is not drawn.
    /// </summary>
    public SpriteObject GetSpriteForImage( IGameImage Img )
    {
        // Filled once, on the first lookup. A list field assigned after that is never added,
        // because this check does not run again.
        if ( this.spriteObjectListsBySize == null )
            this.FillSpriteObjectListsBySize();
        SpriteObjectList list;
        // The image's size is encoded the same way as AddSpriteObjectList's key. A 32 by 64
        // sprite, for example, looks up 32 * 10000 + 64 = 320064.
        if ( !this.spriteObjectListsBySize.TryGetValue( Img.SpriteWidth * 10000 + Img.SpriteHeight, out list ) )
            return null;
        return list.GetNextFree();
    }

    private void AddSpriteObjectList( SpriteObjectList List )
    {
        // A field left unassigned gets no entry, so images of its size make GetSpriteForImage
        // return null.
        if ( List == null )
            return;
        // This uses indexer assignment, not Add. A second list with the same width and height
        // replaces the first instead of throwing.
        this.spriteObjectListsBySize[List.Width * 10000 + List.Height] = List;
    }

    private void FillSpriteObjectListsBySize()
    {
        // Each call starts a fresh dictionary, so the entries reflect the fields as they are at
        // the moment of filling.
        this.spriteObjectListsBySize = new Dictionary<int, SpriteObjectList>();
        // The calls follow the order of the field declarations. A new sprite list field must also
        // be added here, or images of its size are never drawn.
        this.AddSpriteObjectList( this.sn2x2 );
        this.AddSpriteObjectList( this.sn4x4 );
        this.AddSpriteObjectList( this.sn4x128 );
        this.AddSpriteObjectList( this.sn8x8 );
        this.AddSpriteObjectList( this.sn10x16 );
        this.AddSpriteObjectList( this.sn12x12 );
        this.AddSpriteObjectList( this.sn16x16 );
        this.AddSpriteObjectList( this.sn16x32 );
        this.AddSpriteObjectList( this.sn18x16 );
        this.AddSpriteObjectList( this.sn20x20 );
        this.AddSpriteObjectList( this.sn22x22 );
        this.AddSpriteObjectList( this.sn24x24 );
        this.AddSpriteObjectList( this.sn32x16 );
        this.AddSpriteObjectList( this.sn32x32 );
        this.AddSpriteObjectList( this.sn32x64 );
        this.AddSpriteObjectList( this.sn32x128 );
        this.AddSpriteObjectList( this.sn48x48 );
        this.AddSpriteObjectList( this.sn54x54 );
        this.AddSpriteObjectList( this.sn64x8 );
        this.AddSpriteObjectList( this.sn64x32 );
        this.AddSpriteObjectList( this.sn64x64 );
        this.AddSpriteObjectList( this.sn64x96 );
        this.AddSpriteObjectList( this.sn64x128 );
        this.AddSpriteObjectList( this.sn64x256 );
        this.AddSpriteObjectList( this.sn64x512 );
        this.AddSpriteObjectList( this.sn84x84 );
        this.AddSpriteObjectList( this.sn96x96 );
        this.AddSpriteObjectList( this.sn112x112 );
        this.AddSpriteObjectList( this.sn128x4 );
        this.AddSpriteObjectList( this.sn128x16 );
        this.AddSpriteObjectList( this.sn128x32 );
        this.AddSpriteObjectList( this.sn128x64 );
        this.AddSpriteObjectList( this.sn128x72 );
        this.AddSpriteObjectList( this.sn128x96 );
        this.AddSpriteObjectList( this.sn128x128 );
        this.AddSpriteObjectList( this.sn128x256 );
        this.AddSpriteObjectList( this.sn128x512 );
        this.AddSpriteObjectList( this.sn128x768 );
        this.AddSpriteObjectList( this.sn146x146 );
        this.AddSpriteObjectList( this.sn180x180 );
        this.AddSpriteObjectList( this.sn192x96 );
        this.AddSpriteObjectList( this.sn200x200 );
        this.AddSpriteObjectList( this.sn256x32 );
        this.AddSpriteObjectList( this.sn256x64 );
        this.AddSpriteObjectList( this.sn256x96 );
        this.AddSpriteObjectList( this.sn256x128 );
        this.AddSpriteObjectList( this.sn256x228 );
        this.AddSpriteObjectList( this.sn256x256 );
        this.AddSpriteObjectList( this.sn256x300 );
        this.AddSpriteObjectList( this.sn256x512 );
        this.AddSpriteObjectList( this.sn256x768 );
        this.AddSpriteObjectList( this.sn256x1024 );
        this.AddSpriteObjectList( this.sn280x280 );
        this.AddSpriteObjectList( this.sn300x128 );
        this.AddSpriteObjectList( this.sn300x300 );
        this.AddSpriteObjectList( this.sn384x128 );
        this.AddSpriteObjectList( this.sn384x384 );
        this.AddSpriteObjectList( this.sn400x128 );
        this.AddSpriteObjectList( this.sn400x300 );
        this.AddSpriteObjectList( this.sn400x400 );
        this.AddSpriteObjectList( this.sn500x300 );
        this.AddSpriteObjectList( this.sn512x16 );
        this.AddSpriteObjectList( this.sn512x32 );
        this.AddSpriteObjectList( this.sn512x64 );
        this.AddSpriteObjectList( this.sn512x128 );
        this.AddSpriteObjectList( this.sn512x256 );
        this.AddSpriteObjectList( this.sn512x512 );
        this.AddSpriteObjectList( this.sn512x768 );
        this.AddSpriteObjectList( this.sn512x1024 );
        this.AddSpriteObjectList( this.sn550x300 );
        this.AddSpriteObjectList( this.sn600x32 );
        this.AddSpriteObjectList( this.sn600x300 );
        this.AddSpriteObjectList( this.sn640x640 );
        this.AddSpriteObjectList( this.sn664x1024 );
        this.AddSpriteObjectList( this.sn700x300 );
        this.AddSpriteObjectList( this.sn768x128 );
        this.AddSpriteObjectList( this.sn768x180 );
        this.AddSpriteObjectList( this.sn768x256 );
        this.AddSpriteObjectList( this.sn768x384 );
        this.AddSpriteObjectList( this.sn768x512 );
        this.AddSpriteObjectList( this.sn768x768 );
        this.AddSpriteObjectList( this.sn768x1280 );
        this.AddSpriteObjectList( this.sn960x1080 );
        this.AddSpriteObjectList( this.sn1024x32 );
        this.AddSpriteObjectList( this.sn1024x64 );
        this.AddSpriteObjectList( this.sn1024x256 );
        this.AddSpriteObjectList( this.sn1024x512 );
        this.AddSpriteObjectList( this.sn1024x768 );
        this.AddSpriteObjectList( this.sn1024x1024 );
        this.AddSpriteObjectList( this.sn1100x512 );
        this.AddSpriteObjectList( this.sn1200x1200 );
        this.AddSpriteObjectList( this.sn1280x1280 );
        this.AddSpriteObjectList( this.sn1284x1284 );
        this.AddSpriteObjectList( this.sn1440x16 );
        this.AddSpriteObjectList( this.sn1440x900 );
        this.AddSpriteObjectList( this.sn1536x1536 );
        this.AddSpriteObjectList( this.sn1600x16 );
        this.AddSpriteObjectList( this.sn1600x1600 );
        this.AddSpriteObjectList( this.sn1920x256 );
        this.AddSpriteObjectList( this.sn1920x1080 );
        this.AddSpriteObjectList( this.sn1920x1280 );
        this.AddSpriteObjectList( this.sn2048x1024 );
        this.AddSpriteObjectList( this.sn2048x2048 );
        this.AddSpriteObjectList( this.sn3072x3072 );
        this.AddSpriteObjectList( this.sn3152x1280 );
        this.AddSpriteObjectList( this.sn3152x3152 );
        this.AddSpriteObjectList( this.sn4096x2400 );
    }

    //HUD
    public bool IsHUDEnabled = true;
    /// <summary>
    /// Chooses between the galaxy and planet layouts. GameSmallButtonWindow switches its button set
    /// and position on this flag, and SetPlanet leaves the galaxy view through
    /// SwitchBetweenPlanetAndGalaxyView unless asked to stay.
    /// </summary>
    public bool ShowGalaxyView = false;
    public bool IsDrawingMinimap = false;
    private bool IsRendering = false;
    public FoWVisibilityType currentVisNonSim = FoWVisibilityType.Normal;
    public bool ShowAllSelectionCircles = false;
    public bool ShowEnergyDisplay = false;
    public bool ShowShipTargetingInfoDisplay = false;
    public int ShowGuideForMark = -1;                           //-1 shows no mark guide
    public int BaseStarfieldStyle = 0;
    /// <summary>
    /// GameSmallButtonWindow.EnsureButtonsExist fills this list only while it is empty. It holds
    /// thirteen buttons: priority levels 0 to 9, then the galaxy flare, find and notes, with notes
    /// carrying the bottom panel.
    /// </summary>
    public List<GameSmallButton> GalaxySmallButtons = new List<GameSmallButton>();

    //Planets in view
    private Planet currentPlanetNonSim = null;
    private Planet currentPlanetLobbyNonSim = null;
    private Planet hoverPlanetNonSim = null;
    public List<Planet> HoverPlanetPathNonSim = new List<Planet>();
    public Planet PlanetCurrentlyBeingDragged = null;
    public int PlanetPriorityLevel = 0;

    //Galaxy map display
    public GalaxyDisplayMode GalaxyDisplay = GalaxyDisplayMode.Normal;
    public GalaxyDisplayFilter GalaxyFilter;
    public ForegroundObjectType GalaxyDisplay_CustomObjectType = ForegroundObjectType.Fighter; //None has no prototype to show
    public ShipType GalaxyDisplay_CustomShipType = ShipType.None;
    public MiniMapDisplayMode MiniMapDisplay = MiniMapDisplayMode.Normal;
    public int IndexOfAlternateGalaxyLayoutViewInUseByLocalPlayer = -1; //-1 is the normal layout

    //Debug text
    public string DebugText = string.Empty;
    public string NextDebugText = string.Empty;
    private string lastDebugText = string.Empty;
    private DateTime lastDebugTextTime = DateTime.MinValue;

    //Timings, in milliseconds
    public int LastProcessCycleMS = 0;
    public int MaxProcessCycleMS = 0;
    public int MaxProcessCycleCycle = 0;
    /// <summary>
    /// Starts at the moment the Game object is constructed. Until a maximum is first recorded, it
    /// does not mark a measured cycle.
    /// </summary>
    public DateTime MaxProcessCycleTime = DateTime.Now;
    public int TotalTurnProcessCycleMS = 0;
    public int AvgTurnProcessCycleMS = 0;
    public int LastRenderMS = 0;
    public int MaxRenderMS = 0;
    /// <summary>
    /// Like MaxProcessCycleTime, this starts at construction time rather than at a measured render.
    /// </summary>
    public DateTime MaxRenderTime = DateTime.Now;
    public int TotalTurnRenderMS = 0;
    public int AvgTurnRenderMS = 0;
    public int LastTurnPartMS = 0;
    public int LastTurnFullMS = 0;
    public int MaxTurnPartMS = 0;
    public int MaxTurnFullMS = 0;
    public int LastCommandMS = 0;
    public int MaxCommandMS = 0;
    /// <summary>
    /// Readonly, so the same stopwatches are reused for the whole game. A Stopwatch starts stopped
    /// and only counts between its Start and Stop calls.
    /// </summary>
    private readonly Stopwatch swProcessing = new Stopwatch();
    private readonly Stopwatch turnSWPart = new Stopwatch();
    private readonly Stopwatch turnSWFull = new Stopwatch();
    private readonly Stopwatch debugTimer = new Stopwatch();
    private bool debugMeasureTimePerPlanet = false;
    /// <summary>
    /// Holds 200 entries, with valid indexes 0 to 199. A new long array reads all zeros until
    /// written.
    /// </summary>
    private readonly long[] lastProcessingTimeByPlanet = new long[200];
}
