/// <summary>
/// An int a text scenario reads from the game state. Written to scenario files as a number.
/// </summary>
public enum TextScenarioIntGamestateInputType
{
    None = 0,
    RandomInt,
    CurrentMinorFactionIntensity,
    CurrentFirstPlayerAIPlotIntensity,
    CurrentSecondPlayerAIPlotIntensity,
}
