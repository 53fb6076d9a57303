/// <summary>
/// The web services of the game's maker. Only the update check asks one, the update service at the
/// address in the settings; the counters of its replies and failed replies are shown in the error
/// log next to the other downloads.
/// </summary>
public static class ZenmevelWebServices {
    public static int LoadedWebServiceWWWs = 0;
    public static int LoadedWebServiceWWWErrors = 0;
}
