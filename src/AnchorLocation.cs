/// <summary>
/// Which point of an autosized text box sits on the given position.
/// </summary>
public enum AnchorLocation
{
    Center,
    Up,
    Down,
    Left,
    Right,
    UpLeft,
    UpRight,
    DownLeft,
    DownRight,
}
