/// <summary>
/// An optional ship category a game can switch on or off (the Has... options of CurrentOptions, in
/// the same order). OptionalShipCategoryData builds one entry for each of the 12 values, keyed "T" and
/// "N" plus the name.
/// </summary>
public enum OptionalShipCategory
{
    Cloaking = 0,
    Teleporting,
    Defenses,
    Mines,
    Parasite,
    SpecialCombat,
    Turrets,
    TractorBeams,
    CoreShield,
    Swallower,
    FastDrone,
    DireGuardianLairs = 11,
}
