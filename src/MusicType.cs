/// <summary>
/// Which music list a track comes from. A playing track ends when the wanted type changes.
/// </summary>
public enum MusicType
{
    Title,
    InGame,
    GameOver,
}
