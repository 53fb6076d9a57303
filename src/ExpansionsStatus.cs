/// <summary>
/// Whether an expansion can be used here, as answered by Game.GetExpansionStatus. Missing is 0,
/// the default of Game.ExpansionStatusesInternal; MapStyleEntry shows raw names for status 0.
/// </summary>
public enum ExpansionsStatus
{
    Missing = 0,
    Available,
    TrialOnly,
    DisabledFull,
    DisabledTrial,
}
