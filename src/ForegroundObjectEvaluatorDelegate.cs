/// <summary>
/// A test on one unit, used to pick the units of a planet that match.
/// </summary>
public delegate bool ForegroundObjectEvaluatorDelegate( ForegroundObject Object );
