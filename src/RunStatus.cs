/// <summary>
/// Where the program is. Outside a game (title screen and lobby) it is GameStart, the default;
/// SetRunStatus moves it on to Running and Paused.
/// </summary>
public enum RunStatus
{
    GameStart = 0,
    Startup,
    Running,
    Running_InMenu,
    Paused,
    Victory,
    Stopped,
    GameIsScrapped,
}
