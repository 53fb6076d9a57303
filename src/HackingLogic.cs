/*
 * Tracks how much of each kind of hacking has been done, turns those counts into a
 * hacking-progress cost and an antagonism score, and uses that score to size and randomize hostile
 * response spawns. The Record methods raise counters and fill the two deduplicated type lists. The
 * GetHackingProgressSpentOn methods price those counters with geometric growth,
 * GetTotalHackingProgressSpent sums them, and GetTotalHackingAntagonism reshapes that sum using
 * earned progress and the current balance. The multiplier, max-roll and roll-result methods read
 * that score to pick response strength and outcomes. State lives on the single Instance plus two
 * static scratch collections; it is saved and restored through a versioned comma-separated string
 * and reset by PerformClearEntireGameLogic.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Zenmevel.Universal;

public class HackingLogic
{
    /// <summary>
    /// Single shared instance; the constructor is private, so every caller reaches the state
    /// through this field, and GetSuperterminalHackSpawnStrength itself goes through Instance
    /// rather than this.
    /// </summary>
    public static HackingLogic Instance = new HackingLogic();

    /// <summary>
    /// Written as the first value of every save string. ReadStateFromString compares the stored
    /// value against thresholds 2 through 9 to know which fields are present, so adding a saved
    /// field means raising this number and adding a matching gated read at the same position.
    /// </summary>
    private const int CurrentSerializationVersion = 9;
    /// <summary>
    /// Static scratch log that the calculation methods append step-by-step explanations to when
    /// advanced logging is on. It is shared by every caller, and in this class it is emptied only
    /// by PerformClearEntireGameLogic.
    /// </summary>
    public static readonly ZenmevelCharacterBuffer temp_HackingResponseLoggingBuffer = new ZenmevelCharacterBuffer();

    /// <summary>
    /// Counts single superterminal ticks. The count is priced in blocks of 20 and is also
    /// multiplied directly into superterminal spawn strength.
    /// </summary>
    private int TotalNumberOfSuperTerminalTicks;
    /// <summary>
    /// Running sum of the amounts passed to RecordKnowledgeRaided, priced later in blocks of 3000.
    /// </summary>
    private int TotalAmountOfKnowledgeRaided;
    /// <summary>
    /// Distinct fabricator and advanced constructor types hacked so far. Both Record methods add a
    /// type only when it is absent, so they never create duplicates here.
    /// </summary>
    public readonly List<ForegroundObjectType> HackedConstructorTypes = new List<ForegroundObjectType>();
    /// <summary>
    /// Distinct ship types downloaded. TotalDesignDownloads counts every download, while this list
    /// holds each type once.
    /// </summary>
    public readonly List<ShipType> DownloadedDesigns = new List<ShipType>();
    private int TotalShipDesignHacks;
    private int TotalFabricatorHacks;
    private int TotalAdvancedConstructorHacks;
    private int TotalDesignCorruptions;
    private int TotalDesignDownloads;
    private int TotalUnitSabotages;
    private int TotalSensorHacks;
    private int TotalBeaconHacks;
    /// <summary>
    /// Set when antagonism is computed for the simulation while the hacking-progress balance is
    /// below -9000. It is saved with the state and stays set until the full clear, and
    /// CheckForPunishTheNumericTransgressor acts on it.
    /// </summary>
    public bool PlayerHasTransgressedInTheForbiddenNumbers;
    private int TotalExileSurveys;

    /// <summary>
    /// Private, so Instance is the only object of this class.
    /// </summary>
    private HackingLogic()
    {
    }

    /// <summary>
    /// Returns every counter, the flag and both lists to their new-game values. ReadStateFromString
    /// appends to the lists rather than replacing them, so entries present before a read stay in
    /// front of the loaded ones.
    /// </summary>
    public void PerformClearEntireGameLogic()
    {
        TotalNumberOfSuperTerminalTicks = 0;
        TotalAmountOfKnowledgeRaided = 0;
        TotalShipDesignHacks = 0;
        TotalFabricatorHacks = 0;
        TotalAdvancedConstructorHacks = 0;
        TotalDesignCorruptions = 0;
        TotalDesignDownloads = 0;
        TotalUnitSabotages = 0;
        TotalSensorHacks = 0;
        TotalBeaconHacks = 0;
        TotalExileSurveys = 0;
        PlayerHasTransgressedInTheForbiddenNumbers = false;
        HackedConstructorTypes.Clear();
        DownloadedDesigns.Clear();
        // The two static collections are cleared here as well, so a new game does not inherit log
        // text or lookup entries from the previous one.
        temp_HackingResponseLoggingBuffer.Clear();
        temp_HackingResponseTypesSpawned.Clear();
    }

    /// <summary>
    /// Writes the whole state as one comma-separated line. The reader walks fields purely by
    /// position, so the order here must match ReadStateFromString exactly.
    /// </summary>
    public void SerializeStateToStringBuilder( StringBuilder Builder )
    {
        Builder.Append( CurrentSerializationVersion );//the version always comes first
        Builder.Append( ',' ).Append( TotalNumberOfSuperTerminalTicks );
        Builder.Append( ',' ).Append( TotalAmountOfKnowledgeRaided );
        Builder.Append( ',' ).Append( TotalShipDesignHacks );
        Builder.Append( ',' ).Append( TotalFabricatorHacks );
        Builder.Append( ',' ).Append( TotalAdvancedConstructorHacks );
        // A count is written before the variable-length list so the reader knows how many of the
        // following fields belong to it. With two constructor types the output gains a count field
        // of 2 followed by the two enum values as integers.
        Builder.Append( ',' ).Append( HackedConstructorTypes.Count );
        for ( int i = 0; i < HackedConstructorTypes.Count; i++ )
            Builder.Append( ',' ).Append( ((int)HackedConstructorTypes[i]) );
        // The flag goes through Configuration.WriteBool so that Configuration.ReadBool on load
        // parses the same text back.
        Builder.Append( ',' ).Append( Configuration.WriteBool( PlayerHasTransgressedInTheForbiddenNumbers ) );
        Builder.Append( ',' ).Append( TotalDesignCorruptions );
        Builder.Append( ',' ).Append( TotalDesignDownloads );
        Builder.Append( ',' ).Append( TotalUnitSabotages );
        Builder.Append( ',' ).Append( TotalSensorHacks );
        Builder.Append( ',' ).Append( TotalBeaconHacks );
        Builder.Append( ',' ).Append( TotalExileSurveys );
        // The download list comes last, after every counter including the exile survey counter;
        // this is why the reader handles its version-7 block after its version-9 check.
        Builder.Append( ',' ).Append( DownloadedDesigns.Count );
        for ( int i = 0; i < DownloadedDesigns.Count; i++ )
            Builder.Append( ',' ).Append( ( int )DownloadedDesigns[i] );
    }

    /// <summary>
    /// Parses the string produced by SerializeStateToStringBuilder. Index j walks the fields in
    /// order, and each later field is read only when the stored version is high enough to contain
    /// it. Convert.ToInt32 throws on non-numeric text, and a string with fewer fields than its
    /// version implies makes the array index throw.
    /// </summary>
    public void ReadStateFromString( String SerializedString )
    {
        // Splits on the same comma separator the writer uses.
        string[] splitUp = SerializedString.Split( ',' );
        int serializationVersion = Convert.ToInt32( splitUp[0] ); //first value is the serialization version
        TotalNumberOfSuperTerminalTicks = Convert.ToInt32( splitUp[1] );
        TotalAmountOfKnowledgeRaided = Convert.ToInt32( splitUp[2] );
        TotalShipDesignHacks = Convert.ToInt32( splitUp[3] );
        // The first four fields exist in every version. From here on, j points at the next unread
        // field and each read advances it by one.
        var j = 4;
        if ( serializationVersion >= 2 )
        {
            TotalFabricatorHacks = Convert.ToInt32( splitUp[j++] );
            TotalAdvancedConstructorHacks = Convert.ToInt32( splitUp[j++] );
            // The count tells how many of the following fields are enum values. For example, a
            // count of 2 followed by 5 and 7 adds two types and leaves j just past the 7.
            var constructorCount = Convert.ToInt32( splitUp[j++] );
            for ( int i = 0; i < constructorCount; i++ )
                HackedConstructorTypes.Add( ( ForegroundObjectType )Convert.ToInt32( splitUp[j++] ) );
        }
        // Version 3 and later carry the flag directly after the constructor list.
        if ( serializationVersion >= 3 )
            PlayerHasTransgressedInTheForbiddenNumbers = Configuration.ReadBool( splitUp[j++] );
        if ( serializationVersion >= 4 )
        {
            TotalDesignCorruptions = Convert.ToInt32( splitUp[j++] );
            TotalDesignDownloads = Convert.ToInt32( splitUp[j++] );
        }
        if ( serializationVersion >= 5 )
            TotalUnitSabotages = Convert.ToInt32( splitUp[j++] );
        if ( serializationVersion >= 6 )
            TotalSensorHacks = Convert.ToInt32( splitUp[j++] );
        if ( serializationVersion >= 8 )
            TotalBeaconHacks = Convert.ToInt32( splitUp[j++] );
        if ( serializationVersion >= 9 )
            TotalExileSurveys = Convert.ToInt32( splitUp[j++] );
        // Handled last because the writer puts the download count and its entries after every
        // counter, including the version-9 exile survey counter.
        if ( serializationVersion >= 7 )
        {
            var downloadCount = Convert.ToInt32( splitUp[j++] );
            for ( int i = 0; i < downloadCount; i++ )
                DownloadedDesigns.Add( ( ShipType )Convert.ToInt32( splitUp[j++] ) );
        }
    }

    public void PerformPerGameSecondMainThreadLogic()
    {
    }

    #region alerts
    public void CheckForAlertsToAdd( List<IncomingWaveInfo> AlertList )
    {
    }
    #endregion

    #region Recording Behavior Into Hacking System
    public void RecordSuperTerminalTick()
    {
        TotalNumberOfSuperTerminalTicks += 1;
    }

    /// <summary>
    /// Only accumulates the amount. Pricing happens later in
    /// GetHackingProgressSpentOnKnowledgeHacking, which splits this sum into 3000-point blocks.
    /// </summary>
    public void RecordKnowledgeRaided( int Amount )
    {
        TotalAmountOfKnowledgeRaided += Amount;
    }

    public void RecordShipDesignHack()
    {
        TotalShipDesignHacks++;
    }

    /// <summary>
    /// Each call raises the counter, so repeated hacks of the same fabricator type each cost more.
    /// The type itself is recorded in the shared constructor list only once.
    /// </summary>
    public void RecordFabricatorHack( ForegroundObjectType FabricatorType )
    {
        TotalFabricatorHacks++;
        if ( !HackedConstructorTypes.Contains( FabricatorType ) )
            HackedConstructorTypes.Add( FabricatorType );
    }

    /// <summary>
    /// Shares HackedConstructorTypes with fabricator hacks, so a type already recorded by either
    /// method is not added again by the other.
    /// </summary>
    public void RecordAdvancedConstructorHack( ForegroundObjectType AdvancedConstructorType )
    {
        TotalAdvancedConstructorHacks++;
        if (!HackedConstructorTypes.Contains(AdvancedConstructorType))
            HackedConstructorTypes.Add(AdvancedConstructorType);
    }

    public void RecordDesignCorruption()
    {
        TotalDesignCorruptions++;
    }

    /// <summary>
    /// The list keeps each ship type once, but the counter rises on every call. The next download's
    /// cost therefore grows even when the type was downloaded before.
    /// </summary>
    public void RecordDesignDownload(ShipType BonusShipType)
    {
        if ( !DownloadedDesigns.Contains( BonusShipType ) )
            DownloadedDesigns.Add( BonusShipType );
        TotalDesignDownloads++;
    }

    public void RecordUnitSabotage()
    {
        TotalUnitSabotages++;
    }

    public void RecordSensorHack()
    {
        TotalSensorHacks++;
    }

    public void RecordBeaconHack()
    {
        TotalBeaconHacks++;
    }

    public void RecordExileSurvey()
    {
        TotalExileSurveys++;
    }
    #endregion
    #region Calculating Hacking Antagonism
    //debug
    static bool debug_GetTotalHackingAntagonism = false; //if this is on, you'll get a LOT of spew in the logging

    /// <summary>
    /// Lookup for the antagonism curve above the first 100 of spending. Entry i is the value used
    /// for an excess of i*100, and the 33 entries cover excess up to 3200. Values between entries
    /// are linearly interpolated, and any excess past the last entry uses the last value, 7172.
    /// </summary>
    static int[] hackingExponentialFactorsByHundreds = new int[] { 0, 158, 340, 531, 728, 931, 1138, 1348, 1561, 1777, 1995, 2216, 2438, 2663, 2889, 3117, 3346, 3577, 3809, 4042, 4277, 4513, 4750, 4988, 5227, 5467, 5708, 5950, 6193, 6436, 6681, 6926, 7172 };
    /// <summary>
    /// Converts total hacking progress spent into an integer antagonism score. Up to 100 the score
    /// is the spending itself. Above that it becomes 200 minus progress earned plus the table curve
    /// of the excess, but never less than 100 plus a tenth of the excess. The current balance then
    /// scales or lowers the score depending on IsForPostResponse, and the result is floored at 10.
    /// </summary>
    public int GetTotalHackingAntagonism( bool IsFromSim, bool IsForPostResponse )
    {
        var totalHackingProgressSpent = GetTotalHackingProgressSpent( IsFromSim );
        // Starts equal to the spending. For spending of 100 or less, for example 60, the score
        // stays 60 until the balance adjustments below.
        var baseHackingAntagonism = totalHackingProgressSpent;
        if ( Game.Instance.GameSettings.EnableAdvancedLogging && debug_GetTotalHackingAntagonism )
            temp_HackingResponseLoggingBuffer.Add( Environment.NewLine ).Add( "BaseHackingAntagonism = GetTotalHackingProgressSpent() = " ).Add( baseHackingAntagonism.ReadableString );

        //no mutliplier on these numbers until we get at least 100
        var linearityThreshold = (FInt)100;

        //if we're over the linearity threshold, then we need to finish our calculation by adding extra stuff to the 100 threshold
        if ( baseHackingAntagonism > linearityThreshold )
        {
            if ( Game.Instance.GameSettings.EnableAdvancedLogging && debug_GetTotalHackingAntagonism )
                temp_HackingResponseLoggingBuffer.Add( Environment.NewLine ).Add( "since hacking spent > " ).Add( linearityThreshold.IntValue ).Add( ", applying alternate formula to part above that" );

            // Baseline of the above-threshold formula: twice the threshold, which is 200.
            var alternateResult = linearityThreshold * 2;
            if ( Game.Instance.GameSettings.EnableAdvancedLogging && debug_GetTotalHackingAntagonism )
                temp_HackingResponseLoggingBuffer.Add( Environment.NewLine ).Add( "alternateResult = linearityThreshold * 2 = " ).Add( alternateResult.ReadableString );

            // With earned progress of 50 the baseline drops to 150. A large earned total can push
            // it below zero, and the minimumResult floor later bounds how low the final value can
            // go.
            alternateResult -= GetHackingProgressEarned( IsFromSim ); //they don't get to re-earn HaP against themselves
            if ( Game.Instance.GameSettings.EnableAdvancedLogging && debug_GetTotalHackingAntagonism )
                temp_HackingResponseLoggingBuffer.Add( Environment.NewLine ).Add( "alternateResult -= Total_hacking_earned = " ).Add( alternateResult.ReadableString );

            var partOverLinearityThreshold = baseHackingAntagonism - linearityThreshold;
            if ( Game.Instance.GameSettings.EnableAdvancedLogging && debug_GetTotalHackingAntagonism )
                temp_HackingResponseLoggingBuffer.Add( Environment.NewLine ).Add( "partOverLinearityThreshold = hackingSpent - linearityThreshold = " ).Add( partOverLinearityThreshold.ReadableString );

            // Splits the excess, measured in hundreds, into a whole index and a fractional
            // remainder. An excess of 250 gives index 2 and leftover 0.5.
            var exponentialMultipliersIndex = ( partOverLinearityThreshold / 100 ).IntValue;
            var leftoverFromHundreds = ( partOverLinearityThreshold / 100 ) - exponentialMultipliersIndex;
            // Clamps the index so any excess beyond 3200 reads the last entry instead of running
            // off the end of the array.
            var indexToUseForValue = exponentialMultipliersIndex >= hackingExponentialFactorsByHundreds.Length ? hackingExponentialFactorsByHundreds.Length - 1 : exponentialMultipliersIndex;
            var exponentialFactor = hackingExponentialFactorsByHundreds[indexToUseForValue];
            if ( Game.Instance.GameSettings.EnableAdvancedLogging && debug_GetTotalHackingAntagonism )
                temp_HackingResponseLoggingBuffer.Add( Environment.NewLine ).Add( "now approximating partOverLinearityThreshold ^ 1.1 without using floating point (since that's non-deterministic between platforms and thus forbidden due to MP sync)" );
            // At the last entry there is no next value to interpolate toward, so the clamped value
            // is used unchanged.
            if ( indexToUseForValue >= hackingExponentialFactorsByHundreds.Length - 1 )
            {
                if ( Game.Instance.GameSettings.EnableAdvancedLogging && debug_GetTotalHackingAntagonism )
                    temp_HackingResponseLoggingBuffer.Add( Environment.NewLine ).Add( "but since it's over the highest value we have an approximation for (" ).Add( ( hackingExponentialFactorsByHundreds.Length - 1 ) * 100 ).Add( "), just using the highest approximation," ).Add( Environment.NewLine ).Add( "so exponentialFactor = " ).Add( exponentialFactor );
            }
            else
            {
                // Holds the next table entry, and the interpolation adds the remainder's share of
                // the gap. For an excess of 250: 340 + (531 - 340) * 0.5, and the IntValue of 95.5
                // is added, giving about 435.
                var difference = hackingExponentialFactorsByHundreds[indexToUseForValue + 1];
                exponentialFactor += ( ( difference - exponentialFactor ) * leftoverFromHundreds ).IntValue;
                if ( Game.Instance.GameSettings.EnableAdvancedLogging && debug_GetTotalHackingAntagonism )
                    temp_HackingResponseLoggingBuffer.Add( Environment.NewLine ).Add( "the approximation for " ).Add( exponentialMultipliersIndex * 100 ).Add( " is " ).Add( hackingExponentialFactorsByHundreds[exponentialMultipliersIndex] ).Add( " and the approximation for " ).Add( ( exponentialMultipliersIndex + 1 ) * 100 ).Add( " is " ).Add( difference ).Add( Environment.NewLine ).Add( "so exponentialFactor = the linear interpolation = " ).Add( exponentialFactor );
            }
            // Continuing the example, with spending 350 and earned progress 50, alternateResult
            // becomes 200 - 50 + 435 = 585.
            alternateResult += exponentialFactor;
            if ( Game.Instance.GameSettings.EnableAdvancedLogging && debug_GetTotalHackingAntagonism )
                temp_HackingResponseLoggingBuffer.Add( Environment.NewLine ).Add( "alternateResult += exponentialFactor = " ).Add( alternateResult.ReadableString );

            // A floor that grows linearly with the excess. Spending 350 gives 100 + 25 = 125, so
            // the 585 above stands. With earned progress of 600, the alternate would be 200 - 600
            // + 435 = 35, and the floor of 125 is used instead.
            var minimumResult = linearityThreshold + ( ( baseHackingAntagonism - linearityThreshold ) / 10 );
            if ( Game.Instance.GameSettings.EnableAdvancedLogging && debug_GetTotalHackingAntagonism )
                temp_HackingResponseLoggingBuffer.Add( Environment.NewLine ).Add( "minimumResult = linearityThreshold + ( ( hackingSpent - linearityThreshold ) / 10 ) = " ).Add( minimumResult.ReadableString );

            if ( alternateResult < minimumResult )
                alternateResult = minimumResult;

            baseHackingAntagonism = alternateResult;
            if ( Game.Instance.GameSettings.EnableAdvancedLogging && debug_GetTotalHackingAntagonism )
                temp_HackingResponseLoggingBuffer.Add( Environment.NewLine ).Add( "BaseHackingAntagonism = Max(alternateResult,minimumResult) = " ).Add( baseHackingAntagonism.ReadableString );
        }

        // Current balance, earned minus spent, which decides the penalty or relief applied next.
        var hackingProgress = GetHackingProgressResourceValue( IsFromSim );

        //if they're running negative HaP, punish them
        if ( !IsForPostResponse )
        {
            // Below -9000 the method returns 9000 at once, skipping the multiplier and the floor
            // of 10. Only a simulation call marks the player as transgressed.
            if ( hackingProgress < (FInt)( -9000 ) )
            {
                hackingProgress = (FInt)( -9000 );
                if ( Game.Instance.GameSettings.EnableAdvancedLogging && debug_GetTotalHackingAntagonism )
                    temp_HackingResponseLoggingBuffer.Add( Environment.NewLine ).Add( "Sigh.  HaP is Under Negative Nine Thousand?!? This is going to get arithmetically out of hand.  You will pay for this!  Returning 9000." );
                if ( IsFromSim ) PlayerHasTransgressedInTheForbiddenNumbers = true;
                return 9000;
            }
            else if ( hackingProgress < Mat.Zero )
            {
                // Each point of negative balance adds a tenth to the multiplier. A balance of -20
                // gives 1 + 20/10 = 3, so a score of 150 becomes 450. The -9000 cutoff above caps
                // this multiplier at 901.
                var negativeHackingProgressMultiplier = Mat.One + ( ( Mat.Zero - hackingProgress ) / 10 );
                if ( Game.Instance.GameSettings.EnableAdvancedLogging && debug_GetTotalHackingAntagonism )
                    temp_HackingResponseLoggingBuffer.Add( Environment.NewLine ).Add( "negativeHackingProgressMultiplier = Mat.One + ( (-HackingProgress) / 10 ) = " ).Add( negativeHackingProgressMultiplier.ReadableString );
                baseHackingAntagonism *= negativeHackingProgressMultiplier;
                if ( Game.Instance.GameSettings.EnableAdvancedLogging && debug_GetTotalHackingAntagonism )
                    temp_HackingResponseLoggingBuffer.Add( Environment.NewLine ).Add( "BaseHackingAntagonism = BaseHackingAntagonism * negativeHackingProgressMultiplier = " ).Add( baseHackingAntagonism.ReadableString );
            }
        }
        else
        {
            if ( hackingProgress < 0 )
            {
                // For a post-response, the negative balance is added, which lowers the score. A
                // score of 150 with a balance of -60 becomes 90, and any balance below -140 would
                // hit the floor of 10 next.
                baseHackingAntagonism += hackingProgress;
                if ( Game.Instance.GameSettings.EnableAdvancedLogging && debug_GetTotalHackingAntagonism )
                    temp_HackingResponseLoggingBuffer.Add( Environment.NewLine ).Add( "since this is a post-response and HaP is actually negative, show some mercy in case they just simul-hacked their way into the negative thousands: BaseHackingAntagonism += hackingProgress = " ).Add( baseHackingAntagonism.ReadableString );
            }
        }

        //we can't do any lower than 10
        if ( baseHackingAntagonism < 10 )
        {
            // With this floor, every path returns at least 10, since the only early return gives
            // 9000.
            baseHackingAntagonism = (FInt) 10;
            if ( Game.Instance.GameSettings.EnableAdvancedLogging && debug_GetTotalHackingAntagonism )
                temp_HackingResponseLoggingBuffer.Add( Environment.NewLine ).Add( "BaseHackingAntagonism = Max(10,BaseHackingAntagonism) = " ).Add( baseHackingAntagonism.ReadableString );
        }

        // IntValue turns the fixed-point score into the integer that the descriptor, multiplier
        // and roll methods compare against.
        return baseHackingAntagonism.IntValue;
    }

    /// <summary>
    /// Maps the non-post-response antagonism onto seven bands: below 40 is 1, below 100 is 2, below
    /// 200 is 3, below 300 is 4, below 400 is 5, below 625 is 6, and 625 or more is 7. A score of
    /// 450, for example, gives 6. The wave branch of the knowledge-raid roll gates on this ordinal.
    /// </summary>
    public int GetDescriptorOrdinalForHackingAntagonism( bool IsFromSim )
    {
        int totalAntagonism = GetTotalHackingAntagonism( IsFromSim, false );
        int descriptorOrdinal = 1;
        if ( totalAntagonism < 40 )
            descriptorOrdinal = 1;
        else if ( totalAntagonism < 100 )
            descriptorOrdinal = 2;
        else if ( totalAntagonism < 200 )
            descriptorOrdinal = 3;
        else if ( totalAntagonism < 300 )
            descriptorOrdinal = 4;
        else if ( totalAntagonism < 400 )
            descriptorOrdinal = 5;
        else if ( totalAntagonism < 625 )
            descriptorOrdinal = 6;
        else descriptorOrdinal = 7;
        return descriptorOrdinal;
    }
    #endregion
    #region Knowledge Raid
    /// <summary>
    /// Returns 1 at or below 100 antagonism and grows by 1 for every 200 above it. A score of 300
    /// gives 2, and 500 gives 3.
    /// </summary>
    public FInt GetMultiplierForKnowledgeRaidSpawns( bool IsFromSim, bool IsForPostResponse )
    {
        var multiplierForSabotageResponseSpawn = Mat.One;
        if ( Game.Instance.GameSettings.EnableAdvancedLogging )
            temp_HackingResponseLoggingBuffer.Add( Environment.NewLine ).Add( "multiplierForSabotageResponseSpawn = 1 = " ).Add( multiplierForSabotageResponseSpawn.ReadableString );
        // The static debug flag is switched on only around this one call, so the detailed
        // step-by-step antagonism log is written for it and not for plain calls. The flag is
        // switched off again right after.
        debug_GetTotalHackingAntagonism = true;
        var totalAntagonism = GetTotalHackingAntagonism( IsFromSim, IsForPostResponse );
        debug_GetTotalHackingAntagonism = false;
        if ( totalAntagonism > 100 )
        {
            // Both operands are cast to FInt before dividing so the fraction survives; integer
            // division would turn 150/200 into 0.
            multiplierForSabotageResponseSpawn += (( FInt )( totalAntagonism - 100 )) / ( FInt ) 200;
            if ( Game.Instance.GameSettings.EnableAdvancedLogging )
                temp_HackingResponseLoggingBuffer.Add( Environment.NewLine ).Add( "since totalAntagonism > 100, multiplierForSabotageResponseSpawn += ( totalAntagonism - 100 ) / 200 = " ).Add( multiplierForSabotageResponseSpawn.ReadableString );
        }
        return multiplierForSabotageResponseSpawn;
    }

    /// <summary>
    /// One roll per full 50 antagonism, rounded down by integer division and capped at 100. A score
    /// of 625 gives 12, and scores under 50 give 0. Any score of 5050 or more gives 100, and the
    /// 9000 early return would otherwise give 180.
    /// </summary>
    public int GetMaxNumberOfRollsForKnowledgeRaidingSpawn( Player ForPlayer, bool IsFromSim, bool IsForPostResponse )
    {
        var maxNumberOfRolls = 0;
        var totalAntagonism = GetTotalHackingAntagonism( IsFromSim, IsForPostResponse );
        maxNumberOfRolls += totalAntagonism / 50;
        if ( Game.Instance.GameSettings.EnableAdvancedLogging )
            temp_HackingResponseLoggingBuffer.Add( Environment.NewLine ).Add( "maximumNumberOfWildRolls = 1 + (totalHackingAntagonism/50) = " ).Add( maxNumberOfRolls );
        if ( maxNumberOfRolls > 100 )
        {
            maxNumberOfRolls = 100;
            if ( Game.Instance.GameSettings.EnableAdvancedLogging )
                temp_HackingResponseLoggingBuffer.Add( Environment.NewLine ).Add( "maximumNumberOfWildRolls = min(100,maximumNumberOfWildRolls) = " ).Add( maxNumberOfRolls );
        }
        return maxNumberOfRolls;
    }

    /// <summary>
    /// Maps one roll from NextWithInclusiveUpperBound(1, 100) onto an outcome band. The bands are:
    /// 1-15 innocuous; 16-25 cheese-dependent; 26-40 short warp jump; 41-50 neighboring AI planet;
    /// 51-60, 61-70 and 83-87 the three strength additions; 71-75 zombie guardian; 76-81 raid
    /// starship; 82 tachyon pulse; 88-93 wave sub-roll; 94-95 gravity guardian; 96-97 combat
    /// guardian; 98 sniper guardian; anything higher queues another spawn.
    /// </summary>
    public Hacking_WildRollResultType GetKnowledgeRaidingSpawnRollResultType( bool IsFromSim, MersenneTwister RandomToUse, bool TackleOrBladeCheeseDetected, bool EngineDamageCheeseDetected )
    {
        var roll = RandomToUse.NextWithInclusiveUpperBound( 1, 100 );
        //innocuous roll
        if ( roll <= 15 )
            return Hacking_WildRollResultType.InnocuousRoll;
        //gravity guardian if they've gravity cheesed, combat guardian if they've engine damage cheesed, otherwise innocuous roll
        else if ( roll <= 25 )
        {
            // Tackle or blade cheese takes priority. With both flags set, a roll in 16-25 gives a
            // gravity guardian; with neither set, the band is innocuous.
            if ( TackleOrBladeCheeseDetected )
                return Hacking_WildRollResultType.SwitchToGravityGuardianSpawn;
            else if ( EngineDamageCheeseDetected )
                return Hacking_WildRollResultType.SwitchToCombatGuardianSpawn;
            else return Hacking_WildRollResultType.InnocuousRoll;
        }
        //short range warp jump
        else if ( roll <= 40 )
            return Hacking_WildRollResultType.ShortRangeWarpJump;
        //pick neighboring AI planet
        else if ( roll <= 50 )
            return Hacking_WildRollResultType.PickNeighboringAIPlanet;
        //AddStrength_PreRollStrengthTimesOne
        else if ( roll <= 60 )
            return Hacking_WildRollResultType.AddStrength_PreRollStrengthTimesOne;
        //AddStrength_PreRollStrengthTimesTwo
        else if ( roll <= 70 )
            return Hacking_WildRollResultType.AddStrength_PreRollStrengthTimesTwo;
        //switch to zombie guardian spawn
        else if ( roll <= 75 )
            return Hacking_WildRollResultType.SwitchToZombieGuardianSpawn;
        //raids
        else if ( roll <= 81 )
            return Hacking_WildRollResultType.SwitchToRaidStarshipSpawn;
        //tachyon pulse
        else if ( roll <= 82 )
            return Hacking_WildRollResultType.TachyonPulse;
        //AddStrength_PreRollStrengthTimesThree
        else if ( roll <= 87 )
            return Hacking_WildRollResultType.AddStrength_PreRollStrengthTimesThree;
        //wave - higher descriptor levels make it more likely that this roll results in a wave
        else if ( roll <= 93 )
        {
            // A second draw from the same generator. Taking this branch advances RandomToUse once
            // more, which shifts every later draw made with it.
            var roll2 = RandomToUse.NextWithInclusiveUpperBound( 1, 100 );
            var descriptorOrdinal = GetDescriptorOrdinalForHackingAntagonism( IsFromSim );
            // The wave happens only if roll2 is at most ten times the descriptor ordinal. Ordinal
            // 1 passes on 1-10 and ordinal 7 on 1-70; otherwise the spawn reverts to normal.
            if ( roll2 > descriptorOrdinal * 10 )
            {
                return Hacking_WildRollResultType.SwitchBackToNormalSpawn;
            }

            // The surviving roll2 then picks the wave kind from bands that differ by ordinal. For
            // ordinal 3 and a roll2 of 25, the gate passes (25 <= 30) and 25 <= 35 gives a wave on
            // the planet.
            if ( descriptorOrdinal <= 1 )
                return Hacking_WildRollResultType.TriggerWaveOnPlanet;
            else if ( descriptorOrdinal <= 2 )
            {
                if ( roll2 <= 50 )
                    return Hacking_WildRollResultType.TriggerWaveOnPlanet;
                else
                    return Hacking_WildRollResultType.TriggerNormalWave;
            }
            else if ( descriptorOrdinal <= 3 )
            {
                if ( roll2 <= 35 )
                    return Hacking_WildRollResultType.TriggerWaveOnPlanet;
                else if ( roll2 <= 70 )
                    return Hacking_WildRollResultType.TriggerNormalWave;
                else
                    return Hacking_WildRollResultType.TriggerCounterWave;
            }
            else if ( descriptorOrdinal <= 4 )
            {
                if ( roll2 <= 25 )
                    return Hacking_WildRollResultType.TriggerWaveOnPlanet;
                else if ( roll2 <= 50 )
                    return Hacking_WildRollResultType.TriggerNormalWave;
                else if ( roll2 <= 75 )
                    return Hacking_WildRollResultType.TriggerCounterWave;
                else
                    return Hacking_WildRollResultType.TriggerMiniExo;
            }
            else if ( descriptorOrdinal <= 5 )
            {
                if ( roll2 <= 25 )
                    return Hacking_WildRollResultType.TriggerWaveOnPlanet;
                else if ( roll2 <= 50 )
                    return Hacking_WildRollResultType.TriggerNormalWave;
                else if ( roll2 <= 75 )
                    return Hacking_WildRollResultType.TriggerCounterWave;
                else
                    return Hacking_WildRollResultType.TriggerMiniExo;
            }
            else if ( descriptorOrdinal <= 6 )
            {
                // Ordinal 6 is the first level whose bands include exo and EMP outcomes. A roll2
                // of 60 passes the gate at 60 and lands in the mini exo band, 46-70.
                if ( roll2 <= 15 )
                    return Hacking_WildRollResultType.TriggerWaveOnPlanet;
                else if ( roll2 <= 30 )
                    return Hacking_WildRollResultType.TriggerNormalWave;
                else if ( roll2 <= 45 )
                    return Hacking_WildRollResultType.TriggerCounterWave;
                else if ( roll2 <= 70 )
                    return Hacking_WildRollResultType.TriggerMiniExo;
                else if ( roll2 <= 90 )
                    return Hacking_WildRollResultType.TriggerExo;
                else
                    return Hacking_WildRollResultType.TriggerEMPPulse;
            }
            else {
                // Ordinal 7 and anything above it. With a roll2 of 65, the gate at 70 passes and
                // the 51-80 band gives an exo.
                if ( roll2 <= 10 )
                    return Hacking_WildRollResultType.TriggerWaveOnPlanet;
                else if ( roll2 <= 20 )
                    return Hacking_WildRollResultType.TriggerNormalWave;
                else if ( roll2 <= 30 )
                    return Hacking_WildRollResultType.TriggerCounterWave;
                else if ( roll2 <= 50 )
                    return Hacking_WildRollResultType.TriggerMiniExo;
                else if ( roll2 <= 80 )
                    return Hacking_WildRollResultType.TriggerExo;
                else
                    return Hacking_WildRollResultType.TriggerEMPPulse;
            }
        }
        //gravity guardian spawn
        else if ( roll <= 95 )
            return Hacking_WildRollResultType.SwitchToGravityGuardianSpawn;
        //combat guardian spawn
        else if ( roll <= 97 )
            return Hacking_WildRollResultType.SwitchToCombatGuardianSpawn;
        else if ( roll <= 98 )
            return Hacking_WildRollResultType.SwitchToSniperGuardianSpawn;
        //you roll the dice and you hope you don't get a 99, because that's going to make more and more spawns!
        else
            return Hacking_WildRollResultType.QueueAnotherSpawnAfterThisOne;
    }

    /// <summary>
    /// Static lookup from object type to an int, emptied by PerformClearEntireGameLogic together
    /// with the logging buffer. Because it is static, every user of the class shares it.
    /// </summary>
    public static readonly ZenmevelSparseLookup<ForegroundObjectType, int> temp_HackingResponseTypesSpawned = ZenmevelSparseLookup<ForegroundObjectType, int>.Create();

    #endregion

    #region Superterminal Hack

    /// <summary>
    /// Strength grows by 12 per superterminal tick and is then scaled by the difficulty modifier
    /// and the antagonism multiplier. For example, 10 ticks with a modifier of 1 and antagonism 200
    /// give 120 * 1 * 2 = 240. IsFromSim only gates the logging here.
    /// </summary>
    public FInt GetSuperterminalHackSpawnStrength( bool IsFromSim, bool IsPostResponse )
    {
        var spawnStrength = (( FInt )TotalNumberOfSuperTerminalTicks) * 12;
        if ( Game.Instance.GameSettings.EnableAdvancedLogging && IsFromSim )
            temp_HackingResponseLoggingBuffer.Add( Environment.NewLine ).Add( "spawnStrength = TotalNumberOfSuperTerminalTicks * 4 = " ).Add( spawnStrength.ReadableString );
        spawnStrength = spawnStrength * Game.Instance.Options.GetDifficultyCausedSpecialDifficultyModifier( true );
        if ( Game.Instance.GameSettings.EnableAdvancedLogging && IsFromSim )
            temp_HackingResponseLoggingBuffer.Add( Environment.NewLine ).Add( "spawnStrength *= Game.Instance.Options.GetDifficultyCausedSpecialDifficultyModifier() = " ).Add( spawnStrength.ReadableString );
        // The multiplier is requested with IsFromSim set to true whatever this method received, so
        // when the balance is below -9000 this call can set the transgression flag.
        var hackingAntagonismMultiplier = Instance.GetMultiplierForSuperterminalHackSpawns( true, IsPostResponse );
        spawnStrength = spawnStrength * hackingAntagonismMultiplier;
        if ( Game.Instance.GameSettings.EnableAdvancedLogging && IsFromSim )
            temp_HackingResponseLoggingBuffer.Add( Environment.NewLine ).Add( "spawnStrength *= multiplierForSuperterminalHackResponseSpawn = " ).Add( spawnStrength.ReadableString );

        return spawnStrength;
    }

    /// <summary>
    /// Unlike the knowledge-raid multiplier, there is no threshold: the result is 1 plus antagonism
    /// over 200. The minimum antagonism of 10 already gives 1.05, 400 gives 3, and the 9000 early
    /// return gives 46.
    /// </summary>
    public FInt GetMultiplierForSuperterminalHackSpawns( bool IsFromSim, bool IsForPostResponse )
    {
        var multiplierForSuperterminalHackSpawns = Mat.One;
        debug_GetTotalHackingAntagonism = true;
        var totalAntagonism = GetTotalHackingAntagonism( IsFromSim, IsForPostResponse );
        debug_GetTotalHackingAntagonism = false;
        multiplierForSuperterminalHackSpawns += ( ( FInt ) totalAntagonism ) / ( FInt ) 200;
        if ( Game.Instance.GameSettings.EnableAdvancedLogging )
            temp_HackingResponseLoggingBuffer.Add( Environment.NewLine ).Add( "multiplierForSuperterminalHackResponseSpawn = 1 + (totalHackingAntagonism/200) = " ).Add( multiplierForSuperterminalHackSpawns.ReadableString );
        return multiplierForSuperterminalHackSpawns;
    }

    /// <summary>
    /// Starts at one roll and adds one per full 100 antagonism, capped at 100. Antagonism 10 gives
    /// 1, 350 gives 4, and 9000 gives 91.
    /// </summary>
    public int GetMaxNumberOfRollsForSuperterminalHackSpawn( bool IsFromSim, bool IsForPostResponse )
    {
        var maxNumberOfRolls = 1;
        var totalAntagonism = GetTotalHackingAntagonism( IsFromSim, IsForPostResponse );
        maxNumberOfRolls += totalAntagonism / 100;
        if ( Game.Instance.GameSettings.EnableAdvancedLogging )
            temp_HackingResponseLoggingBuffer.Add( Environment.NewLine ).Add( "maximumNumberOfWildRollsForSuperterminalHackSpawn = 1 + (totalHackingAntagonism/100) = " ).Add( maxNumberOfRolls );
        if ( maxNumberOfRolls > 100 )
        {
            maxNumberOfRolls = 100;
            if ( Game.Instance.GameSettings.EnableAdvancedLogging )
                temp_HackingResponseLoggingBuffer.Add( Environment.NewLine ).Add( "maximumNumberOfWildRollsForSuperterminalHackSpawn = min(100,maximumNumberOfWildRollsForSuperterminalHackSpawn) = " ).Add( maxNumberOfRolls );
        }
        return maxNumberOfRolls;
    }

    /// <summary>
    /// Rolls 1-50 are innocuous, 51-65 give a short warp jump, 66-75 a surge, and every roll above
    /// 75 is also innocuous. Only the middle bands change the spawn.
    /// </summary>
    public Hacking_WildRollResultType GetSuperterminalHackSpawnRollResultType( MersenneTwister RandomToUse, bool IsFromSim )
    {
        var roll = RandomToUse.NextWithInclusiveUpperBound( 1, 100 );
        //innocuous roll
        if ( roll <= 50 )
            return Hacking_WildRollResultType.InnocuousRoll;
        //warp jump
        else if ( roll <= 65 )
            return Hacking_WildRollResultType.ShortRangeWarpJump;
        //surge
        else if ( roll <= 75 )
            return Hacking_WildRollResultType.SuperterminalSurge;
        //AI upgrade test
        else if ( roll <= 80 )
            return Hacking_WildRollResultType.InnocuousRoll;
        //science test
        else if ( roll <= 85 )
            return Hacking_WildRollResultType.InnocuousRoll;
        //unit swap test
        else return Hacking_WildRollResultType.InnocuousRoll;
    }

    #endregion

    #region Hacking Progress
    /// <summary>
    /// Balance of hacking progress: earned minus the sum of every category's spending. It is
    /// negative when more has been spent than earned, which GetTotalHackingAntagonism punishes.
    /// </summary>
    public FInt GetHackingProgressResourceValue( bool IsFromSim )
    {
        return GetHackingProgressEarned( IsFromSim ) - GetTotalHackingProgressSpent( IsFromSim );
    }

    /// <summary>
    /// Recomputes all eleven categories from the counters on every call, with no caching. Each
    /// category loops once per recorded hack or block, so the work grows with the counts.
    /// </summary>
    FInt GetTotalHackingProgressSpent( bool IsFromSim )
    {
        var totalSpent = Mat.Zero;
        totalSpent += GetHackingProgressSpentOnShipDesignHacking( IsFromSim );
        totalSpent += GetHackingProgressSpentOnKnowledgeHacking( IsFromSim );
        totalSpent += GetHackingProgressSpentOnSuperterminalHacking( IsFromSim );
        totalSpent += GetHackingProgressSpentOnFabricatorHacking( IsFromSim );
        totalSpent += GetHackingProgressSpentOnAdvancedConstructorHacking( IsFromSim );
        totalSpent += GetHackingProgressSpentOnDesignCorruption( IsFromSim );
        totalSpent += GetHackingProgressSpentOnDesignDownloading( IsFromSim );
        totalSpent += GetHackingProgressSpentOnUnitSabotage( IsFromSim );
        totalSpent += GetHackingProgressSpentOnSensorHacks( IsFromSim );
        totalSpent += GetHackingProgressSpentOnBeaconHacks( IsFromSim );
        totalSpent += GetHackingProgressSpentOnExileSurveys( IsFromSim );
        return totalSpent;
    }

    public FInt GetHackingProgressEarned( bool IsFromSim )
    {
        // Earned progress is the AIProgressionLevelTotal of the entry at index 8 in
        // Game.Instance.players; that index is fixed and does not depend on any argument.
        var totalEarned = (FInt) Game.Instance.players[8].AIProgressionLevelTotal;
        if ( Game.Instance.GameSettings.EnableAdvancedLogging && debug_GetTotalHackingAntagonism )
            temp_HackingResponseLoggingBuffer.Add( Environment.NewLine ).Add( "HackingProgressEarned = AIProgressionLevelTotal = " ).Add( totalEarned.ReadableString );
        return totalEarned;
    }

    /// <summary>
    /// Sum of a geometric series that starts at 35 and is multiplied by 1.5 after each hack. Three
    /// hacks cost 35 + 52.5 + 78.75 = 166.25. After the loop, cost holds the next hack's price,
    /// which is the value the log line prints.
    /// </summary>
    public FInt GetHackingProgressSpentOnShipDesignHacking( bool IsFromSim )
    {
        var totalSpent = Mat.Zero;
        var cost = ( FInt ) 35;
        for (int i = 0; i < TotalShipDesignHacks; i++)
        {
            totalSpent += cost;
            cost *= HackingCostGrowthBase;
        }
        if ( Game.Instance.GameSettings.EnableAdvancedLogging && debug_GetTotalHackingAntagonism )
            temp_HackingResponseLoggingBuffer.Add( Environment.NewLine ).Add( "ShipDesignHackingCost = (for each hack, " ).Add( cost.ReadableString ).Add( " * " ).Add( HackingCostGrowthBase.ReadableString ).Add( "^n, where n is the number of previous hacks) = " ).Add( totalSpent.ReadableString );
        return totalSpent;
    }

    /// <summary>
    /// Same start and growth without summing. After two hacks the next costs 35 * 1.5 * 1.5 =
    /// 78.75, exactly the term the spent total adds once the third hack is recorded.
    /// </summary>
    public FInt GetHackingProgressCostOfNextShipDesignHack( bool IsFromSim )
    {
        var cost = (FInt)35;
        for ( int i = 0; i < TotalShipDesignHacks; i++ )
            cost *= HackingCostGrowthBase;
        return cost;
    }

    /// <summary>
    /// Knowledge is priced per point at 0.01, and the per-point price rises by half after each
    /// complete block of 3000. A partial last block is charged proportionally at the current price,
    /// and the total is then shared across the human players that get knowledge.
    /// </summary>
    public FInt GetHackingProgressSpentOnKnowledgeHacking( bool IsFromSim )
    {
        var totalSpent = Mat.Zero;
        // For 4500 knowledge raided, this gives one full block and a partial of 0.5.
        var numberOf3000Blocks = TotalAmountOfKnowledgeRaided / 3000;
        var partialAfterLast3000 = ( ( FInt ) TotalAmountOfKnowledgeRaided ) / ( FInt ) 3000 - ( FInt ) numberOf3000Blocks;
        var cost = FInt.FromParts( 0, 10 ); //0.01 per point of knowledge, growing with each full 3,000 block
        for (int i = 0; i < numberOf3000Blocks; i++)
        {
            // Each full block costs the per-point price times 3000, which is 30 for the first
            // block.
            totalSpent += cost * 3000;
            //increase for next block - this goes by entire 3,000 blocks - 2,999 doesn't count as raiding a 3rd block, and 3,000 is still modulo so still counts as only two blocks 
            cost = cost * HackingCostGrowthBase;
        }
        if ( partialAfterLast3000 > 0 )
            totalSpent += ( cost * 3000 ) * partialAfterLast3000;
        // Divides only when the count is positive, which avoids dividing by zero. With two such
        // players, 52.5 becomes 26.25.
        if (Game.Instance.Options.TotalHumanPlayersThatGetKnowledgeCount > 0)
            totalSpent = totalSpent / Game.Instance.Options.TotalHumanPlayersThatGetKnowledgeCount;
        if ( Game.Instance.GameSettings.EnableAdvancedLogging && debug_GetTotalHackingAntagonism )
            temp_HackingResponseLoggingBuffer.Add( Environment.NewLine ).Add( "KnowledgeHackingCost = (for each " ).Add( 3000 ).Add( " knowledge hacked, " ).Add( (cost * 3000).ReadableString ).Add( " * " ).Add( HackingCostGrowthBase.ReadableString ).Add( "^n, where n is the amount of knowledge hacked previously divided by " ).Add( 3000 ).Add( " and rounded down) = " ).Add( totalSpent.ReadableString );
        return totalSpent;
    }

    /// <summary>
    /// Per-point price after the completed blocks, without the split among players. 4500 raided
    /// gives 0.015, while 2999 still gives 0.01.
    /// </summary>
    public FInt GetHackingProgressCostOfNextPointOfKnowledgeHacking( bool IsFromSim )
    {
        var numberOf3000Blocks = TotalAmountOfKnowledgeRaided / 3000;
        var cost = FInt.FromParts( 0, 10 ); //0.01 per point of knowledge, growing with each full 3,000 block
        for ( int i = 0; i < numberOf3000Blocks; i++ )
            cost = cost * HackingCostGrowthBase;
        return cost;
    }

    /// <summary>
    /// Same block scheme as knowledge, but with 20-tick blocks starting at 1 per tick. 30 ticks
    /// cost 20 for the first block plus 1.5 * 20 * 0.5 = 15, for 35 in total.
    /// </summary>
    public FInt GetHackingProgressSpentOnSuperterminalHacking( bool IsFromSim )
    {
        var totalSpent = Mat.Zero;
        var this_aip_hacked_yet = 20; //cost grows after each block of 20 ticks
        var numberOf20AIPBlocks = TotalNumberOfSuperTerminalTicks / this_aip_hacked_yet;
        var partialAfterLast20 = ( ( FInt ) TotalNumberOfSuperTerminalTicks) / (FInt) this_aip_hacked_yet - ( FInt ) numberOf20AIPBlocks;
        var cost = ( FInt )1; //at the start, each tick costs 1
        for (int i = 0; i < numberOf20AIPBlocks; i++)
        {
            totalSpent += cost * this_aip_hacked_yet;
            //increase for next block - this goes by entire blocks of 20
            cost = cost * HackingCostGrowthBase;
        }
        if (partialAfterLast20 > 0)
            totalSpent += ( cost * this_aip_hacked_yet ) * partialAfterLast20;
        if ( Game.Instance.GameSettings.EnableAdvancedLogging && debug_GetTotalHackingAntagonism )
            temp_HackingResponseLoggingBuffer.Add( Environment.NewLine ).Add( "SuperterminalHackingCost = (for each " ).Add( this_aip_hacked_yet ).Add( " AIP hacked, " ).Add( ( cost * 3000 ).ReadableString ).Add( " * " ).Add( HackingCostGrowthBase.ReadableString ).Add( "^n, where n is the AIP hacked previously divided by " ).Add( this_aip_hacked_yet ).Add( " and rounded down) = " ).Add( totalSpent.ReadableString );
        return totalSpent;
    }

    /// <summary>
    /// Per-tick price after the completed 20-tick blocks. 30 ticks give 1.5, and 40 give 2.25.
    /// </summary>
    public FInt GetHackingProgressCostOfNextSuperterminalHackTick( bool IsFromSim )
    {
        var this_aip_hacked_yet = 20; //cost grows after each block of 20 ticks
        var numberOf20AIPBlocks = TotalNumberOfSuperTerminalTicks / this_aip_hacked_yet;
        var partialAfterLast20 = ( ( FInt ) TotalNumberOfSuperTerminalTicks ) / ( FInt ) this_aip_hacked_yet - ( FInt ) numberOf20AIPBlocks;
        var cost = ( FInt ) 1; //at the start, each tick costs 1
        for ( int i = 0; i < numberOf20AIPBlocks; i++ )
        {
            //increase for next block - this goes by entire blocks of 20
            cost = cost * HackingCostGrowthBase;
        }
        return cost;
    }

    /// <summary>
    /// Geometric series starting at 30; two fabricator hacks cost 30 + 45 = 75.
    /// </summary>
    public FInt GetHackingProgressSpentOnFabricatorHacking( bool IsFromSim )
    {
        var totalSpent = Mat.Zero;
        var cost = ( FInt ) 30;
        for ( int i = 0; i < TotalFabricatorHacks; i++ )
        {
            totalSpent += cost;
            cost *= HackingCostGrowthBase;
        }
        if ( Game.Instance.GameSettings.EnableAdvancedLogging && debug_GetTotalHackingAntagonism )
            temp_HackingResponseLoggingBuffer.Add( Environment.NewLine ).Add( "FabricatorHackingCost = (for each hack, " ).Add( cost.ReadableString ).Add( " * " ).Add( HackingCostGrowthBase.ReadableString ).Add( "^n, where n is the number of previous hacks) = " ).Add( totalSpent.ReadableString );
        return totalSpent;
    }

    /// <summary>
    /// After two fabricator hacks, the next costs 30 * 1.5 * 1.5 = 67.5.
    /// </summary>
    public FInt GetHackingProgressCostOfNextFabricatorHack( bool IsFromSim )
    {
        var cost = (FInt)30;
        for ( int i = 0; i < TotalFabricatorHacks; i++ )
            cost *= HackingCostGrowthBase;
        return cost;
    }

    /// <summary>
    /// Geometric series starting at 100; two advanced constructor hacks cost 100 + 150 = 250.
    /// </summary>
    public FInt GetHackingProgressSpentOnAdvancedConstructorHacking( bool IsFromSim )
    {
        var totalSpent = Mat.Zero;
        var cost = ( FInt )100;
        for ( int i = 0; i < TotalAdvancedConstructorHacks; i++ )
        {
            totalSpent += cost;
            cost *= HackingCostGrowthBase;
        }
        if ( Game.Instance.GameSettings.EnableAdvancedLogging && debug_GetTotalHackingAntagonism )
            temp_HackingResponseLoggingBuffer.Add( Environment.NewLine ).Add( "AdvancedConstructorHackingCost = (for each hack, " ).Add( cost.ReadableString ).Add( " * " ).Add( HackingCostGrowthBase.ReadableString ).Add( "^n, where n is the number of previous hacks) = " ).Add( totalSpent.ReadableString );
        return totalSpent;
    }

    /// <summary>
    /// After one advanced constructor hack, the next costs 150.
    /// </summary>
    public FInt GetHackingProgressCostOfNextAdvancedConstructorHack( bool IsFromSim )
    {
        var cost = (FInt)100;
        for ( int i = 0; i < TotalAdvancedConstructorHacks; i++ )
            cost *= HackingCostGrowthBase;
        return cost;
    }

    /// <summary>
    /// Geometric series starting at 20; three corruptions cost 20 + 30 + 45 = 95.
    /// </summary>
    public FInt GetHackingProgressSpentOnDesignCorruption( bool IsFromSim )
    {
        var totalSpent = Mat.Zero;
        var cost = ( FInt ) 20;
        for ( int i = 0; i < TotalDesignCorruptions; i++ )
        {
            totalSpent += cost;
            cost *= HackingCostGrowthBase;
        }
        if ( Game.Instance.GameSettings.EnableAdvancedLogging && debug_GetTotalHackingAntagonism )
            temp_HackingResponseLoggingBuffer.Add( Environment.NewLine ).Add( "DesignCorruptionCost = (for each hack, " ).Add( cost.ReadableString ).Add( " * " ).Add( HackingCostGrowthBase.ReadableString ).Add( "^n, where n is the number of previous hacks) = " ).Add( totalSpent.ReadableString );
        return totalSpent;
    }

    /// <summary>
    /// After three corruptions, the next costs 67.5.
    /// </summary>
    public FInt GetHackingProgressCostOfNextDesignCorruption( bool IsFromSim )
    {
        var cost = ( FInt )20;
        for ( int i = 0; i < TotalDesignCorruptions; i++ )
            cost *= HackingCostGrowthBase;
        return cost;
    }

    /// <summary>
    /// Geometric series starting at 50 over every recorded download, including repeats of a ship
    /// type already in DownloadedDesigns. Two downloads cost 125.
    /// </summary>
    public FInt GetHackingProgressSpentOnDesignDownloading( bool IsFromSim )
    {
        var totalSpent = Mat.Zero;
        var cost = ( FInt ) 50;
        for ( int i = 0; i < TotalDesignDownloads; i++ )
        {
            totalSpent += cost;
            cost *= HackingCostGrowthBase;
        }
        if ( Game.Instance.GameSettings.EnableAdvancedLogging && debug_GetTotalHackingAntagonism )
            temp_HackingResponseLoggingBuffer.Add( Environment.NewLine ).Add( "DesignDownloadingCost = (for each hack, " ).Add( cost.ReadableString ).Add( " * " ).Add( HackingCostGrowthBase.ReadableString ).Add( "^n, where n is the number of previous hacks) = " ).Add( totalSpent.ReadableString );
        return totalSpent;
    }

    /// <summary>
    /// After two downloads, the next costs 112.5.
    /// </summary>
    public FInt GetHackingProgressCostOfNextDesignDownload( bool IsFromSim )
    {
        var cost = (FInt)50;
        for ( int i = 0; i < TotalDesignDownloads; i++ )
            cost *= HackingCostGrowthBase;
        return cost;
    }

    /// <summary>
    /// Geometric series starting at 5; four sabotages cost 5 + 7.5 + 11.25 + 16.875 = 40.625.
    /// </summary>
    public FInt GetHackingProgressSpentOnUnitSabotage( bool IsFromSim )
    {
        var totalSpent = Mat.Zero;
        var cost = ( FInt ) 5;
        for ( int i = 0; i < TotalUnitSabotages; i++ )
        {
            totalSpent += cost;
            cost *= HackingCostGrowthBase;
        }
        if ( Game.Instance.GameSettings.EnableAdvancedLogging && debug_GetTotalHackingAntagonism )
            temp_HackingResponseLoggingBuffer.Add( Environment.NewLine ).Add( "UnitSabotagingCost = (for each hack, " ).Add( cost.ReadableString ).Add( " * " ).Add( HackingCostGrowthBase.ReadableString ).Add( "^n, where n is the number of previous hacks) = " ).Add( totalSpent.ReadableString );
        return totalSpent;
    }

    /// <summary>
    /// After four sabotages, the next costs 25.3125.
    /// </summary>
    public FInt GetHackingProgressCostOfNextUnitSabotage( bool IsFromSim )
    {
        var cost = (FInt) 5;
        for ( int i = 0; i < TotalUnitSabotages; i++ )
            cost *= HackingCostGrowthBase;
        return cost;
    }

    /// <summary>
    /// Geometric series starting at 10; two sensor hacks cost 10 + 15 = 25.
    /// </summary>
    public FInt GetHackingProgressSpentOnSensorHacks( bool IsFromSim )
    {
        var totalSpent = Mat.Zero;
        var cost = ( FInt ) 10;
        for ( int i = 0; i < TotalSensorHacks; i++ )
        {
            totalSpent += cost;
            cost *= HackingCostGrowthBase;
        }
        if ( Game.Instance.GameSettings.EnableAdvancedLogging && debug_GetTotalHackingAntagonism )
            temp_HackingResponseLoggingBuffer.Add( Environment.NewLine ).Add( "SensorHackCost = (for each hack, " ).Add( cost.ReadableString ).Add( " * " ).Add( HackingCostGrowthBase.ReadableString ).Add( "^n, where n is the number of previous hacks) = " ).Add( totalSpent.ReadableString );
        return totalSpent;
    }

    /// <summary>
    /// After two sensor hacks, the next costs 22.5.
    /// </summary>
    public FInt GetHackingProgressCostOfNextSensorHack( bool IsFromSim )
    {
        var cost = (FInt)10;
        for ( int i = 0; i < TotalSensorHacks; i++ )
            cost *= HackingCostGrowthBase;
        return cost;
    }

    /// <summary>
    /// Same base of 100 as advanced constructor hacks but with its own counter, so each category
    /// grows independently.
    /// </summary>
    public FInt GetHackingProgressSpentOnBeaconHacks( bool IsFromSim )
    {
        var totalSpent = Mat.Zero;
        var cost = ( FInt ) 100;
        for ( int i = 0; i < TotalBeaconHacks; i++ )
        {
            totalSpent += cost;
            cost *= HackingCostGrowthBase;
        }
        if ( Game.Instance.GameSettings.EnableAdvancedLogging && debug_GetTotalHackingAntagonism )
            temp_HackingResponseLoggingBuffer.Add( Environment.NewLine ).Add( "BeaconHackCost = (for each hack, " ).Add( cost.ReadableString ).Add( " * " ).Add( HackingCostGrowthBase.ReadableString ).Add( "^n, where n is the number of previous hacks) = " ).Add( totalSpent.ReadableString );
        return totalSpent;
    }

    /// <summary>
    /// After one beacon hack, the next costs 150.
    /// </summary>
    public FInt GetHackingProgressCostOfNextBeaconHack( bool IsFromSim )
    {
        var cost = (FInt)100;
        for ( int i = 0; i < TotalBeaconHacks; i++ )
            cost *= HackingCostGrowthBase;
        return cost;
    }

    /// <summary>
    /// Same base of 10 as sensor hacks, with a separate counter.
    /// </summary>
    public FInt GetHackingProgressSpentOnExileSurveys( bool IsFromSim )
    {
        var totalSpent = Mat.Zero;
        var cost = ( FInt ) 10;
        for ( int i = 0; i < TotalExileSurveys; i++ )
        {
            totalSpent += cost;
            cost *= HackingCostGrowthBase;
        }
        if ( Game.Instance.GameSettings.EnableAdvancedLogging && debug_GetTotalHackingAntagonism )
            temp_HackingResponseLoggingBuffer.Add( Environment.NewLine ).Add( "ExileSurveyCost = (for each hack, " ).Add( cost.ReadableString ).Add( " * " ).Add( HackingCostGrowthBase.ReadableString ).Add( "^n, where n is the number of previous hacks) = " ).Add( totalSpent.ReadableString );
        return totalSpent;
    }

    /// <summary>
    /// After two exile surveys, the next costs 22.5.
    /// </summary>
    public FInt GetHackingProgressCostOfNextExileSurvey( bool IsFromSim )
    {
        var cost = (FInt)10;
        for ( int i = 0; i < TotalExileSurveys; i++ )
            cost *= HackingCostGrowthBase;
        return cost;
    }

    //growing by 50% for each time hacking has been spent in that area.  So if you've done the first hack, it causes the second one that you do to cost 50% more.
    static readonly FInt HackingCostGrowthBase = FInt.FromParts( 1, 500 );
    #endregion
    /// <summary>
    /// Does nothing unless the transgression flag is set, and then acts only on the host outside
    /// the simulation. There it queues an AIBuyShip command for an EXPERIMENTAL_MSB at the given
    /// planet and spawn position for playerNumber through RequestGameCommand. The flag is not
    /// cleared here, so each call while it is set queues another command.
    /// </summary>
    public void CheckForPunishTheNumericTransgressor( Planet targetPlanet, ZenmevelPoint spawnLocation, int playerNumber )
    {
        if ( !PlayerHasTransgressedInTheForbiddenNumbers )
            return;

        if ( Game.Instance.IsGameHostNonSim )
        {
            var gameCommand = GameCommand.Create( GameCommandType.AIBuyShip, false );
            gameCommand.Fill( -1, (int)ShipType.EXPERIMENTAL_MSB, playerNumber, targetPlanet.PlanetNumber, spawnLocation.X, spawnLocation.Y, -1 );
            Game.Instance.RequestGameCommand( gameCommand );
        }
    }
}
