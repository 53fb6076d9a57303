/// <summary>
/// The kind of intragalactic warp gate a unit type can spawn ships at.
/// </summary>
public enum IntragalacticWarpGateType
{
    None,
}
