/// <summary>
/// What the galaxy map shows beside each planet. Saved in the settings as its int value; the
/// member name is the key of its caption in Language.CurrentGalaxyDisplay.
/// </summary>
public enum GalaxyDisplayMode
{
    Normal = 0,
    Planets,
    My_Ships,
    Allied_Ships,
    My_And_Allied_Ships,
    Starships,
    Metal_Used,
    Knowledge_Found,
    My_Science_Labs,
    Scouts_And_Missiles,
    Last_Scouted,
    All_Constructors,
    DetectedThreat,
    Incoming_Waves,
    Hostile_Wormholes,
    DetectedAIPReducers,
    DetectedAdvancedResearchStations,
    DetectedAdvancedFactories,
    DetectedAdvancedStarshipConstructors,
    DetectedAIDesignBackupServers,
    DetectedFabricators,
    DetectedMinorFactionObjects,
    Unexplored_Wormholes,
    DetectedCoreShieldGenerators,
    DetectedBrokenGolems,
    DetectedAsteroids,
    Detected_Hybrids,
    Detected_HybridFacilities,
    Champions,
    Nebula_Wormholes,
    DistanceToHiddenExodianBlade,
    Custom,
    CustomShipType
}
