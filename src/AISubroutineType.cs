/// <summary>
/// The role of a Neinzul subroutine (hybrid) unit. The value indexes AISubroutineTypeData.Dictionary,
/// orders the subroutine lists and is written to save files.
/// </summary>
public enum AISubroutineType
{
    None = 0,
    Neophyte,
    Attacker,
    Defender,
    Captain,
    Besieger,
    Admiral,
    Annihilator,
    Ninja,
    DefenderOnOffense,
    Stalwart,
    StalwartOnOffense,
    Champion,
    ChampionOnOffense,
    Builder,
    Craftsman,
    Nurturer,
    Architect,
    MasterBuilder,
    Matron,
    Queen,
    SuperHybridInvestigator,
    SuperHybridInvestigatorWithArtifact,
    Length,
}
