/// <summary>
/// What state a unit is in: an ordinary unit, a minor faction unit, or a zombie. Written to save
/// files as a number (ForegroundObject writes it only when it is not the ordinary value) and read back.
/// </summary>
public enum ActionStatus
{
    Normal = 0,
    MinorFaction = 1,
    Zombie = 2,
}
