/// <summary>
/// A minor faction that can be switched on in the lobby. The value indexes CurrentOptions.AIMinorFactions
/// (27 slots) and AIMinorFactionData.Dictionary and is written to save files. AIMinorFactionData builds
/// one entry for each value from HumanMarauders to 26.
/// </summary>
public enum AIMinorFaction
{
    HumanMarauders = 0,
    HumanResistanceFighters,
    HumanColonyRebellions,
    ZenithTraders,
    ZenithMiners,
    ZenithDysonSphere,
    ZenithDevourer,
    BrokenGolemsEasy,
    BrokenGolemsModerate,
    BrokenGolemsHard,
    BotnetGolemEasy,
    BotnetGolemModerate,
    BotnetGolemHard,
    NeinzulRocketryCorps,
    NeinzulPreservationWardens,
    NeinzulRoamingEnclaves,
    FallenSpire,
    SpireCivilianLeaders,
    SpirecraftEasy,
    SpirecraftModerate,
    SpirecraftHard,
    DarkSpire,
    ChampionAltProgress,
    ChampionNemesis,
    ShowdownDevices,
    NomadPlanets,
    ExodianBlade = 26,
    Length = 27,
}
