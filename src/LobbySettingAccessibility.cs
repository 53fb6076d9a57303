/// <summary>
/// How a lobby setting is offered: Normal is editable, ShowButLock shows it read-only,
/// LockAndDoNotShow hides it, and Single (for the AI player rows) shows a single fixed entry.
/// </summary>
public enum LobbySettingAccessibility
{
    Normal = 0,
    ShowButLock,
    LockAndDoNotShow,
    Single
}
