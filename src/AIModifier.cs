/// <summary>
/// A game modifier for the AI. The value indexes CurrentOptions.AIMods and AIModifierData.Dictionary
/// (11 slots) and is written to save files. DoubleWaves and HalfWaves are slots 2 and 3 (Player reads
/// AIMods[2] and AIMods[3]). BorgCubes, NonExistentBorgLocutus and
/// DeprecatedDoNotRemove_NonNebulaChampions are retired; old saves may still set them.
/// </summary>
public enum AIModifier
{
    BorgCubes = 0,
    Schizophrenic = 1,
    DoubleWaves = 2,
    HalfWaves = 3,
    NonExistentBorgLocutus = 4,
    DeprecatedDoNotRemove_NonNebulaChampions = 5,
    FortressWorlds = 6,
    MoreProduction = 7,
    Combo = 8,
    Hurricane = 9,
    NoInboundWarningReadouts = 10,
}
