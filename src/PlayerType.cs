/// <summary>
/// What occupies a player slot. Human seats are Open, Closed or Player; the two AI seats are AI.
/// </summary>
public enum PlayerType
{
    Closed,
    Open,
    Player,
    AI,
    LocalPlayer,
    PlayerCPUOnly,
}
