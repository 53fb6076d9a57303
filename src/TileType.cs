/// <summary>
/// Axes along which an extended sprite repeats its texture.
/// </summary>
public enum TileType
{
    XY,
}
