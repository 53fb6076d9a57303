using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Singleton for the champions' nemesis: every minute a counter grows with the AI's progress, and
/// when it passes the next wave size an exo attack goes after the human champions, after which the
/// wave size grows by 25%. The counter-champion dirty tricks run the same exo on their own counter
/// through the static methods.
/// </summary>
public class MinorFactionLogic_AltChampNemesis
{
    public static MinorFactionLogic_AltChampNemesis Instance = new MinorFactionLogic_AltChampNemesis();
    private MinorFactionLogic_AltChampNemesis()
    {
        //do nothing
    }

    public const int StartingRawEventWaveSize = 20000;
    private const int MaximumAllowableRawEventWaveSize = 100000;
    private const int CurrentSerializationVersion = 1;

    private int AccumulatedEventWaveCounter;
    private int NextRawEventWaveSize = StartingRawEventWaveSize;

    #region Shared exo against champions
    /// <summary>
    /// Adds to the counter once a minute and, when it passes the wave size, sends the exo at the
    /// human champions. Intensity scales the attack: 4 is full size, each step a quarter more or
    /// less.
    /// </summary>
    public static void CheckForNemesisExo( int Intensity, ref int AccumulatedCounter, ref int NextWaveSize )
    {
        if ( Intensity <= 0 || MinorFactionLogic_ShowdownDevices.Instance.GetIsWarpGridShutDown() )
            return;
        if ( Game.Instance.GameSecond % 60 == 53 )
        {
            Player player = Game.Instance.players[8];
            AccumulatedCounter += Math.Max( player.AIProgressionLevelEffective, MinorFactionLogic_BrokenGolems.GetMinimumEffectiveAIPForGolemOrSpirecraftExo( player.AIDifficulty ) );
        }
        if ( AccumulatedCounter <= NextWaveSize )
            return;

        List<ForegroundObject> targets = new List<ForegroundObject>();
        for ( int i = 0; i < Game.Instance.players.Length; i++ )
        {
            Player player = Game.Instance.players[i];
            if ( player.Type == PlayerType.AI )
                continue;
            for ( int j = 0; j < player.HumanHeroShips.Count; j++ )
            {
                if ( player.HumanHeroShips[j].CurrentPlanet != null )
                    targets.Add( player.HumanHeroShips[j] );
            }
        }
        if ( targets.Count > 0 )
        {
            int actual = Math.Max( NextWaveSize, AccumulatedCounter );
            AccumulatedCounter -= actual;
            actual = actual * Intensity / 4;
            EventAttackLogic.Instance.SendEventAttack( targets, actual, false, null, ArmadaCoordinationType.CoordinateAgainstAllTargets, EventAttackCompositionType.LeadShipHeavy, Game.Instance.GameRandomSim, null );
        }
        NextWaveSize = Math.Min( MaximumAllowableRawEventWaveSize, ( (FInt)NextWaveSize * FInt.FromParts( 1, 250 ) ).IntValue );
    }

    /// <summary>
    /// From half way to the wave size, an alert shows how full the counter is.
    /// </summary>
    public static void CheckForExoAlert( List<IncomingWaveInfo> AlertList, ref int AccumulatedCounter, ref int NextWaveSize )
    {
        if ( NextWaveSize <= 0 || AccumulatedCounter < NextWaveSize >> 1 )
            return;
        int Percentage = AccumulatedCounter * 100 / NextWaveSize;
        AlertList.Add( new IncomingWaveInfo( Language.Current.GetValue( "IncomingEventAttack" ) + " (" + Percentage + "%)" + Language.Current.GetValue( "IncomingEventAttack_NemesisRelated" ), AlertsWindow.WARP_ME, Game.Instance.LocalCurrentPlanetNonSim ) );
    }
    #endregion

    public void PerformClearEntireGameLogic()
    {
        AccumulatedEventWaveCounter = 0;
        NextRawEventWaveSize = StartingRawEventWaveSize;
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
        NextRawEventWaveSize = Math.Min(MaximumAllowableRawEventWaveSize, System.Convert.ToInt32(Pieces[2]));
    }

    public void PerformPerGameSecondMainThreadLogic()
    {
        CheckForNemesisExo(Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.ChampionNemesis], ref AccumulatedEventWaveCounter, ref NextRawEventWaveSize);
    }

    public void CheckForAlertsToAdd(List<IncomingWaveInfo> AlertList)
    {
        CheckForExoAlert(AlertList, ref AccumulatedEventWaveCounter, ref NextRawEventWaveSize);
    }
}
