using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

/// <summary>
/// The localized strings. Each table is read from Language/&lt;code&gt;/&lt;table&gt;.txt under
/// Configuration.CurrentDirectory, one "Key=Value" per line. A key the table lacks is written once
/// to LocalizationMissingErrors.txt in the local application data folder, and the key itself is
/// shown in its place.
/// </summary>
public class Language {
    public static Language Current, CurrentShips, CurrentShipTypes, CurrentMinorFactions, CurrentAITypes, CurrentAIPlots, CurrentTips;
    public static Language CurrentGalaxyDisplay, CurrentGalaxyDisplayFilter, CurrentMinimapDisplay, CurrentMapStyles, CurrentActionStatus;

    //the fixed strings; each is filled at Initialize from the Current table entry of the same name
    public static string AI1, AI2, AIProgress, Abbrev_metal, AlreadyUnlocked, ArmorBoosted, ArmorInhibited, AttackBoosted;
    public static string AttackMove, AvailPostLock, AvailPreLock, BAll, BP, BPriority0, BPriority1, BPriority2, BPriority3;
    public static string BPriority4, BPriority5, BPriority6, BPriority7, BPriority8, BPriority9, BuildQBuild, BuildQEmpty;
    public static string BuildQLoop, BuildTime, BuildTimeRemain, ButtonCountsZero, CannotPlace, CapturableShip, CloakedEnemyShip;
    public static string CloakedEnemyShips, CloakingBoosted, Command_Station, ControlGroup, CurrentArmor, CtrlClickBuild1, CtrlClickBuild2;
    public static string DFind, DFlareGalMap, DFlarePlanet, DGalMap, DMinimapMinus, DMinimapModes, DMinimapPlus, DNotes;
    public static string DPriority0, DPriority1, DPriority2, DPriority3, DPriority4, DPriority5, DPriority6, DPriority7;
    public static string DPriority8, DPriority9, DTotals1, DTotals10, DTotals10a, DTotals11, DTotals2, DTotals3;
    public static string DTotals4, DTotals5, DTotals6, DTotals7, DTotals7p, DTotals8, DTotals8a, DTotals8aa, DTotals9;
    public static string DTotalsMF, DTotalsPlots1, DTotalsPlots2, Damage, DamageToDo, DockBuildQ, DockClear, DockIsNotPaused;
    public static string DockIsPaused, EmptyQ, EnemyShips, Energy, EngAMove, EngAccelingQ, EngFRD, EngIdle, EngMoving;
    public static string EngRepairing, Engine, Exhausted, ExternalInvincibilityProvided, FreeRoaming, GameButton_OpenStatsWindow;
    public static string GameButton_OpenStatsWindow_Tooltip, GiveButton, GiveShipsA, GiveShipsB, GroupLocation1, GroupLocation2;
    public static string GroupLocation3, GroupSpeed, GuardPostsKeepingThisAlive, Header_AIProgressExp, Header_AttackedPlanetsExp;
    public static string Header_EnemyAttackingExp, Header_EnemyThreateningExp, Header_EnemyTotalShipsForStrength, Header_EnemyWavesExp;
    public static string Header_EnergyExp, Header_KnowledgeExp, Header_MetalExp, Header_attack, Header_find, Header_findType;
    public static string Header_galaxy, Header_threat, Header_wave, Health, Hops, HoverDamage, HoverMetal, HoverPauseAll;
    public static string HoverPlanetPriority1, HoverPlanetPriority2, HoverWormhole, InsufEnergy, InsufEnergy_Hover, InsufficientHealthToReplicate;
    public static string IsLooping, IsLowPower, IsNotLooping, IsNotLowPower, IsSelfBuilding, LabExhausted, Locked, LowEnergy;
    public static string LowEnergy_Hover, LowPower, LowPowerEnergy, M, MFind, MFindMilitary, MMapFilters, MMapModes, MMinimapModes;
    public static string Metal, ModularShipTemplate, NA, NeededEnergyReenable, NegativeEnergy, NegativeEnergy_Hover, No;
    public static string NoSelectedShips, NoSupply, NoSupplyAI, NoneSelected, NotEnoughEnergyButtons, NotEnoughKnowledgeButtons;
    public static string Paralysis, ParentShipListLowPower, ParentShipListNonLowPower, PausedShips, PerSecond, PoorEfficiency;
    public static string PreferredTarget, Prereq, QFrontBack, QIncDec, Reactors, ReqKnowledge, ResetButton, Score_Dead;
    public static string Score_Desync, Score_Disabled, Score_LastTurn, Score_NotConn, Score_Trial, Score_Wait, ScoutDest;
    public static string ShipColony, ShipCommand, ShipDetails, ShipEngineer, ShipMobileBuilder, ShipScience, ShipScouts;
    public static string ShipSpaceDock, ShipTotals1, ShipTotals2, ShipTotals3, ShipTotals4, ShipTotals5, ShipTotals6;
    public static string ShipTransported, Ship_EnerEffDown, Ship_ResEffDown, ShipsInService1, ShipsInService2, ShotAcid;
    public static string ShotAntimatterBomb, ShotArtillery, ShotBeamWeapon, ShotBlades, ShotDarkMatter, ShotEnergyBomb;
    public static string ShotEnergyBurst, ShotEnergyWave, ShotFlameWave, ShotFlare, ShotFusionCutter, ShotImplosionFourPercent;
    public static string ShotImplosionHalfOfAPercent, ShotImplosionOnePercent, ShotImplosionQuarterOfAPercent, ShotImplosionTwoPercent;
    public static string ShotImpulseReactive, ShotIonBeam, ShotLaser, ShotMajElec, ShotMassDriver, ShotMinElec, ShotMissile;
    public static string ShotRailgun, ShotRam, ShotShell, SpeedDown, SpeedUp, Start_Steam, Start_client, Start_host, Start_server;
    public static string Start_trial, Start_trial_expansion, Start_version, StatPlayer, StrengthPrefix, TransportUnload1;
    public static string TransportUnload2, Transporting, Trial, Unlimited, UnloadButton, Warn_AutospawnAlert, Warn_Blackhole;
    public static string Warn_CmdAttack, Warn_CmdLost, Warn_Deepstrike, Warn_Devourer, Warn_EnemyShips, Warn_EnemyWarpGatesEnd;
    public static string Warn_EnemyWarpGatesReinforcement, Warn_EnemyWarpGatesWave, Warn_Home, Warn_Insta, Warn_Marauders;
    public static string Warn_Massive1, Warn_Massive2, Warn_Mines, Warn_MiningGolem1, Warn_MiningGolem2, Warn_RebelColony1;
    public static string Warn_RebelColony2, Warn_RebelColonyHealth2, Warn_ReinforceBonus, Warn_Swallow1, Warn_Swallow2;
    public static string Warn_Traders, WindowHeader_Selection, Yes, son;

