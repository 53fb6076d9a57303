/// <summary>
/// A range circle already drawn this frame, in screen pixels; later circles of the same radius
/// close to it are skipped.
/// </summary>
public struct RangeData
{
    public ZenmevelPoint Center;
    public int Radius;
}
