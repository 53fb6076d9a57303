/// <summary>
/// Which part of the lobby controls is read back into the game options after a change. None means
/// nothing is pending; two different pending parts merge into All.
/// </summary>
public enum LobbyReadControlsIntoOptionsType
{
    None = 0,
    All,
    Basics,
    EnabledExpansions,
    OptionalShipCategories,
    MinorFactions,
    AIMods,
    AutoAIProgress,
    AIPlots
}
