/// <summary>
/// What the minimap shows. The minimap mode list offers every value from Normal up to Length; the
/// member name is the key of its caption in Language.CurrentMinimapDisplay.
/// </summary>
public enum MiniMapDisplayMode
{
    Normal = 0,
    MilitaryShips,
    EnemyShips,
    ResourcesAndWormholes,
    Length
}
