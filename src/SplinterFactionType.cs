/// <summary>
/// The faction a splinter (offroad scenario) unit belongs to; Default for ordinary units. The value
/// indexes the ten minor faction color tables of Player.
/// </summary>
public enum SplinterFactionType
{
    Default = 0,
    HumanMarauder = 1,
    HumanMiner = 2,
    HumanResistance = 3,
    ZenithRefugee = 4,
    ZenithArchitect = 5,
    NeinzulAstrid = 6,
    NeinzulMourner = 7,
    DarkSpire = 8,
    GraySpire = 9,
}
