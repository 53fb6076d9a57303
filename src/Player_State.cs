/*
 * Turns the player's saved state into one '|'-separated string and rebuilds it from that string by
 * position. The order is: a version, the seat fields, score, the AI types, then resources and AI
 * progression, experience and counters, and finally five unlock lists with items joined by ':'.
 * The AI types are written as a count followed by that many values, so the reader uses the count
 * to know how far to advance. The two methods must list the same fields in the same order, since
 * nothing in the string names a field. Reading finishes by recalculating the tech level and
 * rebuilding the unit types.
 */
using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// The player's game state for a full sync and a save: '|' between fields, ':' between list
/// items. The seat (type, name, colour, handicap, role) travels here as well as in the lobby's
/// player update message, so a loaded or joined game has the seats it was played with.
/// </summary>
public partial class Player
{
    public void CreateStateString( StringBuilder Builder )
    {
        // The version leads the string. ReadStateString skips parts[0] and starts reading at index
        // 1.
        Builder.Append( PlayerVersionToWrite );
        Builder.Append( '|' ).Append( this.Number );
        Builder.Append( '|' ).Append( this.Team );
        Builder.Append( '|' ).Append( (int)this.Type );
        Builder.Append( '|' ).Append( this.Name );
        Builder.Append( '|' ).Append( ColorMath.SerializeToInt( this.Color ) );
        Builder.Append( '|' ).Append( this.HandicapInteger );
        Builder.Append( '|' ).Append( Configuration.WriteBool( this.IsTrialPlayer ) );
        Builder.Append( '|' ).Append( Configuration.WriteBool( this.HideAITypeOnGalaxyStats ) );
        Builder.Append( '|' ).Append( Configuration.WriteBool( this.HideAIDifficultyOnGalaxyStats ) );
        Builder.Append( '|' ).Append( Configuration.WriteBool( this.HideHandicapOnGalaxyStats ) );
        Builder.Append( '|' ).Append( (int)this.HumanPlayerRole );
        Builder.Append( '|' ).Append( Configuration.WriteBool( this.SlotIsReservedInLobby ) );
        Builder.Append( '|' ).Append( this.score );
        // The AI types are written as a count and then each type, so types 3 and 5 give "|2|3|5".
        Builder.Append( '|' ).Append( this.AITypeData.AITypes.Count );
        for ( int i = 0; i < this.AITypeData.AITypes.Count; i++ )
            Builder.Append( '|' ).Append( (int)this.AITypeData.AITypes[i] );
        // FInt values are written as their raw integer and read back through FInt.Create from that
        // integer.
        Builder.Append( '|' ).Append( this.AIDifficulty.RawValue );
        Builder.Append( '|' ).Append( this.storedMetal.RawValue );
        Builder.Append( '|' ).Append( this.storedKnowledge );
        Builder.Append( '|' ).Append( this.aIProgressionLevelTotal );
        Builder.Append( '|' ).Append( this.negativeAIProgressionOffset );
        Builder.Append( '|' ).Append( this.extraAIPFloor );
        Builder.Append( '|' ).Append( this.ExperiencePoints );
        Builder.Append( '|' ).Append( this.ExperienceLevel );
        Builder.Append( '|' ).Append( this.SpentModuleUnlockPoints );
        Builder.Append( '|' ).Append( this.StoredShadowCapacitor );
        Builder.Append( '|' ).Append( this.AISalvage );
        Builder.Append( '|' ).Append( this.AccumulatedStrengthForNextWave.RawValue );
        Builder.Append( '|' ).Append( this.TotalNormalWavesSentThusFar );
        Builder.Append( '|' ).Append( Configuration.WriteBool( this.IsOmnipotent ) );
        Builder.Append( '|' ).Append( (int)this.CurrentlySelectedHeroUnitType );
        Builder.Append( '|' ).Append( this.ReinforcementCounter );
        Builder.Append( '|' ).Append( this.MarauderCounter );
        Builder.Append( '|' ).Append( this.ResistanceFighterCounter );
        Builder.Append( '|' ).Append( this.PreservationWardenCounter );
        Builder.Append( '|' ).Append( this.RoamingEnclaveCounter );
        Builder.Append( '|' ).Append( this.ChampionCounter );
        // Each unlock list fills one '|' field. An empty list leaves the field empty, so the
        // string can contain "||".
        Builder.Append( '|' );
        AppendList( Builder, this.UnlockedTechTypes );
        Builder.Append( '|' );
        AppendList( Builder, this.UnlockedBonusShipTypes );
        Builder.Append( '|' );
        AppendList( Builder, this.CorruptedBonusShipTypes );
        Builder.Append( '|' );
        AppendList( Builder, this.UnlockedCoreBonusTypes );
        Builder.Append( '|' );
        AppendList( Builder, this.UnlockedSpecialTypes );
    }

    /// <summary>
    /// Items go through Convert.ToInt32, so T must be an enum or a number convertible to int. The
    /// ':' goes only between items, so a list of 4 and 9 gives "4:9" with no trailing separator.
    /// </summary>
    private static void AppendList<T>( StringBuilder Builder, List<T> List )
    {
        for ( int i = 0; i < List.Count; i++ )
        {
            if ( i > 0 )
                Builder.Append( ':' );
            Builder.Append( Convert.ToInt32( List[i] ) );
        }
    }

