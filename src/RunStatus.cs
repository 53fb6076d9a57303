/// <summary>
/// Where the program is. Outside a game (title and setup screens) it is NotStarted, the default;
/// SetRunStatus moves it to GameStart, Running and Paused.
/// </summary>
public enum RunStatus
{
    NotStarted = 0,
    Startup,
    NewGameSetup,
    GameStart,
    Running,
    Running_InMenu,
    Paused,
    Victory,
    Stopped,
    GameIsScrapped,
}
