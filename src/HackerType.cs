/// <summary>
/// The kind of hack a hacking unit performs on a planet. Written to save files as a number.
/// LIST_SIZE ends the list (AlertsWindow walks KnowledgeHacker up to it).
/// </summary>
public enum HackerType
{
    None = 0,
    KnowledgeHacker,
    ShipDesignHacker,
    FabricatorHacker,
    AdvancedConstructorHacker,
    ShipDesignCorruptor,
    ShipDesignDownloader,
    UnitSabotageHacker,
    SensorHacker,
    NomadBeaconHacker,
    ExileSurveyHacker,
    LIST_SIZE,
}
