/// <summary>
/// A condition a player can be alerted to on a planet. PlanetAlertTypeData builds one entry for each
/// of the three values; the value is written to the player's settings.
/// </summary>
public enum PlanetAlertType
{
    X_ENEMY_UNITS_PRESENT = 0,
    X_THREAT_UNITS_PRESENT = 1,
}