    private static readonly object missingKeyLock = new object();
    private static readonly HashSet<string> loggedMissingKeys = new HashSet<string>();

    public readonly string TableName;
    public readonly Dictionary<string, string> Dictionary = new Dictionary<string, string>();

    public Language( string TableName ) {
        this.TableName = TableName;
    }

    /// <summary>
    /// Loads every table of the given language (for example "en") and fills the fixed strings.
    /// A missing table file gives an empty table, so all of its keys fall back.
    /// </summary>
    public static void Initialize( string LanguageCode ) {
        string folder = Configuration.CurrentDirectory + "Language/" + LanguageCode + "/";
        CurrentShips = Load( folder, "Ships" );
        CurrentShipTypes = Load( folder, "ShipTypes" );
        CurrentMinorFactions = Load( folder, "MinorFactions" );
        CurrentAITypes = Load( folder, "AITypes" );
        CurrentAIPlots = Load( folder, "AIPlots" );
        CurrentTips = Load( folder, "Tips" );
        CurrentGalaxyDisplay = Load( folder, "GalaxyDisplay" );
        CurrentGalaxyDisplayFilter = Load( folder, "GalaxyDisplayFilter" );
        CurrentMinimapDisplay = Load( folder, "MinimapDisplay" );
        CurrentMapStyles = Load( folder, "MapStyles" );
        CurrentActionStatus = Load( folder, "ActionStatus" );
        Language strings = Load( folder, "Strings" );

        foreach ( FieldInfo field in typeof( Language ).GetFields( BindingFlags.Public | BindingFlags.Static ) ) {
            if ( field.FieldType == typeof( string ) )
                field.SetValue( null, strings.GetValue( field.Name ) );
        }

        //set last: the main loop waits for Current before it initialises the game
        Current = strings;
    }

    private static Language Load( string Folder, string TableName ) {
        Language table = new Language( TableName );
        string filename = Folder + TableName + ".txt";
        if ( !File.Exists( filename ) )
            return table;
        foreach ( string line in File.ReadAllLines( filename ) ) {
            // The key ends at the first '='; the value may hold more of them.
            int split = line.IndexOf( '=' );
            if ( split <= 0 )
                continue;
            table.Dictionary[line.Substring( 0, split ).Trim()] = line.Substring( split + 1 );
        }
        return table;
    }

    public bool Contains( string Key ) {
        return this.Dictionary.ContainsKey( Key );
    }

    public string GetValue( string Key ) {
        string value;
        if ( this.Dictionary.TryGetValue( Key, out value ) )
            return value;
        this.LogMissingKey( Key );
        return Key;
    }

    /// <summary>
    /// For strings read a single time while a data table is built: the entry is dropped from the
    /// table after it is read.
    /// </summary>
    public string GetValueOnce( string Key ) {
        string value = this.GetValue( Key );
        this.Dictionary.Remove( Key );
        return value;
    }

    /// <summary>
    /// An empty string when the key is missing, and nothing is logged.
    /// </summary>
    public string GetValueIfExists( string Key ) {
        string value;
        if ( this.Dictionary.TryGetValue( Key, out value ) )
            return value;
        return string.Empty;
    }

    private void LogMissingKey( string Key ) {
        // Each missing key is written once, since most are asked for every frame. When a new key
        // finds the file cleared (as at start-up), the keys written before it are forgotten, so
        // they are written again as they are asked for.
        string entry = this.TableName + ": " + Key;
        lock ( missingKeyLock ) {
            if ( loggedMissingKeys.Contains( entry ) )
                return;
            string filename = Configuration.GetLocalApplicationDataFolder() + "LocalizationMissingErrors.txt";
            if ( !File.Exists( filename ) )
                loggedMissingKeys.Clear();
            loggedMissingKeys.Add( entry );
            try {
                Configuration.AppendTextToFile( filename, entry + Environment.NewLine );
            } catch ( Exception ) {
                //the log is only a help; a failed write does not stop the lookup
            }
        }
    }
}
