/// <summary>
/// A minor faction that can be switched on in the lobby. The value indexes CurrentOptions.AIMinorFactions
/// (27 slots) and AIMinorFactionData.Dictionary and is written to save files as its number; many callers
/// read AIMinorFactions by number (0 to 2, 4, 5, 8, 10, 12 to 19, 22, 25). Each faction with three
/// strengths takes three slots in a row, Easy first. AIMinorFactionData builds one entry for each value
/// from HumanMarauders to 26.
/// </summary>
public enum AIMinorFaction
{
    HumanMarauders = 0,
    HumanResistanceFighters = 1,
    HumanColonyRebellions = 2,
    ZenithTraders = 3,
    ZenithMiners = 4,
    ZenithDysonSphere = 5,
    ZenithDevourer = 6,
    NeinzulRocketryCorps = 7,
    NeinzulPreservationWardens = 8,
    NeinzulRoamingEnclaves = 9,
    FallenSpire = 10,
    SpireCivilianLeaders = 11,
    BrokenGolemsEasy = 12,
    BrokenGolemsModerate = 13,
    BrokenGolemsHard = 14,
    SpirecraftEasy = 15,
    SpirecraftModerate = 16,
    SpirecraftHard = 17,
    BotnetGolemEasy = 18,
    BotnetGolemModerate = 19,
    BotnetGolemHard = 20,
    DarkSpire = 21,
    ShowdownDevices = 22,
    ChampionNemesis = 23,
    NomadPlanets = 24,
    ChampionAltProgress = 25,
    ExodianBlade = 26,
    Length = 27,
}
