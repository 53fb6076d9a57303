using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// Folders, log files, the non-simulation random source, the option lists the menus offer, and
/// small helpers shared by the whole game.
/// </summary>
public static class Configuration {
    #region Folders
    /// <summary>
    /// The runtime data folder (music, images, language, saves), with a trailing slash. Set at
    /// start-up from Application.dataPath. Empty until then.
    /// </summary>
    public static string CurrentDirectory = string.Empty;
    /// <summary>
    /// The install folder: CurrentDirectory without its "/RuntimeData" part.
    /// </summary>
    public static string CurrentBaseDirectory = string.Empty;
    /// <summary>
    /// When set, the folder GetLocalApplicationDataFolder answers (a host can point it at a folder
    /// of its own). When empty, the user's local application data folder plus "Game/" is used.
    /// </summary>
    public static string LocalApplicationDataFolder = string.Empty;

    /// <summary>
    /// The folder for settings, profiles, logs and exports, with a trailing slash. It is created
    /// when missing.
    /// </summary>
    public static string GetLocalApplicationDataFolder() {
        string folder = LocalApplicationDataFolder;
        if ( folder == null || folder == string.Empty )
            folder = Environment.GetFolderPath( Environment.SpecialFolder.LocalApplicationData ) + "/Game";
        folder = folder.Replace( "\\", "/" );
        if ( !folder.EndsWith( "/" ) )
            folder += "/";
        if ( !Directory.Exists( folder ) )
            Directory.CreateDirectory( folder );
        return folder;
    }
    #endregion

    #region Files
    /// <summary>
    /// Appends Text to the file, creating it when missing. With a positive MaxFileSize, a file
    /// already larger than that is started over, so a log never grows without bound.
    /// </summary>
    public static void AppendTextToFile( string Filename, string Text, int MaxFileSize ) {
        // The simulation and AI threads both log, sometimes to the same file.
        lock ( fileLock ) {
            if ( MaxFileSize > 0 && File.Exists( Filename ) && new FileInfo( Filename ).Length > MaxFileSize )
                File.Delete( Filename );
            File.AppendAllText( Filename, Text );
        }
    }
    private static readonly object fileLock = new object();

    public static void AppendTextToFile( string Filename, string Text ) {
        AppendTextToFile( Filename, Text, 0 );
    }

    /// <summary>
    /// Appends an entry to an error log in the local application data folder: the time and the
    /// header on one line, then the text.
    /// </summary>
    public static void WriteToErrorFile( string Filename, string Header, string Text ) {
        StringBuilder entry = new StringBuilder();
        entry.Append( DateTime.Now.ToString() ).Append( " " ).Append( Header ).Append( Environment.NewLine );
        entry.Append( Text ).Append( Environment.NewLine ).Append( Environment.NewLine );
        AppendTextToFile( GetLocalApplicationDataFolder() + Filename, entry.ToString() );
    }

    /// <summary>
    /// Appends an entry to an info log in the local application data folder, under a line with
    /// the time and followed by a blank line.
    /// </summary>
    public static void WriteToInfoFile( string Filename, string Text ) {
        WriteToInfoFile( Filename, false, false, Text );
    }

    /// <summary>
    /// As above; callers that write their own time stamps into one-line entries leave out the time
    /// line and the blank line.
    /// </summary>
    public static void WriteToInfoFile( string Filename, bool OmitTimeLine, bool OmitBlankLine, string Text ) {
        StringBuilder entry = new StringBuilder();
        if ( !OmitTimeLine )
            entry.Append( DateTime.Now.ToString() ).Append( Environment.NewLine );
        entry.Append( Text ).Append( Environment.NewLine );
        if ( !OmitBlankLine )
            entry.Append( Environment.NewLine );
        AppendTextToFile( GetLocalApplicationDataFolder() + Filename, entry.ToString() );
    }

    /// <summary>
    /// A save name must be non-empty and usable as a file name.
    /// </summary>
    public static bool ValidateFilename( string Filename ) {
        if ( Filename == null || Filename.Trim().Length == 0 )
            return false;
        return Filename.IndexOfAny( Path.GetInvalidFileNameChars() ) < 0 && Filename.IndexOf( '/' ) < 0 && Filename.IndexOf( '\\' ) < 0;
    }

    /// <summary>
    /// Removes the characters that separate fields in the game's text formats (profiles, results,
    /// settings lines and network messages), so a player-typed name cannot break them.
    /// </summary>
    public static string GetSanitizedStringForStringBasedSerialization( string Text ) {
        if ( Text == null )
            return string.Empty;
        StringBuilder result = new StringBuilder( Text.Length );
        foreach ( char c in Text ) {
            switch ( c ) {
                case '°':
                case '±':
                case '²':
                case '³':
                case '|':
                case ':':
                case '\n':
                case '\r':
                    break;
                default:
                    result.Append( c );
                    break;
            }
        }
        return result.ToString();
    }
    #endregion

