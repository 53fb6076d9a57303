/*
 * Holds the state of one planet: its identity, AI and human strength figures, ten-slot arrays for
 * each player, and dozens of unit lists sorted by role, all created in the constructor. The rest
 * of this part manages alternate galaxy map layouts. A move request checks the layout index and
 * returns early on an unchanged point. It then checks map bounds unless forced, stores the point
 * and can queue an UpdateAlternateGalaxyLayout command. PullInChains walks outward from one planet
 * over its links. It moves neighbours with at most two links to random points around the planet
 * they hang from, retrying at growing radii until a point fits the map and clears other planets
 * and link lines.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public partial class Planet
{ //version
    /// <summary>
    /// Bounds the layout index that the move method accepts. The alternate layout array below is
    /// sized with its own literal 10, so the two values must stay equal or an index that passes the
    /// check could run past the array.
    /// </summary>
    public const int DisplayOnly_MAX_ALTERNATE_GALAXY_LAYOUTS = 10;
    /// <summary>
    /// Given in scaled units and divided by the galaxy width or height scale to give the smallest X
    /// and Y a layout point may take.
    /// </summary>
    private const int DisplayOnly_GALAXY_MAP_CLIPPING_OFFSET = 44;
    public const int PLANET_DATA_VERSION = 22;

    public List<ZenmevelPoint> OnLoadOnly_MetalDepositPoints;
    public List<ZenmevelPoint> OnLoadOnly_WormholePoints;
    public ZenmevelPoint GalaxyLocationOriginalCenter;
    public int WorkingGridX;
    public int WorkingGridY;
    /// <summary>
    /// Holds a screen-space point during layout placement. Every collision test reads it, both for
    /// planet spacing and for link lines, so an old value here makes those tests compare against an
    /// old position.
    /// </summary>
    public ZenmevelPoint DisplayOnly_EffectiveGalaxyLocationCenter;
    public int PlanetNumber;
    public bool IsValidStartingPosition;
    public bool HasFriendlyPathToOtherPlanet;
    public int AIStrengthLevel;
    public int AIStrengthLevelFinal;
    public int AIOriginalTechLevel;
    public int AIDefensiveLevel;
    public int AIUpgradeTechLevelAmount;
    public bool IsCoreAIPlanet;
    public bool WasOriginallyHomePlanet;
    public int LastCarrierDeployedSecondSim;
    public int AvailableSalvage;
    public PlanetType Type;
    public float PlanetRotationDegreesNonSim;
    public float GalaxyRotationDegreesNonSim;
    public bool ShowGalaxyTextAbove;
    public bool IsObstacle;
    public bool IsDestroyed;
    public bool IsRemovedFromGame;
    public int DevelopmentLevel;
    public int HumanCommandStationDeathRebuildStalledUntil;
    public int DecolonizingAtGameSecond;
    public bool IsOffroad;
    public bool IsNomad;
    public int WorkingInt;
    public long WorkingInt64;
    public int WorkingDistanceFromTargetPlanet;
    public int WorkingReinforcePriority;
    public GameImage Image;
    public ShipType StartingBonusShipType;
    public GameImage StartingBonusShipTypeImage;
    public GameImage StartingBonusShipTypeBorderImage;
    public bool HasEverBeenSeen;
    public int NameWidth;
    private bool IsFiredOnDrawSkip;
    public ForegroundObjectType LocalPlayerLastInstaKilledByTypeNonSim;
    public ForegroundObjectType LocalPlayerLastAutoSpawnTypeNonSim;
    public bool IsAIAwareOfPlayerDeepStrike;
    public bool HasLastLocalPlayerPositionsNonSim;
    public bool HasEverBeenControlledByHumanPlayer;
    public ForegroundObject OrbitalCommandStation;
    private List<TextLine> planetSummary;
    public int WhiteoutAmount;
    public int FindCount;
    public int TransportFindCount;
    public bool IsFullColdStorage;
    public List<ForegroundObject>[] AllUnitLists;
    public List<ForegroundObject> FgPlayerUnits;
    public List<ForegroundObject> FgColdStorageUnits;
    public List<ForegroundObject> FgColdStorageDangerousUnits;
    public List<ForegroundObject> FgColdStorageExtendedMobileMilitary;
    public List<ForegroundObject> FgMetalHarvesters;
    public List<ForegroundObject> FgMetalProducers;
    public List<ForegroundObject> FgOtherResources;
    public List<ForegroundObject> FgHarvesters;
    public List<ForegroundObject> FgEnergyProducers;
    public List<ForegroundObject> FgMatterConverters;
    public List<ForegroundObject> FgEnergyCollectors;
    public List<ForegroundObject> FgPlanetaryCloakers;
    public List<ForegroundObject> FgWarpGates;
    public List<ForegroundObject> FgWarpGatesWave;
    public List<ForegroundObject> FgWarpGatesReinforce;
    public List<ForegroundObject> FgAlarms;
    public List<ForegroundObject> FgNonWormholeNonSpecialForcesGuardPosts;
    public List<ForegroundObject> FgMiningGolems;
    public List<ForegroundObject> FgRebellingColonies;
    public List<ForegroundObject> FgTraders;
    public List<ForegroundObject> FgDevourers;
    public List<ForegroundObject> FgEventFlareCreators;
    public List<ForegroundObject> FgWarpJammers;
    public List<ForegroundObject> FgGravityDrills;
    public List<ForegroundObject> CommandPosts;
    public List<ForegroundObject> FgCapturablesBad;
    public List<ForegroundObject> FgCapturablesGood;
    public List<ForegroundObject> FgFoldouts;
    public List<ForegroundObject> FgAIWormholes;
    public List<ForegroundObject> FgAICommandShieldingGuardPosts;
    public List<ForegroundObject> FgAIBarracks;
    public List<ForegroundObject> FgExperienceGainingUnits;
    public List<ForegroundObject> FgPerPlanetShipCapUnits;
    public List<ForegroundObject> FgBugsForBugsprayPurposesUnits;
    public List<ForegroundObject> FgAITachyonJammers;
    public List<ForegroundObject> FgAITractorJammers;
    public List<ForegroundObject> FgAIGravityJammers;
    public List<ForegroundObject> FgAIForcefieldJammers;
    public List<ForegroundObject> FgAISupplyJammers;
    public List<ForegroundObject> FgShowdownDevices;
    public List<ForegroundObject> FgDesignBackupServers;
    public List<ForegroundObject> FgCanBeSabotagedUnits;
    public List<ForegroundObject> FgNomadBeacons;
    public List<ForegroundObject> FgWarpRelays;
    public List<ForegroundObject> FgExodianBlades;
    public List<ForegroundObject> FgSpireHubs;
    public List<OtherObject> FgOther;
    public List<OtherObject> FgOtherMoving;
    public List<OtherObject> FgOtherShotsExplosions;
    public List<OtherObject> FgEnergyCapsules;
    public List<OtherObject> FgWormholes;
    public List<OtherObject> FgResources;
    public int AttackingShipsCountSim;
    public int ThreatShipsCountSim;
    public bool HasEverHadCoreShieldGeneratorDuringThisSession;
    public ShipType PrimaryReinforcementType;
    public ShipType SecondaryReinforcementType;
    public ShipType TertiaryReinforcementType;
    public int SuperterminalTicksToDoAfterSuperterminalDies;
    public AISubcommanderType SubcommanderType;
    public bool DistanceFromHiddenExodianBladeIsKnownToHumans;
    public bool HasBeenCheckedForRevealingDistanceFromHiddenExodianBladeOnCapture;
    private bool haveAlreadyCalledSinceStart_EnsurePlanetHasAvailableBonusTypesIfHasAIControlledARS;
    /// <summary>
    /// One center per alternate layout, indexed by layout index. It holds galaxy-map coordinates,
    /// unlike the screen coordinates kept in the effective center.
    /// </summary>
    public ZenmevelPoint[] DisplayOnly_AlternateGalaxyLayoutLocationCenters = new ZenmevelPoint[10];
    public int StarfieldStyle = 1;
    public int DistanceFromFirstPlanet = -1;
    public int DistanceFromOtherPlanet = -1;
    public int PlayerHomePlanet = -1;
    public int LastLocalPlayerCommandHitNonSim = -1;
    public readonly ZenmevelSparseLookup<HackerType, int> HackingExpirationGameSecondsByType = ZenmevelSparseLookup<HackerType, int>.Create();
    public int NomadMapSeedUsedForPlacingWormholes = -1;
    public FInt WorkingFInt = Mat.Zero;
    public List<Flare> Flares = new List<Flare>();
    public string Notes = string.Empty;
    public List<ShipType> AvailableBonusTypes = new List<ShipType>();
    public int[] RemainingBonusShipTypeUnlocksByPlayer = new int[10];
    public readonly List<HackerType> PreviouslyPerformedHackingTypes = new List<HackerType>();
    public List<ShipType> AIBonusTypesTiedToThisPlanet = new List<ShipType>();
    private string name = string.Empty;
    public int LocalPlayerLastFiredOnNonSim = -1;
    private Counter firedOnCounter = new Counter(3f, 0, 2, false, true);
    public int LocalPlayerLastInstaKilledNonSim = -1;
    public int LastScoutedGameSecond = -1;
    public int ImageTypeAddendum = 1;
    public int LocalPlayerLastAutoSpawnedNonSim = -1;
    public int LocalPlayerLastAutoSpawnHowFarOverThreshold = -1;
    public readonly List<HackerType> ActivePlayerHackingTypes = new List<HackerType>();
    public ZenmevelPoint LastLocalPlayerViewportCenterNonSim = ZenmevelPoint.Create(0, 0);
    public FInt LastLocalPlayerZoomNonSim = Mat.Zero;
    /// <summary>
    /// Starts at -1, which is outside the 0 to 9 range of the ten-slot arrays in this class.
    /// </summary>
    public int ControllingPlayer = -1;
    public int[] LastKnownControllingPlayers = new int[10];
    public readonly int[] GameSecondOfLastViolentUnitDeathByControllingPlayer = new int[10];
    public PlanetUnitRollup[] TeamUnits = new PlanetUnitRollup[2];
    public PlanetUnitHumanRollup[] PlayerUnits = new PlanetUnitHumanRollup[10];
    public Dictionary<ForegroundObjectAnimator, ForegroundObjectAnimatorDisplay> IntelSummaryTopIndex = new Dictionary<ForegroundObjectAnimator, ForegroundObjectAnimatorDisplay>();
    public List<ForegroundObjectAnimatorDisplay> IntelSummaryTopList = new List<ForegroundObjectAnimatorDisplay>();
    public Dictionary<ForegroundObjectAnimator, ForegroundObjectAnimatorDisplay> IntelSummaryBottomIndex = new Dictionary<ForegroundObjectAnimator, ForegroundObjectAnimatorDisplay>();
    public List<ForegroundObjectAnimatorDisplay> IntelSummaryBottomList = new List<ForegroundObjectAnimatorDisplay>();
    public List<string> ClickablePresenceAlertLocaValues = new List<string>();
    public List<string> NonClickablePresenceAlertLocaValues = new List<string>();
    /// <summary>
    /// The layout code walks this list to find neighbours and to build the link lines used in
    /// collision tests. Being readonly stops the list reference from being replaced, but its
    /// contents can still change.
    /// </summary>
    public readonly List<Planet> LinkedPlanets = new List<Planet>();
    public List<InboundWave> InboundWaves = new List<InboundWave>();
    private int[] playerIncomingWaveCount = new int[10];
    private int LastSummaryGenerationSecond = -1;
    public int[] PlanetPriorities = new int[10];
    public int[] PlanetPriorityLastSetBy = new int[10];
    public bool IsFindSelected = true;
    public FInt AttackingShipsStrengthSim = Mat.Zero;
    public FInt LastThreatShipsStrengthSim = Mat.Zero;
    public FInt LastAIMilitaryStrengthSim = Mat.Zero;
    public FInt LastAINonTransportedMilitaryStrengthSim = Mat.Zero;
    public FInt LastAIMilitaryStrengthForPurposesOfHumanFriendlyMinorFactionSim = Mat.Zero;
    public FInt LastHumanMilitaryStrengthSim = Mat.Zero;
    public FInt LastWaitingAIThreatSim = Mat.Zero;
    public FInt NextThreatShipsStrengthSim = Mat.Zero;
    public FInt NextAIMilitaryStrengthSim = Mat.Zero;
    public FInt NextAINonTransportedMilitaryStrengthSim = Mat.Zero;
    public FInt NextAIMilitaryStrengthForPurposesOfHumanFriendlyMinorFactionSim = Mat.Zero;
    public FInt NextHumanMilitaryStrengthSim = Mat.Zero;
    public FInt NextWaitingAIThreatSim = Mat.Zero;
    public FInt CurrentStarshipGuardianReinforcementBalance = Mat.Zero;
    public FInt CurrentFleetshipReinforcementBalance = Mat.Zero;
    public FInt CurrentExperimentalReinforcementBalance = Mat.Zero;
    public FInt HackingResponseSecondsToDoAfterProvocationEnds = Mat.Zero;
    public int DistanceFromHiddenExodianBlade = -1;
    public float RotationSpeed = 0.72f;
    public List<int> LinkedPlanetIds = new List<int>();
    private readonly ZenmevelSparseLookup<int, ZenmevelPoint> tempComputed_GetNonCommandStationWaitPoint = ZenmevelSparseLookup<int, ZenmevelPoint>.Create();

    public Planet(int PlanetNumber, int GalaxyNonCenterX, int GalaxyNonCenterY, PlanetType Type, int ImageTypeAddendum, bool DoFullInit)
    {
        this.Type = Type;
        this.ImageTypeAddendum = ImageTypeAddendum;
        // Turns the non-center coordinates passed in into a center by adding 16 on each axis; for
        // example, (100, 200) is stored as (116, 216).
        GalaxyLocationOriginalCenter = ZenmevelPoint.Create(GalaxyNonCenterX + 16, GalaxyNonCenterY + 16);
        FgPlayerUnits = new List<ForegroundObject>();
        FgColdStorageUnits = new List<ForegroundObject>();
        FgColdStorageDangerousUnits = new List<ForegroundObject>();
        FgColdStorageExtendedMobileMilitary = new List<ForegroundObject>();
        FgMetalHarvesters = new List<ForegroundObject>();
        FgMetalProducers = new List<ForegroundObject>();
        FgOtherResources = new List<ForegroundObject>();
        FgHarvesters = new List<ForegroundObject>();
        FgEnergyProducers = new List<ForegroundObject>();
        FgEnergyCollectors = new List<ForegroundObject>();
        FgMatterConverters = new List<ForegroundObject>();
        FgPlanetaryCloakers = new List<ForegroundObject>();
        FgWarpGates = new List<ForegroundObject>();
        FgWarpGatesWave = new List<ForegroundObject>();
        FgWarpGatesReinforce = new List<ForegroundObject>();
        FgAlarms = new List<ForegroundObject>();
        FgNonWormholeNonSpecialForcesGuardPosts = new List<ForegroundObject>();
        FgMiningGolems = new List<ForegroundObject>();
        FgRebellingColonies = new List<ForegroundObject>();
        FgTraders = new List<ForegroundObject>();
        FgDevourers = new List<ForegroundObject>();
        FgEventFlareCreators = new List<ForegroundObject>();
        FgWarpJammers = new List<ForegroundObject>();
        FgGravityDrills = new List<ForegroundObject>();
        FgCapturablesBad = new List<ForegroundObject>();
        FgCapturablesGood = new List<ForegroundObject>();
        CommandPosts = new List<ForegroundObject>();
        FgFoldouts = new List<ForegroundObject>();
        FgAIWormholes = new List<ForegroundObject>();
        FgAICommandShieldingGuardPosts = new List<ForegroundObject>();
        FgAIBarracks = new List<ForegroundObject>();
        FgExperienceGainingUnits = new List<ForegroundObject>();
        FgPerPlanetShipCapUnits = new List<ForegroundObject>();
        FgBugsForBugsprayPurposesUnits = new List<ForegroundObject>();
        FgAITachyonJammers = new List<ForegroundObject>();
        FgAITractorJammers = new List<ForegroundObject>();
        FgAIGravityJammers = new List<ForegroundObject>();
        FgAIForcefieldJammers = new List<ForegroundObject>();
        FgAISupplyJammers = new List<ForegroundObject>();
        FgShowdownDevices = new List<ForegroundObject>();
        FgDesignBackupServers = new List<ForegroundObject>();
        FgCanBeSabotagedUnits = new List<ForegroundObject>();
        FgNomadBeacons = new List<ForegroundObject>();
        FgWarpRelays = new List<ForegroundObject>();
        FgExodianBlades = new List<ForegroundObject>();
        FgSpireHubs = new List<ForegroundObject>();
        this.PlanetNumber = PlanetNumber;
        FgOther = new List<OtherObject>();
        FgOtherMoving = new List<OtherObject>();
        FgOtherShotsExplosions = new List<OtherObject>();
        FgEnergyCapsules = new List<OtherObject>();
        FgWormholes = new List<OtherObject>();
        FgResources = new List<OtherObject>();
        // Holds references to the two lists just created, not copies. It must be built after them,
        // and if either field is later given a new list, this array keeps pointing at the old one.
        AllUnitLists = new List<ForegroundObject>[] { FgPlayerUnits, FgColdStorageUnits };
        // Loops over the length of LastKnownControllingPlayers but also writes the two priority
        // arrays, so all three must keep the same length. Each slot starts at -1.
        for (int i = 0; i < LastKnownControllingPlayers.Length; i++)
        {
            LastKnownControllingPlayers[i] = -1;
            PlanetPriorities[i] = -1;
            PlanetPriorityLastSetBy[i] = -1;
        }
        // Runs only after every list and array above exists.
        if (DoFullInit)
            InitializeDependentVariables();
    }

    /// <summary>
    /// Static, so one set of images serves every Planet instance; each starts null.
    /// </summary>
    public static GameImage GalaxyImage = null;
    public static GameImage GalaxyMaskImage = null;
    public static GameImage GalaxyHomeImage = null;
    public static GameImage GalaxyHomeMaskImage = null;
    public static GameImage GalaxySmallImage = null;
    public static GameImage GalaxyOffroadImage = null;
    public static GameImage GalaxyOffroadSmallImage = null;
    public static GameImage GalaxyNomadImage = null;
    public static GameImage GalaxyNomadMaskImage = null;
    public static GameImage GalaxyNomadSmallImage = null;
    public static GameImage GalaxyDestroyedImage = null;
    public static GameImage ShipIconImage = null;
    public static GameImage ShipIconBorderImage = null;
    public static GameImage StarshipIconImage = null;
    public static GameImage StarshipIconBorderImage = null;
    public static GameImage WarpIconImage = null;
    public static GameImage WarpIconBorderImage = null;
    public static GameImage WarpAndShipIconImage = null;
    public static GameImage WarpAndShipIconBorderImage = null;
    public static GameImage WarpAndStarshipIconImage = null;
    public static GameImage WarpAndStarshipIconBorderImage = null;
    public static int GalaxyRadius = 12;
    private Dictionary<ShipType, ShipCountData> WorkingShipCountData = new Dictionary<ShipType, ShipCountData>();
    private List<ShipCountData> WorkingShipCountList = new List<ShipCountData>();
    private Dictionary<int, ShipLevelCountData> WorkingShipLevelCountData = new Dictionary<int, ShipLevelCountData>();
    private List<ShipLevelCountData> WorkingShipLevelCountList = new List<ShipLevelCountData>();
    public static string[] PlanetNameSyllables = new string[] { "xi", "xu", "nu", "wa", "ne", "ver", "nei", "sho", "shu", "chu", "chr", "isi", "ini", "ar", "qa", "qu", "tin", "to", "ock", "tic", "shlo", "urn", "burn", "fen", "fu", "fi", "ifi", "iji", "onno", "has", "ha", "he", "has", "ges", "gar", "gin", "fo", "quon", "er", "plu", "udon", "rex", "ly", "asi", "asno", "zup", "zor", "wep", "wig", "gin", "jo", "ban", "la", "lo", "lin", "lik", "gor", "da", "do", "di", "de", "du", "de", "au", "ai", "ao", "ae", "ra", "re", "rae", "ri", "ro", "yo", "yi", "ye", "yae", "uo", "mb", "so", "si", "se", "suo", "sa", "co", "cu", "ci", "ce", "cen", "me", "ma", "mu", "mi", "bu", "ba", "bo", "bi", "vil", "kin", "kil", "swo", "mel", "mic", "mik", "mich", "mar", "et", "des", "tol", "mond", "vin", "var", "char", "as", "os", "is", "ael", "ca", "rin", "ther", "vold", "lu", "lau", "le", "afr", "dor", "dic", "sic", "suc", "ra", "rib", "ro", "po", "ow", "tune", "ick", "loc", "sek", "aeo", "eliu", "lar", "geo", "or", "gio", "ios", "sav", "dis", "bul", "par", "isa", "aid", "din", "ash", "oor", "ori", "rew", "an", "dre", "tho", "mas", "ark", "lea", "ach", "zon", "ama", "ja", "jer", "ji", "je", "jo", "ju", "ko", "ka", "ku", "ki", "ke", "na", "ni", "nu", "no", "pi", "ip", "pe", "pu", "ta", "us", "ur", "uz", "uv", "ub", "un", "um", "ul", "uh", "va", "ve", "vi", "vu", "vo", "wi", "wo", "za", "zi", "hag", "rev", "enan", "tus", "qui", "tch", "haa", "gen", "ti", "pih", "phi", "il", "pan", "dem", "ic", "kal", "zar", "ius", "cau", "tio", "cha", "aos", "adm", "mir", "ral", "now", "ape", "cave", "boat", "ed", "murd", "dur", "murder", "slov", "aki", "arran", "samu", "tether", "tooth", "bark", "bing", "bang", "boom", "yar", "har", "maty", "pira", "yaq", "yun", "hung", "dark", "sharp", "ship", "fall", "moat", "eras", "zing", "lanc", "kill", "way", "road", "door" };
    public static string[] BadNameList = new string[] { "rape" };
    private static string[] AllAltPlanetNames = null;
    public static List<string> CurrentAltPlanetNames = null;
    public static Color[] PlanetPriorityColorsInner = new Color[] { ColorMath.FromRGB(148, 148, 218), ColorMath.FromRGB(141, 141, 225), ColorMath.FromRGB(127, 127, 239), ColorMath.FromRGB(101, 178, 87), ColorMath.FromRGB(83, 205, 61), ColorMath.FromRGB(64, 234, 32), ColorMath.FromRGB(165, 134, 61), ColorMath.FromRGB(194, 145, 32), ColorMath.FromRGB(226, 157, 0), ColorMath.FromRGB(226, 89, 0) };

    /// <summary>
    /// Acts only when the layout index in use equals the number GetLocalPlayerNumber returns for
    /// the UI player. It then always targets that layout with network sync on; otherwise it returns
    /// without changing anything.
    /// </summary>
    public void DisplayOnly_MoveAlternateLayoutPositionTo(ZenmevelPoint NewPoint, bool ForceChange)
    {
        if (Game.Instance.IndexOfAlternateGalaxyLayoutViewInUseByLocalPlayer != Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor))
            return;
        DisplayOnly_MoveAlternateLayoutPositionTo(Game.Instance.IndexOfAlternateGalaxyLayoutViewInUseByLocalPlayer, NewPoint, true, ForceChange);
    }

    /// <summary>
    /// An out-of-range index or an unchanged point returns before anything else, so ForceChange
    /// cannot bypass either check. Forcing skips only the bounds check. Once the point is stored, a
    /// sync request sends the layout index, the planet number and the scaled X and Y.
    /// </summary>
    public void DisplayOnly_MoveAlternateLayoutPositionTo(int LayoutIndex, ZenmevelPoint NewPoint, bool NeedsSyncAcrossNetwork, bool ForceChange)
    {
        if (LayoutIndex < 0 || LayoutIndex >= DisplayOnly_MAX_ALTERNATE_GALAXY_LAYOUTS)
            return;
        // An identical point stops here, so repeating the same move sends no second command.
        if (DisplayOnly_AlternateGalaxyLayoutLocationCenters[LayoutIndex].X == NewPoint.X && DisplayOnly_AlternateGalaxyLayoutLocationCenters[LayoutIndex].Y == NewPoint.Y)
            return;
        // Converts the scaled clipping margin to layout units. With WidthScaleFGalaxy at 2, the
        // left margin becomes 44 / 2 = 22.
        int widthClippingOffset = (DisplayOnly_GALAXY_MAP_CLIPPING_OFFSET / Game.Instance.WidthScaleFGalaxy).IntValue;
        int heightClippingOffset = (DisplayOnly_GALAXY_MAP_CLIPPING_OFFSET / Game.Instance.HeightScaleFGalaxy).IntValue;
        // A failed bounds check leaves the stored point unchanged and sends nothing.
        if (!ForceChange && !DisplayOnly_IsPointWithinGalaxyMapBounds(NewPoint, widthClippingOffset, heightClippingOffset))
            return;
        DisplayOnly_AlternateGalaxyLayoutLocationCenters[LayoutIndex] = NewPoint;
        if (NeedsSyncAcrossNetwork)
        {
            GameCommand command = GameCommand.Create(GameCommandType.UpdateAlternateGalaxyLayout, false);
            // Multiplies the coordinates by the same scales the margins were divided by, then
            // reduces them to ints with IntValue. For example, (100, 50) with width scale 2 and
            // height scale 1.5 is sent as 200 and 75.
            command.Fill(new object[] { LayoutIndex, PlanetNumber, (NewPoint.X * Game.Instance.WidthScaleFGalaxy).IntValue, (NewPoint.Y * Game.Instance.HeightScaleFGalaxy).IntValue });
            Game.Instance.RequestGameCommand(command);
        }
    }

    /// <summary>
    /// The lower limits come from the scaled clipping offsets, while the upper limits of 984 and
    /// 726 are fixed. Both ends are inclusive, so a point exactly on a limit passes.
    /// </summary>
    private static bool DisplayOnly_IsPointWithinGalaxyMapBounds(ZenmevelPoint PointToCheck, int widthClippingOffset, int heightClippingOffset)
    {
        if (PointToCheck.X < widthClippingOffset || PointToCheck.Y < heightClippingOffset)
            return false;
        if (PointToCheck.X > 984)
            return false;
        if (PointToCheck.Y > 726)
            return false;
        return true;
    }

    /// <summary>
    /// Compares this planet's effective center with that of every other planet, skipping only
    /// obstacles and this planet itself. It reports a clash as soon as one approximate distance
    /// falls under 20.
    /// </summary>
    private bool DisplayOnly_IsWithinCollisionRadiusOfOthers()
    {
        foreach (Planet otherPlanet in Game.Instance.planets)
        {
            if (otherPlanet.IsObstacle || otherPlanet == this)
                continue;
            if (Mat.ApproxDistanceBetweenPointsFast(DisplayOnly_EffectiveGalaxyLocationCenter, otherPlanet.DisplayOnly_EffectiveGalaxyLocationCenter, 40) < 20)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Returns true when any line passes within a circle of radius 20 around this planet's
    /// effective center. An empty set returns false.
    /// </summary>
    private bool DisplayOnly_IsWithinCollisionRadiusOfAnyLineInSet(List<RefPair<ZenmevelPoint, ZenmevelPoint>> Lines)
    {
        foreach (RefPair<ZenmevelPoint, ZenmevelPoint> line in Lines)
        {
            if (Mat.LineIntersectsCircle(line.LeftItem, line.RightItem, DisplayOnly_EffectiveGalaxyLocationCenter, 20))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Works as a breadth-first walk. The queue starts with this planet, and each pass takes the
    /// front planet, places its unprocessed neighbours, queues them and marks the front planet
    /// processed. A neighbour with more than two links is neither moved nor queued, so the walk
    /// stops at such hubs and only chains of lightly linked planets are pulled in.
    /// </summary>
    public void DisplayOnly_AlternateLayoutOperation_PullInChains()
    {
        if (Game.Instance.IndexOfAlternateGalaxyLayoutViewInUseByLocalPlayer != Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor))
            return;
        // Computes the margins once for the whole walk from the current galaxy scales.
        int widthClippingOffset = (DisplayOnly_GALAXY_MAP_CLIPPING_OFFSET / Game.Instance.WidthScaleFGalaxy).IntValue;
        int heightClippingOffset = (DisplayOnly_GALAXY_MAP_CLIPPING_OFFSET / Game.Instance.HeightScaleFGalaxy).IntValue;
        List<Planet> planetsToProcess = new List<Planet>();
        List<Planet> processedPlanets = new List<Planet>();
        planetsToProcess.Add(this);
        // Caps the retries for one neighbour. Past the cap, the neighbour keeps its last tried
        // point even if that point still clashes.
        int maxAttempts = 10000;
        while (planetsToProcess.Count > 0)
        {
            Planet currentPlanet = planetsToProcess[0];
            // Restarts at 40 for each front planet but is not reset between that planet's
            // neighbours. For example, if the first neighbour fits at 40, the second is first
            // tried at 40 plus one random step.
            int radius = 40;
            // Gathers the link lines once per front planet, from the effective centers at that
            // moment. Neighbours moved later in the same pass are therefore tested against lines
            // drawn from their earlier positions.
            List<RefPair<ZenmevelPoint, ZenmevelPoint>> collisionLines = DisplayOnly_GetCurrentCollisionLines();
            for (int i = 0; i < currentPlanet.LinkedPlanets.Count; i++)
            {
                Planet linkedPlanet = currentPlanet.LinkedPlanets[i];
                // Skips only planets already marked processed.
                if (processedPlanets.Contains(linkedPlanet))
                    continue;
                if (linkedPlanet.LinkedPlanets.Count > 2)
                    continue;
                DisplayOnly_PlacePlanetOnRandomPointAtRadius(currentPlanet, linkedPlanet, radius);
                // Grows the radius after every placement, so each retry uses a slightly wider
                // circle.
                radius += Configuration.NonSimRandom.Next(1, 4);
                int attempts = 0;
                // Accepts a try only when it lies inside the map margins and is at least 20 away
                // from other planets and from every gathered link line.
                while (!DisplayOnly_IsPointWithinGalaxyMapBounds(linkedPlanet.DisplayOnly_EffectiveGalaxyLocationCenter, widthClippingOffset, heightClippingOffset) ||
                    linkedPlanet.DisplayOnly_IsWithinCollisionRadiusOfOthers() ||
                    linkedPlanet.DisplayOnly_IsWithinCollisionRadiusOfAnyLineInSet(collisionLines))
                {
                    DisplayOnly_PlacePlanetOnRandomPointAtRadius(currentPlanet, linkedPlanet, radius);
                    radius += Configuration.NonSimRandom.Next(1, 4);
                    attempts++;
                    if (attempts > maxAttempts)
                        break;
                }
                // Queues the neighbour even when the retry cap was hit, so its own neighbours are
                // still placed around wherever it ended up.
                planetsToProcess.Add(linkedPlanet);
            }
            // Remove takes out the first match, which is the front entry just handled.
            planetsToProcess.Remove(currentPlanet);
            processedPlanets.Add(currentPlanet);
        }
    }

    private void DisplayOnly_PlacePlanetOnRandomPointAtRadius(Planet StationaryPlanet, Planet PlanetToPlace, int Radius)
    {
        // The random point is taken around the stationary planet's effective center and then
        // converted from screen to galaxy-map coordinates before it is stored. The move is not
        // forced, so a point outside the map bounds is not stored and the layout slot keeps its
        // old position. The effective center is set to the tried point so the caller can test it.
        ZenmevelPoint screenPoint = Mat.GetRandomPointFromCircleCenter(Configuration.NonSimRandom, StationaryPlanet.DisplayOnly_EffectiveGalaxyLocationCenter, Radius, Radius, false);
        // Uses the two-argument overload, so the local-player check applies and any stored point
        // is also requested as a sync command.
        PlanetToPlace.DisplayOnly_MoveAlternateLayoutPositionTo(Game.Instance.ComputeInGameGalaxyMapPointFromScreenPoint(screenPoint), false);
        PlanetToPlace.DisplayOnly_EffectiveGalaxyLocationCenter = screenPoint;
    }

    /// <summary>
    /// Builds one line for each entry in each planet's LinkedPlanets, with both endpoints taken
    /// from effective centers. A link listed on both of its planets yields two lines over the same
    /// span.
    /// </summary>
    private static List<RefPair<ZenmevelPoint, ZenmevelPoint>> DisplayOnly_GetCurrentCollisionLines()
    {
        List<RefPair<ZenmevelPoint, ZenmevelPoint>> lines = new List<RefPair<ZenmevelPoint, ZenmevelPoint>>();
        foreach (Planet planet in Game.Instance.planets)
        {
            foreach (Planet linkedPlanet in planet.LinkedPlanets)
            {
                RefPair<ZenmevelPoint, ZenmevelPoint> line = new RefPair<ZenmevelPoint, ZenmevelPoint>(planet.DisplayOnly_EffectiveGalaxyLocationCenter, linkedPlanet.DisplayOnly_EffectiveGalaxyLocationCenter);
                lines.Add(line);
            }
        }
        return lines;
    }
}
