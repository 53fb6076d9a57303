/// <summary>
/// What a game button does. The value indexes GameButtonTypeData.Dictionary and the GameButton
/// image caches, which hold 32 slots, so values stay below 32. None (0) is an empty slot.
/// </summary>
public enum GameButtonType
{
    None = 0,
    Tech,
    Buy,
    Give,
    ProductionPlayPause,
    Unload,
    BuyType,
    TechType,
    TechTypeCategory,
    BuyTypeCategory,
    BuyTypeOmni,
    ChampionModuleMenuText,
    BuyMenuSpacer,
    Reactors,
    ShipColony,
    ShipCommand,
    ShipEngineer,
    ShipMobileBuilder,
    ShipScience,
    ShipSpaceDock,
    ShipScouts,
    LowPower,
    Scroll,
    OpenStatsWindow,
    OpenPerPlayerControlsWindow,
    SwitchBetweenGalaxyAndPlanetView,
    BuyQueueType,
    BuyQueuePlayPause,
    BuyQueueItemDisplay,
    BuyQueueReset,
    ConstructorQueue
}