    #region Serialization and display
    public static string WriteBool( bool Value ) {
        return Value ? "1" : "0";
    }

    /// <summary>
    /// Reads what WriteBool writes, and also "True"/"False" as bool.ToString writes them.
    /// </summary>
    public static bool ReadBool( string Value ) {
        if ( Value == null )
            return false;
        Value = Value.Trim();
        return Value == "1" || string.Equals( Value, "true", StringComparison.OrdinalIgnoreCase );
    }

    /// <summary>
    /// Seconds as hours, minutes and seconds: 3725 gives "1:02:05".
    /// </summary>
    public static string ToTimespanString( int Seconds ) {
        string sign = Seconds < 0 ? "-" : string.Empty;
        if ( Seconds < 0 )
            Seconds = -Seconds;
        return sign + ( Seconds / 3600 ) + ":" + ( ( Seconds / 60 ) % 60 ).ToString( "00" ) + ":" + ( Seconds % 60 ).ToString( "00" );
    }

    /// <summary>
    /// Seconds as minutes and seconds: 125 gives "2:05", 3725 gives "62:05".
    /// </summary>
    public static string ToMinutesString( int Seconds ) {
        string sign = Seconds < 0 ? "-" : string.Empty;
        if ( Seconds < 0 )
            Seconds = -Seconds;
        return sign + ( Seconds / 60 ) + ":" + ( Seconds % 60 ).ToString( "00" );
    }

    /// <summary>
    /// Appends ToAdd to Text on the current line while the line stays within MaxWidth in the given
    /// font, and otherwise on a new line, moving CurrY down by a line. A spacer
    /// (IsSpacer) that does not fit is dropped, since the new line already separates the entries.
    /// </summary>
    public static void AddStringIfFits( UnityRenderer R, ref string Text, string ToAdd, ref int CurrY, FontType Font, int MaxWidth, bool IsSpacer ) {
        int lineStart = Text.LastIndexOf( '\n' ) + 1;
        string currentLine = Text.Substring( lineStart );
        if ( currentLine.Length == 0 || R.MeasureGUIText( currentLine + ToAdd, Font ).Width <= MaxWidth ) {
            Text += ToAdd;
            return;
        }
        CurrY += R.MeasureGUIText( currentLine, Font ).Height;
        if ( IsSpacer ) {
            Text += "\n";
            return;
        }
        Text += "\n" + ToAdd;
    }
    #endregion

    #region Random and lists
    /// <summary>
    /// Seed of the non-simulation random source, taken from the clock at start.
    /// </summary>
    public static readonly int NonSimRandomSeedBase = Environment.TickCount & int.MaxValue;
    /// <summary>
    /// Random numbers that need not match between players: music order, tips, taunts, display.
    /// </summary>
    public static readonly MersenneTwister NonSimRandom = new MersenneTwister( NonSimRandomSeedBase );

    /// <summary>
    /// Shuffles the list in place (Fisher-Yates) with the given source, so a simulation source
    /// keeps every player in step.
    /// </summary>
    public static void Randomize<T>( List<T> List, MersenneTwister Random ) {
        for ( int i = List.Count - 1; i > 0; i-- ) {
            int j = Random.Next( 0, i + 1 );
            T swap = List[i];
            List[i] = List[j];
            List[j] = swap;
        }
    }

    public static bool ArrayContains<T>( T[] Array, T Item ) {
        if ( Array == null )
            return false;
        EqualityComparer<T> comparer = EqualityComparer<T>.Default;
        for ( int i = 0; i < Array.Length; i++ ) {
            if ( comparer.Equals( Array[i], Item ) )
                return true;
        }
        return false;
    }

    /// <summary>
    /// Gives back spare list capacity; a null list is skipped. Unless TrimAggressively, only a list
    /// using less than half its capacity is trimmed.
    /// </summary>
    public static void SafelyTrim<T>( List<T> List, bool TrimAggressively ) {
        if ( List == null )
            return;
        if ( TrimAggressively || List.Count * 2 < List.Capacity )
            List.TrimExcess();
    }

    public static void SafelyClear<T>( List<T> List ) {
        if ( List == null )
            return;
        List.Clear();
    }

    /// <summary>
    /// Trims the spare capacity of every planet's lists, so a following collection frees it.
    /// </summary>
    public static void PrepareForGarbageCollection( bool TrimAggressively ) {
        if ( Game.Instance.planets == null )
            return;
        foreach ( Planet planet in Game.Instance.planets )
            planet.TrimHeapUsageDuringPlay( TrimAggressively );
    }
    #endregion

