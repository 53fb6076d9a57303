/// <summary>
/// A game modifier for the AI. The value indexes CurrentOptions.AIMods and AIModifierData.Dictionary
/// (11 slots) and is written to save files as its number; some callers read AIMods by number (2 and 3
/// for the wave interval, 5, 7 and 9 for salvage, wave readouts and homeworld exos).
/// BorgCubes (0) is retired: old saves turn it into two minor factions, and AIModifierData builds
/// entries only from Schizophrenic on. NonExistentBorgLocutus lies past the table, so old save
/// strings that still name it are skipped.
/// </summary>
public enum AIModifier
{
    BorgCubes = 0,
    Schizophrenic = 1,
    DoubleWaves = 2,
    HalfWaves = 3,
    Combo = 4,
    FortressWorlds = 5,
    ExtraStrongNearbyAIs = 6,
    NoInboundWarningReadouts = 7,
    AmbientWarFire = 8,
    Lazy_AI = 9,
    DeprecatedDoNotRemove_NonNebulaChampions = 10,
    NonExistentBorgLocutus = 11,
}
