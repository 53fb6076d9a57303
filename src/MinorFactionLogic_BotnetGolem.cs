/*
 * Runs the botnet golem's exo on the counter and wave size kept by MinorFactionExoLogic. From game
 * second 120 on, and while the warp grid is up, the counter grows once a minute at second 47. When
 * it passes the wave size, normal command stations are targeted, or else the home one. The wave
 * size grows even when no target was found, and the counter then stays as it was.
 */
using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Singleton for the botnet golem: every minute a counter grows with the AI's progress, and when it
/// passes the next wave size a botnet exo attack goes after human command stations and the wave
/// size grows by 25%.
/// </summary>
public class MinorFactionLogic_BotnetGolem : MinorFactionExoLogic
{
    public static MinorFactionLogic_BotnetGolem Instance = new MinorFactionLogic_BotnetGolem();
    private MinorFactionLogic_BotnetGolem() : base( StartingRawEventWaveSize, MaximumAllowableRawEventWaveSize )
    {
        //do nothing
    }

    private const int StartingRawEventWaveSize = 30000;
    private const int MaximumAllowableRawEventWaveSize = 120000;

    /// <summary>
    /// The highest intensity of the three botnet options, read again when the counter is spent.
    /// </summary>
    private static int GetIntensity()
    {
        return GetHighestIntensity(AIMinorFaction.BotnetGolemHard, AIMinorFaction.BotnetGolemModerate, AIMinorFaction.BotnetGolemEasy);
    }

    public void PerformPerGameSecondMainThreadLogic()
    {
        if (GetIntensity() <= 0 || Game.Instance.GameSecond < 120)
            return;
        if (MinorFactionLogic_ShowdownDevices.Instance.GetIsWarpGridShutDown())
            return;

        AddAIProgressOncePerMinute(47, ref AccumulatedEventWaveCounter);
        if (AccumulatedEventWaveCounter <= NextRawEventWaveSize)
            return;

        List<ForegroundObject> targets = new List<ForegroundObject>();
        EventAttackLogic.Instance.GetSomeNormalHumanCommandStations(30, 3, targets, Game.Instance.GameRandomSim);
        ForegroundObject cs = EventAttackLogic.Instance.GetHumanHomeCommandStation();
        // The home station is added only when no other station was picked.
        if (cs != null && targets.Count == 0)
            targets.Add(cs);
        if (targets.Count > 0)
        {
            // With counter 32000 and wave size 30000, the counter drops to 0 and the attack is
            // 32000 at intensity 4, or 16000 at intensity 2.
            int actual = SpendCounterOnAttack(GetIntensity(), ref AccumulatedEventWaveCounter, NextRawEventWaveSize);
            EventAttackLogic.Instance.SendEventAttack(targets, actual, false, null, ArmadaCoordinationType.NoCoordination, EventAttackCompositionType.LeadShipHeavy, Game.Instance.GameRandomSim, null);
        }
        NextRawEventWaveSize = GetGrownWaveSize(NextRawEventWaveSize, MaximumAllowableRawEventWaveSize);
    }

    public void CheckForAlertsToAdd(List<IncomingWaveInfo> AlertList)
    {
        // For example, a counter of 15000 against a wave size of 30000 shows 50%.
        AddPercentAlertFromHalfway(AlertList, AccumulatedEventWaveCounter, NextRawEventWaveSize, "IncomingEventAttack_BotnetRelated");
    }
}
