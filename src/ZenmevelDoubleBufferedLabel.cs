using UnityEngine;

/// <summary>
/// A label whose text is built each frame in Buffer, without allocating a string unless the text
/// changed. Each draw shows what was added to the buffer since the last draw, then empties it.
/// </summary>
public class ZenmevelDoubleBufferedLabel : AbstractZenmevelControl
{
    public readonly ZenmevelCharacterDoubleBuffer Buffer = new ZenmevelCharacterDoubleBuffer();
    public Color InnerColor = ColorMath.AlmostWhite;
    private readonly FontType font;

    public ZenmevelDoubleBufferedLabel( FontType Font )
    {
        this.font = Font;
    }

    public override void Render( Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft )
    {
        Rect bounds = this.GetBounds( ParentBounds );
        string text = this.Buffer.GetStringAndResetForNextUpdate();
        if ( text.Length > 0 )
            ZenmevelGUIManager.Instance.DrawTextViaRenderer( bounds, text, this.font, false, false, this.InnerColor );
        this.TryMouseoverEvent( bounds, MousePositionFromTopLeft );
    }
}
