/// <summary>
/// Fixed numbers the AI's set-up balances against.
/// </summary>
public static class BalanceConstants
{
    /// <summary>
    /// The highest tech level (mark) the AI fields; core and home planets start at it.
    /// </summary>
    public const int AI_TECH_HIGHEST = 4;
    /// <summary>
    /// The planet strength the AI's set-up treats as a full guard: a planet's strength divided by it
    /// scales how much is placed there.
    /// </summary>
    public const double AI_STRENGTH_MAX_EXPLICIT_EXPECTATION = 800;
}
