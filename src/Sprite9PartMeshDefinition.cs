/// <summary>
/// How an image is cut for drawing at any size: the Left, Top, Right and Bottom borders (pixels of
/// the image) keep their size, the edges stretch along one way and the middle both ways. The
/// offsets move the drawn box from where it is asked for.
/// </summary>
public class Sprite9PartMeshDefinition
{
    public readonly GameImage Image;
    public readonly int Left;
    public readonly int Top;
    public readonly int Right;
    public readonly int Bottom;
    public readonly int OffsetX;
    public readonly int OffsetY;

    public Sprite9PartMeshDefinition( GameImage Image, int Left, int Top, int Right, int Bottom, int OffsetX, int OffsetY )
    {
        this.Image = Image;
        this.Left = Left;
        this.Top = Top;
        this.Right = Right;
        this.Bottom = Bottom;
        this.OffsetX = OffsetX;
        this.OffsetY = OffsetY;
    }
}
