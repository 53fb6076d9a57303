/// <summary>
/// Which volume setting a sound plays at; PlaySound callers pick one per sound.
/// </summary>
public enum SoundType
{
    Weapon,
    Explosion,
    Interface,
    Alerts,
}
