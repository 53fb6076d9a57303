/// <summary>
/// Whether a chat line is a cheat, a command, or neither.
/// </summary>
public enum CheatType
{
    None,
    Cheat,
    Command,
}
