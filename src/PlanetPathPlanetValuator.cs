/// <summary>
/// The cost of passing through a planet, for the cheapest-path search.
/// </summary>
public delegate long PlanetPathPlanetValuator( Planet Planet );
