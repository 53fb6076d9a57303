/// <summary>
/// How an area-of-effect weapon spreads its hits over the units on a planet. RiotTazer indexes
/// the per-type delay table.
/// </summary>
public enum AreaOfEffectStaggerType
{
    None = 0,
    RiotTazer,
    SimultaneousOnlyFirstUnitIsChecked,
}
