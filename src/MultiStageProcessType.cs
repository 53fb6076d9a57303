/// <summary>
/// A long job the game runs over several frames (Game.CurrentMultiStageProcess).
/// </summary>
public enum MultiStageProcessType
{
    None,
    GameInit,
    LoadSavegame,
    StartGameFromLobby,
}
