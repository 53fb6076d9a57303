/// <summary>
/// How an AI-owned unit behaves. Written to save files as a number and read back, and its name
/// is written to AI state text, so members keep their values and names.
/// </summary>
public enum AIBehaviorType
{
    None = 0,
    Normal,
    SpecialForces,
    StrategicReserve,
    ThreatFleet,
    PlantaryRoamer,
    ShouldBeConsideredForColdStorage,
}
