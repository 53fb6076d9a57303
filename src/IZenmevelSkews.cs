/// <summary>
/// Shear of a basic sprite quad, in pixels: SkewX moves the top edge sideways, SkewY moves the
/// right edge up. SpriteObject rebuilds its quad only when the skews are not Equal to the last
/// ones.
/// </summary>
public interface IZenmevelSkews
{
    float SkewX { get; }
    float SkewY { get; }
}
