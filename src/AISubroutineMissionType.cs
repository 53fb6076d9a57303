/// <summary>
/// A mission a Neinzul subroutine unit can take. The value indexes AISubroutineMissionTypeData.Lookup
/// (Length slots) and is written to save files.
/// </summary>
public enum AISubroutineMissionType
{
    None = 0,
    AttackPlanet,
    DefendPlanet,
    BuildSubroutineFacility,
    BuildDefensiveStructure,
    ColonizePlanet,
    ReplenishDrones,
    RefitModules,
    LevelUp,
    ReinforcePlanet,
    NukePlanet,
    RecoverArtifact,
    BuildDysonAntagonizer,
    BuildDysonConverter,
    BuildDysonAnnihilator,
    Length,
}
