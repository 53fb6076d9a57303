using UnityEngine;

/// <summary>
/// The mesh of one nine-part sprite: a 4x4 grid of vertices making 9 quads, placed in screen
/// pixels with Y counted up from the bottom, so it is drawn at the origin without a matrix.
/// </summary>
public class Sprite9PartMesh
{
    public Mesh mesh;

    private readonly Vector3[] vertices = new Vector3[16];
    private readonly Vector2[] uvs = new Vector2[16];
    private readonly Color[] colors = new Color[16];
    private static int[] triangles;

    public Sprite9PartMesh()
    {
        this.mesh = new Mesh();
        if ( triangles == null )
        {
            triangles = new int[9 * 6];
            int t = 0;
            for ( int row = 0; row < 3; row++ )
            {
                for ( int column = 0; column < 3; column++ )
                {
                    // Vertex (column, row) is at row * 4 + column; rows go down the box.
                    int upperLeft = ( row * 4 ) + column;
                    int upperRight = upperLeft + 1;
                    int lowerLeft = upperLeft + 4;
                    int lowerRight = lowerLeft + 1;
                    triangles[t++] = lowerLeft;
                    triangles[t++] = upperLeft;
                    triangles[t++] = upperRight;
                    triangles[t++] = lowerLeft;
                    triangles[t++] = upperRight;
                    triangles[t++] = lowerRight;
                }
            }
        }
    }

    /// <summary>
    /// Lays the definition's image out over the box whose upper-left corner is X, Y (screen pixels,
    /// Y down) and whose size is Width by Height. Borders that do not fit are shrunk in proportion.
    /// </summary>
    public void SetFromDefinition( Sprite9PartMeshDefinition Def, Color DiffuseColor, float X, float Y, int Width, int Height )
    {
        float imageWidth = Def.Image != null && Def.Image.Texture != null ? Def.Image.Texture.width : Def.Left + Def.Right;
        float imageHeight = Def.Image != null && Def.Image.Texture != null ? Def.Image.Texture.height : Def.Top + Def.Bottom;
        if ( imageWidth <= 0 )
            imageWidth = 1;
        if ( imageHeight <= 0 )
            imageHeight = 1;

        float left = Def.Left;
        float right = Def.Right;
        ShrinkBordersToFit( ref left, ref right, Width );
        float top = Def.Top;
        float bottom = Def.Bottom;
        ShrinkBordersToFit( ref top, ref bottom, Height );

        float[] xs = new float[] { X, X + left, X + Width - right, X + Width };
        float[] ys = new float[] { Y, Y + top, Y + Height - bottom, Y + Height };
        float[] us = new float[] { 0f, Def.Left / imageWidth, 1f - ( Def.Right / imageWidth ), 1f };
        float[] vs = new float[] { 1f, 1f - ( Def.Top / imageHeight ), Def.Bottom / imageHeight, 0f };

        int screenHeight = Game.Instance.ActualHeight;
        for ( int row = 0; row < 4; row++ )
        {
            for ( int column = 0; column < 4; column++ )
            {
                int index = ( row * 4 ) + column;
                this.vertices[index] = new Vector3( xs[column], screenHeight - ys[row], 0f );
                this.uvs[index] = new Vector2( us[column], vs[row] );
                this.colors[index] = DiffuseColor;
            }
        }
        this.mesh.vertices = this.vertices;
        this.mesh.uv = this.uvs;
        this.mesh.colors = this.colors;
        this.mesh.triangles = triangles;
    }

    /// <summary>
    /// Two opposite borders wider together than Size are shrunk in proportion to fill it.
    /// </summary>
    private static void ShrinkBordersToFit( ref float First, ref float Second, int Size )
    {
        if ( First + Second > Size && First + Second > 0 )
        {
            float shrink = Size / ( First + Second );
            First *= shrink;
            Second *= shrink;
        }
    }
}
