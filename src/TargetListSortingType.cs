/// <summary>
/// How a unit orders its candidate targets.
/// </summary>
public enum TargetListSortingType
{
    Normal,
    AOE,
    InstaKiller,
    Reclamator,
    PrioritizesEngineDamage,
    PrioritizesParalysisDamage,
}
