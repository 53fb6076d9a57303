using UnityEngine;

/// <summary>
/// A push button with centred text and an optional overlay image. A click on an enabled button
/// queues its click delegate with ZenmevelGUIManager, which runs it after every window is drawn.
/// </summary>
public class ZenmevelButton : AbstractZenmevelControl
{
    private static readonly Color DEFAULT_TEXT_COLOR = ColorMath.AlmostWhite;

    private string text = string.Empty;
    private readonly ZenmevelButtonClickDelegate clickDelegate;

    /// <summary>
    /// The GUI style of the button face; null uses the skin's default button.
    /// </summary>
    public GUIStyle Style;
    public Color TextColor = DEFAULT_TEXT_COLOR;
    /// <summary>
    /// Drawn centred on the button, under the text.
    /// </summary>
    public IGameImage OverlayImage;

    public ZenmevelButton( string Text, ZenmevelButtonClickDelegate ClickDelegate )
    {
        this.SetText( Text );
        this.clickDelegate = ClickDelegate;
    }

    public void SetText( string NewText )
    {
        this.text = NewText == null ? string.Empty : NewText;
    }

    public string GetText()
    {
        return this.text;
    }

    public void RevertTextColorToDefault()
    {
        this.TextColor = DEFAULT_TEXT_COLOR;
    }

    public override void Render( Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft )
    {
        Rect bounds = this.GetBounds( ParentBounds );
        bool wasClicked;
        if ( this.Style != null )
            wasClicked = GUI.Button( bounds, string.Empty, this.Style );
        else
            wasClicked = GUI.Button( bounds, string.Empty );

        if ( this.OverlayImage != null && Game.IsLastOnGUICallBeforeActualRepaint )
        {
            Texture2D overlay = this.OverlayImage.GetTexture();
            if ( overlay != null )
                Game.Instance.renderer.DrawGUITexture( overlay, bounds.x + ( bounds.width - overlay.width ) / 2, bounds.y + ( bounds.height - overlay.height ) / 2 );
        }

        if ( this.text.Length > 0 )
            ZenmevelGUIManager.Instance.DrawTextViaRenderer( bounds, this.text, FontType.LightNormal, true, true, this.TextColor );

        if ( wasClicked && this.IsEnabled && this.clickDelegate != null )
            ZenmevelGUIManager.Instance.SetClickDelegateToBeCalled( this.clickDelegate );

        this.TryMouseoverEvent( bounds, MousePositionFromTopLeft );
    }
}
