/// <summary>
/// Why an AI unit was bought; ExistedSinceStart marks units placed at game start.
/// </summary>
public enum AIBuyShipType
{
    ExistedSinceStart,
}
