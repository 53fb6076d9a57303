/// <summary>
/// The unit cap scale setting of a game. UnitCapScaleData builds one entry for each value from
/// Low to UltraLow (its LargestOrdinal), so every member lies in that range. The value and name are
/// written to save and settings files.
/// </summary>
public enum UnitCapScaleType
{
    Low = 0,
    Normal = 1,
    High = 2,
    UltraLow = 3,
}
