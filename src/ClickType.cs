/// <summary>
/// Which mouse button made a click, as read by ZenmevelMouseInput.
/// </summary>
public enum ClickType
{
    Unrecognized,
    Left,
    Right,
    Middle
}
