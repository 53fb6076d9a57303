/// <summary>
/// Which text lines ForegroundUnitType writes for a unit type: the normal tooltip, the buy
/// tooltip, or the tooltip without the viewing player's data.
/// </summary>
public enum UnitTypeTextLinesType
{
    Normal,
    Buy,
    IgnorePlayer,
}
