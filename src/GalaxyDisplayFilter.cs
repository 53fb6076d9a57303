/// <summary>
/// Which units the galaxy map counts on each planet. Saved in the settings as its int value; the
/// filter list offers every value from AllUnits through Eclipse, and the member name is the key
/// of its caption in Language.CurrentGalaxyDisplayFilter.
/// </summary>
public enum GalaxyDisplayFilter
{
    AllUnits = 0,
    MyUnits,
    AlliedUnits,
    MyAndAlliedUnits,
    MobileMilitaryUnits,
    AllFirepower,
    MyFirepower,
    AlliedFirepower,
    MyAndAlliedFirepower,
    MobileMilitaryFirepower,
    Eclipse
}
