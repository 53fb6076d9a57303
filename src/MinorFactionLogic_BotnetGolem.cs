using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Singleton for the botnet golem: every minute a counter grows with the AI's progress, and when it
/// passes the next wave size a botnet exo attack goes after human command stations and the wave
/// size grows by 25%.
/// </summary>
public class MinorFactionLogic_BotnetGolem
{
    public static MinorFactionLogic_BotnetGolem Instance = new MinorFactionLogic_BotnetGolem();
    private MinorFactionLogic_BotnetGolem()
    {
        //do nothing
    }

    private const int StartingRawEventWaveSize = 30000;
    private const int MaximumAllowableRawEventWaveSize = 120000;
    private const int CurrentSerializationVersion = 1;

    private int AccumulatedEventWaveCounter;
    private int NextRawEventWaveSize = StartingRawEventWaveSize;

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

    private static int GetIntensity()
    {
        int intensity = Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.BotnetGolemHard];
        intensity = Math.Max(intensity, Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.BotnetGolemModerate]);
        return Math.Max(intensity, Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.BotnetGolemEasy]);
    }

    public void PerformPerGameSecondMainThreadLogic()
    {
        if (GetIntensity() <= 0 || Game.Instance.GameSecond < 120)
            return;
        if (MinorFactionLogic_ShowdownDevices.Instance.GetIsWarpGridShutDown())
            return;

        if (Game.Instance.GameSecond % 60 == 47)
        {
            Player player = Game.Instance.players[8];
            AccumulatedEventWaveCounter += Math.Max(player.AIProgressionLevelEffective, MinorFactionLogic_BrokenGolems.GetMinimumEffectiveAIPForGolemOrSpirecraftExo(player.AIDifficulty));
        }
        if (AccumulatedEventWaveCounter <= NextRawEventWaveSize)
            return;

        List<ForegroundObject> targets = new List<ForegroundObject>();
        EventAttackLogic.Instance.GetSomeNormalHumanCommandStations(30, 3, targets, Game.Instance.GameRandomSim);
        ForegroundObject cs = EventAttackLogic.Instance.GetHumanHomeCommandStation();
        if (cs != null && targets.Count == 0)
            targets.Add(cs);
        if (targets.Count > 0)
        {
            int actual = Math.Max(NextRawEventWaveSize, AccumulatedEventWaveCounter);
            AccumulatedEventWaveCounter -= actual;
            // Intensity 4 is full size; each step above or below changes it by a quarter.
            actual = actual * GetIntensity() / 4;
            EventAttackLogic.Instance.SendEventAttack(targets, actual, false, null, ArmadaCoordinationType.NoCoordination, EventAttackCompositionType.LeadShipHeavy, Game.Instance.GameRandomSim, null);
        }
        NextRawEventWaveSize = Math.Min(MaximumAllowableRawEventWaveSize, ((FInt)NextRawEventWaveSize * FInt.FromParts(1, 250)).IntValue);
    }

    public void CheckForAlertsToAdd(List<IncomingWaveInfo> AlertList)
    {
        if (AccumulatedEventWaveCounter < NextRawEventWaveSize >> 1)
            return;
        int Percentage = AccumulatedEventWaveCounter * 100 / NextRawEventWaveSize;
        AlertList.Add(new IncomingWaveInfo(Language.Current.GetValue("IncomingEventAttack") + " (" + Percentage + "%)" + Language.Current.GetValue("IncomingEventAttack_BotnetRelated"), AlertsWindow.WARP_ME, Game.Instance.LocalCurrentPlanetNonSim));
    }
}
