/// <summary>
/// The web services of the game's maker (the update check among them). This build makes no call
/// that leaves the machine, so no service reply is ever read; the counters, shown in the error log
/// next to the other downloads, stay at zero.
/// </summary>
public static class ZenmevelWebServices {
    public static int LoadedWebServiceWWWs = 0;
    public static int LoadedWebServiceWWWErrors = 0;
}
