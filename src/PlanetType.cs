/// <summary>
/// The kind of a planet. Written to save files as a number and read back.
/// </summary>
public enum PlanetType
{
    PlayablePlanetSlow = 0,
    PlayablePlanetFast,
    AsteroidBelt,
    InterstellarGas,
    BlackHole,
}
