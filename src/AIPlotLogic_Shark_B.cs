using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Holds the state of the second shark plot as a single shared instance. While either AI player has
/// the plot, cross-planet attacks come with half the warning time and are announced twice as
/// often.
/// </summary>
public class AIPlotLogic_Shark_B : StatelessAIPlotLogic
{
    private AIPlotLogic_Shark_B()
    {
    }

    public static AIPlotLogic_Shark_B Instance = new AIPlotLogic_Shark_B();

    private static bool GetIsPlotActive()
    {
        return Game.Instance.Options.FirstAIPlayerPlots[(int)AIPlot.EXP5_Shark_B] > 0
            || Game.Instance.Options.SecondAIPlayerPlots[(int)AIPlot.EXP5_Shark_B] > 0;
    }

    /// <summary>
    /// 0.5 while the plot is on, 1 otherwise.
    /// </summary>
    public FInt GetCPAWarningTimeAndAnnounceIntervalMultiplier()
    {
        return GetIsPlotActive() ? FInt.FromParts( 0, 500 ) : FInt.One;
    }
}
