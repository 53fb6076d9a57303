/// <summary>Which log file a debug entry goes to; the name is the file name (name + ".txt").</summary>
public enum DebugLogDestination {
    ZenmevelDebugLog,
    LobbySetupScriptLog
}
