/*
 * Creates a localized name and description record for each planet alert type and makes the records
 * reachable both in order and by type.
 */
using System.Collections.Generic;

public class PlanetAlertTypeData
{
	public readonly PlanetAlertType Type;
	public readonly string Name;
	public readonly string Description;

	public PlanetAlertTypeData(PlanetAlertType Type)
	{
		this.Type = Type;
		// Text comes from language keys built from the enum name, so Language.Current must be
		// loaded before Initialize runs.
		Name = Language.Current.GetValue("PlanetAlertType_" + Type.ToString() + "_Name");
		Description = Language.Current.GetValue("PlanetAlertType_" + Type.ToString() + "_Description");
	}

	public static readonly Dictionary<PlanetAlertType, PlanetAlertTypeData> Dictionary = new Dictionary<PlanetAlertType, PlanetAlertTypeData>();

	public static readonly List<PlanetAlertTypeData> List = new List<PlanetAlertTypeData>();

	public static void Initialize()
	{
		// Walks enum values from X_ENEMY_UNITS_PRESENT up to value 2. Initialize must run only
		// once, because Dictionary.Add throws on a key already present.
		for (PlanetAlertType t = PlanetAlertType.X_ENEMY_UNITS_PRESENT; (int)t < 3; t++)
		{
			PlanetAlertTypeData PlanetAlertTypeData = new PlanetAlertTypeData(t);
			List.Add(PlanetAlertTypeData);
			Dictionary.Add(t, PlanetAlertTypeData);
		}
	}
}
