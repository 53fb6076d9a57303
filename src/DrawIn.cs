/// <summary>
/// Coordinate space of a line or text draw. GameUnits are shifted by the viewport origin (and
/// scaled by the render scale); the screen spaces are drawn where given.
/// </summary>
public enum DrawIn
{
    GameUnits,
    ScreenUnits,
    ScreenSpace,
}
