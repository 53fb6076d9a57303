/// <summary>
/// How a unit type stands toward the sides when it belongs to a minor faction; None for unit
/// types that are not minor faction units.
/// </summary>
public enum MinorFactionStance
{
    None = 0,
    PlayerAlly,
    AIAlly,
    AllyToAll,
    EnemyToAll,
    Neutral,
}