    #region Collision helpers
    // Two circles collide when their centers are closer than the sum of their radii plus
    // ExtraDistance. Squares are compared in long, so no square root is needed.
    private static bool CirclesCollide( ZenmevelPoint Center, int Radius, ZenmevelPoint OtherCenter, int OtherRadius, int ExtraDistance ) {
        long reach = (long)Radius + OtherRadius + ExtraDistance;
        long dx = (long)OtherCenter.X - Center.X;
        long dy = (long)OtherCenter.Y - Center.Y;
        return dx * dx + dy * dy < reach * reach;
    }

    private static long DistanceSquared( ZenmevelPoint A, ZenmevelPoint B ) {
        long dx = (long)A.X - B.X;
        long dy = (long)A.Y - B.Y;
        return dx * dx + dy * dy;
    }

    /// <summary>
    /// The nearest unit of the list that a circle placed at Center would overlap, or null. With
    /// OnlyPlayersUnits, only units of PlayerNumber count. With UseCollisionPriority, units of a
    /// lower collision priority than the placed unit do not count (they are pushed aside), except
    /// units of the placed type itself. Units in IgnoreCollisionsWith never count.
    /// </summary>
    public static ForegroundObject ObjectCollidesWithList( ZenmevelPoint Center, int Radius, List<ForegroundObject> List, bool OnlyPlayersUnits, int PlayerNumber,
        ForegroundObjectType PlacedType, int PlacedCollisionPriority, bool UseCollisionPriority, List<ForegroundObject> IgnoreCollisionsWith ) {
        return GetNearestCollidingUnit( Center, Radius, List, 0, false, delegate( ForegroundObject fg ) {
            if ( OnlyPlayersUnits && fg.UnitData.PlayerNumber != PlayerNumber )
                return false;
            if ( IgnoreCollisionsWith != null && IgnoreCollisionsWith.Contains( fg ) )
                return false;
            if ( UseCollisionPriority && fg.UnitData.Immutable.Type != PlacedType && fg.UnitData.Immutable.CollisionPriority < PlacedCollisionPriority )
                return false;
            return true;
        } );
    }

    /// <summary>
    /// The nearest unit of the list within the placed circle plus ExtraDistance, or null. With
    /// IgnoreListObjectRadius, the listed units count as points.
    /// </summary>
    public static ForegroundObject ObjectCollidesWithList( ZenmevelPoint Center, int Radius, List<ForegroundObject> List, int ExtraDistance, bool IgnoreListObjectRadius ) {
        return GetNearestCollidingUnit( Center, Radius, List, ExtraDistance, IgnoreListObjectRadius, null );
    }

    /// <summary>
    /// The nearest unit of the list within the placed circle plus ExtraDistance, among those
    /// Counts lets through (all when null), or null. With IgnoreListObjectRadius, the listed units
    /// count as points.
    /// </summary>
    private static ForegroundObject GetNearestCollidingUnit( ZenmevelPoint Center, int Radius, List<ForegroundObject> List, int ExtraDistance, bool IgnoreListObjectRadius,
        Predicate<ForegroundObject> Counts ) {
        ForegroundObject nearest = null;
        long nearestDistance = long.MaxValue;
        foreach ( ForegroundObject fg in List ) {
            if ( fg == null )
                continue;
            if ( Counts != null && !Counts( fg ) )
                continue;
            if ( !CirclesCollide( Center, Radius, fg.LocationCenter, IgnoreListObjectRadius ? 0 : fg.UnitData.Immutable.LoneUnitRadius, ExtraDistance ) )
                continue;
            long distance = DistanceSquared( Center, fg.LocationCenter );
            if ( distance < nearestDistance ) {
                nearest = fg;
                nearestDistance = distance;
            }
        }
        return nearest;
    }

    /// <summary>
    /// Whether any object of the list lies within the placed circle plus ExtraDistance. With
    /// IgnoreListObjectRadius, the listed objects count as points.
    /// </summary>
    public static bool DoesObjectCollidesWithList( ZenmevelPoint Center, int Radius, List<OtherObject> List, int ExtraDistance, bool IgnoreListObjectRadius ) {
        foreach ( OtherObject obj in List ) {
            if ( obj == null )
                continue;
            if ( CirclesCollide( Center, Radius, obj.LocationCenter, IgnoreListObjectRadius ? 0 : obj.TypeData.Radius, ExtraDistance ) )
                return true;
        }
        return false;
    }

    /// <summary>
    /// The nearest object of the list within the placed circle plus ExtraDistance, or null.
    /// </summary>
    public static OtherObject ObjectCollidesWithListClosest( ZenmevelPoint Center, int Radius, List<OtherObject> List, int ExtraDistance ) {
        OtherObject nearest = null;
        long nearestDistance = long.MaxValue;
        foreach ( OtherObject obj in List ) {
            if ( obj == null )
                continue;
            if ( !CirclesCollide( Center, Radius, obj.LocationCenter, obj.TypeData.Radius, ExtraDistance ) )
                continue;
            long distance = DistanceSquared( Center, obj.LocationCenter );
            if ( distance < nearestDistance ) {
                nearest = obj;
                nearestDistance = distance;
            }
        }
        return nearest;
    }

