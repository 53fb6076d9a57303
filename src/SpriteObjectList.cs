using System.Collections.Generic;

/// <summary>
/// A pool of SpriteObjects for sprites of one pixel size. Each sprite drawn in a frame takes its
/// own SpriteObject through GetNextFree; ResetAll, at the start of a frame, hands them all out
/// again from the first one. The pool only grows.
/// </summary>
public class SpriteObjectList
{
    private static readonly List<SpriteObjectList> allLists = new List<SpriteObjectList>();

    public readonly int Width;
    public readonly int HalfWidth;
    public readonly int Height;
    public readonly int HalfHeight;

    private readonly List<SpriteObject> sprites = new List<SpriteObject>();
    private int lastUsedIndex = -1;

    public SpriteObjectList( int Width, int HalfWidth, int Height, int HalfHeight )
    {
        this.Width = Width;
        this.HalfWidth = HalfWidth;
        this.Height = Height;
        this.HalfHeight = HalfHeight;
        allLists.Add( this );
    }

    public SpriteObject GetNextFree()
    {
        this.lastUsedIndex++;
        if ( this.lastUsedIndex >= this.sprites.Count )
            this.sprites.Add( new SpriteObject( this.Width, this.HalfWidth, this.Height, this.HalfHeight ) );
        return this.sprites[this.lastUsedIndex];
    }

    public static void ResetAll()
    {
        for ( int i = 0; i < allLists.Count; i++ )
            allLists[i].lastUsedIndex = -1;
    }
}
