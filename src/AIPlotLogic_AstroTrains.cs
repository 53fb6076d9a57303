using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Holds the state of the astro trains plot as a single shared instance. The trains themselves are run by the AI type's train master logic; this plot keeps no state of its own yet, so it writes only its version.
/// </summary>
public class AIPlotLogic_AstroTrains : StatelessAIPlotLogic
{
    private AIPlotLogic_AstroTrains()
    {
    }

    public static AIPlotLogic_AstroTrains Instance = new AIPlotLogic_AstroTrains();
}
