/// <summary>
/// What clicking an entry of the popup listbox does with the entry's value.
/// </summary>
public enum ListboxItemType
{
    ExecuteDelegate = 0,
    GotoShip,
    GiftShips,
    ChangeGalaxyDisplay,
    ChangeGalaxyFilter,
    ChangeMinimapDisplay,
    GalaxyFindMobileMilitary,
    GalaxyFindShipType
}
