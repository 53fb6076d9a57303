/*
 * Holds the user's option values in memory and keeps them on disk as two line-based text files,
 * settings.dat and inputbindings.dat, each with a .bak copy beside it. Property setters for
 * volumes and nebula alpha keep derived float values in step, so readers get ready-made 0-to-1
 * multipliers. SaveToDisk serializes the object through WriteStateToStringBuilder and
 * WriteInputBindingsStateToStringBuilder. LoadFromDisk reads the files back through
 * DeserializeFromLines and DeserializeInputBindingsStateFromLines, falling back to the backup and
 * then to constructor defaults. Two lists are built lazily, each read once from an optional text
 * file in the working directory, and they answer per-type suppression queries.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A storage place for settings the user has
/// access to. Saves to disk.
/// </summary>
public partial class GameSettings
{
    #region Zoom constants (must be below 100)
    /// <summary>
    /// DEFAULT_ZOOM_INCREMENTS seeds ZoomIncrements, and DEFAULT_ZOOM_SPEED seeds both
    /// MouseWheelZoomSpeed and KeyboardZoomSpeed; values loaded from settings.dat replace them.
    /// </summary>
    public const int DEFAULT_ZOOM_INCREMENTS = 20;
    public const int DEFAULT_ZOOM_SPEED = 10;
    #endregion

    /// <summary>
    /// Static prefix inserted between the application data folder and each file name, so every path
    /// built here shares it. With a value of x the files become xsettings.dat, xsettings.bak,
    /// xinputbindings.dat and xinputbindings.bak. The prefix is not itself saved.
    /// </summary>
    public static string FileAddendum = string.Empty;
    /// <summary>
    /// Fallback name for UpdateCheckFilenameWithoutExtension. The writer omits that key while the
    /// two match, and the reader restores this value when a loaded name holds any character that is
    /// not a letter or digit.
    /// </summary>
    public const string Default_UpdateCheckFilenameWithoutExtension = "AIWarBetaUpdates4";

    private const double MIN_VOL = -5000d;

    #region settings
    /// <summary>
    /// Most fields in this region round-trip through WriteStateToStringBuilder and
    /// DeserializeFromLines under a key in each. A field persists only if both a writer line and a
    /// matching switch case exist; otherwise it returns to its constructed value on every load.
    /// </summary>
    public bool DisableHoldShiftToMultiPlace = false;
    public bool TreatLeftAndRightModifiersAsSeparateKeys = false;
    public bool DisableGravWellDisplay = false;
    public bool ShowScoreByDefault = true;
    public bool AllowEdgePanning = true;
    public bool DisablePauseOnLostFocus = false;
    public bool DisableDangerousEventAutoPause = false;
    public bool EnableAdvancedLogging = false;
    public bool EnableReinforcementLogging = false;
    public bool EnableEdgeScrollingDebugging = false;
    public bool CompressSavegames = true;
    public bool ShowBuildMenuForModularShipsInsteadOfShipDesignButton = false;
    public bool DisableSound = false;
    public bool DisableMusic = false;
    public bool SortShipTextures = false;
    private const int DEFAULT_ICON_GROUPING_DISTANCE = 12;
    /// <summary>
    /// LoadFromDisk derives IconGroupingLeaveGroupThreshold (twice this value) and
    /// IconGroupingJumpToGroupThreshold (equal to it) from the loaded value.
    /// </summary>
    public int IconGroupingDistance = DEFAULT_ICON_GROUPING_DISTANCE;
    public bool KeepPlayingMusicWhilePaused = true;
    public bool AutomaticallyCheckForUpdates = true;
    public bool UseTBSFriendlyPause = true;
    public bool RestoreZoomWhenActivatingControlGroup = false;
    public bool ZoomInHotkeysCenterOnCursor = false;
    public bool SnapCursor = true;
    public bool SizeWindow = false;
    /// <summary>
    /// The constructor overwrites these window and fullscreen sizes with Screen.currentResolution,
    /// and a saved value then replaces that.
    /// </summary>
    public int WindowWidth = 1024;
    public int WindowHeight = 768;
    public bool IsFullscreen = true;
    public int FullscreenWidth = 1024;
    public int FullscreenHeight = 768;
    /// <summary>
    /// Has no initializer. The constructor fills it from Screen.currentResolution.refreshRate
    /// before any saved value is applied.
    /// </summary>
    public int FullscreenPreferredRefreshRate;
    public bool ShowFPSInChatLog = false;
    public bool ReversePanSpeed = false;
    public bool ReverseZoomSpeed = false;
    public bool AlwaysShowPlanetNames = false;
    public bool AlwaysDisplayWormholeNamesTopmost = false;
    /// <summary>
    /// Persisted under the key ShowFirepowerInsteadOfShipCountsInResourceBar rather than its own
    /// name. The writer and reader both use that key, so renaming one side without the other drops
    /// the setting on load.
    /// </summary>
    public bool ShowStrengthInsteadOfShipCountsInResourceBar = false;
    public bool OmitMarkINumerals = false;
    public bool ShowIntelSummaryByCursor = false;
    public bool HideShipBarsInFarZoom = false;
    public bool ShowShipRechargeBars = false;
    public bool ShowMinimapBoxOnTopOfShipBlips = false;

    /// <summary>
    /// Profiles are written in list order, joined by '|'. After LoadFromDisk has picked
    /// CurrentProfile, they are sorted by PlayerName through PlayerProfileComparison.
    /// </summary>
    public List<PlayerProfile> PlayerProfiles = new List<PlayerProfile>();
    /// <summary>
    /// Only meaningful around a save. WriteStateToStringBuilder sets it to CurrentProfile's
    /// position before writing it. LoadFromDisk uses it to pick CurrentProfile, then resets it to
    /// -1 because the following sort changes positions.
    /// </summary>
    public int CurrentProfileIndex = -1;

    //last shared settings
    public int LastMapSeed;
    public int LastNumberOfPlanets = 80;
    /// <summary>
    /// Enum-valued settings such as this one are saved as their integer value and cast back on load
    /// without a range check, so renumbering an enum changes what an existing saved file means.
    /// </summary>
    public ShipDifficulty LastShipDifficulty = ShipDifficulty.Simple;
    public CombatStyle LastCombatStyle = CombatStyle.Normal;
    public MapStyle LastMapStyle = MapStyle.Simple;
    public CampaignType LastCampaignType = CampaignType.Conquest;
    public bool LastShowSaveLoadByDate = false;
    public bool LastEnableCheats = false;
    public GalaxyDisplayMode LastGalaxyDisplay = GalaxyDisplayMode.Planets;
    public int AutosaveInterval = 10;
    public bool KeepAutosaves = false;

    /// <summary>
    /// Saved and loaded under LastAI1Handicap and LastAI2Handicap as plain integers; no range is
    /// enforced here.
    /// </summary>
    public int LastAI1Handicap = 0;
    public int LastAI2Handicap = 0;

    public bool SubmitHighScoresToSteam = false;

    public bool DisableStarfields = false;
    public bool DisableNebulae = false;
    public bool DisablePlanetDisplay = false;
    public bool DisableJunkRockDisplay = false;
    public bool HideShots = false;
    public bool HideExplosions = false;
    public bool DisableDamagedShipSmoke = false;
    public bool DisableBoostLines = false;
    public bool DisableForceFieldRotation = false;
    public bool SkipBatchNetworkSending = false;
    public bool SuppressMidgameMemoryTrimming = false;
    public bool ReduceVisualStimulation = false;

    public int ShowVersionWarning = 0;
    
    #endregion

    #region but these are calculated
    /// <summary>
    /// Not written to disk. LoadFromDisk resolves it from the saved CurrentProfileIndex, and
    /// CurrentPlayerName and CurrentPreferredColor fall back to fixed values while it is null.
    /// </summary>
    public PlayerProfile CurrentProfile = null;
    /// <summary>
    /// Derived 0-to-1 multipliers, each rewritten by the matching volume setter. All of them except
    /// EffectiveMusicVolume also include the master multiplier. Assign through the properties, not
    /// these fields, or they drift from the integer volumes.
    /// </summary>
    public float EffectiveWeaponVolume, EffectiveExplosionVolume, EffectiveVoiceVolume, EffectiveInterfaceVolume, EffectiveShipSoundsVolume,
        EffectiveAlertsVolume, EffectiveMusicVolume;
    #endregion


    #region specific logic for certain things
    /// <summary>
    /// Stays null until the first IsAITypeDisabled call, so the file is read at most once per
    /// GameSettings instance; later edits to the file are not seen.
    /// </summary>
    private List<AIType> DisabledAITypes = null; //this is a list of AI types that have been disabled by the user -- read from the file disabledaitypes.txt
    /// <summary>
    /// Tests every line of the file against the name of each AIType value. A line must equal the
    /// name exactly, with no trimming or case folding, and a name repeated on two lines is added
    /// twice. A missing file or a failed read leaves the list empty but non-null, so no retry
    /// happens.
    /// </summary>
    private void PrepareDisabledAITypesList()
    {
        if (this.DisabledAITypes == null)
        {
            this.DisabledAITypes = new List<AIType>();
            // CurrentDirectory is concatenated without a separator, so it must already end with
            // one for this path to point inside that directory.
            string file = Configuration.CurrentDirectory + "disabledaitypes.txt";
            if (File.Exists(file) == true)
            {
                try
                {
                    string[] toParse = File.ReadAllLines(file);
                    foreach (string line in toParse)
                    {
                        // Comparing with ToString() of each value means only declared names match;
                        // a line holding a number matches nothing.
                        foreach (AIType type in Enum.GetValues(typeof(AIType)))
                        {
                            if (line == type.ToString())
                            {
                                this.DisabledAITypes.Add(type);
                            }
                        }
                    }
                }
                catch
                {
                    //no need to taint everything
                }
            }
        }
    }
    /// <summary>
    /// Prepares the list on the first call, then answers with a linear Contains. With an absent or
    /// empty file, every AI type reports false.
    /// </summary>
    public bool IsAITypeDisabled( AIType aiType )
    {
        if (this.DisabledAITypes == null)
            PrepareDisabledAITypesList();
        return this.DisabledAITypes.Contains( aiType );
    }

    /// <summary>
    /// Backing percentage for NebulaAlpha. Writing it directly would skip the update of
    /// EffectiveNebulaAlpha, so the constructor and loader go through the property.
    /// </summary>
    private int nebulaAlpha = 80;

    #region nebula stuff
    /// <summary>
    /// Stored as a whole percentage and saved under the key nebulaAlpha.
    /// </summary>
    public int NebulaAlpha //percentage
    {
        get
        {
            return this.nebulaAlpha;
        }
        set
        {
            this.nebulaAlpha = value;
            // Keeps the float form in step; for example, 60 gives 0.6. Values outside 0 to 100
            // pass through unchecked.
            EffectiveNebulaAlpha = (float)this.NebulaAlpha / 100.0f;
        }
    }
    /// <summary>
    /// Starts at 1 from its initializer, but the constructor's NebulaAlpha = 60 sets it to 0.6
    /// before any caller sees the object.
    /// </summary>
    public float EffectiveNebulaAlpha = 1;
    #endregion

    /// <summary>
    /// Uses the same one-time loading as DisabledAITypes: null means the file has not been read
    /// yet.
    /// </summary>
    private List<ForegroundObjectType> FGObjectTypesWithDisabledExplosionSounds = null; //this is a list of things that completely skip playing explosion sounds. Place the strings in the file named ExplosionNoiseSuppression.txt if it's present

    /// <summary>
    /// Reads ExplosionNoiseSuppression.txt once, matching each line exactly against
    /// ForegroundObjectType names. Whenever the file exists, it also writes a summary to the debug
    /// log, even when the read failed; in that case the reported count is zero.
    /// </summary>
    void PrepareFGObjectTypesWithDisabledExplosionSoundsList()
    {
        if ( this.FGObjectTypesWithDisabledExplosionSounds == null )
        {
            this.FGObjectTypesWithDisabledExplosionSounds = new List<ForegroundObjectType>();
            string filepath = Configuration.CurrentDirectory + "ExplosionNoiseSuppression.txt";
            if ( File.Exists( filepath ) == true )
            {
                try
                {
                    string[] lines = File.ReadAllLines( filepath );
                    foreach ( string line in lines )
                    {
                        foreach (ForegroundObjectType val in Enum.GetValues(typeof(ForegroundObjectType)))
                        {
                            if ( line == val.ToString() )
                            {
                                FGObjectTypesWithDisabledExplosionSounds.Add( val );
                            }
                        }
                    }
                } catch
                {

                }

                // The summary gives the count followed by one recognized name per line. Unmatched
                // lines are left out, so comparing the log with the file shows which names were
                // ignored.
                ZenmevelCharacterBuffer buffer = new ZenmevelCharacterBuffer();
                buffer.Add("ExplosionNoiseSuppression.txt found and parsed, ").Add(FGObjectTypesWithDisabledExplosionSounds.Count).Add(" types recognized and added to list:").Add(Environment.NewLine);
                foreach ( ForegroundObjectType val in FGObjectTypesWithDisabledExplosionSounds )
                {
                    buffer.Add(val.ToString()).Add(Environment.NewLine);
                }
                ZenmevelDebugging.ZenmevelDebugLog( buffer.ToString(), Verbosity.Silent );
            }
        }
    }
    /// <summary>
    /// Triggers the one-time file read on the first call, then answers by Contains on the cached
    /// list.
    /// </summary>
    public bool GetDoesForegroundObjectTypeHaveExplosionSoundSuppressed( ForegroundObjectType ObjectType )
    {
        if ( FGObjectTypesWithDisabledExplosionSounds == null )
            PrepareFGObjectTypesWithDisabledExplosionSoundsList();

        return this.FGObjectTypesWithDisabledExplosionSounds.Contains( ObjectType );
    }


    /// <summary>
    /// Version strings are persisted verbatim. A value containing ':' is cut at that character on
    /// load, because DeserializeFromLines keeps only the text between the first and second colon.
    /// </summary>
    public string LastFoundAIWarVersion = string.Empty;
    public string LastFoundBetaVersion = string.Empty;
    public string LastFoundZenithVersion = string.Empty;
    public string UpdateCheckFilenameWithoutExtension = Default_UpdateCheckFilenameWithoutExtension;

    /// <summary>
    /// The initializers use the default distance, giving 24 and 12. LoadFromDisk recomputes both
    /// from IconGroupingDistance, so a loaded distance of 15 yields 30 and 15. Changing
    /// IconGroupingDistance later does not update them in this class.
    /// </summary>
    public int IconGroupingLeaveGroupThreshold = DEFAULT_ICON_GROUPING_DISTANCE * 2;
    public int IconGroupingJumpToGroupThreshold = DEFAULT_ICON_GROUPING_DISTANCE;

    #region Volumes
    /// <summary>
    /// Master level as a fraction, multiplied into every effective volume except music. It starts
    /// at 1 while masterSoundVolume starts at 75, and only the MasterSoundVolume setter brings the
    /// two in line. A freshly constructed object therefore reports channel volumes unscaled by the
    /// master until that setter runs.
    /// </summary>
    private float masterVolumeMultiplier = 1f;
    private int masterSoundVolume = 75;
    /// <summary>
    /// Saved under the key masterSoundVolume2 and read back through this setter.
    /// </summary>
    public int MasterSoundVolume
    {
        get
        {
            return masterSoundVolume;
        }
        set
        {
            this.masterSoundVolume = value;
            this.masterVolumeMultiplier = (float)this.masterSoundVolume / 100.0f;
            // Each channel is assigned to itself only to rerun its setter, which recomputes the
            // effective value with the new multiplier. Music is absent because its effective value
            // ignores the master. A newly added master-scaled channel must be listed here too, or
            // it keeps the old scaling.
            this.WeaponVolume = this.WeaponVolume;
            this.ExplosionVolume = this.ExplosionVolume;
            this.VoiceVolume = this.VoiceVolume;
            this.InterfaceVolume = this.InterfaceVolume;
            this.ShipSoundsVolume = this.ShipSoundsVolume;
            this.AlertsVolume = this.AlertsVolume;
        }
    }
    /// <summary>
    /// Default percentages. The constructor applies every channel default through the setters;
    /// MASTER_SOUND_DEFAULT equals the masterSoundVolume initializer.
    /// </summary>
    public const int MASTER_SOUND_DEFAULT = 75;
    public const int MUSIC_DEFAULT = 90;
    public const int WEAPON_DEFAULT = 70;
    public const int EXPLOSION_DEFAULT = 80;
    public const int VOICE_DEFAULT = 98;
    public const int INTERFACE_DEFAULT = 95;
    public const int SHIPSOUNDS_DEFAULT = 70;
    public const int ALERTS_DEFAULT = 80;

    /// <summary>
    /// The backing percentages match the default constants. The setters below are the only place
    /// the effective values are computed.
    /// </summary>
    private int weaponVolume = 70;
    public int WeaponVolume
    {
        get
        {
            return this.weaponVolume;
        }
        set
        {
            this.weaponVolume = value;
            // Percent times master fraction: weapon 70 with master 75 gives 0.70 times 0.75, which
            // is 0.525.
            this.EffectiveWeaponVolume = (float)this.weaponVolume / 100.0f * this.masterVolumeMultiplier;
        }
    }

    private int explosionVolume = 80;
    public int ExplosionVolume
    {
        get
        {
            return this.explosionVolume;
        }
        set
        {
            this.explosionVolume = value;
            this.EffectiveExplosionVolume = (float)this.explosionVolume / 100.0f * this.masterVolumeMultiplier;
        }
    }

    private int voiceVolume = 98;
    public int VoiceVolume
    {
        get
        {
            return this.voiceVolume;
        }
        set
        {
            this.voiceVolume = value;
            this.EffectiveVoiceVolume = (float)this.voiceVolume / 100.0f * this.masterVolumeMultiplier;
        }
    }

    private int interfaceVolume = 95;
    public int InterfaceVolume
    {
        get
        {
            return this.interfaceVolume;
        }
        set
        {
            this.interfaceVolume = value;
            this.EffectiveInterfaceVolume = (float)this.interfaceVolume / 100.0f * this.masterVolumeMultiplier;
        }
    }

    private int shipSoundsVolume = 70;
    public int ShipSoundsVolume
    {
        get
        {
            return this.shipSoundsVolume;
        }
        set
        {
            this.shipSoundsVolume = value;
            this.EffectiveShipSoundsVolume = (float)this.shipSoundsVolume / 100.0f * this.masterVolumeMultiplier;
        }
    }

    private int alertsVolume = 80;
    public int AlertsVolume
    {
        get
        {
            return this.alertsVolume;
        }
        set
        {
            this.alertsVolume = value;
            this.EffectiveAlertsVolume = (float)this.alertsVolume / 100.0f * this.masterVolumeMultiplier;
        }
    }

    private int musicVolume = 90;
    public int MusicVolume
    {
        get
        {
            return this.musicVolume;
        }
        set
        {
            this.musicVolume = value;
            // Music ignores the master level: 90 gives 0.9 whatever MasterSoundVolume holds.
            this.EffectiveMusicVolume = (float)this.musicVolume / 100.0f;
        }
    }

    #endregion
    #endregion

    #region last game settings
    /// <summary>
    /// Defaults to the third-from-last entry of Player.AvailableColors, and LastAI2Color to the
    /// second-from-last. That array therefore needs at least three entries whenever an instance is
    /// constructed.
    /// </summary>
    public Color LastAI1Color = Player.AvailableColors[Player.AvailableColors.Length - 3];
    /// <summary>
    /// Readonly reference, so loading clears and refills the list instead of replacing it. The
    /// constructor adds one Random_Easier entry, and the saved line must list at least one value
    /// for loading to succeed.
    /// </summary>
    public readonly List<AIType> LastAI1Type = new List<AIType>();
    public int LastAI1Difficulty = 6;

    public FogOfWarType LastFowType = FogOfWarType.Full;

    public Color LastAI2Color = Player.AvailableColors[Player.AvailableColors.Length - 2];
    public readonly List<AIType> LastAI2Type = new List<AIType>();
    public int LastAI2Difficulty = 6;

    /// <summary>
    /// The fixed array lengths bound every index the loader accepts. An index at or beyond 11, 13
    /// or 27 throws inside DeserializeFromLines, which then discards the whole file.
    /// </summary>
    public bool[] LastAIMods = new bool[11];
    public int[] LastFirstAIPlayerPlots = new int[13];
    public int[] LastSecondAIPlayerPlots = new int[13];
    /// <summary>
    /// Unlike the two plot arrays, where only positive slots are saved, every non-negative minor
    /// faction slot is written, zeros included.
    /// </summary>
    public int[] LastAIMinorFactions = new int[27];

    public PerformanceMode LastPerformanceMode = PerformanceMode.High;
    public UnitCapScaleType LastUnitCapScaleType = UnitCapScaleData.Default;
    public int LastAutoAIProgressAmount = 1;
    /// <summary>
    /// The initializer says 5, but the constructor then sets 30, so a new object defaults to 30.
    /// </summary>
    public int LastAutoAIProgressMinutes = 5;

    public bool LastHasCloaking = true;
    public bool LastHasTeleporting = true;
    public bool LastHasHeavyDefense = true;
    public bool LastHasMines = true;
    public bool LastHasParasites = true;
    public bool LastHasStarships = true;
    public bool LastHasTurrets = true;
    public bool LastHasTractorBeams = true;
    public bool LastHasCoreShieldGenerators = true;
    public bool LastHasSwallowers = true;
    public bool LastHasFastDrones = true;
    public bool LastHasDireGuardianLairs = true;
    public bool LastShowsNonScoutedWormholeLinks = true;
    #endregion

    #region adding new things have GameOptionMenu.OptionLoad done
    /// <summary>
    /// Saved under the key LastGalaxyFilter3 as an integer.
    /// </summary>
    public GalaxyDisplayFilter LastGalaxyFilter = GalaxyDisplayFilter.MobileMilitaryUnits;
    #endregion

    /// <summary>
    /// Network port and MTU are saved and read back as plain integers, with no range check here.
    /// </summary>
    public int NetworkPort = 32320;
    public int MaximumTransmissionUnit = 1400;

    /// <summary>
    /// Saved verbatim, but the loader splits on ':', so only the part before any colon in the
    /// stored address survives a reload.
    /// </summary>
    public string LastManualServerIP = string.Empty;

    /// <summary>
    /// Stored on disk as the result of Compressor.CompressStringGZip and restored with
    /// DecompressStringGZip, both called with false as the second argument; the two calls must stay
    /// paired.
    /// </summary>
    public string LicenseKey = string.Empty;
    public string Language = string.Empty;
    /// <summary>
    /// Seven slots. Null or empty slots are not saved, and each saved entry carries its slot
    /// number, so gaps are preserved.
    /// </summary>
    public string[] ExpansionLicenseKeys = new string[7];
    /// <summary>
    /// Saved as a comma list of the indices that are true.
    /// </summary>
    public bool[] ExpansionsDisabled = new bool[7]; //true for expansions that are owned, but disabled

    /// <summary>
    /// Starts from the default bindings. DeserializeInputBindingsStateFromLines only reassigns
    /// bindings named in the file, so unlisted actions keep these defaults.
    /// </summary>
    public InputBindings Bindings = InputBindings.CreateDefaultInputBindings();

    public int ZoomIncrements = DEFAULT_ZOOM_INCREMENTS;
    public int MouseWheelZoomSpeed = DEFAULT_ZOOM_SPEED;
    public int KeyboardZoomSpeed = DEFAULT_ZOOM_SPEED;
    /// <summary>
    /// Multiplied by 80 in BasePanSpeed; the default 4 gives 320.
    /// </summary>
    public int PanLevel = 4;
    /// <summary>
    /// Input to ShowIconsAtLevel, where values above 21 use a smaller step.
    /// </summary>
    public int ShowIconsAt = 21;
    /// <summary>
    /// Older saves holding 100 are pulled to 60 on load; see the FromVersion check in
    /// DeserializeFromLines.
    /// </summary>
    public int NebulaDetail = 60;
    public bool DisableNewTitleScreen = true;
    public int MinimapSize = 1;

    public NetworkSyncSize NetworkSyncSize = NetworkSyncSize.NOver1200;

    public FInt ScenicZoomSpeed = FInt.FromParts(0, 800);

    /// <summary>
    /// Readonly list. Loading adds each '|'-separated entry parsed by
    /// ConstructionTemplate.ReadFromStateString.
    /// </summary>
    public readonly List<ConstructionTemplate> ConstructionTemplates = new List<ConstructionTemplate>();

    public float MouseDoubleClickThreshold = 0.4f;

    /// <summary>
    /// Establishes the defaults for a fresh settings object and the base that DeserializeFromLines
    /// overwrites, so every key absent from a file keeps the value set here. It reads
    /// Screen.currentResolution and Configuration.NonSimRandom, so both must be usable when it
    /// runs.
    /// </summary>
    public GameSettings()
    {
        // Window and fullscreen sizes start at the monitor's current resolution rather than at the
        // field initializers.
        FullscreenWidth = Screen.currentResolution.width;
        FullscreenHeight = Screen.currentResolution.height;
        FullscreenPreferredRefreshRate = Screen.currentResolution.refreshRate;
        WindowWidth = Screen.currentResolution.width;
        WindowHeight = Screen.currentResolution.height;
        
        // Each AI type list gets one entry, which the save format needs in order to load back.
        this.LastAI1Type.Add( AIType.Random_Easier );
        this.LastAI2Type.Add( AIType.Random_Easier );
        // Seed drawn from NonSimRandom with bounds 1 and 2000000001, so each construction can
        // start from a different seed.
        this.LastMapSeed = Configuration.NonSimRandom.Next( 1, 2000000001 );
        this.LastNumberOfPlanets = 80;
        LastFowType = FogOfWarType.Full;
        // Leaves every AI modifier off and every plot and minor faction intensity at 0.
        for ( int i = 0; i < LastAIMods.Length; i++ )
        {
            LastAIMods[i] = false;
        }
        for ( int i = 0; i < LastFirstAIPlayerPlots.Length; i++ )
        {
            LastFirstAIPlayerPlots[i] = 0;
        }
        for ( int i = 0; i < LastSecondAIPlayerPlots.Length; i++ )
        {
            LastSecondAIPlayerPlots[i] = 0;
        }
        for ( int i = 0; i < LastAIMinorFactions.Length; i++ )
        {
            LastAIMinorFactions[i] = 0;
        }
        this.LastShipDifficulty = ShipDifficulty.Simple;
        this.LastCombatStyle = CombatStyle.Normal;
        this.LastUnitCapScaleType = UnitCapScaleData.Default;
        this.LastPerformanceMode = PerformanceMode.High;
        this.LastMapStyle = MapStyle.Simple;
        this.LastCampaignType = CampaignType.Conquest;
        this.LastAutoAIProgressAmount = 1;
        this.LastAutoAIProgressMinutes = 30;
        // Volumes go through the setters so the Effective fields are computed. The master
        // multiplier is still 1 at this point, so, for example, weapon 70 gives 0.7.
        this.WeaponVolume = GameSettings.WEAPON_DEFAULT;
        this.ExplosionVolume = GameSettings.EXPLOSION_DEFAULT;
        this.VoiceVolume = GameSettings.VOICE_DEFAULT;
        this.InterfaceVolume = GameSettings.INTERFACE_DEFAULT;
        this.ShipSoundsVolume = GameSettings.SHIPSOUNDS_DEFAULT;
        this.AlertsVolume = GameSettings.ALERTS_DEFAULT;
        this.MusicVolume = GameSettings.MUSIC_DEFAULT;
        // Sets EffectiveNebulaAlpha to 0.6 through the property.
        this.NebulaAlpha = 60;
    }


    /// <summary>
    /// Orders profiles by PlayerName using string.CompareTo, which is culture-sensitive. It is used
    /// once per load, after CurrentProfile has been chosen.
    /// </summary>
    static Comparison<PlayerProfile> PlayerProfileComparison = new Comparison<PlayerProfile>( ( r1, r2 ) =>
    {
        int result = r1.PlayerName.CompareTo( r2.PlayerName );
        return result;
    } );

    #region derived values
    /// <summary>
    /// Scales the saved integer speed into fixed point: MouseWheelZoomSpeed times FInt.FromParts(0,
    /// 300), so the default 10 gives ten times that value.
    /// </summary>
    public FInt WheelZoomSpeed
    {
        get
        {
            return MouseWheelZoomSpeed * FInt.FromParts( 0, 300 );
        }
    }
    /// <summary>
    /// Same shape for the keyboard, with FInt.FromParts(0, 100) as the per-step factor.
    /// </summary>
    public FInt KeyboardDirectZoomSpeed
    {
        get
        {
            return this.KeyboardZoomSpeed * FInt.FromParts( 0, 100 );
        }
    }
    /// <summary>
    /// PanLevel times 80 in FInt; the default 4 gives 320.
    /// </summary>
    public FInt BasePanSpeed
    {
        get
        {
            return PanLevel * (FInt)80;
        }
    }
    /// <summary>
    /// Converts ShowIconsAt into a level below Mat.One. Every step up to 21 subtracts
    /// FInt.FromParts(0, 33), and each step beyond 21 subtracts only FInt.FromParts(0, 4). With 25,
    /// actual becomes 21 and extra becomes 4, so the result is One minus 21 larger steps minus 4
    /// smaller ones.
    /// </summary>
    public FInt ShowIconsAtLevel
    {
        get
        {
            int actual = ShowIconsAt;
            int extra = ( actual > 21 ? actual - 21 : 0 );
            if ( actual > 21 )
                actual = 21;

            return Mat.One - ( actual * FInt.FromParts( 0, 33 ) ) - ( extra * FInt.FromParts( 0, 4 ) );
        }
    }
    #endregion

    #region setting helper values (e.g., profiles)
    /// <summary>
    /// Returns a fixed placeholder while no profile is selected, so callers need not check
    /// CurrentProfile first.
    /// </summary>
    public string CurrentPlayerName
    {
        get
        {
            if ( this.CurrentProfile == null )
                return "No Name Given!";
            return this.CurrentProfile.PlayerName;
        }
    }
    /// <summary>
    /// Falls back to ColorMath.Blue when no profile is selected.
    /// </summary>
    public Color CurrentPreferredColor
    {
        get
        {
            if ( this.CurrentProfile == null )
                return ColorMath.Blue;
            return this.CurrentProfile.PreferredColor;
        }
    }
    #endregion

    #region save/load
    /// <summary>
    /// Writes settings.dat and then inputbindings.dat in the same sequence: move the existing file
    /// to .bak, build the text, replace .bak with the new text, then replace the main file. Every
    /// file step has its own empty catch, so one failing step does not stop the next. Once both
    /// writes succeed, the .dat and .bak hold identical text.
    /// </summary>
    public void SaveToDisk()
    {
        // Both paths carry the FileAddendum prefix, so different prefixes keep separate sets of
        // files.
        string path = Configuration.GetLocalApplicationDataFolder() + FileAddendum + "settings.dat";
        string intermediate = Configuration.GetLocalApplicationDataFolder() + FileAddendum + "settings.bak";
        try
        {
            //safe saveFile method.  Copy the last "known good" save to .bak
            if (File.Exists(path))
            {
                // File.Move fails when the destination exists, so the old .bak is deleted first.
                if (File.Exists(intermediate))
                {
                    File.Delete(intermediate);
                }
                File.Move(path, intermediate);
            }
        }
        catch { } //this catch is intentional.. if it fails then we just delete the existing file, no big deal


        // The text is built after the move, so the previous settings sit in .bak while
        // serialization runs. If WriteStateToStringBuilder throws, the exception leaves this
        // method with only the .bak present, which LoadFromDisk then reads.
        StringBuilder toSaveTo = new StringBuilder();
        WriteStateToStringBuilder( toSaveTo );
        
        try
        {
            // The .bak just moved into place is deleted again here and rewritten with the new text
            // below.
            if ( File.Exists( intermediate ) )
            {
                File.Delete( intermediate );
            }
        }
        catch
        {
            //no need to do anything
        }
        try
        {
            // Follows the delete of the same path, so in the normal case the append fills a new,
            // empty file with the whole text.
            Configuration.AppendTextToFile( intermediate, toSaveTo.ToString() );
        }
        catch
        {
            //no need to do anything
        }
        
        try
        {
            if ( File.Exists( path ) )
            {
                File.Delete( path );
            }
        }
        catch
        {
            //no need to do anything
        }
        try
        {
            // The main file is written last, so an interruption between the two writes leaves a
            // current .bak for LoadFromDisk to fall back on.
            Configuration.AppendTextToFile( path, toSaveTo.ToString() );
        }
        catch
        {
            //no need to do anything
        }

        //===

        path = Configuration.GetLocalApplicationDataFolder() + FileAddendum + "inputbindings.dat";
        // The same sequence is repeated for the key bindings, with their own .dat and .bak.
        intermediate = Configuration.GetLocalApplicationDataFolder()  + FileAddendum + "inputbindings.bak";
        try
        {
            //safe saveFile method.  Copy the last "known good" save to .bak
            if ( File.Exists( path ) )
            {
                if ( File.Exists( intermediate ) )
                {
                    File.Delete( intermediate );
                }
                File.Move( path, intermediate );
            }
        }
        catch { } //this catch is intentional.. if it fails then we just delete the existing file, no big deal

        // A fresh builder, so the settings text does not carry over into the bindings file.
        toSaveTo = new StringBuilder();
        WriteInputBindingsStateToStringBuilder( toSaveTo );

        try
        {
            if ( File.Exists( intermediate ) )
            {
                File.Delete( intermediate );
            }
        }
        catch
        {
            //no need to do anything
        }
        try
        {
            Configuration.AppendTextToFile( intermediate, toSaveTo.ToString() );
        }
        catch
        {
            //no need to do anything
        }

        try
        {
            if ( File.Exists( path ) )
            {
                File.Delete( path );
            }
        }
        catch
        {
            //no need to do anything
        }
        try
        {
            Configuration.AppendTextToFile( path, toSaveTo.ToString() );
        }
        catch
        {
            //no need to do anything
        }

    }
    /// <summary>
    /// Emits one key:value line per setting. Booleans go through Configuration.WriteBool, enums are
    /// written as integers, and lists as comma- or '|'-joined values. Keys must match the case
    /// labels in DeserializeFromLines exactly, and any value containing ':' will be cut there when
    /// read.
    /// </summary>
    public void WriteStateToStringBuilder( StringBuilder Builder )
    {
        // FromVersion must stay the first line. DeserializeFromLines reads it into fromVersion
        // before later keys such as NebulaDetail consult it, and a file without it is treated as
        // version 0.
        Builder.AppendLine ( "FromVersion:" + 8001 );

	    Builder.AppendLine("DisableSound:" + Configuration.WriteBool(DisableSound));
	    Builder.AppendLine("DisableMusic:" + Configuration.WriteBool(DisableMusic));
        Builder.AppendLine("SortShipTextures:" + Configuration.WriteBool(SortShipTextures));
        Builder.AppendLine("ShowScoreByDefault:" + Configuration.WriteBool(ShowScoreByDefault));
        Builder.AppendLine("AllowEdgePanning:" + Configuration.WriteBool(AllowEdgePanning));
        Builder.AppendLine("SubmitHighScoresToSteam:" + Configuration.WriteBool(SubmitHighScoresToSteam));
        Builder.AppendLine("CompressSavegames:" + Configuration.WriteBool(CompressSavegames));
        Builder.AppendLine("KeepPlayingMusicWhilePaused:" + Configuration.WriteBool(KeepPlayingMusicWhilePaused));
        Builder.AppendLine("AutomaticallyCheckForUpdates:" + Configuration.WriteBool(AutomaticallyCheckForUpdates));
        Builder.AppendLine("UseTBSFriendlyPause:" + Configuration.WriteBool(UseTBSFriendlyPause));
        Builder.AppendLine("RestoreZoomWhenActivatingControlGroup:" + Configuration.WriteBool(RestoreZoomWhenActivatingControlGroup));
        Builder.AppendLine("ZoomInHotkeysCenterOnCursor:" + Configuration.WriteBool(ZoomInHotkeysCenterOnCursor));
        Builder.AppendLine("SizeWindow:" + Configuration.WriteBool(SizeWindow));
        Builder.AppendLine("ReversePanSpeed:" + Configuration.WriteBool(ReversePanSpeed));
        Builder.AppendLine("ReverseZoomSpeed:" + Configuration.WriteBool(ReverseZoomSpeed));
        Builder.AppendLine("AlwaysShowPlanetNames:" + Configuration.WriteBool(AlwaysShowPlanetNames));
        Builder.AppendLine("AlwaysDisplayWormholeNamesTopmost:" + Configuration.WriteBool(AlwaysDisplayWormholeNamesTopmost));
        Builder.AppendLine("ShowFirepowerInsteadOfShipCountsInResourceBar:" + Configuration.WriteBool(ShowStrengthInsteadOfShipCountsInResourceBar));
        Builder.AppendLine("OmitMarkINumerals:" + Configuration.WriteBool(OmitMarkINumerals));
        Builder.AppendLine("ShowIntelSummaryByCursor:" + Configuration.WriteBool(ShowIntelSummaryByCursor));
        Builder.AppendLine("HideShipBarsInFarZoom:" + Configuration.WriteBool(HideShipBarsInFarZoom));
        Builder.AppendLine("ShowShipRechargeBars:" + Configuration.WriteBool(ShowShipRechargeBars));
        Builder.AppendLine("ShowMinimapBoxOnTopOfShipBlips:" + Configuration.WriteBool(ShowMinimapBoxOnTopOfShipBlips));
        Builder.AppendLine("LastShowSaveLoadByDate:" + Configuration.WriteBool(LastShowSaveLoadByDate));
        Builder.AppendLine("LastHasCloaking:" + Configuration.WriteBool(LastHasCloaking));
        Builder.AppendLine("LastHasTeleporting:" + Configuration.WriteBool(LastHasTeleporting));
        Builder.AppendLine("LastHasHeavyDefense:" + Configuration.WriteBool(LastHasHeavyDefense));
        Builder.AppendLine("LastHasMines:" + Configuration.WriteBool(LastHasMines));
        Builder.AppendLine("LastHasParasites:" + Configuration.WriteBool(LastHasParasites));
        Builder.AppendLine("LastHasStarships:" + Configuration.WriteBool(LastHasStarships));
        Builder.AppendLine("LastHasTurrets:" + Configuration.WriteBool(LastHasTurrets));
        Builder.AppendLine("LastHasTractorBeams:" + Configuration.WriteBool(LastHasTractorBeams));
        Builder.AppendLine("LastHasCoreShieldGenerators:" + Configuration.WriteBool(LastHasCoreShieldGenerators));
        Builder.AppendLine("LastHasSwallowers:" + Configuration.WriteBool(LastHasSwallowers));
        Builder.AppendLine("LastHasFastDrones:" + Configuration.WriteBool(LastHasFastDrones));
        Builder.AppendLine("LastHasDireGuardianLairs:" + Configuration.WriteBool(LastHasDireGuardianLairs));
        Builder.AppendLine("LastEnableCheats:" + Configuration.WriteBool(LastEnableCheats));
        Builder.AppendLine("LastShowsNonScoutedWormholeLinks:" + Configuration.WriteBool(LastShowsNonScoutedWormholeLinks));
        Builder.AppendLine("KeepAutosaves:" + Configuration.WriteBool(KeepAutosaves));
	    Builder.AppendLine("DisableNewTitleScreen:" + Configuration.WriteBool(DisableNewTitleScreen));
        Builder.AppendLine("DisableStarfields:" + Configuration.WriteBool(DisableStarfields));
        Builder.AppendLine("DisableNebulae:" + Configuration.WriteBool(DisableNebulae));
        Builder.AppendLine("DisablePlanetDisplay:" + Configuration.WriteBool(DisablePlanetDisplay));
        Builder.AppendLine("DisableJunkRockDisplay:" + Configuration.WriteBool(DisableJunkRockDisplay));
        Builder.AppendLine("HideShots:" + Configuration.WriteBool(HideShots));
        Builder.AppendLine("HideExplosions:" + Configuration.WriteBool(HideExplosions));
        Builder.AppendLine("DisableDamagedShipSmoke:" + Configuration.WriteBool(DisableDamagedShipSmoke));
	    Builder.AppendLine("DisableBoostLines:" + Configuration.WriteBool( DisableBoostLines ));
	    Builder.AppendLine("DisableForceFieldRotation:" + Configuration.WriteBool( DisableForceFieldRotation ));
        Builder.AppendLine("SkipBatchNetworkSending:" + Configuration.WriteBool(SkipBatchNetworkSending));
        Builder.AppendLine("SuppressMidgameMemoryTrimming:" + Configuration.WriteBool(SuppressMidgameMemoryTrimming));
	    Builder.AppendLine("IsFullscreen:" + Configuration.WriteBool(IsFullscreen));
        Builder.AppendLine("ShowFPSInChatLog:" + Configuration.WriteBool(ShowFPSInChatLog));
        Builder.AppendLine("ReduceVisualStimulation:" + Configuration.WriteBool(ReduceVisualStimulation));
        Builder.AppendLine("DisableHoldShiftToMultiPlace:" + Configuration.WriteBool(DisableHoldShiftToMultiPlace));
        Builder.AppendLine("TreatLeftAndRightModifiersAsSeparateKeys:" + Configuration.WriteBool(TreatLeftAndRightModifiersAsSeparateKeys));
        Builder.AppendLine("DisableDangerousEventAutoPause:" + Configuration.WriteBool(DisableDangerousEventAutoPause));
        Builder.AppendLine("EnableAdvancedLogging:" + Configuration.WriteBool(EnableAdvancedLogging));
        Builder.AppendLine("EnableReinforcementLogging:" + Configuration.WriteBool(EnableReinforcementLogging));
        Builder.AppendLine("EnableEdgeScrollingDebugging:" + Configuration.WriteBool(EnableEdgeScrollingDebugging));
        Builder.AppendLine("DisableGravWellDisplay:" + Configuration.WriteBool( DisableGravWellDisplay ));
        Builder.AppendLine("DisablePauseOnLostFocus:" + Configuration.WriteBool(DisablePauseOnLostFocus));
        Builder.AppendLine("ShowBuildMenuForModularShipsInsteadOfShipDesignButton:" + Configuration.WriteBool(ShowBuildMenuForModularShipsInsteadOfShipDesignButton));

	    Builder.AppendLine("WindowWidth:" + WindowWidth);
	    Builder.AppendLine("WindowHeight:" + WindowHeight);
        Builder.AppendLine("IconGroupingDistance:" + IconGroupingDistance);

        // Finds CurrentProfile's position by reference. If CurrentProfile is null or not in the
        // list, CurrentProfileIndex keeps whatever value it already had, which after a load is -1.
        for ( int i = 0; i < this.PlayerProfiles.Count; i++ )
        {
            if ( this.CurrentProfile == this.PlayerProfiles[i] )
            {
                this.CurrentProfileIndex = i;
                break;
            }
        }

        Builder.AppendLine("CurrentProfileIndex:" + CurrentProfileIndex);

        Builder.AppendLine("LastMapSeed:" + this.LastMapSeed);
        Builder.AppendLine("LastNumberOfPlanets:" + this.LastNumberOfPlanets);
        Builder.AppendLine("LastAutoAIProgressAmount:" + this.LastAutoAIProgressAmount);
        Builder.AppendLine("LastAutoAIProgressMinutes:" + this.LastAutoAIProgressMinutes);

        Builder.AppendLine("AutosaveInterval:" + this.AutosaveInterval);

        Builder.AppendLine("NetworkPort:" + this.NetworkPort);
        Builder.AppendLine("MaximumTransmissionUnit:" + this.MaximumTransmissionUnit);
        Builder.AppendLine("UpdateServerIP:" + this.UpdateServerIP);
        Builder.AppendLine("UpdateServerPort:" + this.UpdateServerPort);
        
	    // Master volume is saved under masterSoundVolume2; the reader matches only that key.
	    Builder.AppendLine("masterSoundVolume2:"+masterSoundVolume);
        Builder.AppendLine("weaponVolume:"+weaponVolume);
        Builder.AppendLine("explosionVolume:"+explosionVolume);
        Builder.AppendLine("voiceVolume:"+voiceVolume);
        Builder.AppendLine("interfaceVolume:"+interfaceVolume);
        Builder.AppendLine("shipSoundsVolume:" + shipSoundsVolume);
        Builder.AppendLine("alertsVolume:" + alertsVolume);
        Builder.AppendLine("musicVolume:"+musicVolume);

        Builder.AppendLine("LastAI1Difficulty:" + LastAI1Difficulty);
        Builder.AppendLine("LastAI1Handicap:" + LastAI1Handicap);
        
        Builder.AppendLine("LastAI2Difficulty:" + LastAI2Difficulty);
        Builder.AppendLine("LastAI2Handicap:" + LastAI2Handicap);

	    Builder.AppendLine("ZoomIncrements:" + ZoomIncrements);
	    // MouseWheelZoomSpeed is saved under the key ZoomSpeedNew.
	    Builder.AppendLine("ZoomSpeedNew:" + MouseWheelZoomSpeed);
	    Builder.AppendLine("KeyboardZoomSpeed:" + KeyboardZoomSpeed);
	    Builder.AppendLine("PanLevel:" + PanLevel);
	    Builder.AppendLine("ShowIconsAt:" + ShowIconsAt);
        Builder.AppendLine("NebulaDetail:" + NebulaDetail);
        Builder.AppendLine("MinimapSize:" + MinimapSize);
        Builder.AppendLine("ShowVersionWarning:" + ShowVersionWarning);
        Builder.AppendLine("FullscreenWidth:" + FullscreenWidth);
        Builder.AppendLine("FullscreenHeight:" + FullscreenHeight);
        Builder.AppendLine("FullscreenPreferredRefreshRate:" + FullscreenPreferredRefreshRate);
        Builder.AppendLine("nebulaAlpha:" + nebulaAlpha);
        Builder.AppendLine("LastManualServerIP:" + LastManualServerIP);
        Builder.AppendLine("Language:" + this.Language);
        Builder.AppendLine("LastFoundAIWarVersion:" + this.LastFoundAIWarVersion);
        Builder.AppendLine("LastFoundBetaVersion:" + this.LastFoundBetaVersion);
        Builder.AppendLine("LastFoundZenithVersion:" + this.LastFoundZenithVersion);
        // Written only when it differs from the default, so files without the line follow the
        // current Default_UpdateCheckFilenameWithoutExtension.
        if ( this.UpdateCheckFilenameWithoutExtension != Default_UpdateCheckFilenameWithoutExtension )
            Builder.AppendLine("UpdateCheckFilenameWithoutExtension:" + this.UpdateCheckFilenameWithoutExtension );
        
	    // Enums are cast to int, and the reader casts back without checking that the number is a
	    // defined member.
	    Builder.AppendLine("LastFowType:" + (int)LastFowType);
	    Builder.AppendLine("LastShipDifficulty:" + (int)LastShipDifficulty);
	    Builder.AppendLine("LastCombatStyle:" + (int)LastCombatStyle);
	    Builder.AppendLine("LastUnitCapScaleType:" + (int)LastUnitCapScaleType);
	    Builder.AppendLine("LastPerformanceMode:" + (int)LastPerformanceMode);
        Builder.AppendLine("LastMapStyle:" + (int)LastMapStyle);
        Builder.AppendLine("LastCampaignType:" + (int)LastCampaignType);
        Builder.AppendLine("LastGalaxyDisplay:" + (int)LastGalaxyDisplay);

        Builder.AppendLine("LastGalaxyFilter3:" + (int)LastGalaxyFilter);

        // Builds, for example, LastAI1Type:3,7 for two entries, with no trailing comma. An empty
        // list would yield LastAI1Type: with nothing after it.
        Builder.Append("LastAI1Type:");
        for ( int i = 0; i < LastAI1Type.Count; i++ )
        {
            if ( i > 0 )
                Builder.Append(',');
            Builder.Append((int)LastAI1Type[i]);
        }
        Builder.AppendLine();
        Builder.Append("LastAI2Type:");
        for ( int i = 0; i < LastAI2Type.Count; i++ )
        {
            if ( i > 0 )
                Builder.Append(',');
            Builder.Append((int)LastAI2Type[i]);
        }
        Builder.AppendLine();
	    Builder.AppendLine("NetworkSyncSize:" + (int)NetworkSyncSize);
        // Colors pass through ColorMath.SerializeToInt so each fits in one integer field.
        Builder.AppendLine("LastAI1Color:" + ColorMath.SerializeToInt(LastAI1Color));
        Builder.AppendLine("LastAI2Color:" + ColorMath.SerializeToInt(LastAI2Color));



        // Lists only the indices set to true, for example ExpansionsDisabled:1,4. With none set,
        // the value is empty, which the reader skips.
        Builder.Append("ExpansionsDisabled:");
        {
            bool first = true;
            for ( int i = 0; i < this.ExpansionsDisabled.Length; i++ )
            {
                if ( this.ExpansionsDisabled[i] == false )
                    continue;
                if ( first == true )
                {
                    first = false;
                }
                else
                {
                    Builder.Append(",");
                }
                Builder.Append(i.ToString());
            }
        }
        Builder.AppendLine();
        // Same index-list format as ExpansionsDisabled.
        Builder.Append("LastAIMods:");
        {
            bool first = true;
            for ( int i = 0; i < LastAIMods.Length; i++ )
            {
                if ( LastAIMods[i] == false )
                    continue;
                if ( first == true )
                {
                    first = false;
                }
                else
                {
                    Builder.Append(",");
                }
                Builder.Append(i.ToString());
            }
        }
        Builder.AppendLine();
        // The version2 tag is followed by index,amount pairs for positive intensities only; slots
        // 2 at 50 and 5 at 100 give LastFirstAIPlayerPlots:version2,2,50,5,100. The tag lets the
        // reader tell this apart from the older list of bare indices.
        Builder.Append("LastFirstAIPlayerPlots:version2");
        for ( int i = 0; i < LastFirstAIPlayerPlots.Length; i++ )
        {
            if ( LastFirstAIPlayerPlots[i] <= 0 )
                continue;
            Builder.Append( "," );
            Builder.Append( i );
            Builder.Append( "," );
            Builder.Append( LastFirstAIPlayerPlots[i] );
        }
        Builder.AppendLine();
        Builder.Append("LastSecondAIPlayerPlots:version2");
        for ( int i = 0; i < LastSecondAIPlayerPlots.Length; i++ )
        {
            if ( LastSecondAIPlayerPlots[i] <= 0 )
                continue;
            Builder.Append( "," );
            Builder.Append( i );
            Builder.Append( "," );
            Builder.Append( LastSecondAIPlayerPlots[i] );
        }
        Builder.AppendLine();
        // The condition here is < 0 rather than <= 0, so zero-intensity factions are written too,
        // and all 27 pairs appear when none are negative.
        Builder.Append("LastAIMinorFactions:version2");
        for ( int i = 0; i < LastAIMinorFactions.Length; i++ )
        {
            if ( LastAIMinorFactions[i] < 0 )
                continue;
            Builder.Append( "," );
            Builder.Append( i );
            Builder.Append( "," );
            Builder.Append( LastAIMinorFactions[i] );
        }
        Builder.AppendLine();

        // Templates and profiles each write their own state, separated by '|'. That state must
        // avoid '|', ':' and line breaks for the line to split back correctly.
        Builder.Append("ConstructionTemplates:");
        {
            bool first = true;
            foreach ( ConstructionTemplate template in this.ConstructionTemplates )
            {
                if ( first == true )
                {
                    first = false;
                }
                else
                {
                    Builder.Append('|');
                }
                template.WriteStateToStringBuilder( Builder );
            }
        }
        Builder.AppendLine();

        Builder.Append("PlayerProfiles:");
        {
            bool first = true;
            foreach ( PlayerProfile profile in this.PlayerProfiles )
            {
                if ( first == true )
                {
                    first = false;
                }
                else
                {
                    Builder.Append('|');
                }
                profile.WriteStateToStringBuilder( Builder );
            }
        }
        Builder.AppendLine();

	    // Written even when empty, unlike the expansion keys.
	    Builder.AppendLine("LicenseKey:" + Compressor.CompressStringGZip( LicenseKey, false ));
        // Entries are index,compressedKey joined by '|'. No AppendLine follows, so this is the
        // final line with no trailing newline, and any key added after it must start a fresh line
        // first.
        Builder.Append( "ExpansionLicenseKeys:" );
        {
            bool first = true;
            for ( int i = 0; i < this.ExpansionLicenseKeys.Length; i++ )
            {
                // Slots that are null or empty are skipped, keeping their index gap.
                if ( this.ExpansionLicenseKeys[i] == null || this.ExpansionLicenseKeys[i] == string.Empty )
                    continue;
                if ( first == true )
                {
                    first = false;
                }
                else
                {
                    Builder.Append('|');
                }
                Builder.Append( i ).Append( ',' ).Append( Compressor.CompressStringGZip( this.ExpansionLicenseKeys[i], false ) );
            }
        }

    }
    /// <summary>
    /// Loads settings.dat first. It falls back to settings.bak if that file is missing, unreadable
    /// or rejected by DeserializeFromLines with null, and then to a default object. After that it
    /// rebuilds the derived fields and layers the input bindings on top.
    /// </summary>
    public static GameSettings LoadFromDisk()
    {
        GameSettings toReturn = null;
        string path = Configuration.GetLocalApplicationDataFolder()  + FileAddendum + "settings.dat";
        if (File.Exists(path))
        {
            try
            {
                // Any exception from reading or parsing is logged and leaves toReturn null, which
                // triggers the backup attempt.
                string[] lines = File.ReadAllLines(path);
                toReturn = DeserializeFromLines( lines );
            }
            catch (Exception e)
            {
                UnityEngine.Debug.Log(e);
            }
        }
        if ( toReturn == null )
        {
			path = Configuration.GetLocalApplicationDataFolder() + FileAddendum + "settings.bak";
			if (File.Exists(path))
			{
				try
				{
					string[] lines = File.ReadAllLines(path);
					toReturn = DeserializeFromLines( lines );
				}
				catch (Exception e)
				{
					UnityEngine.Debug.Log(e);
				}
			}
        }
        // With neither file usable, the constructor defaults apply, including a fresh random map
        // seed.
        if (toReturn == null)
        {
            toReturn = new GameSettings();
        }

        // Runs on every path, whichever source produced the settings.
        PlanetarySummary.SetGroupTypeIntegers( false );

        // The thresholds derive from the loaded IconGroupingDistance; for example, 12 gives 24 and
        // 12.
        toReturn.IconGroupingLeaveGroupThreshold = toReturn.IconGroupingDistance * 2;
        toReturn.IconGroupingJumpToGroupThreshold = toReturn.IconGroupingDistance;

        // Uses the saved index when it lies within the list, otherwise the first profile,
        // otherwise none. With three profiles and a saved index of 5, the first profile is chosen.
        toReturn.CurrentProfile = null;
        if ( toReturn.CurrentProfileIndex >= 0 && toReturn.CurrentProfileIndex < toReturn.PlayerProfiles.Count )
        {
            toReturn.CurrentProfile = toReturn.PlayerProfiles[toReturn.CurrentProfileIndex];
        }
        if (toReturn.CurrentProfile == null && toReturn.PlayerProfiles.Count > 0 )
        {
            toReturn.CurrentProfile = toReturn.PlayerProfiles[ 0 ];
        }
        // The index reset and the sort happen after selection, so CurrentProfile keeps the right
        // object even though its list position may change.
        toReturn.CurrentProfileIndex = -1;
        toReturn.PlayerProfiles.Sort( PlayerProfileComparison );

        //====
        path = Configuration.GetLocalApplicationDataFolder()  + FileAddendum + "inputbindings.dat";
        // Unlike settings, the bindings backup is read only when inputbindings.dat does not exist.
        // A present but unreadable .dat leaves the default bindings in place.
        if ( File.Exists( path ) )
        {
            try
            {
                string[] lines = File.ReadAllLines( path );
                toReturn.DeserializeInputBindingsStateFromLines( lines );
            }
            catch ( Exception e )
            {
                UnityEngine.Debug.Log( e );
            }
        }
        else
        {
            path = Configuration.GetLocalApplicationDataFolder() + FileAddendum + "inputbindings.bak";
            if ( File.Exists( path ) )
            {
                try
                {
                    string[] lines = File.ReadAllLines( path );
                    toReturn.DeserializeInputBindingsStateFromLines( lines );
                }
                catch ( Exception e )
                {
                    UnityEngine.Debug.Log( e );
                }
            }
        }
        //===

        return toReturn;
    }
    /// <summary>
    /// Parses key:value lines onto a default-constructed object. Unknown keys are ignored, but any
    /// exception while handling a line is logged and makes the method return null, discarding
    /// everything parsed so far. LoadFromDisk relies on that null to try the backup.
    /// </summary>
    public static GameSettings DeserializeFromLines(string[] Lines)
    {
        GameSettings toReturn = new GameSettings();
        // Stays 0 until a FromVersion line is seen, so version checks on later keys only work when
        // FromVersion precedes them.
        int fromVersion = 0;
        for ( int i = 0; i < Lines.Length; i++ )
        {
            try
            {
                string line = Lines[i];
                // Splitting on every ':' and keeping split[1] drops anything after a second colon;
                // for example, a:b:c yields the value b.
                string[] split = line.Split( new char[] { ':' } );
                // Lines without a colon, blank ones included, are skipped here rather than treated
                // as errors.
                if ( split.Length < 2 )
                    continue;
                string name = split[0];
                string strValue = split[1];
                // Keys are case-sensitive and must match the writer's spelling. A renamed key is
                // silently skipped and the default kept.
                switch ( name )
                {
                    case "FromVersion":
                        {
                            // Convert.ToInt32 throws on non-numeric text, here and in every
                            // integer case below, which turns the whole parse into null.
                            fromVersion = Convert.ToInt32( strValue );
                            break;
                        }
                    case "DisableSound":
					    {
						    // Configuration.ReadBool is the counterpart of the WriteBool calls in
						    // the writer.
						    toReturn.DisableSound = Configuration.ReadBool( strValue );
						    break;
					    }
				    case "DisableMusic":
					    {
						    toReturn.DisableMusic = Configuration.ReadBool( strValue );
						    break;
					    }
                    case "SortShipTextures":
                        {
                            toReturn.SortShipTextures = Configuration.ReadBool(strValue);
                            break;
                        }
                    case "ShowScoreByDefault":
                        {
                            toReturn.ShowScoreByDefault = Configuration.ReadBool(strValue);
                            break;
                        }
                    case "AllowEdgePanning":
                        {
                            toReturn.AllowEdgePanning = Configuration.ReadBool(strValue);
                            break;
                        }
                    case "SubmitHighScoresToSteam":
                        {
                            toReturn.SubmitHighScoresToSteam = Configuration.ReadBool(strValue);
                            break;
                        }
                    case "CompressSavegames":
                        {
                            toReturn.CompressSavegames = Configuration.ReadBool(strValue);
                            break;
                        }
                    case "KeepPlayingMusicWhilePaused":
                        {
                            toReturn.KeepPlayingMusicWhilePaused = Configuration.ReadBool(strValue);
                            break;
                        }
                    case "AutomaticallyCheckForUpdates":
                        {
                            toReturn.AutomaticallyCheckForUpdates = Configuration.ReadBool(strValue);
                            break;
                        }
                    case "UseTBSFriendlyPause":
                        {
                            toReturn.UseTBSFriendlyPause = Configuration.ReadBool(strValue);
                            break;
                        }
                    case "RestoreZoomWhenActivatingControlGroup":
                        {
                            toReturn.RestoreZoomWhenActivatingControlGroup = Configuration.ReadBool(strValue);
                            break;
                        }
                    case "ZoomInHotkeysCenterOnCursor":
                        {
                            toReturn.ZoomInHotkeysCenterOnCursor = Configuration.ReadBool(strValue);
                            break;
                        }
                    case "SizeWindow":
                        {
                            toReturn.SizeWindow = Configuration.ReadBool(strValue);
                            break;
                        }
                    case "ReversePanSpeed":
                        {
                            toReturn.ReversePanSpeed = Configuration.ReadBool(strValue);
                            break;
                        }
                    case "ReverseZoomSpeed":
                        {
                            toReturn.ReverseZoomSpeed = Configuration.ReadBool(strValue);
                            break;
                        }
                    case "AlwaysShowPlanetNames":
                        {
                            toReturn.AlwaysShowPlanetNames = Configuration.ReadBool(strValue);
                            break;
                        }
                    case "AlwaysDisplayWormholeNamesTopmost":
                        {
                            toReturn.AlwaysDisplayWormholeNamesTopmost = Configuration.ReadBool(strValue);
                            break;
                        }
                    case "ShowFirepowerInsteadOfShipCountsInResourceBar":
                        {
                            // The stored key name maps onto the differently named field.
                            toReturn.ShowStrengthInsteadOfShipCountsInResourceBar = Configuration.ReadBool(strValue);
                            break;
                        }
                    case "OmitMarkINumerals":
                        {
                            toReturn.OmitMarkINumerals = Configuration.ReadBool(strValue);
                            break;
                        }
                    case "ShowIntelSummaryByCursor":
                        {
                            toReturn.ShowIntelSummaryByCursor = Configuration.ReadBool(strValue);
                            break;
                        }
                    case "HideShipBarsInFarZoom":
                        {
                            toReturn.HideShipBarsInFarZoom = Configuration.ReadBool(strValue);
                            break;
                        }
                    case "ShowShipRechargeBars":
                        {
                            toReturn.ShowShipRechargeBars = Configuration.ReadBool(strValue);
                            break;
                        }
                    case "ShowMinimapBoxOnTopOfShipBlips":
                        {
                            toReturn.ShowMinimapBoxOnTopOfShipBlips = Configuration.ReadBool(strValue);
                            break;
                        }
                    case "LastShowSaveLoadByDate":
                        {
                            toReturn.LastShowSaveLoadByDate = Configuration.ReadBool(strValue);
                            break;
                        }
                    case "LastHasCloaking":
                        {
                            toReturn.LastHasCloaking = Configuration.ReadBool(strValue);
                            break;
                        }
                    case "LastHasTeleporting":
                        {
                            toReturn.LastHasTeleporting = Configuration.ReadBool(strValue);
                            break;
                        }
                    case "LastHasHeavyDefense":
                        {
                            toReturn.LastHasHeavyDefense = Configuration.ReadBool(strValue);
                            break;
                        }
                    case "LastHasMines":
                        {
                            toReturn.LastHasMines = Configuration.ReadBool(strValue);
                            break;
                        }
                    case "LastHasParasites":
                        {
                            toReturn.LastHasParasites = Configuration.ReadBool(strValue);
                            break;
                        }
                    case "LastHasStarships":
                        {
                            toReturn.LastHasStarships = Configuration.ReadBool(strValue);
                            break;
                        }
                    case "LastHasTurrets":
                        {
                            toReturn.LastHasTurrets = Configuration.ReadBool(strValue);
                            break;
                        }
                    case "LastHasTractorBeams":
                        {
                            toReturn.LastHasTractorBeams = Configuration.ReadBool(strValue);
                            break;
                        }
                    case "LastHasCoreShieldGenerators":
                        {
                            toReturn.LastHasCoreShieldGenerators = Configuration.ReadBool(strValue);
                            break;
                        }
                    case "LastHasSwallowers":
                        {
                            toReturn.LastHasSwallowers = Configuration.ReadBool(strValue);
                            break;
                        }
                    case "LastHasFastDrones":
                        {
                            toReturn.LastHasFastDrones = Configuration.ReadBool(strValue);
                            break;
                        }
                    case "LastHasDireGuardianLairs":
                        {
                            toReturn.LastHasDireGuardianLairs = Configuration.ReadBool(strValue);
                            break;
                        }
                    case "LastEnableCheats":
                        {
                            toReturn.LastEnableCheats = Configuration.ReadBool(strValue);
                            break;
                        }
                    case "LastShowsNonScoutedWormholeLinks":
					    {
						    toReturn.LastShowsNonScoutedWormholeLinks = Configuration.ReadBool( strValue );
						    break;
					    }
                    case "KeepAutosaves":
                        {
                            toReturn.KeepAutosaves = Configuration.ReadBool(strValue);
                            break;
                        }
            	    case "DisableNewTitleScreen":
				    {
					    toReturn.DisableNewTitleScreen = Configuration.ReadBool( strValue );
					    break;
				    }
                    case "DisableStarfields":
                        {
                            toReturn.DisableStarfields = Configuration.ReadBool(strValue);
                            break;
                        }
                    case "DisableNebulae":
                        {
                            toReturn.DisableNebulae = Configuration.ReadBool(strValue);
                            break;
                        }
                    case "DisablePlanetDisplay":
                        {
                            toReturn.DisablePlanetDisplay = Configuration.ReadBool(strValue);
					        break;
				        }
                    case "DisableJunkRockDisplay":
				        {
					        toReturn.DisableJunkRockDisplay = Configuration.ReadBool( strValue );
					        break;
				        }
				    case "HideShots":
				        {
					        toReturn.HideShots = Configuration.ReadBool( strValue );
					        break;
				        }
				    case "HideExplosions":
				        {
					        toReturn.HideExplosions = Configuration.ReadBool( strValue );
					        break;
				        }
				    case "DisableDamagedShipSmoke":
				        {
					        toReturn.DisableDamagedShipSmoke = Configuration.ReadBool( strValue );
					        break;
				        }
                    case "DisableBoostLines":
                        {
                            toReturn.DisableBoostLines = Configuration.ReadBool(strValue);
                            break;
                        }
                    case "DisableForceFieldRotation":
                        {
                            toReturn.DisableForceFieldRotation = Configuration.ReadBool(strValue);
                            break;
                        }
                    case "SkipBatchNetworkSending":
                        {
                            toReturn.SkipBatchNetworkSending = Configuration.ReadBool(strValue);
                            break;
                        }
            	    case "SuppressMidgameMemoryTrimming":
				    {
					    toReturn.SuppressMidgameMemoryTrimming = Configuration.ReadBool( strValue );
					    break;
				    }
                    case "IsFullscreen":
                        {
                            toReturn.IsFullscreen = Configuration.ReadBool(strValue);
                            break;
                        }
                    case "ShowFPSInChatLog":
                        {
                            toReturn.ShowFPSInChatLog = Configuration.ReadBool(strValue);
                            break;
                        }
                    case "ReduceVisualStimulation":
                        {
                            toReturn.ReduceVisualStimulation = Configuration.ReadBool(strValue);
                            break;
                        }
                    case "DisableHoldShiftToMultiPlace":
                        {
                            toReturn.DisableHoldShiftToMultiPlace = Configuration.ReadBool(strValue);
                            break;
                        }
                    case "TreatLeftAndRightModifiersAsSeparateKeys":
                        {
                            toReturn.TreatLeftAndRightModifiersAsSeparateKeys = Configuration.ReadBool(strValue);
                            break;
                        }
                    case "DisableDangerousEventAutoPause":
                        {
                            toReturn.DisableDangerousEventAutoPause = Configuration.ReadBool(strValue);
                            break;
                        }
                    case "EnableAdvancedLogging":
                        {
                            toReturn.EnableAdvancedLogging = Configuration.ReadBool(strValue);
                            break;
                        }
                    case "EnableReinforcementLogging":
                        {
                            toReturn.EnableReinforcementLogging = Configuration.ReadBool(strValue);
                            break;
                        }
                    case "EnableEdgeScrollingDebugging":
                        {
                            toReturn.EnableEdgeScrollingDebugging = Configuration.ReadBool(strValue);
                            break;
                        }
				    case "DisableGravWellDisplay":
				        {
					        toReturn.DisableGravWellDisplay = Configuration.ReadBool( strValue );
					        break;
				        }
				    case "DisablePauseOnLostFocus":
                        {
                            toReturn.DisablePauseOnLostFocus = Configuration.ReadBool(strValue);
                            break;
                        }
                    case "ShowBuildMenuForModularShipsInsteadOfShipDesignButton":
                        {
                            toReturn.ShowBuildMenuForModularShipsInsteadOfShipDesignButton = Configuration.ReadBool(strValue);
                            break;
                        }
                    case "WindowWidth":
					    {
						    toReturn.WindowWidth = Convert.ToInt32( strValue );
						    break;
					    }
				    case "WindowHeight":
					    {
						    toReturn.WindowHeight = Convert.ToInt32( strValue );
						    break;
					    }
                    case "IconGroupingDistance":
                        {
                            toReturn.IconGroupingDistance = Convert.ToInt32(strValue);
                            break;
                        }
                    case "CurrentProfileIndex":
                        {
                            // Read as-is; LoadFromDisk range-checks it before use.
                            toReturn.CurrentProfileIndex = Convert.ToInt32(strValue);
                            break;
                        }
                    case "LastMapSeed":
					    {
						    toReturn.LastMapSeed = Convert.ToInt32( strValue );
						    break;
					    }
				    case "LastNumberOfPlanets":
					    {
						    toReturn.LastNumberOfPlanets = Convert.ToInt32( strValue );
						    break;
					    }
                case "LastAutoAIProgressAmount":
					    {
						    toReturn.LastAutoAIProgressAmount = Convert.ToInt32( strValue );
						    break;
					    }
                case "LastAutoAIProgressMinutes":
					    {
						    toReturn.LastAutoAIProgressMinutes = Convert.ToInt32( strValue );
						    break;
					    }
				    case "AutosaveInterval":
					    {
						    toReturn.AutosaveInterval = Convert.ToInt32( strValue );
						    break;
					    }

                    case "NetworkPort":
					    {
						    toReturn.NetworkPort = Convert.ToInt32( strValue );
						    break;
					    }
                    case "UpdateServerIP":
					    {
						    toReturn.UpdateServerIP = strValue;
						    break;
					    }
                    case "UpdateServerPort":
					    {
						    toReturn.UpdateServerPort = Convert.ToInt32( strValue );
						    break;
					    }
                    case "MaximumTransmissionUnit":
					    {
						    toReturn.MaximumTransmissionUnit = Convert.ToInt32( strValue );
						    break;
					    }                
                    case "masterSoundVolume2":
                        {
                            // Assigned through the property so the master multiplier and all
                            // master-scaled channels are recomputed. Channel lines read before or
                            // after this one end up scaled either way.
                            toReturn.MasterSoundVolume = Convert.ToInt32(strValue);
                            break;
                        }
                    case "weaponVolume":
					    {
						    toReturn.WeaponVolume = Convert.ToInt32( strValue );
						    break;
					    }
				    case "explosionVolume":
					    {
						    toReturn.ExplosionVolume = Convert.ToInt32( strValue );
						    break;
					    }
				    case "voiceVolume":
					    {
						    toReturn.VoiceVolume = Convert.ToInt32( strValue );
						    break;
					    }
				    case "interfaceVolume":
					    {
						    toReturn.InterfaceVolume = Convert.ToInt32( strValue );
						    break;
					    }
				    case "shipSoundsVolume":
					    {
						    toReturn.ShipSoundsVolume = Convert.ToInt32( strValue );
						    break;
					    }
                    case "alertsVolume":
					    {
						    toReturn.AlertsVolume = Convert.ToInt32( strValue );
						    break;
					    }
				    case "musicVolume":
					    {
						    toReturn.MusicVolume = Convert.ToInt32( strValue );
						    break;
					    }
                    case "LastAI1Difficulty":
					    {
						    toReturn.LastAI1Difficulty = Convert.ToInt32( strValue );
						    break;
					    }
                    case "LastAI1Handicap":
					    {
						    toReturn.LastAI1Handicap = Convert.ToInt32( strValue );
						    break;
					    }
                    case "LastAI2Difficulty":
					    {
						    toReturn.LastAI2Difficulty = Convert.ToInt32( strValue );
						    break;
					    }
                    case "LastAI2Handicap":
					    {
						    toReturn.LastAI2Handicap = Convert.ToInt32( strValue );
						    break;
					    }
                    case "ZoomIncrements":
                        {
                            toReturn.ZoomIncrements = Convert.ToInt32(strValue);
                            break;
                        }
                    case "ZoomSpeedNew":
					    {
						    // ZoomSpeedNew feeds MouseWheelZoomSpeed.
						    toReturn.MouseWheelZoomSpeed = Convert.ToInt32( strValue );
						    break;
					    }

				    case "KeyboardZoomSpeed":
					    {
						    toReturn.KeyboardZoomSpeed = Convert.ToInt32( strValue );
						    break;
					    }
				    case "PanLevel":
					    {
						    toReturn.PanLevel = Convert.ToInt32( strValue );
						    break;
					    }
				    case "ShowIconsAt":
					    {
						    toReturn.ShowIconsAt = Convert.ToInt32( strValue );
						    break;
					    }
				    case "NebulaDetail":
					    {
						    toReturn.NebulaDetail = Convert.ToInt32( strValue );
                            // For files older than 6022, a stored 100 becomes 60. Any other value,
                            // or any file at 6022 or later, is kept.
                            if (fromVersion < 6022 && toReturn.NebulaDetail == 100)
                                toReturn.NebulaDetail = 60;
                            break;
					    }
				    case "MinimapSize":
					    {
						    toReturn.MinimapSize = Convert.ToInt32( strValue );
						    break;
					    }
                    case "ShowVersionWarning":
                        {
						    toReturn.ShowVersionWarning = Convert.ToInt32( strValue );
						    break;
					    }
                    case "FullscreenWidth":
                        {
                            toReturn.FullscreenWidth = Convert.ToInt32(strValue);
                            break;
                        }
                    case "FullscreenHeight":
                        {
                            toReturn.FullscreenHeight = Convert.ToInt32(strValue);
                            break;
                        }
                    case "FullscreenPreferredRefreshRate":
                        {
                            toReturn.FullscreenPreferredRefreshRate = Convert.ToInt32(strValue);
                            break;
                        }
                    case "nebulaAlpha":
                        {
                            // Set through the property so EffectiveNebulaAlpha follows.
                            toReturn.NebulaAlpha = Convert.ToInt32(strValue);
                            break;
                        }
				    case "LastManualServerIP":
					    {
						    toReturn.LastManualServerIP = strValue;
						    break;
					    }
				    case "Language":
					    {
						    toReturn.Language = strValue;
						    break;
					    }
				    case "LastFoundAIWarVersion":
					    {
						    toReturn.LastFoundAIWarVersion = strValue;
						    break;
					    }
				    case "LastFoundBetaVersion":
					    {
						    toReturn.LastFoundBetaVersion = strValue;
						    break;
					    }
				    case "LastFoundZenithVersion":
					    {
						    toReturn.LastFoundZenithVersion = strValue;
						    break;
					    }
				    case "UpdateCheckFilenameWithoutExtension":
					    {
						    // Any character other than a letter or digit resets the name to the
						    // default and stops the scan; for example, a value containing a dot or
						    // slash is replaced. An all-alphanumeric name is kept.
						    toReturn.UpdateCheckFilenameWithoutExtension = strValue;
						    for ( int j = 0; j < toReturn.UpdateCheckFilenameWithoutExtension.Length; j++ )
						    {
							    char c = toReturn.UpdateCheckFilenameWithoutExtension[j];
							    if ( char.IsLetterOrDigit( c ) == true )
								    continue;
							    toReturn.UpdateCheckFilenameWithoutExtension = Default_UpdateCheckFilenameWithoutExtension;
							    break;
						    }
						    break;
					    }
				    case "LastFowType":
					    {
						    toReturn.LastFowType = (FogOfWarType)Convert.ToInt32( strValue );
						    break;
					    }
				    case "LastShipDifficulty":
					    {
						    toReturn.LastShipDifficulty = (ShipDifficulty)Convert.ToInt32( strValue );
						    break;
					    }
				    case "LastCombatStyle":
					    {
						    toReturn.LastCombatStyle = (CombatStyle)Convert.ToInt32( strValue );
						    break;
					    }
				    case "LastUnitCapScaleType":
					    {
						    toReturn.LastUnitCapScaleType = (UnitCapScaleType)Convert.ToInt32( strValue );
						    break;
					    }
				    case "LastPerformanceMode":
					    {
						    toReturn.LastPerformanceMode = (PerformanceMode)Convert.ToInt32( strValue );
						    break;
					    }
                    case "LastMapStyle":
					    {
						    toReturn.LastMapStyle = (MapStyle)Convert.ToInt32( strValue );
						    break;
					    }
                    // Only this case guards its own conversion. A non-numeric value keeps Conquest
                    // and lets parsing continue, instead of the whole file being rejected.
                    case "LastCampaignType":
                        try
                        {
						    toReturn.LastCampaignType = (CampaignType)Convert.ToInt32( strValue );
                        }
                        catch
                        {
                            //This will cause blank campaign screens, which is quite the problem since they walk you to it after you lose :)
                        }
						    break;
				    case "LastGalaxyDisplay":
					    {
						    toReturn.LastGalaxyDisplay = (GalaxyDisplayMode)Convert.ToInt32( strValue );
						    break;
					    }
				    case "LastGalaxyFilter3":
					    {
						    toReturn.LastGalaxyFilter = (GalaxyDisplayFilter)Convert.ToInt32( strValue );
						    break;
					    }
					case "LastAI1Type":
					    {
						    // Clears first, so the constructor's default entry is replaced rather
						    // than kept alongside the saved ones. Each comma-separated item must
						    // be an integer; an empty value throws and the parse returns null.
						    toReturn.LastAI1Type.Clear();
						    string[] types = strValue.Split( ',' );
						    for ( int j = 0; j < types.Length; j++ )
						    {
							    toReturn.LastAI1Type.Add( (AIType)Convert.ToInt32( types[j] ) );
						    }
						    break;
					    }
				    case "LastAI2Type":
					    {
						    // Same rules as LastAI1Type.
						    toReturn.LastAI2Type.Clear();
						    string[] types = strValue.Split( ',' );
						    for ( int j = 0; j < types.Length; j++ )
						    {
							    toReturn.LastAI2Type.Add( (AIType)Convert.ToInt32( types[j] ) );
						    }
						    break;
					    }
				    case "NetworkSyncSize":
					    {
						    toReturn.NetworkSyncSize = (NetworkSyncSize)Convert.ToInt32( strValue );
						    break;
					    }
				    case "LastAI1Color":
					    {
						    // Inverse of the ColorMath.SerializeToInt call in the writer.
						    toReturn.LastAI1Color = ColorMath.DeserializeFromInt( Convert.ToInt32( strValue ) );
						    break;
					    }
				    case "LastAI2Color":
					    {
						    toReturn.LastAI2Color = ColorMath.DeserializeFromInt( Convert.ToInt32( strValue ) );
						    break;
					    }
                    case "ExpansionsDisabled":
					    {
                            // An empty value means nothing is disabled. Each listed index sets its
                            // slot to true, and an index outside the array throws and rejects the
                            // file. Unlisted slots keep false.
                            if ( strValue.Trim().Length > 0 )
						    {
							    string[] split2 = strValue.Split( ',' );
							    foreach ( string indexText in split2 )
							    {
								    toReturn.ExpansionsDisabled[Convert.ToInt32( indexText )] = true;
							    }
						    }
						    break;
					    }
				    case "LastAIMods":
					    {
						    if ( strValue.Trim().Length > 0 )
						    {
							    string[] split2 = strValue.Split( ',' );
							    foreach ( string indexText in split2 )
							    {
								    // Same format and bounds rule as ExpansionsDisabled, against
								    // the 11 modifier slots.
								    toReturn.LastAIMods[Convert.ToInt32( indexText )] = true;
							    }
						    }
						    break;
					    }
				    case "LastFirstAIPlayerPlots":
					    {
						    if ( strValue.Trim().Length > 0 )
						    {
							    // Two formats. A leading version2 item means index,amount pairs
							    // follow; otherwise each item is a bare index that receives
							    // AIPlotData.Dictionary[index].DefaultIntensity.
							    string[] split2 = strValue.Split( ',' );
                                int loadingSetting = 1;
                                if (split2[0] == "version2")
                                    loadingSetting = 2;
                                if (loadingSetting == 2)
                                {
                                    // Pairs start at item 1, after the tag, and the condition
                                    // stops before an unpaired trailing item. version2,2,50 sets
                                    // slot 2 to 50; version2 alone sets nothing.
                                    for (int splitIndex = 1; splitIndex + 1 < split2.Length; splitIndex += 2)
                                    {
                                        int index = Convert.ToInt32(split2[splitIndex]);
                                        int amount = Convert.ToInt32(split2[splitIndex + 1]);
							            toReturn.LastFirstAIPlayerPlots[index] = amount;
                            }
                        }
                                else
                        {
                                    foreach (string indexText in split2)
                                    {
                                        int index = Convert.ToInt32(indexText);
                                        // In the older format, each index must be valid both for
                                        // AIPlotData.Dictionary and for the 13-slot array, or the
                                        // line throws and the file is rejected.
                                        toReturn.LastFirstAIPlayerPlots[index] = AIPlotData.Dictionary[index].DefaultIntensity;
                        }
                    }
						    }
						    break;
					    }
				    case "LastSecondAIPlayerPlots":
					    {
						    if ( strValue.Trim().Length > 0 )
						    {
							    // Same two formats as the first AI's plots, applied to
							    // LastSecondAIPlayerPlots.
							    string[] split2 = strValue.Split( ',' );
                                int loadingSetting = 1;
                                if (split2[0] == "version2")
                                    loadingSetting = 2;
                                if (loadingSetting == 2)
                                {
                                    for (int splitIndex = 1; splitIndex + 1 < split2.Length; splitIndex+=2)
                            {
                                        int index = Convert.ToInt32(split2[splitIndex]);
                                        int amount = Convert.ToInt32(split2[splitIndex + 1]);
							            toReturn.LastSecondAIPlayerPlots[index] = amount;
                            }
                        }
                                else
                        {
                                    foreach (string indexText in split2)
                                    {
                                        int index = Convert.ToInt32(indexText);
                                        toReturn.LastSecondAIPlayerPlots[index] = AIPlotData.Dictionary[index].DefaultIntensity;
                        }
                    }
                }
						    break;
					    }
				    case "LastAIMinorFactions":
					    {
						    if ( strValue.Trim().Length > 0 )
						    {
							    // Same two formats. Entries in the older format take
							    // AIMinorFactionData.Dictionary defaults, and indices must fit the
							    // 27 slots.
							    string[] split2 = strValue.Split( ',' );
                                int loadingSetting = 1;
                                if (split2[0] == "version2")
                                    loadingSetting = 2;
                                if (loadingSetting == 2)
                                {
                                    for (int splitIndex = 1; splitIndex + 1 < split2.Length; splitIndex += 2)
                            {
                                        int index = Convert.ToInt32(split2[splitIndex]);
                                        int amount = Convert.ToInt32(split2[splitIndex + 1]);
                                        toReturn.LastAIMinorFactions[index] = amount;
                            }
                        }
                                else
                        {
                                    foreach (string indexText in split2)
                                    {
                                        int index = Convert.ToInt32(indexText);
                                        toReturn.LastAIMinorFactions[index] = AIMinorFactionData.Dictionary[index].DefaultIntensity;
                        }
                    }
                }
						    break;
					    }
                    case "ConstructionTemplates":
					    {
                            // Values longer than 50000 characters are ignored outright, leaving
                            // the template list empty.
                            if ( strValue.Length > 50000 )
                            {
                                //do nothing, this is definitely invalid
                            }
						    else if ( strValue.Trim().Length > 0 )
						    {
							    string[] split2 = strValue.Split( '|' );
							    foreach ( string templateState in split2 )
							    {
								    // One entry per '|' piece, adding whatever ReadFromStateString
								    // returns.
								    toReturn.ConstructionTemplates.Add( ConstructionTemplate.ReadFromStateString( templateState ) );
							    }
						    }
						    break;
					    }
                    case "PlayerProfiles":
                        {
                            // Profiles are appended in file order; LoadFromDisk sorts them
                            // afterwards.
                            if ( strValue.Trim().Length > 0 )
                            {
                                string[] split2 = strValue.Split( '|' );
                                foreach ( string serializedProfile in split2 )
                                {
                                    toReturn.PlayerProfiles.Add( PlayerProfile.DeserializeFromString( serializedProfile ) );
                                }
                            }
                            break;
                        }
				    case "LicenseKey":
					    {
						    // Counterpart of the compression call in the writer, with the same
						    // false argument.
						    toReturn.LicenseKey = Compressor.DecompressStringGZip( strValue, false );
						    break;
					    }
				    case "ExpansionLicenseKeys":
					    {
						    if ( strValue.Trim().Length > 0 )
						    {
							    string[] split2 = strValue.Split( '|' );
							    foreach ( string str2 in split2 )
							    {
								    // Each piece is index,key. The index must be below 7, and only
								    // the second comma item is decompressed as the key.
								    string[] split3 = str2.Split( ',' );
								    toReturn.ExpansionLicenseKeys[Convert.ToInt32( split3[0] )] = Compressor.DecompressStringGZip( split3[1], false );
							    }
						    }
						    break;
					    }
                }
            }
            catch ( Exception e )
            {
                // Logs with the GS1 prefix and returns null, so one failing line discards every
                // line already parsed.
                MainCameraLogic.Instance.LogWritten( "GS1: " + e.ToString(), e.StackTrace, LogType.Error, e );
                return null;
            }
        }
        return toReturn;
    }
    /// <summary>
    /// Writes one line per binding, as KeyBinding:Bind|Keyboard|Modifier1|Modifier2|Mouse|Joystick
    /// using enum names. Renaming a KeyBind or KeyCode member stops that line from loading.
    /// </summary>
    private void WriteInputBindingsStateToStringBuilder( StringBuilder Builder )
    {
        foreach ( KeyValuePair<KeyBind, InputBindings.InputKeyBinding> kvp in this.Bindings.Bindings )
        {
            Builder.Append( "KeyBinding:" );
            Builder.Append( kvp.Key.ToString() );
            if ( kvp.Value != null )
            {
                Builder.Append( "|" ).Append( kvp.Value.KeyboardKey.ToString() );
                Builder.Append( "|" ).Append( kvp.Value.KeyboardModifierKey1.ToString() );
                Builder.Append( "|" ).Append( kvp.Value.KeyboardModifierKey2.ToString() );
                Builder.Append( "|" ).Append( kvp.Value.MouseKey.ToString() );
                Builder.Append( "|" ).Append( kvp.Value.JoystickKey.ToString() );
            }
            else
            {
                // A null binding writes None in all five slots, which parses back as KeyCode.None.
                Builder.Append( "|" ).Append( "None" );
                Builder.Append( "|" ).Append( "None" );
                Builder.Append( "|" ).Append( "None" );
                Builder.Append( "|" ).Append( "None" );
                Builder.Append( "|" ).Append( "None" );
            }
            Builder.AppendLine();
        }
    }
    /// <summary>
    /// Applies each KeyBinding line through Bindings.ReassignBinding, and failures stay per line. A
    /// parse error skips just that binding, and a line without a colon is logged with the IB1
    /// prefix and skipped. Unlike DeserializeFromLines, a bad line never discards the rest.
    /// </summary>
    private void DeserializeInputBindingsStateFromLines( string[] Lines )
    {
        for ( int i = 0; i < Lines.Length; i++ )
        {
            try
            {
                string line = Lines[i];
                string[] split = line.Split( new char[] { ':' } );
                // There is no length check, so split[1] on a colon-free line throws into the outer
                // catch, which logs it.
                string name = split[0];
                string strValue = split[1];
                switch ( name )
                {
                    case "KeyBinding":
                        try
                        {
                            string[] splitvalue = strValue.Split( new char[] { '|' } );
                            // Enum.Parse works by name, and all six items must be present. Any
                            // failure lands in the inner catch, and this binding keeps its current
                            // value.
                            KeyBind bind = (KeyBind)Enum.Parse( typeof( KeyBind ), splitvalue[0] );
                            KeyCode keyboardKey = (KeyCode)Enum.Parse( typeof( KeyCode ), splitvalue[1] );
                            KeyCode modifierKey1 = (KeyCode)Enum.Parse( typeof( KeyCode ), splitvalue[2] );
                            KeyCode modifierKey2 = (KeyCode)Enum.Parse( typeof( KeyCode ), splitvalue[3] );
                            KeyCode mouseKey = (KeyCode)Enum.Parse( typeof( KeyCode ), splitvalue[4] );
                            KeyCode joystickKey = (KeyCode)Enum.Parse( typeof( KeyCode ), splitvalue[5] );
                            // All five keys are parsed before the reassignment, so a partly bad
                            // line changes nothing.
                            this.Bindings.ReassignBinding( bind, keyboardKey, modifierKey1, modifierKey2, mouseKey, joystickKey );
                        }
                        catch
                        {
                            //no need to do anything, we should be protected
                        }
                        break;
                }
            }
            catch ( Exception e )
            {
                MainCameraLogic.Instance.LogWritten("IB1: " + e.ToString(), e.StackTrace, LogType.Error, e );
            }
        }
    }
    #endregion
}
