/// <summary>
/// Bitmap font of a SpriteText. None draws nothing.
/// </summary>
public enum BitmapFontType
{
    None,
}
