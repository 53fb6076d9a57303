/// <summary>
/// How freely a player's units pick their own targets.
/// </summary>
public enum PlayerAutoTargetLevel
{
    None,
    DirectOnly,
    Normal,
    AccordingToPlayerOptionForTargetingCarriers,
}
