/// <summary>
/// A per-player override of a game default. Written to the player's settings as a number.
/// </summary>
public enum TernarySetting
{
    UseDefault = 0,
    OverrideOn = 1,
    OverrideOff = 2,
}
