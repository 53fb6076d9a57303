/// <summary>
/// What the next click on a planet or in space does. Normal is plain selection and orders; the
/// others wait for a planet or a spot to be picked and then usually drop back to Normal.
/// </summary>
public enum InputMode
{
    Normal = 0,
    ShipPlacement,
    PlanetPriority,
    PlanetNotes,
    Flare,
    FindShips
}
