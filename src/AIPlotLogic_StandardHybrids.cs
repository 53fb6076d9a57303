using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Holds the state of the subroutines (hybrid hives) plot as a single shared instance: the central
/// bank of maturity points that hybrids which cannot mature pay into. Once a minute the bank hands
/// what it holds to the maturing hybrid with the fewest points, so the others help it grow up.
/// </summary>
public class AIPlotLogic_StandardHybrids
{
    private const int CurrentSerializationVersion = 1;

    private AIPlotLogic_StandardHybrids()
    {
    }

    public static AIPlotLogic_StandardHybrids Instance = new AIPlotLogic_StandardHybrids();

    public int CentralMaturityPointsBank;

    public void AddToCentralMaturityPointsBank(int Points)
    {
        this.CentralMaturityPointsBank += Points;
    }

    public void PerformClearEntireGameLogic()
    {
        this.CentralMaturityPointsBank = 0;
    }

    public void SerializeStateToStringBuilder(StringBuilder Builder)
    {
        // Writes "<version>,<bank>".
        Builder.Append(CurrentSerializationVersion);
        Builder.Append(',').Append(this.CentralMaturityPointsBank);
    }

    public void ReadStateFromString(string SerializedString)
    {
        string[] Split = SerializedString.Split(new char[] { ',' });
        this.CentralMaturityPointsBank = Split.Length > 1 ? Convert.ToInt32(Split[1]) : 0;
    }

    public void PerformPerGameSecondMainThreadLogic()
    {
        if (this.CentralMaturityPointsBank <= 0 || Game.Instance.GameSecond % 60 != 41)
            return;
        ForegroundObject receiver = null;
        for (int p = 0; p < Game.Instance.planets.Count; p++)
        {
            List<ForegroundObject> units = Game.Instance.planets[p].FgPlayerUnits;
            for (int i = 0; i < units.Count; i++)
            {
                ForegroundObject unit = units[i];
                if (unit.UnitData.Immutable.ShipType != ShipType.SubroutineAvatar || !AISubroutineTypeData.Dictionary[(int)unit.SubroutineType].CanMature)
                    continue;
                if (receiver == null || unit.SubroutineMaturityExperiencePoints < receiver.SubroutineMaturityExperiencePoints)
                    receiver = unit;
            }
        }
        if (receiver == null)
            return;
        receiver.SubroutineMaturityExperiencePoints += this.CentralMaturityPointsBank;
        this.CentralMaturityPointsBank = 0;
    }

    public void CheckForAlertsToAdd(List<IncomingWaveInfo> AlertList)
    {
    }

    public void DoPostLoadExistingGameDataPatchup()
    {
    }
}
