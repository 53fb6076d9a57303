/// <summary>
/// What a unit is doing as far as the simulation is concerned. Written to save files as a number
/// and read back, so members keep their values.
/// </summary>
public enum ActionStatus
{
    None = 0,
    Normal,
    Idle,
    Ready,
    Guarding,
    MinorFaction,
    Zombie,
    NonNeutral,
    Self,

    // Another spelling of the empty value.
    Null = None,
}
