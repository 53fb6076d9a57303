/// <summary>
/// Which rules an AI planet search applies.
/// </summary>
public enum AIPlanetSearchFlags
{
    FullRules,
    Safest,
}