    /// <summary>
    /// The nearest unit of PlayerNumber's, of the given ship type, that the circle overlaps, or
    /// null. With SkipSelfBuilding, units still building themselves do not count.
    /// </summary>
    public static ForegroundObject ObjectCollidesWithSpecificShipTypeOfMineFromList( ZenmevelPoint Center, int Radius, List<ForegroundObject> List, ShipType ShipType, int PlayerNumber, bool SkipSelfBuilding ) {
        return GetNearestCollidingUnit( Center, Radius, List, 0, false, delegate( ForegroundObject fg ) {
            if ( fg.UnitData.PlayerNumber != PlayerNumber || fg.UnitData.Immutable.ShipType != ShipType )
                return false;
            if ( SkipSelfBuilding && fg.IsSelfBuilding )
                return false;
            return true;
        } );
    }

    /// <summary>
    /// Whether a unit of the list has its center exactly at Location (a harvester on a spot).
    /// </summary>
    public static bool ObjectInListHasCenterAtLocation( ZenmevelPoint Location, List<ForegroundObject> List ) {
        foreach ( ForegroundObject fg in List ) {
            if ( fg != null && fg.LocationCenter.X == Location.X && fg.LocationCenter.Y == Location.Y )
                return true;
        }
        return false;
    }
    #endregion

    #region Game constants
    /// <summary>
    /// Width and height of one tile of the tiled background art.
    /// </summary>
    public const int BaseImagePartSize = 256;
    /// <summary>
    /// The share of a planet's salvage processed each second: 1%.
    /// </summary>
    public static readonly FInt SalvagePercentPerSecond = FInt.FromParts( 0, 10 );
    /// <summary>
    /// The strength of one full ship cap of a standard Mark I type: every ship of it counts
    /// NewStandardShipCap / BaseShipCap, so the cap as a whole counts NewStandardShipCap.
    /// </summary>
    public static readonly FInt RelativeStrengthPerStandardMarkICap = (FInt)ForegroundUnitTypeImmutable.NewStandardShipCap;
    #endregion

    #region Option lists
    public static readonly List<int> ValidVolumes = MakeRange( 0, 100, 1 );
    /// <summary>
    /// Map sizes the lobby offers, ascending (code picks the largest one not above a real count).
    /// </summary>
    public static readonly List<int> ValidPlanetCounts = MakeRange( 20, 120, 10 );
    /// <summary>
    /// The AI difficulties, ascending: 1 to 7, then steps of 0.3 up to 10. Index 6 (7, normal) is
    /// the lobby default.
    /// </summary>
    public static readonly List<FInt> ValidPlayerAIDifficulties = new List<FInt> {
        FInt.FromParts( 1, 0 ), FInt.FromParts( 2, 0 ), FInt.FromParts( 3, 0 ), FInt.FromParts( 4, 0 ), FInt.FromParts( 5, 0 ),
        FInt.FromParts( 6, 0 ), FInt.FromParts( 7, 0 ), FInt.FromParts( 7, 300 ), FInt.FromParts( 7, 600 ), FInt.FromParts( 8, 0 ),
        FInt.FromParts( 8, 300 ), FInt.FromParts( 8, 600 ), FInt.FromParts( 9, 0 ), FInt.FromParts( 9, 300 ), FInt.FromParts( 9, 600 ),
        FInt.FromParts( 9, 800 ), FInt.FromParts( 10, 0 )
    };
    /// <summary>
    /// Handicaps in percent; 0 is none.
    /// </summary>
    public static readonly List<int> ValidPlayerHandicaps = MakeRange( -100, 100, 10 );
    public static readonly List<int> ValidAutoAIProgressAmounts = MakeRange( 1, 20, 1 );
    /// <summary>
    /// Minutes between automatic AI progress increases.
    /// </summary>
    public static readonly List<int> ValidAutoAIProgressIntervals = MakeRange( 5, 60, 5 );
    public static readonly List<int> ValidZoomIncrements = MakeRange( 1, 40, 1 );
    public static readonly List<int> ValidZoomSpeeds = MakeRange( 1, 20, 1 );
    public static readonly List<int> ValidPanSpeeds = MakeRange( 1, 10, 1 );
    public static readonly List<int> ValidFarZoomThresholds = MakeRange( 1, 40, 1 );
    public static readonly List<int> ValidIconGroupingDistances = MakeRange( 0, 30, 2 );

    private static List<int> MakeRange( int From, int To, int Step ) {
        List<int> list = new List<int>();
        for ( int i = From; i <= To; i += Step )
            list.Add( i );
        return list;
    }
    #endregion
}
