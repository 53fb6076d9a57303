using UnityEngine;

/// <summary>
/// One frame of a sprite sheet: a square of SpriteSize pixels inside the sheet's texture, given
/// as a UV rectangle (0 to 1, from the lower-left corner). Loading, ID and materials are the
/// sheet's, so frames of one sheet are grouped together when drawn.
/// </summary>
public class GameImageIndexer : IGameImage
{
    public readonly GameImage Sheet;
    public readonly Rect UVs;
    public readonly int SpriteSize;

    public GameImageIndexer( GameImage Sheet, Rect UVs, int SpriteSize )
    {
        this.Sheet = Sheet;
        this.UVs = UVs;
        this.SpriteSize = SpriteSize;
    }

    public int ID
    {
        get { return this.Sheet.ID; }
    }

    public int SpriteWidth
    {
        get { return this.SpriteSize; }
    }

    public int SpriteHeight
    {
        get { return this.SpriteSize; }
    }

    public int SpriteHalfWidth
    {
        get { return this.SpriteSize / 2; }
    }

    public int SpriteHalfHeight
    {
        get { return this.SpriteSize / 2; }
    }

    public int DesiredImageSize
    {
        get { return this.SpriteSize; }
    }

    public float TextureScale
    {
        get { return this.Sheet.TextureScale; }
    }

    public bool IsTextureReady
    {
        get { return this.Sheet.IsTextureReady; }
    }

    public bool ShouldSkipSortingBasedOnShader
    {
        get { return this.Sheet.ShouldSkipSortingBasedOnShader; }
    }

    public bool ShouldInvertSortingBasedOnDrawOrder
    {
        get { return this.Sheet.ShouldInvertSortingBasedOnDrawOrder; }
    }

    public Texture2D GetTexture()
    {
        return this.Sheet.GetTexture();
    }

    public bool CheckIfNeedsToLoad()
    {
        return this.Sheet.CheckIfNeedsToLoad();
    }

    public Material GetMaterial( FinalShaderType FinalShaderType, bool UseDrawMeshNow )
    {
        return this.Sheet.GetMaterial( FinalShaderType, UseDrawMeshNow );
    }
}
