using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Singleton for the broken golems: every minute a counter grows with the AI's progress, and when it
/// passes the next wave size a golem exo attack goes after human assets and the wave size grows by
/// 25%. A filled-up counter also fires together with an announced cross-planet attack.
/// </summary>
public class MinorFactionLogic_BrokenGolems : MinorFactionExoLogic
{
    public static MinorFactionLogic_BrokenGolems Instance = new MinorFactionLogic_BrokenGolems();
    private MinorFactionLogic_BrokenGolems() : base( StartingRawEventWaveSize, MaximumAllowableRawEventWaveSize )
    {
        //do nothing
    }

    private const int StartingRawEventWaveSize = 30000;
    private const int MaximumAllowableRawEventWaveSize = 120000;
    /// <summary>
    /// When the cross-planet attack the exo waits for comes out; -1 while none is awaited.
    /// </summary>
    public int SynchronizingWithCPATargetGameSecond = -1;

    #region Shared with the spirecraft
    /// <summary>
    /// Whether an exo at least half way to its wave size should go with the next announced
    /// cross-planet attack. The target second is noted for the alerts. For the trigger check
    /// (IsTriggerCheck) it is true only once that attack is due; for the alerts, as soon as one is
    /// announced.
    /// </summary>
    public static bool CalculateIsSynchronizingWithCPA( bool IsTriggerCheck, int AccumulatedCounter, int NextWaveSize )
    {
        if ( AccumulatedCounter < NextWaveSize / 2 )
            return false;
        InboundWave cpa = null;
        for ( int i = 0; i < Game.Instance.InboundWaves.Count; i++ )
        {
            InboundWave wave = Game.Instance.InboundWaves[i];
            if ( wave.IsCrossPlanetAttack && ( cpa == null || wave.GameSecondToEmerge < cpa.GameSecondToEmerge ) )
                cpa = wave;
        }
        if ( cpa == null )
        {
            Instance.SynchronizingWithCPATargetGameSecond = -1;
            return false;
        }
        Instance.SynchronizingWithCPATargetGameSecond = cpa.GameSecondToEmerge;
        if ( IsTriggerCheck )
            return Game.Instance.GameSecond >= cpa.GameSecondToEmerge - 1;
        return true;
    }
    #endregion

    public override void PerformClearEntireGameLogic()
    {
        base.PerformClearEntireGameLogic();
        SynchronizingWithCPATargetGameSecond = -1;
    }

    private static int GetIntensity()
    {
        return GetHighestIntensity(AIMinorFaction.BrokenGolemsHard, AIMinorFaction.BrokenGolemsModerate, AIMinorFaction.BrokenGolemsEasy);
    }

    public void PerformPerGameSecondMainThreadLogic()
    {
        if (GetIntensity() <= 0 || Game.Instance.GameSecond < 120)
            return;
        if (MinorFactionLogic_ShowdownDevices.Instance.GetIsWarpGridShutDown())
            return;

        AddAIProgressOncePerMinute(37, ref AccumulatedEventWaveCounter);

        bool isSynchronizingCPA = CalculateIsSynchronizingWithCPA(true, AccumulatedEventWaveCounter, NextRawEventWaveSize);
        if (AccumulatedEventWaveCounter <= NextRawEventWaveSize && !isSynchronizingCPA)
            return;

        List<ForegroundObject> targets = new List<ForegroundObject>();
        EventAttackLogic.Instance.GetSomeHumanIrreplaceables(40, 2, true, targets, Game.Instance.GameRandomSim);
        ForegroundObject cs = EventAttackLogic.Instance.GetHumanHomeCommandStation();
        if (cs != null)
            targets.Add(cs);
        if (targets.Count > 0)
        {
            int actual = SpendCounterOnAttack(GetIntensity(), ref AccumulatedEventWaveCounter, NextRawEventWaveSize);
            EventAttackLogic.Instance.SendEventAttack(targets, actual, false, null, ArmadaCoordinationType.CoordinateAgainstAllTargets, EventAttackCompositionType.Normal, Game.Instance.GameRandomSim, null);
        }
        NextRawEventWaveSize = GetGrownWaveSize(NextRawEventWaveSize, MaximumAllowableRawEventWaveSize);
        SynchronizingWithCPATargetGameSecond = -1;
    }

    public void CheckForAlertsToAdd(List<IncomingWaveInfo> AlertList)
    {
        if (CalculateIsSynchronizingWithCPA(false, AccumulatedEventWaveCounter, NextRawEventWaveSize))
        {
            int secondsLeft = SynchronizingWithCPATargetGameSecond - Game.Instance.GameSecond;
            AlertList.Add(new IncomingWaveInfo(Language.Current.GetValue("IncomingEventAttackSyncCPA") + " " + Configuration.ToMinutesString(secondsLeft > 0 ? secondsLeft : 0) + Language.Current.GetValue("IncomingEventAttack_GolemRelated"), AlertsWindow.WARP_ME, Game.Instance.LocalCurrentPlanetNonSim));
        }
        else
            AddPercentAlertFromHalfway(AlertList, AccumulatedEventWaveCounter, NextRawEventWaveSize, "IncomingEventAttack_GolemRelated");
    }
}
