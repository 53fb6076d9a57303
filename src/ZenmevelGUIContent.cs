using UnityEngine;

/// <summary>
/// What one item of a button set shows: main text, an optional secondary text and an optional
/// image under the text, each with its own offset. Instances come from a small reused pool
/// (GetNextFree), so an item's content is only valid until the set has drawn it.
/// </summary>
public class ZenmevelGUIContent
{
    private const int POOL_SIZE = 256;
    private static readonly ZenmevelGUIContent[] pool = new ZenmevelGUIContent[POOL_SIZE];
    private static int nextFreeIndex = 0;

    public string Text = string.Empty;
    public Color TextMainColor = ColorMath.White;
    public FontType TextFont = FontType.LightNormal;
    /// <summary>
    /// Offset of the main text from the item's top-left corner.
    /// </summary>
    public ZenmevelPoint TextOffset;

    public string SecondaryText = string.Empty;
    public FontType SecondaryTextFont = FontType.LightNormal;
    public ZenmevelPoint SecondaryTextOffset;

    /// <summary>
    /// Drawn centred in the item, under the text; BottomImageOffset moves it from the centre.
    /// </summary>
    public Texture2D BottomImage;
    public ZenmevelPoint BottomImageOffset;

    private ZenmevelGUIContent()
    {
    }

    /// <summary>
    /// Takes the next pooled content, reset to empty text, default colour and font, no image and
    /// zero offsets.
    /// </summary>
    public static ZenmevelGUIContent GetNextFree()
    {
        ZenmevelGUIContent content = pool[nextFreeIndex];
        if ( content == null )
        {
            content = new ZenmevelGUIContent();
            pool[nextFreeIndex] = content;
        }
        nextFreeIndex = ( nextFreeIndex + 1 ) % POOL_SIZE;

        content.Text = string.Empty;
        content.TextMainColor = ColorMath.White;
        content.TextFont = FontType.LightNormal;
        content.TextOffset = ZenmevelPoint.Create( 0, 0 );
        content.SecondaryText = string.Empty;
        content.SecondaryTextFont = FontType.LightNormal;
        content.SecondaryTextOffset = ZenmevelPoint.Create( 0, 0 );
        content.BottomImage = null;
        content.BottomImageOffset = ZenmevelPoint.Create( 0, 0 );
        return content;
    }

    public static ZenmevelGUIContent GetNextFree( string Text )
    {
        ZenmevelGUIContent content = GetNextFree();
        content.Text = Text;
        return content;
    }
}
