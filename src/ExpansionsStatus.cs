/// <summary>
/// Whether an expansion can be used here: answered by Game.GetExpansionStatus.
/// </summary>
public enum ExpansionsStatus
{
    Missing,
    Available,
    TrialOnly,
    DisabledFull,
    DisabledTrial,
    Visible,
    Playable,
    Hidden,
}
