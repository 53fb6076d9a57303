/// <summary>A width and height in whole units (usually pixels).</summary>
public struct ZenmevelSize {
    public int Width;
    public int Height;

    public static ZenmevelSize Create( int Width, int Height ) {
        ZenmevelSize size;
        size.Width = Width;
        size.Height = Height;
        return size;
    }
}
