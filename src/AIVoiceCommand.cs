/// <summary>
/// A line the AI speaks to the players. VoiceCommands keeps one list of clips for each value from
/// HumanPlanetLost up to (not including) HumanMined.
/// </summary>
public enum AIVoiceCommand
{
    HumanPlanetLost = 0,
    HumanFailedAttack,
    AIVictory,
    ShowdownLaunch,
    HumanMined,
}
