/// <summary>
/// How a sprite position is read: Center modes give the sprite's center, the others its upper-left
/// corner. GameUnits modes are shifted by the viewport origin; Screen and World are used as given.
/// </summary>
public enum DrawFrom
{
    UpperLeftScreen,
    CenterScreen,
    UpperLeftGameUnits,
    CenterGameUnits,
    UpperLeftWorld,
}
