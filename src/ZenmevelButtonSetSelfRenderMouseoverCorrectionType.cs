/// <summary>
/// Which window a self-rendering button set sits in.
/// </summary>
public enum ZenmevelButtonSetSelfRenderMouseoverCorrectionType
{
    ForGameButtonWindow,
    ForPlanetarySummaryWindow
}
