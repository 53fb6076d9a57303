/// <summary>
/// Search limits passed to AIPlanet.GetDistanceToBorderOfFriendlyTerritory, which takes them as the
/// distance at which the search stops early.
/// </summary>
public static class AIPlanetSearchFlags
{
    /// <summary>
    /// No early stop: 0 or less makes the search run until it finds the border.
    /// </summary>
    public const int FullRules = 0;

    /// <summary>
    /// Stops at 3 hops; the caller only scores a distance of exactly 2.
    /// </summary>
    public const int Safest = 3;
}
