/// <summary>
/// Why a unit was scrapped rather than killed.
/// </summary>
public enum ScrappedType
{
    None,
    ZeroHealthOnLoad,
    KilledByDevourerOrEnemyToAllEnclave,
}
