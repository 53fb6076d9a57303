/// <summary>
/// The size class of an event attack unit, from Drone to Planetoid. Loops and comparisons rely on
/// this order.
/// </summary>
public enum EventAttackTier
{
    None = 0,
    Drone,
    Cutter,
    Corvette,
    Frigate,
    Destroyer,
    Cruiser,
    Battleship,
    Dreadnought,
    Mauler,
    Planetoid,
    Length,
}
