/// <summary>
/// The weight class within an event attack tier. Loops run from Light up to Length, or from Heavy
/// down to above None.
/// </summary>
public enum EventAttackSubTier
{
    None = 0,
    Light,
    Medium,
    Heavy,
    Length,
}
