/// <summary>
/// How a unit type stands toward the sides when it belongs to a minor faction.
/// </summary>
public enum MinorFactionStance
{
    None,
    NotAMinorFaction,
    EnemyToAll,
    PlayerAlly,
    AIAlly,
    AllyToAll,
    Neutral,

    // Other spellings of "not a minor faction".
    Unset = None,
    NeverAMinorFaction = NotAMinorFaction,
}
