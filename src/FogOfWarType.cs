/// <summary>
/// The fog-of-war setting of a game. FogOfWarTypeData builds one entry for each value from None
/// to 3; the value is written to save and settings files.
/// </summary>
public enum FogOfWarType
{
    None = 0,
    PlanetOwnershipAlwaysVisible = 1,
    Full = 2,
    Extra = 3,
}
