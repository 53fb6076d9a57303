using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// What the minor factions share whose exo attack comes when a counter, growing every minute with
/// the AI's progress, passes the next wave size: the counter and the wave size with their saving,
/// and the steps each such exo takes.
/// </summary>
public abstract class MinorFactionExoLogic
{
    private const int CurrentSerializationVersion = 1;

    private readonly int startingRawEventWaveSize;
    private readonly int maximumAllowableRawEventWaveSize;

    protected int AccumulatedEventWaveCounter;
    protected int NextRawEventWaveSize;

    protected MinorFactionExoLogic( int StartingRawEventWaveSize, int MaximumAllowableRawEventWaveSize )
    {
        this.startingRawEventWaveSize = StartingRawEventWaveSize;
        this.maximumAllowableRawEventWaveSize = MaximumAllowableRawEventWaveSize;
        this.NextRawEventWaveSize = StartingRawEventWaveSize;
    }

    public virtual void PerformClearEntireGameLogic()
    {
        AccumulatedEventWaveCounter = 0;
        NextRawEventWaveSize = startingRawEventWaveSize;
    }

    public void SerializeStateToStringBuilder(StringBuilder Builder)
    {
        Builder.Append(CurrentSerializationVersion);
        Builder.Append(',').Append(AccumulatedEventWaveCounter);
        Builder.Append(',').Append(NextRawEventWaveSize);
    }

    public void ReadStateFromString(string SerializedString)
    {
        string[] Pieces = SerializedString.Split(',');
        AccumulatedEventWaveCounter = System.Convert.ToInt32(Pieces[1]);
        NextRawEventWaveSize = Math.Min(maximumAllowableRawEventWaveSize, System.Convert.ToInt32(Pieces[2]));
    }

    #region Steps of an exo
    /// <summary>
    /// The AI progress an exo counts with at least: 10 per difficulty level, so 70 at difficulty 7.
    /// </summary>
    public static int GetMinimumEffectiveAIPForGolemOrSpirecraftExo( FInt AIDifficulty )
    {
        return ( AIDifficulty * 10 ).IntValue;
    }

    /// <summary>
    /// The intensity of an exo that comes in hard, moderate and easy versions: the highest one set.
    /// </summary>
    public static int GetHighestIntensity( AIMinorFaction Hard, AIMinorFaction Moderate, AIMinorFaction Easy )
    {
        int intensity = Game.Instance.Options.AIMinorFactions[(int)Hard];
        intensity = Math.Max( intensity, Game.Instance.Options.AIMinorFactions[(int)Moderate] );
        return Math.Max( intensity, Game.Instance.Options.AIMinorFactions[(int)Easy] );
    }

    /// <summary>
    /// Once a minute, at SecondOfMinute, the counter grows by the AI's effective progress, and by
    /// at least the exo minimum of its difficulty.
    /// </summary>
    public static void AddAIProgressOncePerMinute( int SecondOfMinute, ref int AccumulatedCounter )
    {
        if ( Game.Instance.GameSecond % 60 != SecondOfMinute )
            return;
        Player player = Game.Instance.players[8];
        AccumulatedCounter += Math.Max( player.AIProgressionLevelEffective, GetMinimumEffectiveAIPForGolemOrSpirecraftExo( player.AIDifficulty ) );
    }

    /// <summary>
    /// Takes at least the wave size off the counter (it may go negative) and gives the size of the
    /// attack: intensity 4 is full size, each step above or below changes it by a quarter.
    /// </summary>
    public static int SpendCounterOnAttack( int Intensity, ref int AccumulatedCounter, int NextWaveSize )
    {
        int actual = Math.Max( NextWaveSize, AccumulatedCounter );
        AccumulatedCounter -= actual;
        return actual * Intensity / 4;
    }

    /// <summary>
    /// The wave size after an attack: 25% more, up to MaximumWaveSize.
    /// </summary>
    public static int GetGrownWaveSize( int NextWaveSize, int MaximumWaveSize )
    {
        return Math.Min( MaximumWaveSize, ( (FInt)NextWaveSize * FInt.FromParts( 1, 250 ) ).IntValue );
    }

    /// <summary>
    /// From half way to the wave size, an alert shows how full the counter is; RelatedKey names
    /// the exo.
    /// </summary>
    public static void AddPercentAlertFromHalfway( List<IncomingWaveInfo> AlertList, int AccumulatedCounter, int NextWaveSize, string RelatedKey )
    {
        if ( AccumulatedCounter < NextWaveSize >> 1 )
            return;
        int Percentage = AccumulatedCounter * 100 / NextWaveSize;
        AlertList.Add( new IncomingWaveInfo( Language.Current.GetValue( "IncomingEventAttack" ) + " (" + Percentage + "%)" + Language.Current.GetValue( RelatedKey ), AlertsWindow.WARP_ME, Game.Instance.LocalCurrentPlanetNonSim ) );
    }
    #endregion
}
