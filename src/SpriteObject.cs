using UnityEngine;

/// <summary>
/// The quad meshes one queued sprite is drawn with, for a sprite of a fixed pixel size. A quad
/// runs from (0, 0) to its width and height, lower-left first; the draw matrix places, turns and
/// scales it. There is one mesh per UV use type, each made on first use and then only changed
/// where the new draw differs.
/// </summary>
public class SpriteObject
{
    public readonly int fixedWidth;
    public readonly int fixedHeight;
    public readonly int fixedHalfWidth;
    public readonly int fixedHalfHeight;

    // Corners in the order lower-left, upper-left, upper-right, lower-right.
    private static readonly int[] quadTriangles = new int[] { 0, 1, 2, 0, 2, 3 };

    public Mesh MeshNone;
    private Color meshNoneColor;

    public Mesh MeshBasic;
    public bool BasicFlipX;
    public bool BasicFlipY;
    public GameImageIndexer BasicIndexer;
    public IZenmevelSkews BasicSkews;
    private Color meshBasicColor;

    public Mesh MeshExtended;
    public float ExtendedDrawWidth;
    public float ExtendedDrawHeight;
    public float ExtendedUVX;
    public float ExtendedUVY;
    public bool ExtendedFlipX;
    public bool ExtendedFlipY;
    public TileType ExtendedTileType = TileType.XY;
    public FadeType ExtendedFadeType = FadeType.None;

    private readonly Vector3[] vertices = new Vector3[4];
    private readonly Vector2[] uvs = new Vector2[4];
    private readonly Color[] colors = new Color[4];

    public SpriteObject( int Width, int HalfWidth, int Height, int HalfHeight )
    {
        this.fixedWidth = Width;
        this.fixedHalfWidth = HalfWidth;
        this.fixedHeight = Height;
        this.fixedHalfHeight = HalfHeight;
    }

    #region None
    /// <summary>
    /// The plain quad: the whole texture over the sprite's size.
    /// </summary>
    public void InitMeshNone()
    {
        if ( this.MeshNone != null )
            return;
        this.MeshNone = this.NewWholeTextureQuad();
        this.meshNoneColor = Color.white;
    }

    public void SetColorMeshNone( Color C )
    {
        if ( C == this.meshNoneColor )
            return;
        this.meshNoneColor = C;
        this.SetColor( this.MeshNone, C );
    }
    #endregion

    #region Basic
    public void InitMeshBasic()
    {
        if ( this.MeshBasic != null )
            return;
        this.MeshBasic = this.NewWholeTextureQuad();
        this.BasicFlipX = false;
        this.BasicFlipY = false;
        this.BasicIndexer = null;
        this.BasicSkews = null;
        this.meshBasicColor = Color.white;
    }

    /// <summary>
    /// UVs from the indexer's frame, or the whole texture, flipped as BasicFlipX and BasicFlipY say.
    /// </summary>
    public void SetUVsMeshBasic()
    {
        if ( this.BasicIndexer != null )
        {
            Rect frame = this.BasicIndexer.UVs;
            this.SetUVs( this.MeshBasic, frame.x, frame.y, frame.x + frame.width, frame.y + frame.height, this.BasicFlipX, this.BasicFlipY );
        }
        else
            this.SetUVs( this.MeshBasic, 0f, 0f, 1f, 1f, this.BasicFlipX, this.BasicFlipY );
    }

    public void CalcSizeMeshBasic()
    {
        this.SetQuad( this.MeshBasic, this.fixedWidth, this.fixedHeight, this.BasicSkews );
    }

    public void SetColorMeshBasic( Color C )
    {
        if ( C == this.meshBasicColor )
            return;
        this.meshBasicColor = C;
        this.SetColor( this.MeshBasic, C );
    }
    #endregion

    #region Extended
    public void InitMeshExtended()
    {
        if ( this.MeshExtended != null )
            return;
        this.MeshExtended = this.NewWholeTextureQuad();
    }

    /// <summary>
    /// The UV range covers ExtendedDrawWidth by ExtendedDrawHeight pixels of the texture, starting
    /// ExtendedUVX and ExtendedUVY pixels in, so a draw wider than the sprite repeats the texture
    /// and a moving offset scrolls it. Inside an indexer's frame the range is taken relative to the
    /// frame. Sets the vertex colours too.
    /// </summary>
    public void SetUVsMeshExtended( Color C )
    {
        float width = this.fixedWidth > 0 ? this.fixedWidth : 1;
        float height = this.fixedHeight > 0 ? this.fixedHeight : 1;
        float u1 = this.ExtendedUVX / width;
        float v1 = this.ExtendedUVY / height;
        float u2 = ( this.ExtendedUVX + this.ExtendedDrawWidth ) / width;
        float v2 = ( this.ExtendedUVY + this.ExtendedDrawHeight ) / height;
        if ( this.BasicIndexer != null )
        {
            Rect frame = this.BasicIndexer.UVs;
            u1 = frame.x + ( u1 * frame.width );
            u2 = frame.x + ( u2 * frame.width );
            v1 = frame.y + ( v1 * frame.height );
            v2 = frame.y + ( v2 * frame.height );
        }
        this.SetUVs( this.MeshExtended, u1, v1, u2, v2, this.ExtendedFlipX, this.ExtendedFlipY );
        this.SetColor( this.MeshExtended, C );
    }

    /// <summary>
    /// The quad takes the draw size, skewed by BasicSkews.
    /// </summary>
    public void CalcSizeMeshExtended()
    {
        this.SetQuad( this.MeshExtended, this.ExtendedDrawWidth, this.ExtendedDrawHeight, this.BasicSkews );
    }
    #endregion

    #region Mesh filling
    /// <summary>
    /// A new quad of the sprite's size with the whole texture on it, in white.
    /// </summary>
    private Mesh NewWholeTextureQuad()
    {
        Mesh mesh = new Mesh();
        this.SetQuad( mesh, this.fixedWidth, this.fixedHeight, null );
        this.SetUVs( mesh, 0f, 0f, 1f, 1f, false, false );
        this.SetColor( mesh, Color.white );
        mesh.triangles = quadTriangles;
        return mesh;
    }

    private void SetQuad( Mesh Mesh, float Width, float Height, IZenmevelSkews Skews )
    {
        float skewX = Skews == null ? 0f : Skews.SkewX;
        float skewY = Skews == null ? 0f : Skews.SkewY;
        this.vertices[0] = new Vector3( 0f, 0f, 0f );
        this.vertices[1] = new Vector3( skewX, Height, 0f );
        this.vertices[2] = new Vector3( Width + skewX, Height + skewY, 0f );
        this.vertices[3] = new Vector3( Width, skewY, 0f );
        Mesh.vertices = this.vertices;
    }

    private void SetUVs( Mesh Mesh, float U1, float V1, float U2, float V2, bool FlipX, bool FlipY )
    {
        if ( FlipX )
        {
            float temp = U1;
            U1 = U2;
            U2 = temp;
        }
        if ( FlipY )
        {
            float temp = V1;
            V1 = V2;
            V2 = temp;
        }
        this.uvs[0] = new Vector2( U1, V1 );
        this.uvs[1] = new Vector2( U1, V2 );
        this.uvs[2] = new Vector2( U2, V2 );
        this.uvs[3] = new Vector2( U2, V1 );
        Mesh.uv = this.uvs;
    }

    private void SetColor( Mesh Mesh, Color C )
    {
        for ( int i = 0; i < this.colors.Length; i++ )
            this.colors[i] = C;
        Mesh.colors = this.colors;
    }
    #endregion
}
