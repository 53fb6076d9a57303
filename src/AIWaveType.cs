/// <summary>
/// The composition of an AI wave.
/// </summary>
public enum AIWaveType
{
    Normal,
    Bomber,
    Stealth,
    Parasite,
}
