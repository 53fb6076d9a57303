/// <summary>
/// Where the update check asks for new versions: the update service on this machine (a stand-in,
/// stubs/UpdateService), kept in settings.dat like the network port.
/// </summary>
public partial class GameSettings
{
    public string UpdateServerIP = "127.0.0.1";
    public int UpdateServerPort = 32321;
}
