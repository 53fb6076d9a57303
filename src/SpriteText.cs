using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A string laid out in a bitmap font as one mesh of character quads. The mesh's origin is the
/// upper-left of the first line (Y up, so lines go down from it); Alignment moves each line so it
/// starts, centres or ends on the origin. The Set methods return whether anything changed and,
/// when asked, lay the text out again.
/// </summary>
public class SpriteText
{
    public enum Alignment_Type
    {
        Left,
        Center,
        Right,
    }

    public GameImage fontImage;
    public Mesh mesh;
    /// <summary>
    /// Characters the font lacks are left out when true; otherwise they take a space's width.
    /// </summary>
    public bool removeUnsupportedCharacters = true;
    public bool hasEverSetPixelToUV;

    /// <summary>
    /// The font's characters by code. Until SetPixelToUV runs, UVs hold pixel rectangles of the
    /// font image (y counted down from the top); afterwards they hold UV rectangles.
    /// </summary>
    public readonly Dictionary<int, SpriteChar> Chars = new Dictionary<int, SpriteChar>();
    /// <summary>
    /// Height of one line of the font, in font pixels.
    /// </summary>
    public float LineHeight;

    private BitmapFontType font = BitmapFontType.None;
    private float characterSize = 1f;
    private Color color = Color.white;
    private Alignment_Type alignment = Alignment_Type.Left;
    private string text = string.Empty;
    private float fontTextureWidth = 1f;
    private float fontTextureHeight = 1f;

    /// <summary>
    /// Sets the font and its image ("Fonts/" and the font's name); None has no image.
    /// </summary>
    public bool SetFont( BitmapFontType Font, bool LayoutNow )
    {
        if ( Font == this.font && ( Font == BitmapFontType.None || this.fontImage != null ) )
            return false;
        this.font = Font;
        this.Chars.Clear();
        this.hasEverSetPixelToUV = false;
        if ( Font == BitmapFontType.None )
            this.fontImage = null;
        else
            this.fontImage = Game.Instance.GetGameImage( "Fonts/" + Font, TextureWrapMode.Clamp );
        if ( LayoutNow )
            this.LayoutText( this.removeUnsupportedCharacters );
        return true;
    }

    /// <summary>
    /// Makes the mesh, and starts loading the font image if it has no texture yet.
    /// </summary>
    public void EnsureHasBeenStarted()
    {
        if ( this.mesh == null )
            this.mesh = new Mesh();
        if ( this.fontImage != null && this.fontImage.Texture == null )
            this.fontImage.CheckIfNeedsToLoad();
    }

    /// <summary>
    /// Size is the height of a line on screen, in pixels.
    /// </summary>
    public bool SetCharacterSize( float Size, bool LayoutNow )
    {
        if ( Size == this.characterSize )
            return false;
        this.characterSize = Size;
        if ( LayoutNow )
            this.LayoutText( this.removeUnsupportedCharacters );
        return true;
    }

    public bool SetColor( Color C, bool LayoutNow )
    {
        if ( C == this.color )
            return false;
        this.color = C;
        if ( LayoutNow )
            this.LayoutText( this.removeUnsupportedCharacters );
        return true;
    }

    public bool SetAlignment( Alignment_Type Alignment, bool LayoutNow )
    {
        if ( Alignment == this.alignment )
            return false;
        this.alignment = Alignment;
        if ( LayoutNow )
            this.LayoutText( this.removeUnsupportedCharacters );
        return true;
    }

    /// <summary>
    /// Sets the text and lays it out when it differs; returns whether it did.
    /// </summary>
    public bool SetText( string Text )
    {
        if ( Text == null )
            Text = string.Empty;
        if ( Text == this.text )
            return false;
        this.text = Text;
        this.LayoutText( this.removeUnsupportedCharacters );
        return true;
    }

    /// <summary>
    /// Turns the characters' pixel rectangles into UV rectangles of the loaded font texture.
    /// </summary>
    public void SetPixelToUV()
    {
        if ( this.fontImage == null || this.fontImage.Texture == null )
            return;
        this.fontTextureWidth = this.fontImage.Texture.width > 0 ? this.fontImage.Texture.width : 1;
        this.fontTextureHeight = this.fontImage.Texture.height > 0 ? this.fontImage.Texture.height : 1;
        foreach ( SpriteChar c in this.Chars.Values )
        {
            Rect pixels = c.UVs;
            c.UVs = new Rect( pixels.x / this.fontTextureWidth, 1f - ( ( pixels.y + pixels.height ) / this.fontTextureHeight ),
                pixels.width / this.fontTextureWidth, pixels.height / this.fontTextureHeight );
        }
        this.hasEverSetPixelToUV = true;
        this.LayoutText( this.removeUnsupportedCharacters );
    }

