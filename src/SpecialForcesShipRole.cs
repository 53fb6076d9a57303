/// <summary>
/// The role a ship fills in an AI special forces or strategic reserve fleet
/// (ForegroundUnitTypeImmutable.GetSpecialForcesRole). The value indexes the per-role tables of
/// StrategicReservesLogic, which hold SpecialForcesRoleCount (9) slots.
/// </summary>
public enum SpecialForcesShipRole
{
    None = 0,
    CopperPlatedBastard,
    LongRange,
    DefenseCracker,
    Tractor,
    Gravity,
    Reclamator,
    AntiBomber,
}
