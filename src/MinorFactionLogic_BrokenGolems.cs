using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Singleton for the broken golems: every minute a counter grows with the AI's progress, and when it
/// passes the next wave size a golem exo attack goes after human assets and the wave size grows by
/// 25%. A filled-up counter also fires together with an announced cross-planet attack.
/// </summary>
public class MinorFactionLogic_BrokenGolems
{
    public static MinorFactionLogic_BrokenGolems Instance = new MinorFactionLogic_BrokenGolems();
    private MinorFactionLogic_BrokenGolems()
    {
        //do nothing
    }

    private const int StartingRawEventWaveSize = 30000;
    private const int MaximumAllowableRawEventWaveSize = 120000;
    private const int CurrentSerializationVersion = 1;

    private int AccumulatedEventWaveCounter;
    private int NextRawEventWaveSize = StartingRawEventWaveSize;
    /// <summary>
    /// When the cross-planet attack the exo waits for comes out; -1 while none is awaited.
    /// </summary>
    public int SynchronizingWithCPATargetGameSecond = -1;

    #region Shared with the spirecraft
    /// <summary>
    /// The AI progress an exo counts with at least: 10 per difficulty level, so 70 at difficulty 7.
    /// </summary>
    public static int GetMinimumEffectiveAIPForGolemOrSpirecraftExo( FInt AIDifficulty )
    {
        return ( AIDifficulty * 10 ).IntValue;
    }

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

    public void PerformClearEntireGameLogic()
    {
        AccumulatedEventWaveCounter = 0;
        NextRawEventWaveSize = StartingRawEventWaveSize;
        SynchronizingWithCPATargetGameSecond = -1;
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

    private static int GetIntensity()
    {
        int intensity = Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.BrokenGolemsHard];
        intensity = Math.Max(intensity, Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.BrokenGolemsModerate]);
        return Math.Max(intensity, Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.BrokenGolemsEasy]);
    }

    public void PerformPerGameSecondMainThreadLogic()
    {
        if (GetIntensity() <= 0 || Game.Instance.GameSecond < 120)
            return;
        if (MinorFactionLogic_ShowdownDevices.Instance.GetIsWarpGridShutDown())
            return;

        if (Game.Instance.GameSecond % 60 == 37)
        {
            Player player = Game.Instance.players[8];
            AccumulatedEventWaveCounter += Math.Max(player.AIProgressionLevelEffective, GetMinimumEffectiveAIPForGolemOrSpirecraftExo(player.AIDifficulty));
        }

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
            int actual = Math.Max(NextRawEventWaveSize, AccumulatedEventWaveCounter);
            AccumulatedEventWaveCounter -= actual;
            // Intensity 4 is full size; each step above or below changes it by a quarter.
            actual = actual * GetIntensity() / 4;
            EventAttackLogic.Instance.SendEventAttack(targets, actual, false, null, ArmadaCoordinationType.CoordinateAgainstAllTargets, EventAttackCompositionType.Normal, Game.Instance.GameRandomSim, null);
        }
        NextRawEventWaveSize = Math.Min(MaximumAllowableRawEventWaveSize, ((FInt)NextRawEventWaveSize * FInt.FromParts(1, 250)).IntValue);
        SynchronizingWithCPATargetGameSecond = -1;
    }

    public void CheckForAlertsToAdd(List<IncomingWaveInfo> AlertList)
    {
        if (CalculateIsSynchronizingWithCPA(false, AccumulatedEventWaveCounter, NextRawEventWaveSize))
        {
            int secondsLeft = SynchronizingWithCPATargetGameSecond - Game.Instance.GameSecond;
            AlertList.Add(new IncomingWaveInfo(Language.Current.GetValue("IncomingEventAttackSyncCPA") + " " + Configuration.ToMinutesString(secondsLeft > 0 ? secondsLeft : 0) + Language.Current.GetValue("IncomingEventAttack_GolemRelated"), AlertsWindow.WARP_ME, Game.Instance.LocalCurrentPlanetNonSim));
        }
        else if (AccumulatedEventWaveCounter >= NextRawEventWaveSize >> 1)
        {
            int Percentage = AccumulatedEventWaveCounter * 100 / NextRawEventWaveSize;
            AlertList.Add(new IncomingWaveInfo(Language.Current.GetValue("IncomingEventAttack") + " (" + Percentage + "%)" + Language.Current.GetValue("IncomingEventAttack_GolemRelated"), AlertsWindow.WARP_ME, Game.Instance.LocalCurrentPlanetNonSim));
        }
    }
}
