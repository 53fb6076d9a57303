using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Singleton for the champions' nemesis: every minute a counter grows with the AI's progress, and
/// when it passes the next wave size an exo attack goes after the human champions, after which the
/// wave size grows by 25%. The counter-champion dirty tricks run the same exo on their own counter
/// through the static methods.
/// </summary>
public class MinorFactionLogic_AltChampNemesis : MinorFactionExoLogic
{
    public static MinorFactionLogic_AltChampNemesis Instance = new MinorFactionLogic_AltChampNemesis();
    private MinorFactionLogic_AltChampNemesis() : base( StartingRawEventWaveSize, MaximumAllowableRawEventWaveSize )
    {
        //do nothing
    }

    public const int StartingRawEventWaveSize = 20000;
    private const int MaximumAllowableRawEventWaveSize = 100000;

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
        AddAIProgressOncePerMinute( 53, ref AccumulatedCounter );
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
            int actual = SpendCounterOnAttack( Intensity, ref AccumulatedCounter, NextWaveSize );
            EventAttackLogic.Instance.SendEventAttack( targets, actual, false, null, ArmadaCoordinationType.CoordinateAgainstAllTargets, EventAttackCompositionType.LeadShipHeavy, Game.Instance.GameRandomSim, null );
        }
        NextWaveSize = GetGrownWaveSize( NextWaveSize, MaximumAllowableRawEventWaveSize );
    }

    /// <summary>
    /// From half way to the wave size, an alert shows how full the counter is.
    /// </summary>
    public static void CheckForExoAlert( List<IncomingWaveInfo> AlertList, ref int AccumulatedCounter, ref int NextWaveSize )
    {
        if ( NextWaveSize <= 0 )
            return;
        AddPercentAlertFromHalfway( AlertList, AccumulatedCounter, NextWaveSize, "IncomingEventAttack_NemesisRelated" );
    }
    #endregion

    public void PerformPerGameSecondMainThreadLogic()
    {
        CheckForNemesisExo(Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.ChampionNemesis], ref AccumulatedEventWaveCounter, ref NextRawEventWaveSize);
    }

    public void CheckForAlertsToAdd(List<IncomingWaveInfo> AlertList)
    {
        CheckForExoAlert(AlertList, ref AccumulatedEventWaveCounter, ref NextRawEventWaveSize);
    }
}
