/// <summary>
/// The kind of a queued UnitCommand. Written to save files as a number and read back.
/// </summary>
public enum UnitCommandType
{
    None = 0,
    Move,
    Attack,
    Assist,
    GetInTransport,
    Wormhole,
}