    /// <summary>
    /// Rebuilds the mesh: lines break at '\n', each character moves the pen by its advance plus its
    /// kerning after the one before, and all sizes are scaled so a line is CharacterSize high.
    /// </summary>
    public void LayoutText( bool RemoveUnsupportedCharacters )
    {
        if ( this.mesh == null )
            this.mesh = new Mesh();
        this.mesh.triangles = new int[0];
        if ( this.text.Length == 0 || this.Chars.Count == 0 || !this.hasEverSetPixelToUV )
            return;

        float scale = this.LineHeight > 0 ? this.characterSize / this.LineHeight : this.characterSize;
        SpriteChar space;
        this.Chars.TryGetValue( ' ', out space );

        List<Vector3> vertices = new List<Vector3>();
        List<Vector2> uvs = new List<Vector2>();
        List<int> lineStarts = new List<int>();
        List<float> lineWidths = new List<float>();

        float penX = 0f;
        float lineTop = 0f;
        int previous = -1;
        lineStarts.Add( 0 );
        for ( int i = 0; i < this.text.Length; i++ )
        {
            char ch = this.text[i];
            if ( ch == '\n' )
            {
                lineWidths.Add( penX );
                lineStarts.Add( vertices.Count );
                penX = 0f;
                lineTop -= this.characterSize;
                previous = -1;
                continue;
            }
            SpriteChar c;
            if ( !this.Chars.TryGetValue( ch, out c ) )
            {
                if ( !RemoveUnsupportedCharacters && space != null )
                    penX += space.xAdvance * scale;
                previous = -1;
                continue;
            }
            if ( previous >= 0 )
                penX += c.GetKerning( previous ) * scale;

            float width = c.UVs.width * this.fontTextureWidth * scale;
            float height = c.UVs.height * this.fontTextureHeight * scale;
            float left = penX + ( c.xOffset * scale );
            float top = lineTop - ( c.yOffset * scale );
            vertices.Add( new Vector3( left, top - height, 0f ) );
            vertices.Add( new Vector3( left, top, 0f ) );
            vertices.Add( new Vector3( left + width, top, 0f ) );
            vertices.Add( new Vector3( left + width, top - height, 0f ) );
            uvs.Add( new Vector2( c.UVs.x, c.UVs.y ) );
            uvs.Add( new Vector2( c.UVs.x, c.UVs.y + c.UVs.height ) );
            uvs.Add( new Vector2( c.UVs.x + c.UVs.width, c.UVs.y + c.UVs.height ) );
            uvs.Add( new Vector2( c.UVs.x + c.UVs.width, c.UVs.y ) );

            penX += c.xAdvance * scale;
            previous = ch;
        }
        lineWidths.Add( penX );

        if ( this.alignment != Alignment_Type.Left )
        {
            for ( int line = 0; line < lineStarts.Count; line++ )
            {
                float shift = this.alignment == Alignment_Type.Center ? -lineWidths[line] / 2f : -lineWidths[line];
                int end = line + 1 < lineStarts.Count ? lineStarts[line + 1] : vertices.Count;
                for ( int v = lineStarts[line]; v < end; v++ )
                {
                    Vector3 moved = vertices[v];
                    moved.x += shift;
                    vertices[v] = moved;
                }
            }
        }

        Color[] colors = new Color[vertices.Count];
        int[] triangles = new int[( vertices.Count / 4 ) * 6];
        for ( int v = 0; v < colors.Length; v++ )
            colors[v] = this.color;
        for ( int q = 0; q < vertices.Count / 4; q++ )
        {
            int first = q * 4;
            triangles[( q * 6 ) + 0] = first;
            triangles[( q * 6 ) + 1] = first + 1;
            triangles[( q * 6 ) + 2] = first + 2;
            triangles[( q * 6 ) + 3] = first;
            triangles[( q * 6 ) + 4] = first + 2;
            triangles[( q * 6 ) + 5] = first + 3;
        }
        this.mesh.vertices = vertices.ToArray();
        this.mesh.uv = uvs.ToArray();
        this.mesh.colors = colors;
        this.mesh.triangles = triangles;
    }
}
