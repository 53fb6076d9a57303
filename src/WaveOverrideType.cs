/// <summary>
/// A special kind of AI wave that replaces the normal wave composition.
/// </summary>
public enum WaveOverrideType
{
    NoOverride = 0,
    SalvageReprisal,
}
