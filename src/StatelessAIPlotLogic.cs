using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// What the AI plot singletons that keep no state of their own share: the plot data calls each of
/// these for every plot, they have nothing to do, and the save holds only the version.
/// </summary>
public abstract class StatelessAIPlotLogic
{
    private const int CurrentSerializationVersion = 1;

    public void PerformClearEntireGameLogic()
    {
    }

    public void SerializeStateToStringBuilder(StringBuilder Builder)
    {
        Builder.Append(CurrentSerializationVersion);
    }

    public void ReadStateFromString(string SerializedString)
    {
    }

    public void PerformPerGameSecondMainThreadLogic()
    {
    }

    public void CheckForAlertsToAdd(List<IncomingWaveInfo> AlertList)
    {
    }

    public void DoPostLoadExistingGameDataPatchup()
    {
    }
}
