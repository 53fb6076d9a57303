/// <summary>Whether a debug log entry is also shown to the player as a local message.</summary>
public enum Verbosity {
    Silent,
    Displayed
}
