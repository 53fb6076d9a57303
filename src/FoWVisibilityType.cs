/// <summary>
/// What the local view currently shows through the fog of war.
/// </summary>
public enum FoWVisibilityType
{
    Normal,
    Clear,
    WormholesOnly,
}
