/// <summary>
/// The faction a splinter (offroad scenario) unit belongs to. The value indexes the minor faction
/// color tables of Player.
/// </summary>
public enum SplinterFactionType
{
    None = 0,
    HumanMiner,
    HumanResistance,
    HumanMarauder,
    ZenithRefugee,
    ZenithArchitect,
    NeinzulAstrid,
    NeinzulMourner,
    DarkSpire,
    GraySpire,

    // Other spellings of "no splinter faction".
    Stock = None,
    Default = None,
}
