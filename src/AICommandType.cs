/// <summary>
/// The kind of an AICommand passed from the game to the AI thread.
/// </summary>
public enum AICommandType
{
    None = 0,
    AITurn,
    Planet,
    PlanetUpdate,
    PlanetSyncComplete,
    FullSyncComplete,
    RemoveUnit,
    SetInitialMissionsForUnit,
    WormholeGridUpdate,
    AddPlot,
    SyncUnitScale,
}
