using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Holds the state of the shark plot as a single shared instance. The shark's deployments go through the strategic reserve at cross-planet attacks; this plot keeps no state of its own, so it writes only its version.
/// </summary>
public class AIPlotLogic_Shark : StatelessAIPlotLogic
{
    private AIPlotLogic_Shark()
    {
    }

    public static AIPlotLogic_Shark Instance = new AIPlotLogic_Shark();
}