    /// <summary>
    /// Reads what CreateStateString wrote. An empty string leaves the player unchanged.
    /// </summary>
    public void ReadStateString( string StateString )
    {
        // Only the exact empty string returns early. Any other string is parsed.
        if ( StateString == string.Empty )
            return;
        // Fields are taken by position. A missing field throws IndexOutOfRangeException and a
        // non-numeric one throws FormatException, and in both cases the fields read before it are
        // already assigned.
        string[] parts = StateString.Split( '|' );
        int index = 1; // parts[0] is the version
        this.Number = Convert.ToInt32( parts[index++] );
        this.Team = Convert.ToInt32( parts[index++] );
        this.Type = (PlayerType)Convert.ToInt32( parts[index++] );
        this.Name = parts[index++];
        this.Color = ColorMath.DeserializeFromInt( Convert.ToInt32( parts[index++] ) );
        this.HandicapInteger = Convert.ToInt32( parts[index++] );
        this.IsTrialPlayer = Configuration.ReadBool( parts[index++] );
        this.HideAITypeOnGalaxyStats = Configuration.ReadBool( parts[index++] );
        this.HideAIDifficultyOnGalaxyStats = Configuration.ReadBool( parts[index++] );
        this.HideHandicapOnGalaxyStats = Configuration.ReadBool( parts[index++] );
        this.HumanPlayerRole = (HumanPlayerRole)Convert.ToInt32( parts[index++] );
        this.SlotIsReservedInLobby = Configuration.ReadBool( parts[index++] );
        this.score = Convert.ToInt32( parts[index++] );
        int aiTypeCount = Convert.ToInt32( parts[index++] );
        List<AIType> aiTypes = new List<AIType>();
        for ( int i = 0; i < aiTypeCount; i++ )
            aiTypes.Add( (AIType)Convert.ToInt32( parts[index++] ) );
        // A single type takes the shared entry from AITypeData.Dictionary, while several types
        // build a new AITypeData. A count of zero keeps the current AITypeData.
        if ( aiTypes.Count == 1 )
            this.AITypeData = AITypeData.Dictionary[(int)aiTypes[0]];
        else if ( aiTypes.Count > 1 )
            this.AITypeData = new AITypeData( aiTypes );
        this.AIDifficulty = FInt.Create( Convert.ToInt64( parts[index++] ), false );
        this.storedMetal = FInt.Create( Convert.ToInt64( parts[index++] ), false );
        this.storedKnowledge = Convert.ToInt32( parts[index++] );
        this.aIProgressionLevelTotal = Convert.ToInt32( parts[index++] );
        this.negativeAIProgressionOffset = Convert.ToInt32( parts[index++] );
        this.extraAIPFloor = Convert.ToInt32( parts[index++] );
        // Runs once the stored resources and AI progression values are set. The experience fields,
        // counters and unlock lists are not yet read at this point.
        this.RecalculateTechLevel();
        this.ExperiencePoints = Convert.ToInt32( parts[index++] );
        this.ExperienceLevel = Convert.ToInt32( parts[index++] );
        this.SpentModuleUnlockPoints = Convert.ToInt32( parts[index++] );
        this.StoredShadowCapacitor = Convert.ToInt32( parts[index++] );
        this.AISalvage = Convert.ToInt64( parts[index++] );
        this.AccumulatedStrengthForNextWave = FInt.Create( Convert.ToInt64( parts[index++] ), false );
        this.TotalNormalWavesSentThusFar = Convert.ToInt32( parts[index++] );
        this.IsOmnipotent = Configuration.ReadBool( parts[index++] );
        this.CurrentlySelectedHeroUnitType = (ForegroundObjectType)Convert.ToInt32( parts[index++] );
        this.ReinforcementCounter = Convert.ToInt32( parts[index++] );
        this.MarauderCounter = Convert.ToInt32( parts[index++] );
        this.ResistanceFighterCounter = Convert.ToInt32( parts[index++] );
        this.PreservationWardenCounter = Convert.ToInt32( parts[index++] );
        this.RoamingEnclaveCounter = Convert.ToInt32( parts[index++] );
        this.ChampionCounter = Convert.ToInt32( parts[index++] );
        // Each delegate casts the parsed int back to the list's enum type.
        ReadList( parts[index++], this.UnlockedTechTypes, delegate( int Value ) { return (TechType)Value; } );
        ReadList( parts[index++], this.UnlockedBonusShipTypes, delegate( int Value ) { return (ShipType)Value; } );
        ReadList( parts[index++], this.CorruptedBonusShipTypes, delegate( int Value ) { return (ShipType)Value; } );
        ReadList( parts[index++], this.UnlockedCoreBonusTypes, delegate( int Value ) { return (ForegroundObjectType)Value; } );
        ReadList( parts[index++], this.UnlockedSpecialTypes, delegate( int Value ) { return (ForegroundObjectType)Value; } );
        // The unit types and an AI's buy lists follow the seat and the unlocks just read, as the
        // start of a game rebuilds them after its unlocks.
        this.ResetUnitTypes();
    }

    private static void ReadList<T>( string Part, List<T> List, Func<int, T> FromInt )
    {
        // The list is cleared first, so the items read replace its contents rather than add to
        // them. An empty part leaves it empty.
        List.Clear();
        if ( Part.Length == 0 )
            return;
        string[] items = Part.Split( ':' );
        for ( int i = 0; i < items.Length; i++ )
            List.Add( FromInt( Convert.ToInt32( items[i] ) ) );
    }
}
