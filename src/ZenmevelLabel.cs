using UnityEngine;

/// <summary>
/// Static text, optionally with a texture drawn at its top-left corner. With UseScrolling the text
/// sits in a vertical scroll view the size of the label.
/// </summary>
public class ZenmevelLabel : AbstractZenmevelControl
{
    private string text = string.Empty;
    private FontType font = FontType.LightNormal;
    private Texture2D texture;

    public Color InnerColor = ColorMath.AlmostWhite;

    /// <summary>
    /// Offset of the texture from the label's top-left corner.
    /// </summary>
    public int TextureOffsetX;
    public int TextureOffsetY;
    /// <summary>
    /// The texture is drawn at its size divided by 2 to this power; 0 draws it at full size.
    /// </summary>
    public int TextureScaleDownShift;

    /// <summary>
    /// When above 0, AutosizeToText wraps the text at this width.
    /// </summary>
    public int MaximumWidthForAutosizeToText;

    public bool UseScrolling;
    /// <summary>
    /// A scrolling label jumps to the end of its text on the next draw, then this resets.
    /// </summary>
    public bool ScrollToBottomOnNextDraw;
    private Vector2 scrollPosition;

    public ZenmevelLabel()
    {
    }

    public void SetText( string NewText )
    {
        this.text = NewText == null ? string.Empty : NewText;
    }

    public void SetText( string NewText, FontType NewFont )
    {
        this.SetText( NewText );
        this.font = NewFont;
    }

    public string GetText()
    {
        return this.text;
    }

    public void SetTexture( Texture2D NewTexture )
    {
        this.texture = NewTexture;
    }

    public Texture2D GetTexture()
    {
        return this.texture;
    }

    /// <summary>
    /// Resizes the label to its text, on one line or wrapped at MaximumWidthForAutosizeToText.
    /// </summary>
    public void AutosizeToText()
    {
        ZenmevelSize size;
        if ( this.MaximumWidthForAutosizeToText > 0 )
            size = ZenmevelGUIManager.Instance.MeasureTextViaRenderer( this.text, this.font, this.MaximumWidthForAutosizeToText );
        else
            size = ZenmevelGUIManager.Instance.MeasureTextViaRenderer( this.text, this.font );
        this.childBounds.width = size.Width;
        this.childBounds.height = size.Height;
    }

    public override void Render( Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft )
    {
        Rect bounds = this.GetBounds( ParentBounds );

        // Textures are drawn only on the last GUI pass before the repaint, like the other controls.
        if ( this.texture != null && Game.IsLastOnGUICallBeforeActualRepaint )
        {
            float width = this.texture.width >> this.TextureScaleDownShift;
            float height = this.texture.height >> this.TextureScaleDownShift;
            Game.Instance.renderer.DrawGUITexture( this.texture, new Rect( bounds.x + this.TextureOffsetX, bounds.y + this.TextureOffsetY, width, height ) );
        }

        if ( this.text.Length > 0 )
        {
            if ( this.UseScrolling )
            {
                // Leaves 20 pixels on the right for the scrollbar.
                int textWidth = (int)bounds.width - 20;
                ZenmevelSize textSize = ZenmevelGUIManager.Instance.MeasureTextViaRenderer( this.text, this.font, textWidth );
                Rect viewRect = new Rect( 0, 0, textWidth, textSize.Height );
                if ( this.ScrollToBottomOnNextDraw )
                {
                    this.scrollPosition.y = Mathf.Max( 0, textSize.Height - bounds.height );
                    this.ScrollToBottomOnNextDraw = false;
                }
                this.scrollPosition = GUI.BeginScrollView( bounds, this.scrollPosition, viewRect, false, false );
                ZenmevelGUIManager.Instance.DrawTextViaRenderer( viewRect, this.text, this.font, false, false, this.InnerColor );
                GUI.EndScrollView();
            }
            else
                ZenmevelGUIManager.Instance.DrawTextViaRenderer( bounds, this.text, this.font, false, false, this.InnerColor );
        }

        this.TryMouseoverEvent( bounds, MousePositionFromTopLeft );
    }
}
