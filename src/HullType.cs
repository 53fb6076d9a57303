/// <summary>
/// The hull class of a unit, which attack bonuses act against. HullTypeData and the hull bonus
/// tables hold 17 slots, from Scout; Length marks a unit type whose hull is not set.
/// </summary>
public enum HullType
{
    Scout = 0,
    Swarmer,
    UltraLight,
    Light,
    Medium,
    Heavy,
    UltraHeavy,
    CloseCombat,
    Artillery,
    Polycrystal,
    Neutron,
    Refractive,
    Composite,
    Structural,
    Turret,
    CommandGrade,
    Length,
}
